# Stand-in for SQL Server: TDS on 127.0.0.1:1433, SQL handed to SQLite, one <name>.db file per database in DATA_DIR.
"""Usage: python3 stubs/sqlserver/tds_server.py DATA_DIR [--port N]

Speaks the part of TDS 7.4 that Mono's managed System.Data.SqlClient uses for the suite: prelogin (no TLS), LOGIN7 with
any user and password, SQL batches, RPC sp_executesql, attention, the reset-connection bit and bulk load (SqlBulkCopy).
No transaction is ever open.  T-SQL is translated for SQLite: database `x` is DATA_DIR/x.db (name case-insensitive,
created on demand), `master` is master.db.  Statements: SELECT, INSERT, UPDATE, DELETE, CREATE TABLE (IDENTITY,
CLUSTERED, ON [PRIMARY], WITH (...)), ALTER TABLE ADD, ALTER DATABASE (ignored), SET FMTONLY, EXEC of the procedures
below, INSERT BULK.  Column types: int, nvarchar, nchar, varchar, text, ntext, decimal, float.  Identity columns live in the
table __tds_identity plus an AFTER INSERT trigger per table (SCOPE_IDENTITY(), IDENT_INCR).  Answered here: sp_tables,
sp_columns, sp_pkeys, sp_tablecollations_100, INFORMATION_SCHEMA.TABLES, sys.tables, master.dbo.sysdatabases (file
names DATA_DIR/<name>.mdf), BACKUP / RESTORE DATABASE (a copy of the SQLite file; in Windows paths the drive letter
goes, backslashes are folder separators, names match case-insensitively; MOVE takes the backup's logical file names,
<name> and <name>_log).
Standard library only, one thread per connection, prints nothing but its own failures, runs until killed.
"""
import argparse, datetime, decimal, itertools, os, re, socket, socketserver, sqlite3, struct, sys

DATA_DIR = '.'
COLLATION, COLLATION_NAME = b'\x09\x04\xd0\x00\x34', 'SQL_Latin1_General_CP1_CI_AS'
SPIDS = itertools.count(51)
USER_TABLES = "name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE '!_!_tds%' ESCAPE '!'"


class SqlError(Exception):
    def __init__(self, number, message, severity=16):
        Exception.__init__(self, message)
        self.number, self.message, self.severity = number, message, severity


ERROR_MAP = [  # SQLite message -> SQL Server error number and text
    (r'no such table: (?:\w+\.)?(.+)', 208, "Invalid object name '{0}'."),
    (r'(?:UNIQUE|PRIMARY KEY) constraint failed: (\w+)\.', 2627,
     "Violation of PRIMARY KEY constraint 'PK_{0}'. Cannot insert duplicate key in object 'dbo.{0}'."),
]


def map_error(e):
    for pat, num, fmt in ERROR_MAP:
        m = re.search(pat, str(e))
        if m:
            return SqlError(num, fmt.format(*m.groups()))
    return SqlError(50000, str(e))


# ---------------------------------------------------------------- T-SQL tokens and statements ----------------------
TOKEN_RE = re.compile(r"""
   (?P<skip>\s+|--[^\n]*|/\*.*?\*/)
  |(?P<str>[Nn]?'(?:[^']|'')*')
  |(?P<id>\[(?:[^\]]|\]\])*\]|"(?:[^"]|"")*")
  |(?P<var>@@?[\w#$@]+)
  |(?P<num>0[xX][0-9a-fA-F]*|(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)
  |(?P<word>[^\W\d][\w#$]*|[#][\w#$]*)
  |(?P<op><>|!=|<=|>=|\|\||.)""", re.S | re.X)
LP, RP, COMMA, DOT = ('op', '('), ('op', ')'), ('op', ','), ('op', '.')


def tokenize(sql):
    return [(m.lastgroup, m.group()) for m in TOKEN_RE.finditer(sql) if m.lastgroup != 'skip']


def W(t):
    return t[1].upper() if t and t[0] == 'word' else None


def is_name(t):
    return t is not None and t[0] in ('word', 'id')


def ident(t):
    k, s = t
    if k == 'id':
        return s[1:-1].replace(']]', ']') if s[0] == '[' else s[1:-1].replace('""', '"')
    return strval(t) if k == 'str' else s


def strval(t):
    return t[1][t[1].index("'") + 1:-1].replace("''", "'")


def qi(name):
    return '[' + name + ']' if ']' not in name else '"' + name.replace('"', '""') + '"'


def sqlstr(s):
    return "'" + str(s).replace("'", "''") + "'"


def render(toks, null_vars=False):
    out = []
    for k, s in toks:
        if k == 'str':
            s = "'" + s[s.index("'") + 1:]                       # N'..' -> '..'
        elif k == 'id':
            s = qi(ident((k, s)))
        elif k == 'var' and null_vars:
            s = 'NULL'
        out.append(s)
    return ' '.join(out)


def match(toks, i):
    """Index of the parenthesis closing the one at toks[i]."""
    depth = 0
    for j in range(i, len(toks)):
        depth += (toks[j] == LP) - (toks[j] == RP)
        if depth == 0:
            return j


def split_commas(toks):
    parts, cur, depth = [], [], 0
    for t in toks:
        depth += (t == LP) - (t == RP)
        if t == COMMA and depth == 0:
            parts.append(cur)
            cur = []
        else:
            cur.append(t)
    return parts + [cur] if cur else parts


def multipart(toks, i):
    """Names joined by dots from toks[i]: ([name tokens, None for an empty part as in db..t], next index)."""
    parts, j = [toks[i]], i + 1
    while j + 1 < len(toks) and toks[j] == DOT and (is_name(toks[j + 1]) or toks[j + 1] == DOT):
        parts.append(toks[j + 1] if is_name(toks[j + 1]) else None)
        j += 2 if is_name(toks[j + 1]) else 1
    return parts, j


def split_name(s):
    """'[dbo].[t]' -> ['dbo', 't']"""
    return [a or b or c.strip() for a, b, c in re.findall(r'\[((?:[^\]]|\]\])*)\]|"([^"]*)"|([^.]+)', s or '')]


STARTS = {'SELECT', 'INSERT', 'UPDATE', 'DELETE', 'CREATE', 'ALTER', 'SET', 'EXEC', 'BACKUP', 'RESTORE'}


