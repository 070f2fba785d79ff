/* A stand-in for the Windows shell (shell32.dll), for running under Linux.
 * It serves a real folder tree on disk. The Desktop is the folder named by the environment variable
 * TALNONEX_DESKTOP (default: $HOME); the computer item is named after the host.
 * A PIDL is an ITEMIDLIST as on Windows: items of a 2-byte size (counting those 2 bytes) and a file
 * name's bytes, ended by a zero size. The desktop's PIDL is the empty list; the computer's is one
 * item "/", which no file name can be. PIDLs are allocated with malloc (Mono's FreeCoTaskMem frees).
 * Folders and enumerators are COM objects: a pointer to a vtable in the shell's order, then the rest.
 * Strings are char: Mono marshals CharSet.Auto as 1-byte characters here. */
#include <dirent.h>
#include <errno.h>
#include <limits.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int HRESULT;
typedef unsigned char ITEMIDLIST;
typedef struct { unsigned d1; unsigned short d2, d3; unsigned char d4[8]; } GUID;
typedef struct { void *hIcon; int iIcon; unsigned dwAttributes; char szDisplayName[260]; char szTypeName[80]; } SHFILEINFO;
typedef struct { void *const *vt; int refs; unsigned iid; DIR *dir; char path[]; } Obj;

#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define IID_IShellFolder 0x000214E6
#define IID_IEnumIDList 0x000214F2
#define SHGFI_SMALLICON 0x1
#define SHGFI_PIDL 0x8
#define SHGFI_DISPLAYNAME 0x200
#define SHGFI_SYSICONINDEX 0x4000
#define SHCONTF_FOLDERS 0x20
#define SFGAO_BROWSABLE 0x08000000u
#define SFGAO_FOLDER 0x20000000u
#define SFGAO_FILESYSTEM 0x40000000u
#define SFGAO_HASSUBFOLDER 0x80000000u
#define MAX_PATH 260

/* The indexes of this shell's image list. */
enum { ICON_FOLDER, ICON_COMPUTER, ICON_DOCUMENT };

/* A Windows error as an HRESULT, from the errno of a failed call. */
static HRESULT hr(int e)
{
	return (HRESULT)(0x80070000u | (e == EACCES || e == EPERM ? 5 : e == ENOTDIR ? 267 : e == ENOMEM ? 14
		: e == EMFILE || e == ENFILE ? 4 : 3));
}

static unsigned item_size(const ITEMIDLIST *p) { return p[0] | p[1] << 8; }

static size_t pidl_size(const ITEMIDLIST *p)
{
	size_t n = 0;
	if (p)
		while (item_size(p + n))
			n += item_size(p + n);
	return n;
}

static int is_computer(const ITEMIDLIST *p) { return p && item_size(p) == 3 && p[2] == '/'; }

static const char *desktop(void)
{
	const char *d = getenv("TALNONEX_DESKTOP");
	if (!d || !*d)
		d = getenv("HOME");
	return d && *d ? d : "/";
}

/* The path of the PIDL relative to the folder base, into out (PATH_MAX); 0 if it has none. */
static int to_path(const char *base, const ITEMIDLIST *p, char *out)
{
	size_t n = strlen(base);
	if (is_computer(p) || n >= PATH_MAX)
		return 0;
	memcpy(out, base, n + 1);
	while (n > 1 && out[n - 1] == '/')
		out[--n] = 0;
	for (; p && item_size(p); p += item_size(p)) {
		size_t len = item_size(p) - 2;
		if (len == 0 || n + len + 2 > PATH_MAX)
			return 0;
		if (out[n - 1] != '/')
			out[n++] = '/';
		memcpy(out + n, p + 2, len);
		out[n += len] = 0;
	}
	return 1;
}

/* Whether the directory holds a sub-folder. */
static int has_subfolder(const char *path)
{
	DIR *d = opendir(path);
	struct dirent *e;
	struct stat st;
	int found = 0;
	while (d && !found && (e = readdir(d)))
		found = strcmp(e->d_name, ".") && strcmp(e->d_name, "..")
			&& !fstatat(dirfd(d), e->d_name, &st, 0) && S_ISDIR(st.st_mode);
	if (d)
		closedir(d);
	return found;
}

