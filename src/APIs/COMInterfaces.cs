namespace System.Runtime.InteropServices.APIs.COMInterfaces
{
    /// <summary>
    /// A folder of the shell namespace. The methods keep the shell's vtable order.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
        [PreserveSig]
        uint ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
            out uint pchEaten, out IntPtr ppidl, ref APIsEnums.SFGAOF pdwAttributes);

        [PreserveSig]
        uint EnumObjects(IntPtr hwnd, APIsEnums.SHCONTF grfFlags, out IEnumIDList ppenumIDList);

        [PreserveSig]
        uint BindToObject(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IShellFolder ppv);

        [PreserveSig]
        uint BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        uint CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, out IntPtr ppv);

        // apidl points at the first of cidl PIDLs; rgfInOut holds the attributes asked for.
        [PreserveSig]
        uint GetAttributesOf(uint cidl, out IntPtr apidl, out APIsEnums.SFGAOF rgfInOut);
    }

    /// <summary>
    /// Enumerates the PIDLs of a folder's items.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    public interface IEnumIDList
    {
        [PreserveSig]
        uint Next(uint celt, out IntPtr rgelt, out int pceltFetched);
    }
}
