#!/usr/bin/env bash
# Builds everything and runs all tests under Mono (see README).
set -euo pipefail
cd "$(dirname "$0")"
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
dotnet build ixsaLia.sln -c Release -nologo -v q
export MONO_IOMAP=all
# The code writes the Mono registry and certificate stores under HOME: keep them out of the real one.
export HOME="$(mktemp -d)"
log="$HOME/xunit.log"
status=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Release/net48/Tests.dll 2>&1 | tee "$log" || status=$?
# The closing line in the plain form: "N passed, N failed".
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print "Tests: " ($1 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
exit $status
