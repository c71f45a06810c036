#!/usr/bin/env bash
# Starts, stops and tests the application on this machine, everything on 127.0.0.1:
#   ./run.sh start   build, fresh database from db/, SQL Server stand-in, directory (slapd), FastCGI host, nginx
#   ./run.sh stop    stop all of them
#   ./run.sh test    start, run the tests in tests/, stop (non-zero exit when a test fails)
set -euo pipefail

REPO="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
cd "$REPO"
RUN="$REPO/.run"
LOGS="$RUN/logs"
PG_PORT=5433
SQL_PORT=1433
SMS_PORT=8091
MAIL_PORT=2525
SIG_PORT="$(sed -n 's/.*key="Port1" value="\([0-9]*\)".*/\1/p' "$REPO/web/web.config")"
LDAP_PORT="$(sed -n 's/.*key="LDAP_PATH" value="[^:"]*:\([0-9]*\)|.*/\1/p' "$REPO/web/web.config")"
LDAP_PASS=dizin123
FCGI_PORT=9000
HTTP_PORT=8080
URL="http://127.0.0.1:$HTTP_PORT/"
VIEWER_VERSION=6.1.1  # openseadragon from npm, the zoom viewer of DeepZoom.ascx (web/js/openseadragon/)
FOLDERS="EDir EmlDir FaxDir ImgDir NtfDir Forms FormTmp giStl usrTemplates TmpDir TmpDir2 ExcDir RepDir xFiles Signatures SignatureStore scannerFiles masterService"

PGBIN="$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)"

log() { echo "[run.sh] $*"; }
as_postgres() { (cd / && runuser -u postgres -- "$@"); }
die() { echo "[run.sh] error: $*" >&2; exit 1; }

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_port() {  # port seconds name
  for ((i = 0; i < $2; i++)); do port_open "$1" && return 0; sleep 1; done
  die "$3 did not open port $1 (see $LOGS)"
}

kill_pidfile() {  # file
  local f="$1" pid
  [ -f "$f" ] || return 0
  pid="$(cat "$f" 2>/dev/null || true)"
  if [ -n "$pid" ] && kill -0 "$pid" 2>/dev/null; then
    kill "$pid" 2>/dev/null || true
    for ((i = 0; i < 30; i++)); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
    kill -9 "$pid" 2>/dev/null || true
  fi
  rm -f "$f"
}

do_stop() {
  kill_pidfile "$RUN/nginx.pid"
  kill_pidfile "$RUN/fastcgi.pid"
  kill_pidfile "$RUN/sqlserver.pid"
  kill_pidfile "$RUN/smsgateway.pid"
  kill_pidfile "$RUN/mailserver.pid"
  kill_pidfile "$RUN/signatureservice.pid"
  kill_pidfile "$RUN/servicecontroller.pid"
  kill_pidfile "$RUN/ldap/slapd.pid"
  if [ -n "$PGBIN" ] && [ -f "$RUN/pg/postmaster.pid" ]; then
    as_postgres "$PGBIN/pg_ctl" -D "$(readlink -f "$RUN/pg")" -m fast -w stop >/dev/null 2>&1 || true
  fi
  log "stopped"
}

build() {
  log "building WebApp.csproj -> web/bin/"
  (dotnet build WebApp.csproj -nologo -v q -clp:ErrorsOnly) > "$LOGS/build-web.log" 2>&1 \
    || { cat "$LOGS/build-web.log"; die "build of WebApp.csproj failed"; }
  log "building stubs/SqlServer"
  (dotnet build stubs/SqlServer -nologo -v q -clp:ErrorsOnly -o stubs/SqlServer/bin) > "$LOGS/build-sqlserver.log" 2>&1 \
    || { cat "$LOGS/build-sqlserver.log"; die "build of stubs/SqlServer failed"; }
  log "building stubs/SmsGateway"
  (dotnet build stubs/SmsGateway -nologo -v q -clp:ErrorsOnly) > "$LOGS/build-smsgateway.log" 2>&1 \
    || { cat "$LOGS/build-smsgateway.log"; die "build of stubs/SmsGateway failed"; }
  log "building stubs/MailServer"
  (dotnet build stubs/MailServer -nologo -v q -clp:ErrorsOnly) > "$LOGS/build-mailserver.log" 2>&1 \
    || { cat "$LOGS/build-mailserver.log"; die "build of stubs/MailServer failed"; }
  log "building stubs/SignatureService"
  (dotnet build stubs/SignatureService -nologo -v q -clp:ErrorsOnly) > "$LOGS/build-signatureservice.log" 2>&1 \
    || { cat "$LOGS/build-signatureservice.log"; die "build of stubs/SignatureService failed"; }
  log "building stubs/ServiceController"
  (dotnet build stubs/ServiceController -nologo -v q -clp:ErrorsOnly) > "$LOGS/build-servicecontroller.log" 2>&1 \
    || { cat "$LOGS/build-servicecontroller.log"; die "build of stubs/ServiceController failed"; }
  log "building stubs/System.DirectoryServices.Protocols -> web/bin/"
  (dotnet build stubs/System.DirectoryServices.Protocols -nologo -v q -clp:ErrorsOnly -o web/bin) > "$LOGS/build-ldap.log" 2>&1 \
    || { cat "$LOGS/build-ldap.log"; die "build of stubs/System.DirectoryServices.Protocols failed"; }
}

# The zoom viewer script is fetched once (npm needs the registry); a start without network finds it in place.
fetch_viewer() {
  local dir="$REPO/web/js/openseadragon" tmp
  [ -f "$dir/openseadragon.min.js" ] && return 0
  command -v npm >/dev/null || die "npm not found (apt-get install npm)"
  log "fetching openseadragon $VIEWER_VERSION from npm -> web/js/openseadragon/"
  tmp="$(mktemp -d)"
  (cd "$tmp" && npm pack "openseadragon@$VIEWER_VERSION") > "$LOGS/npm.log" 2>&1 \
    || { cat "$LOGS/npm.log"; rm -rf "$tmp"; die "npm pack openseadragon failed"; }
  tar -xzf "$tmp/openseadragon-$VIEWER_VERSION.tgz" -C "$tmp"
  mkdir -p "$dir"
  cp -r "$tmp/package/build/openseadragon/." "$dir/"
  rm -rf "$tmp"
}

make_folders() {
  local conf="$RUN/folders.config" name
  # The database is made anew at each start, so the files stored for the old one go too.
  rm -rf "$RUN/files"
  mkdir -p "$RUN/files"
  # Absolute folder values for this checkout; web/web.config reads them through appSettings file=.
  {
    echo '<appSettings>'
    for name in $FOLDERS; do
      mkdir -p "$RUN/files/$name"
      echo "  <add key=\"$name\" value=\"$RUN/files/$name/\" />"
    done
    echo '</appSettings>'
  } > "$conf"
}

start_db() {
  [ -n "$PGBIN" ] || die "PostgreSQL server not found (apt-get install postgresql)"
  local data="$RUN/pg"
  [ -L "$data" ] && rm -rf "$(readlink -f "$data")"
  rm -rf "$data"
  mkdir -p "$data"
  chown postgres:postgres "$data"
  chmod 700 "$data"
  # The postgres user must reach the data folder; where a parent folder shuts it out, the data
  # lives in a temporary folder that .run/pg links to.
  if ! as_postgres test -w "$data"; then
    rm -rf "$data"
    local tmp
    tmp="$(mktemp -d /tmp/edys-pg.XXXXXX)"
    chown postgres:postgres "$tmp"
    chmod 700 "$tmp"
    ln -s "$tmp" "$data"
    data="$tmp"
  fi
  log "creating the database cluster in .run/pg"
  as_postgres "$PGBIN/initdb" -D "$data" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 > "$LOGS/initdb.log" 2>&1 \
    || { cat "$LOGS/initdb.log"; die "initdb failed"; }
  as_postgres "$PGBIN/pg_ctl" -D "$data" -l "$data/postgresql.log" -w -t 60 \
    -o "-p $PG_PORT -c listen_addresses=127.0.0.1 -c unix_socket_directories=''" start > "$LOGS/pg_ctl.log" 2>&1 \
    || { cat "$LOGS/pg_ctl.log" "$data/postgresql.log" 2>/dev/null; die "PostgreSQL did not start"; }
  ln -sf "$data/postgresql.log" "$LOGS/postgresql.log"
  psql -X -q -h 127.0.0.1 -p "$PG_PORT" -U postgres -d postgres -v ON_ERROR_STOP=1 \
    -c "CREATE ROLE edys LOGIN PASSWORD 'edys'" -c "CREATE DATABASE edys OWNER edys" > "$LOGS/db-load.log" 2>&1 \
    || { cat "$LOGS/db-load.log"; die "could not create role/database edys"; }
  local f
  for f in "$REPO"/db/*.sql; do
    [ -e "$f" ] || continue
    log "loading db/$(basename "$f")"
    PGPASSWORD=edys psql -X -q -h 127.0.0.1 -p "$PG_PORT" -U edys -d edys -v ON_ERROR_STOP=1 -f "$f" >> "$LOGS/db-load.log" 2>&1 \
      || { tail -20 "$LOGS/db-load.log"; die "loading db/$(basename "$f") failed"; }
  done
}

start_sqlserver() {
  log "starting the SQL Server stand-in on 127.0.0.1:$SQL_PORT"
  setsid dotnet stubs/SqlServer/bin/SqlServer.dll --port "$SQL_PORT" --pg-port "$PG_PORT" \
    > "$LOGS/sqlserver.log" 2>&1 < /dev/null &
  echo $! > "$RUN/sqlserver.pid"
  wait_port "$SQL_PORT" 60 "SQL Server stand-in"
}

start_smsgateway() {
  log "starting the SMS gateway stand-in on 127.0.0.1:$SMS_PORT (messages in .run/logs/sms.log)"
  setsid dotnet stubs/SmsGateway/bin/SmsGateway.dll --port "$SMS_PORT" --out "$LOGS/sms.log" \
    > "$LOGS/smsgateway.log" 2>&1 < /dev/null &
  echo $! > "$RUN/smsgateway.pid"
  wait_port "$SMS_PORT" 60 "SMS gateway stand-in"
}

start_mailserver() {
  log "starting the mail server stand-in on 127.0.0.1:$MAIL_PORT (messages in .run/logs/mail.log)"
  setsid dotnet stubs/MailServer/bin/MailServer.dll --port "$MAIL_PORT" --out "$LOGS/mail.log" \
    > "$LOGS/mailserver.log" 2>&1 < /dev/null &
  echo $! > "$RUN/mailserver.pid"
  wait_port "$MAIL_PORT" 60 "mail server stand-in"
}

start_signatureservice() {
  log "starting the signature helper stand-in on 127.0.0.1:$SIG_PORT (web.config Port1)"
  setsid dotnet stubs/SignatureService/bin/SignatureService.dll --port "$SIG_PORT" \
    > "$LOGS/signatureservice.log" 2>&1 < /dev/null &
  echo $! > "$RUN/signatureservice.pid"
  wait_port "$SIG_PORT" 60 "signature helper stand-in"
}

start_servicecontroller() {
  log "starting the service controller stand-in on 127.0.0.1:9102"
  setsid dotnet stubs/ServiceController/bin/ServiceController.dll --config web/web.config --log "$LOGS/services.log" \
    > "$LOGS/servicecontroller.log" 2>&1 < /dev/null &
  echo $! > "$RUN/servicecontroller.pid"
  wait_port 9102 60 "service controller stand-in"
}

start_ldap() {
  [ -x /usr/sbin/slapd ] || die "slapd not found (apt-get install slapd)"
  local dir="$RUN/ldap"
  rm -rf "$dir"
  mkdir -p "$dir/data"
  log "starting the directory (slapd) on 127.0.0.1:$LDAP_PORT (web.config LDAP_PATH): uid=admin, password $LDAP_PASS"
  cat > "$dir/slapd.conf" <<EOF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $dir/slapd.pid
argsfile $dir/slapd.args
database mdb
suffix "dc=edys,dc=local"
directory $dir/data
EOF
  # One test entry: the admin user of the database seed, with a directory password of its own.
  {
    printf 'dn: dc=edys,dc=local\nobjectClass: dcObject\nobjectClass: organization\ndc: edys\no: edys\n\n'
    printf 'dn: ou=people,dc=edys,dc=local\nobjectClass: organizationalUnit\nou: people\n\n'
    printf 'dn: uid=admin,ou=people,dc=edys,dc=local\nobjectClass: inetOrgPerson\nuid: admin\ncn: admin\nsn: admin\nuserPassword: %s\n' \
      "$(/usr/sbin/slappasswd -s "$LDAP_PASS")"
  } > "$dir/seed.ldif"
  /usr/sbin/slapadd -f "$dir/slapd.conf" -l "$dir/seed.ldif" > "$LOGS/slapd.log" 2>&1 \
    || { cat "$LOGS/slapd.log"; die "slapadd failed"; }
  /usr/sbin/slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$LDAP_PORT/" >> "$LOGS/slapd.log" 2>&1 \
    || { cat "$LOGS/slapd.log"; die "slapd did not start"; }
  wait_port "$LDAP_PORT" 30 "slapd"
}

start_fastcgi() {
  log "starting fastcgi-mono-server4 on 127.0.0.1:$FCGI_PORT"
  MONO_IOMAP=all setsid fastcgi-mono-server4 --applications="/:$REPO/web" \
    --socket="tcp:127.0.0.1:$FCGI_PORT" > "$LOGS/fastcgi.log" 2>&1 < /dev/null &
  echo $! > "$RUN/fastcgi.pid"
  wait_port "$FCGI_PORT" 60 "fastcgi-mono-server4"
}

start_nginx() {
  local n="$RUN/nginx"
  mkdir -p "$n/tmp"
  cat > "$n/nginx.conf" <<EOF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $LOGS/nginx-error.log;
daemon off;
events { worker_connections 256; }
http {
  include /etc/nginx/mime.types;
  default_type application/octet-stream;
  access_log $LOGS/nginx-access.log;
  client_body_temp_path $n/tmp/body;
  proxy_temp_path $n/tmp/proxy;
  fastcgi_temp_path $n/tmp/fastcgi;
  uwsgi_temp_path $n/tmp/uwsgi;
  scgi_temp_path $n/tmp/scgi;
  client_max_body_size 100m;
  fastcgi_read_timeout 600s;
  server {
    listen 127.0.0.1:$HTTP_PORT;
    server_name localhost;
    root $REPO/web;
    index elogin.aspx;
    # The pages are UTF-8; the host sends no charset of its own.
    charset utf-8;
    location ^~ /bin/ { return 404; }
    location ~* \.config\$ { return 404; }
    location ~ \.asmx(/|\$) {
      fastcgi_split_path_info ^(.+\.asmx)(/.*)\$;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO \$fastcgi_path_info;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
    location ~ \.(aspx|ashx|axd)\$ {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
EOF
  log "starting nginx on 127.0.0.1:$HTTP_PORT"
  setsid nginx -c "$n/nginx.conf" -p "$n" > "$LOGS/nginx.log" 2>&1 < /dev/null &
  wait_port "$HTTP_PORT" 30 "nginx"
}

wait_site() {
  log "waiting for ${URL}elogin.aspx (the first page compile takes a while)"
  local code
  for ((i = 0; i < 300; i++)); do
    code="$(curl -s -o /dev/null -w '%{http_code}' -m 120 "${URL}elogin.aspx" || true)"
    [ "$code" = "200" ] && return 0
    sleep 1
  done
  tail -30 "$LOGS/fastcgi.log" >&2 || true
  die "${URL}elogin.aspx did not answer 200 (last: $code)"
}

do_start() {
  do_stop >/dev/null
  mkdir -p "$LOGS" "$RUN/nginx"
  build
  fetch_viewer
  make_folders
  start_db
  start_sqlserver
  start_smsgateway
  start_mailserver
  start_signatureservice
  start_servicecontroller
  start_ldap
  start_fastcgi
  start_nginx
  wait_site
  log "ready: ${URL}elogin.aspx"
  log "sign in as admin / admin123"
}

do_test() {
  do_start
  local rc=0 out="$LOGS/test.log"
  log "running the tests in tests/"
  if dotnet test tests/ -nologo 2>&1 | tee "$out"; then rc=0; else rc=1; fi
  do_stop
  # One plain closing line of the counts.
  local passed failed
  passed="$(grep -oE 'Passed: *[0-9]+' "$out" | tail -1 | grep -oE '[0-9]+' || echo 0)"
  failed="$(grep -oE 'Failed: *[0-9]+' "$out" | tail -1 | grep -oE '[0-9]+' || echo 0)"
  echo "${passed:-0} passed, ${failed:-0} failed"
  [ "$rc" = 0 ] && [ "${failed:-0}" = 0 ] && [ "${passed:-0}" != 0 ]
}

case "${1:-}" in
  start) do_start ;;
  stop) do_stop ;;
  test) do_test ;;
  *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
