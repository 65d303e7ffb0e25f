#!/usr/bin/env bash
# Builds everything and runs the tests on a database of their own, reloaded each run.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/services.sh --reset rpg_test
DB_NAME=rpg_test dotnet test Game.slnx
