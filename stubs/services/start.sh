#!/usr/bin/env bash
# Brings up the game's servers on this machine (PostgreSQL + parse-server, s3rver) and seeds sample content; safe to run again.
set -euo pipefail
cd "$(dirname "$0")"
. ./env.sh
mkdir -p run

# PostgreSQL from Debian, the system cluster "main", a role and database "parse".
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
PGVER=$(ls /usr/lib/postgresql | sort -V | tail -1)
if [ -z "$(pg_lsclusters -h | awk -v v="$PGVER" '$1 == v && $2 == "main"')" ]; then
	pg_createcluster "$PGVER" main
fi
PGPORT=$(pg_lsclusters -h | awk -v v="$PGVER" '$1 == v && $2 == "main" { print $3 }')
if ! pg_isready -q -h 127.0.0.1 -p "$PGPORT"; then
	# A socket lock left by a postmaster that is gone (a machine restored from a snapshot) stops the start once its PID is reused.
	lock=/var/run/postgresql/.s.PGSQL.$PGPORT.lock
	[ ! -f "$lock" ] || [ "$(ps -o comm= -p "$(head -1 "$lock")")" = postgres ] || rm -f "$lock"
	pg_ctlcluster "$PGVER" main start
fi
for i in $(seq 30); do pg_isready -q -h 127.0.0.1 -p "$PGPORT" && break; sleep 1; done
pg_isready -h 127.0.0.1 -p "$PGPORT" || { echo "PostgreSQL did not start" >&2; exit 1; }
pgsql() { (cd / && runuser -u postgres -- psql -p "$PGPORT" -tAc "$1"); }
[ "$(pgsql "SELECT 1 FROM pg_roles WHERE rolname = 'parse'")" = 1 ] || pgsql "CREATE ROLE parse LOGIN PASSWORD 'parse'"
[ "$(pgsql "SELECT 1 FROM pg_database WHERE datname = 'parse'")" = 1 ] || pgsql "CREATE DATABASE parse OWNER parse"

[ -d node_modules ] || npm ci --no-audit --no-fund

parse_up() { curl -sf "$PARSE_SERVER_URL/health" >/dev/null; }
s3_up() { curl -s -o /dev/null http://127.0.0.1:4568/; }

if ! parse_up; then
	PARSE_SERVER_LOGS_FOLDER=run/logs nohup node_modules/.bin/parse-server \
		--appId "$PARSE_APPLICATION_ID" --masterKey "$PARSE_MASTER_KEY" \
		--databaseURI "postgres://parse:parse@127.0.0.1:$PGPORT/parse" \
		--host 127.0.0.1 --port 1337 --mountPath /parse --serverURL "$PARSE_SERVER_URL" \
		>run/parse.log 2>&1 &
	echo $! >run/parse.pid
fi
if ! s3_up; then
	nohup node s3.js >run/s3.log 2>&1 &
	echo $! >run/s3.pid
fi

for i in $(seq 60); do parse_up && s3_up && break; sleep 1; done
parse_up || { echo "parse-server is not answering at $PARSE_SERVER_URL; see $PWD/run/parse.log" >&2; tail -20 run/parse.log >&2; exit 1; }
s3_up || { echo "s3rver is not answering at 127.0.0.1:4568; see $PWD/run/s3.log" >&2; tail -20 run/s3.log >&2; exit 1; }
echo "parse-server at $PARSE_SERVER_URL, s3rver at $S3_BASE_URL"

node seed.js
