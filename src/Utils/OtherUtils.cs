/*
 * Static helpers with no shared state: a fixed-width digit stamp from a DateTime, checks for
 * digits, 64-bit integers or null-like values, finding the checked RadioButton directly inside a
 * GroupBox, byte conversions through a BinaryWriter or BinaryReader over a MemoryStream, and
 * running an external program to capture its output. The methods are independent; Int32ToByteArray
 * and ByteArrayToInt32 round-trip the same four little-endian bytes.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Diagnostics;

namespace Talnonex.Utils
{
    public class OtherUtils
    {
        //generats a timestamp using the current time (yyyymmddhhmmss)
        public static string GetDateTimeStamp()
        {
            return GetDateTimeStamp(DateTime.Now);
        }

        //generats a timestamp using the given time (yyyymmddhhmmss)
        public static string GetDateTimeStamp(DateTime dts)
        { 
            string part;
            string res;
            // Each part is left-padded to two digits, so month 3 becomes "03"; a four-digit year
            // stays as is, giving 14 characters, while a year below 10 is padded and one from 100
            // to 999 is not.
            part = dts.Year.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res = part; 

            part = dts.Month.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res += part;

            part = dts.Day.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res += part;

            part = dts.Hour.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res += part;

            part = dts.Minute.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res += part;

            part = dts.Second.ToString();

            if (part.Length == 1)
                part = "0" + part;

            res += part;

            return res;
        }
        

        //checks weather the given string is a number
        public static bool IsNumeric(string numberString)
        {
            if (numberString == String.Empty)
                return false;

            // Char.IsNumber accepts any Unicode numeric character, not only 0-9, while a sign,
            // decimal point or space makes the result false, so "-5" returns false.
            foreach(char c in numberString)
            {
                if(!Char.IsNumber(c))
                {
                    return false;
                }
            }
            return true;
        }

        //checks weather the given object is a 64bit integer
        public static bool IsInt64(Object ObjectToTest)
        {
            if (ObjectToTest == null)
                return false;

            Int64 iOutValue;
            // NumberStyles.Any with the current culture allows surrounding signs, currency
            // symbols, group separators and exponents; "1.0" parses because its fraction is zero,
            // but "1.5" does not.
            return Int64.TryParse(ObjectToTest.ToString().Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out iOutValue);
        }

        //checks weather the given object is null
        public static bool IsNull(object o)
        {
            // DBNull counts as null; among strings only exactly empty ones do, so " " returns
            // false.
            if (o == null || o == System.DBNull.Value)
            {
                return true;
            }
            else if (o.GetType().ToString() == "System.String")
            {
                if ((string)o == String.Empty)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        //gets the index of the checked control in the given group box
        public static int GetIndexOfCheckedRadioButton(GroupBox gb)
        {
            int i = -1;
                

            foreach (Control c in gb.Controls)
            {
                if (c is RadioButton)
                {
                    if (((RadioButton)c).Checked)
                    {
                        // The index is the position in the whole Controls collection, labels and
                        // other controls included, not among radio buttons; the first checked
                        // button in collection order wins, and -1 remains when none is checked.
                        i = gb.Controls.GetChildIndex(c);
                        break;
                    }
                }
            }

            return i;
        }

        //converts a string to bytearray
        public static byte[] StrToByteArray(string str)
        {
            // ASCII gives one byte per character, and characters outside ASCII become '?'.
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        //converts a decimal to bytearray
        public static byte[] DecimalToByteArray(decimal src)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // BinaryWriter writes a decimal as 16 bytes, a double as 8 and an Int32 as 4,
                // little-endian.
                writer.Write(src);
                return stream.ToArray();
            }
        }

        //converts a double to bytearray
        public static byte[] DoubleToByteArray(double src)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(src);
                return stream.ToArray();
            }
        }

        //converts a Int32 to bytearray
        public static byte[] Int32ToByteArray(Int32 src)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(src);
                return stream.ToArray();
            }
        }
        //converts a string to bytearray
        public static byte[] StringToByteArray(string src)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Unlike StrToByteArray, this writes a 7-bit encoded length prefix followed by
                // UTF-8 bytes, so "ab" yields 3 bytes: 2, 'a', 'b'.
                writer.Write(src);
                return stream.ToArray();
            }
        }

        //converts a bytearray to Int32
        public static Int32 ByteArrayToInt32(byte[] b)
        {
            using (MemoryStream stream = new MemoryStream(b))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Only the first four bytes are read, as little-endian; extra bytes are ignored
                // and fewer than four throw EndOfStreamException.
                return reader.ReadInt32();
            }
        }

        //gets the checked radio button in the given group box
        public static RadioButton GetCheckedRadioButton(GroupBox gb)
        {
            // Stays null when no direct child RadioButton is checked.
            RadioButton rb=null;
            foreach (Control c in gb.Controls)
            {
                if (c is RadioButton)
                {
                    if (((RadioButton)c).Checked)
                    {
                        rb= c as RadioButton;
                        break;
                    }
                }
            }
            return rb;
        }

        //executes the given command, waits for completion and return the result
        public static string ProcessCommand(
            string WorkingDirectory,
            string FileName,
            string cmd)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.Arguments = cmd;
            p.StartInfo.WorkingDirectory = WorkingDirectory;
            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            p.StartInfo.CreateNoWindow = true;
            // Output can only be redirected when the shell is not used, so FileName must name an
            // executable rather than a document.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;     
            p.StartInfo.FileName = FileName;
            p.Start();
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe;
            // standard error is not captured.
            string o=p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Dispose();
            return o;
        }
    }
}
