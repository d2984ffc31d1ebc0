#!/bin/sh
# Builds the infield calibration stand-in as libRapidScanInfieldCal.so, the name Mono loads for DllImport("RapidScanInfieldCal.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libRapidScanInfieldCal.so RapidScanInfieldCal.c -lm
