#!/usr/bin/env python3
"""Stand-in for the cross-promotion CDN (https://cdn.example): serves the folder cdn/ beside this
file on 127.0.0.1. Usage: cdn_server.py [PORT] (default 8701)."""
import functools
import http.server
import os
import sys


class QuietHandler(http.server.SimpleHTTPRequestHandler):
    def log_message(self, format, *args):
        pass


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8701
    root = os.path.join(os.path.dirname(os.path.abspath(__file__)), "cdn")
    handler = functools.partial(QuietHandler, directory=root)
    http.server.ThreadingHTTPServer(("127.0.0.1", port), handler).serve_forever()


if __name__ == "__main__":
    main()
