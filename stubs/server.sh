#!/usr/bin/env bash
# Stand-in for the file server that hosts BT_Home.zip: zips the sample folder stubs/BT_Home/
# and serves it with Python's own http.server on 127.0.0.1. Usage: bash stubs/server.sh PORT
cd "$(dirname "$0")" || exit 1
python3 -m zipfile -c BT_Home.zip BT_Home || exit 1
exec python3 -m http.server "$1" --bind 127.0.0.1
