/* Stand-in for the host-window messaging of 061 and 088: the native UnityWnd.dll (hooks the player's window:
   Init, release, RegisterRecieveMsg, RecieveMsg, RecieveMsgLength, GetDWData, RegisterEscHandle,
   RegisterMixSizeHandle, RegisterRestoreHandle, RegisterWinProcHandle) and the user32 window functions they call
   (CreateWindowEx, DestroyWindow, FindWindow, FindWindowEx, EnumWindows, EnumChildWindows,
   GetWindowThreadProcessId, GetWindowTextLength, GetWindowText (UTF-16), SendMessage).
   The stand-in window system, shared by the processes of this machine (as stubs/ProcessPlugin's): a window is a
   local UDP port (its handle is the port), listed while it lives as a file named by its handle in the folder
   $UNITYWND_DIR (default /tmp/unitywnd): "pid parent\nclass\ntitle\n". A window whose process has ended is not
   found. A message is one datagram: a head (magic "UWND", message, wParam, and dwData for WM_COPYDATA or lParam
   for others) and, for WM_COPYDATA, the data; a datagram without the head (152's Sender) is copy data with
   dwData 0. Init(hwnd) hooks a window of this process: a thread takes its messages and calls the registered
   callbacks in turn (the window procedure's role; on Windows they run on the window's thread, here on a thread
   of the hook's, one a message).
   RecieveMsg gives the message's text: the data of a packet of the IPC protocol 061 sends (head: version 1, packet
   size, main and sub command, 2 bytes each), else the whole data.
   101's player shell calls, in the same system: SetWindowsHookEx's WH_CALLWNDPROC hook takes the messages of the
   player's window (this process's window of class UnityWndClass, which the player stand-in opens) as Init does, each
   handed to the hook procedure as a CWPSTRUCT, and announces the window on standard output as "HWND N" (as 152's
   programs announce theirs); GetActiveWindow, GetForegroundWindow and GetFocus are the player's window, GetParent a
   window's parent (of no window, 0, the player window's); kernel32's thread id and last error, psapi's working set;
   the screen's work area is 1920x1080.
   Built with gcc by UnityWnd.csproj into Data/Plugins/libUnityWnd.so; the parts' dll.config maps "UnityWnd",
   "user32.dll" (and 101's "kernel32.dll" and "psapi.dll") to it. */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <dirent.h>
#include <errno.h>
#include <netinet/in.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <unistd.h>

#define WM_SIZE 0x0005
#define WM_KEYDOWN 0x0100
#define WM_COPYDATA 0x004A
#define VK_ESCAPE 0x1B
#define WH_CALLWNDPROC 4
#define WH_MOUSE 7
#define MAX_OWN 16
#define MAX_WND 256
#define MAX_DGRAM 65536

typedef struct { intptr_t dwData; int32_t cbData; void *lpData; } COPYDATASTRUCT;
typedef struct { char magic[4]; uint32_t msg; int64_t wParam; int64_t lParam; } HEAD;
typedef struct { intptr_t hwnd, parent; int pid; char cls[256], title[512]; } WND;
typedef struct { intptr_t lParam, wParam; uint32_t message; intptr_t hwnd; } CWPSTRUCT; /* as 101 lays it out */
typedef struct { int x, y, width, height; } WORKRECT;
typedef int (*Callback)(void);
typedef int (*WndProcCallback)(uint32_t msg, intptr_t wParam, intptr_t lParam);
typedef int (*EnumProc)(intptr_t hwnd, intptr_t lParam);
typedef int (*HookProc)(int code, intptr_t wParam, intptr_t lParam);

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static struct { intptr_t hwnd; int fd; } g_own[MAX_OWN]; /* the windows this process made */
static int g_owns;
static volatile intptr_t g_hooked;   /* the window Init hooked */
static volatile intptr_t g_cwp_wnd;  /* the window SetWindowsHookEx hooked */
static HookProc g_cwp;
static uint32_t g_last_error;
static Callback g_on_copydata, g_on_esc, g_on_minsize, g_on_restore;
static WndProcCallback g_on_wndproc;
static char *g_msg;                  /* the message being handled */
static int g_msg_len;
static intptr_t g_dwdata;