static HRESULT QueryInterface(Obj *o, const GUID *riid, void **ppv)
{
	static const unsigned char tail[12] = { 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
	*ppv = 0;
	if ((riid->d1 && riid->d1 != o->iid) || memcmp(&riid->d2, tail, 12))
		return E_NOINTERFACE;
	__sync_add_and_fetch(&o->refs, 1);
	*ppv = o;
	return S_OK;
}

static unsigned AddRef(Obj *o) { return __sync_add_and_fetch(&o->refs, 1); }

static unsigned Release(Obj *o)
{
	int n = __sync_sub_and_fetch(&o->refs, 1);
	if (n == 0) {
		if (o->dir)
			closedir(o->dir);
		free(o);
	}
	return n;
}

static HRESULT NotImpl() { return E_NOTIMPL; }

static Obj *new_obj(void *const *vt, unsigned iid, const char *path)
{
	Obj *o = calloc(1, sizeof(Obj) + strlen(path) + 1);
	if (o) {
		o->vt = vt;
		o->refs = 1;
		o->iid = iid;
		strcpy(o->path, path);
	}
	return o;
}

/* IEnumIDList.Next: the next sub-folders of the listed folder, as PIDLs relative to it. */
static HRESULT Next(Obj *o, unsigned celt, ITEMIDLIST **rgelt, unsigned *fetched)
{
	unsigned n = 0;
	struct dirent *e;
	struct stat st;
	while (n < celt && (e = readdir(o->dir))) {
		size_t len = strlen(e->d_name);
		if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, "..")
			|| fstatat(dirfd(o->dir), e->d_name, &st, 0) || !S_ISDIR(st.st_mode))
			continue;
		if (!(rgelt[n] = malloc(len + 4)))
			return E_OUTOFMEMORY;
		rgelt[n][0] = (len + 2) & 0xFF;
		rgelt[n][1] = (len + 2) >> 8;
		memcpy(rgelt[n] + 2, e->d_name, len);
		rgelt[n][len + 2] = rgelt[n][len + 3] = 0;
		n++;
	}
	if (fetched)
		*fetched = n;
	return n == celt ? S_OK : S_FALSE;
}

static void *const enum_vt[] = { QueryInterface, AddRef, Release, Next };

/* IShellFolder.EnumObjects: lists the folder's sub-folders (this shell lists nothing else). */
static HRESULT EnumObjects(Obj *o, void *hwnd, int flags, Obj **ppenum)
{
	DIR *d;
	*ppenum = 0;
	if (!(flags & SHCONTF_FOLDERS))
		return E_NOTIMPL;
	if (!(d = opendir(o->path)))
		return hr(errno);
	if (!(*ppenum = new_obj(enum_vt, IID_IEnumIDList, ""))) {
		closedir(d);
		return E_OUTOFMEMORY;
	}
	(*ppenum)->dir = d;
	return S_OK;
}

static void *const folder_vt[10];

/* IShellFolder.BindToObject: the folder of a PIDL relative to this folder. */
static HRESULT BindToObject(Obj *o, const ITEMIDLIST *pidl, void *pbc, const GUID *riid, Obj **ppv)
{
	char path[PATH_MAX];
	struct stat st;
	*ppv = 0;
	if (riid->d1 != IID_IShellFolder)
		return E_NOINTERFACE;
	if (!to_path(o->path, pidl, path))
		return E_INVALIDARG;
	if (stat(path, &st))
		return hr(errno);
	if (!S_ISDIR(st.st_mode))
		return hr(ENOTDIR);
	return (*ppv = new_obj(folder_vt, IID_IShellFolder, path)) ? S_OK : E_OUTOFMEMORY;
}

