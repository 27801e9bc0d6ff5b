/* Stand-in for the native ProcessPlugin DLL that 152_VoiceComponent loads from Data/Plugins (through its
   DllManager) to start and close its helper program and find the helper's windows. Exports StartProcess,
   GetHwndByProcessID, CloseProcess and RegisterHWNDCallback. A program is started with its standard input and
   output on pipes (a .NET .exe runs under mono): its output is passed on to ours, except lines "HWND N", by
   which a helper announces a window of its own (in the stand-in window system a window is a local UDP port,
   N). The helper reads its input to the end, so it ends with us. Built with gcc by ProcessPlugin.csproj into
   Data/Plugins. */
#define _GNU_SOURCE
#include <fcntl.h>
#include <pthread.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef void (*HwndCallback)(intptr_t hwnd);

#define MAX_PROCS 32
#define MAX_WINDOWS 8

typedef struct {
    pid_t pid;
    int in_fd, out_fd, ended, windows;
    intptr_t window[MAX_WINDOWS];
    char name[256];
} PROC;

static PROC g_procs[MAX_PROCS];
static int g_count;
static HwndCallback g_on_window;
static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;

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

static PROC *find(uint32_t pid)
{
    for (int i = 0; i < g_count; i++)
        if ((uint32_t)g_procs[i].pid == pid) return &g_procs[i];
    return NULL;
}

/* Splits a command line at blanks; double quotes group (and are dropped). */
static int split(char *line, char **argv, int max)
{
    int argc = 0;
    char *r = line, *w = line;
    while (*r && argc < max) {
        while (*r == ' ' || *r == '\t') r++;
        if (!*r) break;
        argv[argc++] = w;
        int quoted = 0;
        for (; *r && (quoted || (*r != ' ' && *r != '\t')); r++) {
            if (*r == '"') quoted = !quoted;
            else *w++ = *r;
        }
        if (*r) r++;
        *w++ = 0;
    }
    return argc;
}

static void *read_output(void *arg)
{
    PROC *p = arg;
    FILE *f = fdopen(p->out_fd, "r");
    char line[8192];
    while (f && fgets(line, sizeof line, f)) {
        if (strncmp(line, "HWND ", 5) == 0) {
            intptr_t hwnd = (intptr_t)strtoll(line + 5, NULL, 10);
            pthread_mutex_lock(&g_mu);
            if (p->windows < MAX_WINDOWS) p->window[p->windows++] = hwnd;
            HwndCallback cb = g_on_window;
            pthread_mutex_unlock(&g_mu);
            if (cb) cb(hwnd);
            continue;
        }
        fputs(line, stdout);
        fflush(stdout);
    }
    if (f) fclose(f);
    waitpid(p->pid, NULL, 0);
    pthread_mutex_lock(&g_mu);
    p->ended = 1;
    pthread_mutex_unlock(&g_mu);
    return NULL;
}

/* path, name and args: zero-terminated UTF-16. Returns the process id (0: not started). */
uint32_t StartProcess(const uint16_t *path16, const uint16_t *name16, const uint16_t *args16)
{
    static char path[4096], name[256], args[16384];
    char *argv[256];
    int argc = 0, in[2], out[2];
    pthread_mutex_lock(&g_mu);
    utf16_to_utf8(path16, path, sizeof path);
    utf16_to_utf8(name16, name, sizeof name);
    utf16_to_utf8(args16, args, sizeof args);
    FILE *exe = fopen(path, "rb");
    char magic[2] = {0, 0};
    if (exe) { if (fread(magic, 1, 2, exe) != 2) magic[0] = 0; fclose(exe); }
    else { pthread_mutex_unlock(&g_mu); printf("[ProcessPlugin] cannot start %s: no such program\n", path); fflush(stdout); return 0; }
    if (magic[0] == 'M' && magic[1] == 'Z') argv[argc++] = "mono"; /* a Windows .exe here is a .NET program */
    argv[argc++] = path;
    argc += split(args, argv + argc, 250);
    argv[argc] = NULL;
    if (g_count == MAX_PROCS || pipe2(in, O_CLOEXEC) != 0 || pipe2(out, O_CLOEXEC) != 0) { pthread_mutex_unlock(&g_mu); return 0; }
    fflush(stdout);
    pid_t pid = fork();
    if (pid == 0) {
        dup2(in[0], 0);
        dup2(out[1], 1);
        closefrom(3); /* the program gets none of our sockets and files */
        execvp(argv[0], argv);
        _exit(127);
    }
    close(in[0]);
    close(out[1]);
    if (pid < 0) { close(in[1]); close(out[0]); pthread_mutex_unlock(&g_mu); return 0; }
    PROC *p = &g_procs[g_count++];
    memset(p, 0, sizeof *p);
    p->pid = pid;
    p->in_fd = in[1];
    p->out_fd = out[0];
    snprintf(p->name, sizeof p->name, "%s", name);
    pthread_t t;
    pthread_create(&t, NULL, read_output, p);
    pthread_detach(t);
    pthread_mutex_unlock(&g_mu);
    printf("[ProcessPlugin] started %s (process %d)\n", name, (int)pid);
    fflush(stdout);
    return (uint32_t)pid;
}

/* Calls callback with each window of the process, waiting up to 10 s for its first one. */
void GetHwndByProcessID(uint32_t pid, HwndCallback callback)
{
    intptr_t found[MAX_WINDOWS];
    int n = 0;
    for (int waited = 0; waited < 10000; waited += 20) {
        pthread_mutex_lock(&g_mu);
        PROC *p = find(pid);
        int ended = !p || p->ended;
        if (p) { n = p->windows; memcpy(found, p->window, sizeof found); }
        pthread_mutex_unlock(&g_mu);
        if (n > 0 || ended) break;
        struct timespec ts = {0, 20 * 1000000};
        nanosleep(&ts, NULL);
    }
    for (int i = 0; i < n && callback; i++) callback(found[i]);
}

/* Ends the process (its input closes and it is sent SIGTERM). */
void CloseProcess(uint32_t pid, intptr_t hwnd)
{
    pthread_mutex_lock(&g_mu);
    PROC *p = find(pid);
    if (p && p->in_fd >= 0) {
        close(p->in_fd);
        p->in_fd = -1;
        if (!p->ended) kill(p->pid, SIGTERM);
        printf("[ProcessPlugin] closed %s (process %d)\n", p->name, (int)p->pid);
        fflush(stdout);
    }
    pthread_mutex_unlock(&g_mu);
}

/* callback is called with every window a started program announces from now on. */
void RegisterHWNDCallback(HwndCallback callback)
{
    pthread_mutex_lock(&g_mu);
    g_on_window = callback;
    pthread_mutex_unlock(&g_mu);
}
