using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices.APIs;
using System.Runtime.InteropServices.APIs.COMInterfaces;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Talnonex.Properties;

namespace Talnonex.Tree
{
	/// <summary>
	/// Summary description for FolderTreeItem.
	/// </summary>
	public class FolderTreeItem
	{
		/// <summary>
		/// Shared by every instance. It is set once the root constructor finishes, and the non-root
		/// constructor refuses to run until it is set.
		/// </summary>
		static bool			m_HaveRootShell;
		private string		m_DisplayName;
		private int			m_IconIndex;
		/// <summary>
		/// Static, so every item shares the one desktop folder. Each run of the root constructor
		/// replaces it.
		/// </summary>
		private static IShellFolder		m_RootShellFolder;
		private IShellFolder	m_ShellFolder;
		private IntPtr		m_pIDL;
		private bool		m_IsFolder;
		private bool		m_HasSubFolder;
		private bool		m_Browsable;
		private bool		m_IsFileSystem;
		private string		m_Path;
		private string		m_MyCompDisplayName;

		/// <summary>
		/// Gets or sets MyCompItemDisplayName.
		/// </summary>
		public string MyCompDisplayName
		{
			get { return m_MyCompDisplayName; }
			set { m_MyCompDisplayName = value; }
		}

		/// <summary>
		/// Gets or sets the item's display name.
		/// </summary>
		public string DisplayName
		{
			get { return m_DisplayName; }
			set { m_DisplayName = value; }
		}

		/// <summary>
		/// Gets or sets the index to the item's icon in the system image list.
		/// </summary>
		public int IconIndex
		{
			get { return m_IconIndex; }
			set { m_IconIndex = value; }
		}

		/// <summary>
		/// Gets the item's root folder's IShellFolder interface.
		/// </summary>
		public IShellFolder RootShellFolder
		{
			get { return m_RootShellFolder; }
		}

		/// <summary>
		/// Gets the item's IShellFolder interface.
		/// </summary>
		public IShellFolder ShellFolder
		{
			get { return m_ShellFolder; }
		}

		/// <summary>
		/// Gets the item's PIDL.
		/// </summary>
		public IntPtr PIDL
		{
			get { return m_pIDL; }
		}

		/// <summary>
		/// Gets or sets whether the item is a folder.
		/// </summary>
		public bool IsFolder
		{
			get { return m_IsFolder; }
			set { m_IsFolder = value; }
		}

		/// <summary>
		/// Gets or sets whether the item has subfolders.
		/// </summary>
		public bool HasSubFolder
		{
			get { return m_HasSubFolder; }
			set { m_HasSubFolder = value; }
		}

		/// <summary>
		/// Gets or sets whether the item is a folder browsable item.
		/// </summary>
		public bool IsBrowsable
		{
			get { return m_Browsable; }
			set { m_Browsable = value; }
		}

		/// <summary>
		/// Gets or sets whether the item is part of the file system.
		/// </summary>
		public bool IsFileSystem
		{
			get { return m_IsFileSystem; }
			set { m_IsFileSystem = value; }
		}

		/// <summary>
		/// Gets or sets the item's filesystem path (if it has one).
		/// </summary>
		public string Path
		{
			get { return m_Path; }
			set { m_Path = value; }
		}

