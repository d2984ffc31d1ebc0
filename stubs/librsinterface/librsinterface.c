/* Stand-in for the RapidScan head library librsinterface.dll that 010_RapidScanInterfaceCSharpWrapper (RapidScan.cs) imports:
   a connected scanner head that keeps its configuration, reconstructs the area of interest it is set to and reports it back. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint16_t task; int32_t error_code; } TaskResult;
typedef struct { float x, y, z; } Point3D;
typedef struct {
    int32_t subtract_background; float point_clouds_resolution; int32_t bilateral_edge, BFWindowSize; float BFSigmaColor; int32_t BFSigmaSpace;
    int32_t subpixel, edge_detection_threshold; float line_profile_filter_threshold; int32_t min_line_length, boundary_margin;
    float line_pixel_diff_threshold; int32_t line_smooth_window_size, boundary_detection_threshold, boundary_speckle_noise_size, resample;
    int32_t manual_aoi, aoi_start_row, aoi_end_row; float edge_ratio, ratio_threshold; int32_t speckle_difference, high_exposure, low_exposure;
    int32_t save_images, led_exposure, sphere_compensation; float sphere_scalefactor;
} ConfigurationParameters;
typedef struct { int32_t valid, fw_version_major, fw_version_minor, temperature_status, frame_count, serial_number; double temperature_degree_celcius; } CameraInfo;
typedef void (*TaskUpdateCallBack)(TaskResult *, void *);

enum { T_Idle = 0, T_Reconstruction = 1 };
enum { OK = 0, E_NOT_CONNECTED = 1, E_ARG = 2, E_NO_DATA = 3, E_FILE = 4 };
static const char *messages[] = { "Success", "RapidScan not connected", "Invalid argument", "No point cloud reconstructed", "File could not be written" };

/* Camera: 2432 x 2048 pixels, 0.1 mm per pixel at the 300 mm stand-off. */
#define WIDTH 2432
#define HEIGHT 2048
#define PIXEL_MM 0.1f
#define STANDOFF_MM 300.0f

static struct {
    int connected, scanning, projector_mode, frames, scan_id;
    char param_path[1024];
    TaskUpdateCallBack cb; void *caller;
    ConfigurationParameters config;
    Point3D *surface, *boundary; uint32_t surface_size, boundary_size;
} rs;

static void defaults(void)
{
    memset(&rs.config, 0, sizeof rs.config);
    rs.config.point_clouds_resolution = 1.0f; rs.config.aoi_end_row = HEIGHT - 1; rs.config.high_exposure = 20; rs.config.low_exposure = 5;
    rs.config.led_exposure = 50; rs.config.sphere_scalefactor = 1.0f;
}
int Initialize(void) { free(rs.surface); free(rs.boundary); memset(&rs, 0, sizeof rs); defaults(); return OK; }
int Destroy(void) { free(rs.surface); free(rs.boundary); memset(&rs, 0, sizeof rs); return OK; }
int ConnectDevice(TaskUpdateCallBack cb, void *caller, const char *param_path)
{
    if (!rs.connected && rs.config.point_clouds_resolution == 0) defaults();
    snprintf(rs.param_path, sizeof rs.param_path, "%s", param_path ? param_path : "");
    rs.cb = cb; rs.caller = caller; rs.connected = 1;
    return OK;
}
int DisconnectDevice(void) { if (!rs.connected) return E_NOT_CONNECTED; rs.connected = 0; rs.scanning = 0; rs.projector_mode = 0; return OK; }
uint8_t IsDeviceConnected(void) { return (uint8_t)rs.connected; }

void SetConfigurationParameters(ConfigurationParameters p) { rs.config = p; }
int GetConfigurationParameters(ConfigurationParameters *p) { if (!rs.connected) return E_NOT_CONNECTED; *p = rs.config; return OK; }

/* Reconstruction: the area of interest (rows aoi_start_row..aoi_end_row when manual_aoi is set) sampled every
   point_clouds_resolution mm on the stand-off plane; the outermost samples are the boundary cloud. */
