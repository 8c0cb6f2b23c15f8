#!/bin/bash
# Builds the app and its tests and runs the tests under Mono against the app as start.sh runs it.
# When nothing answers on port 8080, start.sh is started here and stopped after the tests.
set -e
cd "$(dirname "$0")"
dotnet build tests/BraveNix.Tests.csproj -nologo -v q
if ! curl -sf -o /dev/null http://127.0.0.1:8080/; then
    mkdir -p /tmp/bravenix
    ./start.sh > /tmp/bravenix/start.log 2>&1 &
    trap "kill $! 2>/dev/null" EXIT
    for i in $(seq 180); do curl -sf -o /dev/null http://127.0.0.1:8080/ && break; sleep 1; done
fi
MONO_IOMAP=all mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/BraveNix.Tests.dll
