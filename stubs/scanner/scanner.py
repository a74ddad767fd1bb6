#!/usr/bin/env python3
"""Stand-in for the registration-card serial scanner (a device that can't be had here).

A plain stand-in: a pseudo terminal whose port end is linked under a name that SerialPort.GetPortNames
lists (default /dev/ttyUSB9; start the program with the ioctl shim of stubs/serial-shim). Each line
read on standard input names a file whose content, a card's scanned Aztec text, is sent as the
scanner sends it.

    python3 scanner.py [--link /dev/ttyUSB9]      then type: tests/data/card.txt
"""
import argparse
import os
import pty
import sys
import tty


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--link', default='/dev/ttyUSB9', help='port name to link to the pty')
    args = parser.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    print('skaner gotowy na %s (%s)' % (args.link, os.ttyname(slave)), flush=True)
    try:
        for line in sys.stdin:
            path = line.strip()
            if not path:
                continue
            with open(path, 'rb') as card:
                data = card.read()
            os.write(master, data)
            print('wysłano %d bajtów z %s' % (len(data), path), flush=True)
    finally:
        os.remove(args.link)


if __name__ == '__main__':
    main()
