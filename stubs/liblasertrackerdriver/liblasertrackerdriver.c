/* Stand-in for the laser tracker driver liblasertrackerdriver.dll that 005_lasertrackerdriverwrapper (LaserTrackerDriverWrapper.cs)
   imports: a connected tracker that keeps what it is sent (pointing, modes, settings) and measures the SMR where it was sent. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    uint8_t warm_up_time, laser_dist_error; uint16_t operation_mode; uint32_t time_stamp;
    float laser_intensity, laser_distance, az, el, air_temperature, air_pressure, air_humidity, body_temperature, material_temperature[3];
    float x, y, z, adm_intensity, adm_distance, tg_az, tg_el; double probe_attitude[3]; float ip_rt_tip[3];
    uint8_t is_laser_lock_on; uint16_t beam_locked_on_accessory;
} REALTIME_INFO;
typedef struct { uint8_t in_position, use_sts_jog; float x, y, z, tg_az, tg_el; } PointToTarget;
typedef struct { float x, y, z, confidence; } Pt3D;
typedef struct { uint32_t size; Pt3D pts[3000]; Pt3D scannertoobjvec; int32_t line_index; } ScanLine;
typedef struct { double x, y, z; uint32_t time_stamp; } Point3D;
typedef struct { double x, y, z; } cartesian_measurement;
typedef struct { int32_t tracker_serial_number, acc_serial_number; char fw_version_number[255], acc_type[255], dll_ver[255]; } TrackerInfo;
typedef void (*SmartButtonCallBack)(int);
typedef void (*AccMeasureCallBack)(void);

enum { OK = 0, E_NOT_LOADED = 1, E_NOT_CONNECTED = 2, E_ARG = 3, E_NO_MEASUREMENT = 4, E_NOT_LOCKED = 5 };
static const char *messages[] = { "Success", "Tracker library not loaded", "Tracker not connected", "Invalid argument",
    "No measurement running", "Beam not locked on a target" };
enum { OP_IDLE = 0, OP_POSITION = 1, OP_TRACK = 2 };
enum { ACC_NONE = 0, ACC_VPROBE = 1, ACC_ISCAN3D = 2, ACC_STS = 3 };
enum { M_NONE = 0, M_SIGMA, M_RATE, M_SPATIAL, M_STS, M_PROBE_SINGLE, M_PROBE_CONTINUOUS };
#define MAX_SMR 64
#define MAX_LINES 256
#define LINE_POINTS 10

static struct {
    int loaded, type, connected, mode, locked, accessory, measurement, task, scanning, camera, camera_ixtevio[3], dialog, acc_dialog;
    int teach, part, step, reconstruct, prediction, prediction_loops, calibration[2], triggers, smart_presses, probe_ready, auto_exposure;
    char lib_path[512], prm_path[512], ip[64], result_path[512];
    SmartButtonCallBack smart_button; AccMeasureCallBack acc_cb;
    float az, el, distance, tg_az, tg_el, adm_offset, exposure, spatial_distance, stylus[3], stylus_length, stylus_diameter;
    double level[3], probing_distance; uint64_t sigma_avg; int sigma, rate_period; uint32_t time_stamp;
    cartesian_measurement smr[MAX_SMR]; int smr_count, smr_measured;
    ScanLine *lines; int line_count, line_index;
} t;

static void position(float *p) { p[0] = t.distance * cosf(t.el) * cosf(t.az); p[1] = t.distance * cosf(t.el) * sinf(t.az); p[2] = t.distance * sinf(t.el); }
static void aim(float x, float y, float z)
{
    t.distance = sqrtf(x * x + y * y + z * z); t.az = atan2f(y, x); t.el = atan2f(z, sqrtf(x * x + y * y));
}
/* While scanning, every move of the beam sweeps one scan line from where it was to where it was sent. */
static void moved(float *from)
{
    if (!t.scanning || t.line_count >= MAX_LINES) return;
    float to[3]; position(to);
    ScanLine *l = &t.lines[t.line_count++];
    memset(l, 0, sizeof *l);
    l->size = LINE_POINTS; l->line_index = t.line_index++;
    for (int i = 0; i < LINE_POINTS; i++) {
        float s = (float)i / (LINE_POINTS - 1);
        l->pts[i] = (Pt3D){ from[0] + s * (to[0] - from[0]), from[1] + s * (to[1] - from[1]), from[2] + s * (to[2] - from[2]), 1.0f };
    }
    float n = t.distance > 0 ? t.distance : 1;
    l->scannertoobjvec = (Pt3D){ to[0] / n, to[1] / n, to[2] / n, 1.0f };
}
#define CONNECTED if (!t.connected) return E_NOT_CONNECTED;
static void set_string(char **out, const char *value) { free(*out); *out = strdup(value); }

