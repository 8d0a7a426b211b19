#!/usr/bin/env bash
# Starts and stops the stand-ins the programs and tests talk to:
#   PostgreSQL (a cluster of the project's own, 127.0.0.1:5433, behind the SQL Server stand-in),
#   Redis (127.0.0.1:6379), the SQL Server stand-in stubs/SqlServer (127.0.0.1:1433),
#   and the PLC stand-in stubs/Plc.
# Usage: bash scripts/stand-ins.sh start|stop|status|fresh
#   fresh = stop the SQL stand-in, drop its database, start again: Database/*.sql are applied anew.
# Work folder (cluster, logs, pids): $AWS_WORK, default /tmp/aws-standins. Runs as root or as a user.
set -u
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
WORK="${AWS_WORK:-/tmp/aws-standins}"
PGBIN="$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)"
PGDATA="$WORK/pg"
PGPORT=5433
SQLPORT=1433
PGDB=aws_v5
SQLBIN="$WORK/sqlserver"
mkdir -p "$WORK"

# Runs a PostgreSQL tool as the cluster's owner (initdb refuses root).
as_pg() {
  if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_port() { # port seconds
  local i
  for ((i = 0; i < $2 * 10; i++)); do port_open "$1" && return 0; sleep 0.1; done
  return 1
}

start_pg() {
  if [ ! -s "$PGDATA/PG_VERSION" ]; then
    mkdir -p "$PGDATA"
    [ "$(id -u)" = 0 ] && chown postgres: "$WORK" "$PGDATA"
    as_pg "$PGBIN/initdb" -D "$PGDATA" -U postgres --auth=trust --encoding=UTF8 --locale=C.UTF-8 >"$WORK/initdb.log" 2>&1 \
      || { cat "$WORK/initdb.log"; return 1; }
  fi
  if ! as_pg "$PGBIN/pg_ctl" -D "$PGDATA" status >/dev/null 2>&1; then
    as_pg "$PGBIN/pg_ctl" -D "$PGDATA" -l "$PGDATA/server.log" -w \
      -o "-p $PGPORT -c max_connections=200 -c listen_addresses=127.0.0.1 -c unix_socket_directories=$PGDATA" start >/dev/null \
      || { tail -20 "$PGDATA/server.log"; return 1; }
  fi
}

stop_pg() {
  [ -s "$PGDATA/PG_VERSION" ] && as_pg "$PGBIN/pg_ctl" -D "$PGDATA" -m fast stop >/dev/null 2>&1
  return 0
}

start_redis() {
  port_open 6379 && return 0
  redis-server --port 6379 --bind 127.0.0.1 --daemonize yes --save '' --appendonly no \
    --pidfile "$WORK/redis.pid" --logfile "$WORK/redis.log" >/dev/null && wait_port 6379 10
}

stop_redis() {
  [ -f "$WORK/redis.pid" ] && kill "$(cat "$WORK/redis.pid")" 2>/dev/null
  rm -f "$WORK/redis.pid"
  return 0
}

# Builds a stand-in when its output is missing or older than a source file.
build() { # project output-folder output-file
  if [ ! -f "$2/$3" ] || [ -n "$(find "$(dirname "$1")" -name '*.cs*' -newer "$2/$3" -not -path '*/obj/*' -not -path '*/bin/*')" ]; then
    dotnet build "$1" -c Release -o "$2" -nologo -v q >"$2-build.log" 2>&1 || { tail -30 "$2-build.log"; return 1; }
  fi
}

start_sql() {
  port_open $SQLPORT && return 0
  build "$ROOT/stubs/SqlServer/SqlServer.csproj" "$SQLBIN" SqlServerStandIn.dll || return 1
  nohup dotnet "$SQLBIN/SqlServerStandIn.dll" "Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=$PGDB" \
    "$ROOT/Database" >"$WORK/sqlserver.log" 2>&1 &
  echo $! >"$WORK/sqlserver.pid"
  if ! wait_port $SQLPORT 120; then tail -30 "$WORK/sqlserver.log"; return 1; fi
  grep -h 'script error' "$WORK/sqlserver.log" && echo "(see $WORK/sqlserver.log)"
  return 0
}

stop_sql() {
  [ -f "$WORK/sqlserver.pid" ] && kill "$(cat "$WORK/sqlserver.pid")" 2>/dev/null
  rm -f "$WORK/sqlserver.pid"
  local i; for ((i = 0; i < 50; i++)); do port_open $SQLPORT || break; sleep 0.1; done
  return 0
}

start_plc() {
  [ -f "$WORK/plc.pid" ] && kill -0 "$(cat "$WORK/plc.pid")" 2>/dev/null && return 0
  build "$ROOT/stubs/Plc/Plc.csproj" "$WORK/plc" Plc.exe || return 1
  nohup mono "$WORK/plc/Plc.exe" 127.0.0.1:6379 >"$WORK/plc.log" 2>&1 &
  echo $! >"$WORK/plc.pid"
}

stop_plc() {
  [ -f "$WORK/plc.pid" ] && kill "$(cat "$WORK/plc.pid")" 2>/dev/null
  rm -f "$WORK/plc.pid"
  return 0
}

case "${1:-}" in
  start)
    start_pg || { echo "PostgreSQL failed to start"; exit 1; }
    start_redis || { echo "Redis failed to start"; exit 1; }
    start_sql || { echo "SQL Server stand-in failed to start"; exit 1; }
    start_plc || { echo "PLC stand-in failed to start"; exit 1; }
    echo "stand-ins up: SQL Server stand-in 127.0.0.1:$SQLPORT (PostgreSQL 127.0.0.1:$PGPORT), Redis 127.0.0.1:6379 (work folder $WORK)"
    ;;
  stop)
    stop_plc; stop_sql; stop_redis; stop_pg
    echo "stand-ins stopped"
    ;;
  fresh)
    stop_sql
    start_pg || exit 1
    as_pg "$PGBIN/psql" -h 127.0.0.1 -p $PGPORT -U postgres -d postgres -qc "DROP DATABASE IF EXISTS $PGDB WITH (FORCE)" || exit 1
    start_sql || exit 1
    echo "database $PGDB made anew from Database/*.sql"
    ;;
  status)
    for p in $PGPORT 6379 $SQLPORT; do port_open $p && echo "$p up" || echo "$p down"; done
    ;;
  *)
    echo "usage: $0 start|stop|status|fresh" >&2; exit 2
    ;;
esac
