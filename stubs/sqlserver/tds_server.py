#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server (a server that can't be had here): a small working replacement.

A TDS 7.4 server on 127.0.0.1 that runs the programs' T-SQL on SQLite: it answers PRELOGIN without
encryption, accepts any LOGIN7, and executes SQL batches and sp_executesql RPC calls with their
parameters. It supplies what SQLite lacks (isnull, str(x,len,dec), getdate, string '+', several
statements in one batch) and returns each result set with the column types its rows carry (bigint,
float, nvarchar, NULL) and the affected-row count of updates. The database is loaded from the given
SQL files (schema, then data) and kept in memory.

    python3 tds_server.py --port 14330 database/nex_wyp.sql database/nex_wyp_data.sql
"""
import argparse
import datetime
import re
import socketserver
import sqlite3
import struct
import sys
import threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])   # Latin1_General_CI_AS
PACKET_SIZE = 4096
LOCK = threading.Lock()


# ---------------------------------------------------------------- T-SQL on SQLite

def sql_str(value, length=10, decimals=0):
    if value is None:
        return None
    text = '%*.*f' % (int(length), int(decimals), float(value))
    return '*' * int(length) if len(text) > int(length) else text


def connect(files):
    db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None)
    db.create_function('str', 3, sql_str)
    db.create_function('str', 2, sql_str)
    db.create_function('str', 1, sql_str)
    db.create_function('getdate', 0, lambda: datetime.datetime.now().strftime('%Y-%m-%d %H:%M:%S'))
    db.create_function('len', 1, lambda s: None if s is None else len(str(s).rstrip()))
    for path in files:
        with open(path, encoding='utf-8') as f:
            db.executescript(f.read())
    return db


TOKEN = re.compile(r"\s+|'(?:[^']|'')*'|\[[^\]]*\]|@@?\w+|\w+|<>|<=|>=|!=|\|\||.", re.S)


def text_columns(db):
    names = set()
    for (table,) in db.execute("select name from sqlite_master where type = 'table'"):
        for row in db.execute('pragma table_info("%s")' % table):
            if re.search(r'char|text|date', row[2], re.I):
                names.add(row[1].lower())
    return names


def translate(sql, texts):
    """Rewrites one T-SQL text for SQLite: isnull, string '+', TOP n."""
    tokens = [t for t in TOKEN.findall(sql)]
    words = [t for t in tokens if not t.isspace()]

    def stringish(i, step):
        # the operand next to a '+' at words[i]: a literal, CHAR(...)/a call, a text column, or a CASE
        j = i + step
        if not 0 <= j < len(words):
            return False
        w = words[j]
        if step < 0 and w == ')':
            j = matching(j, -1)
            if j > 0 and words[j - 1].lower() in ('isnull', 'ifnull'):
                return textual(words[j + 1:i - 1])
            return j > 0 and words[j - 1].lower() in ('char', 'nchar', 'str', 'replace', 'ltrim', 'rtrim', 'convert', 'cast')
        if step < 0 and w.lower() == 'end':
            return True
        if step > 0 and w.lower() == 'case':
            return True
        if step > 0 and j + 1 < len(words) and words[j + 1] == '(':
            if w.lower() == 'isnull':
                return textual(words[j + 2:matching(j + 1, 1)])
            return w.lower() in ('char', 'nchar', 'str', 'replace', 'ltrim', 'rtrim')
        return textual([w])

    def matching(j, step):
        # the index of the parenthesis that closes (step 1) or opens (step -1) the one at words[j]
        depth = 0
        while 0 <= j < len(words):
            depth += (words[j] == '(') - (words[j] == ')')
            if depth == 0:
                break
            j += step
        return j

    def textual(operands):
        # isnull(a, b) is a string when a literal or a text column stands in it
        return any(w.startswith("'") or w.strip('[]').split('.')[-1].lower() in texts for w in operands)

    out, k = [], 0
    for t in tokens:
        if t.isspace():
            out.append(t)
            continue
        if t == '+' and (stringish(k, -1) or stringish(k, 1)):
            t = '||'
        elif t.lower() == 'isnull':
            t = 'ifnull'
        out.append(t)
        k += 1
    text = ''.join(out)
    top = re.match(r'\s*select\s+top\s+(\d+)\s', text, re.I)
    if top:
        text = 'select ' + text[top.end():] + ' limit ' + top.group(1)
    return text


def split_batch(sql):
    """Splits a batch into statements at ';' and at top-level statement keywords."""
    statements, current, depth, first = [], [], 0, None
    for t in TOKEN.findall(sql):
        word = t.lower()
        if t == '(':
            depth += 1
        elif t == ')':
            depth -= 1
        starts = depth == 0 and (word in ('update', 'delete', 'insert', 'declare') or
                                 (word == 'select' and first not in (None, 'insert')))
        if t == ';' or (starts and first is not None):
            if ''.join(current).strip():
                statements.append(''.join(current))
            current, first = [], None
            if t == ';':
                continue
        if first is None and not t.isspace():
            first = word
        current.append(t)
    if ''.join(current).strip():
        statements.append(''.join(current))
    return statements


# ---------------------------------------------------------------- TDS encoding

def b_varchar(s):
    data = s.encode('utf-16-le')
    return bytes([len(s)]) + data


def us_varchar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')


def env_change(kind, new, old):
    body = bytes([kind]) + new + old
    return b'\xe3' + struct.pack('<H', len(body)) + body


COMMANDS = {'select': 0xC1, 'insert': 0xC3, 'delete': 0xC4, 'update': 0xC5}


def done(token, status, count, command='select'):
    return bytes([token]) + struct.pack('<HHQ', status, COMMANDS.get(command, 0xC1), count)


def error_token(message, number=50000):
    body = struct.pack('<iBB', number, 1, 16) + us_varchar(message) + b_varchar('tds_server') + b_varchar('') + struct.pack('<i', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body


def result_set(names, rows):
    kinds = []
    for i in range(len(names)):
        values = [r[i] for r in rows if r[i] is not None]
        if values and all(isinstance(v, int) for v in values):
            kinds.append('int')
        elif values and all(isinstance(v, (int, float)) for v in values):
            kinds.append('float')
        else:
            kinds.append('text')
    out = b'\x81' + struct.pack('<H', len(names))
    for name, kind in zip(names, kinds):
        out += struct.pack('<IH', 0, 0x0001)   # user type, flags: nullable
        if kind == 'int':
            out += b'\x26\x08'
        elif kind == 'float':
            out += b'\x6d\x08'
        else:
            out += b'\xe7' + struct.pack('<H', 0xFFFF) + COLLATION
        out += b_varchar(name)
    for row in rows:
        out += b'\xd1'
        for value, kind in zip(row, kinds):
            if value is None:
                out += b'\x00' if kind != 'text' else b'\xff' * 8
            elif kind == 'int':
                out += b'\x08' + struct.pack('<q', value)
            elif kind == 'float':
                out += b'\x08' + struct.pack('<d', float(value))
            else:
                data = (value if isinstance(value, str) else str(value)).encode('utf-16-le')
                out += struct.pack('<Q', len(data))
                if data:
                    out += struct.pack('<I', len(data)) + data
                out += struct.pack('<I', 0)
    return out


# ---------------------------------------------------------------- TDS decoding

class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack('<H', self.take(2))[0]

    def u32(self):
        return struct.unpack('<I', self.take(4))[0]

    def more(self):
        return self.pos < len(self.data)


def read_param_value(r):
    kind = r.u8()
    if kind in (0xE7, 0xA7, 0xEF, 0xAF):                     # (n)varchar, (n)char
        maxlen = r.u16()
        r.take(5)
        if maxlen == 0xFFFF:
            total = struct.unpack('<Q', r.take(8))[0]
            if total == 0xFFFFFFFFFFFFFFFF:
                return None
            data = b''
            while True:
                n = r.u32()
                if n == 0:
                    break
                data += r.take(n)
        else:
            n = r.u16()
            if n == 0xFFFF:
                return None
            data = r.take(n)
        return data.decode('utf-16-le' if kind in (0xE7, 0xEF) else 'cp1250')
    if kind in (0x26, 0x6D, 0x68, 0x6F):                     # intn, fltn, bitn, datetimen
        r.u8()
        n = r.u8()
        if n == 0:
            return None
        data = r.take(n)
        if kind == 0x26:
            return int.from_bytes(data, 'little', signed=True)
        if kind == 0x68:
            return data[0]
        if kind == 0x6D:
            return struct.unpack('<d' if n == 8 else '<f', data)[0]
        days, ticks = struct.unpack('<iI', data)
        moment = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)
        return moment.strftime('%Y-%m-%d %H:%M:%S')
    if kind in (0x6A, 0x6C):                                 # decimal, numeric
        r.take(1)
        r.u8()
        scale = r.u8()
        n = r.u8()
        if n == 0:
            return None
        data = r.take(n)
        value = int.from_bytes(data[1:], 'little') / (10 ** scale)
        return value if data[0] else -value
    if kind in (0x2A, 0x28):                                 # datetime2, date
        scale = r.u8() if kind == 0x2A else 0
        n = r.u8()
        if n == 0:
            return None
        data = r.take(n)
        days = int.from_bytes(data[-3:], 'little')
        moment = datetime.datetime(1, 1, 1) + datetime.timedelta(days=days)
        if kind == 0x2A:
            moment += datetime.timedelta(seconds=int.from_bytes(data[:-3], 'little') / 10 ** scale)
        return moment.strftime('%Y-%m-%d %H:%M:%S')
    raise ValueError('typ parametru 0x%02X nie jest obsługiwany' % kind)


# ---------------------------------------------------------------- server

class Session(socketserver.BaseRequestHandler):
    def recv_message(self):
        payload, kind = b'', None
        while True:
            header = self.read_exact(8)
            if not header:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
            payload += self.read_exact(length - 8)
            if status & 0x01:
                return kind, payload

    def read_exact(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return b''
            data += chunk
        return data

    def send(self, kind, payload):
        size = PACKET_SIZE - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for i, chunk in enumerate(chunks):
            last = i == len(chunks) - 1
            self.request.sendall(struct.pack('>BBHHBB', kind, 1 if last else 0, len(chunk) + 8, 0, i + 1, 0) + chunk)

    def handle(self):
        db, texts = self.server.db, self.server.texts
        while True:
            kind, payload = self.recv_message()
            if kind is None:
                return
            if kind == 0x12:                                   # PRELOGIN
                options = [(0, b'\x0e\x00\x0c\x38\x00\x00'), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
                offset = len(options) * 5 + 1
                head, body = b'', b''
                for token, value in options:
                    head += struct.pack('>BHH', token, offset + len(body), len(value))
                    body += value
                self.send(0x04, head + b'\xff' + body)
            elif kind == 0x10:                                 # LOGIN7
                self.send(0x04, env_change(1, b_varchar('nex'), b_varchar('master'))
                          + env_change(7, bytes([5]) + COLLATION, b'\x00')
                          + env_change(4, b_varchar(str(PACKET_SIZE)), b_varchar(str(PACKET_SIZE)))
                          + self.login_ack() + done(0xFD, 0, 0))
            elif kind == 0x01:                                 # SQL batch
                r = Reader(payload)
                r.take(r.u32() - 4)
                self.send(0x04, self.run(db, texts, r.take(len(payload)).decode('utf-16-le'), {}, 0xFD))
            elif kind == 0x03:                                 # RPC
                self.send(0x04, self.rpc(db, texts, payload))
            elif kind == 0x06:                                 # attention
                self.send(0x04, done(0xFD, 0x20, 0))

    @staticmethod
    def login_ack():
        body = b'\x01' + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar('tds_server') + bytes([12, 0, 0, 0])
        return b'\xad' + struct.pack('<H', len(body)) + body

    def rpc(self, db, texts, payload):
        r = Reader(payload)
        r.take(r.u32() - 4)
        n = r.u16()
        name = 'sp_executesql' if n == 0xFFFF and r.u16() == 10 else r.take(n * 2).decode('utf-16-le')
        r.u16()
        values = []
        while r.more():
            pname = r.take(r.u8() * 2).decode('utf-16-le')
            r.u8()
            values.append((pname, read_param_value(r)))
        if name.lower() != 'sp_executesql':
            return error_token('procedura %s nie jest obsługiwana' % name) + done(0xFE, 0x2, 0)
        sql = values[0][1]
        params = {p.lstrip('@'): v for p, v in values[2:]}
        return self.run(db, texts, sql, params, 0xFF) + b'\x79' + struct.pack('<i', 0) + done(0xFE, 0, 0)

    def run(self, db, texts, sql, params, token):
        out = b''
        self.server.log('SQL: ' + ' '.join(sql.split()) + (' ' + repr(params) if params else ''))
        with LOCK:
            statements = split_batch(sql)
            for i, statement in enumerate(statements):
                more = 0x1 if i < len(statements) - 1 else 0
                try:
                    cursor = db.execute(translate(statement, texts), params)
                except sqlite3.Error as e:
                    self.server.log('  błąd: %s' % e)
                    return out + error_token(str(e)) + done(token, 0x2, 0)
                if cursor.description:
                    rows = cursor.fetchall()
                    out += result_set([d[0] for d in cursor.description], rows) + done(token, 0x10 | more, len(rows))
                else:
                    out += done(token, 0x10 | more, max(cursor.rowcount, 0), statement.split()[0].lower())
        return out or done(token, 0, 0)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

    def log(self, line):
        self.logfile.write(line + '\n')
        self.logfile.flush()


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument('--port', type=int, default=14330)
    parser.add_argument('--log', help='log file (default: standard output)')
    parser.add_argument('files', nargs='+', help='SQL files to load: schema, then data')
    args = parser.parse_args()
    server = Server(('127.0.0.1', args.port), Session)
    server.db = connect(args.files)
    server.texts = text_columns(server.db)
    server.logfile = open(args.log, 'a', encoding='utf-8') if args.log else sys.stdout
    server.log('SQL Server (stand-in) na 127.0.0.1:%d' % args.port)
    server.serve_forever()


if __name__ == '__main__':
    main()
