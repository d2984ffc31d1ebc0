/* Stand-in for the RapidScan infield calibration solver RapidScanInfieldCal.dll (Models/RapidScanInfieldCal.cs): keeps
   the sphere scans and SMR positions it is loaded with; without the scanner's calibration model Solve refuses: the 13
   results are NaN, never numbers it has not computed. TransformCalculation is the least-squares rigid transform (Horn's quaternion method) from the source
   to the destination points, as a column-major 4x4. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

static double *cloud_points;
static int *cloud_counts, cloud_length, cloud_count;
static float *smrs;
static int smr_count, shot_count;

void InitializeRsInfieldSolver(void) {}

void DeleteRsInfieldSolver(void)
{
    free(cloud_points); free(cloud_counts); free(smrs);
    cloud_points = NULL; cloud_counts = NULL; smrs = NULL;
    cloud_length = cloud_count = smr_count = shot_count = 0;
}

static void *keep(const void *src, size_t bytes)
{
    void *p = src && bytes ? malloc(bytes) : NULL;
    if (p)
        memcpy(p, src, bytes);
    return p;
}

/* allpts: ptLength points (xyz) of nCount sphere scans, ptCount[i] points each. */
void LoadPointClouds(const double *allpts, int ptLength, const int *ptCount, int nCount)
{
    free(cloud_points); free(cloud_counts);
    cloud_points = keep(allpts, sizeof(double) * 3 * (size_t)(ptLength > 0 ? ptLength : 0));
    cloud_counts = keep(ptCount, sizeof(int) * (size_t)(nCount > 0 ? nCount : 0));
    cloud_length = ptLength; cloud_count = nCount;
}

/* smrPos: 3 centre values, nSMRCount SMRs (xyz) per shot for shotNum shots, then 3 centre values. */
void LoadSMRs(const float *smrPos, int nSMRCount, int shotNum)
{
    free(smrs);
    smrs = keep(smrPos, sizeof(float) * (size_t)(6 + 3 * (nSMRCount > 0 ? nSMRCount : 0) * (shotNum > 0 ? shotNum : 0)));
    smr_count = nSMRCount; shot_count = shotNum;
}

void Solve(float *results) { for (int i = 0; results && i < 13; ++i) results[i] = NAN; }

/* Largest-eigenvalue eigenvector of the symmetric 4x4 a (Jacobi rotations). */
static void top_eigenvector(double a[4][4], double q[4])
{
    double v[4][4] = {{1, 0, 0, 0}, {0, 1, 0, 0}, {0, 0, 1, 0}, {0, 0, 0, 1}};
    for (int sweep = 0; sweep < 50; ++sweep)
        for (int p = 0; p < 3; ++p)
            for (int r = p + 1; r < 4; ++r) {
                if (fabs(a[p][r]) < 1e-15) continue;
                double th = (a[r][r] - a[p][p]) / (2 * a[p][r]);
                double t = (th >= 0 ? 1 : -1) / (fabs(th) + sqrt(th * th + 1)), c = 1 / sqrt(t * t + 1), s = t * c;
                for (int k = 0; k < 4; ++k) { double x = a[k][p], y = a[k][r]; a[k][p] = c * x - s * y; a[k][r] = s * x + c * y; }
                for (int k = 0; k < 4; ++k) { double x = a[p][k], y = a[r][k]; a[p][k] = c * x - s * y; a[r][k] = s * x + c * y; }
                for (int k = 0; k < 4; ++k) { double x = v[k][p], y = v[k][r]; v[k][p] = c * x - s * y; v[k][r] = s * x + c * y; }
            }
    int best = 0;
    for (int k = 1; k < 4; ++k) if (a[k][k] > a[best][best]) best = k;
    for (int k = 0; k < 4; ++k) q[k] = v[k][best];
}

/* num: number of coordinates (3 per point). */
int TransformCalculation(const double *src, const double *dst, int num, double *matrix)
{
    int n = num / 3;
    if (!src || !dst || !matrix || n < 3) return 0;
    double cs[3] = {0}, cd[3] = {0}, S[3][3] = {{0}};
    for (int i = 0; i < n; ++i) for (int k = 0; k < 3; ++k) { cs[k] += src[3 * i + k] / n; cd[k] += dst[3 * i + k] / n; }
    for (int i = 0; i < n; ++i)
        for (int r = 0; r < 3; ++r) for (int c = 0; c < 3; ++c) S[r][c] += (src[3 * i + r] - cs[r]) * (dst[3 * i + c] - cd[c]);
    double N[4][4] = {
        {S[0][0] + S[1][1] + S[2][2], S[1][2] - S[2][1], S[2][0] - S[0][2], S[0][1] - S[1][0]},
        {S[1][2] - S[2][1], S[0][0] - S[1][1] - S[2][2], S[0][1] + S[1][0], S[2][0] + S[0][2]},
        {S[2][0] - S[0][2], S[0][1] + S[1][0], -S[0][0] + S[1][1] - S[2][2], S[1][2] + S[2][1]},
        {S[0][1] - S[1][0], S[2][0] + S[0][2], S[1][2] + S[2][1], -S[0][0] - S[1][1] + S[2][2]}}, q[4];
    top_eigenvector(N, q);
    double w = q[0], x = q[1], y = q[2], z = q[3];
    double R[3][3] = {{w * w + x * x - y * y - z * z, 2 * (x * y - w * z), 2 * (x * z + w * y)},
                      {2 * (x * y + w * z), w * w - x * x + y * y - z * z, 2 * (y * z - w * x)},
                      {2 * (x * z - w * y), 2 * (y * z + w * x), w * w - x * x - y * y + z * z}};
    for (int r = 0; r < 3; ++r) {
        for (int c = 0; c < 3; ++c) matrix[4 * c + r] = R[r][c];
        matrix[12 + r] = cd[r] - (R[r][0] * cs[0] + R[r][1] * cs[1] + R[r][2] * cs[2]);
        matrix[4 * r + 3] = 0;
    }
    matrix[15] = 1;
    return 1;
}
