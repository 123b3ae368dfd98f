/*
 * Stand-in for the Windows functions of kernel32.dll, user32.dll and shell32.dll that VellaRio
 * calls, for Mono on Linux (VellaRio.dll.config maps those DLL names here).
 *
 * Small working replacements: the INI profile functions (Windows rules, '\' in file names),
 * GetLongPathName (no short names here), GetWindowRect (asks the X server through libX11),
 * SHGetFileInfo and DestroyIcon (a blank libgdiplus image as the icon, a system image list of
 * one entry for each kind).
 * Plain stand-ins, with nothing to compute here: ReleaseCapture, HideCaret, SendMessage and
 * WinExec write one line to stderr naming the call and what it was given, and return success.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

/* ---------- INI files ---------- */

typedef struct { char **line; int n; } Lines;

static char *unix_path(const char *p)
{
    char *s = strdup(p);
    for (char *c = s; *c; c++) if (*c == '\\') *c = '/';
    return s;
}

static int path_exists(const char *path)
{
    struct stat st;
    char *p = unix_path(path);
    int exists = stat(p, &st) == 0;
    free(p);
    return exists;
}

static Lines read_lines(const char *file)
{
    Lines l = { NULL, 0 };
    char *path = unix_path(file);
    FILE *f = fopen(path, "rb");
    free(path);
    if (!f) return l;
    char *buf = NULL; size_t cap = 0; ssize_t len;
    while ((len = getline(&buf, &cap, f)) >= 0) {
        while (len > 0 && (buf[len - 1] == '\n' || buf[len - 1] == '\r')) buf[--len] = 0;
        l.line = realloc(l.line, sizeof(char *) * (l.n + 1));
        l.line[l.n++] = strdup(buf);
    }
    free(buf);
    fclose(f);
    return l;
}

static int write_lines(const char *file, Lines *l)
{
    char *path = unix_path(file);
    FILE *f = fopen(path, "wb");
    free(path);
    if (!f) return 0;
    for (int i = 0; i < l->n; i++) fprintf(f, "%s\r\n", l->line[i]);
    fclose(f);
    return 1;
}

static void free_lines(Lines *l)
{
    for (int i = 0; i < l->n; i++) free(l->line[i]);
    free(l->line);
}

/* Copies s without its leading and trailing blanks, at most n bytes of it. */
static char *trimmed(const char *s, size_t n)
{
    while (n > 0 && isspace((unsigned char)*s)) { s++; n--; }
    while (n > 0 && isspace((unsigned char)s[n - 1])) n--;
    return strndup(s, n);
}

/* The section name of a "[name]" line, or NULL. */
static char *header(const char *line)
{
    while (isspace((unsigned char)*line)) line++;
    const char *end = strchr(line, ']');
    return (*line == '[' && end) ? trimmed(line + 1, end - line - 1) : NULL;
}

/* The key of a "key=value" line, or NULL. */
static char *key_of(const char *line)
{
    const char *eq = strchr(line, '=');
    return eq ? trimmed(line, eq - line) : NULL;
}

/* The value of a "key=value" line. */
static char *value_of(const char *line)
{
    const char *eq = strchr(line, '=');
    return trimmed(eq + 1, strlen(eq + 1));
}

/* The line of section's header, or -1; *end is set to the line after the section. */
static int find_section(Lines *l, const char *section, int *end)
{
    int at = -1;
    for (int i = 0; i < l->n; i++) {
        char *h = header(l->line[i]);
        if (h && at >= 0) { free(h); *end = i; return at; }
        if (h && strcasecmp(h, section) == 0) at = i;
        free(h);
    }
    *end = l->n;
    return at;
}

static int find_key(Lines *l, int from, int to, const char *key)
{
    for (int i = from; i < to; i++) {
        char *k = key_of(l->line[i]);
        int hit = k && strcasecmp(k, key) == 0;
        free(k);
        if (hit) return i;
    }
    return -1;
}

/* Copies s into buf of size bytes, cut to fit; returns the bytes copied. */
static int copy_out(char *buf, int size, const char *s)
{
    if (size <= 0) return 0;
    int n = (int)strlen(s);
    if (n > size - 1) n = size - 1;
    memcpy(buf, s, n);
    buf[n] = 0;
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size, const char *file)
{
    Lines l = read_lines(file);
    int end, at = find_section(&l, section, &end), n;
    int k = at >= 0 ? find_key(&l, at + 1, end, key) : -1;
    if (k >= 0) {
        char *v = value_of(l.line[k]);
        n = copy_out(buf, size, v);
        free(v);
    } else {
        char *d = trimmed(def ? def : "", def ? strlen(def) : 0);
        n = copy_out(buf, size, d);
        free(d);
    }
    free_lines(&l);
    return n;
}

static void insert_line(Lines *l, int at, char *text)
{
    l->line = realloc(l->line, sizeof(char *) * (l->n + 1));
    memmove(l->line + at + 1, l->line + at, sizeof(char *) * (l->n - at));
    l->line[at] = text;
    l->n++;
}

