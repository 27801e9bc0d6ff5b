/* Stand-in for 090_CEF's native browser kit: QuariVikLib3D(64).dll (the engine: QuariVik* calls), NdLibCef.dll (the
   window hook: QuariVik_Init, QuariVik_SetWindowProc, QuariVik_PostChar, QuariVik_Release) and HardCursor.dll
   (SetCursor), with the kernel32 loader calls 090's DllIAtomicImporter makes (LoadLibraryW, GetProcAddress,
   FreeLibrary): a library is "loaded" by its file name and hands out this file's functions of that DLL.
   It renders nothing: a view's off-screen picture is a blank white BGRA frame of the view's size. A page is loaded
   over HTTP (plain http; an https page only through a proxy): on a thread, it fetches the URL (redirects followed)
   and reports, as the kit's window messages (WM_COPYDATA, dwData the message id, data JSON with the view id), the
   url change (30001), the loading state (40006: isLoading, canGoBack, canGoForward), then the page loaded (30005
   and 30010, with url, status, title and size in bytes) or failed (30002), and for a view with a preloaded script
   (the word card) 40001 and 30013. GetSource/GetText answer 50003/50004 with the page's HTML/plain text.
   The command line's --proxy-server=http://HOST:PORT sends every page not on this machine to that server as
   http://HOST:PORT/web/PAGEHOST/PATH (the local server's web service). Messages are handed to the window procedure
   when the host next reads a view's frame (QuariVikGetOsrData, on its main thread), as the window's message pump
   would. Scripts are kept, not run. Each call is printed with the prefix [CefKit].
   Built with gcc by CefKit.csproj into Data/Plugins/libCefKit.so; 090_CEF.dll.config maps kernel32 to it. */
#define _GNU_SOURCE
#include <netdb.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <unistd.h>

typedef void (*WndProc)(uint32_t msg, intptr_t wParam, intptr_t lParam);
typedef struct { intptr_t dwData; int cData; void *lpData; } COPYDATA;

#define MAXVIEWS 64
#define MAXHIST 32
typedef struct {
    int id, width, height, zoom, gen;
    char *hist[MAXHIST];
    int histLen, histPos;
    char *script;      /* preloaded script (word card) */
    char *source;      /* last page's HTML */
    unsigned char *pixels;
} View;

typedef struct Msg { int id; char *json; struct Msg *next; } Msg;
#define WORDCARD_CHECK (-1)

static View g_views[MAXVIEWS];
static Msg *g_head, *g_tail;
static WndProc g_proc;
static char g_proxyHost[256];
static int g_proxyPort;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;  /* the views */
static pthread_mutex_t g_qlock = PTHREAD_MUTEX_INITIALIZER; /* the message queue */

static void say(const char *fmt, const char *a, long b)
{
    printf("[CefKit] ");
    printf(fmt, a, b);
    printf("\n");
    fflush(stdout);
}

static char *utf16_to_utf8(const uint16_t *s)
{
    size_t len = 0, n = 0;
    while (s && s[len]) len++;
    char *out = malloc(len * 4 + 1);
    for (size_t i = 0; i < len; i++) {
        unsigned c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00); i++; }
        if (c < 0x80) out[n++] = c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xF0 | (c >> 18); out[n++] = 0x80 | ((c >> 12) & 0x3F); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
    return out;
}

/* A growing string. */
typedef struct { char *s; size_t n, cap; } Buf;
static void put(Buf *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) { b->cap = (b->n + n + 1) * 2; b->s = realloc(b->s, b->cap); }
    memcpy(b->s + b->n, s, n);
    b->n += n;
    b->s[b->n] = 0;
}
static void puts_(Buf *b, const char *s) { put(b, s, strlen(s)); }
static void putjson(Buf *b, const char *s)
{
    char tmp[8];
    puts_(b, "\"");
    for (; s && *s; s++) {
        unsigned char c = *s;
        if (c == '"' || c == '\\') { tmp[0] = '\\'; tmp[1] = c; put(b, tmp, 2); }
        else if (c == '\n') puts_(b, "\\n");
        else if (c == '\r') puts_(b, "\\r");
        else if (c == '\t') puts_(b, "\\t");
        else if (c < 0x20) { snprintf(tmp, sizeof tmp, "\\u%04x", c); puts_(b, tmp); }
        else put(b, (const char *)&c, 1);
    }
    puts_(b, "\"");
}

