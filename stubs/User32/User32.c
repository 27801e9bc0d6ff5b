/* Stand-in for the Windows calls 101's player shell makes (user32: hooks, windows, messages; kernel32's thread id and
   last error; psapi's working set), as the engine stand-in's window system has them: a window is a local UDP port and a
   message one datagram of text (as in stubs/ProcessPlugin). The player's window is the port PLAYER_WINDOW_PORT names
   (else one the system picks), announced on standard output as "HWND N" when a hook is set; each datagram that comes
   to it is a WM_COPYDATA from the host (dwData 40300, the datagram's bytes as its data), handed to the WH_CALLWNDPROC
   hook procedure on the stand-in's receiving thread, one at a time. The host's window (the player window's parent) is
   the port PLAYER_HOST_PORT names; a WM_COPYDATA sent to a window is printed ("WM_COPYDATA to HWND N: TEXT") and sent
   to its port. The screen's work area is 1920x1080. Built with gcc by User32.csproj into Data/Plugins; 101's
   101_PlayerShellPlugin.dll.config maps user32.dll, kernel32.dll and psapi.dll to it. */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/syscall.h>
#include <unistd.h>

#define WM_COPYDATA 0x004A
#define WH_CALLWNDPROC 4
#define WH_MOUSE 7

typedef int (*HookProc)(int code, intptr_t wParam, intptr_t lParam);

/* 101's COPYDATASTRUCT and CWPSTRUCT as its Win32DLLImport.cs lays them out. */
typedef struct { intptr_t dwData; uint64_t cbData; void *lpData; } COPYDATASTRUCT;
typedef struct { intptr_t lParam; intptr_t wParam; uint32_t message; intptr_t hwnd; } CWPSTRUCT;
typedef struct { int x, y, width, height; } WORKRECT;

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static HookProc g_callwndproc;
static int g_sock = -1;
static intptr_t g_window;
static uint32_t g_last_error;

static intptr_t env_port(const char *name)
{
    const char *v = getenv(name);
    return v ? (intptr_t)atol(v) : 0;
}

static void *receive(void *arg)
{
    static char buf[65536];
    for (;;) {
        ssize_t n = recv(g_sock, buf, sizeof buf - 1, 0);
        if (n < 0) break;
        buf[n] = 0;
        pthread_mutex_lock(&g_mu);
        HookProc proc = g_callwndproc;
        if (proc) {
            COPYDATASTRUCT cds = { 40300, (uint64_t)n, buf };
            CWPSTRUCT cwp = { (intptr_t)&cds, 0, WM_COPYDATA, g_window };
            proc(0 /* HC_ACTION */, 0, (intptr_t)&cwp);
        }
        pthread_mutex_unlock(&g_mu);
    }
    return NULL;
}

/* The player's window: its port, bound on first use. */
static intptr_t player_window(void)
{
    if (g_sock >= 0) return g_window;
    g_sock = socket(AF_INET, SOCK_DGRAM, 0);
    struct sockaddr_in a = { 0 };
    a.sin_family = AF_INET;
    a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    a.sin_port = htons((uint16_t)env_port("PLAYER_WINDOW_PORT"));
    bind(g_sock, (struct sockaddr *)&a, sizeof a);
    socklen_t len = sizeof a;
    getsockname(g_sock, (struct sockaddr *)&a, &len);
    g_window = ntohs(a.sin_port);
    pthread_t t;
    pthread_create(&t, NULL, receive, NULL);
    pthread_detach(t);
    return g_window;
}

int SetWindowsHookEx(int idHook, HookProc proc, intptr_t hInstance, uint64_t threadId)
{
    if (idHook == WH_CALLWNDPROC) {
        intptr_t w = player_window();
        g_callwndproc = proc;
        printf("HWND %ld\n", (long)w);
        fflush(stdout);
        return 1;
    }
    return idHook == WH_MOUSE ? 2 : 0;
}

int UnhookWindowsHookEx(int idHook)
{
    if (idHook == 1) {
        /* Called from the hook procedure too (the close), where the lock is already held. */
        g_callwndproc = NULL;
    }
    return 1;
}

int CallNextHookEx(int idHook, int code, intptr_t wParam, intptr_t lParam) { return 0; }
uint64_t GetCurrentThreadId(void) { return (uint64_t)syscall(SYS_gettid); }
intptr_t GetForegroundWindow(void) { return player_window(); }
intptr_t GetActiveWindow(void) { return player_window(); }
intptr_t GetFocus(void) { return player_window(); }
intptr_t SetFocus(intptr_t hwnd) { return player_window(); }
int SetForegroundWindow(intptr_t hwnd) { return 1; }
intptr_t GetParent(intptr_t hwnd) { return env_port("PLAYER_HOST_PORT"); }
intptr_t GetCapture(void) { return 0; }
int ReleaseCapture(void) { return 1; }
int ShowWindow(intptr_t hwnd, int cmd) { return 1; }
intptr_t FindWindow(const char *cls, const char *name) { return 0; }
intptr_t GetSystemMetrics(int index) { return index == 0 ? 1920 : index == 1 ? 1080 : 0; }
int EmptyWorkingSet(intptr_t process) { return 1; }
void SetLastError(uint32_t code) { g_last_error = code; }
uint32_t GetLastError(void) { return g_last_error; }

int SystemParametersInfoA(int action, int param, WORKRECT *rect, int winIni)
{
    if (rect) { rect->x = 0; rect->y = 0; rect->width = 1920; rect->height = 1080; }
    return 1;
}

/* Both of 101's SendMessage forms reach this export; only WM_COPYDATA carries anything here. */
int SendMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    if (msg != WM_COPYDATA || !lParam) return 0;
    const COPYDATASTRUCT *cds = (const COPYDATASTRUCT *)lParam;
    printf("WM_COPYDATA to HWND %ld: %.*s\n", (long)hwnd, (int)cds->cbData, (const char *)cds->lpData);
    fflush(stdout);
    if (hwnd > 0 && hwnd < 65536) {
        int s = socket(AF_INET, SOCK_DGRAM, 0);
        struct sockaddr_in a = { 0 };
        a.sin_family = AF_INET;
        a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        a.sin_port = htons((uint16_t)hwnd);
        sendto(s, cds->lpData, (size_t)cds->cbData, 0, (struct sockaddr *)&a, sizeof a);
        close(s);
    }
    return 1;
}
