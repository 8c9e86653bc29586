#!/usr/bin/env bash
# Builds both libraries, copies the DLLs into example/bin and serves the example on
# http://127.0.0.1:$PORT/ (default 8080) through fastcgi-mono-server4 (port $FCGI_PORT,
# default 9000) behind nginx. Both run in the foreground; Ctrl+C stops both.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
for project in "$here/../DalvaRix.Common/DalvaRix.Common.csproj" "$here/../DalvaRix.Controls.Web/DalvaRix.Controls.Web.csproj"; do
    dotnet build "$project" -c Release -o "$here/bin"
done
run=$(mktemp -d)
chmod 755 "$run"  # nginx started as root works as nobody and writes large posts under $run/body
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  charset utf-8;
  client_body_temp_path $run/body;
  server {
    listen 127.0.0.1:$port;
    root $here;
    index Default.aspx;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_index Default.aspx;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$here"/ /socket=tcp:127.0.0.1:$fcgi &
mono_pid=$!
nginx -c "$run/nginx.conf" &
nginx_pid=$!
trap 'kill $mono_pid $nginx_pid 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
echo "Open http://127.0.0.1:$port/Default.aspx (the first request compiles the page)"
wait