static void remove_lines(Lines *l, int from, int to)
{
    for (int i = from; i < to; i++) free(l->line[i]);
    memmove(l->line + from, l->line + to, sizeof(char *) * (l->n - to));
    l->n -= to - from;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    Lines l = read_lines(file);
    int end, at = find_section(&l, section, &end);
    if (!key) {
        if (at >= 0) remove_lines(&l, at, end);
    } else {
        int k = at >= 0 ? find_key(&l, at + 1, end, key) : -1;
        char *line = NULL;
        if (value && asprintf(&line, "%s=%s", key, value) < 0) line = NULL;
        if (k >= 0 && line) {
            free(l.line[k]);
            l.line[k] = line;
        } else if (k >= 0) {
            remove_lines(&l, k, k + 1);
        } else if (line && at >= 0) {
            int last = end;
            while (last > at + 1 && l.line[last - 1][strspn(l.line[last - 1], " \t")] == 0) last--;
            insert_line(&l, last, line);
        } else if (line) {
            char *h = NULL;
            if (asprintf(&h, "[%s]", section) >= 0) insert_line(&l, l.n, h);
            insert_line(&l, l.n, line);
        }
    }
    int ok = write_lines(file, &l);
    free_lines(&l);
    return ok;
}

/* Appends s and its '\0' to a "a\0b\0\0" list in buf, as far as it fits. */
static void list_add(char *buf, int size, int *n, const char *s)
{
    int len = (int)strlen(s);
    if (*n + len + 2 > size) return;
    memcpy(buf + *n, s, len + 1);
    *n += len + 1;
}

int GetPrivateProfileSectionNames(char *buf, int size, const char *file)
{
    Lines l = read_lines(file);
    int n = 0;
    for (int i = 0; i < l.n; i++) {
        char *h = header(l.line[i]);
        if (h) list_add(buf, size, &n, h);
        free(h);
    }
    if (size > 0) buf[n] = 0;
    free_lines(&l);
    return n;
}

int GetPrivateProfileSection(const char *section, char *buf, int size, const char *file)
{
    Lines l = read_lines(file);
    int end, at = find_section(&l, section, &end), n = 0;
    for (int i = at + 1; at >= 0 && i < end; i++) {
        char *k = key_of(l.line[i]), *item;
        if (k) {
            char *v = value_of(l.line[i]);
            if (asprintf(&item, "%s=%s", k, v) < 0) item = NULL;
            free(v);
            free(k);
        } else {
            item = trimmed(l.line[i], strlen(l.line[i]));
        }
        if (item && *item) list_add(buf, size, &n, item);
        free(item);
    }
    if (size > 0) buf[n] = 0;
    free_lines(&l);
    return n;
}

/* ---------- paths ---------- */

int GetLongPathName(const char *path, char *buf, int size)
{
    if (!path_exists(path)) return 0;
    int len = (int)strlen(path);
    if (len + 1 > size) return len + 1;
    memcpy(buf, path, len + 1);
    return len;
}

/* ---------- windows, through the X server ---------- */

typedef struct { int x, y, width, height, border_width, depth; void *visual; unsigned long root; int rest[32]; } XWindowAttributes;
typedef int (*XErrorHandler)(void *, void *);

static int x_failed;
static int x_error(void *display, void *event) { (void)display; (void)event; x_failed = 1; return 0; }

int GetWindowRect(void *hwnd, int *rect)
{
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    if (!x11) return 0;
    void *(*open_display)(const char *) = dlsym(x11, "XOpenDisplay");
    int (*close_display)(void *) = dlsym(x11, "XCloseDisplay");
    XErrorHandler (*set_handler)(XErrorHandler) = dlsym(x11, "XSetErrorHandler");
    int (*get_attributes)(void *, unsigned long, XWindowAttributes *) = dlsym(x11, "XGetWindowAttributes");
    int (*translate)(void *, unsigned long, unsigned long, int, int, int *, int *, unsigned long *) = dlsym(x11, "XTranslateCoordinates");
    int (*sync)(void *, int) = dlsym(x11, "XSync");
    void *display = open_display(NULL);
    int ok = 0;
    if (display) {
        XWindowAttributes a;
        unsigned long child;
        int x, y;
        XErrorHandler old = set_handler(x_error);
        x_failed = 0;
        ok = get_attributes(display, (unsigned long)hwnd, &a) && (sync(display, 0), !x_failed)
             && translate(display, (unsigned long)hwnd, a.root, 0, 0, &x, &y, &child);
        sync(display, 0);
        set_handler(old);
        if (ok) {
            rect[0] = x - a.border_width;
            rect[1] = y - a.border_width;
            rect[2] = rect[0] + a.width + 2 * a.border_width;
            rect[3] = rect[1] + a.height + 2 * a.border_width;
        }
        close_display(display);
    }
    return ok;
}

