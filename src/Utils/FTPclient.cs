using System;
using System.IO;
using System.Net;

namespace Talnonex.Utils
{
    /// <summary>
    /// Uploads files to an FTP server ("host" or "host:port").
    /// </summary>
    public class FTPclient
    {
        private string _Hostname;
        private string _Username;
        private string _Password;
        private string _CurrentDirectory = "/";

        public FTPclient(string hostname, string username, string password)
        {
            _Hostname = hostname;
            _Username = username;
            _Password = password;
        }

        /// <summary>
        /// The server directory that uploads go to.
        /// </summary>
        public string CurrentDirectory
        {
            get { return _CurrentDirectory; }
            set
            {
                _CurrentDirectory = value.StartsWith("/") ? value : "/" + value;
                if (!_CurrentDirectory.EndsWith("/"))
                {
                    _CurrentDirectory += "/";
                }
            }
        }

        /// <summary>
        /// Uploads localFile to the current directory; an empty targetName keeps the local file name.
        /// </summary>
        public void Upload(string localFile, string targetName)
        {
            if (String.IsNullOrEmpty(targetName))
            {
                targetName = Path.GetFileName(localFile);
            }

            FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create("ftp://" + _Hostname + _CurrentDirectory + targetName);
            ftp.Method = WebRequestMethods.Ftp.UploadFile;
            ftp.Credentials = new NetworkCredential(_Username, _Password);
            ftp.UseBinary = true;
            ftp.KeepAlive = false;

            using (FileStream source = File.OpenRead(localFile))
            using (Stream target = ftp.GetRequestStream())
            {
                source.CopyTo(target);
            }
            ftp.GetResponse().Close();
        }
    }
}
