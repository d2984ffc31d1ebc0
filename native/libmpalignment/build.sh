#!/bin/sh
# Builds MeasurePro's alignment library as libmpalignment.so, the name Mono loads for DllImport("libmpalignment.dll").
set -e
cd "$(dirname "$0")"
g++ -std=c++17 -shared -fPIC -O2 -Wall -isystem /usr/include/eigen3 -o libmpalignment.so mpalignment.cpp
