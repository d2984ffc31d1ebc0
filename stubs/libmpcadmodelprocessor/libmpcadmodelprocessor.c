/* Stand-in for the CAD kernel library libmpcadmodelprocessor.dll (Wrappers/CadModelProcessor/ExchangeModelProcessor.cs):
   keeps the CAD file it is given and hands its path back; without a CAD kernel it extracts no features and no
   tessellation, and a projection hands the given points back unmoved. */
#include <stdbool.h>
#include <stdio.h>
#include <string.h>

typedef struct { char path[255]; int size; } AssembleFilePath;              /* ByValTStr 255 + int */
typedef struct { double x, y, z; } CADTessalationPoint;
typedef struct { double X, Y, Z, Distance; int FaceInd; } ProjectedPoint;

static char loaded[255];
static int has_file;

bool StartProcess(const char *sPath, const char *cad_path, const char *cad_file_name, int *features_sizes, int *assembleFileSize,
                  int *lengthUnitType, double *cadScale, int get_tessalation_data, int dump_data, int accurate_tessalation,
                  int tessalation_high_details)
{
    FILE *f = cad_path ? fopen(cad_path, "rb") : NULL;
    has_file = f != NULL;
    if (f)
        fclose(f);
    snprintf(loaded, sizeof loaded, "%s", has_file ? cad_path : "");
    if (assembleFileSize)
        *assembleFileSize = has_file;
    return has_file;
}

bool GetAllExtractedFeatures(void *spheres, void *circles, void *cylinders, void *cones, void *rectangles, void *slots, void *planes) { return has_file; }
bool GetAllVerticeSizes(int *sizes) { return has_file; }
bool GetAllVertices(int index, void *points) { return false; }   /* no plane has vertices: none was extracted */
int GetNumberOfTessalationPoints(void) { return 0; }
int GetTessalationPoints(CADTessalationPoint *points) { return 0; }

int GetAssemblePathsLoaded(AssembleFilePath *paths)
{
    if (!has_file || !paths)
        return 0;
    snprintf(paths[0].path, sizeof paths[0].path, "%s", loaded);
    paths[0].size = (int)strlen(paths[0].path);
    return 1;
}

bool Release(void)
{
    has_file = 0;
    loaded[0] = 0;
    return true;
}

int GetProjectedPointCloud(const char *cad_name, const CADTessalationPoint *points, int size, ProjectedPoint *projected)
{
    for (int i = 0; points && projected && i < size; ++i) {
        projected[i].X = points[i].x;
        projected[i].Y = points[i].y;
        projected[i].Z = points[i].z;
        projected[i].Distance = 0;
        projected[i].FaceInd = -1;
    }
    return points && projected ? size : 0;
}