uint8_t LoadTrackerLibrary(uint16_t type, const char *path)
{
    if (type > 1) return 0;
    t.loaded = 1; t.type = type;
    snprintf(t.lib_path, sizeof t.lib_path, "%s", path ? path : "");
    return 1;
}
void FreeTrackerLibrary(void) { free(t.lines); memset(&t, 0, sizeof t); }
static int home(int index);
int Connect(const char *path, const char *ip, int32_t auto_home, SmartButtonCallBack cb)
{
    if (!t.loaded) return E_NOT_LOADED;
    snprintf(t.prm_path, sizeof t.prm_path, "%s", path ? path : "");
    snprintf(t.ip, sizeof t.ip, "%s", ip ? ip : "");
    t.smart_button = cb; t.connected = 1; t.mode = OP_IDLE; t.task = 0x01; t.distance = 1.0f; t.exposure = 1.0f;
    if (!t.lines) t.lines = calloc(MAX_LINES, sizeof(ScanLine));
    return auto_home ? home(0) : OK; /* its own Home, not one of another library loaded beside it */
}
int DisConnect(void) { CONNECTED; t.connected = 0; t.locked = 0; t.scanning = 0; t.measurement = M_NONE; t.task = 0x02; return OK; }
uint8_t IsConnected(void) { return (uint8_t)t.connected; }
/* Home: the beam goes to the home nest (az 0, el 0) and locks on the SMR sitting there. */
static int home(int index)
{
    CONNECTED; if (index < 0) return E_ARG;
    float from[3]; position(from);
    t.az = t.el = 0; t.mode = OP_TRACK; t.locked = 1; t.task = 0x03; moved(from);
    return OK;
}
int Home(int index) { return home(index); }
int VirtualLevel(void) { CONNECTED; t.level[0] = t.level[1] = t.level[2] = 0; t.task = 0x0B; return OK; } /* a stand-in stands level */
int ApplyVirtualLevel(double *rxyz) { CONNECTED; if (!rxyz) return E_ARG; memcpy(t.level, rxyz, sizeof t.level); return OK; }
int GetT3VirtualLevelFrame(double *rxyz) { CONNECTED; if (!rxyz) return E_ARG; memcpy(rxyz, t.level, sizeof t.level); return OK; }
int JogTo(float az, float el) { CONNECTED; float f[3]; position(f); t.az = az; t.el = el; t.mode = OP_POSITION; t.locked = 0; t.task = 0x05; moved(f); return OK; }
int JogBy(float az, float el) { CONNECTED; float f[3]; position(f); t.az += az; t.el += el; t.mode = OP_POSITION; t.locked = 0; t.task = 0x04; moved(f); return OK; }
int StsJogTo(float az, float el) { CONNECTED; if (t.accessory != ACC_STS) return E_NOT_LOCKED; t.az = az; t.el = el; t.task = 0x1B; return OK; }
int StsJogBy(float az, float el) { CONNECTED; if (t.accessory != ACC_STS) return E_NOT_LOCKED; t.az += az; t.el += el; t.task = 0x1A; return OK; }
/* PointTo: to x, y, z when given, else to tg_AZ/tg_EL; with camera search the beam locks on the SMR found there. */
int PointTo(PointToTarget target, int32_t camera_search)
{
    CONNECTED;
    float f[3]; position(f);
    if (target.x != 0 || target.y != 0 || target.z != 0) aim(target.x, target.y, target.z);
    else { t.az = target.tg_az; t.el = target.tg_el; }
    t.tg_az = t.az; t.tg_el = t.el; t.locked = camera_search != 0; t.mode = t.locked ? OP_TRACK : OP_POSITION; t.task = 0x06;
    float p[3]; position(p);
    if (t.locked && t.smr_count < MAX_SMR) t.smr[t.smr_count++] = (cartesian_measurement){ p[0], p[1], p[2] };
    moved(f);
    return OK;
}
int TargetSearch(float distance, float radius, float timeout)
{
    CONNECTED; if (distance <= 0 || radius < 0 || timeout <= 0) return E_ARG;
    t.distance = distance; t.locked = 1; t.mode = OP_TRACK; t.task = 0x09;
    return OK;
}
int GetRTData(REALTIME_INFO *rt)
{
    CONNECTED;
    float p[3]; position(p);
    memset(rt, 0, sizeof *rt);
    rt->operation_mode = (uint16_t)t.mode; rt->time_stamp = ++t.time_stamp; rt->laser_intensity = t.locked ? 1.0f : 0.0f;
    rt->laser_distance = t.distance; rt->az = t.az; rt->el = t.el; rt->air_temperature = 20.0f; rt->air_pressure = 1013.25f; rt->air_humidity = 50.0f;
    rt->body_temperature = 20.0f; rt->material_temperature[0] = rt->material_temperature[1] = rt->material_temperature[2] = 20.0f;
    rt->x = p[0]; rt->y = p[1]; rt->z = p[2]; rt->adm_intensity = rt->laser_intensity; rt->adm_distance = t.distance + t.adm_offset;
    rt->tg_az = t.tg_az; rt->tg_el = t.tg_el;
    for (int i = 0; i < 3; i++) rt->ip_rt_tip[i] = p[i] + t.stylus[i];
    rt->is_laser_lock_on = (uint8_t)t.locked; rt->beam_locked_on_accessory = (uint16_t)(t.locked ? t.accessory : ACC_NONE);
    return OK;
}
int GetCurrentTask(void) { return t.connected ? t.task : 0; }
int GetDataCaptureMode(uint16_t *mode)
{
    CONNECTED;
    static const uint16_t modes[] = { 0, 8, 14, 7, 16, 18, 18 };
    *mode = t.scanning ? 17 : modes[t.measurement];
    return OK;
}
static const char *message(int code) { return code >= 0 && code < (int)(sizeof messages / sizeof *messages) ? messages[code] : "Unknown error"; }
void GetApiErrorMessage(int *code, char **text) { set_string(text, message(*code)); }
void DisplayErrorMessage(int *code) { fprintf(stderr, "Laser tracker error %d: %s\n", *code, message(*code)); }
int SwitchToIdle(void) { CONNECTED; t.mode = OP_IDLE; t.locked = 0; t.task = 0x12; return OK; }
int SwitchToPosition(void) { CONNECTED; t.mode = OP_POSITION; t.locked = 0; t.task = 0x13; return OK; }
int SwitchToTrack(void) { CONNECTED; t.mode = OP_TRACK; t.locked = 1; t.task = 0x14; return OK; }
int EnableCameraMode(int32_t on) { CONNECTED; t.camera = on != 0; return OK; }
int EnableCameraWithIxtevioMode(int ixtevio_mode, int avg_time, int mode, void *p)
{
    CONNECTED; t.camera = ixtevio_mode != 0; t.camera_ixtevio[0] = ixtevio_mode; t.camera_ixtevio[1] = avg_time; t.camera_ixtevio[2] = mode;
    return OK;
}
int OpenIxtevioDlg(void *p) { CONNECTED; t.dialog = 1; return OK; }
int CloseIxtevioDlg(void) { CONNECTED; t.dialog = 0; return OK; }
int OpenAccOffsetDlg(void) { CONNECTED; t.acc_dialog = 1; return OK; }