static const char *dir(void)
{
    const char *d = getenv("UNITYWND_DIR");
    return d && *d ? d : "/tmp/unitywnd";
}

static int alive(int pid) { return kill(pid, 0) == 0 || errno == EPERM; }

static int read_wnd(intptr_t hwnd, WND *w)
{
    char path[1024], line[1024];
    snprintf(path, sizeof path, "%s/%ld", dir(), (long)hwnd);
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    memset(w, 0, sizeof *w);
    w->hwnd = hwnd;
    long parent = 0;
    int ok = fgets(line, sizeof line, f) && sscanf(line, "%d %ld", &w->pid, &parent) == 2;
    w->parent = parent;
    if (ok && fgets(w->cls, sizeof w->cls, f)) w->cls[strcspn(w->cls, "\n")] = 0;
    if (ok && fgets(w->title, sizeof w->title, f)) w->title[strcspn(w->title, "\n")] = 0;
    fclose(f);
    if (ok && !alive(w->pid)) { unlink(path); ok = 0; }
    return ok;
}

static int cmp_wnd(const void *a, const void *b)
{
    intptr_t x = ((const WND *)a)->hwnd, y = ((const WND *)b)->hwnd;
    return x < y ? -1 : x > y;
}

/* The live windows, ordered by handle. */
static int list_wnds(WND *out, int max)
{
    int n = 0;
    DIR *d = opendir(dir());
    struct dirent *e;
    while (d && (e = readdir(d)) && n < max) {
        char *end;
        long h = strtol(e->d_name, &end, 10);
        if (*end || h <= 0) continue;
        if (read_wnd(h, &out[n])) n++;
    }
    if (d) closedir(d);
    qsort(out, n, sizeof *out, cmp_wnd);
    return n;
}

static int match(const WND *w, const char *cls, const char *title)
{
    return (!cls || !*cls || strcmp(w->cls, cls) == 0) && (!title || strcmp(w->title, title) == 0);
}

static void remove_own(void)
{
    char path[1024];
    for (int i = 0; i < g_owns; i++) {
        snprintf(path, sizeof path, "%s/%ld", dir(), (long)g_own[i].hwnd);
        unlink(path);
    }
}

intptr_t CreateWindowEx(uint32_t exStyle, const char *cls, const char *title, uint32_t style, int x, int y, int w, int h,
                        intptr_t parent, intptr_t menu, intptr_t instance, intptr_t param)
{
    static int at_exit;
    int fd = socket(AF_INET, SOCK_DGRAM | SOCK_CLOEXEC, 0);
    struct sockaddr_in a = { .sin_family = AF_INET, .sin_addr.s_addr = htonl(INADDR_LOOPBACK) };
    socklen_t len = sizeof a;
    if (fd < 0 || bind(fd, (struct sockaddr *)&a, sizeof a) != 0 || getsockname(fd, (struct sockaddr *)&a, &len) != 0) {
        if (fd >= 0) close(fd);
        return 0;
    }
    intptr_t hwnd = ntohs(a.sin_port);
    char path[1024];
    mkdir(dir(), 0777);
    chmod(dir(), 0777);
    snprintf(path, sizeof path, "%s/%ld", dir(), (long)hwnd);
    FILE *f = fopen(path, "w");
    if (!f) { close(fd); return 0; }
    fprintf(f, "%d %ld\n%s\n%s\n", (int)getpid(), (long)parent, cls ? cls : "", title ? title : "");
    fclose(f);
    pthread_mutex_lock(&g_mu);
    if (g_owns < MAX_OWN) { g_own[g_owns].hwnd = hwnd; g_own[g_owns].fd = fd; g_owns++; }
    if (!at_exit) { at_exit = 1; atexit(remove_own); }
    pthread_mutex_unlock(&g_mu);
    return hwnd;
}

