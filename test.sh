#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs every test under Xvfb (in the
# runner's own application domain: no domain unload finalizing Mono's X11 controls).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/ptymodem.so stubs/ptymodem.c -ldl
dotnet build tests/welvaNor.Tests -v q -nologo
export LD_PRELOAD="$PWD/stubs/ptymodem.so"
# A home of its own: Mono's file dialog would start in a folder remembered from other runs, and
# refuses every name when that folder is gone.
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
HOME="$(mktemp -d)"
export HOME
xvfb-run -a mono "$RUNNER" \
    tests/welvaNor.Tests/bin/Debug/net48/welvaNor.Tests.dll -noshadow -appdomains denied
