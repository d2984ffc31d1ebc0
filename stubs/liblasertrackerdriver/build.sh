#!/bin/sh
# Builds the laser tracker stand-in as liblasertrackerdriver.so, the name Mono loads for DllImport("liblasertrackerdriver.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o liblasertrackerdriver.so liblasertrackerdriver.c -lm
