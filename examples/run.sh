#!/bin/bash
# Runs the example against the stand-ins, starting the ones it needs when they are not running
# (they keep running, so a later run can void or add to an earlier one).
# Usage: examples/run.sh local|fees|gateway TransType Amount [Account] [ExpMMYY] [UniqueTransRef]
# The gateway mode needs stubs/setup.sh to have run once (as root).
set -e
cd "$(dirname "$0")"
mode=$1; shift
dotnet build -v q Example/Example.csproj >/dev/null
start() {  # start NAME ARGS...: starts a stand-in in the background and waits for its "ready"
    log=/tmp/cip-$1.log; shift
    python3 -u "$@" >"$log" 2>&1 &
    for i in $(seq 100); do grep -q ready "$log" && return; sleep 0.1; done
    echo "stand-in did not start, see $log" >&2; exit 1
}
listening() { (exec 3<>"/dev/tcp/$1/$2") 2>/dev/null; }
if [ "$mode" = gateway ]; then
    folder=gateway
    listening 127.0.0.4 443 || start gateway ../stubs/gateway/gateway.py \
        --key DEMOKEY --pin 1234 --gift-merchant DEMOMERCHANT --gift-password GIFTPASS
else
    [ "$mode" = fees ] && folder=fees || folder=.
    listening 127.0.0.1 9010 || start localserver ../stubs/localserver/localserver.py \
        --port 9010:Demo --port 9011:Second --server-id DEMO1 --certificate-out /tmp/cip-localserver.hex
    export CIP_SERVER_CERTIFICATE=$(cat /tmp/cip-localserver.hex)
fi
cd "$folder"
exe=$(cd "$OLDPWD" && pwd)/Example/bin/Debug/net48/Example.exe
if [ -n "$DISPLAY" ]; then mono "$exe" "$@"; else xvfb-run -a mono "$exe" "$@"; fi
