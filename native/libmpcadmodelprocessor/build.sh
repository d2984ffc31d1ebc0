#!/bin/sh
# Builds MeasurePro's CAD model library as libmpcadmodelprocessor.so, the name Mono loads for DllImport("libmpcadmodelprocessor.dll"),
# on OpenCASCADE (Debian libocct-*-dev).
set -e
cd "$(dirname "$0")"
g++ -std=c++17 -shared -fPIC -O2 -Wall -fopenmp -isystem /usr/include/eigen3 -isystem /usr/include/opencascade -o libmpcadmodelprocessor.so mpcadmodelprocessor.cpp \
    -lTKernel -lTKMath -lTKG2d -lTKG3d -lTKGeomBase -lTKBRep -lTKTopAlgo -lTKMesh -lTKXSBase -lTKSTEP -lTKIGES -lTKXDESTEP -lTKXCAF -lTKLCAF -lTKCDF
