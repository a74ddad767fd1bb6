#!/usr/bin/env bash
# Builds the native stand-ins and every part, then runs the xunit tests under Mono (with Xvfb for forms).
# komunikator's tests run in a network namespace of their own (kernel echo replies off, so its ping
# reaches only the ping responder stand-in), with a MariaDB of their own there.
# Ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all LANG=pl_PL.UTF-8 LC_ALL=pl_PL.UTF-8
# Mono keeps the system event log (ErrorLog.WriteSystemLog) in a local store
export MONO_EVENTLOG_TYPE=local:$PWD/tests/bin/eventlog
make -s -C stubs || exit 1
dotnet build Cacadu.slnx -nologo -v q -clp:ErrorsOnly || exit 1
database/start-mariadb.sh database/my_aspnet.sql || exit 1
# the print previews (Cacadu, the contracts form) need a printer: the cups-pdf stand-in
stubs/printer/start-cups-pdf.sh || exit 1
NS=cacadu-komunikator
ip netns list | grep -qw "$NS" || ip netns add "$NS" || exit 1
ip netns exec "$NS" ip link set lo up
ip netns exec "$NS" sysctl -qw net.ipv4.icmp_echo_ignore_all=1
ip netns exec "$NS" env MARIADB_DIR=/tmp/nex-mariadb-komunikator database/start-mariadb.sh database/zl_komunikator.sql || exit 1
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
  XVFB=$!
  export DISPLAY=:97
  for _ in $(seq 50); do [ -e /tmp/.X11-unix/X97 ] && break; sleep 0.2; done
  trap 'kill $XVFB 2>/dev/null' EXIT
fi
# a home of their own, so that no remembered file-dialog folder (~/.mono/mwf_config) of an earlier run is met
export HOME=$(mktemp -d /tmp/cacadu-tests-home.XXXXXX)
XUNIT="mono tests/bin/xunit.console.exe tests/bin/Tests.dll -noshadow -noappdomain -parallel none"
export LD_PRELOAD=$PWD/stubs/serial-shim/libserialshim.so
$XUNIT -notrait siec=przestrzen "$@" 2>&1 | tee /tmp/xunit.log
status=${PIPESTATUS[0]}
ip netns exec "$NS" $XUNIT -trait siec=przestrzen "$@" 2>&1 | tee -a /tmp/xunit.log
[ "${PIPESTATUS[0]}" -eq 0 ] || status=1
sum() { grep -o "$1: [0-9]*" /tmp/xunit.log | awk '{ n += $2 } END { print n + 0 }'; }
total=$(sum Total); failed=$(( $(sum Errors) + $(sum Failed) )); skipped=$(sum Skipped)
[ "$total" -gt 0 ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$(( total - failed - skipped )) passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
