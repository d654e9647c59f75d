/*
 * Stand-in for Windows' user32.dll and shell32.dll, and for the windows of a running Excel, Word
 * or PowerPoint. Built into libuser32.so and libshell32.so, which Mono loads for "user32.dll" and
 * "shell32.dll" when their folder is on LD_LIBRARY_PATH. It has only the functions that
 * NativeMethods declares, working on a table of windows read from the layout file named by
 * OFFICETAB_WINDOWS (see stubs/windows.txt), read again when the name or the file changes.
 * SetWindowPos and PostMessage print what they did to standard error.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct {
    uint32_t cbSize;
    intptr_t hWnd;
    uint32_t uCallbackMessage, uEdge;
    RECT rc;
    intptr_t lParam;
} APPBARDATA;

typedef struct {
    intptr_t handle, parent;
    char cls[64];
    RECT rc, laid; /* where it is now, and where the layout file has it */
    int visible, iconic, zoomed, foreground;
} Window;

enum { GW_HWNDNEXT = 2, GW_CHILD = 5, WM_SIZE = 0x0005 };
enum { ABM_NEW = 0, ABM_REMOVE = 1, ABM_QUERYPOS = 2, ABM_SETPOS = 3, ABM_WINDOWPOSCHANGED = 9, ABE_TOP = 1 };

static Window windows[256];
static int window_count;
static char loaded_path[4096];
static struct stat loaded_stat;

static void load(void) {
    const char *path = getenv("OFFICETAB_WINDOWS");
    struct stat st;
    if (!path || stat(path, &st) != 0) {
        window_count = 0;
        loaded_path[0] = 0;
        return;
    }
    if (!strcmp(path, loaded_path) && st.st_mtim.tv_sec == loaded_stat.st_mtim.tv_sec
        && st.st_mtim.tv_nsec == loaded_stat.st_mtim.tv_nsec && st.st_size == loaded_stat.st_size)
        return;
    FILE *f = fopen(path, "r");
    if (!f) return;
    snprintf(loaded_path, sizeof loaded_path, "%s", path);
    loaded_stat = st;
    window_count = 0;
    char line[1024], flags[16];
    long long handle, parent;
    while (window_count < 256 && fgets(line, sizeof line, f)) {
        Window *w = &windows[window_count];
        /* handle parent class left top right bottom flags title */
        if (line[0] == '#' || sscanf(line, "%llx %llx %63s %d %d %d %d %15s", &handle, &parent, w->cls,
                                     &w->rc.left, &w->rc.top, &w->rc.right, &w->rc.bottom, flags) != 8)
            continue;
        w->handle = (intptr_t)handle;
        w->parent = (intptr_t)parent;
        w->laid = w->rc;
        w->visible = strchr(flags, 'v') != NULL;
        w->iconic = strchr(flags, 'm') != NULL;
        w->zoomed = strchr(flags, 'M') != NULL;
        w->foreground = strchr(flags, 'f') != NULL;
        window_count++;
    }
    fclose(f);
}

static Window *find(intptr_t handle) {
    load();
    for (int i = 0; handle && i < window_count; i++)
        if (windows[i].handle == handle) return &windows[i];
    return NULL;
}

int IsWindow(intptr_t h) { return find(h) != NULL; }
int IsWindowVisible(intptr_t h) { Window *w = find(h); return w && w->visible; }
int IsIconic(intptr_t h) { Window *w = find(h); return w && w->iconic; }
int IsZoomed(intptr_t h) { Window *w = find(h); return w && w->zoomed; }

intptr_t GetForegroundWindow(void) {
    load();
    for (int i = 0; i < window_count; i++)
        if (windows[i].foreground) return windows[i].handle;
    return 0;
}

int GetClassNameW(intptr_t h, uint16_t *name, int max) {
    Window *w = find(h);
    if (!w || max <= 0) return 0;
    int n = 0;
    for (; w->cls[n] && n < max - 1; n++) name[n] = (unsigned char)w->cls[n];
    name[n] = 0;
    return n;
}

/* Children keep the layout file's order. */
intptr_t GetWindow(intptr_t h, uint32_t cmd) {
    Window *w = find(h);
    if (!w) return 0;
    intptr_t parent = cmd == GW_CHILD ? h : w->parent;
    int from = cmd == GW_CHILD ? 0 : (int)(w - windows) + 1;
    if (cmd != GW_CHILD && (cmd != GW_HWNDNEXT || !parent)) return 0;
    for (int i = from; i < window_count; i++)
        if (windows[i].parent == parent) return windows[i].handle;
    return 0;
}