/* A string or number field of the kit's JSON requests (flat objects written by JsonUtility). */
static char *json_field(const char *json, const char *name)
{
    char key[64];
    snprintf(key, sizeof key, "\"%s\"", name);
    const char *p = strstr(json, key);
    if (!p) return NULL;
    p = strchr(p + strlen(key), ':');
    if (!p) return NULL;
    p++;
    while (*p == ' ') p++;
    Buf b = {0};
    puts_(&b, "");
    if (*p == '"') {
        for (p++; *p && *p != '"'; p++) {
            if (*p == '\\' && p[1]) {
                p++;
                if (*p == 'u' && p[1] && p[2] && p[3] && p[4]) {
                    char hex[5] = {p[1], p[2], p[3], p[4], 0};
                    unsigned c = strtoul(hex, NULL, 16);
                    char u[4]; int k = 0;
                    if (c < 0x80) u[k++] = c;
                    else if (c < 0x800) { u[k++] = 0xC0 | (c >> 6); u[k++] = 0x80 | (c & 0x3F); }
                    else { u[k++] = 0xE0 | (c >> 12); u[k++] = 0x80 | ((c >> 6) & 0x3F); u[k++] = 0x80 | (c & 0x3F); }
                    put(&b, u, k);
                    p += 4;
                    continue;
                }
                char c = *p == 'n' ? '\n' : *p == 't' ? '\t' : *p == 'r' ? '\r' : *p;
                put(&b, &c, 1);
            } else put(&b, p, 1);
        }
    } else {
        for (; *p && *p != ',' && *p != '}'; p++) put(&b, p, 1);
    }
    return b.s;
}
static int json_int(const char *json, const char *name, int def)
{
    char *v = json_field(json, name);
    int r = v && *v ? atoi(v) : def;
    free(v);
    return r;
}

/* ---- messages to the window procedure ---- */
static void post(int id, char *json)
{
    Msg *m = calloc(1, sizeof *m);
    m->id = id;
    m->json = json;
    pthread_mutex_lock(&g_qlock);
    if (g_tail) g_tail->next = m; else g_head = m;
    g_tail = m;
    pthread_mutex_unlock(&g_qlock);
}
static void post_view(int msg, int view, const char *rest)
{
    Buf b = {0};
    char head[64];
    snprintf(head, sizeof head, "{\"id\":%d", view);
    puts_(&b, head);
    if (rest && *rest) { puts_(&b, ","); puts_(&b, rest); }
    puts_(&b, "}");
    post(msg, b.s);
}
static View *find_view(int id, int create);
static void deliver(void)
{
    for (;;) {
        pthread_mutex_lock(&g_qlock);
        Msg *m = g_head;
        if (m) { g_head = m->next; if (!g_head) g_tail = NULL; }
        pthread_mutex_unlock(&g_qlock);
        if (!m) return;
        if (m->id == WORDCARD_CHECK) {
            /* the word card's notices, for a view whose script was preloaded by now (the host preloads it right after
               asking for the page, on this thread) */
            pthread_mutex_lock(&g_lock);
            View *v = find_view(json_int(m->json, "id", 0), 0);
            int wordCard = v && v->script && *v->script;
            pthread_mutex_unlock(&g_lock);
            if (wordCard) { post(40001, strdup(m->json)); post(30013, m->json); } else free(m->json);
            free(m);
            continue;
        }
        if (g_proc) {
            COPYDATA cd = { m->id, (int)strlen(m->json), m->json };
            g_proc(0x4A, 0, (intptr_t)&cd);
        }
        free(m->json);
        free(m);
    }
}

