#!/usr/bin/env python3
"""SMS gateway stand-in (the real gateway can't be reached here). Records every message that
SMSHelpers posts (sender numara and baslik, recipients numaralar, text mesaj) and shows them all,
one JSON object a line, at GET /. Usage: sms_gateway.py [port], 8090 by default (the "SMS Adres"
setting in src/Web.config)."""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

received = []


class Gateway(BaseHTTPRequestHandler):
    def do_POST(self):
        form = parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode(), keep_blank_values=True)
        received.append({"numara": form["numara"][0], "baslik": form["baslik"][0],
                         "numaralar": [n for n in form["numaralar"][0].split(",") if n], "mesaj": form["mesaj"][0]})
        self.answer("OK")

    def do_GET(self):
        self.answer("".join(json.dumps(m, ensure_ascii=False) + "\n" for m in received))

    def answer(self, text):
        body = text.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8090), Gateway).serve_forever()
