/*
 * Stand-in for the Windows kernel32 and user32 functions that the program's DllImports name, for
 * running it under Mono on Linux. Mono maps kernel32 to symbols already in the process (so this
 * library is preloaded) and finds user32 as libuser32.so (a link to this library); stubs/run.sh
 * builds it and sets both up.
 *
 * Named pipes: "\\.\pipe\NAME" is a Unix SOCK_SEQPACKET socket NAME in $TMPDIR (else /tmp), so
 * message boundaries are kept as in a message-mode pipe.
 * Window calls: the X server places the windows here, so they do nothing and report success.
 * String resources: LoadLibraryEx maps a PE file as data and LoadString reads its RT_STRING table.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define ERROR_BROKEN_PIPE 109
#define ERROR_MORE_DATA 234
#define INVALID_HANDLE_VALUE ((intptr_t)-1)

/* Pipe handles are slot numbers above any file descriptor, so Mono's own handle code never takes
 * one for a descriptor of its own. */
#define PIPE_BASE 0x70000000
#define PIPE_SLOTS 64

struct pipe {
    int used;
    int listener;            /* bound and listening socket */
    int conn;                /* connected client, or -1 */
    char *message;           /* the message being handed out in pieces */
    size_t length, offset;
};

static struct pipe pipes[PIPE_SLOTS];

static struct pipe *pipe_of(intptr_t handle)
{
    intptr_t slot = handle - PIPE_BASE;
    if (slot < 0 || slot >= PIPE_SLOTS || !pipes[slot].used)
        return NULL;
    return &pipes[slot];
}

intptr_t CreateNamedPipe(const char *name, int openMode, int pipeMode, int maxInstances,
                         int outBufferSize, int inBufferSize, int defaultTimeout, void *securityAttributes)
{
    const char *base = strrchr(name, '\\');
    const char *dir = getenv("TMPDIR");
    struct sockaddr_un addr;
    int slot, fd;

    base = base ? base + 1 : name;
    if (!dir || !*dir)
        dir = "/tmp";
    memset(&addr, 0, sizeof addr);
    addr.sun_family = AF_UNIX;
    snprintf(addr.sun_path, sizeof addr.sun_path, "%s/%s", dir, base);

    for (slot = 0; slot < PIPE_SLOTS && pipes[slot].used; slot++)
        ;
    if (slot == PIPE_SLOTS) {
        errno = EMFILE;
        return INVALID_HANDLE_VALUE;
    }
    fd = socket(AF_UNIX, SOCK_SEQPACKET, 0);
    if (fd < 0)
        return INVALID_HANDLE_VALUE;
    unlink(addr.sun_path);
    if (bind(fd, (struct sockaddr *)&addr, sizeof addr) < 0 || listen(fd, 8) < 0) {
        int error = errno;
        close(fd);
        errno = error;
        return INVALID_HANDLE_VALUE;
    }
    memset(&pipes[slot], 0, sizeof pipes[slot]);
    pipes[slot].used = 1;
    pipes[slot].listener = fd;
    pipes[slot].conn = -1;
    return PIPE_BASE + slot;
}

/* Returns once a client is connected; the overlapped structure is not used. */
int ConnectNamedPipe(intptr_t handle, void *overlapped)
{
    struct pipe *p = pipe_of(handle);
    if (!p) {
        errno = EBADF;
        return 0;
    }
    while ((p->conn = accept(p->listener, NULL, NULL)) < 0)
        if (errno != EINTR)
            return 0;
    return 1;
}

/* Hands out one message; a caller's buffer smaller than the message gets it in pieces, with
 * ERROR_MORE_DATA until the last one. ERROR_BROKEN_PIPE once the client has gone. */
int ReadFile(intptr_t handle, char *buffer, int count, int *read, void *overlapped)
{
    struct pipe *p = pipe_of(handle);
    size_t piece;

    *read = 0;
    if (!p || p->conn < 0) {
        errno = EBADF;
        return 0;
    }
    if (!p->message) {
        ssize_t n;
        while ((n = recv(p->conn, NULL, 0, MSG_PEEK | MSG_TRUNC)) < 0 && errno == EINTR)
            ;
        if (n <= 0) {
            errno = ERROR_BROKEN_PIPE;
            return 0;
        }
        p->message = malloc(n);
        p->length = recv(p->conn, p->message, n, 0);
        p->offset = 0;
    }
    piece = p->length - p->offset;
    if (piece > (size_t)count)
        piece = count;
    memcpy(buffer, p->message + p->offset, piece);
    p->offset += piece;
    *read = (int)piece;
    if (p->offset < p->length) {
        errno = ERROR_MORE_DATA;
        return 0;
    }
    free(p->message);
    p->message = NULL;
    return 1;
}

int WriteFile(intptr_t handle, const char *buffer, int count, int *written, void *overlapped)
{
    struct pipe *p = pipe_of(handle);
    ssize_t n;

    *written = 0;
    if (!p || p->conn < 0) {
        errno = EBADF;
        return 0;
    }
    n = send(p->conn, buffer, count, MSG_NOSIGNAL);
    if (n < 0)
        return 0;
    *written = (int)n;
    return 1;
}

/* ConnectNamedPipe returns only once connected, so no I/O is ever pending to cancel. */
int CancelIo(intptr_t handle) { return pipe_of(handle) != NULL; }