static View *find_view(int id, int create)
{
    View *free_slot = NULL;
    for (int i = 0; i < MAXVIEWS; i++) {
        if (g_views[i].id == id) return &g_views[i];
        if (!g_views[i].id && !free_slot) free_slot = &g_views[i];
    }
    if (!create || !free_slot) return NULL;
    memset(free_slot, 0, sizeof *free_slot);
    free_slot->id = id;
    free_slot->zoom = 100;
    char rest[64];
    snprintf(rest, sizeof rest, "\"eventData\":%d", 1000 + id);
    post_view(1026, id, rest); /* the view's off-screen window */
    return free_slot;
}
static void view_size(View *v, int w, int h)
{
    if (w <= 0 || h <= 0) return;
    if (v->pixels && v->width == w && v->height == h) return;
    free(v->pixels);
    v->width = w;
    v->height = h;
    v->pixels = malloc((size_t)w * h * 4);
    memset(v->pixels, 0xFF, (size_t)w * h * 4);
}
static void view_free(View *v)
{
    for (int i = 0; i < v->histLen; i++) free(v->hist[i]);
    free(v->script);
    free(v->source);
    free(v->pixels);
    memset(v, 0, sizeof *v);
}

/* ---- HTTP ---- */
typedef struct { int status; char *body; size_t size; char *error; } Page;

static int split_url(const char *url, char *host, size_t hostSize, int *port, const char **path, int *https)
{
    const char *p;
    if (!strncasecmp(url, "http://", 7)) { p = url + 7; *https = 0; *port = 80; }
    else if (!strncasecmp(url, "https://", 8)) { p = url + 8; *https = 1; *port = 443; }
    else return 0;
    size_t n = strcspn(p, ":/?#");
    if (n == 0 || n >= hostSize) return 0;
    memcpy(host, p, n);
    host[n] = 0;
    p += n;
    if (*p == ':') { *port = atoi(p + 1); p += strcspn(p, "/?#"); }
    *path = *p ? p : "/";
    return 1;
}

static int is_local(const char *host)
{
    return !strcasecmp(host, "localhost") || !strncmp(host, "127.", 4) || !strcmp(host, "::1");
}

