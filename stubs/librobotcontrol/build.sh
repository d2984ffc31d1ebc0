#!/bin/bash
# Builds the robot control stand-in as librobotcontrol.so, the file Mono loads for DllImport("librobotcontrol.dll"),
# and again under the vendor names RobotM has it load (libkukarobotcontrol, libstaublirobotcontrol).
set -euo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -Wall -o librobotcontrol.so librobotcontrol.c -ldl
cp librobotcontrol.so libkukarobotcontrol.so
cp librobotcontrol.so libstaublirobotcontrol.so
