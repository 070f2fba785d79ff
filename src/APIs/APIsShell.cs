using System.Runtime.InteropServices.APIs.COMInterfaces;
using System.Text;

namespace System.Runtime.InteropServices.APIs
{
    /// <summary>
    /// The shell32.dll functions that browse the shell namespace.
    /// </summary>
    public class APIsShell
    {
        public static Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");

        // Retrieves the IShellFolder interface for the desktop folder.
        [DllImport("shell32.dll")]
        public static extern int SHGetDesktopFolder([In, Out] ref IShellFolder ppshf);

        // Retrieves the PIDL of a special folder.
        [DllImport("shell32.dll")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, APIsEnums.CSIDL nFolder, ref IntPtr ppidl);

        // Retrieves information about an object in the file system; with SHGFI_PIDL, pidl is a PIDL.
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(IntPtr pidl, uint dwFileAttribs, out APIsStructs.SHFILEINFO psfi, uint cbFileInfo, APIsEnums.SHGFI uFlags);

        // Joins two PIDLs into a new one allocated with the shell's allocator.
        [DllImport("shell32.dll")]
        public static extern IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

        // Converts a PIDL to a file system path.
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);
    }
}
