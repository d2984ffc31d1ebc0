/* Stand-in for the laser radar driver liblddeviceexports.dll that 004_LadarInterfaceCSharpWrapper (Ladar.cs) imports:
   a connected device per device index that keeps what it is sent (settings, pointing, paths) and reports it back. */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { float x, y, z; } Vector3;
typedef struct { struct { Vector3 point; float focus_distance; } position; uint8_t is_scan, action; } ScanPathPoint;
typedef struct { uint32_t neighbours; float density_scale, retain_percentage; uint32_t iterations; } AreaFilterSettings;
typedef struct { int32_t temporal_group_average_size; uint8_t color_point_cloud, apply_area_filter; AreaFilterSettings area; } ScanSettings;
typedef struct { double x, y, z, intensity; uint8_t r, g, b; } ScanPoint;
typedef struct { uint32_t size; ScanPoint *points; } ScanLine;
typedef struct { Vector3 point1, point2; float horizontal_resolution; uint8_t is_vertical; } ScanParams2dTriangle;
typedef struct { Vector3 centre; float radius, pitch; uint8_t scan_flat; float percent_of_radius; } ScanParamsSphere;
typedef struct { Vector3 centre; float radius; Vector3 dir; float spacing, around; uint8_t direction; } ScanParamsCircle;
typedef struct { Vector3 centre; float length, width; Vector3 dir; float spacing, around; uint8_t direction; } ScanParamsBox; /* slot, rectangle, cylinder (height, radius), flush and gap (height, width) */
typedef struct { float spacing; uint8_t direction; float dof_ratio, dof_overlap; } ScanParamsContourDetails;
typedef struct { float radius; Vector3 centre; float spacing; ScanSettings settings; int32_t scan_identifier; uint8_t at_surface; } ScanParamsToolBall;
typedef struct { Vector3 first, second; float nominal_length, toolball_radius; } ScaleBarEndpoints;
typedef struct { uint16_t task; uint8_t success; int32_t error_code, task_parameters_size; void *task_parameters; } TaskResult;
typedef struct { int32_t error_code; uint32_t pointcloud_size; Vector3 sphere_center; float sphere_radius; int32_t scan_identifier; } ToolballScanResults;
typedef struct { float air_temperature, air_pressure, air_humidity, material_temperature[3]; } WeatherStationData;
typedef struct { int32_t timestamp; float x, y, z, az, el, distance, encoder_az, encoder_el, body_temp; int32_t distance_valid; float level_1, level_2; } RealTimeData;
typedef struct { uint32_t unit, language; float min_focus, max_focus, toolball_radius, toolball_resolution, median_threshold; uint32_t quality, homing, scan_resolution, parking, reserved[29]; } LadarGuiSettings;
typedef struct { char serial_number[255], device_firmware_version[255], digitizer_firmware_version[255], camera_firmware_version[255], connected_ip_address[40]; } DeviceInformation;
typedef struct { DeviceInformation info; char omap[255], az_sub[255], el_sub[255], lrhd[255], synthesizer[255]; } DeviceInformationInternal;
typedef struct { int32_t laser_power_status, red_laser_status, warm_up_status; } DeviceStatus;
typedef struct { float f[8]; uint8_t approaching_target; int32_t current_point; } ScanningDebugData;
typedef struct { uint8_t available; int32_t enc[8]; float azdiff, eldiff, az_no_comp, el_no_comp; ScanningDebugData dbg; float snr[3]; } GimbalDiagnosticData;
typedef struct { float debug_floats[255]; int32_t debug_ints[255]; } DigitizerDiagnosticData;
typedef struct {
    uint32_t heartbeat; uint64_t digitizer_timestamp[20]; double x[20], y[20], z[20], az[20], el[20], distance[20];
    int32_t system_status; float ref_temperature; uint8_t optical_switch_on, is_scan[20]; uint16_t operation_mode;
    int32_t linear_motor_reading; float body_temperature; uint8_t flash_light_on, raw_valid[20], result_valid[20], scan_valid[20];
    float xci[3][20], ofdr1[3][20], ofdr2[3][20]; uint32_t copy13[20], copy24[20], first_valid_index; uint16_t digitizer_mode[20];
    uint32_t packet_size; float focussed_distance; uint8_t scan_up; float distance_f, az_f, el_f, x_f, y_f, z_f; uint8_t laser_driver_valid[20];
    double raw_az[20], raw_el[20]; float y1[5][20]; uint8_t overheat_shutoff; float level_1, level_2; DeviceStatus device_status;
    GimbalDiagnosticData gimbal; int32_t num_gimbal_errors; uint8_t rejection[20]; int32_t num_digitizer_errors; DigitizerDiagnosticData diag[20];
} RealTimeDataInternal;

typedef void (*TaskCb)(TaskResult *, void *);
typedef void (*RealTimeCb)(void *);
typedef void (*ScanCb)(ScanLine *, void *);
typedef void (*ToolballCb)(ToolballScanResults *, void *);
typedef void (*BatchCb)(Vector3 *, void *);

enum { T_Connect = 1, T_VirtualLevel = 2, T_Scan = 3, T_JogTo = 4, T_JogBy = 5, T_SearchFocus = 6, T_SetPoint = 7, T_GeneratePath = 8,
       T_GetPoint = 9, T_Home = 10, T_ToolBallScan = 11, T_PointTo3d = 12, T_Qvc = 14, T_SetGui = 15, T_FSBS = 18, T_Flip = 19,
       T_Batch = 20, T_InFieldCalibration = 23, T_ScaleBar = 24 };
