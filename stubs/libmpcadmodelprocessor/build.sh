#!/bin/sh
# Builds the CAD kernel stand-in as libmpcadmodelprocessor.so, the name Mono loads for DllImport("libmpcadmodelprocessor.dll").
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o libmpcadmodelprocessor.so libmpcadmodelprocessor.c
