/* Stand-in for Poisson surface reconstruction, CreateTriangleMeshPoisson in libmputilities.dll (PointCloudProcessing.cs,
   CreateTriangleMesh): keeps the points (rows of xyz and normal) and the mesh name it is given; no surface is built.
   native/libmputilities/build.sh links it into libmputilities.so. */
#include <stdlib.h>
#include <string.h>

static double *kept_points;
static int kept_count;
static char kept_name[256];

void CreateTriangleMeshPoisson(const double *points, int count, const char *name)
{
    free(kept_points);
    kept_points = NULL;
    kept_count = 0;
    if (points && count > 0 && (kept_points = malloc(sizeof(double) * 6 * (size_t)count))) {
        memcpy(kept_points, points, sizeof(double) * 6 * (size_t)count);
        kept_count = count;
    }
    strncpy(kept_name, name ? name : "", sizeof kept_name - 1);
}
