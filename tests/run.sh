#!/usr/bin/env bash
# The test command: installs what the tests need (as root, when it is missing), starts the
# stand-ins, builds the library and its tests, and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."

packages="mono-complete mariadb-server python3-aiosmtpd"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

bash stubs/start.sh
dotnet build tests/CommonFunctions.Tests
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/CommonFunctions.Tests/bin/Debug/net48/CommonFunctions.Tests.dll
