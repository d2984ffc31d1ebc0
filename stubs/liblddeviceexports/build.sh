#!/bin/sh
# Builds the laser radar stand-in as liblddeviceexports.so, the name Mono loads for DllImport("liblddeviceexports.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o liblddeviceexports.so liblddeviceexports.c -lm -pthread