static void fetch(const char *url, Page *page, int redirects)
{
    char host[256], port[16], target[4096];
    const char *path;
    int https, portNo;
    memset(page, 0, sizeof *page);
    if (!split_url(url, host, sizeof host, &portNo, &path, &https)) { page->error = strdup("unsupported url"); return; }
    char connectHost[256];
    if (g_proxyPort && !is_local(host)) {
        snprintf(connectHost, sizeof connectHost, "%s", g_proxyHost);
        snprintf(port, sizeof port, "%d", g_proxyPort);
        snprintf(target, sizeof target, "/web/%s%s", host, path);
    } else if (https) {
        page->error = strdup("https needs a proxy (--proxy-server) in the stand-in");
        return;
    } else {
        snprintf(connectHost, sizeof connectHost, "%s", host);
        snprintf(port, sizeof port, "%d", portNo);
        snprintf(target, sizeof target, "%s", path);
    }
    char *hash = strchr(target, '#');
    if (hash) *hash = 0;
    struct addrinfo hints = {0}, *res = NULL;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(connectHost, port, &hints, &res) != 0 || !res) { page->error = strdup("host not found"); return; }
    int fd = -1;
    for (struct addrinfo *a = res; a; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd < 0) continue;
        if (connect(fd, a->ai_addr, a->ai_addrlen) == 0) break;
        close(fd);
        fd = -1;
    }
    freeaddrinfo(res);
    if (fd < 0) { page->error = strdup("connection refused"); return; }
    Buf req = {0};
    puts_(&req, "GET ");
    puts_(&req, target);
    puts_(&req, " HTTP/1.0\r\nHost: ");
    puts_(&req, connectHost);
    puts_(&req, ":");
    puts_(&req, port);
    puts_(&req, "\r\nUser-Agent: CefKit-stand-in\r\nConnection: close\r\n\r\n");
    send(fd, req.s, req.n, 0);
    free(req.s);
    Buf resp = {0};
    char chunk[8192];
    ssize_t got;
    while ((got = recv(fd, chunk, sizeof chunk, 0)) > 0) put(&resp, chunk, got);
    close(fd);
    char *end = resp.s ? strstr(resp.s, "\r\n\r\n") : NULL;
    if (!end) { page->error = strdup("no answer"); free(resp.s); return; }
    *end = 0;
    sscanf(resp.s, "HTTP/%*s %d", &page->status);
    if (page->status >= 300 && page->status < 400 && redirects < 5) {
        char *loc = strcasestr(resp.s, "\r\nLocation:");
        if (loc) {
            loc += 11;
            while (*loc == ' ') loc++;
            char next[4096];
            size_t n = strcspn(loc, "\r\n");
            if (n >= 1024) n = 1023;
            if (*loc == '/') {
                size_t origin = strcspn(url + (https ? 8 : 7), "/?#") + (https ? 8 : 7);
                snprintf(next, sizeof next, "%.*s%.*s", (int)origin, url, (int)n, loc);
            } else snprintf(next, sizeof next, "%.*s", (int)n, loc);
            free(resp.s);
            fetch(next, page, redirects + 1);
            return;
        }
    }
    page->size = resp.n - (end + 4 - resp.s);
    page->body = malloc(page->size + 1);
    memcpy(page->body, end + 4, page->size);
    page->body[page->size] = 0;
    free(resp.s);
}

static char *page_title(const char *html)
{
    const char *p = html ? strcasestr(html, "<title") : NULL;
    if (!p || !(p = strchr(p, '>'))) return strdup("");
    p++;
    const char *e = strcasestr(p, "</title>");
    size_t n = e ? (size_t)(e - p) : strlen(p);
    while (n && (*p == ' ' || *p == '\n' || *p == '\r' || *p == '\t')) { p++; n--; }
    while (n && (p[n - 1] == ' ' || p[n - 1] == '\n' || p[n - 1] == '\r' || p[n - 1] == '\t')) n--;
    return strndup(p, n);
}

/* The page's text: tags, scripts and styles dropped, a space between blocks, white space runs made one space. */
static char *page_text(const char *html)
{
    Buf b = {0};
    puts_(&b, "");
    const char *p = html ? html : "";
    int space = 1;
    while (*p) {
        if (*p == '<') {
            if (!strncasecmp(p, "<script", 7) || !strncasecmp(p, "<style", 6) || !strncasecmp(p, "<title", 6)) {
                const char *close = !strncasecmp(p, "<script", 7) ? "</script>" : !strncasecmp(p, "<style", 6) ? "</style>" : "</title>";
                const char *e = strcasestr(p, close);
                p = e ? e + strlen(close) : p + strlen(p);
            } else {
                const char *e = strchr(p, '>');
                const char *name = p[1] == '/' ? p + 2 : p + 1;
                size_t n = strcspn(name, " \t\r\n/>");
                static const char *inlineTags[] = {"a", "b", "i", "u", "em", "strong", "span", "sub", "sup", "small", "code", "font", NULL};
                int isInline = 0;
                for (int k = 0; inlineTags[k]; k++) if (strlen(inlineTags[k]) == n && !strncasecmp(name, inlineTags[k], n)) isInline = 1;
                p = e ? e + 1 : p + strlen(p);
                if (isInline) continue;
            }
            if (!space) { put(&b, " ", 1); space = 1; }
            continue;
        }
        if (*p == ' ' || *p == '\n' || *p == '\r' || *p == '\t') { if (!space) { put(&b, " ", 1); space = 1; } p++; continue; }
        put(&b, p, 1);
        space = 0;
        p++;
    }
    while (b.n && b.s[b.n - 1] == ' ') b.s[--b.n] = 0;
    return b.s;
}

