#!/bin/bash
# Runs the example against the stand-ins, starting the ones it needs when they are not running
# (they keep running, so a later run can void or add to an earlier one).
# Usage: examples/run.sh local|fees|gateway TransType Amount [Account] [ExpMMYY] [UniqueTransRef]
# The gateway mode needs stubs/setup.sh to have run once (as root).
# CIP_READER=IDTech|Magtek|Ingenico6550|VivoTech shows the card-entry screen with that simulated
# reader (HIDSIM_* set what its customer does); CIP_PINPAD=1 adds the simulated PIN pad (its
# options in CIP_PINPAD_OPTIONS, the contactless card in CIP_VIVO_OPTIONS).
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
exe=$PWD/Example/bin/Debug/net48/Example.exe
if [ -n "$CIP_READER" ]; then
    if [ -n "$CIP_PINPAD" ] || [ "$CIP_READER" = VivoTech ]; then
        [ -f /tmp/cip-serial.pids ] && kill $(cat /tmp/cip-serial.pids) 2>/dev/null || true
        bash ../stubs/serial/start.sh $CIP_PINPAD_OPTIONS -- ${CIP_VIVO_OPTIONS:---card %B4111111111111111^DOE/JOHN^2812101?;4111111111111111=2812101?} >/dev/null
        export LD_PRELOAD=$PWD/../stubs/serial/ptyshim.so
    fi
    [ -n "$CIP_PINPAD" ] && pinpad='<PinPad Port="/tmp/cip-pinpad"/>'
    export HIDSIM_DEVICES=${HIDSIM_DEVICES:-$CIP_READER}
    export HIDSIM_SWIPE=${HIDSIM_SWIPE-%B4111111111111111^DOE/JOHN^2812101000000000?;4111111111111111=28121010000000000000?}
    export HIDSIM_6550_CARD=${HIDSIM_6550_CARD-4111111111111111=28121010000000000000}
    export HIDSIM_6550_SIGNATURE=${HIDSIM_6550_SIGNATURE-'p`,,D" E" E" E" E" E" E" E" E" E" Ep`,ED#^V#^V#^V#^V#^V#^V'}
    screen=$(mktemp -d)
    sed "s|ScreenNumber=\"0\"|ScreenNumber=\"1\"|; s|</CipEI>|<Devices CardReader=\"$CIP_READER\" VivoPort=\"/tmp/cip-vivo\"><Ingenico6550 Signature=\"true\" DebitEnabled=\"true\"/>$pinpad</Devices></CipEI>|" \
        "$folder/CipEI.xml" > "$screen/CipEI.xml"
    folder=$screen
fi
cd "$folder"
if [ -n "$DISPLAY" ]; then mono "$exe" "$@"
else xvfb-run -a sh -c 'matchbox-window-manager -use_titlebar no & mono "$0" "$@"' "$exe" "$@"; fi
