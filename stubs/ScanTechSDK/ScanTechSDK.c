/* Stand-in for the IScan scanner SDK ScanTechSDK.dll (Wrappers/IScanSDK.cs): a scanner or tracker that comes online,
   keeps the callbacks, project data, scan settings and log it is given and reports them back; it has no sensor, so a
   scan holds no laser or marker points. A licence update is always refused. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { OK = 0, NOT_CONNECTED = 1, BAD_HANDLE = 2, LICENCE_REFUSED = 3, LOG_FAILED = 4 };
enum { State_Online = 1, State_Offline = 3 };                 /* emScannerState */
typedef void (*StateFn)(int state, void *param);
typedef struct { float m_DataDensity; uint8_t m_FineLevel; } tagScanParam;
typedef struct { float m_MarkPointExtension; } tagStopParam;
typedef struct { int32_t m_Type; char m_FirmwareVersion[32], m_SerialNum[32]; int32_t m_LicenseDay; uint8_t m_Work; } tagDeviceDetails;
typedef struct { int32_t points, marks; } ProjectData;        /* what a scan has collected */

static StateFn state_fn;
static void *signal_fn, *frame_fn, *laser_point_fn;
static int connected = -1, scanning, laser_on, distance_alarm, smart_marks, log_level;  /* connected: -1 none, 0 tracker, 1 scanner */
static int scan_object, tracking_object, laser_types, current_laser_type;
static float exposure;
static double mark_diameters[4];
static tagScanParam scan_param;
static char log_path[1024];

const char *skGetErrorInfo(int id)
{
    switch (id) {
    case OK: return "Success";
    case NOT_CONNECTED: return "Device not connected";
    case BAD_HANDLE: return "Invalid project data handle";
    case LICENCE_REFUSED: return "Licence update refused";
    case LOG_FAILED: return "Log file could not be created";
    default: return "Unknown error";
    }
}

static int online(StateFn fn, void *sig, int kind)
{
    state_fn = fn; signal_fn = sig; connected = kind;
    if (state_fn) state_fn(State_Online, NULL);
    return OK;
}
int initScanner(StateFn fn, void *sig, char *serial, int32_t *len, uint32_t timeout) { if (len) *len = 0; return online(fn, sig, 1); }
int initTracker(StateFn fn, void *sig) { return online(fn, sig, 0); }
int closeScanner(void)
{
    if (connected >= 0 && state_fn) state_fn(State_Offline, NULL);
    connected = -1; scanning = 0;
    return OK;
}

int createProjectData(ProjectData **out, void *stream) { if (!out) return BAD_HANDLE; *out = calloc(1, sizeof(ProjectData)); return *out ? OK : BAD_HANDLE; }
int closeDataHandle(ProjectData **data) { if (data) { free(*data); *data = NULL; } return OK; }
int clearData(ProjectData *data, int clearMarkPoint) { if (!data) return BAD_HANDLE; data->points = 0; if (clearMarkPoint) data->marks = 0; return OK; }

int startScan(ProjectData *data, tagScanParam param)
{
    if (connected < 0) return NOT_CONNECTED;
    if (!data) return BAD_HANDLE;
    scan_param = param; scanning = 1;
    return OK;
}
int pauseScan(void) { if (connected < 0) return NOT_CONNECTED; scanning = 0; return OK; }
int stopScan(tagStopParam param) { if (connected < 0) return NOT_CONNECTED; scanning = 0; return OK; }

int setRecvScanFrameDataCallback(void *fn) { frame_fn = fn; return OK; }
int setAddLaserPointCallback(void *fn) { laser_point_fn = fn; return OK; }
int setScaningObject(int object) { scan_object = object; return OK; }
int setDynamicTrackingObject(int object) { tracking_object = object; return OK; }
int setScanLaserType(int type) { laser_types = type; return OK; }
int getSupportLaserTypes(void) { return laser_types; }
int SetCurrentLaserType(int type) { current_laser_type = type; return OK; }
int setLaserExposure(float value) { exposure = value; return OK; }
int setSmartMarkPoint(ProjectData *data, int use) { if (!data) return BAD_HANDLE; smart_marks = use; return OK; }
int setMarkPointDiameter(const double *diameters, int count)
{
    for (int i = 0; i < 4; ++i) mark_diameters[i] = diameters && i < count ? diameters[i] : 0;
    return OK;
}
int switchLaser(int isOpen, int scannerOnline, int isPreviewer) { if (connected < 0) return NOT_CONNECTED; laser_on = isOpen; return OK; }
int switchDistanceAlarm(int onOff) { distance_alarm = onOff; return OK; }

int getDeviceDetails(tagDeviceDetails *details, int32_t *count)
{
    if (connected < 0) return NOT_CONNECTED;
    memset(details, 0, sizeof *details);   /* firmware and serial number are not known to the stand-in */
    details->m_Type = connected;
    details->m_Work = (uint8_t)scanning;
    *count = 1;
    return OK;
}
static int no_text(char *text, int32_t *len) { if (connected < 0) return NOT_CONNECTED; if (len) *len = 0; return OK; }
int getScannerSerialNum(char *text, int32_t *len) { return no_text(text, len); }
int getTrackerSerialNum(char *text, int32_t *len) { return no_text(text, len); }
int getTrackerFirmwareVersion(char *text, int32_t *len) { return no_text(text, len); }
int getScannerFirmwareVersion(char *text, int32_t *len) { return no_text(text, len); }

int getPointsNum(ProjectData *data, int32_t *num) { if (!data) return BAD_HANDLE; *num = data->points; return OK; }
int getPointsData(ProjectData *data, void *points, int32_t *num) { if (!data) return BAD_HANDLE; *num = data->points; return OK; }
int getMarkPointsNum(ProjectData *data, int32_t *num) { if (!data) return BAD_HANDLE; *num = data->marks; return OK; }
int getMarkPointsData(ProjectData *data, void *points, int32_t *num) { if (!data) return BAD_HANDLE; *num = data->marks; return OK; }

/* path: UTF-16 text of len characters (IScanSDK passes Marshal.StringToHGlobalUni). */
int createLog(const uint16_t *path, int16_t len)
{
    size_t k = 0;
    for (int i = 0; path && i < len && k + 4 < sizeof log_path; ++i) {
        unsigned c = path[i];
        if (c < 0x80) log_path[k++] = (char)c;
        else if (c < 0x800) { log_path[k++] = (char)(0xC0 | c >> 6); log_path[k++] = (char)(0x80 | (c & 0x3F)); }
        else { log_path[k++] = (char)(0xE0 | c >> 12); log_path[k++] = (char)(0x80 | (c >> 6 & 0x3F)); log_path[k++] = (char)(0x80 | (c & 0x3F)); }
    }
    log_path[k] = 0;
    FILE *f = fopen(log_path, "a");
    if (!f) return LOG_FAILED;
    fprintf(f, "ScanTech SDK stand-in log, level %d\n", log_level);
    fclose(f);
    return OK;
}
int setLogLevel(int level) { log_level = level; return OK; }

int updateDeviceLicense(const uint16_t *sn, int lenSn, const uint16_t *path, uint32_t lenPath) { return LICENCE_REFUSED; }
