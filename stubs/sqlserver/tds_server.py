# Stand-in for SQL Server: TDS on 127.0.0.1:1433, SQL handed to SQLite, one <name>.db file per database in DATA_DIR.
"""Usage: python3 stubs/sqlserver/tds_server.py DATA_DIR [--port N] [--verbose]

Speaks the part of TDS 7.4 that Mono's managed System.Data.SqlClient uses: prelogin (no TLS), LOGIN7 with any user
and password, SQL batches, RPC (sp_executesql, sp_prepexec, named procedures), transaction-manager requests,
attention, the reset-connection bit and bulk load (SqlBulkCopy).  T-SQL is translated for SQLite: database `x` is
DATA_DIR/x.db (name case-insensitive, created on demand), `master` is master.db.  Identity columns live in the table
__tds_identity plus an AFTER INSERT trigger per table.  Answered here: sp_tables, sp_columns, sp_pkeys,
sp_tablecollations_100, INFORMATION_SCHEMA.TABLES, sys.tables / sys.objects / sys.databases, sysobjects,
master.dbo.sysdatabases (file names DATA_DIR/<name>.mdf), BACKUP / RESTORE DATABASE (a copy of the SQLite file; in
Windows paths the drive letter goes, backslashes are folder separators, names match case-insensitively).
Standard library only, one thread per connection, prints nothing unless --verbose, runs until killed.
"""
import argparse, datetime, decimal, itertools, os, re, socket, socketserver, sqlite3, struct, sys, threading, uuid

DATA_DIR, VERBOSE = '.', False
COLLATION, COLLATION_NAME = b'\x09\x04\xd0\x00\x34', 'SQL_Latin1_General_CP1_CI_AS'
TRAN_IDS, SPIDS = itertools.count(1), itertools.count(51)
USER_TABLES = "name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE '!_!_tds%' ESCAPE '!'"


def log(*a):
    if VERBOSE:
        print('tds:', *a, file=sys.stderr, flush=True)


class SqlError(Exception):
    def __init__(self, number, message, severity=16):
        Exception.__init__(self, message)
        self.number, self.message, self.severity = number, message, severity


class ReturnSignal(Exception):
    pass