int GetWindowRect(intptr_t h, RECT *r) {
    Window *w = find(h);
    if (!w) return 0;
    *r = w->rc;
    return 1;
}

/* The client area is the whole window: no frame. */
int GetClientRect(intptr_t h, RECT *r) {
    Window *w = find(h);
    if (!w) return 0;
    r->left = r->top = 0;
    r->right = w->rc.right - w->rc.left;
    r->bottom = w->rc.bottom - w->rc.top;
    return 1;
}

int ClientToScreen(intptr_t h, POINT *p) {
    Window *w = find(h);
    if (!w) return 0;
    p->x += w->rc.left;
    p->y += w->rc.top;
    return 1;
}

int ScreenToClient(intptr_t h, POINT *p) {
    Window *w = find(h);
    if (!w) return 0;
    p->x -= w->rc.left;
    p->y -= w->rc.top;
    return 1;
}

/* x and y are in the parent's client coordinates. */
int SetWindowPos(intptr_t h, intptr_t after, int x, int y, int cx, int cy, uint32_t flags) {
    Window *w = find(h), *parent = w ? find(w->parent) : NULL;
    if (!w) return 0;
    int left = parent ? parent->rc.left : 0, top = parent ? parent->rc.top : 0;
    w->rc = (RECT){ left + x, top + y, left + x + cx, top + y + cy };
    fprintf(stderr, "winapi stand-in: SetWindowPos %#lx (%s) to %d,%d size %dx%d\n",
            (long)h, w->cls, x, y, cx, cy);
    return 1;
}

/* WM_SIZE to a main window puts its children back where the layout file has them, as the host's
 * own layout pass would. */
int PostMessageW(intptr_t h, uint32_t msg, intptr_t wparam, intptr_t lparam) {
    Window *w = find(h);
    if (!w) return 0;
    if (msg == WM_SIZE && !w->parent) {
        for (int i = 0; i < window_count; i++)
            if (windows[i].parent == h) windows[i].rc = windows[i].laid;
        fprintf(stderr, "winapi stand-in: PostMessage WM_SIZE to %#lx (%s): its children laid out again\n",
                (long)h, w->cls);
    } else {
        fprintf(stderr, "winapi stand-in: PostMessage %#x to %#lx (%s): ignored\n", msg, (long)h, w->cls);
    }
    return 1;
}

static char messages[64][256];
static int message_count;

int RegisterWindowMessageW(const uint16_t *name) {
    char text[256];
    int n = 0;
    for (; name[n] && n < 255; n++) text[n] = (char)name[n];
    text[n] = 0;
    for (int i = 0; i < message_count; i++)
        if (!strcmp(messages[i], text)) return 0xC000 + i;
    if (message_count == 64) return 0;
    strcpy(messages[message_count], text);
    return 0xC000 + message_count++;
}

typedef struct { intptr_t hWnd; uint32_t edge; RECT rc; int set; } Bar;
static Bar bars[16];
static int bar_count;

static Bar *find_bar(intptr_t h) {
    for (int i = 0; i < bar_count; i++)
        if (bars[i].hWnd == h) return &bars[i];
    return NULL;
}

/* Moves a proposed top-edge rectangle below the bars already set on that edge. */
static void query_pos(APPBARDATA *d) {
    if (d->uEdge != ABE_TOP) return;
    int height = d->rc.bottom - d->rc.top;
    for (int i = 0; i < bar_count; i++)
        if (bars[i].hWnd != d->hWnd && bars[i].set && bars[i].edge == ABE_TOP && bars[i].rc.bottom > d->rc.top)
            d->rc.top = bars[i].rc.bottom;
    d->rc.bottom = d->rc.top + height;
}

uintptr_t SHAppBarMessage(uint32_t msg, APPBARDATA *d) {
    Bar *bar = find_bar(d->hWnd);
    switch (msg) {
    case ABM_NEW:
        if (bar || bar_count == 16) return 0;
        bars[bar_count++] = (Bar){ d->hWnd, 0, { 0, 0, 0, 0 }, 0 };
        return 1;
    case ABM_REMOVE:
        if (bar) *bar = bars[--bar_count];
        return bar != NULL;
    case ABM_QUERYPOS:
        query_pos(d);
        return 1;
    case ABM_SETPOS:
        if (!bar) return 0;
        query_pos(d);
        bar->edge = d->uEdge;
        bar->rc = d->rc;
        bar->set = 1;
        return 1;
    case ABM_WINDOWPOSCHANGED:
        return 1;
    }
    return 0;
}
