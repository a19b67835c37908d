#!/bin/bash
# Stand-in: starts Debian's MariaDB server on 127.0.0.1 (port MARIADB_PORT, default 3306) with a
# data folder of its own (first argument, default /tmp/zenvobex-mariadb), lets root log in over
# TCP with the password that DatabaseDLL.ConnectMaria sends, and makes the database "zenvobex"
# with the schema of 003_NorteBex/schema.sql. Safe to run twice.
set -e
DATA=${1:-/tmp/zenvobex-mariadb}
PORT=${MARIADB_PORT:-3306}
HIER=$(cd "$(dirname "$0")" && pwd)
if ! mariadb-admin --socket="$DATA/s.sock" -uroot ping >/dev/null 2>&1; then
    mkdir -p "$DATA"
    [ -d "$DATA/mysql" ] || mariadb-install-db --datadir="$DATA" --user=root >/dev/null
    mariadbd --datadir="$DATA" --socket="$DATA/s.sock" --port="$PORT" --bind-address=127.0.0.1 \
        --user=root --skip-log-bin --skip-name-resolve >"$DATA/server.log" 2>&1 &
    for i in $(seq 60); do
        mariadb-admin --socket="$DATA/s.sock" -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi
mariadb --socket="$DATA/s.sock" -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'root'@'127.0.0.1' IDENTIFIED BY '<db-password>';
GRANT ALL ON *.* TO 'root'@'127.0.0.1' WITH GRANT OPTION;
CREATE DATABASE IF NOT EXISTS zenvobex;
SQL
mariadb --socket="$DATA/s.sock" -uroot zenvobex < "$HIER/../003_NorteBex/schema.sql"
