#!/usr/bin/env bash
# Builds, starts MariaDB (own data directory), loads the schema, starts the host (fastcgi-mono-server4 behind nginx)
# and the stand-ins, all on 127.0.0.1.
#   bash run.sh        start and stay up (Ctrl-C stops)
#   bash run.sh test [dotnet test args, e.g. --filter NAME]   start, run the tests, stop
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/.run"
DB_PORT=3307 FCGI_PORT=9000 HTTP_PORT=8088
export MONO_IOMAP=all
mkdir -p "$RUN/logs"

stop() {
  for p in "$RUN"/*.pid; do [ -f "$p" ] && kill "$(cat "$p")" 2>/dev/null || true; rm -f "$p"; done
  nginx -c "$RUN/nginx.conf" -p "$RUN" -s stop 2>/dev/null || true
}
trap stop EXIT
trap "exit 130" INT TERM

dotnet build "$ROOT/src/midaLor/midaLor.csproj" -nologo -v q
[ -d "$ROOT/stubs/services" ] && dotnet build "$ROOT/stubs/services/services.csproj" -nologo -v q

# MariaDB
if [ ! -d "$RUN/mysql/mysql" ]; then
  mariadb-install-db --user=root --datadir="$RUN/mysql" --auth-root-authentication-method=normal >"$RUN/logs/install-db.log" 2>&1
fi
mariadbd --no-defaults --user=root --datadir="$RUN/mysql" --socket="$RUN/mysqld.sock" --pid-file="$RUN/mysqld.pid" \
  --bind-address=127.0.0.1 --port=$DB_PORT --lower-case-table-names=1 --skip-name-resolve \
  --sql-mode=NO_ENGINE_SUBSTITUTION --character-set-server=utf8mb4 \
  --log-error="$RUN/logs/mariadb.log" &
for i in $(seq 60); do mariadb -uroot --socket="$RUN/mysqld.sock" -e "SELECT 1" >/dev/null 2>&1 && break; sleep 1; done
mariadb -uroot --socket="$RUN/mysqld.sock" -e "CREATE USER IF NOT EXISTS 'midalor'@'127.0.0.1' IDENTIFIED BY 'midalor'; GRANT ALL ON *.* TO 'midalor'@'127.0.0.1';"
mariadb -uroot --socket="$RUN/mysqld.sock" < "$ROOT/src/midaLor/App_Data/schema.sql"
mariadb -uroot --socket="$RUN/mysqld.sock" < "$ROOT/stubs/services/App_Data/stubs.sql"
mariadb -uroot --socket="$RUN/mysqld.sock" < "$ROOT/stubs/services/App_Data/solr.sql"
mariadb -uroot --socket="$RUN/mysqld.sock" < "$ROOT/stubs/services/App_Data/dist.sql"

# host
APPS="/:$ROOT/src/midaLor"
[ -d "$ROOT/stubs/services" ] && APPS="$APPS,/stubs:$ROOT/stubs/services"
(cd "$ROOT/src/midaLor" && exec fastcgi-mono-server4 /applications="$APPS" /socket=tcp:127.0.0.1:$FCGI_PORT \
  /logfile="$RUN/logs/fastcgi.log" /loglevels=Error >"$RUN/logs/fastcgi.out" 2>&1) &
echo $! > "$RUN/fastcgi.pid"
cat > "$RUN/nginx.conf" <<NGINX
pid $RUN/nginx.pid;
error_log $RUN/logs/nginx-error.log;
events {}
http {
  access_log $RUN/logs/nginx-access.log;
  client_body_temp_path $RUN/nginx-body; fastcgi_temp_path $RUN/nginx-fastcgi;
  proxy_temp_path $RUN/nginx-proxy; uwsgi_temp_path $RUN/nginx-uwsgi; scgi_temp_path $RUN/nginx-scgi;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    root $ROOT/src/midaLor;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_read_timeout 600;
    }
  }
}
NGINX
nginx -c "$RUN/nginx.conf" -p "$RUN"
BASE="http://127.0.0.1:$HTTP_PORT"
for i in $(seq 120); do curl -sf -o /dev/null "$BASE/Main.asmx" && break; sleep 1; done

if [ "${1:-}" = "test" ]; then
  MIDALOR_URL="$BASE" MIDALOR_WEBROOT="$ROOT/src/midaLor" MIDALOR_DB="Server=127.0.0.1;Port=$DB_PORT;User ID=midalor;Password=midalor;ConvertZeroDateTime=True" \
    dotnet test "$ROOT/tests/tests.csproj" -nologo "${@:2}"
  exit $?
fi
echo "midaLor is up:"
echo "  Main service:     $BASE/Main.asmx"
echo "  Stand-ins:        $BASE/stubs/MailService.asmx (mailer)"
echo "  MariaDB:          127.0.0.1:$DB_PORT (user midalor / midalor)"
echo "Ctrl-C stops."
wait
