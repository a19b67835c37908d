#!/bin/bash
# Stand-in for the practice's data folder: makes DIR (first argument) with Special/, the Access
# file ZENVOBEX.mdb (SQLite, stubs/access-schema.sql) and ZENVOBEXSettings.ini naming MariaDB
# database DB (second argument, default zenvobex, made with the schema when missing), then sets
# the registry values that the programs read (Lokatie, BestandsNaam, ZENVOBEXDataLokaal) in the
# Mono registry of $HOME.
set -e
DIR=$(mkdir -p "$1" && cd "$1" && pwd)
DB=${2:-zenvobex}
PORT=${MARIADB_PORT:-3306}
HIER=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$DIR/Special/Sjablonen" "$DIR/Special/Emails"
sqlite3 "$DIR/ZENVOBEX.mdb" < "$HIER/access-schema.sql"
printf '[MariaDB]\nServer=127.0.0.1\nDatabase=%s\nPoort=%s\n' "$DB" "$PORT" > "$DIR/ZENVOBEXSettings.ini"
if mariadb -h127.0.0.1 -P"$PORT" -uroot -p'<db-password>' -e "CREATE DATABASE IF NOT EXISTS \`$DB\`" 2>/dev/null; then
    mariadb -h127.0.0.1 -P"$PORT" -uroot -p'<db-password>' "$DB" < "$HIER/../003_NorteBex/schema.sql"
fi
K='@"HKEY_CURRENT_USER\Software\VB and VBA Program Settings\ZENVOBEXWind!\StartUp"'
csharp -e "Microsoft.Win32.Registry.SetValue($K, \"Lokatie\", \"$DIR/\");
Microsoft.Win32.Registry.SetValue($K, \"BestandsNaam\", \"ZENVOBEX.mdb;Database=$DIR/ZENVOBEX.mdb\");
Microsoft.Win32.Registry.SetValue($K, \"ZENVOBEXDataLokaal\", \"$DIR\");"
