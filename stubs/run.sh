#!/usr/bin/env bash
# Runs a command with the stand-ins in place: builds the Windows stand-in (win32.c) and the serial
# line stand-in (serialioctl.c) into stubs/lib, preloads them, lets Mono find user32 there, sets
# the culture the program expects, and gives the command an X display (Xvfb) when DISPLAY names no
# running local X server.
#   bash stubs/run.sh dotnet test tests/SafeQUIClient.Tests
#   bash stubs/run.sh mono src/SafeQUIClient/bin/Debug/net48/SafeQUIClient.exe
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
lib=$here/lib
mkdir -p "$lib"
gcc -shared -fPIC -O2 -o "$lib/libwin32.so" "$here/win32.c"
gcc -shared -fPIC -O2 -o "$lib/libserialioctl.so" "$here/serialioctl.c" -ldl
ln -sf libwin32.so "$lib/libuser32.so"
export LD_PRELOAD="$lib/libwin32.so $lib/libserialioctl.so"
export LD_LIBRARY_PATH="$lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export LANG=en_US.UTF-8
screen=${DISPLAY:-}
screen=${screen#*:}
if [ -n "${DISPLAY:-}" ] && [ -S "/tmp/.X11-unix/X${screen%%.*}" ]; then
  exec "$@"
fi
exec xvfb-run -a "$@"
