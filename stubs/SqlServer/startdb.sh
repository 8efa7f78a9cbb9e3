#!/bin/sh
# Starts the PostgreSQL cluster that stands in for SQL Server (port 5499, socket in /tmp), creates the
# database roadpay afresh and loads src/Schema.sql. Both connection sets of App.config point at it.
set -e
cd "$(dirname "$0")/../.."
DATA=/tmp/roadpay-pgdata
PORT=5499
BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
as_pg() { if [ "$(id -u)" = 0 ]; then su postgres -c "$1"; else sh -c "$1"; fi; }
if [ ! -f "$DATA/PG_VERSION" ]; then
    mkdir -p "$DATA"
    [ "$(id -u)" = 0 ] && chown postgres "$DATA"
    as_pg "$BIN/initdb -D $DATA -A trust -U postgres" >/dev/null
fi
if ! as_pg "$BIN/pg_ctl -D $DATA status" >/dev/null 2>&1; then
    as_pg "$BIN/pg_ctl -D $DATA -o '-p $PORT -k /tmp' -l $DATA/server.log -w start" >/dev/null
fi
PSQL="psql -q -h /tmp -p $PORT -U postgres -v ON_ERROR_STOP=1"
$PSQL -d postgres -c "set client_min_messages = warning" -c "drop database if exists roadpay" -c "create database roadpay"
$PSQL -d roadpay -f src/Schema.sql
