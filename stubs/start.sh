#!/usr/bin/env bash
# Starts the stand-ins for SQL Server: MariaDB (data folder outside git) with database `mfcomp`
# re-created from db/*.sql, and the TDS server of stubs/SqlServer on 127.0.0.1.
# Idempotent; run from anywhere. Settings: MFCOMP_DATA (default /tmp/mfcomp-data),
# MFCOMP_TDS_PORT (default 14330). Logs go to the data folder. Installs nothing.
set -euo pipefail
export LC_ALL=C                           # db/*.sql in byte order of their names
repo=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
data=${MFCOMP_DATA:-/tmp/mfcomp-data}
port=${MFCOMP_TDS_PORT:-14330}
mkdir -p "$data"
data=$(cd "$data" && pwd)
exec 9>"$data/start.lock"
flock 9                                   # one start at a time per data folder
sql() { mariadb --protocol=socket --socket="$data/sock" -uroot --default-character-set=utf8mb4 "$@"; }
answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_for() { # what, then a command that succeeds when it is there
  local what=$1; shift
  for _ in $(seq 1 120); do "$@" && return 0; sleep 0.5; done
  echo "start.sh: $what did not come up (logs in $data)" >&2; exit 1
}

if [ ! -d "$data/mysql" ]; then
  mariadb-install-db --user=root --datadir="$data" --auth-root-authentication-method=normal >"$data/install.log" 2>&1
fi
if ! sql -e 'SELECT 1' >/dev/null 2>&1; then
  setsid nohup mariadbd --user=root --datadir="$data" --socket="$data/sock" --port=13306 --bind-address=127.0.0.1 \
    >>"$data/mariadb.log" 2>&1 </dev/null 9>&- &
  wait_for MariaDB eval 'sql -e "SELECT 1" >/dev/null 2>&1'
fi

sql -e 'DROP DATABASE IF EXISTS mfcomp; CREATE DATABASE mfcomp CHARACTER SET utf8mb4'
for f in "$repo"/db/*.sql; do
  [ -e "$f" ] || continue
  sql mfcomp <"$f" || { echo "start.sh: loading $f failed" >&2; exit 1; }
done

# A TDS server started here before keeps running (pooled client connections stay good); it is told
# to forget the dropped database's procedure lists, or restarted when the build is newer than it.
dll="$repo/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll"
pid=$(cat "$data/tds.pid" 2>/dev/null || true)
case "$(ps -o args= -p "${pid:-0}" 2>/dev/null)" in *SqlServer.dll*) ;; *) pid= ;; esac
dotnet build "$repo/stubs/SqlServer/SqlServer.csproj" -c Release -v q -nologo >"$data/build.log" 2>&1 \
  || { cat "$data/build.log" >&2; exit 1; }
if [ -n "$pid" ] && [ "$dll" -nt "$data/tds.pid" ]; then
  kill "$pid"
  wait_for "the old TDS server's stop" eval '! answers "$port"'
  pid=
fi
if [ -n "$pid" ]; then
  kill -HUP "$pid"
elif ! answers "$port"; then
  MFCOMP_TDS_PORT=$port setsid dotnet "$dll" >>"$data/tds.log" 2>&1 </dev/null 9>&- &
  echo $! >"$data/tds.pid"
  wait_for "the TDS server" answers "$port"
fi
echo "MariaDB (socket $data/sock, port 13306) and the TDS server (127.0.0.1:$port) are running."
