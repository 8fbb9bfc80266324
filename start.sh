#!/usr/bin/env bash
# Starts the replacement shop server (stubs/ShopServer) on a data file, and the order desk against it;
# the desk reads its commands from standard input. Build first: dotnet build OrderDesk.slnx
# Usage: bash start.sh [DATAFILE [PORT]]   A missing DATAFILE is made from the seed data.
set -e
here=$(cd "$(dirname "$0")" && pwd)
data=${1:-data.xml}
port=${2:-8642}
[ -f "$data" ] || cp "$here/stubs/ShopServer/seed.xml" "$data"
dotnet "$here/stubs/ShopServer/bin/Debug/net10.0/ShopServer.dll" "$port" "$data" > server.log 2>&1 &
server=$!
trap 'kill -CONT $server 2>/dev/null; kill $server 2>/dev/null' EXIT
for i in $(seq 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.1
done
dotnet "$here/src/bin/Debug/net10.0/OrderDesk.dll" "http://127.0.0.1:$port/"
