#!/usr/bin/env bash
# Builds and starts the site (./start.sh), builds the tests and runs them under Mono against it.
# Ends with the line 'N passed, N failed'.
set -uo pipefail
cd "$(dirname "$0")"
./start.sh || exit 1
dotnet build tests/Welteno.Tests.csproj -c Release -nologo -v q || exit 1
RUNNER=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
mono "$RUNNER" tests/bin/Welteno.Tests.dll -parallel none -noshadow "$@" | tee /tmp/welteno-tests-${PORT:-8080}.log
status=${PIPESTATUS[0]}
summary=$(grep -aE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' /tmp/welteno-tests-${PORT:-8080}.log | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $status