int StopMeasure(void) { CONNECTED; if (t.measurement == M_NONE) return E_NO_MEASUREMENT; t.measurement = M_NONE; return OK; }
int StartSigmaMeasure(uint64_t avg_time, int sigma)
{
    CONNECTED; if (!t.locked) return E_NOT_LOCKED; if (sigma <= 0) return E_ARG;
    t.measurement = M_SIGMA; t.sigma_avg = avg_time; t.sigma = sigma;
    return OK;
}
/* The SMR of a stand-in does not move, so every sample equals the point and the spread is zero. */
int GetSigmaMeasurement(double *result, int32_t *done, int32_t *valid, double *average, double *max, double *rms, double *sts_angles, int32_t *is_acc)
{
    CONNECTED; if (t.measurement != M_SIGMA) return E_NO_MEASUREMENT;
    float p[3]; position(p);
    for (int i = 0; i < 3; i++) { result[i] = p[i]; if (sts_angles) sts_angles[i] = 0; }
    *done = 1; *valid = t.locked; *average = *max = *rms = 0; *is_acc = t.accessory != ACC_NONE;
    return OK;
}
int StartRateFilterMeasure(int period) { CONNECTED; if (!t.locked) return E_NOT_LOCKED; if (period <= 0) return E_ARG; t.measurement = M_RATE; t.rate_period = period; return OK; }
int GetRateFilterMeasurement(Point3D *point)
{
    CONNECTED; if (t.measurement != M_RATE) return E_NO_MEASUREMENT;
    float p[3]; position(p);
    *point = (Point3D){ p[0], p[1], p[2], ++t.time_stamp };
    return OK;
}
int StartSpatialDynamicMeasurement(float distance) { CONNECTED; if (!t.locked) return E_NOT_LOCKED; if (distance <= 0) return E_ARG; t.measurement = M_SPATIAL; t.spatial_distance = distance; return OK; }
int GetSpatialDynamicMeasurement(float adm_offset) { CONNECTED; if (t.measurement != M_SPATIAL) return E_NO_MEASUREMENT; t.adm_offset = adm_offset; return OK; }
/* The tracker's command button: counts the press and reports it to the smart-button callback. */
int TrackerCommandTrigger(void) { CONNECTED; t.triggers++; if (t.smart_button) t.smart_button(t.triggers); return OK; }
int32_t IsBeamLockedOnAcc(void) { return t.connected && t.locked && t.accessory != ACC_NONE; }