enum { OK = 0, E_INDEX = 1, E_NOT_INIT = 2, E_NOT_CONNECTED = 3, E_ARG = 4, E_BUSY = 5, E_NO_DATA = 6, E_QVC = 7, E_FILE = 8 };
static const char *messages[] = { "Success", "Invalid device index", "Device slot not initialized", "Device not connected",
    "Invalid argument", "A scan is running", "No data available", "QVC data collection not completed", "File could not be written" };

#define MAX_DEV 8
#define MAX_PATH_POINTS 20000
typedef struct {
    int initialized, connected, scanning, face_back, idle, power, flash, level_sensor, qvc_started, qvc_done_mask, diag_tx;
    char dll_dir[512], prm_path[512], ip[40];
    TaskCb task_cb; void *task_caller; RealTimeCb rt_cb; void *rt_caller; ToolballCb tb_cb; void *tb_caller;
    float az, el, distance, parked_az, parked_el, parked_distance, focus, exposure, scan_speed, linear_motor, digitizer_distance, level_1, level_2;
    int digitizer_mode, timestamp, log_digitizer, log_hardware, log_gimbal, collect_hw, collect_offline;
    float log_freq[3], pid[8][4], frame[9];
    Vector3 measured; LadarGuiSettings gui; WeatherStationData weather;
    ScanPathPoint *path; int path_size; ScanPoint *scan; int scan_size; Vector3 *cloud; int cloud_size;
    Vector3 qvc[4]; float qvc_radius, fsbs_daz, fsbs_del, sb_length, sb_error, sb_tol; int sb_ok, fsbs_ok;
} Device;
static Device devices[MAX_DEV];
static ScanPathPoint *offline_path; static int offline_size;

static Device *get(int i) { return (i >= 0 && i < MAX_DEV) ? &devices[i] : NULL; }
#define CONNECTED(d, idx) Device *d = get(idx); if (!d) return E_INDEX; if (!d->connected) return E_NOT_CONNECTED;

/* Task results are reported as a device does: from a thread of their own, in order, a little after the call that
   started the task has returned, to the callback of a device that is still connected by then. */
#define REPORT_DELAY_US 20000
typedef struct Report { struct Report *next; Device *d; TaskResult r; float params[]; } Report;
static Report *queue_head, *queue_tail;
static pthread_mutex_t queue_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t queue_ready = PTHREAD_COND_INITIALIZER;
static pthread_once_t reporter_once = PTHREAD_ONCE_INIT;

static void *reporter(void *unused)
{
    for (;;) {
        pthread_mutex_lock(&queue_lock);
        while (!queue_head) pthread_cond_wait(&queue_ready, &queue_lock);
        Report *q = queue_head;
        queue_head = q->next; if (!queue_head) queue_tail = NULL;
        pthread_mutex_unlock(&queue_lock);
        usleep(REPORT_DELAY_US);
        q->r.task_parameters = q->r.task_parameters_size ? q->params : NULL;
        if (q->d->connected && q->d->task_cb) q->d->task_cb(&q->r, q->d->task_caller);
        free(q);
    }
    return NULL;
}
static void start_reporter(void) { pthread_t t; pthread_create(&t, NULL, reporter, NULL); pthread_detach(t); }

static void report(Device *d, uint16_t task, int error, float *params, int nparams)
{
    Report *q = calloc(1, sizeof *q + nparams * sizeof *params);
    q->d = d; q->r = (TaskResult){ task, error == 0, error, nparams, NULL };
    if (nparams > 0) memcpy(q->params, params, nparams * sizeof *params);
    pthread_once(&reporter_once, start_reporter);
    pthread_mutex_lock(&queue_lock);
    if (queue_tail) queue_tail->next = q; else queue_head = q;
    queue_tail = q;
    pthread_cond_signal(&queue_ready);
    pthread_mutex_unlock(&queue_lock);
}
static Vector3 beam_point(Device *d)
{
    Vector3 p = { d->distance * cosf(d->el) * cosf(d->az), d->distance * cosf(d->el) * sinf(d->az), d->distance * sinf(d->el) };
    return p;
}
static void aim_at(Device *d, Vector3 p)
{
    d->distance = sqrtf(p.x * p.x + p.y * p.y + p.z * p.z);
    d->az = atan2f(p.y, p.x);
    d->el = atan2f(p.z, sqrtf(p.x * p.x + p.y * p.y));
    d->focus = d->distance;
}
static Vector3 v_add(Vector3 a, Vector3 b, float s) { Vector3 r = { a.x + b.x * s, a.y + b.y * s, a.z + b.z * s }; return r; }
static float v_len(Vector3 a) { return sqrtf(a.x * a.x + a.y * a.y + a.z * a.z); }
static Vector3 v_norm(Vector3 a) { float l = v_len(a); Vector3 r = { a.x / l, a.y / l, a.z / l }; return r; }
static Vector3 v_cross(Vector3 a, Vector3 b) { Vector3 r = { a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x }; return r; }

/* Raster of scan lines over a rectangle (half extents a along u, b along v) centred at c, facing along n. */
static int raster(ScanPathPoint **out, int *size, Vector3 c, Vector3 n, float a, float b, float spacing, int vertical)
{
    if (spacing <= 0 || v_len(n) == 0 || a < 0 || b < 0) return E_ARG;
    n = v_norm(n);
    Vector3 up = fabsf(n.z) < 0.9f ? (Vector3){ 0, 0, 1 } : (Vector3){ 1, 0, 0 };
    Vector3 u = v_norm(v_cross(up, n)), v = v_cross(n, u);
    if (vertical) { Vector3 t = u; u = v; v = t; float s = a; a = b; b = s; }
    int lines = (int)floorf(2 * b / spacing) + 1, count = 0;
    if (lines * 2 > MAX_PATH_POINTS) return E_ARG;
    ScanPathPoint *p = calloc(lines * 2, sizeof *p);
    for (int i = 0; i < lines; i++)
        for (int k = 0; k < 2; k++) {
            float side = (i % 2 == 0) == (k == 0) ? -a : a;
            ScanPathPoint *q = &p[count++];
            q->position.point = v_add(v_add(c, u, side), v, -b + i * spacing);
            q->position.focus_distance = v_len(q->position.point);
            q->is_scan = (uint8_t)k; q->action = 0;
        }
    free(*out); *out = p; *size = count;
    return OK;
}
static int generated(Device *d, int error) { report(d, T_GeneratePath, error, NULL, 0); return error; }

