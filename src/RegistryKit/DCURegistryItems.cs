/*
 * Reads each setting fresh on every property access, opening the key, reading one value and
 * closing it again. A change made in the registry is therefore seen at the next read, with nothing
 * cached here.
 */
using System;
using Microsoft.Win32;

namespace Talnonex.RegistryKit
{
    /// <summary>
    /// Settings of the file sender, read from HKEY_CURRENT_USER\Software\Talnonex\DCU.
    /// A missing key or value reads as false or an empty string.
    /// </summary>
    public class DCURegistryItems
    {
        public const string KeyName = @"Software\Talnonex\DCU";

        public static bool SendToMailRecipient
        {
            // Convert.ToBoolean turns a stored DWORD of 0 into false and any other number into
            // true, so the 1 and 0 the settings hold map to on and off.
            get { return Convert.ToBoolean(GetValue("SendToMailRecipient", false)); }
        }

        public static bool SendToFTPServer
        {
            get { return Convert.ToBoolean(GetValue("SendToFTPServer", false)); }
        }

        public static string FTPHostName
        {
            get { return Convert.ToString(GetValue("FTPHostName", String.Empty)); }
        }

        public static string FTPUserName
        {
            get { return Convert.ToString(GetValue("FTPUserName", String.Empty)); }
        }

        public static string FTPPassword
        {
            get { return Convert.ToString(GetValue("FTPPassword", String.Empty)); }
        }

        public static string FTPDir
        {
            get { return Convert.ToString(GetValue("FTPDir", String.Empty)); }
        }

        private static object GetValue(string name, object defaultValue)
        {
            // OpenSubKey with only a name opens the key read-only and returns null when it does
            // not exist. The using block closes it after the single read.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }
    }
}