/* ---------- icons, as libgdiplus images ---------- */

typedef struct {
    void *hIcon;
    intptr_t iIcon;
    uint32_t dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

#define SHGFI_SMALLICON 0x1
#define SHGFI_USEFILEATTRIBUTES 0x10
#define FILE_ATTRIBUTE_DIRECTORY 0x10

static char **image_list;
static int image_count;

static int image_index(const char *kind)
{
    for (int i = 0; i < image_count; i++) if (strcmp(image_list[i], kind) == 0) return i;
    image_list = realloc(image_list, sizeof(char *) * (image_count + 1));
    image_list[image_count] = strdup(kind);
    return image_count++;
}

static void *gdiplus(const char *name)
{
    static void *lib;
    if (!lib) {
        lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
        if (!lib) return NULL;
        struct { uint32_t version; void *callback; int no_thread, no_codecs; } input = { 1, NULL, 0, 0 };
        uintptr_t token;
        int (*startup)(uintptr_t *, void *, void *) = dlsym(lib, "GdiplusStartup");
        startup(&token, &input, NULL);
    }
    return dlsym(lib, name);
}

uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, unsigned int size, unsigned int flags)
{
    (void)size;
    char kind[4096];
    const char *ext = strrchr(path, '.');
    if (ext && (strchr(ext, '\\') || strchr(ext, '/'))) ext = NULL;
    if (!(flags & SHGFI_USEFILEATTRIBUTES)) {
        if (!path_exists(path)) return 0;
        snprintf(kind, sizeof kind, "file:%s", path);
    } else if (attributes & FILE_ATTRIBUTE_DIRECTORY) {
        strcpy(kind, "folder");
    } else if (isalpha((unsigned char)path[0]) && strcmp(path + 1, ":\\") == 0) {
        strcpy(kind, "drive");
    } else {
        snprintf(kind, sizeof kind, "ext:%s", ext ? ext : "");
        for (char *c = kind; *c; c++) *c = (char)tolower((unsigned char)*c);
    }
    int side = (flags & SHGFI_SMALLICON) ? 16 : 32;
    int (*create)(int, int, int, int, void *, void **) = gdiplus("GdipCreateBitmapFromScan0");
    void *image = NULL;
    if (!create || create(side, side, 0, 0x26200A /* PixelFormat32bppARGB */, NULL, &image) != 0) return 0;
    info->hIcon = image;
    info->iIcon = image_index(kind);
    return 1;
}

int DestroyIcon(void *icon)
{
    if (!icon) return 1;
    int (*dispose)(void *) = gdiplus("GdipDisposeImage");
    return dispose && dispose(icon) == 0;
}

/* ---------- the window system and the command shell: logged only ---------- */

#define WM_COPYDATA 0x004A
#define EM_SETPARAFORMAT 0x0447

typedef struct { intptr_t dwData; int32_t cbData; const char *lpData; } COPYDATASTRUCT;

int ReleaseCapture(void)
{
    fprintf(stderr, "ReleaseCapture\n");
    return 1;
}

int HideCaret(void *hwnd)
{
    fprintf(stderr, "HideCaret hwnd=%p\n", hwnd);
    return 1;
}

intptr_t SendMessage(void *hwnd, unsigned int msg, int wparam, intptr_t lparam)
{
    if (msg == WM_COPYDATA) {
        COPYDATASTRUCT *cd = (COPYDATASTRUCT *)lparam;
        fprintf(stderr, "SendMessage hwnd=%p msg=0x%X wParam=%d data=%s\n", hwnd, msg, wparam, cd->lpData ? cd->lpData : "");
    } else if (msg == EM_SETPARAFORMAT) {
        const unsigned char *p = (const unsigned char *)lparam;
        int32_t spacing;
        memcpy(&spacing, p + 164, 4);
        fprintf(stderr, "SendMessage hwnd=%p msg=0x%X wParam=%d dyLineSpacing=%d rule=%d\n", hwnd, msg, wparam, spacing, p[170]);
    } else {
        fprintf(stderr, "SendMessage hwnd=%p msg=0x%X wParam=%d lParam=%d\n", hwnd, msg, wparam, (int)lparam);
    }
    return 0;
}

/* The string form: lParam is a UTF-16 string, printed as UTF-8. */
intptr_t SendMessageW(void *hwnd, unsigned int msg, int wparam, const uint16_t *text)
{
    fprintf(stderr, "SendMessage hwnd=%p msg=0x%X wParam=%d text=", hwnd, msg, wparam);
    for (; text && *text; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80) fputc((int)c, stderr);
        else if (c < 0x800) fprintf(stderr, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000) fprintf(stderr, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else fprintf(stderr, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
    fputc('\n', stderr);
    return 1;
}

unsigned int WinExec(const char *cmdline, unsigned int show)
{
    fprintf(stderr, "WinExec %s show=%u\n", cmdline, show);
    return 33;
}
