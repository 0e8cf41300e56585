#!/usr/bin/env bash
# Starts the game's host with the rank server stand-in: the server first, the host pointed at it
# through RANK_SERVER_HOST, the server stopped after. Saved progress stays in UNITY_PERSISTENT_DATA_PATH
# (default: .save beside this script), so a second run starts from it.
set -euo pipefail
cd "$(dirname "$0")/../.."
dotnet build examples/Host -v q -nologo
dotnet build stubs/RankServer -v q -nologo
export RANK_SERVER_HOST=127.0.0.1
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/examples/Host/.save}"
dotnet stubs/RankServer/bin/Debug/net10.0/RankServer.dll &
server=$!
trap 'kill $server' EXIT
sleep 1
dotnet examples/Host/bin/Debug/net10.0/Host.dll "$@"
