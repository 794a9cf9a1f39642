#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, on a display of their own, with MariaDB started when it is not running.
set -euo pipefail
cd "$(dirname "$0")"
# A display of its own: Xvfb picks a free number and writes it once it takes connections.
xnum="$(mktemp)"
Xvfb -displayfd 3 -screen 0 1280x1024x24 3>"$xnum" >/dev/null 2>&1 &
xpid=$!
trap 'kill $xpid 2>/dev/null' EXIT
for i in $(seq 1 100); do [ -s "$xnum" ] && break; sleep 0.1; done
export DISPLAY=":$(cat "$xnum")"
if ! pgrep -x mariadbd >/dev/null && ! pgrep -x mysqld >/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe >/dev/null 2>&1 &)
  for i in $(seq 1 30); do mysqladmin --silent ping >/dev/null 2>&1 && break; sleep 1; done
fi
dotnet build tests/evveLin.Tests.csproj -nologo -v q
export MONO_IOMAP=all
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# A home of their own: Mono's file dialog remembers its last folder there between runs.
HOME="$(mktemp -d)" mono "$runner" tests/bin/Debug/net48/evveLin.Tests.dll -parallel none -noshadow "$@" < /dev/null
