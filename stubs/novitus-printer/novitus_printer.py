#!/usr/bin/env python3
"""Stand-in for a Novitus fiscal printer (a device that can't be had here), on TCP and on a serial port.

A plain stand-in: it listens on 127.0.0.1:<port> and on a pseudo terminal linked as COM<n> (start the
program with the ioctl shim of stubs/serial-shim). It reads <pakiet>...</pakiet> packets in CP1250,
keeps the receipt it was sent and checks it (names, rates, quantities, prices, the total against the
lines and the payments), and answers the error query <pakiet><blad akcja="odczytaj" .../></pakiet>
with <pakiet><blad wartosc="N"/></pakiet>: 0 when the last packet was well formed, otherwise a
number from the printer's error list (after --zwloka seconds, as a busy printer does). It logs what it
received.

    python3 novitus_printer.py --port 6001 --link ./COM6 [--log novitus.log] [--zwloka 1.5]
"""
import argparse
import datetime
import os
import pty
import socket
import sys
import threading
import time
import tty
import xml.etree.ElementTree as ET

END = b'</pakiet>'


class Printer:
    def __init__(self, log, delay=0.0):
        self.log = log
        self.delay = delay
        self.lock = threading.Lock()
        self.error = 0

    def note(self, line):
        with self.lock:
            self.log.write(line + '\n')
            self.log.flush()

    def packet(self, data):
        """Handles one packet; returns the reply bytes (only the error query has one)."""
        text = data.decode('cp1250', errors='replace')
        self.note('-> ' + text)
        try:
            root = ET.fromstring(text)
        except ET.ParseError:
            return self.fail(1005, 'niepoprawny pakiet')
        query = root.find('blad')
        if query is not None and query.get('akcja') == 'odczytaj':
            time.sleep(self.delay)
            self.note('<- błąd %d' % self.error)
            return b'<pakiet><blad wartosc="%d"/></pakiet>' % self.error
        self.error = 0
        for element in root:
            if element.tag == 'raport':
                try:
                    datetime.datetime.strptime(element.get('data', ''), '%d-%m-%Y')
                except ValueError:
                    return self.fail(7, 'nieprawidłowa data raportu')
                self.note('  raport %s za %s' % (element.get('typ'), element.get('data')))
            elif element.tag == 'paragon' and element.get('akcja') == 'anuluj':
                self.note('  paragon anulowany')
        if root.find('paragon') is not None and root.find('paragon').get('akcja') == 'poczatek':
            return self.receipt(root)
        return b''

    def receipt(self, root):
        total = 0.0
        for line in root.findall('pozycja'):
            if not line.get('nazwa', '').strip():
                return self.fail(16, 'pusta nazwa')
            if line.get('stawka', '') not in ('A', 'B', 'C', 'D', 'E', 'F', 'G'):
                return self.fail(18, 'brak stawki PTU: ' + line.get('nazwa'))
            try:
                quantity, price = float(line.get('ilosc')), float(line.get('cena'))
            except (TypeError, ValueError):
                return self.fail(19, 'nieprawidłowa cena lub ilość')
            if quantity <= 0:
                return self.fail(17, 'ilość ' + line.get('ilosc'))
            if price <= 0:
                return self.fail(19, 'cena ' + line.get('cena'))
            total += round(quantity * price, 2)
        if not root.findall('pozycja'):
            return self.fail(1092, 'brak pozycji')
        close = [p for p in root.findall('paragon') if p.get('akcja') == 'zamknij']
        if not close:
            return self.fail(1005, 'paragon nie jest zamknięty')
        try:
            amount = float(close[0].get('kwota'))
        except (TypeError, ValueError):
            return self.fail(27, 'brak kwoty')
        if abs(amount - round(total, 2)) > 0.005:
            return self.fail(27, 'kwota %.2f, suma pozycji %.2f' % (amount, total))
        paid = sum(float(p.get('wartosc', 0)) for p in root.findall('platnosc'))
        if paid and abs(paid - amount) > 0.005:
            return self.fail(26, 'płatności %.2f, kwota %.2f' % (paid, amount))
        self.note('  paragon %s zamknięty, razem %.2f%s%s%s' % (
            close[0].get('numer_systemowy'), amount,
            ', kasjer ' + close[0].get('kasjer') if close[0].get('kasjer') else '',
            ', NIP ' + close[0].get('nip') if close[0].get('nip') else '',
            ', szuflada' if root.find('sterowanie') is not None else ''))
        return b''

    def fail(self, code, why):
        self.error = code
        self.note('  ODRZUCONO (błąd %d): %s' % (code, why))
        return b''

    def serve(self, read, write):
        """Reads packets from one connection until it closes."""
        buf = b''
        while True:
            data = read()
            if not data:
                return
            buf += data
            while END in buf:
                end = buf.index(END) + len(END)
                start = buf.find(b'<pakiet>')
                reply = self.packet(buf[start if 0 <= start < end else 0:end])
                buf = buf[end:]
                if reply:
                    write(reply)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--port', type=int, required=True, help='TCP port on 127.0.0.1')
    parser.add_argument('--link', required=True, help='path of the serial port name, e.g. ./COM6')
    parser.add_argument('--log', help='log file (default: standard output)')
    parser.add_argument('--zwloka', type=float, default=0.0, help='seconds before the error reply')
    args = parser.parse_args()
    log = open(args.log, 'a', encoding='utf-8') if args.log else sys.stdout
    printer = Printer(log, args.zwloka)

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    threading.Thread(target=printer.serve, args=(lambda: os.read(master, 4096), lambda b: os.write(master, b)), daemon=True).start()

    server = socket.socket()
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(('127.0.0.1', args.port))
    server.listen()
    printer.note('drukarka Novitus gotowa na 127.0.0.1:%d i %s (%s)' % (args.port, args.link, os.ttyname(slave)))
    while True:
        connection, _ = server.accept()
        threading.Thread(target=printer.serve, args=(lambda c=connection: c.recv(4096), connection.sendall), daemon=True).start()


if __name__ == '__main__':
    main()
