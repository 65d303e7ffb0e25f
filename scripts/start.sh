#!/usr/bin/env bash
# Starts MariaDB and the web API stand-in (keeping what was stored), then the host example on this terminal.
set -euo pipefail
cd "$(dirname "$0")/.."
export DB_NAME="${DB_NAME:-rpg}"
bash scripts/services.sh "$DB_NAME" >&2
dotnet build example/Example.csproj -nologo -v q >&2
exec dotnet example/bin/Debug/net10.0/Example.dll
