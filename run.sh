#!/usr/bin/env bash
# ./run.sh start | stop | test
#   start: PostgreSQL (database "privino" with src/App_Data/schema.sql on first use), the mail stand-in
#          (mails land in .run/mail/new), the site built and served at http://127.0.0.1:8080/
#   stop:  stops what start started
#   test:  start, the tests in tests/, stop
set -eu
cd "$(dirname "$0")"
root=$PWD
run=$root/.run

start() {
    mkdir -p "$run/tmp"
    if ! pg_lsclusters -h | grep -q online; then
        pg_ctlcluster 15 main start
        touch "$run/postgres.started"
    fi
    if [ -z "$(runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'privino'")" ]; then
        runuser -u postgres -- psql -qc "CREATE ROLE privino LOGIN PASSWORD 'privino'"
        runuser -u postgres -- createdb -O privino privino
        PGPASSWORD=privino psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U privino -d privino -f src/App_Data/schema.sql
    fi
    dotnet build src/priviNo.csproj -nologo -v q
    /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$run/mail" > "$run/mail.log" 2>&1 &
    echo $! > "$run/mail.pid"
    (cd "$run" && exec fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 > "$run/site.log" 2>&1) &
    echo $! > "$run/site.pid"
    nginx -p "$run/" -c "$root/nginx.conf"
    for _ in $(seq 60); do
        curl -sf -o /dev/null http://127.0.0.1:8080/ && return 0
        sleep 2
    done
    echo "the site did not answer; see $run/site.log" >&2
    return 1
}

stop() {
    nginx -p "$run/" -c "$root/nginx.conf" -s stop 2>/dev/null || true
    for name in site mail; do
        [ -f "$run/$name.pid" ] && kill "$(cat "$run/$name.pid")" 2>/dev/null || true
        rm -f "$run/$name.pid"
    done
    if [ -f "$run/postgres.started" ]; then
        pg_ctlcluster 15 main stop
        rm -f "$run/postgres.started"
    fi
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test)
        trap stop EXIT
        start
        dotnet test tests -nologo
        ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
