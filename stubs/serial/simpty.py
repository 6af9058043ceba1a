"""Shared by the serial device stand-ins (pinpad.py, vivo.py): a raw pseudo-terminal whose slave
end is linked at a path that the library opens as its serial port."""
import os
import signal
import sys
import tty


def open_pty(path):
    """Returns the master end; the slave stays open here so the master survives the host's close."""
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(path):
        os.remove(path)
    os.symlink(os.ttyname(slave), path)
    signal.signal(signal.SIGTERM, lambda *a: (os.path.lexists(path) and os.remove(path), sys.exit(0)))
    print(path, "->", os.ttyname(slave), flush=True)
    return master
