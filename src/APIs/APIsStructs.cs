namespace System.Runtime.InteropServices.APIs
{
    /// <summary>
    /// Shell structures.
    /// </summary>
    public class APIsStructs
    {
        // Information that SHGetFileInfo returns about a shell item.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
    }
}
