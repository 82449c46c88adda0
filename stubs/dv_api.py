"""Stand-in for the DV (disbursement voucher) web API, for running and trying ChequePrinter here.

A small HTTP server on 127.0.0.1 that answers the two form posts of src/Api/ChequeApiClient.cs
from the vouchers in dv_data.json beside it:
  POST <path>/getdv_header  code=...  ->  {"data": [voucher headers whose code contains it]}
  POST <path>/getdv         id=...    ->  {"header": {...}, "data": [its lines]}
An unknown id or a missing form field gets an HTML error page.

Usage: python3 stubs/dv_api.py [port]   (default 8765; the path is that of ApiSettings.BaseUrl)
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
BASE = "/win_checqueprinter/Api/"

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "dv_data.json"), encoding="utf-8") as f:
    VOUCHERS = json.load(f)


def header(v):
    """A voucher without its lines, with the lines' amounts added up."""
    total = sum(float(line["amount"].replace(",", "")) for line in v["lines"])
    h = {k: val for k, val in v.items() if k != "lines"}
    h["amount"] = f"{total:,.2f}"
    return h


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8")).items()}
        endpoint = self.path[len(BASE):] if self.path.startswith(BASE) else None
        if endpoint == "getdv_header" and "code" in form:
            code = form["code"].strip().lower()
            self.reply(200, {"data": [header(v) for v in VOUCHERS if code in v["code"].lower()]})
        elif endpoint == "getdv" and "id" in form:
            match = [v for v in VOUCHERS if str(v["id"]).lower() == form["id"].strip().lower()]
            if match:
                self.reply(200, {"header": header(match[0]), "data": match[0]["lines"]})
            else:
                self.error_page(404, "Not Found", f"No voucher with id {form['id']}.")
        elif endpoint in ("getdv_header", "getdv"):
            self.error_page(400, "Bad Request", "A form field is missing.")
        else:
            self.error_page(404, "Not Found", f"No endpoint at {self.path}.")

    def reply(self, status, body):
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def error_page(self, status, reason, text):
        data = f"<html><head><title>{status} {reason}</title></head><body><h1>{reason}</h1><p>{text}</p></body></html>".encode("utf-8")
        self.send_response(status, reason)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    print(f"DV API stand-in on http://127.0.0.1:{PORT}{BASE}", flush=True)
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