		/// <summary>
		/// Constructor for the root node.
		/// </summary>
		public FolderTreeItem()
		{
			m_HaveRootShell		= false;
			m_DisplayName		= String.Empty;
			m_IconIndex			= -1;
			m_RootShellFolder	= null;
			m_ShellFolder		= null;
			m_pIDL				= IntPtr.Zero;
			m_IsFolder			= false;
			m_HasSubFolder		= false;
			m_Path				= String.Empty;
			m_IsFileSystem		= false;

			// Do we already have a root folder?  If so, we should exit.
			// This is to prevent this from being called more than once
			// (this way the user is forced to use the proper constructor).
			if(m_HaveRootShell) 
				throw new Exception(Resources.RootShellError); 

			// Get the Desktop shell folder
			int nRet = APIsShell.SHGetDesktopFolder(ref m_RootShellFolder);
			// A non-zero HRESULT from the shell becomes a .NET exception, so a failed root is
			// never half built.
			if(nRet != 0) Marshal.ThrowExceptionForHR(nRet);

			// Get PIDL for the Desktop
			nRet = APIsShell.SHGetSpecialFolderLocation(IntPtr.Zero, APIsEnums.CSIDL.CSIDL_DESKTOP, ref m_pIDL);
			if(nRet != 0) Marshal.ThrowExceptionForHR(nRet);

			// Get display name, etc.
			APIsStructs.SHFILEINFO shfi = new APIsStructs.SHFILEINFO();
			APIsShell.SHGetFileInfo(m_pIDL, 0, out shfi, (uint)Marshal.SizeOf(shfi),
				APIsEnums.SHGFI.SHGFI_DISPLAYNAME |
				APIsEnums.SHGFI.SHGFI_SYSICONINDEX |
				APIsEnums.SHGFI.SHGFI_SMALLICON |
				APIsEnums.SHGFI.SHGFI_PIDL);

			DisplayName		= shfi.szDisplayName;
			IconIndex		= shfi.iIcon;
			IsFolder		= true;
			HasSubFolder	= true;
			Path			= GetPath();
			// The root's own folder is the desktop folder. Its children bind through it in the
			// non-root constructor.
			m_ShellFolder	= RootShellFolder;
			m_HaveRootShell	= true;

			//Get Display Name of MyComputer
			IntPtr pIDL_Desktop	= m_pIDL;
			nRet = APIsShell.SHGetSpecialFolderLocation(IntPtr.Zero, APIsEnums.CSIDL.CSIDL_DRIVES, ref m_pIDL);
			if(nRet != 0) Marshal.ThrowExceptionForHR(nRet);
			APIsShell.SHGetFileInfo(m_pIDL, 0, out shfi, (uint)Marshal.SizeOf(shfi),
				APIsEnums.SHGFI.SHGFI_DISPLAYNAME |
				APIsEnums.SHGFI.SHGFI_SYSICONINDEX |
				APIsEnums.SHGFI.SHGFI_SMALLICON |
				APIsEnums.SHGFI.SHGFI_PIDL);
			
			MyCompDisplayName = shfi.szDisplayName;
			IntPtr pIDL_Drives = m_pIDL;
			m_pIDL = pIDL_Desktop;
			// The drives PIDL is needed only for its display name, so it is freed here. The
			// desktop PIDL stays owned by this item.
			if(!pIDL_Drives.Equals(IntPtr.Zero))
			{
				Marshal.FreeCoTaskMem(pIDL_Drives);
			}
	
		}

		/// <summary>
		/// Constructor for a non-root node.
		/// </summary>
		/// <param name="shDesktop">The desktop folder interface</param>
		/// <param name="pIDL">The item's relative PIDL</param>
		/// <param name="shParent">The item's parent</param>
		public FolderTreeItem(IShellFolder shDesktop, IntPtr pIDL, FolderTreeItem shParent)
		{
			// If we don't have a root yet, throw an exception.  This user must
			// first create the root using the Item() constructor above.
			if(!m_HaveRootShell) 
				throw new Exception(Resources.HaveRootError);
			
			// Combine the parent's PIDL with ours to gain our fully qualified PIDL
			m_pIDL = APIsShell.ILCombine(shParent.PIDL, pIDL);

			// Get file attributes
			APIsEnums.SFGAOF iFlg = APIsEnums.SFGAOF.SFGAO_FOLDER |
				APIsEnums.SFGAOF.SFGAO_FILESYSTEM |
				APIsEnums.SFGAOF.SFGAO_HASSUBFOLDER |
				APIsEnums.SFGAOF.SFGAO_BROWSABLE;
			shDesktop.GetAttributesOf(1, out m_pIDL, out iFlg);

			// Each attribute is one bit of the returned mask. A non-zero masked value means the
			// item has that attribute.
			IsFolder		= Convert.ToBoolean(iFlg & APIsEnums.SFGAOF.SFGAO_FOLDER);
			HasSubFolder	= Convert.ToBoolean(iFlg & APIsEnums.SFGAOF.SFGAO_HASSUBFOLDER);
			IsBrowsable		= Convert.ToBoolean(iFlg & APIsEnums.SFGAOF.SFGAO_BROWSABLE);
			IsFileSystem	= Convert.ToBoolean(iFlg & APIsEnums.SFGAOF.SFGAO_FILESYSTEM);
		
			// Get display name, etc.
			APIsStructs.SHFILEINFO shfi = new APIsStructs.SHFILEINFO();
			APIsEnums.SHGFI flags = APIsEnums.SHGFI.SHGFI_DISPLAYNAME |
									APIsEnums.SHGFI.SHGFI_SYSICONINDEX |
									APIsEnums.SHGFI.SHGFI_SMALLICON |
									APIsEnums.SHGFI.SHGFI_PIDL;

			APIsShell.SHGetFileInfo(m_pIDL, 0, out shfi, (uint)Marshal.SizeOf(shfi), flags);

			// Assign the values
			this.DisplayName	= shfi.szDisplayName;
			this.IconIndex		= shfi.iIcon;
			this.Path			= GetPath();

			// Only folders get a bound IShellFolder, so other items keep a null ShellFolder. The
			// relative pIDL is bound against the parent's folder, because that is the folder it is
			// relative to.
			if(this.IsFolder)
			{
				// Get shell folder for this item
				uint hRet = shParent.m_ShellFolder.BindToObject(pIDL, IntPtr.Zero, ref APIsShell.IID_IShellFolder, out m_ShellFolder);
				if(hRet !=0)
					Marshal.ThrowExceptionForHR((int)hRet);
			}
		}

