/*
 * A stand-in for the Windows MAPI32.DLL (Simple MAPI, the library of the mail client), for running under Linux.
 * Mono looks for DllImport("MAPI32.DLL") as libMAPI32.DLL.so, the name this file builds to.
 *
 * MAPISendMail opens no mail window: it puts the message it is given into a new folder "mail-XXXXXX" of the
 * outbox folder named by the environment variable TALNONEX_OUTBOX: "message.txt" ("Subject: " and the
 * subject, a blank line, the body) and a copy of each attached file under its file name.
 * The structures follow the C# declarations of src/Utils/MAPI.cs as Mono marshals them on Linux x64
 * (ULONG a 32-bit int, pointers 64-bit, natural alignment).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_ATTACHMENT_WRITE_FAILURE 13

typedef unsigned int ULONG;

typedef struct {
    ULONG ulReserved;
    ULONG flFlags;
    ULONG nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct {
    ULONG ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    ULONG flFlags;
    void *lpOriginator;
    ULONG nRecipCount;
    void *lpRecips;
    ULONG nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

/* Copies the open file in to a new file at path; 0 on failure. */
static int copy_to(FILE *in, const char *path)
{
    char buf[8192];
    size_t n;
    int ok = 1;
    FILE *out = fopen(path, "wb");
    if (!out)
        return 0;
    while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0)
        ok = fwrite(buf, 1, n, out) == n;
    ok = ok && !ferror(in);
    return fclose(out) == 0 && ok;
}

ULONG MAPISendMail(void *lhSession, uintptr_t ulUIParam, MapiMessage *msg, ULONG flFlags, ULONG ulReserved)
{
    const char *outbox = getenv("TALNONEX_OUTBOX");
    char dir[4096], path[8192];
    const char *name;
    FILE *f;
    ULONG i;
    int ok;

    /* Every attachment must be there before the mail is written. */
    for (i = 0; i < msg->nFileCount; i++) {
        if (!(f = fopen(msg->lpFiles[i].lpszPathName, "rb")))
            return MAPI_E_ATTACHMENT_NOT_FOUND;
        fclose(f);
    }
    if (!outbox || snprintf(dir, sizeof dir, "%s/mail-XXXXXX", outbox) >= (int)sizeof dir || !mkdtemp(dir))
        return MAPI_E_FAILURE;

    snprintf(path, sizeof path, "%s/message.txt", dir);
    if (!(f = fopen(path, "w")))
        return MAPI_E_FAILURE;
    fprintf(f, "Subject: %s\n\n%s", msg->lpszSubject ? msg->lpszSubject : "",
            msg->lpszNoteText ? msg->lpszNoteText : "");
    if (fclose(f) != 0)
        return MAPI_E_FAILURE;

    for (i = 0; i < msg->nFileCount; i++) {
        MapiFileDesc *file = &msg->lpFiles[i];
        name = file->lpszFileName && *file->lpszFileName ? file->lpszFileName : file->lpszPathName;
        if (name == file->lpszPathName && strrchr(name, '/'))
            name = strrchr(name, '/') + 1;
        if (!(f = fopen(file->lpszPathName, "rb")))
            return MAPI_E_ATTACHMENT_NOT_FOUND;
        snprintf(path, sizeof path, "%s/%s", dir, name);
        ok = copy_to(f, path);
        fclose(f);
        if (!ok)
            return MAPI_E_ATTACHMENT_WRITE_FAILURE;
    }
    return SUCCESS_SUCCESS;
}