/* Probing: the tip is the beam point plus the stylus offset of the active probe. */
static void probe(double *tip, double *dev, double *dir, double *m)
{
    float p[3]; position(p);
    for (int i = 0; i < 3; i++) { tip[i] = p[i] + t.stylus[i]; dir[i] = t.distance > 0 ? p[i] / t.distance : 0; }
    dev[0] = 0;
    memset(m, 0, 16 * sizeof(double));
    m[0] = m[5] = m[10] = m[15] = 1; m[3] = p[0]; m[7] = p[1]; m[11] = p[2];
}
int StartContinuousProbing(void) { CONNECTED; if (!t.locked) return E_NOT_LOCKED; t.accessory = ACC_VPROBE; t.measurement = M_PROBE_CONTINUOUS; t.probe_ready = 0; return OK; }
int StartSinglePointProbing(int avg_time, AccMeasureCallBack cb)
{
    CONNECTED; if (!t.locked) return E_NOT_LOCKED; if (avg_time <= 0) return E_ARG;
    t.accessory = ACC_VPROBE; t.measurement = M_PROBE_SINGLE; t.probe_ready = 1; t.acc_cb = cb;
    if (cb) cb();
    return OK;
}
int StopProbing(void) { CONNECTED; if (t.measurement != M_PROBE_SINGLE && t.measurement != M_PROBE_CONTINUOUS) return E_NO_MEASUREMENT; t.measurement = M_NONE; return OK; }
int TriggerProbe(void) { CONNECTED; if (t.measurement != M_PROBE_CONTINUOUS) return E_NO_MEASUREMENT; t.probe_ready = 1; return OK; }
uint8_t GetContinuousProbingMeasurement(double *tip, double *dev, double *dir, double *m)
{
    if (!t.connected || t.measurement != M_PROBE_CONTINUOUS || !t.probe_ready) return 0;
    probe(tip, dev, dir, m); t.probe_ready = 0;
    return 1;
}
int GetSinglePointProbingMeasurement(double *tip, double *dev, double *dir, double *m)
{
    CONNECTED; if (t.measurement != M_PROBE_SINGLE || !t.probe_ready) return E_NO_MEASUREMENT;
    probe(tip, dev, dir, m);
    return OK;
}
int SetProbingDynamicDistance(double d) { CONNECTED; if (d <= 0) return E_ARG; t.probing_distance = d; return OK; }
int GetActiveProbeStylus(float *offset, float *length, float *diameter, uint32_t *tip_pos)
{
    CONNECTED; if (t.accessory != ACC_VPROBE) return E_NOT_LOCKED;
    memcpy(offset, t.stylus, sizeof t.stylus);
    *length = sqrtf(t.stylus[0] * t.stylus[0] + t.stylus[1] * t.stylus[1] + t.stylus[2] * t.stylus[2]); *diameter = t.stylus_diameter; *tip_pos = 0;
    return OK;
}

int StartScanning(void) { CONNECTED; t.accessory = ACC_ISCAN3D; t.scanning = 1; t.line_count = 0; t.task = 0x1F; return OK; }
int StopScanning(uint32_t *remaining) { CONNECTED; t.scanning = 0; *remaining = (uint32_t)t.line_count; return OK; }
int GetRemainingScannedData(ScanLine *lines)
{
    CONNECTED; if (!lines) return E_ARG;
    memcpy(lines, t.lines, t.line_count * sizeof(ScanLine)); t.line_count = 0;
    return OK;
}
uint8_t GetScanLines(ScanLine *line)
{
    if (!t.connected || t.line_count == 0) return 0;
    *line = t.lines[0];
    memmove(t.lines, t.lines + 1, --t.line_count * sizeof(ScanLine));
    return 1;
}
uint8_t IsScanning(void) { return (uint8_t)(t.connected && t.scanning); }
int SetIs3CameraExposure(uint8_t auto_exposure, float value) { CONNECTED; if (!auto_exposure && value <= 0) return E_ARG; t.auto_exposure = auto_exposure; t.exposure = value; return OK; }

