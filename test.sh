#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, with Xvfb and MariaDB started when they are not running.
set -euo pipefail
cd "$(dirname "$0")"
export DISPLAY="${DISPLAY:-:99}"
if [ ! -e "/tmp/.X11-unix/X${DISPLAY#:}" ]; then
  Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 &
  sleep 2
fi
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
