#!/usr/bin/env bash
# The test command: installs and starts the stand-ins (stubs/start.sh), builds the library and
# its tests, and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."

bash stubs/start.sh
dotnet build tests/CommonFunctions.Tests
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/CommonFunctions.Tests/bin/Debug/net48/CommonFunctions.Tests.dll
