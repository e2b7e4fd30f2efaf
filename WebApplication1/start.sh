#!/usr/bin/env bash
# Starts the web service: fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx on http://127.0.0.1:8080/.
# Build first (dotnet build). Writes the two pids to obj/fastcgi.pid and obj/nginx.pid; kill them to stop.
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/obj"
fastcgi-mono-server4 /applications=/:"$here" /socket=tcp:127.0.0.1:9000 > "$here/obj/fastcgi.log" 2>&1 &
echo $! > "$here/obj/fastcgi.pid"
nginx -p "$here" -c nginx.conf
