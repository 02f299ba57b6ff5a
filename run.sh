#!/usr/bin/env bash
# Starts the example site on 127.0.0.1: the SQL Server stand-in, fastcgi-mono-server4 and nginx.
#   bash run.sh        build, start, print the menu's URL; Ctrl-C stops all three
#   bash run.sh stop   stops what a running "bash run.sh" started
#   bash run.sh test   build, start, run all the tests, stop
set -u
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
PORT=${PORT:-8088}
FCGI_PORT=${FCGI_PORT:-9088}
DB_PORT=$(sed -n 's/.*key="datasource" value="[^,]*,\([0-9]*\)".*/\1/p' site/Web.config)

stop()
{
    [ -f "$RUN/pids" ] && kill $(cat "$RUN/pids") 2>/dev/null
    rm -f "$RUN/pids"
}

start()
{
    dotnet build TemplateEngine.slnx -nologo -v q || return 1
    mkdir -p "$RUN"
    mcs -r:Mono.Data.Sqlite -r:System.Data stubs/SqlServerStandIn/TdsServer.cs -out:"$RUN/TdsServer.exe" || return 1
    cat > "$RUN/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_body_temp_path $RUN/client_body;
    fastcgi_temp_path $RUN/fastcgi;
    proxy_temp_path $RUN/proxy;
    uwsgi_temp_path $RUN/uwsgi;
    scgi_temp_path $RUN/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT/site;
        index Default.aspx;
        location ~ (^/(bin|App_Data)/|\.(config|master)$) { return 404; }
        location ~ \.(aspx|axd)$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
        }
    }
}
CONF
    mono "$RUN/TdsServer.exe" "$DB_PORT" site/App_Data/sample.sql > "$RUN/db.log" 2>&1 &
    echo $! > "$RUN/pids"
    # NavigationPanel writes its images to img/ under the working directory
    (cd site && exec fastcgi-mono-server4 /applications=/:"$ROOT/site/" /socket=tcp:127.0.0.1:$FCGI_PORT) > "$RUN/fastcgi.log" 2>&1 &
    echo $! >> "$RUN/pids"
    nginx -c "$RUN/nginx.conf" -g "daemon off;" &
    echo $! >> "$RUN/pids"
    for i in $(seq 120)
    do
        curl -sf "http://127.0.0.1:$PORT/" | grep -q "forms/" && return 0
        sleep 1
    done
    echo "The site did not answer on port $PORT; see $RUN/*.log" >&2
    return 1
}

case "${1:-}" in
    stop)
        stop
        ;;
    test)
        start || { stop; exit 1; }
        dotnet test tests/TemplateEngine.Tests --no-build
        rc=$?
        stop
        exit $rc
        ;;
    *)
        start || { stop; exit 1; }
        echo "Menu: http://127.0.0.1:$PORT/"
        trap 'stop; exit 0' INT TERM
        wait
        ;;
esac
