#!/bin/bash
# Installs what is needed, builds, starts the site on a fresh database, runs the tests and stops all it started.
source "$(dirname "$0")/common.sh"
install_packages && build || exit 1
trap stop_all EXIT
start_all || exit 1
dotnet test "$ROOT/tests" 2>&1 | tee "$RUN/test.log"
status=${PIPESTATUS[0]}
summary=$(grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$RUN/test.log" | tail -1)
failed=$(echo "$summary" | sed -E 's/Failed: +([0-9]+).*/\1/')
passed=$(echo "$summary" | sed -E 's/.*Passed: +([0-9]+)/\1/')
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$status" -eq 0 ] && [ "${passed:-0}" -gt 0 ]
