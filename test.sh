#!/usr/bin/env bash
# Builds and starts MusicCloud (start.sh), runs the tests against it, then stops its services.
set -e
root=$(cd "$(dirname "$0")" && pwd)
trap 'bash "$root/start.sh" stop' EXIT
bash "$root/start.sh"
dotnet test "$root/tests/MusicCloud.Tests.csproj" -nologo
