#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb; ends with "N passed, N failed, N skipped".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/GpsCycleComputer.Tests/GpsCycleComputer.Tests.csproj -nologo -v q || exit 1
out=$(mktemp)
MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/GpsCycleComputer.Tests/bin/Debug/net48/GpsCycleComputer.Tests.dll -nologo 2>&1 | sed 's/\xEF\xBB\xBF//g' | tee "$out"
rc=${PIPESTATUS[0]}
line=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$out" | tail -1)
rm -f "$out"
if [ -z "$line" ]; then echo "0 passed, 1 failed"; exit 1; fi
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
exit $rc
