#!/usr/bin/env bash
# Starts the site: the SQL Server stand-in, fastcgi-mono-server4 on src/ and nginx in front.
# Usage: ./start.sh [port]   (default 8080); Ctrl-C stops all three.
set -euo pipefail
cd "$(dirname "$0")"
port=${1:-8080}
fastcgi=$((port + 1))
dbport=$(grep -o '127.0.0.1,[0-9]*' src/web.config | cut -d, -f2)
dotnet build --nologo -v q
run=$(mktemp -d)
chmod 755 "$run" # nginx's workers keep request bodies under it
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$dbport" src/App_Data/site.db &
fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:$fastcgi &
sed -e "s|@RUN@|$run|g; s|@PORT@|$port|g; s|@ROOT@|$PWD/src|g; s|@FASTCGI@|$fastcgi|g" conf/nginx.conf > "$run/nginx.conf"
nginx -c "$run/nginx.conf" -p "$run" &
echo "http://127.0.0.1:$port/admin_login.aspx"
wait