typedef struct { int view, gen; char *url; } LoadJob;

/* Posts the view's loading state; the caller holds g_lock. */
static void history_state(int viewId, int loading)
{
    char rest[128];
    View *v = find_view(viewId, 0);
    int back = v && v->histPos > 0, forward = v && v->histPos < v->histLen - 1;
    snprintf(rest, sizeof rest, "\"isLoading\":%s,\"canGoBack\":%s,\"canGoForward\":%s",
             loading ? "true" : "false", back ? "true" : "false", forward ? "true" : "false");
    post_view(40006, viewId, rest);
}

static void *load_thread(void *arg)
{
    LoadJob *job = arg;
    Page page;
    fetch(job->url, &page, 0);
    pthread_mutex_lock(&g_lock);
    View *v = find_view(job->view, 0);
    int current = v && v->gen == job->gen;
    if (current) { free(v->source); v->source = page.body ? strdup(page.body) : strdup(""); }
    if (current) history_state(job->view, 0);
    pthread_mutex_unlock(&g_lock);
    if (current) {
        char *title = page_title(page.body);
        Buf b = {0};
        puts_(&b, "\"url\":");
        putjson(&b, job->url);
        char num[96];
        snprintf(num, sizeof num, ",\"status\":%d,\"size\":%ld,\"title\":", page.status, (long)page.size);
        puts_(&b, num);
        putjson(&b, title);
        if (page.error || page.status >= 400) {
            puts_(&b, ",\"eventData\":");
            putjson(&b, page.error ? page.error : "http error");
            say("load failed: %s (status %ld)", job->url, page.status);
            post_view(30002, job->view, b.s);
        } else {
            printf("[CefKit] view %d loaded %s: \"%s\", %ld bytes\n", job->view, job->url, title, (long)page.size);
            fflush(stdout);
            post_view(30005, job->view, b.s);
            post_view(30010, job->view, "");
            post_view(WORDCARD_CHECK, job->view, "");
        }
        free(b.s);
        free(title);
    }
    free(page.body);
    free(page.error);
    free(job->url);
    free(job);
    return NULL;
}

/* Starts loading url in the view; push: a new entry of its history (else a move within it). */
static void navigate(View *v, const char *url, int push)
{
    if (push) {
        for (int i = v->histPos + 1; i < v->histLen; i++) free(v->hist[i]);
        v->histLen = v->histLen ? v->histPos + 1 : 0;
        if (v->histLen == MAXHIST) { free(v->hist[0]); memmove(v->hist, v->hist + 1, sizeof(char *) * (MAXHIST - 1)); v->histLen--; }
        v->hist[v->histLen++] = strdup(url);
        v->histPos = v->histLen - 1;
    }
    LoadJob *job = calloc(1, sizeof *job);
    job->view = v->id;
    job->gen = ++v->gen;
    job->url = strdup(url);
    Buf b = {0};
    puts_(&b, "\"eventData\":");
    putjson(&b, url);
    post_view(30001, v->id, b.s);
    free(b.s);
    history_state(v->id, 1);
    pthread_t t;
    pthread_create(&t, NULL, load_thread, job);
    pthread_detach(t);
}