int DestroyWindow(intptr_t hwnd)
{
    char path[1024];
    int found = 0;
    pthread_mutex_lock(&g_mu);
    for (int i = 0; i < g_owns; i++) {
        if (g_own[i].hwnd != hwnd) continue;
        snprintf(path, sizeof path, "%s/%ld", dir(), (long)hwnd);
        unlink(path);
        shutdown(g_own[i].fd, SHUT_RDWR);
        close(g_own[i].fd);
        g_own[i] = g_own[--g_owns];
        found = 1;
        break;
    }
    pthread_mutex_unlock(&g_mu);
    return found;
}

intptr_t FindWindowEx(intptr_t parent, intptr_t after, const char *cls, const char *title)
{
    static WND w[MAX_WND];
    pthread_mutex_lock(&g_mu);
    int n = list_wnds(w, MAX_WND), passed = after == 0;
    intptr_t found = 0;
    for (int i = 0; i < n && !found; i++) {
        if (w[i].parent != parent) continue;
        if (!passed) { passed = w[i].hwnd == after; continue; }
        if (match(&w[i], cls, title)) found = w[i].hwnd;
    }
    pthread_mutex_unlock(&g_mu);
    return found;
}

intptr_t FindWindow(const char *cls, const char *title)
{
    return FindWindowEx(0, 0, cls, title);
}

/* Calls proc with each window under parent (0: the top-level ones), and with their children when recurse. */
static int enum_under(intptr_t parent, EnumProc proc, intptr_t lParam, int recurse)
{
    WND *w = malloc(sizeof(WND) * MAX_WND);
    pthread_mutex_lock(&g_mu);
    int n = list_wnds(w, MAX_WND);
    pthread_mutex_unlock(&g_mu);
    int go_on = 1;
    for (int i = 0; i < n && go_on; i++) {
        if (w[i].parent != parent) continue;
        go_on = proc(w[i].hwnd, lParam);
        if (go_on && recurse) go_on = enum_under(w[i].hwnd, proc, lParam, 1);
    }
    free(w);
    return go_on;
}

int EnumWindows(EnumProc proc, intptr_t lParam)
{
    enum_under(0, proc, lParam, 0);
    return 1;
}

int EnumChildWindows(intptr_t parent, EnumProc proc, intptr_t lParam)
{
    enum_under(parent, proc, lParam, 1);
    return 1;
}

uint32_t GetWindowThreadProcessId(intptr_t hwnd, uint32_t *pid)
{
    WND w;
    pthread_mutex_lock(&g_mu);
    int ok = read_wnd(hwnd, &w);
    pthread_mutex_unlock(&g_mu);
    if (pid) *pid = ok ? (uint32_t)w.pid : 0;
    return ok ? (uint32_t)w.pid : 0;
}

/* The title in UTF-16 units; out (size units, zero-ended) may be NULL. */
static int title16(intptr_t hwnd, uint16_t *out, int size)
{
    WND w;
    pthread_mutex_lock(&g_mu);
    int ok = read_wnd(hwnd, &w);
    pthread_mutex_unlock(&g_mu);
    if (!ok) { if (out && size > 0) out[0] = 0; return 0; }
    int n = 0;
    for (const unsigned char *s = (const unsigned char *)w.title; *s;) {
        unsigned c = *s++;
        if (c >= 0xF0) { c = (c & 7) << 18; c |= (*s++ & 0x3F) << 12; c |= (*s++ & 0x3F) << 6; c |= *s++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 0xF) << 12; c |= (*s++ & 0x3F) << 6; c |= *s++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6; c |= *s++ & 0x3F; }
        int units = c >= 0x10000 ? 2 : 1;
        if (out && n + units >= size) break;
        if (out && units == 2) { c -= 0x10000; out[n] = 0xD800 + (c >> 10); out[n + 1] = 0xDC00 + (c & 0x3FF); }
        else if (out) out[n] = c;
        n += units;
    }
    if (out && size > 0) out[n] = 0;
    return n;
}

