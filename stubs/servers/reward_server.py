#!/usr/bin/env python3
"""Stand-in for the partner reward check (http://rewards.example:33364/GameData/GameReward.aspx):
answers a POST with form fields idx (the last 12 characters of the device UID, upper case) and
gameid with the reward from rewards.json beside this file, paid once per (idx, gameid);
afterwards, and for unknown pairs, it answers 0 ("not yet").
Usage: reward_server.py [PORT] (default 8702)."""
import http.server
import json
import os
import sys
import threading
import urllib.parse

PATH = "/GameData/GameReward.aspx"


def load_rewards():
    path = os.path.join(os.path.dirname(os.path.abspath(__file__)), "rewards.json")
    with open(path, encoding="utf-8") as f:
        entries = json.load(f)["rewards"]
    return {(e["idx"].upper(), str(e["gameid"])): int(e["reward"]) for e in entries}


REWARDS = load_rewards()
LOCK = threading.Lock()


class RewardHandler(http.server.BaseHTTPRequestHandler):
    def log_message(self, format, *args):
        pass

    def reply(self, status, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        if urllib.parse.urlsplit(self.path).path != PATH:
            self.reply(404, "not found")
            return
        length = int(self.headers.get("Content-Length") or 0)
        form = urllib.parse.parse_qs(self.rfile.read(length).decode("utf-8"))
        if "idx" not in form or "gameid" not in form:
            self.reply(400, "missing idx or gameid")
            return
        key = (form["idx"][0].upper(), form["gameid"][0])
        with LOCK:
            reward = REWARDS.pop(key, 0)
        self.reply(200, str(reward))


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8702
    http.server.ThreadingHTTPServer(("127.0.0.1", port), RewardHandler).serve_forever()


if __name__ == "__main__":
    main()