static void reset(Device *d)
{
    free(d->path); free(d->scan); free(d->cloud);
    memset(d, 0, sizeof *d);
    d->distance = d->focus = 1.0f; d->exposure = 1.0f; d->scan_speed = 1.0f; d->level_sensor = 1; d->power = 1;
    d->gui = (LadarGuiSettings){ 1, 1, 1.0f, 30.0f, 0.0127f, 0.0001f, 0.5f, 1, 2, 2, 2 };
    d->weather = (WeatherStationData){ 20.0f, 101325.0f, 0.5f, { 20.0f, 20.0f, 20.0f } };
    d->frame[0] = d->frame[4] = d->frame[8] = 1.0f;
}

int Initialize(const char *dll_directory, const char *prm_files_path, int device_index)
{
    Device *d = get(device_index); if (!d) return E_INDEX;
    if (!d->initialized) reset(d);
    snprintf(d->dll_dir, sizeof d->dll_dir, "%s", dll_directory ? dll_directory : "");
    snprintf(d->prm_path, sizeof d->prm_path, "%s", prm_files_path ? prm_files_path : "");
    d->initialized = 1;
    return OK;
}
int Destroy(int device_index) { Device *d = get(device_index); if (!d) return E_INDEX; reset(d); return OK; }
int ConnectDeviceWrapped(TaskCb cb, void *caller, const char *ip, int device_index)
{
    Device *d = get(device_index); if (!d) return E_INDEX;
    if (!d->initialized) return E_NOT_INIT;
    snprintf(d->ip, sizeof d->ip, "%s", ip ? ip : "");
    d->task_cb = cb; d->task_caller = caller; d->connected = 1;
    report(d, T_Connect, OK, NULL, 0);
    return OK;
}
int DisconnectDevice(int device_index) { CONNECTED(d, device_index); d->connected = 0; d->scanning = 0; return OK; }
int IsDeviceConnected(int device_index) { Device *d = get(device_index); return d && d->connected; }

int SetRealTimeDataCallback(RealTimeCb cb, void *caller, int device_index) { CONNECTED(d, device_index); d->rt_cb = cb; d->rt_caller = caller; return OK; }
int GetRealTimeData(RealTimeData *v, int device_index)
{
    CONNECTED(d, device_index);
    Vector3 p = beam_point(d);
    *v = (RealTimeData){ ++d->timestamp, p.x, p.y, p.z, d->az, d->el, d->distance, d->face_back ? d->az + (float)M_PI : d->az,
                         d->face_back ? (float)M_PI - d->el : d->el, d->weather.material_temperature[0], d->power && !d->idle, d->level_1, d->level_2 };
    if (d->rt_cb) d->rt_cb(v);
    return OK;
}
int GetRealTimeDataInternal(RealTimeDataInternal *v, int device_index)
{
    CONNECTED(d, device_index);
    Vector3 p = beam_point(d);
    memset(v, 0, sizeof *v);
    v->heartbeat = ++d->timestamp; v->x[0] = v->x_f = p.x; v->y[0] = v->y_f = p.y; v->z[0] = v->z_f = p.z;
    v->az[0] = v->az_f = d->az; v->el[0] = v->el_f = d->el; v->distance[0] = v->distance_f = d->distance;
    v->operation_mode = d->scanning ? 3 : d->idle ? 0 : 1; v->linear_motor_reading = (int32_t)d->linear_motor;
    v->body_temperature = d->weather.material_temperature[0]; v->flash_light_on = (uint8_t)d->flash; v->focussed_distance = d->focus;
    v->digitizer_mode[0] = (uint16_t)d->digitizer_mode; v->level_1 = d->level_1; v->level_2 = d->level_2;
    v->device_status.laser_power_status = d->power; v->packet_size = 1;
    return OK;
}

/* Each path point flagged is_scan ends a scan line swept from the point before it; the line's points are measured where the
   beam passes and handed to the callback line by line. */
