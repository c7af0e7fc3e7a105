#!/usr/bin/env bash
# Starts the stand-ins (stubs/start.sh, which loads the test data anew), builds the example and
# runs it under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/start.sh
dotnet build example
mono example/bin/Debug/net48/Example.exe
