#!/bin/bash
# Starts the stand-in front (stubs/Front, built with the solution) in the background with the
# certificates of CERTDIR (stubs/certs.sh) and a log folder LOGDIR, and prints the line
# "http_proxy=http://127.0.0.1:PORT" to export. Stop it with: pkill -f Front.exe
HIER=$(cd "$(dirname "$0")" && pwd)
UIT=$(mktemp)
mono "$HIER/Front/bin/Debug/net48/Front.exe" "$1" "$2" "$HIER/sbvz-register.txt" > "$UIT" &
until [ -s "$UIT" ]; do sleep 0.2; done
head -n 1 "$UIT"
