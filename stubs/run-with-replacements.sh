#!/usr/bin/env bash
# Starts the replacements of the API Enterprise and of the Tray Varejo catalogue API (stubs/Replacements)
# on this machine, at the addresses of the service's App.config, waits until they answer, runs the
# command given, then stops them. Their log, one line per change they store, goes to
# stubs/replacements.log (or $REPLACEMENTS_LOG). Exits with the command's exit code.
set -uo pipefail
cd "$(dirname "$0")/.."

log=${REPLACEMENTS_LOG:-stubs/replacements.log}
dotnet build stubs/Replacements/Replacements.csproj -nologo -v quiet -o stubs/Replacements/bin/out >"$log" 2>&1 || { cat "$log"; exit 1; }
dotnet stubs/Replacements/bin/out/Replacements.dll MonitorCatalogoProdutosECommerce/App.config >"$log" 2>&1 &
replacements=$!
trap 'kill $replacements 2>/dev/null; wait $replacements 2>/dev/null' EXIT

for _ in $(seq 1 120); do
  grep -q "Replacements ready" "$log" && break
  kill -0 $replacements 2>/dev/null || { cat "$log"; exit 1; }
  sleep 0.5
done
grep -q "Replacements ready" "$log" || { echo "the replacements did not answer"; cat "$log"; exit 1; }

"$@"
