/*
 * Stand-in for a serial port's modem lines (LD_PRELOAD shim). The devices' stand-ins sit on pseudo
 * terminals, which have no modem lines, so Mono's SerialPort.Open fails on TIOCMGET/TIOCMSET/TIOCMBIS/
 * TIOCMBIC. Where the real call fails with ENOTTY or EINVAL, this shim answers those requests from a
 * per-process line state (DSR, CTS and CD raised) and passes every other ioctl through.
 *
 * Mono's SerialPort.ReadExisting reads zero bytes after a poll without time limit, so on a port with
 * nothing to read it waits forever where .NET returns an empty string at once. For such a poll on a
 * pseudo terminal with no input waiting, the shim waits a short while and then answers "readable", so
 * the zero-length read returns nothing.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <poll.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

#define QUIET_PORT_WAIT_MS 300

static int modem_lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;

static int (*real_ioctl)(int, unsigned long, ...);

int ioctl(int fd, unsigned long request, ...)
{
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == 0 || (errno != ENOTTY && errno != EINVAL))
        return result;

    int *bits = arg;
    switch (request) {
    case TIOCMGET: *bits = modem_lines; return 0;
    case TIOCMSET: modem_lines = *bits; return 0;
    case TIOCMBIS: modem_lines |= *bits; return 0;
    case TIOCMBIC: modem_lines &= ~*bits; return 0;
    default: return result;
    }
}

static int is_pty_slave(int fd)
{
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int poll(struct pollfd *fds, nfds_t nfds, int timeout)
{
    static int (*real_poll)(struct pollfd *, nfds_t, int);
    if (!real_poll)
        real_poll = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int waiting = 0;
    if (nfds == 1 && timeout < 0 && (fds[0].events & POLLIN) && is_pty_slave(fds[0].fd)
        && real_ioctl(fds[0].fd, FIONREAD, &waiting) == 0 && waiting == 0) {
        int result = real_poll(fds, nfds, QUIET_PORT_WAIT_MS);
        if (result != 0)
            return result;
        fds[0].revents = POLLIN;
        return 1;
    }
    return real_poll(fds, nfds, timeout);
}
