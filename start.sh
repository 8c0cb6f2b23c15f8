#!/bin/bash
# Starts the app on http://127.0.0.1:8080/ with what it needs from stubs/: PostgreSQL (Debian's
# cluster) behind the SQL Server stand-in on 127.0.0.1:1433, the SMS gateway stand-in on port 8090,
# then fastcgi-mono-server4 (port 9000) behind nginx (nginx.conf), all on 127.0.0.1. Ctrl+C stops
# them.
set -e
cd "$(dirname "$0")"
mkdir -p /tmp/bravenix
pg_ctlcluster $(pg_lsclusters -h | head -1 | cut -d' ' -f1,2) start 2>/dev/null || true
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres'\""
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
dotnet build src/BraveNix.csproj -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT INT TERM
# The app's database is the one that FConnection names; the stand-in creates it from App_Data.
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "Host=127.0.0.1;Username=postgres;Password=postgres" \
    "$(sed -n 's/.*Initial Catalog=\([^;]*\);.*/\1/p' src/Web.config)" src/App_Data/Tablolar.sql &
until (echo > /dev/tcp/127.0.0.1/1433) 2>/dev/null; do sleep 0.5; done
# The SMS gateway stand-in that the "SMS Adres" setting points at.
python3 stubs/sms_gateway.py 8090 &
# The code builds paths with backslashes (Listeler); MONO_IOMAP makes them work here.
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$PWD/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c "$PWD/nginx.conf" &
wait