int GetWindowTextLength(intptr_t hwnd) { return title16(hwnd, NULL, 0); }

int GetWindowText(intptr_t hwnd, uint16_t *text, int size) { return size > 0 ? title16(hwnd, text, size) : 0; }

/* Sends the message to the window's port; WM_COPYDATA carries the data of the COPYDATASTRUCT at lParam.
   1 when it was sent, 0 when there is no such window. */
intptr_t SendMessage(intptr_t hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
    WND w;
    pthread_mutex_lock(&g_mu);
    int ok = hwnd > 0 && hwnd < 65536 && read_wnd(hwnd, &w);
    pthread_mutex_unlock(&g_mu);
    if (!ok) return 0;
    const COPYDATASTRUCT *cds = msg == WM_COPYDATA ? (const COPYDATASTRUCT *)lParam : NULL;
    int data = cds && cds->cbData > 0 ? cds->cbData : 0;
    if (data > MAX_DGRAM - (int)sizeof(HEAD) - 64) return 0;
    char *buf = malloc(sizeof(HEAD) + data);
    HEAD h = { { 'U', 'W', 'N', 'D' }, msg, wParam, cds ? cds->dwData : lParam };
    memcpy(buf, &h, sizeof h);
    if (data) memcpy(buf + sizeof h, cds->lpData, data);
    int fd = socket(AF_INET, SOCK_DGRAM | SOCK_CLOEXEC, 0);
    struct sockaddr_in a = { .sin_family = AF_INET, .sin_port = htons((uint16_t)hwnd), .sin_addr.s_addr = htonl(INADDR_LOOPBACK) };
    ssize_t sent = fd >= 0 ? sendto(fd, buf, sizeof h + data, 0, (struct sockaddr *)&a, sizeof a) : -1;
    if (fd >= 0) close(fd);
    free(buf);
    return sent == (ssize_t)(sizeof h + data);
}

/* The window procedure of a hooked window: each message to Init's callbacks or SetWindowsHookEx's procedure. */
static void handle(intptr_t hwnd, const char *buf, int n)
{
    HEAD h = { { 0 }, WM_COPYDATA, 0, 0 };
    const char *data = buf;
    if (n >= (int)sizeof h && memcmp(buf, "UWND", 4) == 0) {
        memcpy(&h, buf, sizeof h);
        data = buf + sizeof h;
        n -= sizeof h;
    }
    pthread_mutex_lock(&g_mu);
    Callback on_copydata = g_on_copydata, on_esc = g_on_esc, on_minsize = g_on_minsize, on_restore = g_on_restore;
    WndProcCallback on_wndproc = g_on_wndproc;
    if (hwnd != g_hooked) { on_copydata = on_esc = on_minsize = on_restore = NULL; on_wndproc = NULL; }
    HookProc cwp = hwnd == g_cwp_wnd ? g_cwp : NULL;
    pthread_mutex_unlock(&g_mu);
    COPYDATASTRUCT cds;
    memset(&cds, 0, sizeof cds); /* 101 reads cbData as 8 bytes */
    cds.dwData = (intptr_t)h.lParam;
    cds.cbData = n;
    cds.lpData = (void *)data;
    intptr_t lParam = h.msg == WM_COPYDATA ? (intptr_t)&cds : (intptr_t)h.lParam;
    CWPSTRUCT cwps = { lParam, (intptr_t)h.wParam, h.msg, hwnd };
    if (cwp) cwp(0 /* HC_ACTION */, 0, (intptr_t)&cwps);
    if (on_wndproc) on_wndproc(h.msg, (intptr_t)h.wParam, lParam);
    if (h.msg == WM_COPYDATA) {
        const unsigned char *p = (const unsigned char *)data;
        int ipc = n >= 8 && (p[0] | p[1] << 8) == 1 && (p[2] | p[3] << 8) == n;
        g_msg = (char *)data + (ipc ? 8 : 0);
        g_msg_len = n - (ipc ? 8 : 0);
        g_dwdata = (intptr_t)h.lParam;
        if (on_copydata) on_copydata();
        g_msg = NULL;
        g_msg_len = 0;
    }
    else if (h.msg == WM_KEYDOWN && h.wParam == VK_ESCAPE && on_esc) on_esc();
    else if (h.msg == WM_SIZE && h.wParam == 1 && on_minsize) on_minsize();
    else if (h.msg == WM_SIZE && h.wParam == 0 && on_restore) on_restore();
}

