/* Stand-in for Windows' audio output (winmm.dll's waveOut functions) that NAudio's WaveOut calls for
   136_Text2Audio. One device (number 0) takes the buffers written to it and "plays" them in real time:
   a thread sleeps each buffer's duration, then marks it done and calls the callback function given to
   waveOutOpen (WOM_DONE), as the driver does. Nothing is heard; the playback is reported instead: each
   open, pause, restart, reset and close, and the frames, seconds and peak played since the last such report
   whenever the device runs out of buffers (or is reset or closed), are printed to standard output and appended to the file the environment
   variable WINMM_STANDIN_LOG names, if set. Built with gcc by WinMM.csproj into Data/Plugins;
   NAudio.dll.config maps winmm.dll to it. Only callback functions are served (no window callbacks). */
#include <math.h>
#include <stdarg.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_INVALPARAM 11
#define WAVERR_STILLPLAYING 33
#define WOM_DONE 0x3BD
#define WHDR_DONE 1
#define WHDR_PREPARED 2
#define WHDR_INQUEUE 0x10
#define CALLBACK_TYPEMASK 0x70000
#define CALLBACK_FUNCTION 0x30000

typedef struct wavehdr {
    char *lpData;
    uint32_t dwBufferLength, dwBytesRecorded;
    uintptr_t dwUser;
    uint32_t dwFlags, dwLoops;
    struct wavehdr *lpNext;
    uintptr_t reserved;
} WAVEHDR;

#pragma pack(push, 2)
typedef struct { uint16_t wFormatTag, nChannels; uint32_t nSamplesPerSec, nAvgBytesPerSec; uint16_t nBlockAlign, wBitsPerSample, cbSize; } WAVEFORMATEX;
#pragma pack(pop)

typedef void (*WaveCallback)(void *hwo, uint32_t msg, uintptr_t instance, WAVEHDR *hdr, uintptr_t reserved);

typedef struct device {
    WAVEFORMATEX fmt;
    WaveCallback callback;
    uintptr_t instance;
    pthread_mutex_t mu;
    pthread_cond_t cv;
    pthread_t thread;
    WAVEHDR *queue[64];
    int head, count, paused, closing;
    uint64_t bytes_played, frames_reported;
    float peak;
} DEVICE;

