#!/usr/bin/env bash
# Starts MariaDB and the web API stand-in (keeping what was stored), then the host example on this terminal.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/services.sh rpg >&2
DB_NAME="${DB_NAME:-rpg}" dotnet run --project example
