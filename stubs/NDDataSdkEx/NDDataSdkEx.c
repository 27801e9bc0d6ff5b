/* Stand-in for the native ND data statistics SDK (libNDDataSdkEx, a Windows DLL) that
   054_PriviZoStatistic calls through DllImport. It talks to no server: every call is printed to
   standard output and, once Init has named the SDK directory, appended to NDDataSdk.log there.
   Strings arrive as UTF-8, except Init's directory (UTF-16). Built with gcc by NDDataSdkEx.csproj
   into Data/Plugins. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct { char Key[260]; char Value[260]; } MapNode;

static char g_log[4096];

static void record(const char *fmt, ...)
{
    char line[8192];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(line, sizeof line, fmt, ap);
    va_end(ap);
    printf("[NDDataSdk] %s\n", line);
    fflush(stdout);
    if (g_log[0]) {
        FILE *f = fopen(g_log, "a");
        if (f) { fprintf(f, "%s\n", line); fclose(f); }
    }
}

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

static void map_text(MapNode **nodes, int count, char *out, size_t size)
{
    size_t n = 0;
    out[0] = 0;
    for (int i = 0; i < count && n < size; i++)
        n += snprintf(out + n, size - n, " %.260s=%.260s", nodes[i]->Key, nodes[i]->Value);
}

int Init(const uint16_t *sdkDirectory, const char *appKey, const char *appVer, const char *channel, int envType)
{
    char dir[2048];
    utf16_to_utf8(sdkDirectory, dir, sizeof dir);
    snprintf(g_log, sizeof g_log, "%s/NDDataSdk.log", dir);
    record("Init dir=%s appKey=%s version=%s channel=%s env=%d", dir, appKey, appVer, channel, envType);
    return 1;
}

void Release(void) { record("Release"); }
void Login(int64_t userId, const char *accountId) { record("Login %lld %s", (long long)userId, accountId); }
void Logout(void) { record("Logout"); }
void AddEvent(const char *eventId) { record("Event %s", eventId); }
void AddEventAttribute(const char *eventId, const char *attribute) { record("Event %s %s", eventId, attribute); }
void SetDebugMode(int isDebugMode) { record("DebugMode %d", isDebugMode); }

void AddEventMap(const char *eventId, MapNode **nodes, int count)
{
    char text[6000];
    map_text(nodes, count, text, sizeof text);
    record("EventMap %s%s", eventId, text);
}

void AddEventMapValue(const char *eventId, MapNode **nodes, int count, int value)
{
    char text[6000];
    map_text(nodes, count, text, sizeof text);
    record("EventMap %s%s value=%d", eventId, text, value);
}

int AddException(const char *type, int level, const char *description)
{
    record("Exception %s level=%d %s", type, level, description);
    return 1;
}