int StartSTSDynamicMeasurement(void) { CONNECTED; if (!t.locked) return E_NOT_LOCKED; t.accessory = ACC_STS; t.measurement = M_STS; return OK; }
int GetSTSDynamicMeasurement(double *data)
{
    CONNECTED; if (t.measurement != M_STS) return E_NO_MEASUREMENT;
    float p[3]; position(p);
    for (int i = 0; i < 3; i++) { data[i] = p[i]; data[3 + i] = t.level[i]; }
    return OK;
}

/* Inspection path: parts and steps taught in teach mode; multi-SMR measurement measures the SMRs the beam locked on. */
int SetInspectionPartID(int part, int32_t reteach) { CONNECTED; if (part < 0) return E_ARG; t.part = part; if (reteach) t.smr_count = 0; return OK; }
int ResetInspectionPath(void) { CONNECTED; t.step = 0; t.smr_count = 0; return OK; }
int SetInspectionStepID(int step, int32_t reteach) { CONNECTED; if (step < 0) return E_ARG; t.step = step; if (reteach && t.smr_count > step) t.smr_count = step; return OK; }
int IncrementStepNumber(void) { CONNECTED; t.step++; return OK; }
int SetTeachMode(int32_t teach) { CONNECTED; t.teach = teach != 0; return OK; }
int GetSMRTransformationMatrix(double *m)
{
    CONNECTED; if (!t.locked) return E_NOT_LOCKED;
    double tip[3], dev[1], dir[3];
    probe(tip, dev, dir, m);
    return OK;
}
int MeasureMultipleSmr(int avg_time, int mode, int loops, void *p)
{
    CONNECTED; if (t.smr_count == 0) return E_NOT_LOCKED; if (avg_time <= 0) return E_ARG;
    t.smr_measured = t.smr_count;
    return OK;
}
int GetSmrMeasurements(cartesian_measurement *out)
{
    CONNECTED; if (!t.smr_measured) return E_NO_MEASUREMENT;
    memcpy(out, t.smr, t.smr_measured * sizeof *out);
    return OK;
}
uint8_t GetReconstructSignal(void) { return (uint8_t)t.reconstruct; }
int SetReconstructSignal(int32_t flag) { CONNECTED; t.reconstruct = flag != 0; return OK; }
int Calibration(int rs_cal, int group) { CONNECTED; if (group < 0) return E_ARG; t.calibration[0] = rs_cal; t.calibration[1] = group; return OK; }
int setIvisonResultPath(const char *path) { CONNECTED; snprintf(t.result_path, sizeof t.result_path, "%s", path ? path : ""); return OK; }
int SetSMRPrediction(int32_t enable, int loops) { CONNECTED; if (loops < 0) return E_ARG; t.prediction = enable != 0; t.prediction_loops = loops; return OK; }
int SetTargetADMOffset(float offset) { CONNECTED; t.adm_offset = offset; return OK; }

/* Identity of the stand-in; the accessory is the one the last probing/scanning/STS job used. */
static const char *accessory_names[] = { "None", "vProbe", "iScanner", "STS" };
int GetTrackerSerialNumber(int *serial) { CONNECTED; *serial = 1000 + t.type; return OK; }
int GetAccessorySerialNumber(int *serial) { CONNECTED; *serial = t.accessory ? 2000 + t.accessory : 0; return OK; }
int GetFirmwareVersion(char **version) { CONNECTED; set_string(version, "stand-in 1.0"); return OK; }
int GetSdkVersion(char **version) { CONNECTED; set_string(version, "liblasertrackerdriver stand-in 1.0"); return OK; }
int GetAccessoryType(char **type) { CONNECTED; set_string(type, accessory_names[t.accessory]); return OK; }
int getTrackerInfo(TrackerInfo *info)
{
    CONNECTED;
    memset(info, 0, sizeof *info);
    GetTrackerSerialNumber(&info->tracker_serial_number); GetAccessorySerialNumber(&info->acc_serial_number);
    strcpy(info->fw_version_number, "stand-in 1.0"); strcpy(info->acc_type, accessory_names[t.accessory]);
    strcpy(info->dll_ver, "liblasertrackerdriver stand-in 1.0");
    return OK;
}
int GetApiDeviceModel(void)
{
    static const int models[] = { 0x0140, 0x0168, 0x015E, 0x0154 };
    return t.connected ? models[t.accessory] : 0x0001;
}
