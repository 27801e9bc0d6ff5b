/* Stand-in for the native analytics SDK wrapper NdDataWrapper (a Windows DLL) called by 149_RalvoRo's NDDataHelper
   through DllImport. It keeps the SDK's state (initialised, logged-in user, the property map being built) and
   records each event: printed to standard output and appended to NdData.txt in the sdk path given to Init (or the
   working directory). A call before Init, or an event with an empty id, returns false. Built with gcc by
   NdDataWrapper.csproj into Data/Plugins. */
#include <stdio.h>
#include <string.h>

static char g_file[4096];
static int g_init;
static int g_user = -1;
static char g_map[8192];
static int g_map_open;

static void record(const char *kind, const char *a, const char *b)
{
    FILE *f;
    printf("[NdData] %s %s%s%s\n", kind, a ? a : "", b ? " " : "", b ? b : "");
    fflush(stdout);
    f = fopen(g_file[0] ? g_file : "NdData.txt", "a");
    if (f) {
        fprintf(f, "%s\t%s\t%s\n", kind, a ? a : "", b ? b : "");
        fclose(f);
    }
}

int Init(const char *appkey, const char *sdkpath, const char *appver, const char *channel, int envtype)
{
    char line[512];
    if (!appkey || !*appkey) return 0;
    g_file[0] = 0;
    if (sdkpath && *sdkpath) snprintf(g_file, sizeof g_file, "%s/NdData.txt", sdkpath);
    g_init = 1;
    snprintf(line, sizeof line, "ver=%s channel=%s env=%d", appver ? appver : "", channel ? channel : "", envtype);
    record("init", appkey, line);
    return 1;
}

void Release(void)
{
    if (g_init) record("release", 0, 0);
    g_init = 0;
    g_user = -1;
}

int LoginEvent(int userid)
{
    char id[32];
    if (!g_init) return 0;
    g_user = userid;
    snprintf(id, sizeof id, "%d", userid);
    record("login", id, 0);
    return 1;
}

int LoginOutEvent(void)
{
    char id[32];
    if (!g_init || g_user < 0) return 0;
    snprintf(id, sizeof id, "%d", g_user);
    g_user = -1;
    record("logout", id, 0);
    return 1;
}

int AddSingleEvent(const char *eventid)
{
    if (!g_init || !eventid || !*eventid) return 0;
    record("event", eventid, 0);
    return 1;
}

int AddPropertyEvent(const char *eventid, const char *label)
{
    if (!g_init || !eventid || !*eventid) return 0;
    record("event", eventid, label);
    return 1;
}

int CreateMap(void)
{
    g_map[0] = 0;
    g_map_open = 1;
    return 1;
}

int AddMap(const char *key, const char *value)
{
    size_t n = strlen(g_map);
    if (!g_map_open || !key) return 0;
    snprintf(g_map + n, sizeof g_map - n, "%s%s=%s", n ? ";" : "", key, value ? value : "");
    return 1;
}

void ReleaseMap(void)
{
    g_map[0] = 0;
    g_map_open = 0;
}

int AddMapEvent(const char *eventid)
{
    if (!g_init || !g_map_open || !eventid || !*eventid) return 0;
    record("event", eventid, g_map);
    return 1;
}

void AddChannelEvent(const char *label)
{
    if (g_init) record("channel", label, 0);
}

int SetDebugMode(int val)
{
    record("debug", val ? "on" : "off", 0);
    return 1;
}
