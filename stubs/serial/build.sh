#!/bin/sh
# Builds the LD_PRELOAD shim (ptyshim.c) beside this script.
cd "$(dirname "$0")" && gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
