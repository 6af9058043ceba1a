#!/usr/bin/env python3
"""Stands in for the serial PIN pad that cyredex's VeriFone class drives, on a pseudo-terminal
linked at PATH (run the library with LD_PRELOAD=ptyshim.so so mono's SerialPort can open it).

Packets from the host: STX text ETX LRC, or SI text SO LRC (the connection test); the LRC is the
XOR of every byte from the start marker through the end marker. A good packet is answered with
ACK, a bad one with NAK; a lone ACK from the host acknowledges the pad's last packet.
  11                          connection test     -> ACK
  Z2 <1A> text                display             -> ACK
  Z5...                       beep, key prompt    -> ACK
  Z40nnn                      "DEBIT?" prompt     -> ACK, then STX Z4115 ETX LRC (--choice debit)
                                                     or STX Z4113 ETX LRC (--choice credit)
  70 PAN <1C> D|C amount      PIN entry           -> ACK, then STX 71 0 KSN PINBLOCK ETX LRC
  72, Q2                      cancel, reset       -> ACK
KSN: 20 hex, FFFF9876543210E and a 5-hex counter that goes up with every PIN entry.
PINBLOCK: 16 hex; the ISO 9564 format 0 block of --pin and the PAN, then, standing in for the
pad's key, the first 8 bytes of SHA-256(KSN, clear block, D|C, amount).
With --mute the pad reads everything and never answers; --answer-after is how many seconds the
customer takes to answer "DEBIT?" (0.3).
Usage: pinpad.py PATH [--choice debit|credit] [--pin 1234] [--mute] [--answer-after SECONDS]
"""
import argparse
import hashlib
import os
import time

from simpty import open_pty

STX, ETX, ACK, SO, SI, NAK = 2, 3, 6, 14, 15, 0x15


def lrc(data):
    x = 0
    for b in data:
        x ^= b
    return x


def framed(text):
    p = bytes([STX]) + text.encode("ascii") + bytes([ETX])
    return p + bytes([lrc(p)])


def pin_packet(request, pin, counter):
    pan, rest = request[2:].split("\x1c", 1)
    ksn = "FFFF9876543210E%05X" % counter
    clear = int(("%02d%s" % (len(pin), pin)).ljust(16, "F"), 16) ^ int(pan[-13:-1].rjust(16, "0"), 16)
    block = hashlib.sha256(("%s%016X%s" % (ksn, clear, rest)).encode()).hexdigest()[:16].upper()
    return "710" + ksn + block


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("path")
    ap.add_argument("--choice", choices=["debit", "credit"], default="debit")
    ap.add_argument("--pin", default="1234")
    ap.add_argument("--mute", action="store_true")
    ap.add_argument("--answer-after", type=float, default=0.3)
    args = ap.parse_args()
    fd = open_pty(args.path)
    buf, counter = b"", 0
    while True:
        buf += os.read(fd, 1024)
        if args.mute:
            buf = b""
        while buf:
            if buf[0] not in (STX, SI):
                buf = buf[1:]
                continue
            end = buf.find(bytes([ETX if buf[0] == STX else SO]))
            if end < 0 or len(buf) < end + 2:
                break
            packet, check, buf = buf[:end + 1], buf[end + 1], buf[end + 2:]
            if lrc(packet) != check:
                os.write(fd, bytes([NAK]))
                continue
            os.write(fd, bytes([ACK]))
            text = packet[1:-1].decode("ascii", "replace")
            if text.startswith("Z40"):
                time.sleep(args.answer_after)
                os.write(fd, framed("Z4115" if args.choice == "debit" else "Z4113"))
            elif text.startswith("70"):
                counter += 1
                time.sleep(0.5)
                os.write(fd, framed(pin_packet(text, args.pin, counter)))


if __name__ == "__main__":
    main()
