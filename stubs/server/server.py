#!/usr/bin/env python3
"""Stand-in for the vendor's server (telemetry, reports, update check and download), on 127.0.0.1.

    server.py PORT RECEIVED_FILE [--version V] [--notes TEXT] [--installer FILE]

POST /officetab/<kind> (registration, feedback, report, install, consent, delete) appends one line
to RECEIVED_FILE: the kind, then the request's fields as JSON. GET /officetab/version answers the
offered version, its notes and the installer's address as key=value lines; GET
/officetab/setup.exe serves the installer FILE with its length."""
import argparse
import json
import os
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl

parser = argparse.ArgumentParser()
parser.add_argument("port", type=int)
parser.add_argument("received")
parser.add_argument("--version", default="1.0.1")
parser.add_argument("--notes", default="")
parser.add_argument("--installer", default="setup.exe")
args = parser.parse_args()


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        kind = self.path.rsplit("/", 1)[-1]
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        fields = json.dumps(dict(parse_qsl(body, keep_blank_values=True)), ensure_ascii=False)
        with open(args.received, "a", encoding="utf-8") as f:
            f.write(kind + " " + fields + "\n")
        self.answer(b"ok")

    def do_GET(self):
        if self.path == "/officetab/version":
            url = "http://127.0.0.1:%d/officetab/setup.exe" % args.port
            self.answer(("version=%s\nnotes=%s\nurl=%s\n" % (args.version, args.notes, url)).encode("utf-8"))
        elif self.path == "/officetab/setup.exe" and os.path.isfile(args.installer):
            with open(args.installer, "rb") as f:
                self.answer(f.read(), "application/octet-stream")
        else:
            self.send_error(404)

    def answer(self, data, content_type="text/plain; charset=utf-8"):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