#define LINE_POINTS 10
int StartScan(ScanSettings settings, ScanPathPoint *path, int32_t size, ScanCb cb, void *caller, int device_index)
{
    CONNECTED(d, device_index);
    if (d->scanning) return E_BUSY;
    if (!path && size == 0) { path = d->path; size = d->path_size; if (!path) return E_NO_DATA; } /* the path the device holds */
    if (!path || size <= 0 || settings.temporal_group_average_size < 0) return E_ARG;
    free(d->scan); d->scan = calloc((size_t)size * LINE_POINTS, sizeof(ScanPoint)); d->scan_size = 0; d->scanning = 1;
    for (int i = 1; i < size && d->scanning; i++) {
        if (!path[i].is_scan) continue;
        Vector3 a = path[i - 1].position.point, b = path[i].position.point;
        ScanPoint *line = d->scan + d->scan_size;
        for (int k = 0; k < LINE_POINTS; k++) {
            float s = (float)k / (LINE_POINTS - 1);
            ScanPoint *q = &line[k];
            q->x = a.x + s * (b.x - a.x); q->y = a.y + s * (b.y - a.y); q->z = a.z + s * (b.z - a.z);
            q->intensity = d->exposure;
            if (settings.color_point_cloud) q->r = q->g = q->b = (uint8_t)(d->flash ? 255 : 128);
        }
        d->scan_size += LINE_POINTS;
        aim_at(d, b);
        ScanLine l = { LINE_POINTS, line };
        if (cb) cb(&l, caller);
    }
    d->scanning = 0;
    report(d, T_Scan, OK, NULL, 0);
    return OK;
}
int StopScan(int device_index) { CONNECTED(d, device_index); d->scanning = 0; return OK; }
int GetScanDataPoints(ScanLine *line, int device_index)
{
    CONNECTED(d, device_index);
    uint32_t n = line->size < (uint32_t)d->scan_size ? line->size : (uint32_t)d->scan_size;
    if (line->points) memcpy(line->points, d->scan, n * sizeof(ScanPoint));
    line->size = line->points ? n : (uint32_t)d->scan_size;
    return OK;
}
int GetFilteredScanDataPoints(ScanPoint *points, int *size, int device_index)
{
    CONNECTED(d, device_index);
    if (!d->scan_size) return E_NO_DATA;
    if (points) memcpy(points, d->scan, (*size < d->scan_size ? *size : d->scan_size) * sizeof(ScanPoint));
    *size = d->scan_size;
    return OK;
}

int GeneratePlanarPath(ScanParams2dTriangle *p, int device_index)
{
    CONNECTED(d, device_index);
    Vector3 c = { (p->point1.x + p->point2.x) / 2, (p->point1.y + p->point2.y) / 2, (p->point1.z + p->point2.z) / 2 };
    Vector3 diag = v_add(p->point2, p->point1, -1), n = v_len(c) > 0 ? c : (Vector3){ 1, 0, 0 };
    float a = fabsf(diag.x) > fabsf(diag.y) ? fabsf(diag.x) / 2 : fabsf(diag.y) / 2;
    return generated(d, raster(&d->path, &d->path_size, c, n, a, fabsf(diag.z) / 2, p->horizontal_resolution, p->is_vertical));
}
int GenerateSpiralPath(ScanParamsSphere *p, int device_index)
{
    CONNECTED(d, device_index);
    if (p->radius <= 0 || p->pitch <= 0) return generated(d, E_ARG);
    float reach = p->radius * (p->percent_of_radius > 0 ? p->percent_of_radius : 1.0f);
    int turns = (int)ceilf(reach / p->pitch), steps = turns * 36 + 1;
    if (steps > MAX_PATH_POINTS) return generated(d, E_ARG);
    Vector3 n = v_len(p->centre) > 0 ? v_norm(p->centre) : (Vector3){ 1, 0, 0 };
    Vector3 up = fabsf(n.z) < 0.9f ? (Vector3){ 0, 0, 1 } : (Vector3){ 1, 0, 0 };
    Vector3 u = v_norm(v_cross(up, n)), v = v_cross(n, u);
    free(d->path); d->path = calloc(steps, sizeof(ScanPathPoint)); d->path_size = steps;
    for (int i = 0; i < steps; i++) {
        float r = reach * i / (steps - 1), t = 2 * (float)M_PI * i / 36;
        float h = p->scan_flat ? 0 : sqrtf(fmaxf(p->radius * p->radius - r * r, 0));
        Vector3 q = v_add(v_add(v_add(p->centre, u, r * cosf(t)), v, r * sinf(t)), n, -h);
        d->path[i].position.point = q; d->path[i].position.focus_distance = v_len(q); d->path[i].is_scan = 1;
    }
    return generated(d, OK);
}
int GeneratePlanarPathForCircle(ScanParamsCircle *p, int device_index)
{
    CONNECTED(d, device_index);
    float a = p->radius + p->around;
    return generated(d, raster(&d->path, &d->path_size, p->centre, p->dir, a, a, p->spacing, p->direction));
}
static int box(Device *d, ScanParamsBox *p)
{
    return raster(&d->path, &d->path_size, p->centre, p->dir, p->length / 2 + p->around, p->width / 2 + p->around, p->spacing, p->direction);
}
int GeneratePlanarPathForRectangle(ScanParamsBox *p, int device_index) { CONNECTED(d, device_index); return generated(d, box(d, p)); }
int GeneratePlanarPathForSlot(ScanParamsBox *p, int device_index) { CONNECTED(d, device_index); return generated(d, box(d, p)); }
int GeneratePlanarPathForFlushAndGap(ScanParamsBox *p, int device_index) { CONNECTED(d, device_index); return generated(d, box(d, p)); }
int GeneratePlanarPathForCylinder(ScanParamsBox *p, int device_index)
{
    CONNECTED(d, device_index);
    ScanParamsBox b = *p; b.width = 2 * p->width; /* height along the axis, diameter across */
    return generated(d, box(d, &b));
}
int GeneratePlanarPathForContour(Vector3 *pts, uint32_t npts, int32_t *faces, uint32_t nfaces, ScanParamsContourDetails *p, int device_index)
{
    CONNECTED(d, device_index);
    if (!pts || npts == 0 || nfaces % 3 != 0) return generated(d, E_ARG);
    for (uint32_t i = 0; i < nfaces; i++) if (faces[i] < 0 || (uint32_t)faces[i] >= npts) return generated(d, E_ARG);
    Vector3 lo = pts[0], hi = pts[0];
    for (uint32_t i = 1; i < npts; i++) {
        lo.x = fminf(lo.x, pts[i].x); lo.y = fminf(lo.y, pts[i].y); lo.z = fminf(lo.z, pts[i].z);
        hi.x = fmaxf(hi.x, pts[i].x); hi.y = fmaxf(hi.y, pts[i].y); hi.z = fmaxf(hi.z, pts[i].z);
    }
    Vector3 c = { (lo.x + hi.x) / 2, (lo.y + hi.y) / 2, (lo.z + hi.z) / 2 };
    float a = fmaxf(hi.x - lo.x, hi.y - lo.y) / 2;
    return generated(d, raster(&d->path, &d->path_size, c, v_len(c) > 0 ? c : (Vector3){ 1, 0, 0 }, a, (hi.z - lo.z) / 2, p->spacing, p->direction));
}
int GetGeneratedPath(ScanPathPoint *path, int32_t *size, int device_index)
{
    CONNECTED(d, device_index);
    if (path) memcpy(path, d->path, (*size < d->path_size ? *size : d->path_size) * sizeof(ScanPathPoint));
    *size = d->path_size;
    return OK;
}