/* ---- QuariVikLib3D: the engine ---- */
void QuariVikCommandLine(const uint16_t *commandLine)
{
    char *cmd = utf16_to_utf8(commandLine);
    say("command line: %s", cmd, 0);
    char *p = strstr(cmd, "--proxy-server=");
    if (p) {
        char host[256] = "";
        int port = 0;
        p += 15;
        if (!strncmp(p, "http://", 7)) p += 7;
        if (sscanf(p, "%255[^:/ ]:%d", host, &port) == 2) { snprintf(g_proxyHost, sizeof g_proxyHost, "%s", host); g_proxyPort = port; }
    }
    free(cmd);
}
void QuariVikStartClient(int start) { say("client started: %s", start ? "yes" : "no", 0); }
int QuariVikInit(void) { say("%sengine ready", "", 0); return 1; }
void QuariVikSetPPTMainHwnd(intptr_t hwnd) { (void)hwnd; }
int QuariVikUnInit(void)
{
    pthread_mutex_lock(&g_lock);
    for (int i = 0; i < MAXVIEWS; i++) if (g_views[i].id) view_free(&g_views[i]);
    g_proxyPort = 0;
    pthread_mutex_unlock(&g_lock);
    pthread_mutex_lock(&g_qlock);
    while (g_head) { Msg *m = g_head; g_head = m->next; free(m->json); free(m); }
    g_tail = NULL;
    pthread_mutex_unlock(&g_qlock);
    say("%sengine closed", "", 0);
    return 1;
}

int QuariVikLoadUrl(intptr_t hwnd, const uint16_t *json16)
{
    (void)hwnd;
    char *json = utf16_to_utf8(json16);
    char *url = json_field(json, "url");
    int id = json_int(json, "id", 0);
    pthread_mutex_lock(&g_lock);
    View *v = find_view(id, 1);
    if (v && url && *url) {
        view_size(v, json_int(json, "width", 800), json_int(json, "height", 600));
        navigate(v, url, 1);
    }
    pthread_mutex_unlock(&g_lock);
    int ok = v && url && *url;
    free(url);
    free(json);
    return ok;
}

int QuariVikChangeRenderUrl(int viewId, const uint16_t *url16)
{
    char *url = utf16_to_utf8(url16);
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    if (v && *url) navigate(v, url, 1);
    pthread_mutex_unlock(&g_lock);
    free(url);
    return v != NULL;
}

static int go(int viewId, int step)
{
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    int ok = v && v->histPos + step >= 0 && v->histPos + step < v->histLen;
    if (ok) { v->histPos += step; navigate(v, v->hist[v->histPos], 0); }
    pthread_mutex_unlock(&g_lock);
    return ok;
}
int QuariVikGoBack(int viewId) { return go(viewId, -1); }
int QuariVikGoForward(int viewId) { return go(viewId, 1); }

int QuariVikSizeRenderChange(int viewId, const uint16_t *json16)
{
    char *json = utf16_to_utf8(json16);
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    if (v) view_size(v, json_int(json, "width", v->width), json_int(json, "height", v->height));
    pthread_mutex_unlock(&g_lock);
    free(json);
    return v != NULL;
}

int QuariVikGetOsrData(int viewId, int *width, int *height, void **data)
{
    deliver();
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    int ok = v && v->pixels;
    if (ok) { *width = v->width; *height = v->height; *data = v->pixels; }
    pthread_mutex_unlock(&g_lock);
    return ok;
}

int QuariVikCloseByWnd(int viewId)
{
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    if (v) view_free(v);
    pthread_mutex_unlock(&g_lock);
    return v != NULL;
}

static int keep_script(int viewId, const uint16_t *code16, int preload)
{
    char *code = utf16_to_utf8(code16);
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    if (v && preload) { free(v->script); v->script = strdup(code); }
    pthread_mutex_unlock(&g_lock);
    if (*code) printf("[CefKit] view %d %s script (not run): %s\n", viewId, preload ? "preloads" : "executes", code);
    fflush(stdout);
    free(code);
    return v != NULL;
}
int QuariVikExecuteJS(int viewId, const uint16_t *code) { return keep_script(viewId, code, 0); }
int QuariVikExecuteJSLoaded(int viewId, const uint16_t *code) { return keep_script(viewId, code, 1); }