		/// <summary>
		/// Item destructor
		/// </summary>
		~FolderTreeItem()
		{
			// Releases the bound folder and frees the combined PIDL allocated in the constructor.
			// The root's folder is the shared desktop folder, which its children still use.
			if (m_ShellFolder != null && m_ShellFolder != m_RootShellFolder)
				Marshal.ReleaseComObject(m_ShellFolder);

			if(!m_pIDL.Equals(IntPtr.Zero))
				Marshal.FreeCoTaskMem(m_pIDL);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns a path to the item (if it has one) as a string
		/// </summary>
		/// <returns>The item's path</returns>
		public string GetPath()
		{
			// The path is limited to the 256 characters of this buffer. Items outside the file
			// system yield no path.
			StringBuilder buff = new StringBuilder(256); 
			APIsShell.SHGetPathFromIDList(m_pIDL, buff);
			return buff.ToString();
		}
		
		/// <summary>
		/// Returns a collection of this item's subfolders (if they exist)
		/// </summary>
		/// <returns>An array of item subfolders</returns>
		public ArrayList GetSubFolders()
		{
			// Only folders have a ShellFolder to enumerate.
			if(!this.IsFolder)
				throw new Exception(Resources.FolderRetrieveError);

			ArrayList arrSubFolders = new ArrayList();

			try
			{
				// Get the folder's enumeration object
				IEnumIDList iEnum = null;
				// SHCONTF_FOLDERS limits the enumeration to folders, so files never appear in the
				// tree.
				uint hRet = ShellFolder.EnumObjects(System.IntPtr.Zero, 
					APIsEnums.SHCONTF.SHCONTF_FOLDERS, 
					out iEnum);

				// If this folder is empty, a certain error code is returned.  For my purposes
				// the folder is empty, so look the other way and return the empty subfolder collection.
				if(hRet != 0)
				{
					// Only these two codes count as an empty folder. Any other failure is thrown,
					// shown by the catch below, and the collection gathered so far is still
					// returned.
					if(hRet == 0x80070015 || hRet == 0x80004005)
						return arrSubFolders;

					Marshal.ThrowExceptionForHR((int)hRet);
				}

				// Enumerate the list
				IntPtr pIDL = IntPtr.Zero;
				int iRetrieved = 0;

				// The fetched PIDLs are relative to this folder's IShellFolder interface.  
				// If necessary, use the parent's IShellFolder interface to bind to this object 
				// using its PIDL
				iEnum.Next(1, out pIDL, out iRetrieved);

				// Stops as soon as Next yields no PIDL or retrieves fewer than one item.
				while(!pIDL.Equals(IntPtr.Zero) && iRetrieved == 1)
				{
					// The helper subroutine from above.  Fills out the class fields
					// from the IDL retrieved.
					FolderTreeItem subFolder = new FolderTreeItem(m_RootShellFolder, pIDL, this);
					arrSubFolders.Add(subFolder);

					// Free the allocated PIDL
					Marshal.FreeCoTaskMem(pIDL);
						
					// Get the next PIDL
					pIDL = IntPtr.Zero;
					iRetrieved = 0;
					iEnum.Next(1, out pIDL, out iRetrieved);
				}

				// Free the enum object
				if (iEnum != null)
					Marshal.ReleaseComObject(iEnum);
			}
			catch(Exception error)
			{
				// Errors are shown to the user, not rethrown. The caller gets an empty or partial
				// list.
				MessageBox.Show(error.Message, Resources.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}

			return arrSubFolders;
		}
	}
}
