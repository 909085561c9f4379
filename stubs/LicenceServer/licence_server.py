#!/usr/bin/env python3
"""Stand-in for the licence server's registration web service (it cannot be had here).

It is not the real server: it listens on 127.0.0.1 on the port it is given and answers every call
to /Services/RegisterUkeyService.asmx with a SOAP 1.1 fault that refuses the licence. It grants
nothing, ever.
    python3 licence_server.py PORT
"""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PATH = "/Services/RegisterUkeyService.asmx"
FAULT = ('<?xml version="1.0" encoding="utf-8"?>'
         '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
         '<soap:Fault><faultcode>soap:Server</faultcode>'
         '<faultstring>Licence refused: this server grants no licence.</faultstring>'
         '</soap:Fault></soap:Body></soap:Envelope>').encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    def answer(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if self.path.split("?")[0] != PATH:
            self.send_error(404)
            return
        self.send_response(500)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(FAULT)))
        self.end_headers()
        self.wfile.write(FAULT)

    do_GET = do_POST = answer


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print("licence server stand-in on 127.0.0.1:%d" % server.server_port, flush=True)
    server.serve_forever()
