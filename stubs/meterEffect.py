#!/usr/bin/env python3
"""Stand-in for Effects/meterEffect.xnb, which MonoGame's Windows-only effect compiler would build.

Writes meterEffect.glsl (beside this script) as a MonoGame compiled effect (MGFX version 10,
OpenGL profile) inside an .xnb, with the parameters the game sets: fadeValue and scale.
Usage: meterEffect.py OUTPUT.xnb
"""
import os, struct, sys


def string(text):
    data = text.encode('utf-8')
    n, out = len(data), b''
    while n >= 0x80:
        out += bytes([n & 0x7f | 0x80])
        n >>= 7
    return out + bytes([n]) + data


def int32(n):
    n &= 0xffffffff
    return n - (1 << 32) if n & 0x80000000 else n


def effect_key(body):
    """MonoGame's effect cache key: a modified 32-bit FNV hash of the body, in signed arithmetic."""
    h = int32(2166136261)
    for b in body:
        h = int32((h ^ b) * 16777619)
    h = int32(h + (h << 13))
    h = int32(h ^ (h >> 7))
    h = int32(h + (h << 3))
    h = int32(h ^ (h >> 17))
    return int32(h + (h << 5))


def scalar(name):
    return bytes([0, 3]) + string(name) + string('') + struct.pack('<i', 0) + bytes([1, 1]) + struct.pack('<iif', 0, 0, 0.0)


glsl = open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'meterEffect.glsl'), 'rb').read()
body = struct.pack('<i', 1) + string('ps_uniforms_vec4') + struct.pack('<hi', 16, 2) + struct.pack('<iHiH', 0, 0, 1, 4)
body += struct.pack('<i', 1) + b'\x00' + struct.pack('<i', len(glsl)) + glsl
body += bytes([1, 0, 0, 0, 0]) + string('ps_s0') + bytes([2]) + bytes([1, 0]) + b'\x00'
body += struct.pack('<i', 3) + scalar('fadeValue') + scalar('scale')
body += bytes([3, 7]) + string('SpriteTexture') + string('') + struct.pack('<i', 0) + bytes([0, 0]) + struct.pack('<ii', 0, 0)
body += struct.pack('<i', 1) + string('Technique1') + struct.pack('<ii', 0, 1)
body += string('Pass1') + struct.pack('<iii', 0, -1, 0) + bytes([0, 0, 0])
mgfx = b'MGFX' + bytes([10, 0]) + struct.pack('<i', effect_key(body)) + body + b'MGFX'
reader = string('Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework') + struct.pack('<i', 0)
content = bytes([1]) + reader + bytes([0, 1]) + struct.pack('<i', len(mgfx)) + mgfx
xnb = b'XNBd' + bytes([5, 0]) + struct.pack('<i', 10 + len(content)) + content
os.makedirs(os.path.dirname(os.path.abspath(sys.argv[1])), exist_ok=True)
open(sys.argv[1], 'wb').write(xnb)
