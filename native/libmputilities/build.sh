#!/bin/sh
# Builds MeasurePro's point-cloud library as libmputilities.so, the name Mono loads for DllImport("libmputilities.dll");
# the Poisson meshing stand-in from stubs/PoissonReconstruction goes into the same library.
set -e
cd "$(dirname "$0")"
tmp=$(mktemp -d)
gcc -c -fPIC -O2 -Wall -o "$tmp/poisson.o" ../../stubs/PoissonReconstruction/poisson.c
g++ -std=c++17 -shared -fPIC -O2 -Wall -isystem /usr/include/eigen3 -o libmputilities.so mputilities.cpp "$tmp/poisson.o"
rm -rf "$tmp"
