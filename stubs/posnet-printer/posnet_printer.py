#!/usr/bin/env python3
"""Stand-in for a Posnet thermal fiscal printer on a serial port (a device that can't be had here).

A plain stand-in: it sits on a pseudo terminal whose port end is linked as COM<n> in the given
folder (Mono opens port names relative to the working folder; start the program with the ioctl shim
of stubs/serial-shim). It checks each frame's checksum and answers what PosnetThermal reads:
DLE with a status byte (on line, paper, no mechanism error), ENQ with a status byte (last command
correct or not), the error-number query after a wrong command, and the transaction status query.
With --wylaczona it stands for a printer that is switched off: it takes the bytes and answers nothing.
It checks the sale lines and the receipt total, and logs every frame it receives.

    python3 posnet_printer.py --link ./COM5 [--log posnet.log]
"""
import argparse
import os
import pty
import re
import sys
import tty

ESC, DLE, ENQ, CAN = 0x1B, 0x10, 0x05, 0x18
# Mazovia codes of the Polish letters, as PosnetThermal sends them; for the log only.
MAZOVIA = {134: 'ą', 141: 'ć', 145: 'ę', 146: 'ł', 164: 'ń', 162: 'ó', 158: 'ś', 166: 'ź', 167: 'ż',
           143: 'Ą', 149: 'Ć', 144: 'Ę', 156: 'Ł', 165: 'Ń', 163: 'Ó', 152: 'Ś', 160: 'Ź', 161: 'Ż'}


class Printer:
    def __init__(self, log, mazovia):
        self.log = log
        self.mazovia = mazovia
        self.last_ok = True
        self.last_error = 0
        self.total = 0.0
        self.closed_ok = False

    def text(self, data):
        if self.mazovia:
            return ''.join(MAZOVIA.get(b, chr(b)) for b in data)
        return data.decode('cp1250', errors='replace')

    def note(self, line):
        self.log.write(line + '\n')
        self.log.flush()

    def fail(self, code, why):
        self.last_ok, self.last_error = False, code
        self.note('  ODRZUCONO (błąd %d): %s' % (code, why))

    def frame(self, body):
        """Handles one ESC P ... ESC \\ frame; returns the reply bytes."""
        shown = self.text(body).replace('\r', '[CR]')
        if body in (b'0#n', b'#n'):
            self.note('<- zapytanie o numer błędu: %d' % self.last_error)
            return b'\x1bP0#E%03d\x1b\\' % self.last_error
        self.note('-> ' + shown)
        if len(body) < 3 or not re.fullmatch(rb'[0-9A-F]{2}', body[-2:]):
            self.fail(2, 'brak sumy kontrolnej')
            return b''
        checksum = 0xFF
        for b in body[:-2]:
            checksum ^= b
        if checksum != int(body[-2:], 16):
            self.fail(2, 'suma kontrolna %02X, w ramce %s' % (checksum, body[-2:].decode()))
            return b''
        self.last_ok, self.last_error = True, 0
        return self.command(body[:-2])

    def command(self, cmd):
        if cmd == b'0#s':
            return b'\x1bP1;0;0;%d;0#X\x1b\\' % (1 if self.closed_ok else 0)
        if b'$h' in cmd:
            self.total, self.closed_ok = 0.0, False
        elif b'$l' in cmd:
            self.sale(cmd.split(b'$l', 1)[1])
        elif cmd == b'0$e':
            self.note('  paragon anulowany')
        elif b'$e' in cmd or b'$x' in cmd:
            amounts = cmd.split(b'\r')[-1].split(b'/')
            try:
                total = float(amounts[0])
            except ValueError:
                return self.fail(27, 'brak sumy TOTAL') or b''
            if abs(total - round(self.total, 2)) > 0.005:
                return self.fail(27, 'TOTAL %.2f, suma pozycji %.2f' % (total, self.total)) or b''
            self.closed_ok = True
            self.note('  paragon zamknięty, razem %.2f' % total)
        return b''

    def sale(self, line):
        parts = line.split(b'\r')
        if len(parts) != 3:
            return self.fail(3, 'zła liczba parametrów pozycji')
        name, amount, prices = parts[0].strip(), parts[1].split(b' ')[0], parts[2].split(b'/')
        if not name:
            return self.fail(16, 'pusta nazwa')
        if len(prices) < 3 or prices[0] not in (b'A', b'B', b'C', b'D', b'E', b'F', b'G'):
            return self.fail(18, 'brak stawki PTU')
        try:
            quantity, price, gross = float(amount), float(prices[1]), float(prices[2].split(b' ')[0])
        except ValueError:
            return self.fail(19, 'błędna cena lub ilość')
        if price <= 0 or quantity <= 0:
            return self.fail(19, 'cena i ilość muszą być większe od zera')
        if abs(quantity * price - gross) > 0.0051:
            return self.fail(20, 'ilość x cena różna od brutto')
        discount = prices[3].strip() if len(prices) > 4 else b''
        self.total += gross * (1 - float(discount) / 100) if discount else gross

    def feed(self, buf):
        """Consumes what it can from buf; returns (rest, reply)."""
        reply = b''
        while buf:
            first = buf[0]
            if first == DLE:
                reply += bytes([0x74])          # status byte 0111 0xxx: on line, paper, no mechanism error
                buf = buf[1:]
            elif first == ENQ:
                reply += bytes([0x64 if self.last_ok else 0x60])   # 0110 xxxx: bit 2, last command correct
                buf = buf[1:]
            elif first == ESC and len(buf) > 1 and buf[1] == ord('P'):
                end = buf.find(b'\x1b\\', 2)
                if end < 0:
                    break
                reply += self.frame(buf[2:end])
                buf = buf[end + 2:]
            elif first == ESC and len(buf) == 1:
                break
            else:                               # CAN, the line feed after a frame, noise
                buf = buf[1:]
        return buf, reply


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--link', required=True, help='path of the port name, e.g. ./COM5')
    parser.add_argument('--log', help='log file (default: standard output)')
    parser.add_argument('--mazovia', action='store_true', help='show Mazovia letters in the log')
    parser.add_argument('--wylaczona', action='store_true', help='switched off: answer nothing')
    args = parser.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    log = open(args.log, 'a', encoding='utf-8') if args.log else sys.stdout
    printer = Printer(log, args.mazovia)
    printer.note('drukarka Posnet gotowa na ' + args.link + ' (' + os.ttyname(slave) + ')')
    buf = b''
    while True:
        data = os.read(master, 4096)
        buf, reply = printer.feed(buf + data)
        if reply and not args.wylaczona:
            os.write(master, reply)


if __name__ == '__main__':
    main()