ERROR_MAP = [  # SQLite message -> SQL Server error number and text
    (r'no such table: (?:\w+\.)?(.+)', 208, "Invalid object name '{0}'."),
    (r'no such column: (.+)', 207, "Invalid column name '{0}'."),
    (r'has no column named (.+)', 207, "Invalid column name '{0}'."),
    (r'(?:UNIQUE|PRIMARY KEY) constraint failed: (\w+)\.', 2627,
     "Violation of PRIMARY KEY constraint 'PK_{0}'. Cannot insert duplicate key in object 'dbo.{0}'."),
    (r'(?:table|view|trigger) [\["]?([^"\] ]+)[\]"]? already exists', 2714, "There is already an object named '{0}' in the database."),
    (r'index (\S+) already exists', 1913, "The operation failed because an index or statistics with name '{0}' already exists."),
    (r'NOT NULL constraint failed: (\w+)\.(\w+)', 515,
     "Cannot insert the value NULL into column '{1}', table 'dbo.{0}'; column does not allow nulls. INSERT fails."),
    (r'duplicate column name: (.+)', 2705, "Column names in each table must be unique. Column name '{0}' is specified more than once."),
    (r'near "(.*?)": syntax error', 102, "Incorrect syntax near '{0}'."),
    (r'incomplete input|syntax error', 102, 'Incorrect syntax near the end of the statement.'),
    (r'binding parameter :?@?(\w+)', 137, 'Must declare the scalar variable "@{0}".'),
    (r'database is locked|database table is locked', 1222, 'Lock request time out period exceeded.'),
    (r'no such function: (\w+)', 195, "'{0}' is not a recognized built-in function name."),
    (r'(?:CHECK|FOREIGN KEY) constraint failed', 547, 'The statement conflicted with a constraint.'),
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
        elif k == 'num' and s[:2].lower() == '0x':
            s = "X'" + '0' * (len(s) % 2) + s[2:] + "'"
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
    raise SqlError(102, "Incorrect syntax near '('.")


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


STARTS = {'SELECT', 'INSERT', 'UPDATE', 'DELETE', 'CREATE', 'ALTER', 'DROP', 'SET', 'EXEC', 'EXECUTE', 'DECLARE', 'USE',
          'BACKUP', 'RESTORE', 'PRINT', 'BEGIN', 'COMMIT', 'ROLLBACK', 'IF', 'ELSE', 'END', 'TRUNCATE', 'DBCC', 'GO',
          'RETURN', 'WHILE', 'MERGE'}


def continues(cur, w):
    """Whether keyword w, met outside parentheses, still belongs to the statement in cur (T-SQL needs no ';')."""
    first, prev, ws = W(cur[0]), cur[-1], [W(t) for t in cur]
    pw = W(prev)
    if w in ('END', 'ELSE'):
        return ws.count('CASE') > ws.count('END')
    if w == 'SELECT':
        return (pw in ('UNION', 'ALL', 'EXCEPT', 'INTERSECT', 'AS') or (first == 'WITH' and prev == RP)
                or (first == 'INSERT' and 'VALUES' not in ws and 'SELECT' not in ws))
    if w == 'SET':
        return (first == 'UPDATE' and 'SET' not in ws) or first == 'ALTER'
    if w in ('INSERT', 'UPDATE', 'DELETE'):
        return pw in ('ON', 'FOR', 'AFTER', 'OF') or prev == COMMA or (first == 'WITH' and prev == RP)
    if w in ('EXEC', 'EXECUTE'):
        return first == 'INSERT' and 'VALUES' not in ws
    if w in ('DROP', 'ALTER'):
        return first == 'ALTER' and W(cur[1]) == 'TABLE' if len(cur) > 1 else False
    return (w == 'ROLLBACK' and pw == 'WITH') or (w == 'IF' and first in ('DROP', 'CREATE'))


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
    if i < n and W(toks[i]) in ('DISTINCT', 'ALL'):
        i += 1
    if i < n and W(toks[i]) == 'TOP':
        i = match(toks, i + 1) + 1 if i + 1 < n and toks[i + 1] == LP else i + 2
        while i < n and W(toks[i]) in ('PERCENT', 'WITH', 'TIES'):
            i += 1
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
CHAR_TYPES = {'char', 'varchar', 'nchar', 'nvarchar', 'text', 'ntext', 'sysname', 'xml', 'uniqueidentifier'}
DATE_TYPES = {'datetime', 'smalldatetime', 'date', 'datetime2', 'datetimeoffset'}
FIXED_KINDS = {'int': ('int', 4), 'integer': ('int', 4), 'bigint': ('int', 8), 'smallint': ('int', 2),
               'tinyint': ('int', 1), 'bit': ('bit',), 'float': ('float', 8), 'double': ('float', 8),
               'real': ('float', 4), 'money': ('money',), 'smallmoney': ('money',), 'uniqueidentifier': ('guid',),
               'image': ('varbinary', -1), 'timestamp': ('varbinary', 8), 'rowversion': ('varbinary', 8),
               'text': ('nvarchar', -1), 'ntext': ('nvarchar', -1), 'xml': ('nvarchar', -1), 'sysname': ('nvarchar', 128)}
KNOWN_TYPES = CHAR_TYPES | DATE_TYPES | set(FIXED_KINDS) | {'decimal', 'numeric', 'binary', 'varbinary', 'time', 'sql_variant'}
INT_RANGE = {1: (0, 255), 2: (-2 ** 15, 2 ** 15 - 1), 4: (-2 ** 31, 2 ** 31 - 1), 8: (-2 ** 63, 2 ** 63 - 1)}
DT_RE = re.compile(r'\s*(\d{4})-?(\d{1,2})-?(\d{1,2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d{1,7}))?)?)?\s*'
                   r'(?:Z|[+-]\d\d:?\d\d)?\s*$')


def parse_type(decl):
    """'nvarchar(50)' -> ('nvarchar', 50, None); (max) and (-1) give -1."""
    m = re.match(r'\s*\[?(\w+)\]?\s*(?:\(\s*(-?\d+|max)\s*(?:,\s*(\d+))?\s*\))?', decl or '', re.I)
    if not m:
        return '', None, None
    n = m.group(2)
    return (m.group(1).lower(), None if not n else -1 if n.lower() == 'max' else int(n),
            int(m.group(3)) if m.group(3) else None)


def decl_kind(decl):
    """Wire kind of a declared type: ('int', 4), ('bit',), ('float', 8), ('datetime',), ('decimal', p, s), ('money',),
    ('guid',), ('nvarchar', chars or -1 for max), ('varbinary', bytes or -1), or None when unknown."""
    t, n, s = parse_type(decl)
    if t in FIXED_KINDS:
        return FIXED_KINDS[t]
    if t in DATE_TYPES:
        return ('datetime',)
    if t in ('decimal', 'numeric'):
        return ('decimal', min(n or 18, 38), s or 0)
    if t in ('varbinary', 'binary', 'blob'):
        return ('varbinary', n if n and 0 < n <= 8000 else -1)
    if t in ('nvarchar', 'nchar', 'varchar', 'char', 'clob', 'time'):
        return ('nvarchar', n if n and 0 < n <= 4000 else -1)
    return None


def fmt_dt(d):
    return d.strftime('%Y-%m-%d %H:%M:%S.%f')[:-3]


def parse_dt(v):
    m = DT_RE.match(str(v))
    if not m:
        raise ValueError('not a date')
    y, mo, d, h, mi, s, f = m.groups()
    return datetime.datetime(int(y), int(mo), int(d), int(h or 0), int(mi or 0), int(s or 0), int((f or '0').ljust(6, '0')[:6]))


def coerce(kind, v):
    """A stored SQLite value as the Python value of a wire kind; raises when it does not fit."""
    k = kind[0]
    if isinstance(v, bytes) and k not in ('varbinary', 'guid'):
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
    if k == 'bit':
        return {'1': 1, 'true': 1, '0': 0, 'false': 0}[v.strip().lower()] if isinstance(v, str) else int(bool(v))
    if k == 'float':
        return float(v)
    if k == 'datetime':
        if not isinstance(v, str):
            raise ValueError
        return parse_dt(v)
    if k in ('decimal', 'money'):
        d = decimal.Decimal(str(v).strip())
        if not d.is_finite() or abs(d) >= 10 ** 33:
            raise ValueError
        return d
    if k == 'guid':
        return uuid.UUID(bytes_le=v) if isinstance(v, bytes) else uuid.UUID(str(v))
    if k == 'nvarchar':
        return repr(v)[:-2] if isinstance(v, float) and v.is_integer() and abs(v) < 1e15 else str(v)
    if not isinstance(v, bytes):
        raise ValueError
    return v


def infer_kind(vals):
    vals = [v for v in vals if v is not None]
    if all(isinstance(v, int) for v in vals):
        return ('int', 4) if all(-2 ** 31 <= v < 2 ** 31 for v in vals) else ('int', 8)
    if all(isinstance(v, (int, float)) for v in vals):
        return ('float', 8)
    return ('varbinary', -1) if all(isinstance(v, bytes) for v in vals) else ('nvarchar', -1)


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
    if k in ('bit', 'datetime', 'money', 'guid'):
        return {'bit': b'\x68\x01', 'datetime': b'\x6F\x08', 'money': b'\x6E\x08', 'guid': b'\x24\x10'}[k]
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
    if k == 'bit':
        return bytes([1, v])
    if k == 'float':
        return struct.pack('<Bd', 8, v) if kind[1] == 8 else struct.pack('<Bf', 4, v)
    if k == 'datetime':                                            # days since 1900-01-01, 1/300 s since midnight
        days = (v.date() - datetime.date(1900, 1, 1)).days
        ticks = round((v.hour * 3600 + v.minute * 60 + v.second + v.microsecond / 1e6) * 300)
        return struct.pack('<BiI', 8, days + ticks // 25920000, ticks % 25920000)
    if k == 'decimal':
        n = int((v * (decimal.Decimal(10) ** kind[2])).to_integral_value(decimal.ROUND_HALF_UP))
        return bytes([17, 1 if n >= 0 else 0]) + abs(n).to_bytes(16, 'little')
    if k == 'money':
        n = int((v * 10000).to_integral_value(decimal.ROUND_HALF_UP))
        return struct.pack('<BiI', 8, n >> 32, n & 0xFFFFFFFF)
    return b'\x10' + v.bytes_le                                   # guid


def b_varchar(s):
    d = (s or '').encode('utf-16le')
    return bytes([len(d) // 2]) + d


def envchange(typ, new, old):
    body = bytes([typ, len(new)]) + new + bytes([len(old)]) + old if typ in (7, 8, 9, 10) else \
        bytes([typ]) + b_varchar(new) + b_varchar(old)
    return b'\xE3' + struct.pack('<H', len(body)) + body


def error_token(num, msg, severity):
    d = msg.encode('utf-16le')
    body = struct.pack('<iBBH', num, 1, severity, len(d) // 2) + d + b_varchar('localhost') + b_varchar('') + struct.pack('<i', 1)
    return b'\xAA' + struct.pack('<H', len(body)) + body


# ---------------------------------------------------------------- incoming values (RPC parameters, bulk rows) -------
FIXED = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4, 0x7F: 8, 0x1F: 0}
BYTELEN = {0x26, 0x68, 0x6D, 0x6F, 0x6E, 0x24, 0x6A, 0x6C, 0x28, 0x29, 0x2A, 0x2B}
USHORTLEN = {0xA5, 0xAD, 0xA7, 0xAF, 0xE7, 0xEF}


def read_typeinfo(b, p):
    """TYPE_INFO at b[p] -> ((type, size, precision, scale), next position)."""
    t, size, prec, scale = b[p], 0, 0, 0
    p += 1
    if t in FIXED:
        size = FIXED[t]
    elif t in (0x6A, 0x6C):
        size, prec, scale = b[p:p + 3]
        p += 3
    elif t in (0x29, 0x2A, 0x2B):
        scale, p = b[p], p + 1
    elif t in BYTELEN - {0x28}:
        size, p = b[p], p + 1
    elif t in USHORTLEN:
        size = struct.unpack_from('<H', b, p)[0]
        p += 2 + (5 if t in (0xA7, 0xAF, 0xE7, 0xEF) else 0)       # collation of character types
    elif t in (0x22, 0x23, 0x63):
        size = struct.unpack_from('<I', b, p)[0]
        p += 4 + (5 if t != 0x22 else 0)
    elif t != 0x28:
        raise SqlError(8009, 'The stand-in does not handle TDS type 0x%02X.' % t)
    return (t, size, prec, scale), p


def read_value(ti, b, p, bulk=False):
    t, size, prec, scale = ti
    if t in FIXED:
        raw, p = b[p:p + size], p + size
        if t == 0x1F:
            return None, p
    elif t in BYTELEN:
        n = b[p]
        if n == 0:
            return None, p + 1
        raw, p = b[p + 1:p + 1 + n], p + 1 + n
    elif t in USHORTLEN and size == 0xFFFF:        # PLP: total length, then chunks up to a 0 chunk
        total, p, raw = struct.unpack_from('<Q', b, p)[0], p + 8, bytearray()
        if total == 0xFFFFFFFFFFFFFFFF:
            return None, p
        while True:
            n, p = struct.unpack_from('<I', b, p)[0], p + 4
            if n == 0:
                break
            raw, p = raw + b[p:p + n], p + n
    elif t in USHORTLEN:
        n, p = struct.unpack_from('<H', b, p)[0], p + 2
        if n == 0xFFFF:
            return None, p
        raw, p = b[p:p + n], p + n
    else:                                                         # text / ntext / image
        if bulk:
            if b[p] == 0:
                return None, p + 1
            p += 1 + b[p] + 8                                     # text pointer and timestamp
        n, p = struct.unpack_from('<I', b, p)[0], p + 4
        if n == 0xFFFFFFFF:
            return None, p
        raw, p = b[p:p + n], p + n
    return convert_in(t, scale, bytes(raw)), p


def convert_in(t, scale, raw):
    """A parameter or bulk value as stored in SQLite: numbers, text (dates as 'YYYY-MM-DD hh:mm:ss.fff', GUIDs
    upper-case) or bytes."""
    n = len(raw)
    if t in (0x32, 0x68):
        return 1 if raw[0] else 0
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26):
        return int.from_bytes(raw, 'little', signed=n != 1)
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if n == 4 else '<d', raw)[0]
    if t in (0x3A, 0x3D, 0x6F):
        days, frac = struct.unpack('<HH' if n == 4 else '<iI', raw)
        return fmt_dt(datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, minutes=frac if n == 4 else 0,
                                                                          milliseconds=0 if n == 4 else round(frac * 10 / 3)))
    if t in (0x3C, 0x7A, 0x6E):
        v = struct.unpack('<i', raw)[0] if n == 4 else (struct.unpack('<i', raw[:4])[0] << 32) | struct.unpack('<I', raw[4:])[0]
        return v // 10000 if v % 10000 == 0 else v / 10000
    if t == 0x24:
        return str(uuid.UUID(bytes_le=raw)).upper()
    if t in (0x6A, 0x6C):
        v = int.from_bytes(raw[1:], 'little') * (1 if raw[0] else -1)
        return v if scale == 0 else float(decimal.Decimal(v).scaleb(-scale))
    if t in (0x28, 0x29, 0x2A, 0x2B):                               # date, time, datetime2, datetimeoffset
        tl = 0 if t == 0x28 else 3 if scale <= 2 else 4 if scale <= 4 else 5
        secs = int.from_bytes(raw[:tl], 'little') / 10 ** scale if tl else 0
        if t == 0x29:
            return str(datetime.timedelta(seconds=secs))
        d = datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[tl:tl + 3], 'little'), seconds=secs)
        return d.strftime('%Y-%m-%d') if t == 0x28 else fmt_dt(d)
    if t in (0xA7, 0xAF, 0x23):
        return raw.decode('cp1252', 'replace')
    return raw.decode('utf-16le', 'replace') if t in (0xE7, 0xEF, 0x63) else raw


