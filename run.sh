#!/usr/bin/env bash
# Builds OfficeTab, the stand-ins in stubs/ and the tests into build/, then:
#   ./run.sh test                    runs all tests under Xvfb
#   ./run.sh start [server options]  starts the program with the stand-ins (see README.md)
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p build/stubs
gcc -shared -fPIC -O2 -Wall -o build/stubs/libuser32.so stubs/winapi/winapi.c
cp build/stubs/libuser32.so build/stubs/libshell32.so
mcs -nologo -out:build/stubs/setup.exe stubs/setup/Setup.cs
dotnet build tests/OfficeTab.Tests.csproj -c Release -nologo -v q -o build
export LD_LIBRARY_PATH="$PWD/build/stubs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
case "${1:-}" in
test)
    runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    export XDG_CONFIG_HOME="$PWD/build/test-home/config" XDG_DATA_HOME="$PWD/build/test-home/data"
    rm -rf build/test-home
    xvfb-run -a mono "$runner" build/OfficeTab.Tests.dll -parallel none
    ;;
start)
    shift
    python3 stubs/server/server.py 8765 build/received.txt --installer build/stubs/setup.exe "$@" &
    server=$!
    trap 'kill $server' EXIT
    OFFICETAB_SERVER=http://127.0.0.1:8765/officetab OFFICETAB_WINDOWS="${OFFICETAB_WINDOWS:-$PWD/stubs/windows.txt}" \
        mono build/OfficeTab.exe
    ;;
esac