def continues(cur, w):
    """Whether keyword w, met outside parentheses, still belongs to the statement in cur (T-SQL needs no ';')."""
    first, ws = W(cur[0]), [W(t) for t in cur]
    if w == 'SELECT':
        return W(cur[-1]) in ('UNION', 'ALL', 'EXCEPT', 'INTERSECT') or (first == 'INSERT' and 'VALUES' not in ws and 'SELECT' not in ws)
    if w == 'SET':
        return (first == 'UPDATE' and 'SET' not in ws) or first == 'ALTER'
    return False


def split_statements(toks):
    stmts, cur, depth = [], [], 0
    for t in toks:
        if t == ('op', ';') and depth == 0:
            stmts, cur = stmts + [cur] if cur else stmts, []
            continue
        if depth == 0 and cur and W(t) in STARTS and not continues(cur, W(t)):
            stmts, cur = stmts + [cur], []
        depth = max(0, depth + (t == LP) - (t == RP))
        cur.append(t)
    return stmts + [cur] if cur else stmts


def select_list(toks):
    """For a SELECT: ([(start, end) of each select-list item], index after the list)."""
    i, n = 1, len(toks)
    spans, depth, a = [], 0, i
    while i < n:
        t = toks[i]
        depth += (t == LP) - (t == RP)
        if depth == 0 and t == COMMA:
            spans.append((a, i))
            a = i + 1
        elif depth == 0 and W(t) in ('FROM', 'INTO', 'WHERE', 'GROUP', 'ORDER', 'HAVING', 'UNION', 'EXCEPT', 'INTERSECT', 'OPTION'):
            break
        i += 1
    return spans + [(a, i)], i


# ---------------------------------------------------------------- types and values ---------------------------------
CHAR_TYPES = {'varchar', 'nchar', 'nvarchar', 'text'}
FIXED_KINDS = {'int': ('int', 4), 'integer': ('int', 4), 'float': ('float', 8)}
INT_RANGE = {1: (0, 255), 2: (-2 ** 15, 2 ** 15 - 1), 4: (-2 ** 31, 2 ** 31 - 1), 8: (-2 ** 63, 2 ** 63 - 1)}


def parse_type(decl):
    """'nvarchar(50)' -> ('nvarchar', 50, None); (max) and (-1) give -1."""
    m = re.match(r'\s*\[?(\w+)\]?\s*(?:\(\s*(-?\d+|max)\s*(?:,\s*(\d+))?\s*\))?', decl or '', re.I)
    if not m:
        return '', None, None
    n = m.group(2)
    return (m.group(1).lower(), None if not n else -1 if n.lower() == 'max' else int(n),
            int(m.group(3)) if m.group(3) else None)


def decl_kind(decl):
    """Wire kind of a declared type: ('int', 4), ('float', 8), ('decimal', p, s), ('nvarchar', chars or -1 for max),
    or None when unknown."""
    t, n, s = parse_type(decl)
    if t in FIXED_KINDS:
        return FIXED_KINDS[t]
    if t == 'decimal':
        return ('decimal', min(n or 18, 38), s or 0)
    if t in ('nvarchar', 'nchar', 'varchar', 'text', 'ntext'):
        return ('nvarchar', n if n and 0 < n <= 4000 else -1)
    return None


def fmt_dt(d):
    return d.strftime('%Y-%m-%d %H:%M:%S.%f')[:-3]


def coerce(kind, v):
    """A stored SQLite value as the Python value of a wire kind; raises when it does not fit."""
    k = kind[0]
    if isinstance(v, bytes) and k != 'varbinary':
        raise ValueError
    if k == 'int':
        v = (float(v) if '.' in v else int(v)) if isinstance(v, str) else v
        if isinstance(v, float):
            if not v.is_integer():
                raise ValueError
            v = int(v)
        if not INT_RANGE[kind[1]][0] <= v <= INT_RANGE[kind[1]][1]:
            raise ValueError
        return v
    if k == 'float':
        return float(v)
    if k == 'decimal':
        d = decimal.Decimal(str(v).strip())
        if not d.is_finite() or abs(d) >= 10 ** 33:
            raise ValueError
        return d
    if k == 'nvarchar':
        return repr(v)[:-2] if isinstance(v, float) and v.is_integer() and abs(v) < 1e15 else str(v)
    if not isinstance(v, bytes):
        raise ValueError
    return v


def infer_kind(vals):
    vals = [v for v in vals if v is not None]
    if vals and all(isinstance(v, int) for v in vals):
        return ('int', 4) if all(-2 ** 31 <= v < 2 ** 31 for v in vals) else ('int', 8)
    return ('varbinary', -1) if vals and all(isinstance(v, bytes) for v in vals) else ('nvarchar', -1)