static int offline(int error, ScanPathPoint *path, int size)
{
    if (error) return error;
    free(offline_path); offline_path = path; offline_size = size;
    return OK;
}
int GeneratePlanarPathOfflineForCircle(ScanParamsCircle p, int32_t front)
{
    ScanPathPoint *path = NULL; int size = 0; float a = p.radius + p.around;
    int error = raster(&path, &size, p.centre, p.dir, a, a, p.spacing, p.direction);
    return offline(error, path, size);
}
static int offline_box(ScanParamsBox p)
{
    ScanPathPoint *path = NULL; int size = 0;
    int error = raster(&path, &size, p.centre, p.dir, p.length / 2 + p.around, p.width / 2 + p.around, p.spacing, p.direction);
    return offline(error, path, size);
}
int GeneratePlanarPathOfflineForRectangle(ScanParamsBox p, int32_t front) { return offline_box(p); }
int GeneratePlanarPathOfflineForSlot(ScanParamsBox p, int32_t front) { return offline_box(p); }
int GeneratePlanarPathOfflineForCylinder(ScanParamsBox p, int32_t front) { p.width *= 2; return offline_box(p); }
int GetGeneratedPathOffline(ScanPathPoint *path, uint32_t *size)
{
    if (!offline_size) return E_NO_DATA;
    if (path) memcpy(path, offline_path, (*size < (uint32_t)offline_size ? *size : (uint32_t)offline_size) * sizeof(ScanPathPoint));
    *size = (uint32_t)offline_size;
    return OK;
}

int JogTo(float az, float el, int device_index) { CONNECTED(d, device_index); d->az = az; d->el = el; report(d, T_JogTo, OK, NULL, 0); return OK; }
int JogBy(float az, float el, int device_index) { CONNECTED(d, device_index); d->az += az; d->el += el; report(d, T_JogBy, OK, NULL, 0); return OK; }
int PointTo3d(Vector3 point, int device_index) { CONNECTED(d, device_index); aim_at(d, point); report(d, T_PointTo3d, OK, NULL, 0); return OK; }
int SetPoint(Vector3 point, uint32_t averaging_time, int device_index)
{
    CONNECTED(d, device_index);
    aim_at(d, point); d->measured = beam_point(d);
    report(d, T_SetPoint, OK, NULL, 0);
    return OK;
}
int GetPoint(uint32_t averaging_time, int device_index)
{
    CONNECTED(d, device_index);
    d->measured = beam_point(d);
    report(d, T_GetPoint, OK, NULL, 0);
    return OK;
}
int GetMeasuredPoint(Vector3 *point, int device_index) { CONNECTED(d, device_index); *point = d->measured; return OK; }
int StartBatchSinglePointMeasurement(Vector3 *points, uint32_t n, BatchCb cb, void *param, int device_index)
{
    CONNECTED(d, device_index);
    if (!points || n == 0) return E_ARG;
    for (uint32_t i = 0; i < n; i++) {
        aim_at(d, points[i]); d->measured = beam_point(d);
        if (cb) cb(&d->measured, param);
    }
    report(d, T_Batch, OK, NULL, 0);
    return OK;
}
int SearchFocus(int device_index) { CONNECTED(d, device_index); d->focus = d->distance; report(d, T_SearchFocus, OK, NULL, 0); return OK; }
int Home(int32_t goto_previous_position, int device_index)
{
    CONNECTED(d, device_index);
    if (goto_previous_position) { d->az = d->parked_az; d->el = d->parked_el; d->distance = d->parked_distance > 0 ? d->parked_distance : d->distance; }
    else { d->parked_az = d->az; d->parked_el = d->el; d->parked_distance = d->distance; d->az = d->el = 0; }
    report(d, T_Home, OK, NULL, 0);
    return OK;
}
int RestorePositionFromPark(int device_index)
{
    CONNECTED(d, device_index);
    d->az = d->parked_az; d->el = d->parked_el;
    if (d->parked_distance > 0) d->distance = d->parked_distance;
    return OK;
}
int OpenIxtevioControlWindow(int device_index) { CONNECTED(d, device_index); return OK; }
int FlipFrontSightBackSight(int device_index) { CONNECTED(d, device_index); d->face_back = !d->face_back; report(d, T_Flip, OK, NULL, 0); return OK; }

