#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono inside Xvfb (some open forms),
# one at a time: forms, the registry and the program folder are shared.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/IxlaNex.Tests.csproj -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# The runner goes beside the tests, so the program finds its data files where it looks: beside the
# running executable.
out=tests/bin/Debug/net48
cp "$packages"/xunit.runner.console/2.9.3/tools/net48/xunit.* "$out/"
cd "$out" && MONO_IOMAP=all xvfb-run -a mono xunit.console.exe IxlaNex.Tests.dll -parallel none "$@"
