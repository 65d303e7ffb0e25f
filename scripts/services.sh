#!/usr/bin/env bash
# Usage: services.sh [--reset] DBNAME
# Installs and starts MariaDB if needed, creates the user and the database DBNAME with db/schema.sql and db/seed.sql
# (only when it does not exist yet; --reset drops and reloads it), then starts the web API stand-in.
# Settings: DB_HOST (127.0.0.1), DB_PORT (3306), DB_USER (game), DB_PASSWORD (game), WEBAPI_PORT (8081).
set -euo pipefail
cd "$(dirname "$0")/.."
RESET=0
if [ "${1:-}" = "--reset" ]; then RESET=1; shift; fi
DB="${1:?usage: services.sh [--reset] DBNAME}"
export DB_HOST="${DB_HOST:-127.0.0.1}" DB_PORT="${DB_PORT:-3306}" DB_USER="${DB_USER:-game}" DB_PASSWORD="${DB_PASSWORD:-game}"
export WEBAPI_PORT="${WEBAPI_PORT:-8081}"
mkdir -p .data

wait_for() # seconds, what, command...
{
    local n="$1" what="$2"; shift 2
    for _ in $(seq "$n"); do "$@" >/dev/null 2>&1 && return 0; sleep 1; done
    echo "$what did not answer" >&2; return 1
}

if ! command -v mysqld >/dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mysqladmin --host="$DB_HOST" --port="$DB_PORT" ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
    setsid mysqld_safe --port="$DB_PORT" </dev/null >.data/mariadb.log 2>&1 &
    wait_for 60 MariaDB mysqladmin --host="$DB_HOST" --port="$DB_PORT" ping
fi

SQL() { mysql -uroot -N -e "$1"; }
SQL "CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
     CREATE USER IF NOT EXISTS '$DB_USER'@'%' IDENTIFIED BY '$DB_PASSWORD';
     GRANT ALL ON \`$DB\`.* TO '$DB_USER'@'localhost'; GRANT ALL ON \`$DB\`.* TO '$DB_USER'@'%';"
if [ "$RESET" = 1 ]; then SQL "DROP DATABASE IF EXISTS \`$DB\`"; fi
if [ -z "$(SQL "SHOW DATABASES LIKE '$DB'")" ]; then
    SQL "CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4"
    cat db/schema.sql db/seed.sql | mysql -uroot "$DB" || { SQL "DROP DATABASE \`$DB\`"; exit 1; }
    echo "Database $DB loaded." >&2
fi

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$WEBAPI_PORT") 2>/dev/null; }
if ! port_open; then
    dotnet build stubs/WebApi/WebApi.csproj -nologo -v q >&2
    setsid dotnet stubs/WebApi/bin/Debug/net10.0/WebApi.dll </dev/null >.data/webapi.log 2>&1 &
    wait_for 60 "The web API stand-in" port_open
fi
echo "MariaDB on $DB_HOST:$DB_PORT (database $DB), web API stand-in on 127.0.0.1:$WEBAPI_PORT." >&2
