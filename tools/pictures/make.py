#!/usr/bin/env python3
"""Writes data/pictures.dat: the pictures the program loads by name (Pictures.GetPicture), each a
blank placeholder PNG, in OdbLib's database format (see OdbLib/ODB.cs and PictureDatabase.cs).
usage (from the project root): python3 tools/pictures/make.py"""
import struct, zlib

# name -> (width, height)
PICTURES = {name: (32, 32) for name in (
    "cam-tool.png", "cam-tool2.png", "color-tool.png", "control-points-tool.png", "drawing-tool.png",
    "leftmouse.png", "middlemouse.png", "rightmouse.png", "matrix-tool.png", "path-tool.png",
    "select.png", "speaker.png", "switch-tool.png", "volume.png",
    "MatrixMove.ico", "MatrixRotate.ico", "MatrixScale.ico", "MatrixFlipX.ico", "MatrixFlipY.ico",
    "Draw.ico", "RectangleDraw.ico", "PointMove.ico", "PointSet.ico",
    "BonesAddBone.ico", "BonesAddPoint.ico", "BonesDelete.ico", "BonesMovePoint.ico",
    "CurveAddBetween.ico", "CurveAddEnd.ico", "CurveDelete.ico", "CurveMove.ico",
    "Erase.ico", "LineDraw.ico", "LineMove.ico", "RectangleMove.ico")}
PICTURES["startupbackground.jpg"] = (640, 480)


def png(width, height):
    """A fully transparent RGBA picture."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    raw = b"".join(b"\0" + b"\0\0\0\0" * width for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


def dotnet_string(s):
    """A string as .NET's BinaryWriter writes it: 7-bit encoded length, then UTF-8 bytes."""
    data, n, out = s.encode("utf-8"), len(s.encode("utf-8")), b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n]) + data


records, index = [], struct.pack("<i", len(PICTURES))
for oid, (name, size) in enumerate(sorted(PICTURES.items()), start=2):
    records.append((oid, png(*size)))
    index += dotnet_string(name) + struct.pack("<i", oid)
with open("data/pictures.dat", "wb") as f:
    f.write(b"ODB1")
    for oid, data in [(1, index)] + records:
        f.write(struct.pack("<ii", oid, len(data)) + data)