void GetErrorMessage(int error_code, char *text, int device_index)
{
    if (!text) return;
    if (error_code >= 0 && error_code < (int)(sizeof messages / sizeof *messages)) strcpy(text, messages[error_code]);
    else sprintf(text, "Unknown error %d", error_code);
}
int GetSdkVersionNumber(char *version, int device_index) { if (version) strcpy(version, "liblddeviceexports stand-in 1.0"); return OK; }
void CollectHardwareDiagnosticData(int32_t start, int device_index) { Device *d = get(device_index); if (d) d->collect_hw = start; }
void CollectOfflineData(int32_t start, int device_index) { Device *d = get(device_index); if (d) d->collect_offline = start; }
static void log_flag(int device_index, int which, int start, float freq)
{
    Device *d = get(device_index); if (!d) return;
    int *flags[] = { &d->log_digitizer, &d->log_hardware, &d->log_gimbal };
    *flags[which] = start; d->log_freq[which] = freq;
}
void SetDigitizerDataLog(int32_t start, float frequency, int device_index) { log_flag(device_index, 0, start, frequency); }
void SetHardwareDataLog(int32_t start, float frequency, int device_index) { log_flag(device_index, 1, start, frequency); }
void SetGimbalDataLog(int32_t start, float frequency, int device_index) { log_flag(device_index, 2, start, frequency); }
int DriveLinearMotor(float encoder_value, int device_index) { CONNECTED(d, device_index); d->linear_motor = encoder_value; return OK; }
int SwitchModeToIdle(int device_index) { CONNECTED(d, device_index); d->idle = 1; return OK; }
int SwitchModeToServo(int device_index) { CONNECTED(d, device_index); d->idle = 0; return OK; }
int PowerEnableDisable(int32_t enable, int device_index) { CONNECTED(d, device_index); d->power = enable != 0; return OK; }
int SwitchDigitizerOperationMode(int mode, float distance, int device_index)
{
    CONNECTED(d, device_index);
    if (mode < 0 || mode > 5) return E_ARG;
    d->digitizer_mode = mode; d->digitizer_distance = distance;
    return OK;
}
int ControlFlashLight(int32_t on, int device_index) { CONNECTED(d, device_index); d->flash = on != 0; return OK; }
int SetCameraExposure(float exposure, int device_index) { CONNECTED(d, device_index); if (exposure < 0) return E_ARG; d->exposure = exposure; return OK; }
int SetScanningSpeed(float speed, int device_index) { CONNECTED(d, device_index); if (speed <= 0) return E_ARG; d->scan_speed = speed; return OK; }
int SetPIDControlParameters(float kp, float ki, float kd, float aw, int motor, int device_index)
{
    CONNECTED(d, device_index);
    if (motor < 0 || motor >= 8) return E_ARG;
    d->pid[motor][0] = kp; d->pid[motor][1] = ki; d->pid[motor][2] = kd; d->pid[motor][3] = aw;
    return OK;
}
int GetPIDControlParameters(float *kp, float *ki, float *kd, float *aw, int motor, int device_index)
{
    CONNECTED(d, device_index);
    if (motor < 0 || motor >= 8) return E_ARG;
    *kp = d->pid[motor][0]; *ki = d->pid[motor][1]; *kd = d->pid[motor][2]; *aw = d->pid[motor][3];
    return OK;
}
int GetWeatherStationData(WeatherStationData *data, int device_index) { CONNECTED(d, device_index); *data = d->weather; return OK; }
int SetWeatherStationData(float t, float p, float h, int device_index)
{
    CONNECTED(d, device_index);
    d->weather.air_temperature = t; d->weather.air_pressure = p; d->weather.air_humidity = h;
    return OK;
}

/* Virtual level: rotation that takes out the tilt the level sensors read (level_1 about x, level_2 about y). */
int VirtualLevel(int device_index)
{
    CONNECTED(d, device_index);
    float a = -d->level_1, b = -d->level_2;
    float m[9] = { cosf(b), sinf(a) * sinf(b), cosf(a) * sinf(b), 0, cosf(a), -sinf(a), -sinf(b), sinf(a) * cosf(b), cosf(a) * cosf(b) };
    memcpy(d->frame, m, sizeof m);
    report(d, T_VirtualLevel, OK, NULL, 0);
    return OK;
}
int GetVirtualLevelFrame(float *matrix, int device_index) { CONNECTED(d, device_index); if (!matrix) return E_ARG; memcpy(matrix, d->frame, sizeof d->frame); return OK; }
int SetVirtualLevelFrame(float *matrix, int device_index) { CONNECTED(d, device_index); if (!matrix) return E_ARG; memcpy(d->frame, matrix, sizeof d->frame); return OK; }
int IsLevelSensorPresent(int device_index) { Device *d = get(device_index); return d && d->connected && d->level_sensor; }

/* Camera: an image whose brightness follows the exposure and the flash light, with a cross at the beam. */
#define IMG_W 64
#define IMG_H 48
static void camera(Device *d, uint8_t *rgb)
{
    uint8_t level = (uint8_t)fminf(255.0f, 100.0f * d->exposure + (d->flash ? 100.0f : 0.0f));
    for (int i = 0; i < IMG_W * IMG_H; i++) {
        int cross = (i % IMG_W == IMG_W / 2) || (i / IMG_W == IMG_H / 2);
        rgb[3 * i] = cross ? 255 : level; rgb[3 * i + 1] = cross ? 0 : level; rgb[3 * i + 2] = cross ? 0 : level;
    }
}
int GetSnapshotImageAndReturnSize(uint32_t *w, uint32_t *h, int device_index) { CONNECTED(d, device_index); *w = IMG_W; *h = IMG_H; return OK; }
int CopySnapshotImage(uint8_t *buf, uint32_t buf_size, uint32_t *written, int device_index)
{
    CONNECTED(d, device_index);
    uint8_t img[IMG_W * IMG_H * 3]; camera(d, img);
    *written = buf_size < sizeof img ? buf_size : (uint32_t)sizeof img;
    memcpy(buf, img, *written);
    return OK;
}
int GetVideoStreamImage(uint8_t *image, uint32_t *w, uint32_t *h, int device_index)
{
    CONNECTED(d, device_index);
    *w = IMG_W; *h = IMG_H;
    if (image) camera(d, image);
    return OK;
}

