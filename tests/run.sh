#!/bin/bash
# Builds everything, then runs all tests with a HOME of their own (Mono keeps the registry and the
# certificate stores there), under Xvfb when no display is set. Needs stubs/setup.sh and
# stubs/mariadb.sh to have run.
set -e
cd "$(dirname "$0")/.."
dotnet build All.slnx
export DOTNET_CLI_HOME=${DOTNET_CLI_HOME:-$HOME} NUGET_PACKAGES=${NUGET_PACKAGES:-$HOME/.nuget/packages}
export HOME=$(mktemp -d)
trap 'rm -rf "$HOME"; [ -z "$XVFB" ] || kill $XVFB $ICEWM 2>/dev/null' EXIT
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 & XVFB=$!
    export DISPLAY=:97
    sleep 1
    icewm >/dev/null 2>&1 & ICEWM=$!   # a window manager with a tray for SBVZ's NotifyIcon
fi
dotnet test tests/NorteBex.Tests --no-build "$@"
# The program tests drive real windows through xdotool, and now and then a click or a key is lost;
# a test that fails twice fails the run.
dotnet test tests/Programmas.Tests --no-build "$@" || {
    echo "One more run of the program tests"
    dotnet test tests/Programmas.Tests --no-build "$@"
}
