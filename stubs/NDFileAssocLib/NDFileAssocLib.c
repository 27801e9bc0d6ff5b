/* Stand-in for the native file-association library NDFileAssocLib (a Windows DLL that writes file
   associations to the registry) called by 106_RegeditPluginScripts through DllImport. It keeps
   the associations asked for: each call is printed to standard output and appended to
   NDFileAssoc.txt in the directory SetDirectoryInit names. Built with gcc by NDFileAssocLib.csproj
   into Data/Plugins. */
#include <stdint.h>
#include <stdio.h>
#include <sys/stat.h>

static char g_file[4096];

static void utf16_to_utf8(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 4 < size; s++) {
        unsigned c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c < 0x80) out[n++] = c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xF0 | (c >> 18); out[n++] = 0x80 | ((c >> 12) & 0x3F); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
}

static void record(const char *line)
{
    printf("[NDFileAssoc] %s\n", line);
    fflush(stdout);
    FILE *f = fopen(g_file[0] ? g_file : "NDFileAssoc.txt", "a");
    if (f) { fprintf(f, "%s\n", line); fclose(f); }
}

void SetDirectoryInit(const uint16_t *workPath)
{
    char dir[2048], line[4096];
    utf16_to_utf8(workPath, dir, sizeof dir);
    mkdir(dir, 0755);
    snprintf(g_file, sizeof g_file, "%sNDFileAssoc.txt", dir);
    snprintf(line, sizeof line, "SetDirectoryInit %s", dir);
    record(line);
}

int AssocFileType(const char *progId, const uint16_t *appPath, const char *ext, int icon)
{
    char path[2048], line[4096];
    utf16_to_utf8(appPath, path, sizeof path);
    snprintf(line, sizeof line, "Assoc %s %s %s icon=%d", ext, progId, path, icon);
    record(line);
    return 0;
}

int UnAssocFileType(const char *progId, const char *ext)
{
    char line[4096];
    snprintf(line, sizeof line, "UnAssoc %s %s", ext, progId);
    record(line);
    return 0;
}