def kind_of_typeinfo(ti):
    t, size, prec, scale = ti
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26):
        return ('int', {0x30: 1, 0x34: 2, 0x38: 4, 0x7F: 8}.get(t, size or 4))
    if t in (0x3B, 0x3E, 0x6D):
        return ('float', 4 if t == 0x3B or size == 4 else 8)
    simple = {0x32: ('bit',), 0x68: ('bit',), 0x6A: ('decimal', prec, scale), 0x6C: ('decimal', prec, scale),
              0x3C: ('money',), 0x7A: ('money',), 0x6E: ('money',), 0x24: ('guid',)}
    if t in simple:
        return simple[t]
    if t in (0x3A, 0x3D, 0x6F, 0x28, 0x2A, 0x2B):
        return ('datetime',)
    if t in (0xA5, 0xAD, 0x22):
        return ('varbinary', -1 if size == 0xFFFF or t == 0x22 else size)
    return ('nvarchar', -1 if size == 0xFFFF or t in (0x23, 0x63) else max(size if t in (0xA7, 0xAF) else size // 2, 1))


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
    if os.path.exists(path):
        return path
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
    """T-SQL LIKE: % _ [abc] [^a-z], case-insensitive."""
    if pattern is None or value is None:
        return None
    rx = LIKE_CACHE.get((pattern, escape))
    if rx is None:
        out, i = [], 0
        while i < len(pattern):
            ch, j = pattern[i], pattern.find(']', i + 2) if pattern[i] == '[' else -1
            if escape and ch == escape and i + 1 < len(pattern):
                out.append(re.escape(pattern[i + 1]))
                i += 1
            elif ch in '%_':
                out.append('.*' if ch == '%' else '.')
            elif j > i:
                body = pattern[i + 1:j]
                out.append('[' + ('^' + body[1:] if body[0] == '^' else body).replace('\\', '\\\\') + ']')
                i = j
            else:
                out.append(re.escape(ch))
            i += 1
        rx = LIKE_CACHE[(pattern, escape)] = re.compile(''.join(out) + r'\Z', re.S | re.I)
    return int(bool(rx.match(str(value))))


def register_functions(c, session, dbname):
    c.create_collation('NOCASE', _nocase)
    now = lambda: fmt_dt(datetime.datetime.now())
    nn = lambda f: lambda *a: None if None in a else f(*a)              # NULL in, NULL out
    for name, n, fn in [
            ('getdate', 0, now), ('sysdatetime', 0, now), ('getutcdate', 0, lambda: fmt_dt(datetime.datetime.utcnow())),
            ('newid', 0, lambda: str(uuid.uuid4()).upper()), ('scope_identity', 0, lambda: session.last_identity),
            ('db_name', -1, lambda *a: dbname), ('user_name', -1, lambda *a: 'dbo'), ('suser_sname', -1, lambda *a: 'sa'),
            ('len', 1, nn(lambda s: len(str(s).rstrip(' ')))),
            ('datalength', 1, nn(lambda s: len(s) if isinstance(s, bytes) else len(str(s).encode('utf-16le')))),
            ('charindex', 2, nn(lambda x, s: str(s).lower().find(str(x).lower()) + 1)),
            ('charindex', 3, nn(lambda x, s, i: str(s).lower().find(str(x).lower(), max(int(i), 1) - 1) + 1)),
            ('_tds_left', 2, nn(lambda s, n: str(s)[:max(int(n), 0)])),
            ('_tds_right', 2, nn(lambda s, n: str(s)[len(str(s)) - max(int(n), 0):])),
            ('concat', -1, lambda *a: ''.join('' if x is None else str(x) for x in a)),
            ('replicate', 2, nn(lambda s, n: str(s) * int(n))), ('space', 1, nn(lambda n: ' ' * int(n))),
            ('ceiling', 1, nn(lambda x: -int(-float(x) // 1))), ('floor', 1, nn(lambda x: int(float(x) // 1))),
            ('year', 1, nn(lambda d: parse_dt(d).year)), ('month', 1, nn(lambda d: parse_dt(d).month)),
            ('day', 1, nn(lambda d: parse_dt(d).day)), ('like', 2, _like), ('like', 3, _like),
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
    "CREATE TEMP VIEW sys_views AS SELECT * FROM sys_objects WHERE type = 'V'",
    "CREATE TEMP VIEW sysobjects AS SELECT name, object_id AS id, type AS xtype, type, 1 AS uid FROM sys_objects",
    "CREATE TEMP VIEW information_schema_tables AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, "
    "name AS TABLE_NAME, CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sys_objects",
    "CREATE TEMP TABLE sysdatabases(name nvarchar(128) COLLATE NOCASE, dbid smallint, mode smallint, status int, "
    "crdate datetime, filename nvarchar(260), cmptlevel tinyint)",
    "CREATE TEMP VIEW sys_databases AS SELECT name, dbid AS database_id, crdate AS create_date, cmptlevel AS "
    "compatibility_level, 'ONLINE' AS state_desc, 0 AS state FROM sysdatabases",
]

SP_COLUMNS_TYPES = {  # base type: (DATA_TYPE, PRECISION, LENGTH, SCALE, RADIX) as sp_columns reports them
    'int': (4, 10, 4, 0, 10), 'bigint': (-5, 19, 8, 0, 10), 'smallint': (5, 5, 2, 0, 10), 'tinyint': (-6, 3, 1, 0, 10),
    'bit': (-7, 1, 1, 0, None), 'float': (6, 15, 8, None, 10), 'real': (7, 7, 4, None, 10),
    'datetime': (11, 23, 16, 3, None), 'smalldatetime': (11, 16, 16, 0, None), 'date': (-9, 10, 20, None, None),
    'datetime2': (-9, 27, 54, 7, None), 'time': (-9, 16, 32, 7, None), 'money': (3, 19, 21, 4, 10),
    'smallmoney': (3, 10, 12, 4, 10), 'uniqueidentifier': (-11, 36, 16, None, None),
    'text': (-1, 2147483647, 2147483647, None, None), 'ntext': (-10, 1073741823, 2147483646, None, None),
    'image': (-4, 2147483647, 2147483647, None, None), 'sysname': (-9, 128, 256, None, None)}
SIZED_TYPES = {'char': 1, 'varchar': 12, 'nchar': -8, 'nvarchar': -9, 'binary': -2, 'varbinary': -3}
NV, I2, I4 = ('nvarchar', 128), ('int', 2), ('int', 4)
SP_TABLES_COLS = [('TABLE_QUALIFIER', NV), ('TABLE_OWNER', NV), ('TABLE_NAME', NV), ('TABLE_TYPE', NV), ('REMARKS', NV)]
SP_COLUMNS_COLS = [('TABLE_QUALIFIER', NV), ('TABLE_OWNER', NV), ('TABLE_NAME', NV), ('COLUMN_NAME', NV),
                   ('DATA_TYPE', I2), ('TYPE_NAME', NV), ('PRECISION', I4), ('LENGTH', I4), ('SCALE', I2), ('RADIX', I2),
                   ('NULLABLE', I2), ('REMARKS', NV), ('COLUMN_DEF', ('nvarchar', 4000)), ('SQL_DATA_TYPE', I2),
                   ('SQL_DATETIME_SUB', I2), ('CHAR_OCTET_LENGTH', I4), ('ORDINAL_POSITION', I4), ('IS_NULLABLE', NV),
                   ('SS_DATA_TYPE', ('int', 1))]
RENAMED = {'LEFT': '_tds_left', 'RIGHT': '_tds_right', 'COUNT_BIG': 'COUNT', 'ISNULL': 'IFNULL'}
SPECIAL_FUNCS = set(RENAMED) | {'CONVERT', 'TRY_CONVERT', 'IDENT_INCR', 'IDENT_SEED', 'IDENT_CURRENT', 'OBJECT_ID'}
ATAT = {'@@ROWCOUNT': 'rowcount', '@@TRANCOUNT': 'trancount', '@@SPID': 'spid'}
HINTS = {'COUNT': ('int', 4), 'LEN': ('int', 4), 'CHARINDEX': ('int', 4), 'YEAR': ('int', 4),
         'MONTH': ('int', 4), 'DAY': ('int', 4), 'DATALENGTH': ('int', 4), 'OBJECT_ID': ('int', 4),
         'COUNT_BIG': ('int', 8), 'GETDATE': ('datetime',), 'GETUTCDATE': ('datetime',), 'SYSDATETIME': ('datetime',),
         'NEWID': ('guid',), 'SCOPE_IDENTITY': ('decimal', 38, 0),
         'IDENT_CURRENT': ('decimal', 38, 0), 'IDENT_INCR': ('decimal', 38, 0), 'IDENT_SEED': ('decimal', 38, 0),
         '@@IDENTITY': ('decimal', 38, 0), '@@TRANCOUNT': ('int', 4), '@@ROWCOUNT': ('int', 4), '@@SPID': ('int', 4)}


# ---------------------------------------------------------------- one client connection ----------------------------
class Session:
    def __init__(self, sock):
        self.sock, self.packet_size, self.spid = sock, 4096, next(SPIDS)
        self.db = self.login_db = 'master'
        self.conns, self.type_cache, self.prepared = {}, {}, {}
        self.trancount, self.tran_db, self.tran_id = 0, None, 0
        self.nocount = self.fmtonly = False
        self.params, self.pkinds = {}, {}                             # variables and parameters, lower-case names
        self.last_identity, self.rowcount, self.bulk = None, 0, None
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
                    0x0E: self.on_tm, 0x07: self.on_bulk, 0x06: self.on_attention}
        try:
            while True:
                typ, status, data = self.read_message()
                if status & 0x18 and typ in (0x01, 0x03, 0x0E):      # reset connection (pool reuse)
                    self.reset(keep_tran=bool(status & 0x10))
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
            self.reset(False)
            for c in self.conns.values():
                c.close()

    def reset(self, keep_tran):
        if self.trancount and not keep_tran:
            try:
                self.conn_for(self.tran_db).execute('ROLLBACK')
            except sqlite3.Error:
                pass
            self.trancount = 0
        self.db, self.nocount, self.fmtonly, self.params, self.pkinds, self.bulk = self.login_db, False, False, {}, {}, None

    # ---- replies
    def begin(self, proc):
        self.out, self.last_done, self.in_proc = bytearray(), None, proc

    def add_done(self, status=0, curcmd=0, count=0):
        self.last_done = len(self.out)
        self.out += struct.pack('<BHHQ', 0xFF if self.in_proc else 0xFD, status | 0x01, curcmd, count)

    def error(self, e):
        log('error', e.number, e.message)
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
        for i, ((name, _), kind) in enumerate(zip(cols, kinds)):
            self.out += struct.pack('<IH', 0, 0x01 | (0x10 if flags and flags[i] else 0)) + typeinfo(kind) + b_varchar(name[:128])
        for r in rows:
            self.out += b'\xD1' + b''.join(encode_value(k, v) for k, v in zip(kinds, r))
        self.rowcount = len(rows)
        self.add_done(0x10, 0xC1, len(rows))

    # ---- databases
    def canonical(self, name):
        name = (name or '').strip()
        if not name or re.search(r'[\\/:*?"<>|\x00]', name) or not name.strip('.'):
            raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % name)
        return db_file(name)[1]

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

    def run(self, sql, args=None, conn=None):
        log('sql', sql)
        try:
            return (conn or self.conn).execute(sql, self.params if args is None else args)
        except sqlite3.Error as e:
            raise map_error(e)

    def identity_col(self, table):
        return self.conn.execute('SELECT col, seed, incr FROM __tds_identity WHERE tbl = ?', (table,)).fetchone()

    # ---- T-SQL -> SQLite
    def resolve_name(self, parts):
        """dbo.t -> t, sys.x -> sys_x, INFORMATION_SCHEMA.x -> information_schema_x, master.dbo.sysdatabases, db..t."""
        names = [ident(p).lower() if p else '' for p in parts]
        if names[-1] == 'sysdatabases' or names[-2:] == ['sys', 'databases']:
            self.refresh_sysdatabases()
            return [('word', 'sysdatabases' if names[-1] == 'sysdatabases' else 'sys_databases')]
        if len(parts) == 2 and names[0] == 'dbo':
            return [parts[1]]
        if len(parts) == 2 and names[0] in ('sys', 'information_schema'):
            return [('word', names[0] + '_' + names[1])]
        if len(parts) == 3 and names[0] in ('', 'dbo', self.db.lower(), 'tempdb'):   # db..t, db.dbo.t, dbo.t.c
            return (self.resolve_name(parts[1:]) or [parts[1], DOT, parts[2]]) if parts[1] else [parts[2]]
        return None

    def atat(self, s):
        u = s.upper()
        if u == '@@IDENTITY':
            return [('word', 'SCOPE_IDENTITY'), LP, RP]
        if u in ATAT:
            return [('num', str(getattr(self, ATAT[u])))]
        txt = {'@@VERSION': 'Microsoft SQL Server 2012 (stand-in on SQLite %s)' % sqlite3.sqlite_version,
               '@@SERVERNAME': 'localhost', '@@LANGUAGE': 'us_english'}.get(u)
        return [('str', sqlstr(txt))] if txt else [('num', '0')]       # @@ERROR, @@OPTIONS, ...

    def translate(self, toks, ddl=False):
        out, scopes, depth, i, n = [], [], 0, 0, len(toks)
        while i < n:
            t = toks[i]
            w, nxt, prevw = W(t), toks[i + 1] if i + 1 < n else None, W(out[-1]) if out else None
            if is_name(t) and nxt == DOT:
                parts, j = multipart(toks, i)
                repl = self.resolve_name(parts) if len(parts) > 1 else None
                if repl is not None:
                    out, i = out + repl, j
                    continue
            if t[0] == 'var':
                out += self.atat(t[1]) if t[1].startswith('@@') else [('var', t[1].lower())]
            elif w == 'SELECT':                                    # SELECT [DISTINCT] TOP n -> ... LIMIT n
                scopes.append([depth, None])
                out.append(t)
                if nxt and W(nxt) in ('DISTINCT', 'ALL'):
                    out.append(nxt)
                    i += 1
                if i + 1 < n and W(toks[i + 1]) == 'TOP':
                    i += 2
                    e = match(toks, i) if toks[i] == LP else i
                    scopes[-1][1], i = self.translate(toks[i:e + 1]), e
                    while i + 1 < n and W(toks[i + 1]) in ('PERCENT', 'WITH', 'TIES'):
                        i += 1
            elif t == RP:
                while scopes and scopes[-1][0] >= depth:
                    lim = scopes.pop()[1]
                    out += [('word', 'LIMIT')] + lim if lim else []
                depth -= 1
                out.append(t)
            elif w == 'WITH' and nxt == LP:                         # table hints, index options
                i = match(toks, i + 1)
            elif (w in ('ON', 'TEXTIMAGE_ON', 'FILESTREAM_ON') and is_name(nxt) and ident(nxt).upper() in ('PRIMARY', 'DEFAULT')
                  and not (i + 2 < n and W(toks[i + 2]) == 'KEY')):
                i += 1                                             # ON [PRIMARY]
            elif w in ('CLUSTERED', 'NONCLUSTERED'):
                pass
            elif w == 'COLLATE' and is_name(nxt):
                out += [t, ('word', 'BINARY' if re.search(r'_CS_|_BIN', ident(nxt).upper()) else 'NOCASE')]
                i += 1
            elif nxt == LP and w in SPECIAL_FUNCS:
                e = match(toks, i + 1)
                out += self.function(w, split_commas(toks[i + 2:e]))
                i = e
            elif (not ddl and w == 'MAX' and len(out) > 1 and out[-1] == LP and nxt == RP
                  and is_name(out[-2]) and ident(out[-2]).lower() in ('varchar', 'nvarchar', 'varbinary')):
                out.pop()                                          # CAST(x AS nvarchar(max))
                i += 1
            elif t == ('op', '+') and any(x and (x[0] == 'str' or x[0] == 'var' and isinstance(self.params.get(
                    x[1][1:].lower()), str)) for x in (out[-1] if out else None, nxt)):
                out.append(('op', '||'))                           # 'text' + ... concatenates
            elif w in ('INSERT', 'DELETE') and prevw != 'ON' and is_name(nxt) and W(nxt) not in ('INTO', 'BULK', 'FROM'):
                out += [t, ('word', 'INTO' if w == 'INSERT' else 'FROM')]
            else:
                if w == 'SYSDATABASES':
                    self.refresh_sysdatabases()
                depth += t == LP
                out.append(t)
            i += 1
        while scopes:
            lim = scopes.pop()[1]
            out += [('word', 'LIMIT')] + lim if lim else []
        return out

    def function(self, w, args):
        tr = self.translate
        if w in ('CONVERT', 'TRY_CONVERT'):
            return [('word', 'CAST'), LP] + tr(args[1]) + [('word', 'AS')] + tr(args[0]) + [RP]
        if w in ('IDENT_INCR', 'IDENT_SEED', 'IDENT_CURRENT'):
            col = {'IDENT_INCR': 'incr', 'IDENT_SEED': 'seed', 'IDENT_CURRENT': 'COALESCE(last, seed)'}[w]
            return [('raw', '( SELECT %s FROM main.__tds_identity WHERE tbl = _tds_objname (' % col)] + tr(args[0]) + [('raw', ') )')]
        if w == 'OBJECT_ID':
            return ([('raw', "( SELECT rowid FROM main.sqlite_master WHERE type IN ('table', 'view', 'index', 'trigger') "
                             "AND name = _tds_objname (")] + tr(args[0]) + [('raw', ') COLLATE NOCASE )')])
        body = []
        for a in args:
            body += ([COMMA] if body else []) + tr(a)
        return [('word', RENAMED.get(w, w)), LP] + body + [RP]

    # ---- statements
    def exec_sql(self, sql, params=None):
        saved = self.params
        if params is not None:
            self.params = params
        try:
            stmts, i = split_statements(tokenize(sql)), 0
            while i < len(stmts):
                i = self.run_at(stmts, i, True)
        except ReturnSignal:
            pass
        finally:
            if params is not None:
                self.params = saved

    def run_at(self, stmts, i, run):
        """Runs (or, with run False, skips) the statement at i with its IF / ELSE / BEGIN..END body; next index."""
        s, w = stmts[i], W(stmts[i][0])
        if w == 'IF':
            cond = run and bool(self.scalar([('word', 'CASE'), ('word', 'WHEN'), LP] + s[1:] + [
                RP, ('word', 'THEN'), ('num', '1'), ('word', 'ELSE'), ('num', '0'), ('word', 'END')]))
            j = self.run_at(stmts, i + 1, run and cond) if i + 1 < len(stmts) else i + 1
            if j < len(stmts) and W(stmts[j][0]) == 'ELSE' and len(stmts[j]) == 1:
                j = self.run_at(stmts, j + 1, run and not cond) if j + 1 < len(stmts) else j + 1
            return j
        if w == 'BEGIN' and (len(s) == 1 or W(s[1]) in ('TRY', 'CATCH')):     # a block; a CATCH block is skipped
            j = i + 1
            while j < len(stmts) and W(stmts[j][0]) != 'END':
                j = self.run_at(stmts, j, run and W(s[-1]) != 'CATCH')
            return j + 1
        if run and w not in ('END', 'ELSE', 'GO', 'PRINT'):
            try:
                self.exec_stmt(s)
            except (SqlError, ReturnSignal):
                raise
            except Exception as e:
                print('tds_server: %s: %r in %s' % (type(e).__name__, e, render(s)[:200]), file=sys.stderr, flush=True)
                raise SqlError(50000, 'Stand-in server error: %s' % e)
        return i + 1

    def scalar(self, expr):
        r = self.run(render(self.translate([('word', 'SELECT')] + expr))).fetchone()
        return r[0] if r else None

    def arg_value(self, el):
        t = el[0] if len(el) == 1 else None
        if t and t[0] == 'str':
            return strval(t)
        if t and t[0] == 'num' and not t[1].lower().startswith('0x'):
            return float(t[1]) if re.search(r'[.eE]', t[1]) else int(t[1])
        if t and t[0] == 'var' and not t[1].startswith('@@'):
            return self.params.get(t[1][1:].lower())
        if t and is_name(t):
            return None if W(t) in ('NULL', 'DEFAULT') else ident(t)
        return self.scalar(el)

    def exec_stmt(self, s):
        w, w1 = W(s[0]), W(s[1]) if len(s) > 1 else None
        if self.fmtonly and w not in ('SELECT', 'WITH', 'SET', 'EXEC', 'EXECUTE', 'USE', 'DECLARE'):
            return
        if w in ('SELECT', 'WITH'):
            return self.do_select(s)
        if w == 'INSERT' and w1 == 'BULK':
            return self.do_insert_bulk(s)
        if w in ('INSERT', 'UPDATE', 'DELETE'):
            return self.do_dml(s, {'INSERT': 0xC3, 'UPDATE': 0xC5, 'DELETE': 0xC4}[w])
        if w == 'RETURN':
            raise ReturnSignal()
        handler = {'CREATE': self.do_create, 'ALTER': self.do_alter, 'DROP': self.do_drop, 'TRUNCATE': self.do_truncate,
                   'SET': self.do_set, 'DECLARE': self.do_declare, 'EXEC': self.do_exec, 'EXECUTE': self.do_exec,
                   'USE': self.do_use, 'BEGIN': self.do_tran, 'COMMIT': self.do_tran, 'ROLLBACK': self.do_tran,
                   'BACKUP': self.do_backup, 'RESTORE': self.do_restore, 'DBCC': lambda s: self.add_done()}.get(w)
        if handler:
            return handler(s)
        self.run(render(self.translate(s)))                        # let SQLite answer (usually a syntax error)
        self.add_done()

    def result_kinds(self, s, tt, ncols):
        """Result column kinds: declared types (read through a temporary view), else hints from the select list."""
        kinds = [None] * ncols
        if any(W(t) == 'FROM' for t in tt):
            sql = render(tt, null_vars=True)
            key = (self.db.lower(), sql, self.conn.execute('PRAGMA schema_version').fetchone()[0])
            if key not in self.type_cache:
                if len(self.type_cache) > 1000:
                    self.type_cache.clear()
                try:
                    self.conn.execute('DROP VIEW IF EXISTS temp.__tds_v')
                    self.conn.execute('CREATE TEMP VIEW __tds_v AS ' + sql)
                    self.type_cache[key] = [r[2] for r in self.conn.execute('PRAGMA temp.table_info(__tds_v)')]
                    self.conn.execute('DROP VIEW temp.__tds_v')
                except sqlite3.Error:
                    self.type_cache[key] = []
            if len(self.type_cache[key]) == ncols:
                kinds = [decl_kind(d) for d in self.type_cache[key]]
        spans = select_list(s)[0] if W(s[0]) == 'SELECT' else []
        return [k or self.item_hint(s[a:b]) for k, (a, b) in zip(kinds, spans)] if len(spans) == ncols else kinds

    def item_hint(self, it):
        """Kind of a select-list item without a declared type: CAST/CONVERT target, SCOPE_IDENTITY(), COUNT(*) ..."""
        key = (W(it[0]) or it[0][1].upper()) if it else None
        if key in ('CAST', 'TRY_CAST') and len(it) > 1 and it[1] == LP:
            e, depth = match(it, 1), 0
            for j in range(2, e):
                depth += (it[j] == LP) - (it[j] == RP)
                if depth == 0 and W(it[j]) == 'AS':
                    return decl_kind(render(it[j + 1:e]))
        if key in ('CONVERT', 'TRY_CONVERT') and len(it) > 2:
            return decl_kind(render(split_commas(it[2:match(it, 1)])[0]))
        if it and it[0][0] == 'var' and not key.startswith('@@') and (len(it) == 1 or W(it[1]) == 'AS' or len(it) == 2):
            return self.pkinds.get(it[0][1][1:].lower())
        return HINTS.get(key)

    def do_select(self, s):
        if W(s[0]) == 'SELECT' and len(s) > 2 and s[1][0] == 'var' and s[2] == ('op', '='):   # SELECT @v = expr ...
            spans, end = select_list(s)
            new = [s[0]] + [t for a, b in spans for t in s[a + 2:b] + [COMMA]][:-1] + s[end:]
            rows = self.run(render(self.translate(new))).fetchall()
            if rows:
                self.params.update(zip([s[a][1][1:].lower() for a, b in spans], rows[-1]))
            self.rowcount = len(rows)
            return self.add_done(0x10, 0xC1, len(rows))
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
        if cur.description:
            return self.send_rows([(d[0], None) for d in cur.description], cur.fetchall())
        n = cur.rowcount
        if curcmd == 0xC3 and n > 0 and len(tt) > 3 and is_name(tt[2]) and tt[3] != DOT:       # SCOPE_IDENTITY()
            idc = self.identity_col(ident(tt[2]))
            if idc:
                r = self.conn.execute('SELECT %s FROM %s WHERE rowid = last_insert_rowid()' % (qi(idc[0]), qi(ident(tt[2])))).fetchone()
                self.last_identity = r[0] if r else self.last_identity
        self.rowcount = n
        self.add_done(0 if self.nocount else 0x10, curcmd, max(n, 0))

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
        if len(el) < 2 or not is_name(el[1]):
            raise SqlError(173, "The definition for column '%s' must include a data type." % name)
        base = ident(el[1]).lower()
        if base not in KNOWN_TYPES:
            raise SqlError(2715, "Column, parameter, or variable #1: Cannot find data type %s." % ident(el[1]))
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
            if w == 'NOT' and nw in ('NULL', 'FOR'):
                notnull, i = notnull or nw == 'NULL', i + (2 if nw == 'NULL' else 3)   # NOT NULL, NOT FOR REPLICATION
                continue
            if w in ('ROWGUIDCOL', 'SPARSE'):
                i += 1
                continue
            j = i + 2 if w == 'CONSTRAINT' else i
            if j < len(el) and W(el[j]) in ('PRIMARY', 'UNIQUE'):
                k = j + (2 if W(el[j]) == 'PRIMARY' else 1)
                if k < len(el) and el[k] == LP:                    # a table constraint written without a comma
                    extra.append(el[i:])
                    break
                if alter:                                         # SQLite cannot add a key column
                    i = k
                    continue
            if w == 'DEFAULT' and i + 2 < len(el) and is_name(el[i + 1]) and el[i + 2] == LP:
                e = match(el, i + 2)                               # DEFAULT NEWID() -> DEFAULT (NEWID())
                rest, i = rest + [el[i], LP] + el[i + 1:e + 1] + [RP], e + 1
                continue
            rest.append(el[i])
            i += 1
        ws = [W(t) for t in rest]
        sql = qi(name) + ' ' + ('int' if base == 'integer' else base) + ('(%s)' % ','.join(args) if args else '')
        sql += ' COLLATE NOCASE' if base in CHAR_TYPES and 'COLLATE' not in ws else ''
        sql += ' NOT NULL' if notnull and not spec and not (alter and 'DEFAULT' not in ws) else ''
        return name, sql + (' ' + render(rest) if rest else ''), spec, extra

    def add_identity(self, table, col, seed, incr, fill=False):
        """Identity bookkeeping: a row in __tds_identity and a trigger numbering rows inserted without a value."""
        c, T, C, lit = self.conn, qi(table), qi(col), sqlstr(table)
        c.execute('INSERT OR REPLACE INTO __tds_identity VALUES (?, ?, ?, ?, NULL)', (table, col, seed, incr))
        c.execute('DROP TRIGGER IF EXISTS %s' % qi('__tds_ident_' + table))
        c.execute('CREATE TRIGGER {0} AFTER INSERT ON {1} BEGIN UPDATE __tds_identity SET last = CASE WHEN NEW.{2} IS NULL '
                  'THEN COALESCE(last + incr, seed) WHEN last IS NULL OR (incr > 0 AND NEW.{2} > last) OR (incr < 0 AND '
                  'NEW.{2} < last) THEN NEW.{2} ELSE last END WHERE tbl = {3}; UPDATE {1} SET {2} = (SELECT last FROM '
                  '__tds_identity WHERE tbl = {3}) WHERE rowid = NEW.rowid AND NEW.{2} IS NULL; END'
                  .format(qi('__tds_ident_' + table), T, C, lit))
        if fill:                                                   # ALTER TABLE ADD id int IDENTITY numbers old rows
            rowids = [r[0] for r in c.execute('SELECT rowid FROM %s ORDER BY rowid' % T)]
            c.executemany('UPDATE %s SET %s = ? WHERE rowid = ?' % (T, C), [(seed + k * incr, r) for k, r in enumerate(rowids)])
            c.execute('UPDATE __tds_identity SET last = ? WHERE tbl = ?', (seed + (len(rowids) - 1) * incr if rowids else None, table))

    def do_create(self, s):
        w1 = W(s[1]) if len(s) > 1 else None
        if w1 == 'DATABASE':
            path, canon = db_file(self.canonical(ident(s[2])))
            if os.path.exists(path) or canon.lower() == 'master':
                raise SqlError(1801, "Database '%s' already exists. Choose a different database name." % canon)
            self.conn_for(canon)
            return self.add_done()
        if w1 == 'TABLE':
            return self.ddl(lambda: self.create_table(s))
        tt = self.translate(s, ddl=True)
        for j, t in enumerate(tt):                                  # CREATE INDEX ... INCLUDE (...)
            if W(t) == 'INCLUDE' and j + 1 < len(tt) and tt[j + 1] == LP:
                tt = tt[:j] + tt[match(tt, j + 1) + 1:]
                break
        self.run(render(tt))
        self.add_done()

    def create_table(self, s):
        tt = self.translate(s, ddl=True)
        p = tt.index(LP)
        name = ident([t for t in tt[2:p] if is_name(t)][-1])
        cols, cons, ident_col = [], [], None
        for el in split_commas(tt[p + 1:match(tt, p)]):
            if W(el[0]) in ('CONSTRAINT', 'PRIMARY', 'UNIQUE', 'FOREIGN', 'CHECK'):
                cons.append(render(el))
            elif W(el[0]) != 'INDEX':
                cname, sql, spec, extra = self.column_def(el)
                cols.append(sql)
                cons += [render(x) for x in extra]
                ident_col = (cname,) + spec if spec else ident_col
        temp = name.startswith('#')
        self.run('CREATE %sTABLE %s (%s)' % ('TEMP ' * temp, qi(name), ', '.join(cols + cons)))
        if ident_col and not temp:
            self.add_identity(name, *ident_col)

    def do_alter(self, s):
        if len(s) > 1 and W(s[1]) == 'DATABASE':                   # SET SINGLE_USER / MULTI_USER ...: nothing to do
            return self.add_done()
        tt = self.translate(s, ddl=True)
        if len(tt) < 4 or W(tt[1]) != 'TABLE':
            raise SqlError(102, "Incorrect syntax near '%s'." % s[-1][1])
        name, i = ident(tt[2]), 3 + 2 * (W(tt[3]) == 'WITH')      # WITH CHECK / NOCHECK
        act = W(tt[i]) if i < len(tt) else None

        def work():
            if act == 'ADD':
                for el in split_commas(tt[i + 1:]):
                    if W(el[0]) not in ('CONSTRAINT', 'PRIMARY', 'UNIQUE', 'FOREIGN', 'CHECK', 'DEFAULT'):  # SQLite keeps no added constraints
                        cname, sql, spec, extra = self.column_def(el, alter=True)
                        self.run('ALTER TABLE %s ADD COLUMN %s' % (qi(name), sql))    # one column per ALTER in SQLite
                        if spec:
                            self.add_identity(name, cname, spec[0], spec[1], fill=True)
            elif act == 'DROP' and W(tt[i + 1]) != 'CONSTRAINT':
                for el in split_commas(tt[i + 2:] if W(tt[i + 1]) == 'COLUMN' else tt[i + 1:]):
                    self.run('ALTER TABLE %s DROP COLUMN %s' % (qi(name), render(el[-1:])))
            elif act not in ('DROP', 'ALTER', 'CHECK', 'NOCHECK', 'ENABLE', 'DISABLE'):  # ALTER COLUMN is not kept
                raise SqlError(102, "Incorrect syntax near '%s'." % (tt[i][1] if i < len(tt) else name))
        self.ddl(work)

    def do_drop(self, s):
        w1, if_exists = W(s[1]) if len(s) > 1 else None, len(s) > 3 and W(s[2]) == 'IF' and W(s[3]) == 'EXISTS'
        items = split_commas(s[4 if if_exists else 2:])
        if w1 == 'TABLE':
            def work():
                for el in items:
                    el = self.translate(el)
                    self.run('DROP TABLE %s%s' % ('IF EXISTS ' * if_exists, render(el)))
                    self.conn.execute('DELETE FROM __tds_identity WHERE tbl = ?', (ident(el[-1]),))
            return self.ddl(work)
        if w1 == 'INDEX':                                           # DROP INDEX ix ON t / DROP INDEX t.ix
            for el in items:
                on = [j for j, t in enumerate(el) if W(t) == 'ON']
                self.run('DROP INDEX %s%s' % ('IF EXISTS ' * if_exists, render([el[on[0] - 1] if on else el[-1]])))
            return self.add_done()
        self.run(render(self.translate(s)))
        self.add_done()

    def do_truncate(self, s):
        name = ident(self.translate(s)[-1])
        self.run('DELETE FROM %s' % qi(name))
        self.conn.execute('UPDATE __tds_identity SET last = NULL WHERE tbl = ?', (name,))
        self.add_done()

    # ---- other statements
    def do_set(self, s):
        if len(s) > 2 and s[1][0] == 'var':                        # SET @v = expr, SET @v += expr
            rest = s[2:]
            if len(rest) > 1 and rest[0][0] == 'op' and rest[0][1] in '+-*/%' and rest[1] == ('op', '='):
                rest = [s[1], rest[0], LP] + rest[2:] + [RP]
            self.params[s[1][1][1:].lower()] = self.scalar(rest[1:] if rest[0] == ('op', '=') else rest)
        elif len(s) > 2 and W(s[1]) in ('NOCOUNT', 'FMTONLY'):
            setattr(self, W(s[1]).lower(), W(s[-1]) == 'ON')

    def do_declare(self, s):
        for el in split_commas(s[1:]):
            if el[0][0] != 'var':
                raise SqlError(102, "Incorrect syntax near 'DECLARE'.")
            eq = next((j for j, t in enumerate(el) if t == ('op', '=')), len(el))
            typ = [t for t in el[1:eq] if W(t) != 'AS']
            if typ and W(typ[0]) in ('TABLE', 'CURSOR'):
                raise SqlError(50000, 'The stand-in does not handle table variables or cursors.')
            self.pkinds[el[0][1][1:].lower()] = decl_kind(render(typ))
            self.params[el[0][1][1:].lower()] = self.scalar(el[eq + 1:]) if eq < len(el) else None

    def do_use(self, s):
        canon = self.canonical(ident(s[1]))
        self.conn_for(canon)
        self.out += envchange(1, canon, self.db)
        self.db = canon
        self.add_done()

    def do_exec(self, s):
        i, n = 1, len(s)
        if i + 1 < n and s[i][0] == 'var' and s[i + 1] == ('op', '='):   # EXEC @rc = proc
            i += 2
        if i < n and s[i] == LP:                                    # EXEC (N'dynamic sql')
            return self.exec_sql(str(self.scalar(s[i + 1:match(s, i)]) or ''), {})
        parts = []
        while i < n and (is_name(s[i]) or s[i] == DOT):
            parts += [ident(s[i])] if is_name(s[i]) else []
            i += 1
        pos, named = [], {}
        for el in split_commas(s[i:]):
            el = el[:-1] if el and W(el[-1]) in ('OUTPUT', 'OUT') else el
            if len(el) > 2 and el[0][0] == 'var' and el[1] == ('op', '='):
                named[el[0][1][1:].lower()] = self.arg_value(el[2:])
            elif el:
                pos.append(self.arg_value(el))
        if not parts:
            raise SqlError(102, "Incorrect syntax near 'EXEC'.")
        self.call_proc(parts[-1].lower(), pos, named)

    def call_proc(self, proc, pos, named):
        def arg(i, name):
            return named[name] if name in named else pos[i] if i < len(pos) else None
        if proc == 'sp_executesql':
            return self.exec_sql(str(arg(0, 'stmt') or ''), {k: v for k, v in named.items() if k not in ('stmt', 'params')})
        if proc == 'sp_tables':
            return self.sp_tables(arg(0, 'table_name'), arg(3, 'table_type'))
        if proc == 'sp_columns':
            return self.sp_columns(arg(0, 'table_name'), arg(3, 'column_name'))
        if proc == 'sp_pkeys':
            return self.sp_pkeys(arg(0, 'table_name'))
        if proc.startswith('sp_tablecollations'):
            return self.sp_tablecollations(arg(0, 'object'))
        if proc in ('sp_reset_connection', 'sp_unprepare'):
            return self.add_done()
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
                elif base in ('decimal', 'numeric'):
                    info = (3 if base == 'decimal' else 2, n or 18, (n or 18) + 2, sc or 0, 10)
                else:
                    info = SP_COLUMNS_TYPES.get(base, (-9, 0, 0, None, None))
                nullable = 0 if notnull or pk or identity else 1
                if okc(cname):
                    rows.append((self.db, 'dbo', table, cname, info[0], base + ' identity' * identity, info[1], info[2],
                                 info[3], info[4], nullable, None, dflt, 9 if base in ('datetime', 'smalldatetime') else info[0],
                                 3 if base == 'datetime' else None, info[2] if base in SIZED_TYPES else None, cid + 1,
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
        rows = [(cid + 1, cname) + ((COLLATION, COLLATION_NAME) if parse_type(decl)[0] in CHAR_TYPES - {'uniqueidentifier'}
                                    else (None, None)) for cid, cname, decl, *_ in self.conn.execute('PRAGMA main.table_info(%s)' % qi(table))]
        if not rows:
            raise SqlError(208, "Invalid object name '%s'." % table)
        self.send_rows([('colid', I4), ('name', NV), ('tds_collation_100', ('varbinary', 5)), ('collation_name', NV)], rows)

    def do_tran(self, s):
        {'BEGIN': self.begin_tran, 'COMMIT': lambda: self.commit_tran(False), 'ROLLBACK': self.rollback_tran}[W(s[0])]()
        self.add_done()

    def begin_tran(self):
        if self.trancount == 0:
            self.run('BEGIN IMMEDIATE')
            self.tran_db, self.tran_id = self.db, next(TRAN_IDS)
            self.out += envchange(8, struct.pack('<Q', self.tran_id), b'')
        self.trancount += 1

    def commit_tran(self, whole):
        if self.trancount == 0:
            raise SqlError(3902, 'The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.')
        self.trancount = 0 if whole else self.trancount - 1
        if self.trancount == 0:
            self.run('COMMIT', conn=self.conn_for(self.tran_db))
            self.out += envchange(9, b'', struct.pack('<Q', self.tran_id))

    def rollback_tran(self):
        if self.trancount == 0:
            raise SqlError(3903, 'The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.')
        self.trancount = 0
        self.run('ROLLBACK', conn=self.conn_for(self.tran_db))
        self.out += envchange(10, b'', struct.pack('<Q', self.tran_id))

    def disk_arg(self, s):
        for j, t in enumerate(s[:-2]):
            if W(t) == 'DISK' and s[j + 1] == ('op', '='):
                return str(self.arg_value(s[j + 2:j + 3]))
        raise SqlError(102, "Incorrect syntax near '%s'." % s[0][1])

    def do_backup(self, s):
        """BACKUP DATABASE x TO DISK = 'path' [WITH ...]: a consistent copy of x's SQLite file at path."""
        if W(s[1]) == 'DATABASE':                                  # BACKUP LOG: nothing to do
            path, canon = db_file(self.canonical(str(self.arg_value(s[2:3]))))
            if not os.path.exists(path):
                raise SqlError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % canon)
            disk = self.disk_arg(s)
            target = host_path(disk)
            try:
                os.makedirs(os.path.dirname(target), exist_ok=True)
                src, dst = sqlite3.connect(path, timeout=30), sqlite3.connect(target + '.tds-tmp')
                try:
                    src.backup(dst)
                finally:
                    src.close()
                    dst.close()
                os.replace(target + '.tds-tmp', target)
            except (OSError, sqlite3.Error) as e:
                raise SqlError(3201, "Cannot open backup device '%s'. Operating system error: %s." % (disk, e))
        self.add_done()

    def do_restore(self, s):
        """RESTORE DATABASE x FROM DISK = 'path' [WITH ...]: x's SQLite file gets the backup's content."""
        what = W(s[1])
        if what in ('LOG', 'HEADERONLY', 'LABELONLY', 'REWINDONLY', 'FILELISTONLY'):
            return self.add_done()
        disk = self.disk_arg(s)
        src_path = host_path(disk)
        if not os.path.isfile(src_path):
            raise SqlError(3201, "Cannot open backup device '%s'. Operating system error 2(The system cannot find the file specified.)." % disk)
        with open(src_path, 'rb') as f:
            if f.read(16) != b'SQLite format 3\0':
                raise SqlError(3241, "The media family on device '%s' is incorrectly formed. SQL Server cannot process this media family." % disk)
        if what == 'VERIFYONLY':
            return self.add_done()
        path, canon = db_file(self.canonical(str(self.arg_value(s[2:3]))))
        if self.trancount and self.tran_db.lower() == canon.lower():
            self.rollback_tran()
        dst = sqlite3.connect(path, timeout=10)
        try:
            try:                                                   # the backup API would wait for ever on a lock
                dst.execute('BEGIN IMMEDIATE')
                dst.execute('ROLLBACK')
            except sqlite3.Error:
                raise SqlError(3101, 'Exclusive access could not be obtained because the database is in use.')
            src = sqlite3.connect('file:%s?mode=ro' % src_path, uri=True)
            try:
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
            if not self.bulk or not b or b[0] != 0x81:
                raise SqlError(4804, 'While reading current row from host, a premature end-of-message was encountered.')
            (table, cols), self.bulk = self.bulk, None
            count, p, tis, names, rows = struct.unpack_from('<H', b, 1)[0], 3, [], [], []
            for _ in range(count):
                ti, p = read_typeinfo(b, p + 6)                    # after user type and flags
                if ti[0] in (0x22, 0x23, 0x63):                    # table name of text / ntext / image
                    for _ in range(b[p]):
                        p += 2 + 2 * struct.unpack_from('<H', b, p + 1)[0]
                    p += 1
                names.append(b[p + 1:p + 1 + 2 * b[p]].decode('utf-16le'))
                p += 1 + 2 * b[p]
                tis.append(ti)
            while p < len(b) and b[p] == 0xD1:
                p, row = p + 1, []
                for ti in tis:
                    v, p = read_value(ti, b, p, bulk=True)
                    row.append(v)
                rows.append(row)
            cols = cols if len(cols) == count else names
            sql = 'INSERT INTO %s (%s) VALUES (%s)' % (qi(table), ', '.join(qi(c) for c in cols), ', '.join('?' * count))
            log('bulk', sql, len(rows), 'rows')
            own = self.trancount == 0
            try:
                self.conn.execute('BEGIN IMMEDIATE') if own else None
                self.conn.executemany(sql, rows)
                self.conn.execute('COMMIT') if own else None
            except sqlite3.Error as e:
                if own and self.conn.in_transaction:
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
        log('login', repr(field(40)), repr(field(48)), repr(dbname))
        self.begin(False)
        try:
            self.db = self.login_db = self.canonical(dbname)
            self.conn_for(self.db)
        except SqlError:
            self.out += error_token(4060, 'Cannot open database "%s" requested by the login. The login failed.' % dbname, 11)
            self.add_done(0x02)
            return self.finish()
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
        log('batch', sql)
        self.begin(False)
        try:
            self.exec_sql(sql)
        except SqlError as e:
            self.error(e)
        self.finish()

    def on_tm(self, b):
        """Transaction manager request: 5 begin, 7 commit, 8 rollback (optionally beginning a new one)."""
        p = self.skip_headers(b)
        req, p = struct.unpack_from('<H', b, p)[0], p + 2
        self.begin(False)
        try:
            if req == 5:
                self.begin_tran()
            elif req in (7, 8):
                p += 1 + 2 * b[p]                                  # transaction name
                self.commit_tran(True) if req == 7 else self.rollback_tran()
                if p < len(b) and b[p] & 1:
                    self.begin_tran()
            else:
                raise SqlError(8509, 'Savepoints and distributed transactions are not available on this stand-in.')
            self.add_done()
        except SqlError as e:
            self.error(e)
        self.finish()

    def on_rpc(self, b):
        p = self.skip_headers(b)
        self.begin(True)
        while p < len(b):
            nlen, p = struct.unpack_from('<H', b, p)[0], p + 2
            if nlen == 0xFFFF:
                proc = {10: 'sp_executesql', 11: 'sp_prepare', 12: 'sp_execute', 13: 'sp_prepexec'}.get(
                    struct.unpack_from('<H', b, p)[0], 'sp_unprepare')
                p += 4                                             # proc id, option flags
            else:
                proc = (split_name(b[p:p + 2 * nlen].decode('utf-16le')) or [''])[-1].lower()
                p += 2 * nlen + 2
            params = []
            while p < len(b) and b[p] not in (0x80, 0xFF, 0xFE):  # name, status, TYPE_INFO, value
                name, status = b[p + 1:p + 1 + 2 * b[p]].decode('utf-16le').lstrip('@'), b[p + 1 + 2 * b[p]]
                ti, p = read_typeinfo(b, p + 2 + 2 * b[p])
                val, p = read_value(ti, b, p)
                params.append((name, status, ti, val))
            more = p < len(b)
            self.one_rpc(proc, params, more)
            p += more
        self.send(bytes(self.out))

    def one_rpc(self, proc, params, more):
        self.pkinds = {n.lower(): kind_of_typeinfo(ti) for n, st, ti, v in params if n}
        values = [(n.lower(), v) for n, st, ti, v in params]
        status, handle = 0, None
        try:
            if proc == 'sp_executesql':
                self.exec_rpc_sql(values[0][1] if values else '', values[2:])
            elif proc in ('sp_prepare', 'sp_prepexec'):
                handle = len(self.prepared) + 1
                self.prepared[handle] = values[2][1]
                if proc == 'sp_prepexec':
                    self.exec_rpc_sql(values[2][1], values[3:])
                else:
                    self.add_done()
            elif proc == 'sp_execute':
                self.exec_rpc_sql(self.prepared.get(values[0][1], ''), values[1:])
            else:
                self.call_proc(proc, [v for n, v in values if not n], {n: v for n, v in values if n})
        except SqlError as e:
            self.error(e)
            status = 0x02
        self.out += b'\x79' + struct.pack('<i', int(status != 0))  # RETURNSTATUS, then output parameters
        for ordinal, (name, st, ti, val) in enumerate(params):
            if st & 0x01:
                kind, v = kind_of_typeinfo(ti), handle if handle and ordinal == 0 else self.params.get(name.lower(), val)
                try:
                    v = None if v is None else coerce(kind, v)
                except (ValueError, TypeError, KeyError, ArithmeticError):
                    v = None
                if kind[0] == 'nvarchar' and v is not None and 0 < kind[1] < len(v):
                    kind = ('nvarchar', -1)
                self.out += (b'\xAC' + struct.pack('<H', ordinal) + b_varchar('@' + name) + b'\x01' + struct.pack('<IH', 0, 0) +
                             typeinfo(kind) + encode_value(kind, v))
        self.out += struct.pack('<BHHQ', 0xFE, status | more, 0, 0)   # DONEPROC
        self.last_done = None

    def exec_rpc_sql(self, sql, values):
        self.params = {n: float(v) if isinstance(v, decimal.Decimal) else v for n, v in values if n}
        log('rpc', sql, self.params)
        self.exec_sql(sql or '')


# ---------------------------------------------------------------- server -------------------------------------------
class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        self.request.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        Session(self.request).serve()


class Server(socketserver.ThreadingTCPServer):
    daemon_threads, allow_reuse_address, request_queue_size = True, True, 64


class Server6(Server):
    address_family = socket.AF_INET6


def main():
    global DATA_DIR, VERBOSE
    ap = argparse.ArgumentParser(description='Stand-in for SQL Server: TDS on 127.0.0.1, SQL handed to SQLite.')
    ap.add_argument('data_dir', help='folder holding one <database>.db SQLite file per database')
    ap.add_argument('--port', type=int, default=1433)
    ap.add_argument('--verbose', action='store_true', help='log requests and SQL to stderr')
    a = ap.parse_args()
    DATA_DIR, VERBOSE = os.path.abspath(a.data_dir), a.verbose
    os.makedirs(DATA_DIR, exist_ok=True)
    try:
        srv = Server(('127.0.0.1', a.port), Handler)
    except OSError as e:
        sys.exit('tds_server: cannot listen on 127.0.0.1:%d: %s' % (a.port, e))
    try:                                                           # "localhost" may resolve to ::1 first
        threading.Thread(target=Server6(('::1', a.port), Handler).serve_forever, daemon=True).start()
    except OSError:
        pass
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