/* IShellFolder.GetAttributesOf: the asked attributes that all cidl PIDLs (relative to this folder) have. */
static HRESULT GetAttributesOf(Obj *o, unsigned cidl, const ITEMIDLIST **apidl, unsigned *rgfInOut)
{
	char path[PATH_MAX];
	struct stat st;
	unsigned i, a = SFGAO_FOLDER | SFGAO_FILESYSTEM | SFGAO_HASSUBFOLDER | SFGAO_BROWSABLE;
	for (i = 0; i < cidl; i++) {
		if (!to_path(o->path, apidl[i], path))
			return E_INVALIDARG;
		if (stat(path, &st))
			return hr(errno);
		if (!S_ISDIR(st.st_mode))
			a &= SFGAO_FILESYSTEM;
		else if (access(path, R_OK | X_OK))
			a &= ~SFGAO_BROWSABLE;
		if (!has_subfolder(path))
			a &= ~SFGAO_HASSUBFOLDER;
	}
	*rgfInOut &= a;
	return S_OK;
}

static void *const folder_vt[] = { QueryInterface, AddRef, Release, NotImpl, EnumObjects, BindToObject, NotImpl, NotImpl,
	NotImpl, GetAttributesOf };

HRESULT SHGetDesktopFolder(Obj **ppshf)
{
	return (*ppshf = new_obj(folder_vt, IID_IShellFolder, desktop())) ? S_OK : E_OUTOFMEMORY;
}

HRESULT SHGetSpecialFolderLocation(void *hwnd, int csidl, ITEMIDLIST **ppidl)
{
	static const ITEMIDLIST computer[] = { 3, 0, '/', 0, 0 };
	*ppidl = 0;
	if (csidl != 0 && csidl != 0x11)
		return E_INVALIDARG;
	if (!(*ppidl = calloc(1, sizeof computer)))
		return E_OUTOFMEMORY;
	if (csidl == 0x11)
		memcpy(*ppidl, computer, sizeof computer);
	return S_OK;
}

ITEMIDLIST *ILCombine(const ITEMIDLIST *pidl1, const ITEMIDLIST *pidl2)
{
	size_t n1 = pidl_size(pidl1), n2 = pidl_size(pidl2);
	ITEMIDLIST *p;
	if ((!pidl1 && !pidl2) || !(p = malloc(n1 + n2 + 2)))
		return 0;
	memcpy(p, pidl1, n1);
	memcpy(p + n1, pidl2, n2);
	p[n1 + n2] = p[n1 + n2 + 1] = 0;
	return p;
}

/* Only the PIDL form (SHGFI_PIDL) is served; pidl is relative to the desktop. */
void *SHGetFileInfo(const ITEMIDLIST *pidl, unsigned attrs, SHFILEINFO *psfi, unsigned cb, unsigned flags)
{
	char path[PATH_MAX];
	struct stat st;
	int computer = is_computer(pidl);
	if (!(flags & SHGFI_PIDL) || cb < sizeof *psfi || !pidl)
		return 0;
	if (!computer && (!to_path(desktop(), pidl, path) || stat(path, &st)))
		return 0;
	if (flags & SHGFI_DISPLAYNAME) {
		char *name = computer ? 0 : strrchr(path, '/');
		if (computer)
			gethostname(psfi->szDisplayName, sizeof psfi->szDisplayName);
		else
			strncpy(psfi->szDisplayName, name[1] ? name + 1 : name, sizeof psfi->szDisplayName);
		psfi->szDisplayName[sizeof psfi->szDisplayName - 1] = 0;
	}
	if (flags & SHGFI_SYSICONINDEX)
		psfi->iIcon = computer ? ICON_COMPUTER : S_ISDIR(st.st_mode) ? ICON_FOLDER : ICON_DOCUMENT;
	/* There is no system image list to hand back for SHGFI_SYSICONINDEX: non-zero says it worked. */
	return (void *)1;
}

/* pidl is relative to the desktop; pszPath holds MAX_PATH characters. */
int SHGetPathFromIDList(const ITEMIDLIST *pidl, char *pszPath)
{
	char path[PATH_MAX];
	*pszPath = 0;
	if (!to_path(desktop(), pidl, path) || strlen(path) >= MAX_PATH)
		return 0;
	strcpy(pszPath, path);
	return 1;
}
