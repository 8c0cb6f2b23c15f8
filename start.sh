#!/bin/bash
# Starts the app on http://127.0.0.1:8080/: builds it, then runs fastcgi-mono-server4 (port 9000)
# behind nginx (nginx.conf), both on 127.0.0.1. Ctrl+C stops them all.
set -e
cd "$(dirname "$0")"
mkdir -p /tmp/bravenix
dotnet build src/BraveNix.csproj -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
# The code builds paths with backslashes (Listeler); MONO_IOMAP makes them work here.
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c "$PWD/nginx.conf" &
wait
