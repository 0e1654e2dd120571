#!/usr/bin/env python3
# A small stand-in for the outside "what is my IP address" web service that CagedMath's
# multiplayer lobby asks for the host's address. It answers every GET with the caller's own
# address as plain text. Start it with `python3 stubs/ip-echo/ip-echo.py [port]` (default 14253)
# and start the game with CAGEDMATH_IP_URL=http://127.0.0.1:14253/ so the lobby asks it.
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = self.client_address[0].encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("", int(sys.argv[1]) if len(sys.argv) > 1 else 14253), Handler).serve_forever()
