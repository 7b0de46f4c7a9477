#!/usr/bin/env bash
# Test command: starts a MariaDB server of its own on 127.0.0.1 (own data folder and port)
# and the Open Library stand-in (stubs/OpenLibraryStub), hands both to the tests through
# environment variables, runs dotnet test and stops
# everything it started, also on failure. Settings and logs go to a temporary folder.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
work=$(mktemp -d)
pids=()

cleanup() {
  for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
  wait 2>/dev/null || true
  rm -rf "$work"
}
trap cleanup EXIT

free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }

# ── MariaDB ──
if ! [ -x /usr/sbin/mariadbd ]; then
  sudo=$([ "$(id -u)" = 0 ] || echo sudo)
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q mariadb-server
fi

db_port=$(free_port)
me=$(whoami)
mariadb-install-db --no-defaults --datadir="$work/db" --user="$me" --skip-test-db > "$work/db-install.log" 2>&1
/usr/sbin/mariadbd --no-defaults --datadir="$work/db" --socket="$work/db.sock" --pid-file="$work/db.pid" \
  --port="$db_port" --bind-address=127.0.0.1 --user="$me" --skip-log-bin > "$work/db.log" 2>&1 &
pids+=($!)

for _ in $(seq 1 60); do
  mariadb-admin --no-defaults --socket="$work/db.sock" -u "$me" ping > /dev/null 2>&1 && break
  sleep 0.5
done
mariadb --no-defaults --socket="$work/db.sock" -u "$me" -e "
  CREATE USER 'dorrira'@'%' IDENTIFIED BY 'dorrira-test';
  GRANT ALL PRIVILEGES ON *.* TO 'dorrira'@'%';"

export DORRIRA_TEST_DB_HOST=127.0.0.1 DORRIRA_TEST_DB_PORT="$db_port"
export DORRIRA_TEST_DB_USER=dorrira DORRIRA_TEST_DB_PASSWORD=dorrira-test
# ── Open Library stand-in (also serves the update check's latest.json) ──
stub_port=$(free_port)
dotnet build "$root/stubs/OpenLibraryStub" -o "$work/stub" --nologo -v q > "$work/stub-build.log" 2>&1 \
  || { cat "$work/stub-build.log"; exit 1; }
dotnet "$work/stub/OpenLibraryStub.dll" "$stub_port" > "$work/stub.log" 2>&1 &
pids+=($!)
for _ in $(seq 1 60); do
  curl -s -o /dev/null "http://127.0.0.1:$stub_port/" && break
  sleep 0.5
done
export DORRIRA_OPENLIBRARY_URL="http://127.0.0.1:$stub_port"
export DORRIRA_UPDATE_URL="http://127.0.0.1:$stub_port/update/latest.json"

export XDG_CONFIG_HOME="$work/config"
mkdir -p "$XDG_CONFIG_HOME"

dotnet test "$root/tests/Dorrira.Tests" "$@"