typedef struct { intptr_t hwnd; const char *buf; int n; } DGRAM;

static void *deliver(void *arg)
{
    DGRAM *d = arg;
    handle(d->hwnd, d->buf, d->n);
    return NULL;
}

static void *hook_thread(void *arg)
{
    int fd = -1;
    intptr_t hooked = (intptr_t)arg;
    pthread_mutex_lock(&g_mu);
    for (int i = 0; i < g_owns; i++)
        if (g_own[i].hwnd == hooked) fd = g_own[i].fd;
    pthread_mutex_unlock(&g_mu);
    if (fd < 0) return NULL;
    char *buf = malloc(MAX_DGRAM);
    for (;;) {
        ssize_t n = recv(fd, buf, MAX_DGRAM, 0);
        if (n < 0 && errno == EINTR) continue;
        if (n < 0 || (g_hooked != hooked && g_cwp_wnd != hooked)) break;
        /* Each message is handled on a thread of its own that ends with it: a thread that has called into a
           managed runtime stays attached to it while it lives, and one waiting here would hold up the program's exit. */
        DGRAM d = { hooked, buf, (int)n };
        pthread_t t;
        if (pthread_create(&t, NULL, deliver, &d) == 0) pthread_join(t, NULL);
    }
    free(buf);
    return NULL;
}

/* Starts the thread that takes the messages of hwnd, a window of this process, unless one takes them (under the lock). */
static int listen_to(intptr_t hwnd)
{
    int fd = -1;
    for (int i = 0; i < g_owns; i++)
        if (g_own[i].hwnd == hwnd) fd = g_own[i].fd;
    if (fd >= 0 && g_hooked != hwnd && g_cwp_wnd != hwnd) {
        pthread_t t;
        if (pthread_create(&t, NULL, hook_thread, (void *)hwnd) == 0) pthread_detach(t);
    }
    return fd >= 0;
}

/* Hooks hWnd, a window of this process; false for any other. */
int Init(intptr_t hWnd)
{
    pthread_mutex_lock(&g_mu);
    int own = listen_to(hWnd);
    if (own) g_hooked = hWnd;
    pthread_mutex_unlock(&g_mu);
    return own;
}

/* Unhooks: the callbacks are dropped, the hook's thread ends and the window's messages go unhandled. */
void release(void)
{
    pthread_mutex_lock(&g_mu);
    g_on_copydata = g_on_esc = g_on_minsize = g_on_restore = NULL;
    g_on_wndproc = NULL;
    intptr_t hooked = g_hooked;
    g_hooked = 0;
    pthread_mutex_unlock(&g_mu);
    if (hooked) SendMessage(hooked, 0, 0, 0); /* wakes the thread, which sees it is unhooked */
}

static int set(Callback *slot, Callback cb)
{
    pthread_mutex_lock(&g_mu);
    *slot = cb;
    pthread_mutex_unlock(&g_mu);
    return 1;
}

