#!/bin/bash
# Stand-in setup: installs from Debian what the builds, tests and runs need, and registers
# Debian's SQLite ODBC driver under the Access driver name, so the code's own connection string
# "Driver={Microsoft Access Driver (*.mdb)};DBQ=..." opens an SQLite file here (there is no
# Access engine on Linux). Safe to run twice; works on x86 and Arm.
set -e
PAKKETTEN="mono-complete xvfb xauth unixodbc libsqliteodbc sqlite3 mariadb-server imagemagick icewm xdotool openssl curl xclip tesseract-ocr ca-certificates-mono"
ONTBREEKT=""
for p in $PAKKETTEN; do dpkg -s "$p" >/dev/null 2>&1 || ONTBREEKT="$ONTBREEKT $p"; done
if [ -n "$ONTBREEKT" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $ONTBREEKT >/dev/null
fi
DRIVER=$(dpkg -L libsqliteodbc | grep '/libsqlite3odbc.so$' | head -n 1)
if ! grep -q '^\[Microsoft Access Driver (\*.mdb)\]' /etc/odbcinst.ini 2>/dev/null; then
    printf '[Microsoft Access Driver (*.mdb)]\nDescription=SQLite3 as a stand-in for Access\nDriver=%s\n' "$DRIVER" >> /etc/odbcinst.ini
fi
