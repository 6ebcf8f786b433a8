#!/usr/bin/env python3
"""Stand-in for the print service: sends one command to the program's pipe and prints the reply.

    python3 stubs/printservice.py ShowMessage text=Hello captionText=Hi icon=question

The pipe \\\\.\\pipe\\SafeQClientUI is the socket SafeQClientUI in $TMPDIR (else /tmp), as the
Windows stand-in (stubs/win32.c) makes it. A message is UTF-16LE text: the header, ';COMMAND Name',
';key=value' for each parameter, the last separator a newline, then NUL; '%', ';', '=' and '#' in
keys and values are escaped. The reply is printed as its type and name, then one key=value a line.
"""
import os
import socket
import sys
import time

HEADER = "SafeQClient 1.0"
ESCAPES = [(";", "%B3"), ("=", "%D3"), ("#", "%32")]


def escape(text):
    text = text.replace("%", "%25")
    for plain, code in ESCAPES:
        text = text.replace(plain, code)
    return text


def unescape(text):
    for plain, code in ESCAPES:
        text = text.replace(code, plain)
    return text.replace("%25", "%")


def encode(name, parameters):
    fields = [HEADER, "COMMAND " + name] + [escape(k) + "=" + escape(v) for k, v in parameters]
    return (";".join(fields) + "\n\0").encode("utf-16-le")


def decode(data):
    fields = data.decode("utf-16-le").rstrip("\0").strip().split(";")
    kind, _, name = fields[1].partition(" ")
    parameters = [field.split("=", 1) for field in fields[2:] if "=" in field]
    return kind, name, [(unescape(k), unescape(v)) for k, v in parameters]


def send(name, parameters, wait=10.0):
    path = os.path.join(os.environ.get("TMPDIR") or "/tmp", "SafeQClientUI")
    deadline = time.monotonic() + wait
    while True:
        sock = socket.socket(socket.AF_UNIX, socket.SOCK_SEQPACKET)
        try:
            sock.connect(path)
            break
        except OSError:
            sock.close()
            if time.monotonic() > deadline:
                raise
            time.sleep(0.1)
    with sock:
        sock.send(encode(name, parameters))
        return decode(sock.recv(1 << 20))


def main(argv):
    if len(argv) < 2:
        print(__doc__)
        return 2
    kind, name, parameters = send(argv[1], [arg.split("=", 1) for arg in argv[2:]])
    print(kind, name)
    for key, value in parameters:
        print(key + "=" + value)
    return 0 if kind == "RESPONSE" else 1


if __name__ == "__main__":
    sys.exit(main(sys.argv))
