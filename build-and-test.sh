#!/usr/bin/env bash
# Builds everything and runs all tests under Mono (see README).
set -euo pipefail
cd "$(dirname "$0")"
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
dotnet build ixsaLia.sln -c Release -nologo -v q
export MONO_IOMAP=all
# The code writes the Mono registry and certificate stores under HOME: keep them out of the real one.
export HOME="$(mktemp -d)"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Release/net48/Tests.dll
