#!/usr/bin/env python3
"""Stand-in, on 127.0.0.1, for the two web services that src/form1.cs calls; this machine reaches neither.

GET /tok/<secret> answers {"token":"<code>"} with the current TOTP code of a base32 secret (RFC 6238:
HMAC-SHA1, 30-second steps, 6 digits), or 400 when the secret is not base32.
GET /ip answers {"ip":"<caller's address>","accuracyRadius":0}.

Usage: stubs/server.py PORT
"""
import base64
import hmac
import struct
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def totp(secret):
    key = base64.b32decode(secret + '=' * (-len(secret) % 8), casefold=True)
    mac = hmac.digest(key, struct.pack('>Q', int(time.time()) // 30), 'sha1')
    offset = mac[-1] & 15
    return '%06d' % ((struct.unpack('>I', mac[offset:offset + 4])[0] & 0x7fffffff) % 1000000)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        try:
            if self.path.startswith('/tok/'):
                body = '{"token":"%s"}' % totp(self.path[len('/tok/'):])
            elif self.path == '/ip':
                body = '{"ip":"%s","accuracyRadius":0}' % self.client_address[0]
            else:
                return self.send_error(404)
        except ValueError:  # what b32decode raises for a secret that is not base32
            return self.send_error(400, 'the secret is not base32')
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.end_headers()
        self.wfile.write(body.encode())


server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
print('listening on port', sys.argv[1], flush=True)
server.serve_forever()
