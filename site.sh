#!/usr/bin/env bash
# Builds the site and runs it with what it needs: MariaDB, the SQL Server stand-in, the SMS
# stand-in, Mono's FastCGI server and nginx.
#   ./site.sh build   builds everything
#   ./site.sh start   builds, starts everything on the data under .run/ and stays up until stopped
#   ./site.sh test    the same on fresh run-time data, runs the tests, stops, exits with their status
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
SITE=$ROOT/002_eStockAppAPIControllers
setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$SITE/Web.config"; }
DBUSER=$(setting ServerUName)
DBPASS=$(setting SqlPassword)
DB=$(setting DatabaseName)
PIDS=()

install_missing() {
  local missing=()
  for p in mono-complete mono-fastcgi-server4 nginx mariadb-server mariadb-client; do
    dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
  done
  if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${missing[@]}"
  fi
}

build() {
  dotnet build "$ROOT/eStockApp.slnx" -c Release
}

wait_for() { # what, command
  for _ in $(seq 1 120); do
    if eval "$2" >/dev/null 2>&1; then return 0; fi
    sleep 1
  done
  echo "$1 did not come up" >&2
  exit 1
}

stop_all() {
  for pid in "${PIDS[@]}"; do kill "$pid" 2>/dev/null || true; done
  for pid in "${PIDS[@]}"; do wait "$pid" 2>/dev/null || true; done
}

start_all() {
  mkdir -p "$RUN"
  local fresh=0
  if [ ! -d "$RUN/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$RUN/mysql" --user=root >"$RUN/mysql-install.log"
    fresh=1
  fi
  mariadbd --no-defaults --datadir="$RUN/mysql" --port=13306 --bind-address=127.0.0.1 \
    --socket="$RUN/mysql.sock" --pid-file="$RUN/mysql.pid" --user=root --skip-name-resolve \
    --character-set-server=utf8mb4 --log-error="$RUN/mysql.log" &
  PIDS+=($!)
  wait_for MariaDB "mariadb-admin --no-defaults --socket=$RUN/mysql.sock ping"
  if [ $fresh = 1 ]; then
    mariadb --no-defaults --socket="$RUN/mysql.sock" -e "CREATE DATABASE \`$DB\`; CREATE USER '$DBUSER'@'%' IDENTIFIED BY '$DBPASS'; GRANT ALL ON \`$DB\`.* TO '$DBUSER'@'%';"
    for f in "$ROOT"/001_eStockAppBLL/Database/*.sql; do
      [ -e "$f" ] || continue
      mariadb --no-defaults --socket="$RUN/mysql.sock" "$DB" <"$f"
    done
  fi
  dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" 127.0.0.1:1433 127.0.0.1:13306 >"$RUN/sqlserver.log" 2>&1 &
  PIDS+=($!)
  dotnet "$ROOT/stubs/Sms/bin/Release/net10.0/Sms.dll" 127.0.0.1:8090 "$RUN/sms.log" >"$RUN/sms-server.log" 2>&1 &
  PIDS+=($!)
  fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:9090 /logfile="$RUN/fastcgi.log" >"$RUN/fastcgi.out" 2>&1 &
  PIDS+=($!)
  mkdir -p "$RUN/nginx"
  cat >"$RUN/nginx.conf" <<CONF
user root;
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:8080;
    root $SITE;
    fastcgi_read_timeout 300s;
    location /Adminapi/Images/ {
      alias $SITE/Images/;
    }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9090;
    }
  }
}
CONF
  nginx -c "$RUN/nginx.conf" -p "$RUN" &
  PIDS+=($!)
  wait_for "The site" "curl -sf -X POST -H 'Content-Type: application/json' -d '{}' http://127.0.0.1:8080/api/Banner/test"
}

case "${1:-}" in
  build)
    install_missing
    build
    ;;
  start)
    install_missing
    build
    trap stop_all EXIT
    start_all
    echo "The site is up at http://127.0.0.1:8080/ (stop with Ctrl+C)"
    wait
    ;;
  test)
    install_missing
    build
    rm -rf "$RUN"
    trap stop_all EXIT
    start_all
    status=0
    dotnet test "$ROOT/tests/eStockApp.Tests/eStockApp.Tests.csproj" -c Release --no-build || status=$?
    exit $status
    ;;
  *)
    echo "usage: $0 build|start|test" >&2
    exit 2
    ;;
esac
