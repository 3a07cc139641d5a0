#!/usr/bin/env bash
# Starts the radio stand-in behind /dev/ttyUSB9 (and on TCP port 47800 for the Bluetooth
# stand-in), then the program; the stand-in keeps its memory in radio-memory.bin (at first a copy
# of default25.nfw).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/ptymodem.so stubs/ptymodem.c -ldl
dotnet build src -v q -nologo
dotnet build stubs/Radio -v q -nologo
# A new stand-in radio starts with the program's plain image.
[ -f radio-memory.bin ] || cp src/default25.nfw radio-memory.bin
socat pty,raw,echo=0,link=/dev/ttyUSB9 pty,raw,echo=0,link=/tmp/welvaNor-radio &
SOCAT=$!
sleep 0.5
mono stubs/Radio/bin/Debug/net48/Radio.exe /tmp/welvaNor-radio --memory radio-memory.bin --tcp 47800 &
RADIO=$!
trap 'kill $RADIO $SOCAT 2>/dev/null' EXIT
cd src/bin/Debug/net48
export LD_PRELOAD="$OLDPWD/stubs/ptymodem.so" WELVANOR_BT_PORT=47800
if [ -n "${DISPLAY:-}" ]; then mono welvaNor.exe; else xvfb-run -a mono welvaNor.exe; fi
