/* Stands in for the native robot control library (librobotcontrol.dll) that 007's RobotControl calls through DllImport:
   a connected robot that keeps what it is sent and reports it back; nothing moves. Every int result is 0 on success. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NOT_READY -1
#define AXES 6

static char robot_lib[256], ip[64], port[16], program[256];
static bool loaded, connected;
static void *vendor;
static int step;
static double actual_joints[AXES], target_joints[AXES], tcp[AXES], tcp_speed[AXES];

static void copy_text(char *to, size_t size, const char *from)
{
    strncpy(to, from, size - 1);
    to[size - 1] = 0;
}

/* Loads the vendor library (for example libkukarobotcontrol) from dll_path, or when that is empty from beside this
   library, as Windows finds it next to the program; the stand-in itself is that robot. */
bool LoadRobotLibrary(const char *dll_name, const char *dll_path)
{
    char file[1024];
    Dl_info self;
    if (!dll_name || !*dll_name) return false;
    if (dll_path && *dll_path)
        snprintf(file, sizeof file, "%s/%s.so", dll_path, dll_name);
    else if (dladdr((void *)LoadRobotLibrary, &self) && strrchr(self.dli_fname, '/'))
        snprintf(file, sizeof file, "%.*s/%s.so", (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname, dll_name);
    else
        snprintf(file, sizeof file, "%s.so", dll_name);
    if (vendor) dlclose(vendor);
    vendor = dlopen(file, RTLD_NOW | RTLD_LOCAL);
    if (!vendor) return false;
    copy_text(robot_lib, sizeof robot_lib, dll_name);
    loaded = true;
    return true;
}

void FreeRobotLibrary(void)
{
    if (vendor) dlclose(vendor);
    vendor = NULL;
    loaded = connected = false;
    robot_lib[0] = 0;
}

int ConnectRobot(const char *ip_addr, const char *port_num)
{
    if (!loaded || !ip_addr || !*ip_addr || !port_num || atoi(port_num) <= 0) return NOT_READY;
    copy_text(ip, sizeof ip, ip_addr);
    copy_text(port, sizeof port, port_num);
    connected = true;
    return 0;
}

int DisconnectRobot(void)
{
    if (!connected) return NOT_READY;
    connected = false;
    return 0;
}

bool IsRobotConnected(void) { return connected; }

int StartRobotProgram(const char *program_name)
{
    if (!connected || !program_name || !*program_name) return NOT_READY;
    copy_text(program, sizeof program, program_name);
    step = 0;
    return 0;
}

/* Enters the started program at its first step; StepIn then goes one step further. */
int StepInToProgram(void)
{
    if (!connected || !program[0]) return NOT_READY;
    step = 1;
    return 0;
}

int StepIn(void)
{
    if (!connected || step == 0) return NOT_READY;
    step++;
    return 0;
}

/* Moves end at once: the robot stands at the target, so its tool speed stays zero. */
static int move(double *to, const double *q)
{
    if (!connected) return NOT_READY;
    memcpy(to, q, sizeof(double) * AXES);
    return 0;
}

int MoveJ(double *q)
{
    int re = move(target_joints, q);
    if (re == 0) memcpy(actual_joints, q, sizeof actual_joints);
    return re;
}

int MoveL(double *q) { return move(tcp, q); }

int HomeTheRobot(void)
{
    double home[AXES] = {0};
    return MoveJ(home);
}

/* 1 once the last move has ended, which is at once here. */
int RobotStoppedMoving(void) { return connected ? 1 : NOT_READY; }

static int report(double *q, const double *from)
{
    if (!connected) return NOT_READY;
    memcpy(q, from, sizeof(double) * AXES);
    return 0;
}

int GetTcpSpeed(double *q) { return report(q, tcp_speed); }
int GetActualjointPositions(double *q) { return report(q, actual_joints); }
int GetTargetjointPositions(double *q) { return report(q, target_joints); }
int getActualTCPPosition(double *q) { return report(q, tcp); }
