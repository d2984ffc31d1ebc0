#!/bin/sh
# Builds MeasurePro's marker stitching library as libMeasureProUtilities.so, the name Mono loads for DllImport("MeasureProUtilities.dll").
set -e
cd "$(dirname "$0")"
g++ -std=c++17 -shared -fPIC -O2 -Wall -isystem /usr/include/eigen3 -o libMeasureProUtilities.so markerstitching.cpp
