/* Stand-in for the host calls of the dialog parts (031, 045, 099, 155), built by HostCalls.csproj into libHostCalls.so:
   comdlg32's file dialogs GetOpenFileName/GetSaveFileName (OPENFILENAME with the strings as UTF-8, as Mono marshals
   CharSet.Auto off Windows), shell32's folder dialog SHBrowseForFolder/SHGetPathFromIDList and wininet's
   InternetGetConnectedState.
   A dialog "chooses" the path a run gives it: the first line of the text file the environment variable
   COMDLG32_FILES names, which is taken out of the file (one line a dialog); with no such file or line the dialog is
   cancelled (returns 0). The chosen path and its file name are put in the structure's file and fileTitle, and the
   answer is printed with the prefix [Comdlg32]. The folder dialog takes its answer from the same list; its "item id
   list" is the chosen path. InternetGetConnectedState reports a connection while a network
   interface other than the loopback is up. The parts' dll.config map "Comdlg32.dll", "shell32.dll" and "wininet.dll" here. */
#define _GNU_SOURCE
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    int structSize;
    void *dlgOwner, *instance;
    char *filter, *customFilter;
    int maxCustFilter, filterIndex;
    char *file;
    int maxFile;
    char *fileTitle;
    int maxFileTitle;
    char *initialDir, *title;
    int flags;
    short fileOffset, fileExtension;
    char *defExt;
    void *custData, *hook;
    char *templateName;
    void *reservedPtr;
    int reservedInt, flagsEx;
} OpenFileName;

/* The next answer of the run's list, taken out of it; NULL when there is none. */
static char *next_answer(void)
{
    const char *list = getenv("COMDLG32_FILES");
    if (!list || !*list) return NULL;
    FILE *f = fopen(list, "r");
    if (!f) return NULL;
    char *answer = NULL, *line = NULL, *rest = NULL;
    size_t cap = 0, restLen = 0;
    ssize_t n;
    while ((n = getline(&line, &cap, f)) > 0) {
        if (!answer) {
            while (n && (line[n - 1] == '\n' || line[n - 1] == '\r')) line[--n] = 0;
            if (n) answer = strdup(line);
            continue;
        }
        rest = realloc(rest, restLen + n + 1);
        memcpy(rest + restLen, line, n + 1);
        restLen += n;
    }
    fclose(f);
    free(line);
    f = fopen(list, "w");
    if (f) { if (rest) fputs(rest, f); fclose(f); }
    free(rest);
    return answer;
}

static int choose(OpenFileName *ofn, const char *what)
{
    char *path = next_answer();
    if (!path || !ofn) { printf("[Comdlg32] %s dialog cancelled\n", what); fflush(stdout); free(path); return 0; }
    const char *name = strrchr(path, '/');
    const char *name2 = strrchr(path, '\\');
    if (name2 > name) name = name2;
    name = name ? name + 1 : path;
    ofn->fileTitle = strdup(name);
    ofn->fileOffset = (short)(name - path);
    ofn->file = path;
    printf("[Comdlg32] %s dialog: %s\n", what, path);
    fflush(stdout);
    return 1;
}

int GetOpenFileName(OpenFileName *ofn) { return choose(ofn, "open"); }
int GetSaveFileName(OpenFileName *ofn) { return choose(ofn, "save"); }

void *SHBrowseForFolder(void *browseInfo)
{
    (void)browseInfo;
    char *path = next_answer();
    printf("[Comdlg32] folder dialog%s%s\n", path ? ": " : " cancelled", path ? path : "");
    fflush(stdout);
    return path;
}

/* Copies the chosen folder into the caller's buffer of MAX_PATH characters. */
int SHGetPathFromIDList(void *pidl, char *path)
{
    if (!pidl || !path) return 0;
    strncpy(path, (const char *)pidl, 259);
    path[259] = 0;
    return 1;
}

int InternetGetConnectedState(int *description, int reserved)
{
    (void)reserved;
    struct ifaddrs *list = NULL;
    int up = 0;
    if (getifaddrs(&list) == 0) {
        for (struct ifaddrs *a = list; a; a = a->ifa_next)
            if ((a->ifa_flags & IFF_UP) && !(a->ifa_flags & IFF_LOOPBACK)) up = 1;
        freeifaddrs(list);
    }
    if (description) *description = up ? 0x02 : 0; /* INTERNET_CONNECTION_LAN */
    return up;
}
