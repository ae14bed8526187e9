#!/bin/bash
# Stand-in for the client's company database server: PostgreSQL on 127.0.0.1:5432 with the database
# "zenterel" (role zenterel / zenterel) holding stubs/company.sql. Starts a server in $ZENTEREL_PGDATA
# (default /tmp/zenterel-pg) unless one is already listening. "db.sh --reset" reloads the database.
set -e
here=$(cd "$(dirname "$0")" && pwd)
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
PGDATA=${ZENTEREL_PGDATA:-/tmp/zenterel-pg}

as_pg() {
    if [ "$(id -u)" = 0 ]; then su postgres -s /bin/bash -c "$1"; else bash -c "$1"; fi
}
admin() {
    psql -h 127.0.0.1 -U postgres -d postgres -v ON_ERROR_STOP=1 -qtA "$@" 2>/dev/null \
        || as_pg "psql -d postgres -v ON_ERROR_STOP=1 -qtA $(printf '%q ' "$@")"
}

if ! "$PGBIN/pg_isready" -h 127.0.0.1 -p 5432 -q; then
    if [ ! -f "$PGDATA/PG_VERSION" ]; then
        mkdir -p "$PGDATA"
        [ "$(id -u)" = 0 ] && chown postgres "$PGDATA"
        as_pg "'$PGBIN/initdb' -D '$PGDATA' -A trust -U postgres >/dev/null"
    fi
    as_pg "'$PGBIN/pg_ctl' -D '$PGDATA' -o '-c listen_addresses=127.0.0.1 -p 5432 -k /tmp' -l '$PGDATA/server.log' -w start >/dev/null"
fi

if [ "$(admin -c "SELECT 1 FROM pg_roles WHERE rolname='zenterel'")" != "1" ]; then
    admin -c "CREATE ROLE zenterel LOGIN PASSWORD 'zenterel' CREATEDB"
fi
if [ "$1" = "--reset" ]; then
    admin -c "DROP DATABASE IF EXISTS zenterel"
fi
if [ "$(admin -c "SELECT 1 FROM pg_database WHERE datname='zenterel'")" != "1" ]; then
    admin -c "CREATE DATABASE zenterel OWNER zenterel"
    PGPASSWORD=zenterel psql -h 127.0.0.1 -U zenterel -d zenterel -v ON_ERROR_STOP=1 -q -f "$here/company.sql"
fi
echo "database: Host=127.0.0.1;Port=5432;Database=zenterel;Username=zenterel;Password=zenterel"
