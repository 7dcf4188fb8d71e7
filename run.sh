#!/bin/bash
# Builds the web application, creates its database when missing and serves it on
# http://127.0.0.1:$PORT/ (default 8080): fastcgi-mono-server4 behind nginx, until stopped.
set -e
cd "$(dirname "$0")"
ROOT=$PWD/src/RoadServices
PORT=${PORT:-8080}
dotnet build "$ROOT" --nologo -v q
[ -f "$ROOT/App_Data/Database1.sqlite" ] || sqlite3 "$ROOT/App_Data/Database1.sqlite" < "$ROOT/App_Data/schema.sql"
RUN=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
cat > "$RUN/nginx.conf" <<EOF
daemon off;
user $(id -un);
pid $RUN/nginx.pid;
events {}
http {
    access_log off;
    client_max_body_size 20m;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi;
    server {
        listen 127.0.0.1:$PORT;
        root $ROOT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$RUN/mono.sock;
        }
    }
}
EOF
fastcgi-mono-server4 /applications=/:"$ROOT" /socket=unix:"$RUN/mono.sock" &
nginx -p "$RUN" -e "$RUN/error.log" -c "$RUN/nginx.conf" &
wait -n
