#!/bin/sh
# Builds the ProGage SDK stand-in as libprogage.so, the name Mono loads for DllImport("libprogage.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libprogage.so libprogage.c
