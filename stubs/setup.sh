#!/bin/bash
# Prepares this machine for the stand-ins (run as root, safe to run again): the gateway and gift
# hosts with their certificate authority, and the shim that lets Mono open the serial devices'
# pseudo-terminals.
set -e
cd "$(dirname "$0")"
bash gateway/setup.sh
sh serial/build.sh
