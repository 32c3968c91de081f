#!/usr/bin/env bash
# Starts the visitor server stand-in and the game (the start program), with the settings that
# point the SDK's configuration URL and the persistent data folder at this machine.
set -euo pipefail
cd "$(dirname "$0")"
export VISITOR_SERVER_PORT="${VISITOR_SERVER_PORT:-5080}"
export SDK_CONFIG_URL="http://127.0.0.1:$VISITOR_SERVER_PORT/config"
export PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$PWD/.playerdata}"
dotnet build Player/Player.csproj -v q -nologo
dotnet build stubs/VisitorServer/VisitorServer.csproj -v q -nologo
dotnet stubs/VisitorServer/bin/Debug/net10.0/VisitorServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$VISITOR_SERVER_PORT") 2>/dev/null; do sleep 0.2; done
dotnet Player/bin/Debug/net10.0/Player.dll
