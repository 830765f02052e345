#!/bin/bash
# Builds if needed and starts the program in a working folder (run/ when none is given). Its COM
# port is one end of a socat pseudo-terminal pair; the device stand-in (stubs/Device) sits on
# the other end and saves what it is sent in the same folder.
set -e
root=$(cd "$(dirname "$0")" && pwd)
dir=${1:-$root/run}
mkdir -p "$dir"
cd "$dir"
exe=$root/src/Progr_reg/bin/Debug/net48/Progr_reg.exe
device=$root/stubs/Device/bin/Debug/net48/Device.exe
[ -f "$exe" ] && [ -f "$device" ] || dotnet build "$root/Progr.sln"
mkdir -p "$root/stubs/bin"
gcc -shared -fPIC -o "$root/stubs/bin/modem-lines.so" "$root/stubs/modem-lines.c" -ldl
# Where /dev can be written, the program's end is also linked there, so that the port list
# shows it.
link=
[ -w /dev ] && link=,link=/dev/ttyUSB-progr
socat -d -d pty,raw,echo=0$link pty,raw,echo=0 2> socat.log &
socat_pid=$!
while [ "$(grep -c 'PTY is' socat.log)" -lt 2 ]; do sleep 0.1; done
port=$(grep -m1 -o 'PTY is .*' socat.log | cut -d' ' -f3)
[ -n "$link" ] && port=/dev/ttyUSB-progr
mono "$device" "$(grep -o 'PTY is .*' socat.log | sed -n 2p | cut -d' ' -f3)" . &
device_pid=$!
touch config.cfg
if grep -qi '^ *com=' config.cfg; then
    sed -i "s|^ *[Cc][Oo][Mm]=.*|COM=$port|" config.cfg
else
    echo "COM=$port" >> config.cfg
fi
MONO_IOMAP=all LD_PRELOAD=$root/stubs/bin/modem-lines.so mono "$exe" || true
kill $device_pid $socat_pid
