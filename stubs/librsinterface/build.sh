#!/bin/sh
# Builds the RapidScan stand-in as librsinterface.so, the name Mono loads for DllImport("librsinterface.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o librsinterface.so librsinterface.c
