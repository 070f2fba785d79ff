/*
 * Sends files by mail, by FTP or both, depending on flags read from DCURegistryItems. The string
 * overload splits a list and passes it to the array overload. That overload tries mail and then
 * FTP in separate try blocks, so a failure in one channel is shown in a message box and the other
 * channel still runs. Mail zips the files into one temporary archive, attaches it to a popup
 * message and then deletes it. FTP uploads the files one by one.
 */
using System;
using System.Windows.Forms;
using Talnonex.RegistryKit;

namespace Talnonex.Utils
{
    public class FileSender
    {
        private string _Subject;

        public FileSender(string subject)
        {
            Subject = subject;
        }

        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }


        /// <summary>
        /// 以逗号或分号分割文件列表，然后发送这些文件
        /// </summary>
        /// <param name="fileList">以逗号或分号分隔的文件列表</param>
        public void SendFiles(string fileList)
        {
            // Each character is a separator, so "a.txt;b.txt,c.txt" gives three entries; empty
            // entries are kept, and an empty input gives one empty entry.
            string pattern = ",;";
            string[] files = fileList.Split(pattern.ToCharArray());
            SendFiles(files);
        }
        public void SendFiles(string[] files)
        {
            // An empty array returns without sending anything or showing any message.
            if (files.GetLength(0) == 0)
            {
                return;
            }

            try
            {
                if (DCURegistryItems.SendToMailRecipient)
                {
                    SendFilesByMail(files);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }

            try
            {
                // The wait cursor covers only the FTP step, and the finally block restores it even
                // when an upload throws.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (DCURegistryItems.SendToFTPServer)
                {
                    SendFilesByFTP(files);
                    // Shown only when FTP is enabled and every upload finished without throwing.
                    MessageBox.Show(Properties.Resources.FTPTransSuccess, Properties.Resources.InfoTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.ErrorTitle, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        

        private void SendFilesByMail(string[] files)
        {
            // The same path is used on every call, so File.Create overwrites any archive left
            // there.
            string tempFilePath = @"c:\userroot\temp\AMData.zip";
            using (System.IO.FileStream stream = System.IO.File.Create(tempFilePath))
            {
                SimpleZip.ZipTo(files, stream);
            }

            MAPI mail = new MAPI();
            try
            {
                mail.AddAttachment(tempFilePath);
                // The subject comes from the constructor or the Subject property; the body is
                // empty.
                mail.SendMailPopup(Subject, "");
            }
            finally
            {
                // Runs even if attaching or sending throws, so the archive never outlives the
                // call.
                if (System.IO.File.Exists(tempFilePath))
                {
                    System.IO.File.Delete(tempFilePath);
                }
            }
        }

        private void SendFilesByFTP(string[] files)
        {
            FTPclient ftp = new FTPclient(DCURegistryItems.FTPHostName, DCURegistryItems.FTPUserName, DCURegistryItems.FTPPassword);
            string dir = DCURegistryItems.FTPDir;
            // The working directory is changed only when FTPDir is set; otherwise the server's
            // default is used.
            if (!String.IsNullOrEmpty(dir))
            {
                ftp.CurrentDirectory = dir;
            }
            for (int i = 0;i < files.GetLength(0) ; i++)
            {
                ftp.Upload(files[i], "");
            }
        }
    }
}
