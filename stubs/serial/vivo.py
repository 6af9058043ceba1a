#!/usr/bin/env python3
"""Stands in for the serial contactless card reader that cyredex's VivoTech class polls, on a
pseudo-terminal linked at PATH (run the library with LD_PRELOAD=ptyshim.so so mono's SerialPort
can open it).

Frames, as src/VivoFrame.cs builds and reads them:
  header (16 bytes): "ViVOtech\\0", type, command, status, data1, data2, check (2)
  body: "ViVOtech\\0", 'D', data, check (2)
  check: CRC-16 CCITT (start 0xFFFF) of every byte before it, high byte first.
Answers:
  'C' ping (command 0x18)  -> 'A' header
  'C' read (command 0x52)  -> 'A' header, data1 = 1 (track 1), 2 (track 2) or 3 (both, split by a
                              NUL), data2 = data length, then the body; data2 = 0 and no body
                              when no card is set
  'N' (send it again)      -> the last read's header and body again
The card stays presented for every read. --card is written as swiped, "%track1?;track2?",
"%track1?" or ";track2?"; the sentinels are taken off. --tap-after N answers the first N reads
(the library's first read only clears the reader) with no card; --first-card, written as --card,
is the card of the read after those, --card the one of every later read. With --bad-check-once
the first body goes out with a wrong check.
Usage: vivo.py PATH [--card TRACKS] [--first-card TRACKS] [--tap-after N] [--bad-check-once]
"""
import argparse
import os

from simpty import open_pty

TAG = b"ViVOtech\0"


def with_check(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) & 0xFFFF if crc & 0x8000 else (crc << 1) & 0xFFFF
    return data + bytes([crc >> 8, crc & 0xFF])


def card_data(card):
    """(data1, data) from the swiped form of the card."""
    t1 = card[1:card.index("?")] if card.startswith("%") else ""
    t2 = card[card.index(";") + 1:].rstrip("?") if ";" in card else ""
    if t1 and t2:
        return 3, t1 + "\0" + t2
    return (1, t1) if t1 else (2, t2)


def header(kind, command, data1=0, data2=0):
    return with_check(TAG + bytes([ord(kind), command, 0, data1, data2]))


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("path")
    ap.add_argument("--card", default="")
    ap.add_argument("--first-card", default="")
    ap.add_argument("--tap-after", type=int, default=0)
    ap.add_argument("--bad-check-once", action="store_true")
    args = ap.parse_args()
    fd = open_pty(args.path)
    buf, bad, reads = b"", args.bad_check_once, 0
    while True:
        buf += os.read(fd, 1024)
        start = buf.find(TAG)
        while start >= 0 and len(buf) >= start + 16:
            frame, buf = buf[start:start + 16], buf[start + 16:]
            start = buf.find(TAG)
            if with_check(frame[:14]) != frame:
                continue
            kind, command = chr(frame[9]), frame[10]
            if kind == "C" and command == 0x18:
                os.write(fd, header("A", command))
            elif kind in "CN" and command == 0x52:
                reads += kind == "C"
                if not args.card or reads <= args.tap_after:
                    os.write(fd, header("A", command))
                    continue
                first = args.first_card and reads == args.tap_after + 1
                data1, data = card_data(args.first_card if first else args.card)
                body = with_check(TAG + b"D" + data.encode("latin-1"))
                if bad:
                    body, bad = body[:-1] + bytes([body[-1] ^ 0xFF]), False
                os.write(fd, header("A", command, data1, len(data)) + body)


if __name__ == "__main__":
    main()