int CloseHandle(intptr_t handle)
{
    struct pipe *p = pipe_of(handle);
    if (!p) {
        errno = EBADF;
        return 0;
    }
    if (p->conn >= 0)
        close(p->conn);
    close(p->listener);
    free(p->message);
    p->used = 0;
    return 1;
}

int SetForegroundWindow(void *window) { return 1; }
void *GetForegroundWindow(void) { return NULL; }
int AttachThreadInput(int attach, int attachTo, int doAttach) { return 1; }
int SetProcessWorkingSetSize(intptr_t process, intptr_t minimum, intptr_t maximum) { return 1; }
intptr_t GetCurrentProcess(void) { return -1; }

int GetWindowThreadProcessId(void *window, int *processId)
{
    if (processId)
        *processId = (int)getpid();
    return 1;
}

/* ---- String resources of a PE file ---- */

struct module {
    char *path;
    unsigned char *data;
    long size;
};

static uint32_t u32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static uint16_t u16(const unsigned char *p) { return p[0] | p[1] << 8; }

/* Maps the file as data; the same file is mapped once. */
void *LoadLibraryEx(const char *path, void *file, unsigned flags)
{
    static struct module *loaded[16];
    struct module *m;
    FILE *f;
    int i;

    for (i = 0; i < 16 && loaded[i]; i++)
        if (strcmp(loaded[i]->path, path) == 0)
            return loaded[i];
    f = fopen(path, "rb");
    if (!f)
        return NULL;
    m = calloc(1, sizeof *m);
    fseek(f, 0, SEEK_END);
    m->size = ftell(f);
    fseek(f, 0, SEEK_SET);
    m->data = malloc(m->size);
    if (fread(m->data, 1, m->size, f) != (size_t)m->size) {
        fclose(f);
        free(m->data);
        free(m);
        return NULL;
    }
    fclose(f);
    m->path = strdup(path);
    if (i < 16)
        loaded[i] = m;
    return m;
}

/* File offset of a relative virtual address, through the section table; 0 if none holds it. */
static long file_offset(struct module *m, uint32_t rva)
{
    long pe = u32(m->data + 0x3c);
    int sections = u16(m->data + pe + 6);
    long table = pe + 24 + u16(m->data + pe + 20);
    int i;

    for (i = 0; i < sections; i++) {
        const unsigned char *s = m->data + table + 40 * i;
        uint32_t va = u32(s + 12), size = u32(s + 16), raw = u32(s + 20);
        if (rva >= va && rva < va + size)
            return raw + (rva - va);
    }
    return 0;
}

/* The entry with the given id in a resource directory (or its first entry for id 0), as an
 * offset from the start of the resource section. */
static long find_entry(struct module *m, long root, long dir, uint32_t id)
{
    const unsigned char *d = m->data + root + dir;
    int count = u16(d + 12) + u16(d + 14), i;

    for (i = 0; i < count; i++) {
        const unsigned char *e = d + 16 + 8 * i;
        if (id == 0 || u32(e) == id)
            return u32(e + 4) & 0x7fffffff;
    }
    return -1;
}

/* Copies string id of the RT_STRING table (block id / 16 + 1, entry id % 16), as UTF-8 and cut to
 * the buffer, and returns its length; 0 and an empty buffer for an id that is not there. */
int LoadString(void *instance, unsigned id, char *buffer, int size)
{
    struct module *m = instance;
    long pe, optional, root, entry, data;
    uint32_t rva;
    const unsigned char *s;
    int i, n, length = 0;

    if (size <= 0)
        return 0;
    buffer[0] = 0;
    if (!m || m->size < 0x40)
        return 0;
    pe = u32(m->data + 0x3c);
    optional = pe + 24;
    /* The resource table is data directory 2; the directories start at 96 (PE32) or 112 (PE32+). */
    rva = u32(m->data + optional + (u16(m->data + optional) == 0x20b ? 112 : 96) + 2 * 8);
    if (!rva || !(root = file_offset(m, rva)))
        return 0;
    if ((entry = find_entry(m, root, 0, 6)) < 0 || (entry = find_entry(m, root, entry, id / 16 + 1)) < 0
        || (entry = find_entry(m, root, entry, 0)) < 0)
        return 0;
    if (!(data = file_offset(m, u32(m->data + root + entry))))
        return 0;
    s = m->data + data;
    for (i = 0; i < (int)(id % 16); i++)
        s += 2 + 2 * u16(s);
    n = u16(s);
    s += 2;
    for (i = 0; i < n; i++) {
        unsigned c = u16(s + 2 * i);
        char utf8[3];
        int k = 0;
        if (c < 0x80)
            utf8[k++] = c;
        else if (c < 0x800) {
            utf8[k++] = 0xc0 | c >> 6;
            utf8[k++] = 0x80 | (c & 0x3f);
        } else {
            utf8[k++] = 0xe0 | c >> 12;
            utf8[k++] = 0x80 | ((c >> 6) & 0x3f);
            utf8[k++] = 0x80 | (c & 0x3f);
        }
        if (length + k > size - 1)
            break;
        memcpy(buffer + length, utf8, k);
        length += k;
    }
    buffer[length] = 0;
    return length;
}