static void answer_page(int viewId, int msg, int text)
{
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    char *html = v && v->source ? strdup(v->source) : strdup("");
    pthread_mutex_unlock(&g_lock);
    char *value = text ? page_text(html) : strdup(html);
    Buf b = {0};
    puts_(&b, "\"eventData\":");
    putjson(&b, value);
    post_view(msg, viewId, b.s);
    free(b.s);
    free(value);
    free(html);
}
void QuariVikGetSource(int viewId) { answer_page(viewId, 50003, 0); }
void QuariVikGetText(int viewId) { answer_page(viewId, 50004, 1); }

int QuariVikClearAllCookie(int viewId) { say("cookies cleared%s (view %ld)", "", viewId); return 1; }
int QuariVikClearCookie(int viewId, const uint16_t *url16, const uint16_t *name16)
{
    char *url = utf16_to_utf8(url16), *name = utf16_to_utf8(name16);
    printf("[CefKit] cookie %s of %s cleared (view %d)\n", name, url, viewId);
    fflush(stdout);
    free(url);
    free(name);
    return 1;
}
int QuariVikZoom(int viewId, int percentage)
{
    pthread_mutex_lock(&g_lock);
    View *v = find_view(viewId, 0);
    if (v) v->zoom = percentage;
    pthread_mutex_unlock(&g_lock);
    say("zoom %s%ld%%", "", percentage);
    return v != NULL;
}
void QuariVikRenderWndProc(int viewId, uint32_t msg, intptr_t wParam, intptr_t lParam) { (void)viewId; (void)msg; (void)wParam; (void)lParam; }

/* A blank white picture of the page's first screen (160x120), written as PNG with stored deflate blocks. */
static uint32_t crc(uint32_t c, const unsigned char *p, size_t n)
{
    c = ~c;
    while (n--) { c ^= *p++; for (int k = 0; k < 8; k++) c = c & 1 ? 0xEDB88320u ^ (c >> 1) : c >> 1; }
    return ~c;
}
static void be32(unsigned char *p, uint32_t v) { p[0] = v >> 24; p[1] = v >> 16; p[2] = v >> 8; p[3] = v; }
static void chunk(FILE *f, const char *type, const unsigned char *data, uint32_t n)
{
    unsigned char h[8];
    be32(h, n);
    memcpy(h + 4, type, 4);
    fwrite(h, 1, 8, f);
    if (n) fwrite(data, 1, n, f);
    uint32_t c = crc(crc(0, (const unsigned char *)type, 4), data, n);
    be32(h, c);
    fwrite(h, 1, 4, f);
}
static int write_png(const char *path, int w, int h)
{
    FILE *f = fopen(path, "wb");
    if (!f) return 0;
    size_t row = (size_t)w * 3 + 1, raw = row * h;
    unsigned char *img = malloc(raw);
    for (int y = 0; y < h; y++) { img[y * row] = 0; memset(img + y * row + 1, 0xFF, row - 1); }
    size_t blocks = (raw + 65534) / 65535;
    unsigned char *z = malloc(2 + raw + blocks * 5 + 4);
    size_t n = 0;
    z[n++] = 0x78; z[n++] = 0x01;
    uint32_t a = 1, b = 0;
    for (size_t i = 0; i < raw; i++) { a = (a + img[i]) % 65521; b = (b + a) % 65521; }
    for (size_t off = 0; off < raw; off += 65535) {
        size_t len = raw - off < 65535 ? raw - off : 65535;
        z[n++] = off + len >= raw;
        z[n++] = len & 0xFF; z[n++] = len >> 8; z[n++] = ~len & 0xFF; z[n++] = (~len >> 8) & 0xFF;
        memcpy(z + n, img + off, len);
        n += len;
    }
    be32(z + n, (b << 16) | a);
    n += 4;
    static const unsigned char sig[8] = {137, 'P', 'N', 'G', 13, 10, 26, 10};
    unsigned char ihdr[13];
    be32(ihdr, w); be32(ihdr + 4, h);
    ihdr[8] = 8; ihdr[9] = 2; ihdr[10] = ihdr[11] = ihdr[12] = 0;
    fwrite(sig, 1, 8, f);
    chunk(f, "IHDR", ihdr, 13);
    chunk(f, "IDAT", z, n);
    chunk(f, "IEND", NULL, 0);
    fclose(f);
    free(img);
    free(z);
    return 1;
}
void QuariVikThumbnailSave(const uint16_t *url16, const uint16_t *path16)
{
    char *url = utf16_to_utf8(url16), *path = utf16_to_utf8(path16);
    Page page;
    fetch(url, &page, 0);
    if (page.error || page.status >= 400) say("thumbnail not saved: %s (status %ld)", url, page.status);
    else if (write_png(path, 160, 120)) printf("[CefKit] thumbnail of %s saved as %s (160x120)\n", url, path);
    fflush(stdout);
    free(page.body);
    free(page.error);
    free(url);
    free(path);
}