/* Fields left at NoChange (0) keep the device value; the focus limits and toolball defaults are read-only. */
int SetLadarGuiSettings(LadarGuiSettings *s, int device_index)
{
    CONNECTED(d, device_index);
    uint32_t *set[] = { &s->unit, &s->language, &s->quality, &s->homing, &s->scan_resolution, &s->parking };
    uint32_t *cur[] = { &d->gui.unit, &d->gui.language, &d->gui.quality, &d->gui.homing, &d->gui.scan_resolution, &d->gui.parking };
    for (int i = 0; i < 6; i++) if (*set[i]) *cur[i] = *set[i];
    if (s->median_threshold != 0.0f) d->gui.median_threshold = s->median_threshold;
    report(d, T_SetGui, OK, NULL, 0);
    return OK;
}
int GetLadarGuiSettings(LadarGuiSettings *s, int device_index) { CONNECTED(d, device_index); *s = d->gui; return OK; }
static void device_info(Device *d, int index, DeviceInformation *info)
{
    memset(info, 0, sizeof *info);
    snprintf(info->serial_number, sizeof info->serial_number, "LD-STANDIN-%d", index);
    strcpy(info->device_firmware_version, "stand-in");
    strcpy(info->digitizer_firmware_version, "stand-in");
    strcpy(info->camera_firmware_version, "stand-in");
    snprintf(info->connected_ip_address, sizeof info->connected_ip_address, "%s", d->ip);
}
int GetDeviceInformation(DeviceInformation *info, int device_index) { CONNECTED(d, device_index); device_info(d, device_index, info); return OK; }
int GetDeviceInformationInternal(DeviceInformationInternal *info, int device_index)
{
    CONNECTED(d, device_index);
    memset(info, 0, sizeof *info);
    device_info(d, device_index, &info->info);
    return OK;
}
int GetDeviceDistanceLimits(float *min_distance, float *max_distance, int device_index)
{
    CONNECTED(d, device_index);
    *min_distance = d->gui.min_focus; *max_distance = d->gui.max_focus;
    return OK;
}

/* Toolball scan: points on the cap of the ball that faces the device, around the focussed centre. */
int SetToolballScanDataCallback(ToolballCb cb, void *param, int device_index) { CONNECTED(d, device_index); d->tb_cb = cb; d->tb_caller = param; return OK; }
int StartToolballScan(ScanParamsToolBall p, int device_index)
{
    CONNECTED(d, device_index);
    if (p.radius <= 0 || p.spacing <= 0) return E_ARG;
    Vector3 centre = p.centre, n = v_norm(v_len(centre) > 0 ? centre : (Vector3){ 1, 0, 0 });
    if (p.at_surface) centre = v_add(centre, n, p.radius);
    Vector3 up = fabsf(n.z) < 0.9f ? (Vector3){ 0, 0, 1 } : (Vector3){ 1, 0, 0 };
    Vector3 u = v_norm(v_cross(up, n)), v = v_cross(n, u);
    int rings = (int)fmaxf(1, floorf(p.radius / p.spacing)), count = 0;
    free(d->cloud); d->cloud = calloc(1 + rings * 36, sizeof(Vector3));
    d->cloud[count++] = v_add(centre, n, -p.radius);
    for (int i = 1; i <= rings; i++)
        for (int k = 0; k < 36; k++) {
            float polar = (float)M_PI / 2 * i / rings, t = 2 * (float)M_PI * k / 36;
            Vector3 q = v_add(centre, n, -p.radius * cosf(polar));
            d->cloud[count++] = v_add(v_add(q, u, p.radius * sinf(polar) * cosf(t)), v, p.radius * sinf(polar) * sinf(t));
        }
    d->cloud_size = count; aim_at(d, centre);
    ToolballScanResults r = { OK, (uint32_t)count, centre, p.radius, p.scan_identifier };
    if (d->tb_cb) d->tb_cb(&r, d->tb_caller);
    float params[4] = { centre.x, centre.y, centre.z, p.radius };
    report(d, T_ToolBallScan, OK, params, 4);
    return OK;
}
int GetToolballPointClouds(Vector3 *clouds, int device_index)
{
    CONNECTED(d, device_index);
    if (!d->cloud_size) return E_NO_DATA;
    memcpy(clouds, d->cloud, d->cloud_size * sizeof(Vector3));
    return OK;
}

