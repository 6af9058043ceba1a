#!/bin/bash
# Starts the serial device stand-ins in the background on pseudo-terminals: the PIN pad
# (pinpad.py) linked at $PINPAD (default /tmp/cip-pinpad) and the contactless reader (vivo.py)
# linked at $VIVO (default /tmp/cip-vivo), after building ptyshim.so when it is missing or older
# than ptyshim.c. Run the library with LD_PRELOAD=<this folder>/ptyshim.so.
# Usage: start.sh [pinpad.py options] [-- vivo.py options]
#   e.g. start.sh --choice credit -- --card '%B4111111111111111^DOE/JOHN^2512101?;4111111111111111=2512101?'
# Prints each link and its pseudo-terminal; the process ids go to $PIDS (default /tmp/cip-serial.pids),
# their output to $LOG (default /tmp/cip-serial.log).
cd "$(dirname "$0")" || exit 1
[ ptyshim.so -nt ptyshim.c ] || ./build.sh || exit 1
PINPAD=${PINPAD:-/tmp/cip-pinpad} VIVO=${VIVO:-/tmp/cip-vivo} PIDS=${PIDS:-/tmp/cip-serial.pids} LOG=${LOG:-/tmp/cip-serial.log}
pad=()
while [ $# -gt 0 ] && [ "$1" != "--" ]; do pad+=("$1"); shift; done
[ "$1" = "--" ] && shift
rm -f "$PINPAD" "$VIVO"
python3 -u pinpad.py "$PINPAD" "${pad[@]}" >"$LOG" 2>&1 &
echo $! > "$PIDS"
python3 -u vivo.py "$VIVO" "$@" >>"$LOG" 2>&1 &
echo $! >> "$PIDS"
for i in $(seq 50); do [ -e "$PINPAD" ] && [ -e "$VIVO" ] && break; sleep 0.1; done
[ -e "$PINPAD" ] && [ -e "$VIVO" ] || { echo "simulators did not start, see $LOG" >&2; exit 1; }
echo "PINPAD=$PINPAD -> $(readlink "$PINPAD")"
echo "VIVO=$VIVO -> $(readlink "$VIVO")"
