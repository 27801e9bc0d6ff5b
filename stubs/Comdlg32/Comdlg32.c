/* Stand-in for the Windows common dialogs 155's CommonOpenFileDlg calls (comdlg32's GetOpenFileName/GetSaveFileName,
   shell32's SHBrowseForFolder/SHGetPathFromIDList), host calls that show a dialog and return what the user picked.
   Here the run gives the answer: the environment variable FILE_DIALOG_PATH is the file the open or save dialog
   returns, FOLDER_DIALOG_PATH the folder the folder dialog returns; unset or empty means the user cancelled. Built
   with gcc by Comdlg32.csproj into Data/Plugins; 155_VoxTerrainLogic.dll.config maps the DLLs to it. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* OPENFILENAME as 155's OpenFileName class lays it out (Mono marshals its strings as UTF-8 on Linux). */
typedef struct {
    int32_t structSize; intptr_t dlgOwner; intptr_t instance;
    char *filter; char *customFilter; int32_t maxCustFilter; int32_t filterIndex;
    char *file; int32_t maxFile; char *fileTitle; int32_t maxFileTitle;
    char *initialDir; char *title; int32_t flags; int16_t fileOffset; int16_t fileExtension;
    char *defExt; intptr_t custData; intptr_t hook; char *templateName; intptr_t reservedPtr;
    int32_t reservedInt; int32_t flagsEx;
} OPENFILENAME;

static void copy_out(char *buffer, int size, const char *text)
{
    if (buffer == NULL || size <= 0) return;
    strncpy(buffer, text, (size_t)size - 1);
    buffer[size - 1] = 0;
}

static int answer(OPENFILENAME *ofn)
{
    const char *path = getenv("FILE_DIALOG_PATH");
    if (ofn == NULL || path == NULL || *path == 0) return 0;
    copy_out(ofn->file, ofn->maxFile, path);
    const char *slash = strrchr(path, '/');
    const char *name = slash ? slash + 1 : path;
    copy_out(ofn->fileTitle, ofn->maxFileTitle, name);
    ofn->fileOffset = (int16_t)(name - path);
    const char *dot = strrchr(name, '.');
    ofn->fileExtension = (int16_t)(dot ? dot + 1 - path : 0);
    return 1;
}

int GetOpenFileName(OPENFILENAME *ofn) { return answer(ofn); }
int GetSaveFileName(OPENFILENAME *ofn) { return answer(ofn); }

/* The "item id list" of the chosen folder is its path. */
void *SHBrowseForFolder(void *browseInfo)
{
    const char *path = getenv("FOLDER_DIALOG_PATH");
    if (path == NULL || *path == 0) return NULL;
    return strdup(path);
}

int SHGetPathFromIDList(void *pidl, char *path)
{
    if (pidl == NULL || path == NULL) return 0;
    copy_out(path, 260, (const char *)pidl);
    return 1;
}