static int save_cloud(const char *dir)
{
    char path[1200]; snprintf(path, sizeof path, "%s/pointcloud_%d.xyz", dir, rs.scan_id);
    FILE *f = fopen(path, "w"); if (!f) return E_FILE;
    for (uint32_t i = 0; i < rs.surface_size; i++) fprintf(f, "%f %f %f\n", rs.surface[i].x, rs.surface[i].y, rs.surface[i].z);
    fclose(f);
    return OK;
}
int StartScan(const char *save_path, int scan_id)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    ConfigurationParameters *c = &rs.config;
    int first = c->manual_aoi ? c->aoi_start_row : 0, last = c->manual_aoi ? c->aoi_end_row : HEIGHT - 1;
    if (c->point_clouds_resolution <= 0 || first < 0 || last >= HEIGHT || first > last) return E_ARG;
    rs.scanning = 1; rs.scan_id = scan_id;
    float step = c->point_clouds_resolution, w = (WIDTH - 1) * PIXEL_MM, y0 = first * PIXEL_MM, h = (last - first) * PIXEL_MM;
    int nx = (int)(w / step) + 1, ny = (int)(h / step) + 1;
    free(rs.surface); free(rs.boundary);
    rs.surface = calloc((size_t)nx * ny, sizeof(Point3D)); rs.boundary = calloc((size_t)nx * ny, sizeof(Point3D));
    rs.surface_size = rs.boundary_size = 0;
    for (int j = 0; j < ny; j++)
        for (int i = 0; i < nx; i++) {
            Point3D p = { i * step - w / 2, y0 + j * step - (HEIGHT - 1) * PIXEL_MM / 2, STANDOFF_MM };
            int edge = i == 0 || j == 0 || i == nx - 1 || j == ny - 1;
            if (edge) rs.boundary[rs.boundary_size++] = p; else rs.surface[rs.surface_size++] = p;
        }
    int error = save_path && *save_path ? save_cloud(save_path) : OK;
    rs.scanning = 0;
    TaskResult r = { T_Reconstruction, error };
    if (rs.cb) rs.cb(&r, rs.caller);
    return error;
}
int StopScan(void) { if (!rs.connected) return E_NOT_CONNECTED; rs.scanning = 0; return OK; }
int GetScanPointCloudsSize(uint32_t *surface_size, uint32_t *boundary_size)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    if (!rs.surface) return E_NO_DATA;
    *surface_size = rs.surface_size; *boundary_size = rs.boundary_size;
    return OK;
}
int GetScanPointCloudsInRSFrame(Point3D *surface, uint32_t surface_size, Point3D *boundary, uint32_t boundary_size, int *scan_id)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    if (!rs.surface) return E_NO_DATA;
    if (surface) memcpy(surface, rs.surface, (surface_size < rs.surface_size ? surface_size : rs.surface_size) * sizeof(Point3D));
    if (boundary) memcpy(boundary, rs.boundary, (boundary_size < rs.boundary_size ? boundary_size : rs.boundary_size) * sizeof(Point3D));
    *scan_id = rs.scan_id;
    return OK;
}

/* Cameras: grey RGB frames whose brightness follows the LED exposure and the projector mode. */
static void frame(uint8_t *rgb, int led)
{
    int level = led * 2 + rs.projector_mode * 40;
    memset(rgb, level > 255 ? 255 : level, (size_t)WIDTH * HEIGHT * 3);
}
int ControlProjectorsForVideoStream(int mode) { if (!rs.connected) return E_NOT_CONNECTED; if (mode < 0) return E_ARG; rs.projector_mode = mode; return OK; }
int GetCameraImages(uint8_t *left, uint8_t *right, int *width, int *height)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    if (!left || !right) return E_ARG;
    frame(left, rs.config.led_exposure); frame(right, rs.config.led_exposure);
    *width = WIDTH; *height = HEIGHT; rs.frames++;
    return OK;
}
int GetCameraInformation(CameraInfo *left, CameraInfo *right)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    *left = (CameraInfo){ 1, 1, 0, 0, rs.frames, 1, 20.0 + 0.01 * rs.frames };
    *right = (CameraInfo){ 1, 1, 0, 0, rs.frames, 2, 20.0 + 0.01 * rs.frames };
    return OK;
}
int CaptureImagesForCalibration(const char *save_path, int index, int intensity)
{
    if (!rs.connected) return E_NOT_CONNECTED;
    if (!save_path || !*save_path || index < 0 || intensity < 0) return E_ARG;
    for (int side = 0; side < 2; side++) {
        char path[1200]; snprintf(path, sizeof path, "%s/%s_%d.pgm", save_path, side ? "right" : "left", index);
        FILE *f = fopen(path, "wb"); if (!f) return E_FILE;
        fprintf(f, "P5\n%d %d\n255\n", WIDTH, HEIGHT);
        uint8_t *row = malloc(WIDTH); memset(row, intensity * 40 > 255 ? 255 : intensity * 40, WIDTH);
        for (int y = 0; y < HEIGHT; y++) fwrite(row, 1, WIDTH, f);
        free(row); fclose(f);
    }
    rs.frames++;
    return OK;
}

int GetErrorDescription(int *code, char *text)
{
    if (!text) return E_ARG;
    if (*code >= 0 && *code < (int)(sizeof messages / sizeof *messages)) strcpy(text, messages[*code]);
    else sprintf(text, "Unknown error %d", *code);
    return OK;
}
int GetSdkVersionNumber(char *version) { if (!version) return E_ARG; strcpy(version, "librsinterface stand-in 1.0"); return OK; }
int GetDeviceSerialNumber(char *serial) { if (!rs.connected) return E_NOT_CONNECTED; if (!serial) return E_ARG; strcpy(serial, "RS-STANDIN"); return OK; }
