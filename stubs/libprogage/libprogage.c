/* Stand-in for the ProGage probe SDK libprogage.dll (008 MeasurePro/Wrappers/ProGageSDKWrapper.cs): a probe that connects,
   keeps the callbacks and log path it is given, writes what it is asked to do into that log, and starts and stops
   scanning; it has no sensor, so it never calls back with points. */
#include <stdio.h>

enum { if_NORMAL = 0, if_UNCNT = 4 };   /* PROGAGE_ERROR_CODE */

static void *probe_callback, *scan_callback;
static char log_path[1024];
static int connected, scanning;

static int note(const char *what)
{
    FILE *f = log_path[0] ? fopen(log_path, "a") : NULL;
    if (f) {
        fprintf(f, "ProGage: %s\n", what);
        fclose(f);
    }
    return connected ? if_NORMAL : if_UNCNT;
}

int Connect(void *probe, void *scan, const char *logPath)
{
    probe_callback = probe;
    scan_callback = scan;
    snprintf(log_path, sizeof log_path, "%s", logPath ? logPath : "");
    connected = 1;
    return note("connected");
}

int Disconnect(void)
{
    int rc = note("disconnected");
    connected = scanning = 0;
    probe_callback = scan_callback = NULL;
    return rc;
}

int StartScan(void) { scanning = connected; return note("start scan"); }
int StopScan(void) { scanning = 0; return note("stop scan"); }
void Calibrate(void) { note("calibrate"); }
void ShowConfiguration(void) { note("show configuration"); }
