#!/bin/bash
# Builds the robot control stand-in as librobotcontrol.so, the file Mono loads for DllImport("librobotcontrol.dll").
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o librobotcontrol.so librobotcontrol.c
