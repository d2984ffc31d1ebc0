#!/bin/sh
# Builds MeasurePro's point-cloud library as libmputilities.so, the name Mono loads for DllImport("libmputilities.dll");
# its Poisson meshing (poisson.cpp, on CGAL: Debian libcgal-dev) compiles slowly, so the two sources compile side by side.
set -e
cd "$(dirname "$0")"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
flags="-std=c++17 -fPIC -O2 -Wall -Wno-psabi -isystem /usr/include/eigen3"
g++ $flags -c -o "$tmp/poisson.o" poisson.cpp & pid=$!
g++ $flags -c -o "$tmp/mputilities.o" mputilities.cpp
wait $pid
g++ -shared -o libmputilities.so "$tmp/mputilities.o" "$tmp/poisson.o" -lgmp -lmpfr
