namespace System.Runtime.InteropServices.APIs
{
    /// <summary>
    /// Shell constants, with the members the library uses.
    /// </summary>
    public class APIsEnums
    {
        // Special folders.
        public enum CSIDL
        {
            CSIDL_DESKTOP = 0x0000,
            CSIDL_DRIVES = 0x0011,
        }

        // Flags of SHGetFileInfo.
        [Flags]
        public enum SHGFI : uint
        {
            SHGFI_SMALLICON = 0x000000001,
            SHGFI_PIDL = 0x000000008,
            SHGFI_DISPLAYNAME = 0x000000200,
            SHGFI_SYSICONINDEX = 0x000004000,
        }

        // Attributes of shell items.
        [Flags]
        public enum SFGAOF : uint
        {
            SFGAO_BROWSABLE = 0x08000000,
            SFGAO_FOLDER = 0x20000000,
            SFGAO_FILESYSTEM = 0x40000000,
            SFGAO_HASSUBFOLDER = 0x80000000,
        }

        // What IShellFolder.EnumObjects lists.
        [Flags]
        public enum SHCONTF
        {
            SHCONTF_FOLDERS = 0x0020,
        }
    }
}
