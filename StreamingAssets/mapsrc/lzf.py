#!/usr/bin/env python3
"""Makes the battle map files: LZF-compresses every mapsrc/*.txt (the plain map text that
MapInfoLoad.StringToData reads) into StreamingAssets/<name>.Text, the form BattleLoadController
reads (WWW bytes -> CLZF2.Decompress -> UTF-8). Plain liblzf stream, no header.
Usage: python3 StreamingAssets/mapsrc/lzf.py"""
import glob, os, sys

def compress(data):
    """liblzf-compatible compressor (greedy, 3-byte hash, offsets up to 8192, matches up to 264)."""
    out = bytearray()
    lit = bytearray()
    table = {}
    i, n = 0, len(data)

    def flush():
        while lit:
            chunk = lit[:32]
            del lit[:32]
            out.append(len(chunk) - 1)
            out.extend(chunk)

    while i < n:
        ref = None
        if i + 2 < n:
            key = data[i:i + 3]
            ref = table.get(key)
            table[key] = i
        if ref is not None and 0 < i - ref <= 8192:
            off = i - ref - 1
            length = 3
            maxlen = min(264, n - i)
            while length < maxlen and data[ref + length] == data[i + length]:
                length += 1
            flush()
            l = length - 2
            if l < 7:
                out.append((l << 5) | (off >> 8))
            else:
                out.append((7 << 5) | (off >> 8))
                out.append(l - 7)
            out.append(off & 0xff)
            for k in range(i + 1, min(i + length, n - 2)):
                table[data[k:k + 3]] = k
            i += length
        else:
            lit.append(data[i])
            i += 1
    flush()
    return bytes(out)

def decompress(data):
    out = bytearray()
    i = 0
    while i < len(data):
        ctrl = data[i]; i += 1
        if ctrl < 32:
            out.extend(data[i:i + ctrl + 1]); i += ctrl + 1
        else:
            length = ctrl >> 5
            if length == 7:
                length += data[i]; i += 1
            ref = len(out) - ((ctrl & 0x1f) << 8) - data[i] - 1; i += 1
            for _ in range(length + 2):
                out.append(out[ref]); ref += 1
    return bytes(out)

def main():
    here = os.path.dirname(os.path.abspath(__file__))
    dest = os.path.dirname(here)
    for src in sorted(glob.glob(os.path.join(here, '*.txt'))):
        text = open(src, 'rb').read().strip()
        packed = compress(text)
        assert decompress(packed) == text, src
        name = os.path.splitext(os.path.basename(src))[0] + '.Text'
        open(os.path.join(dest, name), 'wb').write(packed)
        print('%s: %d -> %d bytes' % (name, len(text), len(packed)))

if __name__ == '__main__':
    main()
