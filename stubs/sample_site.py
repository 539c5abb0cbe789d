#!/usr/bin/env python3
"""Stand-in for the sample site (www.sample-site.example), a server that can't be had here.

Serves the files under stubs/sample-site/ by the path of the requested URL, on 127.0.0.1,
both to plain requests and to the absolute-URL requests that a client sends to an HTTP proxy,
so the program reaches it with its own URL when started with http_proxy=http://127.0.0.1:PORT.

Usage: python3 stubs/sample_site.py [PORT]   (PORT defaults to 8080)
"""
import functools
import os
import sys
import urllib.parse
from http.server import HTTPServer, SimpleHTTPRequestHandler


class Handler(SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # A proxy request names the whole URL; only its path picks the file.
        return super().translate_path(urllib.parse.urlsplit(path).path)


root = os.path.join(os.path.dirname(os.path.abspath(__file__)), "sample-site")
port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
HTTPServer(("127.0.0.1", port), functools.partial(Handler, directory=root)).serve_forever()