int RegisterRecieveMsg(Callback cb) { return set(&g_on_copydata, cb); }
int RegisterEscHandle(Callback cb) { return set(&g_on_esc, cb); }
int RegisterMixSizeHandle(Callback cb) { return set(&g_on_minsize, cb); }
int RegisterRestoreHandle(Callback cb) { return set(&g_on_restore, cb); }

int RegisterWinProcHandle(WndProcCallback cb)
{
    pthread_mutex_lock(&g_mu);
    g_on_wndproc = cb;
    pthread_mutex_unlock(&g_mu);
    return 1;
}

/* The text of the message being handled (valid during the callback). */
const char *RecieveMsg(void) { return g_msg; }
int RecieveMsgLength(void) { return g_msg_len; }
intptr_t GetDWData(void) { return g_dwdata; }

/* The player's window: this process's window of class UnityWndClass; 0 when it has none. */
static intptr_t player_window(void)
{
    WND w;
    intptr_t found = 0;
    pthread_mutex_lock(&g_mu);
    for (int i = 0; i < g_owns && !found; i++)
        if (read_wnd(g_own[i].hwnd, &w) && strcmp(w.cls, "UnityWndClass") == 0) found = w.hwnd;
    pthread_mutex_unlock(&g_mu);
    return found;
}

int SetWindowsHookEx(int idHook, HookProc proc, intptr_t instance, uint64_t threadId)
{
    if (idHook == WH_MOUSE) return 2;
    intptr_t hwnd = idHook == WH_CALLWNDPROC ? player_window() : 0;
    pthread_mutex_lock(&g_mu);
    int own = hwnd && listen_to(hwnd);
    if (own) { g_cwp_wnd = hwnd; g_cwp = proc; }
    pthread_mutex_unlock(&g_mu);
    if (!own) return 0;
    printf("HWND %ld\n", (long)hwnd);
    fflush(stdout);
    return 1;
}

/* Unhooks the WH_CALLWNDPROC hook (also from its procedure); its window's messages go unhandled. */
int UnhookWindowsHookEx(int idHook)
{
    if (idHook != 1) return 1;
    pthread_mutex_lock(&g_mu);
    intptr_t hwnd = g_cwp_wnd;
    g_cwp_wnd = 0;
    g_cwp = NULL;
    pthread_mutex_unlock(&g_mu);
    if (hwnd) SendMessage(hwnd, 0, 0, 0); /* wakes its thread, which ends unless Init hooked the window */
    return 1;
}

int CallNextHookEx(int idHook, int code, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t GetActiveWindow(void) { return player_window(); }
intptr_t GetForegroundWindow(void) { return player_window(); }
intptr_t GetFocus(void) { return player_window(); }
intptr_t SetFocus(intptr_t hwnd) { return player_window(); }
int SetForegroundWindow(intptr_t hwnd) { return 1; }
intptr_t GetCapture(void) { return 0; }
int ReleaseCapture(void) { return 1; }
int ShowWindow(intptr_t hwnd, int cmd) { return 1; }

intptr_t GetParent(intptr_t hwnd)
{
    WND w;
    if (!hwnd) hwnd = player_window();
    pthread_mutex_lock(&g_mu);
    int ok = hwnd && read_wnd(hwnd, &w);
    pthread_mutex_unlock(&g_mu);
    return ok ? w.parent : 0;
}

intptr_t GetSystemMetrics(int index) { return index == 0 ? 1920 : index == 1 ? 1080 : 0; }

int SystemParametersInfoA(int action, int param, WORKRECT *rect, int winIni)
{
    if (rect) { rect->x = 0; rect->y = 0; rect->width = 1920; rect->height = 1080; }
    return 1;
}

uint64_t GetCurrentThreadId(void) { return (uint64_t)syscall(SYS_gettid); }
void SetLastError(uint32_t code) { g_last_error = code; }
uint32_t GetLastError(void) { return g_last_error; }
int EmptyWorkingSet(intptr_t process) { return 1; }
