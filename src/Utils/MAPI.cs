/*
 * Gathers attachment paths, then on SendMailPopup hands Simple MAPI a message with no recipients
 * plus an unmanaged array describing the attachments. The logon-UI and dialog flags make the mail
 * client open its own compose window so the user can finish the message. The array is built just
 * before the call and freed in a finally block, whether the call fails or not. The attachment list
 * is never cleared, so a second popup from the same object carries the earlier files too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Talnonex.Utils
{
    /// <summary>
    /// Opens a new mail in the user's mail client through Simple MAPI.
    /// </summary>
    public class MAPI
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_USER_ABORT = 1;

        private List<string> m_attachments = new List<string>();

        [DllImport("MAPI32.DLL")]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        public void AddAttachment(string strAttachmentFileName)
        {
            m_attachments.Add(strAttachmentFileName);
        }

        /// <summary>
        /// Shows the mail client's window with the message and the attachments.
        /// </summary>
        public void SendMailPopup(string strSubject, string strBody)
        {
            MapiMessage msg = new MapiMessage();
            msg.subject = strSubject;
            msg.noteText = strBody;
            msg.fileCount = m_attachments.Count;
            msg.files = GetAttachments();
            try
            {
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, msg, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                // A return of 0 means success and 1 means the user cancelled, so both pass
                // quietly. Any higher code is thrown, for example "MAPISendMail failed with error
                // 2.".
                if (error > MAPI_USER_ABORT)
                {
                    throw new Exception("MAPISendMail failed with error " + error + ".");
                }
            }
            finally
            {
                FreeAttachments(msg.files);
            }
        }

        private IntPtr GetAttachments()
        {
            // With no attachments, MAPI gets a null pointer and a count of 0.
            if (m_attachments.Count == 0)
            {
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            // Lays out one contiguous block of Count entries. With an entry size s, entry i starts
            // at files + i·s, so entry 2 begins 2·s bytes in.
            IntPtr files = Marshal.AllocHGlobal(m_attachments.Count * size);
            for (int i = 0; i < m_attachments.Count; i++)
            {
                MapiFileDesc file = new MapiFileDesc();
                // A position of -1 tells Simple MAPI not to place the attachment within the body
                // text.
                file.position = -1;
                file.path = m_attachments[i];
                file.name = Path.GetFileName(m_attachments[i]);
                // The false argument skips freeing old contents, since the freshly allocated block
                // holds nothing yet.
                Marshal.StructureToPtr(file, new IntPtr(files.ToInt64() + i * size), false);
            }
            return files;
        }

        private void FreeAttachments(IntPtr files)
        {
            if (files == IntPtr.Zero)
            {
                return;
            }

            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            // Freeing walks the same Count entries GetAttachments wrote, so m_attachments must not
            // change between the two calls.
            for (int i = 0; i < m_attachments.Count; i++)
            {
                // Releases the ANSI strings that StructureToPtr allocated for path and name.
                // Freeing only the block would leak them.
                Marshal.DestroyStructure(new IntPtr(files.ToInt64() + i * size), typeof(MapiFileDesc));
            }
            Marshal.FreeHGlobal(files);
        }
    }

    /// <summary>
    /// Declared as a class, so passing it by value hands MAPI a pointer to the laid-out fields. The
    /// field order follows the Simple MAPI message layout and must not be rearranged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal class MapiMessage
    {
        public int reserved;
        public string subject;
        public string noteText;
        public string messageType;
        public string dateReceived;
        public string conversationID;
        public int flags;
        public IntPtr originator;
        public int recipCount;
        public IntPtr recips;
        public int fileCount;
        public IntPtr files;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal class MapiFileDesc
    {
        public int reserved;
        public int flags;
        public int position;
        public string path;
        public string name;
        public IntPtr type;
    }
}
