#!/bin/sh
# Builds MeasurePro's feature fitting library as libmpfeaturefitting.so, the name Mono loads for DllImport("libmpfeaturefitting.dll").
set -e
cd "$(dirname "$0")"
g++ -std=c++17 -shared -fPIC -O2 -Wall -isystem /usr/include/eigen3 -o libmpfeaturefitting.so mpfeaturefitting.cpp
