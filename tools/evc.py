#!/usr/bin/env python3
"""Writes Resources/Event/<bin>.bytes from the readable sources in Resources/Event/src/<bin>.txt.

Usage: python3 tools/evc.py            (every source)

A source holds events: a line `event NAME` starts one. Every other line is values, written
little-endian in order: a code name from the event headers (u16), `s:N` (i16), `b:N` (u8), a bare
number (i32), "text" (u16 byte length, UTF-8), true/false (one byte), `@label` (marks the place)
and `>label` (that place as an i32). `#` starts a comment.
"""
import glob, os, re, struct, sys

root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))

def constants():
    names = {}
    for f in glob.glob(os.path.join(root, "src", "UserLibrary*", "*.cs")):
        for name, expr in re.findall(r"const\s+int\s+(\w+)\s*=\s*([^;]+);", open(f, encoding="utf-8").read()):
            names[name] = expr
    def value(n):
        e = names[n]
        for t in re.findall(r"[A-Za-z_]\w*", e):
            e = e.replace(t, str(value(t)))
        return int(eval(e))
    return {n: value(n) for n in names}

def main():
    codes = constants()
    for src in sorted(glob.glob(os.path.join(root, "Resources", "Event", "src", "*.txt"))):
        events, name, body = [], None, []
        for raw in open(src, encoding="utf-8").read().splitlines():
            m = re.match(r"\s*event\s+(\S+)", raw)
            if m:
                if name: events.append((name, body))
                name, body = m.group(1), []
            elif raw.strip() and not raw.strip().startswith("#"):
                body.append(raw)
        if name: events.append((name, body))
        out = bytearray()
        for ev, lines in events:
            data = compile_event(lines, codes, f"{src}:{ev}")
            n = ev.encode("utf-8")
            out += struct.pack("<H", len(n)) + n + struct.pack("<i", len(data)) + data
        dst = os.path.join(root, "Resources", "Event", os.path.basename(src)[:-4] + ".bytes")
        open(dst, "wb").write(out)
        print(f"{dst}: {len(events)} events, {len(out)} bytes")

def compile_event(lines, codes, where):
    """Writes each line's values in order; quoted text is a string."""
    out, labels, fixups = bytearray(), {}, []
    for line in lines:
        for quoted, comment, tok in re.findall(r'"((?:[^"\\]|\\.)*)"|(#.*$)|(\S+)', line):
            if comment:
                continue
            if tok == "":
                b = quoted.replace('\\n', '\n').replace('\\"', '"').encode("utf-8")
                out += struct.pack("<H", len(b)) + b
            elif tok.startswith("@"): labels[tok[1:]] = len(out)
            elif tok.startswith(">"): fixups.append((len(out), tok[1:])); out += b"\0\0\0\0"
            elif tok.startswith("s:"): out += struct.pack("<h", int(tok[2:]))
            elif tok.startswith("b:"): out += struct.pack("<B", int(tok[2:]))
            elif tok in ("true", "false"): out += bytes([tok == "true"])
            elif re.fullmatch(r"-?\d+", tok): out += struct.pack("<i", int(tok))
            elif tok in codes: out += struct.pack("<H", codes[tok])
            else: sys.exit(f"{where}: unknown value {tok!r}")
    for at, name in fixups:
        out[at:at + 4] = struct.pack("<i", labels[name])
    return bytes(out)

if __name__ == "__main__":
    main()
