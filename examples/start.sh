#!/bin/sh
# Builds the game and the stand-in server, starts the server, runs the example (examples/Example) against
# it and stops the server. Data folder: $1, else $GAME_DATA, else ~/.rhythm-game-data; it keeps the saved
# account (and the server's players, in server-state.json) across runs. Logs: game.log, server.log there.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
data=${1:-${GAME_DATA:-$HOME/.rhythm-game-data}}
mkdir -p "$data"
data=$(cd "$data" && pwd)
for project in stubs/GameServer/GameServer.csproj examples/Example/Example.csproj; do
  dotnet build "$root/$project" -c Release -nologo -v q > "$data/build.log" 2>&1 || { cat "$data/build.log"; exit 1; }
done
dotnet "$root/stubs/GameServer/bin/Release/net10.0/GameServer.dll" 0 "$data/server-state.json" > "$data/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
url=
for i in $(seq 100); do
  url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$data/server.log" | head -n 1) || true
  [ -n "$url" ] && break
  kill -0 $server 2>/dev/null || break
  sleep 0.1
done
[ -n "$url" ] || { echo "the stand-in server did not start:"; cat "$data/server.log"; exit 1; }
echo "server: $url, data: $data"
GAME_SERVER=$url GAME_DATA=$data dotnet "$root/examples/Example/bin/Release/net10.0/Example.dll" 2> "$data/game.log"
