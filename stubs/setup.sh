#!/bin/bash
# Stand-in setup: installs from Debian what the builds, tests and runs need, registers
# Debian's SQLite ODBC driver under the Access driver name, so the code's own connection string
# "Driver={Microsoft Access Driver (*.mdb)};DBQ=..." opens an SQLite file here (there is no
# Access engine on Linux), and Word's App Paths key. Safe to run twice; works on x86 and Arm.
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
# Word's App Paths key in the Mono registry (machine-wide under /etc/mono/registry), so MeldaRix's
# IsOfficeInstalled finds the Word stand-in of stubs/Office.
csharp -e 'Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe", "", "OfficeStandIn.dll");'
