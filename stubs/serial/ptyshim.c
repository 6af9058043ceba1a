/*
 * Stands in for the modem lines and line settings of a real serial port. Loaded with LD_PRELOAD
 * under mono so that System.IO.Ports.SerialPort can open a pseudo-terminal (the simulated PIN
 * pad and contactless reader): a pseudo-terminal has no modem or break lines and refuses those
 * ioctls, so on a pseudo-terminal they succeed here, and TIOCMGET reports DTR, RTS, CTS, DSR
 * and carrier up.
 * A pseudo-terminal also keeps 8 data bits without parity whatever is asked, and the C library's
 * tcsetattr then fails; so on a pseudo-terminal tcsetattr asks for 8 data bits without parity and
 * remembers the c_cflag asked for, which tcgetattr reports.
 * Every other ioctl, and every ioctl on any other file, goes to the C library unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <termios.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

static int isPty(int fd)
{
    struct stat st;
    /* pseudo-terminal slaves have majors 136..143, the master multiplexer is 5:2 */
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode)
        && ((major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143)
            || (major(st.st_rdev) == 5 && minor(st.st_rdev) == 2));
}

static tcflag_t cflags[1024];

int tcsetattr(int fd, int action, const struct termios *t)
{
    static int (*real)(int, int, const struct termios *) = 0;
    if (!real)
        real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    struct termios pty;
    if (fd < 0 || fd >= 1024 || !isPty(fd))
        return real(fd, action, t);
    cflags[fd] = t->c_cflag;
    pty = *t;
    pty.c_cflag = (pty.c_cflag & ~(CSIZE | PARENB | PARODD)) | CS8;
    return real(fd, action, &pty);
}

int tcgetattr(int fd, struct termios *t)
{
    static int (*real)(int, struct termios *) = 0;
    if (!real)
        real = (int (*)(int, struct termios *))dlsym(RTLD_NEXT, "tcgetattr");
    if (real(fd, t) != 0)
        return -1;
    if (fd >= 0 && fd < 1024 && cflags[fd] && isPty(fd))
        t->c_cflag = cflags[fd];
    return 0;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    switch (request)
    {
    case TIOCMGET:
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
    case TIOCSBRK:
    case TIOCCBRK:
        if (!isPty(fd))
            break;
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    }
    return real(fd, request, arg);
}