static void report(const char *fmt, ...)
{
    char line[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(line, sizeof line, fmt, ap);
    va_end(ap);
    printf("[winmm] %s\n", line);
    fflush(stdout);
    const char *log = getenv("WINMM_STANDIN_LOG");
    FILE *f = log && *log ? fopen(log, "a") : NULL;
    if (f) { fprintf(f, "%s\n", line); fclose(f); }
}

/* The peak of a buffer's samples: 8/16/24/32-bit PCM or 32-bit IEEE float. */
static float peak_of(const DEVICE *d, const WAVEHDR *h)
{
    float peak = 0;
    int bits = d->fmt.wBitsPerSample, bytes = bits / 8;
    if (bytes <= 0) return 0;
    for (uint32_t i = 0; i + bytes <= h->dwBufferLength; i += bytes) {
        const unsigned char *p = (const unsigned char *)h->lpData + i;
        float v;
        if (d->fmt.wFormatTag == 3 && bits == 32) { float f; memcpy(&f, p, 4); v = f; }
        else if (bits == 8) v = (p[0] - 128) / 128.0f;
        else if (bits == 16) { int16_t s; memcpy(&s, p, 2); v = s / 32768.0f; }
        else if (bits == 24) v = ((int32_t)((p[0] << 8) | (p[1] << 16) | ((uint32_t)p[2] << 24)) >> 8) / 8388608.0f;
        else { int32_t s; memcpy(&s, p, 4); v = s / 2147483648.0f; }
        v = fabsf(v);
        if (v > peak) peak = v;
    }
    return peak;
}

static void report_played(DEVICE *d)
{
    uint64_t all = d->fmt.nBlockAlign ? d->bytes_played / d->fmt.nBlockAlign : 0, frames = all - d->frames_reported;
    if (frames == 0) return;
    d->frames_reported = all;
    report("played %llu frames (%.3f s), peak %.3f", (unsigned long long)frames,
           d->fmt.nSamplesPerSec ? (double)frames / d->fmt.nSamplesPerSec : 0.0, d->peak);
    d->peak = 0;
}

static void *play(void *arg)
{
    DEVICE *d = arg;
    pthread_mutex_lock(&d->mu);
    for (;;) {
        while (!d->closing && (d->paused || d->count == 0)) {
            if (d->count == 0) report_played(d);
            pthread_cond_wait(&d->cv, &d->mu);
        }
        if (d->closing) break;
        WAVEHDR *h = d->queue[d->head];
        double seconds = d->fmt.nAvgBytesPerSec ? (double)h->dwBufferLength / d->fmt.nAvgBytesPerSec : 0;
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        long long ns = until.tv_nsec + (long long)(seconds * 1e9);
        until.tv_sec += ns / 1000000000; until.tv_nsec = ns % 1000000000;
        int interrupted = 0;
        while (!d->closing && !d->paused && d->count > 0 && d->queue[d->head] == h)
            if (pthread_cond_timedwait(&d->cv, &d->mu, &until) != 0) break;
        if (d->closing || d->paused || d->count == 0 || d->queue[d->head] != h) interrupted = 1;
        if (interrupted) continue;
        d->head = (d->head + 1) % 64;
        d->count--;
        d->bytes_played += h->dwBufferLength;
        float p = peak_of(d, h);
        if (p > d->peak) d->peak = p;
        h->dwFlags = (h->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
        pthread_mutex_unlock(&d->mu);
        d->callback(d, WOM_DONE, d->instance, h, 0); /* NAudio writes its next buffer from here */
        pthread_mutex_lock(&d->mu);
    }
    pthread_mutex_unlock(&d->mu);
    return NULL;
}

int waveOutGetNumDevs(void) { return 1; }

int waveOutOpen(DEVICE **out, intptr_t device, const WAVEFORMATEX *fmt, WaveCallback callback, uintptr_t instance, uint32_t flags)
{
    if (device != 0 && device != -1) return MMSYSERR_BADDEVICEID;
    if (!fmt || !out || (flags & CALLBACK_TYPEMASK) != CALLBACK_FUNCTION || !callback) return MMSYSERR_INVALPARAM;
    DEVICE *d = calloc(1, sizeof *d);
    d->fmt = *fmt;
    d->callback = callback;
    d->instance = instance;
    pthread_mutex_init(&d->mu, NULL);
    pthread_cond_init(&d->cv, NULL);
    pthread_create(&d->thread, NULL, play, d);
    *out = d;
    report("open: %u Hz, %u channel(s), %u bit %s", fmt->nSamplesPerSec, fmt->nChannels, fmt->wBitsPerSample,
           fmt->wFormatTag == 3 ? "float" : "PCM");
    return MMSYSERR_NOERROR;
}

int waveOutPrepareHeader(DEVICE *d, WAVEHDR *h, int size) { h->dwFlags |= WHDR_PREPARED; return MMSYSERR_NOERROR; }

int waveOutUnprepareHeader(DEVICE *d, WAVEHDR *h, int size)
{
    if (h->dwFlags & WHDR_INQUEUE) return WAVERR_STILLPLAYING;
    h->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

int waveOutWrite(DEVICE *d, WAVEHDR *h, int size)
{
    pthread_mutex_lock(&d->mu);
    if (d->count == 64) { pthread_mutex_unlock(&d->mu); return MMSYSERR_INVALPARAM; }
    h->dwFlags = (h->dwFlags & ~WHDR_DONE) | WHDR_INQUEUE;
    d->queue[(d->head + d->count) % 64] = h;
    d->count++;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    return MMSYSERR_NOERROR;
}

int waveOutPause(DEVICE *d)
{
    pthread_mutex_lock(&d->mu);
    d->paused = 1;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    report("pause");
    return MMSYSERR_NOERROR;
}

int waveOutRestart(DEVICE *d)
{
    pthread_mutex_lock(&d->mu);
    d->paused = 0;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    report("restart");
    return MMSYSERR_NOERROR;
}

/* Stops playback: every queued buffer is marked done and handed back, and the position starts again at 0. */
int waveOutReset(DEVICE *d)
{
    WAVEHDR *done[64];
    pthread_mutex_lock(&d->mu);
    int n = d->count;
    for (int i = 0; i < n; i++) {
        done[i] = d->queue[(d->head + i) % 64];
        done[i]->dwFlags = (done[i]->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
    }
    d->count = 0;
    d->paused = 0;
    report_played(d);
    d->bytes_played = d->frames_reported = 0;
    d->peak = 0;
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    report("reset");
    for (int i = 0; i < n; i++) d->callback(d, WOM_DONE, d->instance, done[i], 0);
    return MMSYSERR_NOERROR;
}

int waveOutClose(DEVICE *d)
{
    pthread_mutex_lock(&d->mu);
    if (d->count > 0) { pthread_mutex_unlock(&d->mu); return WAVERR_STILLPLAYING; }
    d->closing = 1;
    report_played(d);
    pthread_cond_broadcast(&d->cv);
    pthread_mutex_unlock(&d->mu);
    if (!pthread_equal(pthread_self(), d->thread)) pthread_join(d->thread, NULL);
    else pthread_detach(d->thread);
    report("close");
    return MMSYSERR_NOERROR;
}

/* MMTIME: wType (TIME_BYTES = 4 is the one kept), then the bytes played. */
int waveOutGetPosition(DEVICE *d, uint32_t *mmtime, int size)
{
    pthread_mutex_lock(&d->mu);
    mmtime[0] = 4;
    mmtime[1] = (uint32_t)d->bytes_played;
    pthread_mutex_unlock(&d->mu);
    return MMSYSERR_NOERROR;
}

static uint32_t g_volume = 0xFFFFFFFF;
int waveOutSetVolume(DEVICE *d, uint32_t volume) { g_volume = volume; return MMSYSERR_NOERROR; }
int waveOutGetVolume(DEVICE *d, uint32_t *volume) { *volume = g_volume; return MMSYSERR_NOERROR; }
