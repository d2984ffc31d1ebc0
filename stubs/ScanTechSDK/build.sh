#!/bin/sh
# Builds the IScan SDK stand-in as libScanTechSDK.so, the name Mono loads for DllImport("ScanTechSDK.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libScanTechSDK.so ScanTechSDK.c
