#!/usr/bin/env bash
# Builds the native stand-ins and every part, then runs the xunit tests under Mono (with Xvfb for forms).
# Ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all LANG=pl_PL.UTF-8 LC_ALL=pl_PL.UTF-8
# Mono keeps the system event log (ErrorLog.WriteSystemLog) in a local store
export MONO_EVENTLOG_TYPE=local:$PWD/tests/bin/eventlog
make -s -C stubs || exit 1
dotnet build Cacadu.slnx -nologo -v q -clp:ErrorsOnly || exit 1
database/start-mariadb.sh database/my_aspnet.sql || exit 1
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
  XVFB=$!
  export DISPLAY=:97
  for _ in $(seq 50); do [ -e /tmp/.X11-unix/X97 ] && break; sleep 0.2; done
  trap 'kill $XVFB 2>/dev/null' EXIT
fi
LD_PRELOAD=$PWD/stubs/serial-shim/libserialshim.so mono tests/bin/xunit.console.exe tests/bin/Tests.dll -noshadow -noappdomain -parallel none "$@" 2>&1 | tee /tmp/xunit.log
status=${PIPESTATUS[0]}
total=$(grep -o 'Total: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*')
failed=$(( $(grep -o 'Errors: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*' || echo 1) + $(grep -o 'Failed: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*' || echo 1) ))
skipped=$(grep -o 'Skipped: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*' || echo 0)
[ -n "$total" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$(( total - failed - skipped )) passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