def finalize(kinds, rows):
    """Choose each column's wire kind (falling back when a stored value does not fit it) and convert the rows."""
    cols = list(zip(*rows)) if rows else [()] * len(kinds)
    out_kinds, out_cols = [], []
    for kind, vals in zip(kinds, cols):
        for cand in [x for x in (kind, infer_kind(vals)) if x] + [('nvarchar', -1)]:
            try:
                conv = [None if v is None else coerce(cand, v) for v in vals]
                break
            except (ValueError, TypeError, KeyError, ArithmeticError):
                pass
        else:                                                     # text and bytes mixed in one column
            cand, conv = ('nvarchar', -1), [None if v is None else v.hex() if isinstance(v, bytes) else str(v) for v in vals]
        if cand[0] in ('nvarchar', 'varbinary'):
            lim = 4000 if cand[0] == 'nvarchar' else 8000
            longest = max([len(v.encode('utf-16le')) // 2 if cand[0] == 'nvarchar' else len(v) for v in conv if v is not None] or [0])
            n = cand[1]
            if n > 0 and longest > n or n < 0 and kind is None:
                n = lim if longest <= lim else -1
            cand = (cand[0], n)
        out_kinds.append(cand)
        out_cols.append(conv)
    return out_kinds, [list(r) for r in zip(*out_cols)] if rows else []


def typeinfo(kind):
    k, n = kind[0], kind[1] if len(kind) > 1 else 0
    if k in ('int', 'float'):
        return bytes([0x26 if k == 'int' else 0x6D, n])
    if k == 'decimal':
        return bytes([0x6A, 17, kind[1], kind[2]])
    if k == 'nvarchar':
        return b'\xE7' + struct.pack('<H', 0xFFFF if n < 0 else n * 2) + COLLATION
    return b'\xA5' + struct.pack('<H', 0xFFFF if n < 0 else n)


def encode_value(kind, v):
    k = kind[0]
    if k in ('nvarchar', 'varbinary'):
        plp = kind[1] < 0
        if v is None:
            return b'\xff' * (8 if plp else 2)
        data = v.encode('utf-16le') if k == 'nvarchar' else bytes(v)
        if not plp:
            return struct.pack('<H', len(data)) + data
        return struct.pack('<Q', len(data)) + (struct.pack('<I', len(data)) + data if data else b'') + b'\0\0\0\0'
    if v is None:
        return b'\x00'
    if k == 'int':
        return bytes([kind[1]]) + v.to_bytes(kind[1], 'little', signed=kind[1] != 1)
    if k == 'float':
        return struct.pack('<Bd', 8, v)
    n = int((v * (decimal.Decimal(10) ** kind[2])).to_integral_value(decimal.ROUND_HALF_UP))   # decimal
    return bytes([17, 1 if n >= 0 else 0]) + abs(n).to_bytes(16, 'little')


def b_varchar(s):
    d = (s or '').encode('utf-16le')
    return bytes([len(d) // 2]) + d


def envchange(typ, new, old):
    body = bytes([typ, len(new)]) + new + bytes([len(old)]) + old if typ == 7 else \
        bytes([typ]) + b_varchar(new) + b_varchar(old)
    return b'\xE3' + struct.pack('<H', len(body)) + body


def error_token(num, msg, severity):
    d = msg.encode('utf-16le')
    body = struct.pack('<iBBH', num, 1, severity, len(d) // 2) + d + b_varchar('localhost') + b_varchar('') + struct.pack('<i', 1)
    return b'\xAA' + struct.pack('<H', len(body)) + body


# ---------------------------------------------------------------- incoming values (RPC parameters, bulk rows) -------
BYTELEN = {0x26, 0x6D, 0x6A, 0x6C}                                # INTN, FLTN, DECIMALN, NUMERICN; else NVARCHAR


def read_typeinfo(b, p):
    """TYPE_INFO at b[p] -> ((type, size, precision, scale), next position)."""
    t, size, prec, scale = b[p], 0, 0, 0
    p += 1
    if t in (0x6A, 0x6C):
        size, prec, scale = b[p:p + 3]
        p += 3
    elif t in BYTELEN:
        size, p = b[p], p + 1
    else:
        size = struct.unpack_from('<H', b, p)[0]
        p += 2 + 5                                                 # collation
    return (t, size, prec, scale), p


def read_value(ti, b, p):
    t, size, prec, scale = ti
    if t in BYTELEN:
        n = b[p]
        if n == 0:
            return None, p + 1
        raw, p = b[p + 1:p + 1 + n], p + 1 + n
    elif size == 0xFFFF:                                           # PLP (max): total length, chunks up to a 0 chunk
        if struct.unpack_from('<Q', b, p)[0] == 2 ** 64 - 1:
            return None, p + 8
        raw, n, p = b'', 1, p + 8
        while n:
            n, p = struct.unpack_from('<I', b, p)[0], p + 4
            raw, p = raw + b[p:p + n], p + n
    else:
        n, p = struct.unpack_from('<H', b, p)[0], p + 2
        if n == 0xFFFF:
            return None, p
        raw, p = b[p:p + n], p + n
    return convert_in(t, scale, bytes(raw)), p


def convert_in(t, scale, raw):
    """A parameter or bulk value as stored in SQLite: numbers or text."""
    n = len(raw)
    if t == 0x26:
        return int.from_bytes(raw, 'little', signed=n != 1)
    if t == 0x6D:
        return struct.unpack('<f' if n == 4 else '<d', raw)[0]
    if t in (0x6A, 0x6C):
        v = int.from_bytes(raw[1:], 'little') * (1 if raw[0] else -1)
        return v if scale == 0 else float(decimal.Decimal(v).scaleb(-scale))
    return raw.decode('utf-16le', 'replace')


# ---------------------------------------------------------------- files ---------------------------------------------
def db_file(name):
    """(path, canonical name) of a database: an existing file matched case-insensitively, else <name>.db."""
    for f in os.listdir(DATA_DIR):
        if f.lower() == name.lower() + '.db':
            return os.path.join(DATA_DIR, f), f[:-3]
    return os.path.join(DATA_DIR, name + '.db'), name


def host_path(p):
    """A Windows path as seen here: backslashes are folder separators, a drive letter is dropped; then the existing
    file or folder is matched case-insensitively, component by component, as MONO_IOMAP=all does."""
    p = str(p).replace('\\', '/')
    path = os.path.abspath(p[2:] if re.match(r'^[A-Za-z]:', p) else p)
    cur = '/'
    for part in [x for x in path.split('/') if x]:
        cand = os.path.join(cur, part)
        if not os.path.exists(cand):
            found = next((f for f in os.listdir(cur) if f.lower() == part.lower()), None) if os.path.isdir(cur) else None
            if found is None:
                return os.path.join(cur, os.path.relpath(path, cur))
            cand = os.path.join(cur, found)
        cur = cand
    return cur


# ---------------------------------------------------------------- functions and views defined in each SQLite connection
def _nocase(a, b):
    """Like SQL_Latin1_General_CP1_CI_AS: case-insensitive for every letter, trailing spaces ignored."""
    a, b = a.rstrip(' ').casefold(), b.rstrip(' ').casefold()
    return (a > b) - (a < b)


LIKE_CACHE = {}


def _like(pattern, value, escape=None):
    """T-SQL LIKE: % _, case-insensitive."""
    rx = LIKE_CACHE.get((pattern, escape))
    if rx is None:
        out, i = [], 0
        while i < len(pattern):
            ch = pattern[i]
            if escape and ch == escape and i + 1 < len(pattern):
                out.append(re.escape(pattern[i + 1]))
                i += 1
            elif ch in '%_':
                out.append('.*' if ch == '%' else '.')
            else:
                out.append(re.escape(ch))
            i += 1
        rx = LIKE_CACHE[(pattern, escape)] = re.compile(''.join(out) + r'\Z', re.S | re.I)
    return int(bool(rx.match(str(value))))


def register_functions(c, session, dbname):
    c.create_collation('NOCASE', _nocase)
    nn = lambda f: lambda *a: None if None in a else f(*a)              # NULL in, NULL out
    for name, n, fn in [
            ('scope_identity', 0, lambda: session.last_identity), ('db_name', -1, lambda *a: dbname),
            ('charindex', 2, nn(lambda x, s: str(s).lower().find(str(x).lower()) + 1)), ('like', 3, _like),
            ('_tds_objname', 1, nn(lambda s: (split_name(str(s)) or [''])[-1]))]:
        c.create_function(name, n, fn)


SETUP_SQL = [
    'PRAGMA temp_store = MEMORY', 'PRAGMA synchronous = OFF',
    'CREATE TABLE IF NOT EXISTS __tds_identity(tbl TEXT PRIMARY KEY COLLATE NOCASE, col TEXT COLLATE NOCASE, '
    'seed INTEGER, incr INTEGER, last INTEGER)',
    "CREATE TEMP VIEW sys_objects AS SELECT name COLLATE NOCASE AS name, rowid AS object_id, 1 AS schema_id, "
    "CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END "
    "AS type_desc FROM main.sqlite_master WHERE type IN ('table', 'view') AND " + USER_TABLES,
    "CREATE TEMP VIEW sys_tables AS SELECT * FROM sys_objects WHERE type = 'U'",
    "CREATE TEMP VIEW information_schema_tables AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, "
    "name AS TABLE_NAME, CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sys_objects",
    "CREATE TEMP TABLE sysdatabases(name nvarchar(128) COLLATE NOCASE, dbid smallint, mode smallint, status int, "
    "crdate datetime, filename nvarchar(260), cmptlevel tinyint)",
]

SP_COLUMNS_TYPES = {  # base type: (DATA_TYPE, PRECISION, LENGTH, SCALE, RADIX) as sp_columns reports them
    'int': (4, 10, 4, 0, 10), 'text': (-1, 2147483647, 2147483647, None, None)}
SIZED_TYPES = {'varchar': 12, 'nchar': -8, 'nvarchar': -9}
NV, I2, I4 = ('nvarchar', 128), ('int', 2), ('int', 4)
SP_TABLES_COLS = [('TABLE_QUALIFIER', NV), ('TABLE_OWNER', NV), ('TABLE_NAME', NV), ('TABLE_TYPE', NV), ('REMARKS', NV)]
SP_COLUMNS_COLS = [('TABLE_QUALIFIER', NV), ('TABLE_OWNER', NV), ('TABLE_NAME', NV), ('COLUMN_NAME', NV),
                   ('DATA_TYPE', I2), ('TYPE_NAME', NV), ('PRECISION', I4), ('LENGTH', I4), ('SCALE', I2), ('RADIX', I2),
                   ('NULLABLE', I2), ('REMARKS', NV), ('COLUMN_DEF', ('nvarchar', 4000)), ('SQL_DATA_TYPE', I2),
                   ('SQL_DATETIME_SUB', I2), ('CHAR_OCTET_LENGTH', I4), ('ORDINAL_POSITION', I4), ('IS_NULLABLE', NV),
                   ('SS_DATA_TYPE', ('int', 1))]
HINTS = {'COUNT': ('int', 4), '@@TRANCOUNT': ('int', 4)}


# ---------------------------------------------------------------- one client connection ----------------------------
class Session:
    def __init__(self, sock):
        self.sock, self.packet_size, self.spid = sock, 4096, next(SPIDS)
        self.db = 'master'
        self.conns, self.type_cache = {}, {}
        self.fmtonly = False
        self.params = {}                                              # parameters, lower-case names
        self.last_identity, self.bulk = None, None
        self.out, self.last_done, self.in_proc = bytearray(), None, False

    # ---- wire
    def recv_exact(self, n):
        buf = self.sock.recv(n, socket.MSG_WAITALL) if n else b''
        if len(buf) < n:
            raise ConnectionError('closed')
        return buf

    def read_message(self):
        """Packets up to the end-of-message bit -> (type, status of the first packet, payload)."""
        data, first = bytearray(), None
        while True:
            h = self.recv_exact(8)
            data += self.recv_exact(struct.unpack('>H', h[2:4])[0] - 8)
            first = first or (h[0], h[1])
            if h[1] & 0x01:
                return first[0], first[1], bytes(data)

    def send(self, data):
        size, buf = self.packet_size - 8, bytearray()
        chunks = [data[i:i + size] for i in range(0, len(data), size)] or [b'']
        for i, c in enumerate(chunks):
            buf += struct.pack('>BBHHBB', 0x04, int(i == len(chunks) - 1), len(c) + 8, self.spid, (i + 1) % 256, 0) + c
        self.sock.sendall(buf)

    def serve(self):
        handlers = {0x12: self.on_prelogin, 0x10: self.on_login, 0x01: self.on_batch, 0x03: self.on_rpc,
                    0x07: self.on_bulk, 0x06: self.on_attention}
        try:
            while True:
                typ, status, data = self.read_message()
                if status & 0x18 and typ in (0x01, 0x03):          # reset connection (pool reuse)
                    self.fmtonly, self.params, self.bulk = False, {}, None
                try:
                    handlers[typ](data)
                except (ConnectionError, OSError):
                    raise
                except Exception as e:                             # a bug here must not leave the client waiting
                    print('tds_server: %s: %r' % (type(e).__name__, e), file=sys.stderr, flush=True)
                    self.begin(False)
                    self.error(SqlError(50000, 'Stand-in server error: %s' % e))
                    self.finish()
        except (ConnectionError, OSError):
            pass
        finally:
            for c in self.conns.values():
                c.close()

    # ---- replies
    def begin(self, proc):
        self.out, self.last_done, self.in_proc = bytearray(), None, proc

    def add_done(self, status=0, curcmd=0, count=0):
        self.last_done = len(self.out)
        self.out += struct.pack('<BHHQ', 0xFF if self.in_proc else 0xFD, status | 0x01, curcmd, count)

    def error(self, e):
        self.out += error_token(e.number, e.message, e.severity)
        self.add_done(0x02)

    def finish(self):
        """Sends the reply; its last DONE loses the 'more' bit."""
        if self.last_done is None:
            self.add_done(0)
        self.out[self.last_done + 1] &= 0xFE
        self.send(bytes(self.out))

    def send_rows(self, cols, rows, flags=None):
        """cols: [(name, kind or None)]; appends COLMETADATA, ROWs and the DONE of a SELECT."""
        kinds, rows = finalize([k for _, k in cols], rows)
        self.out += b'\x81' + struct.pack('<H', len(cols))
        for i, ((name, _), kind) in enumerate(zip(cols, kinds)):       # nullable, updatable unknown (not read-only)
            self.out += struct.pack('<IH', 0, 0x09 | (0x10 if flags and flags[i] else 0)) + typeinfo(kind) + b_varchar(name[:128])
        for r in rows:
            self.out += b'\xD1' + b''.join(encode_value(k, v) for k, v in zip(kinds, r))
        self.add_done(0x10, 0xC1, len(rows))

    # ---- databases
    def canonical(self, name):
        return db_file((name or '').strip())[1]

    def conn_for(self, name):
        c = self.conns.get(name.lower())
        if c is None:
            path, canon = db_file(name)
            c = sqlite3.connect(path, timeout=30, isolation_level=None, check_same_thread=False)
            register_functions(c, self, canon)
            for sql in SETUP_SQL:
                c.execute(sql)
            self.conns[name.lower()] = c
        return c

    @property
    def conn(self):
        return self.conn_for(self.db)

    def refresh_sysdatabases(self):
        rows = []
        for i, nm in enumerate(['master'] + sorted(f[:-3] for f in os.listdir(DATA_DIR)
                                                   if f.lower().endswith('.db') and f.lower() != 'master.db')):
            p = os.path.join(DATA_DIR, nm + '.db')
            made = datetime.datetime.fromtimestamp(os.path.getctime(p)) if os.path.exists(p) else datetime.datetime.now()
            rows.append((nm, 1 if i == 0 else i + 4, fmt_dt(made), os.path.join(DATA_DIR, nm + '.mdf')))
        self.conn.execute('DELETE FROM temp.sysdatabases')
        self.conn.executemany('INSERT INTO temp.sysdatabases VALUES (?, ?, 0, 0, ?, ?, 110)', rows)

    def run(self, sql):
        try:
            return self.conn.execute(sql, self.params)
        except sqlite3.Error as e:
            raise map_error(e)

    def identity_col(self, table):
        return self.conn.execute('SELECT col, seed, incr FROM __tds_identity WHERE tbl = ?', (table,)).fetchone()

    # ---- T-SQL -> SQLite
    def resolve_name(self, parts):
        """sys.x -> sys_x, INFORMATION_SCHEMA.x -> information_schema_x, master.dbo.sysdatabases."""
        names = [ident(p).lower() if p else '' for p in parts]
        if names[-1] == 'sysdatabases':
            self.refresh_sysdatabases()
            return [('word', 'sysdatabases')]
        if len(parts) == 2 and names[0] in ('sys', 'information_schema'):
            return [('word', names[0] + '_' + names[1])]
        return None

    def translate(self, toks):
        out, i, n = [], 0, len(toks)
        while i < n:
            t = toks[i]
            w, nxt = W(t), toks[i + 1] if i + 1 < n else None
            if is_name(t) and nxt == DOT:
                parts, j = multipart(toks, i)
                repl = self.resolve_name(parts) if len(parts) > 1 else None
                if repl is not None:
                    out, i = out + repl, j
                    continue
            if t[0] == 'var':                                      # @@TRANCOUNT is 0: no transaction is ever open
                out += [('num', '0')] if t[1].startswith('@@') else [('var', t[1].lower())]
            elif w == 'WITH' and nxt == LP:                         # table hints, index options
                i = match(toks, i + 1)
            elif (w in ('ON', 'TEXTIMAGE_ON') and is_name(nxt) and ident(nxt).upper() == 'PRIMARY'
                  and not (i + 2 < n and W(toks[i + 2]) == 'KEY')):
                i += 1                                             # ON [PRIMARY]
            elif w == 'CLUSTERED':
                pass
            elif nxt == LP and w == 'IDENT_INCR':
                e = match(toks, i + 1)
                out += self.function(split_commas(toks[i + 2:e]))
                i = e
            else:
                out.append(t)
            i += 1
        return out

    def function(self, args):
        """IDENT_INCR(table)"""
        return [('raw', '( SELECT incr FROM main.__tds_identity WHERE tbl = _tds_objname (')] + self.translate(args[0]) + [('raw', ') )')]

    # ---- statements
    def exec_sql(self, sql):
        for s in split_statements(tokenize(sql)):
            self.exec_stmt(s)

    def arg_value(self, el):
        t = el[0] if len(el) == 1 else None
        if t and t[0] == 'str':
            return strval(t)
        if t and t[0] == 'var' and not t[1].startswith('@@'):
            return self.params.get(t[1][1:].lower())

    def exec_stmt(self, s):
        w, w1 = W(s[0]), W(s[1]) if len(s) > 1 else None
        if w == 'SELECT':
            return self.do_select(s)
        if w == 'INSERT' and w1 == 'BULK':
            return self.do_insert_bulk(s)
        if w in ('INSERT', 'UPDATE', 'DELETE'):
            return self.do_dml(s, {'INSERT': 0xC3, 'UPDATE': 0xC5, 'DELETE': 0xC4}[w])
        return {'CREATE': self.do_create, 'ALTER': self.do_alter, 'SET': self.do_set, 'EXEC': self.do_exec,
                'BACKUP': self.do_backup, 'RESTORE': self.do_restore}[w](s)

    def result_kinds(self, s, tt, ncols):
        """Result column kinds: declared types (read through a temporary view), else hints from the select list."""
        kinds = [None] * ncols
        if any(W(t) == 'FROM' for t in tt):
            sql = render(tt, null_vars=True)
            key = (self.db.lower(), sql, self.conn.execute('PRAGMA schema_version').fetchone()[0])
            if key not in self.type_cache:
                self.conn.execute('DROP VIEW IF EXISTS temp.__tds_v')
                self.conn.execute('CREATE TEMP VIEW __tds_v AS ' + sql)
                self.type_cache[key] = [r[2] for r in self.conn.execute('PRAGMA temp.table_info(__tds_v)')]
                self.conn.execute('DROP VIEW temp.__tds_v')
            if len(self.type_cache[key]) == ncols:
                kinds = [decl_kind(d) for d in self.type_cache[key]]
        spans = select_list(s)[0]
        return [k or self.item_hint(s[a:b]) for k, (a, b) in zip(kinds, spans)] if len(spans) == ncols else kinds

    def item_hint(self, it):
        """Kind of a select-list item without a declared type: CAST target, COUNT(*), @@TRANCOUNT."""
        key = (W(it[0]) or it[0][1].upper()) if it else None
        if key in ('CAST', 'TRY_CAST') and len(it) > 1 and it[1] == LP:
            e, depth = match(it, 1), 0
            for j in range(2, e):
                depth += (it[j] == LP) - (it[j] == RP)
                if depth == 0 and W(it[j]) == 'AS':
                    return decl_kind(render(it[j + 1:e]))
        return HINTS.get(key)

    def do_select(self, s):
        tt = self.translate(s)
        cur = self.run(render(tt))
        names = [d[0] for d in cur.description]
        rows = cur.close() or [] if self.fmtonly else cur.fetchall()
        flags = None
        if len(tt) == 4 and tt[1] == ('op', '*') and W(tt[2]) == 'FROM' and is_name(tt[3]):   # identity flag for bulk copy
            idc = self.identity_col(ident(tt[3]))
            flags = [bool(idc) and n.lower() == idc[0].lower() for n in names]
        cols = [(n if re.fullmatch(r'[\w@#$ .]+', n) else '', k) for n, k in zip(names, self.result_kinds(s, tt, len(names)))]
        self.send_rows(cols, rows, flags)

    def do_dml(self, s, curcmd):
        tt = self.translate(s)
        cur = self.run(render(tt))
        n = cur.rowcount
        if curcmd == 0xC3 and n > 0 and len(tt) > 3 and is_name(tt[2]) and tt[3] != DOT:       # SCOPE_IDENTITY()
            idc = self.identity_col(ident(tt[2]))
            if idc:
                r = self.conn.execute('SELECT %s FROM %s WHERE rowid = last_insert_rowid()' % (qi(idc[0]), qi(ident(tt[2])))).fetchone()
                self.last_identity = r[0] if r else self.last_identity
        self.add_done(0x10, curcmd, max(n, 0))

    # ---- DDL
    def ddl(self, fn):
        self.run('SAVEPOINT tds_ddl')
        try:
            fn()
        except Exception:
            self.conn.execute('ROLLBACK TO tds_ddl')
            self.conn.execute('RELEASE tds_ddl')
            raise
        self.run('RELEASE tds_ddl')
        self.add_done()

    def column_def(self, el, alter=False):
        """T-SQL column definition -> (name, SQLite definition, (seed, increment) or None, table constraints)."""
        name = ident(el[0])
        base = ident(el[1]).lower()
        i, args, rest, spec, extra, notnull = 2, [], [], None, [], False
        if i < len(el) and el[i] == LP:
            e = match(el, i)
            args, i = ['-1' if W(x) == 'MAX' else x[1] for x in el[i + 1:e] if x != COMMA], e + 1
        while i < len(el):
            w, nw = W(el[i]), W(el[i + 1]) if i + 1 < len(el) else None
            if w == 'IDENTITY':
                e = match(el, i + 1) if nw is None and i + 1 < len(el) and el[i + 1] == LP else i
                nums = [int(render(a).replace(' ', '')) for a in split_commas(el[i + 2:e])] if e > i else []
                spec, i = tuple((nums + [1, 1])[:2]) if nums else (1, 1), e + 1
                continue
            if w == 'NOT' and nw == 'NULL':
                notnull, i = True, i + 2
                continue
            j = i + 2 if w == 'CONSTRAINT' else i
            if j < len(el) and W(el[j]) in ('PRIMARY', 'UNIQUE'):
                k = j + (2 if W(el[j]) == 'PRIMARY' else 1)
                if k < len(el) and el[k] == LP:                    # a table constraint written without a comma
                    extra.append(el[i:])
                    break
            rest.append(el[i])
            i += 1
        ws = [W(t) for t in rest]
        sql = qi(name) + ' ' + ('int' if base == 'integer' else base) + ('(%s)' % ','.join(args) if args else '')
        sql += ' COLLATE NOCASE' if base in CHAR_TYPES else ''
        sql += ' NOT NULL' if notnull and not spec and not (alter and 'DEFAULT' not in ws) else ''
        return name, sql + (' ' + render(rest) if rest else ''), spec, extra

    def add_identity(self, table, col, seed, incr):
        """Identity bookkeeping: a row in __tds_identity and a trigger numbering rows inserted without a value."""
        c, T, C, lit = self.conn, qi(table), qi(col), sqlstr(table)
        c.execute('INSERT OR REPLACE INTO __tds_identity VALUES (?, ?, ?, ?, NULL)', (table, col, seed, incr))
        c.execute('DROP TRIGGER IF EXISTS %s' % qi('__tds_ident_' + table))
        c.execute('CREATE TRIGGER {0} AFTER INSERT ON {1} BEGIN UPDATE __tds_identity SET last = CASE WHEN NEW.{2} IS NULL '
                  'THEN COALESCE(last + incr, seed) WHEN last IS NULL OR (incr > 0 AND NEW.{2} > last) OR (incr < 0 AND '
                  'NEW.{2} < last) THEN NEW.{2} ELSE last END WHERE tbl = {3}; UPDATE {1} SET {2} = (SELECT last FROM '
                  '__tds_identity WHERE tbl = {3}) WHERE rowid = NEW.rowid AND NEW.{2} IS NULL; END'
                  .format(qi('__tds_ident_' + table), T, C, lit))

    def do_create(self, s):
        """CREATE TABLE"""
        return self.ddl(lambda: self.create_table(s))

    def create_table(self, s):
        tt = self.translate(s)
        p = tt.index(LP)
        name = ident([t for t in tt[2:p] if is_name(t)][-1])
        cols, cons, ident_col = [], [], None
        for el in split_commas(tt[p + 1:match(tt, p)]):
            if W(el[0]) in ('CONSTRAINT', 'PRIMARY', 'UNIQUE', 'FOREIGN', 'CHECK'):
                cons.append(render(el))
            else:
                cname, sql, spec, extra = self.column_def(el)
                cols.append(sql)
                cons += [render(x) for x in extra]
                ident_col = (cname,) + spec if spec else ident_col
        self.run('CREATE TABLE %s (%s)' % (qi(name), ', '.join(cols + cons)))
        if ident_col:
            self.add_identity(name, *ident_col)

    def do_alter(self, s):
        if len(s) > 1 and W(s[1]) == 'DATABASE':                   # SET SINGLE_USER / MULTI_USER ...: nothing to do
            return self.add_done()
        tt = self.translate(s)                                     # ALTER TABLE t ADD column, ...
        name = ident(tt[2])

        def work():
            for el in split_commas(tt[4:]):
                sql = self.column_def(el, alter=True)[1]
                self.run('ALTER TABLE %s ADD COLUMN %s' % (qi(name), sql))    # one column per ALTER in SQLite
        self.ddl(work)

    # ---- other statements
    def do_set(self, s):
        if len(s) > 2 and W(s[1]) == 'FMTONLY':
            self.fmtonly = W(s[-1]) == 'ON'

    def do_exec(self, s):
        i, n = 1, len(s)
        parts = []
        while i < n and (is_name(s[i]) or s[i] == DOT):
            parts += [ident(s[i])] if is_name(s[i]) else []
            i += 1
        self.call_proc(parts[-1].lower(), [self.arg_value(el) for el in split_commas(s[i:]) if el])

    def call_proc(self, proc, pos):
        def arg(i):
            return pos[i] if i < len(pos) else None
        if proc == 'sp_tables':
            return self.sp_tables(arg(0), arg(3))
        if proc == 'sp_columns':
            return self.sp_columns(arg(0), arg(3))
        if proc == 'sp_pkeys':
            return self.sp_pkeys(arg(0))
        if proc.startswith('sp_tablecollations'):
            return self.sp_tablecollations(arg(0))
        raise SqlError(2812, "Could not find stored procedure '%s'." % proc)

    @staticmethod
    def like(pattern):
        return lambda name: pattern is None or _like((split_name(str(pattern)) or [''])[-1], name) == 1

    def sp_tables(self, pattern, types):
        ok, want = self.like(pattern), str(types or 'TABLE VIEW').upper()
        rows = [(self.db, 'dbo', n, 'TABLE' if t == 'U' else 'VIEW', None) for n, t in
                self.conn.execute('SELECT name, type FROM sys_objects ORDER BY type, name')]
        self.send_rows(SP_TABLES_COLS, [r for r in rows if ok(r[2]) and r[3] in want])

    def sp_columns(self, pattern, colpattern):
        ok, okc, rows = self.like(pattern), self.like(colpattern), []
        for (table,) in self.conn.execute("SELECT name FROM sys_objects ORDER BY name").fetchall():
            if not ok(table):
                continue
            idc = self.identity_col(table)
            for cid, cname, decl, notnull, dflt, pk in self.conn.execute('PRAGMA main.table_info(%s)' % qi(table)).fetchall():
                base, n, sc = parse_type(decl)
                identity = bool(idc) and idc[0].lower() == cname.lower()
                if base in SIZED_TYPES:                             # nvarchar(n): PRECISION n, LENGTH 2n (bytes)
                    chars, wide = n if n is not None else 1, base.startswith('n')
                    prec, length = ((1073741823, 2147483646) if wide else (2147483647,) * 2) if chars < 0 else (chars, chars * (1 + wide))
                    info = (SIZED_TYPES[base], prec, length, None, None)
                elif base == 'decimal':
                    info = (3, n or 18, (n or 18) + 2, sc or 0, 10)
                else:
                    info = SP_COLUMNS_TYPES.get(base, (-9, 0, 0, None, None))
                nullable = 0 if notnull or pk or identity else 1
                if okc(cname):
                    rows.append((self.db, 'dbo', table, cname, info[0], base + ' identity' * identity, info[1], info[2],
                                 info[3], info[4], nullable, None, dflt, info[0],
                                 None, info[2] if base in SIZED_TYPES else None, cid + 1,
                                 'YES' if nullable else 'NO', None))
        self.send_rows(SP_COLUMNS_COLS, rows)

    def sp_pkeys(self, table):
        table = (split_name(str(table or '')) or [''])[-1]
        sql = (self.conn.execute("SELECT sql FROM main.sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE",
                                 (table,)).fetchone() or [''])[0]
        m = re.search(r'CONSTRAINT\s+(\[[^\]]+\]|"[^"]+"|\w+)\s+PRIMARY\s+KEY', sql or '', re.I)
        pk = ident(tokenize(m.group(1))[0]) if m else 'PK_' + table
        rows = sorted((pos, cname) for cid, cname, decl, nn, dflt, pos in self.conn.execute('PRAGMA main.table_info(%s)' % qi(table)) if pos)
        self.send_rows(SP_TABLES_COLS[:3] + [('COLUMN_NAME', NV), ('KEY_SEQ', I2), ('PK_NAME', NV)],
                       [(self.db, 'dbo', table, cname, pos, pk) for pos, cname in rows])

    def sp_tablecollations(self, obj):
        table = (split_name(str(obj or '')) or [''])[-1]
        rows = [(cid + 1, cname) + ((COLLATION, COLLATION_NAME) if parse_type(decl)[0] in CHAR_TYPES
                                    else (None, None)) for cid, cname, decl, *_ in self.conn.execute('PRAGMA main.table_info(%s)' % qi(table))]
        self.send_rows([('colid', I4), ('name', NV), ('tds_collation_100', ('varbinary', 5)), ('collation_name', NV)], rows)

    def disk_arg(self, s):
        for j, t in enumerate(s[:-2]):
            if W(t) == 'DISK' and s[j + 1] == ('op', '='):
                return str(self.arg_value(s[j + 2:j + 3]))

    def do_backup(self, s):
        """BACKUP DATABASE x TO DISK = 'path' [WITH ...]: a consistent copy of x's SQLite file at path."""
        path = db_file(self.canonical(str(self.arg_value(s[2:3]))))[0]
        target = host_path(self.disk_arg(s))
        os.makedirs(os.path.dirname(target), exist_ok=True)
        src, dst = sqlite3.connect(path, timeout=30), sqlite3.connect(target + '.tds-tmp')
        try:
            src.backup(dst)
            # The logical file names: x and x_log as CREATE DATABASE x gives them; a restored database keeps its backup's.
            name = os.path.basename(path)[:-3]
            dst.execute('CREATE TABLE IF NOT EXISTS __tds_files (name)')
            if not dst.execute('SELECT 1 FROM __tds_files').fetchone():
                dst.executemany('INSERT INTO __tds_files VALUES (?)', [(name,), (name + '_log',)])
            dst.commit()
        finally:
            src.close()
            dst.close()
        os.replace(target + '.tds-tmp', target)
        self.add_done()

    def do_restore(self, s):
        """RESTORE DATABASE x FROM DISK = 'path' [WITH ...]: x's SQLite file gets the backup's content."""
        src_path = host_path(self.disk_arg(s))
        path = db_file(self.canonical(str(self.arg_value(s[2:3]))))[0]
        dst = sqlite3.connect(path, timeout=10)
        try:
            dst.execute('BEGIN IMMEDIATE')                         # the backup API would wait for ever on a lock
            dst.execute('ROLLBACK')
            src = sqlite3.connect('file:%s?mode=ro' % src_path, uri=True)
            try:
                files = [r[0].lower() for r in src.execute('SELECT name FROM __tds_files')]
                for j, t in enumerate(s[:-2]):                     # MOVE 'logical' TO 'path': a logical name of the backup
                    logical = str(self.arg_value(s[j + 1:j + 2]))
                    if W(t) == 'MOVE' and W(s[j + 2]) == 'TO' and logical.lower() not in files:
                        raise SqlError(3234, "Logical file '%s' is not part of database '%s'. Use RESTORE FILELISTONLY "
                                             "to list the logical file names." % (logical, os.path.basename(path)[:-3]))
                src.backup(dst)                                    # other open connections see the new content
            finally:
                src.close()
        finally:
            dst.close()
        self.type_cache.clear()
        self.add_done()

    # ---- bulk copy: "insert bulk t (...)" then a bulk-load message with COLMETADATA and ROWs
    def do_insert_bulk(self, s):
        i, parts = 2, []
        while i < len(s) and (is_name(s[i]) or s[i] == DOT):
            parts += [ident(s[i])] if is_name(s[i]) else []
            i += 1
        self.bulk = (parts[-1], [ident(el[0]) for el in split_commas(s[i + 1:match(s, i)])] if i < len(s) and s[i] == LP else [])
        self.add_done()

    def on_bulk(self, b):
        self.begin(False)
        try:
            (table, cols), self.bulk = self.bulk, None
            count, p, tis, names, rows = struct.unpack_from('<H', b, 1)[0], 3, [], [], []
            for _ in range(count):
                ti, p = read_typeinfo(b, p + 6)                    # after user type and flags
                names.append(b[p + 1:p + 1 + 2 * b[p]].decode('utf-16le'))
                p += 1 + 2 * b[p]
                tis.append(ti)
            while p < len(b) and b[p] == 0xD1:
                p, row = p + 1, []
                for ti in tis:
                    v, p = read_value(ti, b, p)
                    row.append(v)
                rows.append(row)
            cols = cols if len(cols) == count else names
            sql = 'INSERT INTO %s (%s) VALUES (%s)' % (qi(table), ', '.join(qi(c) for c in cols), ', '.join('?' * count))
            try:
                self.conn.execute('BEGIN IMMEDIATE')
                self.conn.executemany(sql, rows)
                self.conn.execute('COMMIT')
            except sqlite3.Error as e:
                if self.conn.in_transaction:
                    self.conn.execute('ROLLBACK')
                raise map_error(e)
            self.add_done(0x10, 0xC3, len(rows))
        except SqlError as e:
            self.error(e)
        self.finish()

    # ---- TDS requests
    def on_prelogin(self, b):
        opts = [(0, bytes([11, 0, 0x08, 0x34, 0, 0])), (1, b'\x02'), (2, b'\x00'), (4, b'\x00')]  # version, no TLS
        head, data = bytearray(), bytearray()
        for tok, val in opts:
            head += struct.pack('>BHH', tok, 5 * len(opts) + 1 + len(data), len(val))
            data += val
        self.send(bytes(head) + b'\xff' + bytes(data))

    def on_login(self, b):
        def field(off):
            o, n = struct.unpack_from('<HH', b, off)
            return b[o:o + 2 * n].decode('utf-16le', 'replace')
        psize, dbname = struct.unpack_from('<I', b, 8)[0], field(68) or 'master'
        self.begin(False)
        self.db = self.canonical(dbname)
        self.conn_for(self.db)
        ack = b'\x01\x74\x00\x00\x04' + b_varchar('Microsoft SQL Server') + bytes([11, 0, 0x08, 0x34])
        size = psize if 512 <= psize <= 32767 else 4096
        self.out += (envchange(1, self.db, 'master') + envchange(7, COLLATION, b'') + envchange(2, 'us_english', '') +
                     b'\xAD' + struct.pack('<H', len(ack)) + ack + envchange(4, str(size), '4096'))
        self.finish()
        self.packet_size = size

    def on_attention(self, b):
        self.begin(False)
        self.out += struct.pack('<BHHQ', 0xFD, 0x20, 0, 0)
        self.send(bytes(self.out))

    @staticmethod
    def skip_headers(b):
        total = struct.unpack_from('<I', b, 0)[0] if len(b) >= 4 else 0
        return total if 4 <= total <= len(b) else 0

    def on_batch(self, b):
        sql = b[self.skip_headers(b):].decode('utf-16le', 'replace')
        self.begin(False)
        try:
            self.exec_sql(sql)
        except SqlError as e:
            self.error(e)
        self.finish()

    def on_rpc(self, b):
        """sp_executesql (proc id 10): statement, parameter declarations, then the parameters."""
        p = self.skip_headers(b)
        self.begin(True)
        while p < len(b):
            p += 6                                                 # 0xFFFF, proc id, option flags
            params = []
            while p < len(b) and b[p] not in (0x80, 0xFF, 0xFE):  # name, status, TYPE_INFO, value
                name = b[p + 1:p + 1 + 2 * b[p]].decode('utf-16le').lstrip('@')
                ti, p = read_typeinfo(b, p + 2 + 2 * b[p])
                val, p = read_value(ti, b, p)
                params.append((name.lower(), val))
            more = p < len(b)
            self.one_rpc(params, more)
            p += more
        self.send(bytes(self.out))

    def one_rpc(self, values, more):
        status = 0
        try:
            self.params = {n: v for n, v in values[2:] if n}
            self.exec_sql(values[0][1] if values else '')
        except SqlError as e:
            self.error(e)
            status = 0x02
        self.out += b'\x79' + struct.pack('<i', int(status != 0))  # RETURNSTATUS
        self.out += struct.pack('<BHHQ', 0xFE, status | more, 0, 0)   # DONEPROC
        self.last_done = None


# ---------------------------------------------------------------- server -------------------------------------------
class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        self.request.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        Session(self.request).serve()


class Server(socketserver.ThreadingTCPServer):
    daemon_threads, allow_reuse_address, request_queue_size = True, True, 64


def main():
    global DATA_DIR
    ap = argparse.ArgumentParser(description='Stand-in for SQL Server: TDS on 127.0.0.1, SQL handed to SQLite.')
    ap.add_argument('data_dir', help='folder holding one <database>.db SQLite file per database')
    ap.add_argument('--port', type=int, default=1433)
    a = ap.parse_args()
    DATA_DIR = os.path.abspath(a.data_dir)
    os.makedirs(DATA_DIR, exist_ok=True)
    Server(('127.0.0.1', a.port), Handler).serve_forever()


if __name__ == '__main__':
    main()