/* QVC: four toolball positions A-D are measured, then the parameters are calculated from them. */
int StartQvcCalibrationProcedure(int32_t ignore_warmup, int device_index) { CONNECTED(d, device_index); d->qvc_started = 1; d->qvc_done_mask = 0; return OK; }
int PerformQvcMeasurement(int position, Vector3 location, float radius, int device_index)
{
    CONNECTED(d, device_index);
    if (!d->qvc_started) return E_QVC;
    if (position < 0 || position > 3 || radius <= 0) return E_ARG;
    aim_at(d, location); d->qvc[position] = beam_point(d); d->qvc_radius = radius; d->qvc_done_mask |= 1 << position;
    report(d, T_Qvc, OK, NULL, 0);
    return OK;
}
int IsQvcDataCollectionCompleted(int device_index) { Device *d = get(device_index); return d && d->connected && d->qvc_done_mask == 0xF; }
int CalculateQvcParameters(int device_index) { CONNECTED(d, device_index); return d->qvc_done_mask == 0xF ? OK : E_QVC; }
int FinishQvcCalibrationProcedure(int device_index) { CONNECTED(d, device_index); if (d->qvc_done_mask != 0xF) return E_QVC; d->qvc_started = 0; return OK; }
int SaveQvcHtmlReport(const char *dir, int device_index)
{
    CONNECTED(d, device_index);
    if (d->qvc_done_mask != 0xF) return E_QVC;
    char path[1024]; snprintf(path, sizeof path, "%s/QvcReport.html", dir && *dir ? dir : ".");
    FILE *f = fopen(path, "w"); if (!f) return E_FILE;
    fprintf(f, "<html><body><h1>QVC report</h1><table><tr><th>Position</th><th>X</th><th>Y</th><th>Z</th></tr>\n");
    for (int i = 0; i < 4; i++) fprintf(f, "<tr><td>%c</td><td>%f</td><td>%f</td><td>%f</td></tr>\n", 'A' + i, d->qvc[i].x, d->qvc[i].y, d->qvc[i].z);
    fprintf(f, "</table><p>Toolball radius %f</p></body></html>\n", d->qvc_radius);
    fclose(f);
    return OK;
}
int PerformFullQvcCalibration(int32_t ignore_warmup, Vector3 *locations, uint32_t n, float radius, int32_t report_on, const char *dir, int device_index)
{
    CONNECTED(d, device_index);
    if (!locations || n < 4) return E_ARG;
    StartQvcCalibrationProcedure(ignore_warmup, device_index);
    for (int i = 0; i < 4; i++) { int e = PerformQvcMeasurement(i, locations[i], radius, device_index); if (e) return e; }
    int e = CalculateQvcParameters(device_index);
    if (!e && report_on) e = SaveQvcHtmlReport(dir, device_index);
    return e ? e : FinishQvcCalibrationProcedure(device_index);
}

/* Scale bar: the measured length is the distance between the two toolball centres the device is sent to. */
static float scalebar_length(Device *d, ScaleBarEndpoints s)
{
    aim_at(d, s.first); Vector3 a = beam_point(d);
    aim_at(d, s.second); Vector3 b = beam_point(d);
    return v_len(v_add(b, a, -1));
}
int PerformCalibrationBasedOnScaleBar(ScaleBarEndpoints *bars, int n, int32_t ignore_warmup, int device_index)
{
    CONNECTED(d, device_index);
    if (!bars || n <= 0) return E_ARG;
    for (int i = 0; i < n; i++) if (bars[i].nominal_length <= 0) return E_ARG;
    for (int i = 0; i < n; i++) d->sb_length = scalebar_length(d, bars[i]);
    report(d, T_InFieldCalibration, OK, NULL, 0);
    return OK;
}
int PerformVerificationBasedOnScaleBar(ScaleBarEndpoints bar, int device_index)
{
    CONNECTED(d, device_index);
    if (bar.nominal_length <= 0) return E_ARG;
    d->sb_length = scalebar_length(d, bar);
    d->sb_error = d->sb_length - bar.nominal_length;
    d->sb_tol = 0.010f + 0.005f * bar.nominal_length / 1000.0f; /* 10 um + 5 um/m */
    d->sb_ok = fabsf(d->sb_error) <= d->sb_tol;
    report(d, T_ScaleBar, OK, NULL, 0);
    return OK;
}
int GetScaleBarVerificationResults(float *length, float *error, float *tolerance, int32_t *within, int device_index)
{
    CONNECTED(d, device_index);
    *length = d->sb_length; *error = d->sb_error; *tolerance = d->sb_tol; *within = d->sb_ok;
    return OK;
}

/* Front sight / back sight: the ball is measured in both faces; the angle difference is what the two faces disagree by. */
int FrontSightBackSightVerification(float radius, int device_index)
{
    CONNECTED(d, device_index);
    if (radius <= 0) return E_ARG;
    float front_az = d->az, front_el = d->el;
    d->face_back = !d->face_back;
    float back_az = d->az + (float)M_PI, back_el = (float)M_PI - d->el;
    d->face_back = !d->face_back;
    d->fsbs_daz = remainderf(back_az - (float)M_PI - front_az, 2 * (float)M_PI);
    d->fsbs_del = ((float)M_PI - back_el) - front_el;
    d->fsbs_ok = fabsf(d->fsbs_daz) < 1e-4f && fabsf(d->fsbs_del) < 1e-4f;
    report(d, T_FSBS, OK, NULL, 0);
    return OK;
}
int GetFrontSightBackSightVerificationResults(float *daz, float *del, uint8_t *within, int device_index)
{
    CONNECTED(d, device_index);
    *daz = d->fsbs_daz; *del = d->fsbs_del; *within = (uint8_t)d->fsbs_ok;
    return OK;
}

int AbortCurrentRunningTask(int device_index) { CONNECTED(d, device_index); d->scanning = 0; d->qvc_started = 0; return OK; }
int StartDigitizerDiagnosticDataTransmission(int device_index) { CONNECTED(d, device_index); d->diag_tx = 1; return OK; }
int StopDigitizerDiagnosticDataTransmission(int device_index) { CONNECTED(d, device_index); d->diag_tx = 0; return OK; }

/* Writes what the last scan kept and rejected into base_path. */
int DumpRejectionAnalysis(const char *base_path, int device_index)
{
    CONNECTED(d, device_index);
    char path[1024]; snprintf(path, sizeof path, "%s/RejectionAnalysis.csv", base_path && *base_path ? base_path : ".");
    FILE *f = fopen(path, "w"); if (!f) return E_FILE;
    fprintf(f, "x,y,z,intensity,rejection\n");
    for (int i = 0; i < d->scan_size; i++) fprintf(f, "%f,%f,%f,%f,None\n", d->scan[i].x, d->scan[i].y, d->scan[i].z, d->scan[i].intensity);
    fclose(f);
    return OK;
}
