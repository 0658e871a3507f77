#!/usr/bin/env bash
# Starts the program on this machine against stubs/server.py, the stand-in for its two web services:
# builds it, starts the stand-in, points the output folder's config at it and runs the program under
# Mono on the current DISPLAY; the stand-in stops when the program closes.
# Usage: stubs/start.sh [PORT]  (8780 by default)
set -e
cd "$(dirname "$0")/.."
port=${1:-8780}
dotnet build src
python3 stubs/server.py "$port" &
trap 'kill $!' EXIT
out=src/bin/Debug/net48
sed -i -E -e "s|(key=\"TokenUrl\" value=\")[^\"]*|\1http://127.0.0.1:$port/tok/|" \
  -e "s|(key=\"CheckIpUrl\" value=\")[^\"]*|\1http://127.0.0.1:$port/ip|" $out/Get2FACode.exe.config
MONO_IOMAP=all mono $out/Get2FACode.exe
