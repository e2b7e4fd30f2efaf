#!/usr/bin/env bash
# Installs what is missing, builds everything, starts the SQL Server stand-in, the Hoster and the
# web host, runs all tests under Mono, checks that the Hoster closes on a key, and stops what it started.
cd "$(dirname "$0")"
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1
if ! command -v mono > /dev/null || ! command -v fastcgi-mono-server4 > /dev/null || ! command -v nginx > /dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light || exit 1
fi
dotnet build Backend.slnx || exit 1

mkdir -p obj
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll > obj/sqlserver.log 2>&1 &
sqlserver=$!
rm -f obj/hoster.in && mkfifo obj/hoster.in
mono Hoster/bin/Debug/net48/Hoster.exe < obj/hoster.in > obj/hoster.log 2>&1 &
hoster=$!
exec 3> obj/hoster.in
bash WebApplication1/start.sh
web="$(cat WebApplication1/obj/fastcgi.pid)"

rc=0
for i in $(seq 60); do grep -q "服务已启动" obj/hoster.log && break; sleep 1; done
grep -q "服务已启动" obj/hoster.log || { echo "FAIL: the Hoster did not say it had started"; rc=1; }
for port in 1433 8080; do
    for i in $(seq 60); do (exec 4<> /dev/tcp/127.0.0.1/$port) 2> /dev/null && break; sleep 1; done
done
dotnet test tests/Tests.csproj --no-build || rc=1

# The Hoster closes on a key.
echo >&3
(sleep 20; kill $hoster 2> /dev/null) &
watchdog=$!
wait $hoster || { echo "FAIL: the Hoster did not close on a key"; rc=1; }
kill $watchdog 2> /dev/null
kill $sqlserver $web $(cat WebApplication1/obj/nginx.pid)
exit $rc
