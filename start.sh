#!/usr/bin/env bash
# Builds and starts the whole service on http://127.0.0.1:8080/: MariaDB, the SQL Server stand-in
# (stubs/SqlServer, with the schema in src/App_Data), fastcgi-mono-server4 serving src/ and nginx in front.
# Logs: /tmp/backend-*.log.
set -e
cd "$(dirname "$0")"
dotnet build src/WebApplication2.csproj
dotnet build stubs/SqlServer
pkill -f 'net10.0/SqlServer|fastcgi-mono-server4' || true
nginx -p "$PWD" -c nginx.conf -s stop 2>/dev/null || true
service mariadb start
nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll src/App_Data > /tmp/backend-stub.log 2>&1 &
(cd src && MONO_IOMAP=all exec nohup fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:9000 > /tmp/backend-fastcgi.log 2>&1) &
nginx -p "$PWD" -c nginx.conf
for i in $(seq 90); do
    curl -sf -o /dev/null 'http://127.0.0.1:8080/api/Datazom?usr=&pw=' && echo "service up on http://127.0.0.1:8080/" && exit 0
    sleep 2
done
echo "the service did not answer; see /tmp/backend-*.log" >&2
exit 1