/* ---- NdLibCef: the window hook ---- */
int QuariVik_Init(intptr_t hwnd, int nativeWndProc, int withConsole) { (void)hwnd; (void)nativeWndProc; (void)withConsole; return 1; }
void QuariVik_SetWindowProc(WndProc proc) { g_proc = proc; }
void QuariVik_PostChar(intptr_t hwnd, int wParam) { (void)hwnd; (void)wParam; }
void QuariVik_Release(void) { g_proc = NULL; }

/* ---- HardCursor ---- */
static int g_cursor = 32512;
void SetCursor(int id) { g_cursor = id; }

/* ---- kernel32's loader: the kit's DLLs by name ---- */
typedef struct { const char *name; void *fn; } Export;
#define E(f) { #f, (void *)f }
static const Export engine[] = {
    E(QuariVikCommandLine), E(QuariVikStartClient), E(QuariVikInit), E(QuariVikSetPPTMainHwnd), E(QuariVikUnInit),
    E(QuariVikLoadUrl), E(QuariVikChangeRenderUrl), E(QuariVikGoBack), E(QuariVikGoForward), E(QuariVikSizeRenderChange),
    E(QuariVikGetOsrData), E(QuariVikCloseByWnd), E(QuariVikExecuteJS), E(QuariVikExecuteJSLoaded), E(QuariVikGetSource),
    E(QuariVikGetText), E(QuariVikClearAllCookie), E(QuariVikClearCookie), E(QuariVikZoom), E(QuariVikRenderWndProc),
    E(QuariVikThumbnailSave), {NULL, NULL}};
static const Export hook[] = { E(QuariVik_Init), E(QuariVik_SetWindowProc), E(QuariVik_PostChar), E(QuariVik_Release), {NULL, NULL} };
static const Export cursor[] = { E(SetCursor), {NULL, NULL} };
static const struct { const char *dll; const Export *exports; } g_dlls[] = {
    {"QuariVikLib3D64.dll", engine}, {"QuariVikLib3D.dll", engine}, {"NdLibCef.dll", hook}, {"HardCursor.dll", cursor}};

intptr_t LoadLibraryW(const uint16_t *path16)
{
    char *path = utf16_to_utf8(path16);
    const char *name = strrchr(path, '/');
    const char *name2 = strrchr(path, '\\');
    if (name2 > name) name = name2;
    name = name ? name + 1 : path;
    intptr_t handle = 0;
    for (size_t i = 0; i < sizeof g_dlls / sizeof g_dlls[0]; i++)
        if (!strcasecmp(name, g_dlls[i].dll)) handle = i + 1;
    say(handle ? "loaded %s" : "not a kit library: %s", path, 0);
    free(path);
    return handle;
}
void *GetProcAddress(intptr_t module, const char *name)
{
    if (module < 1 || module > (intptr_t)(sizeof g_dlls / sizeof g_dlls[0])) return NULL;
    for (const Export *e = g_dlls[module - 1].exports; e->name; e++)
        if (!strcmp(e->name, name)) return e->fn;
    return NULL;
}
int FreeLibrary(intptr_t module) { return module > 0; }
