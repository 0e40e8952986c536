#!/usr/bin/env bash
# Builds the example, starts the stand-ins and uploads the RTA master CSV given (default: the sample).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
csv=$(realpath "${1:-$here/sample-rta.csv}")
bash "$here/../stubs/start.sh" >/dev/null
dotnet build "$here/Example.csproj" -nologo -v q >/dev/null
MONO_IOMAP=all mono "$here/bin/Debug/net48/Example.exe" "$csv"
