#!/bin/bash
# Builds everything and runs every test, under Xvfb, with the modem-line shim preloaded and
# MONO_IOMAP=all as the program is started.
set -e
cd "$(dirname "$0")"
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/modem-lines.so stubs/modem-lines.c -ldl
dotnet build Progr.sln
MONO_IOMAP=all LD_PRELOAD=$PWD/stubs/bin/modem-lines.so xvfb-run -a dotnet test Progr.sln --no-build "$@"
