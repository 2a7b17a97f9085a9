# Stand-in for the game's update server (the list of updates and their zip files): serves this
# folder's files over HTTP as a proxy, by the path of the requested address, so a game started
# with http_proxy=http://localhost:PORT gets http://updates.example/TLFUpdatesList.xml from here.
#   python3 stubs/UpdateServer/server.py [PORT]   (default 8080; 0 takes a free port)
# It listens on 127.0.0.1 only and prints the port it serves on.
import functools
import http.server
import os
import sys
import urllib.parse


class ProxyRequestHandler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # A proxy request line names the full address; only its path picks the file.
        return super().translate_path(urllib.parse.urlsplit(path).path)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
handler = functools.partial(ProxyRequestHandler, directory=os.path.dirname(os.path.abspath(__file__)))
with http.server.ThreadingHTTPServer(("127.0.0.1", port), handler) as server:
    print("Update server on port", server.server_address[1], flush=True)
    server.serve_forever()
