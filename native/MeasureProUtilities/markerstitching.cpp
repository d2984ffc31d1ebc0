// MeasureProUtilities: MeasurePro's marker-based stitching (Models/MarkerBasedStitchingWrapper.cs). The reference markers
// form a graph (edges between markers closer than the distance threshold); the markers a scan sees are matched to it by
// triangles of equal side lengths (within the matching tolerance), and the best match gives the scan-to-reference
// transform (row-major 4x4 floats).
#include "../common/mpnative.hpp"

extern "C" struct PhotogrammetryControlPoints { char name[255]; float x, y, z; };
static_assert(sizeof(PhotogrammetryControlPoints) == 268, "C# layout");

static Pts g_markers;
static std::vector<std::vector<int>> g_edges;
static double g_tolerance = 0.5;

// Scan markers (rows of 3 floats) to reference: the transform that brings the most of them within the tolerance of a
// reference marker, refined by least squares on those pairs.
static bool match(const float *centers, int count, M4 &T, double &rms) {
    Pts S = xyz(centers, centers ? count : 0); int m = S.size(), G = g_markers.size(); if (m < 3 || G < 3) return false;
    KdTree kd(g_markers); size_t best = 0; double tol = g_tolerance;
    auto pairs = [&](const M4 &M, Pts &a, Pts &b) {
        a.clear(); b.clear();
        for (auto &s : S) { auto nb = kd.knn(apply(M, s), 1, tol); if (!nb.empty()) { a.push_back(s); b.push_back(g_markers[nb[0].second]); } }
    };
    Pts a, b;
    for (int i = 0; i < m && best < (size_t)m; ++i) for (int j = i + 1; j < m && best < (size_t)m; ++j) for (int k = j + 1; k < m && best < (size_t)m; ++k) {
        double dij = (S[i] - S[j]).norm(), dik = (S[i] - S[k]).norm(), djk = (S[j] - S[k]).norm();
        for (int p = 0; p < G; ++p) for (int q : g_edges[p]) {
            if (std::abs((g_markers[p] - g_markers[q]).norm() - dij) > tol) continue;
            for (int r : g_edges[p]) {
                if (r == q || std::abs((g_markers[p] - g_markers[r]).norm() - dik) > tol || std::abs((g_markers[q] - g_markers[r]).norm() - djk) > tol) continue;
                M4 M = bestRigid({S[i], S[j], S[k]}, {g_markers[p], g_markers[q], g_markers[r]}); pairs(M, a, b);
                if (a.size() > best && a.size() >= 3) { M = bestRigid(a, b); pairs(M, a, b); if (a.size() >= 3) { best = a.size(); T = bestRigid(a, b); } }
            }
        }
    }
    if (best < 3) return false;
    pairs(T, a, b); double ss = 0; for (size_t i = 0; i < a.size(); ++i) ss += (apply(T, a[i]) - b[i]).squaredNorm();
    rms = std::sqrt(ss / a.size()); return true;
}

extern "C" {
bool ConstructGraph(PhotogrammetryControlPoints *points, int32_t size, float distance_threshold) {
    g_markers.clear(); g_edges.clear();
    for (int i = 0; points && i < size; ++i) g_markers.emplace_back(points[i].x, points[i].y, points[i].z);
    g_edges.resize(g_markers.size());
    for (size_t i = 0; i < g_markers.size(); ++i) for (size_t j = 0; j < g_markers.size(); ++j)
        if (i != j && (g_markers[i] - g_markers[j]).norm() <= distance_threshold) g_edges[i].push_back(j);
    return g_markers.size() >= 3;
}
void DeleteGraph() { g_markers.clear(); g_edges.clear(); }
void SetMatchingTolerance(float tolerance) { g_tolerance = tolerance; }
// Moves the scan's points (rows of 3 floats) into the reference frame; residual_error[0] = rms of the matched markers.
bool StitchPointClouds(float *points, int32_t size, float *centers, int32_t count, float *T, float *residual_error) {
    M4 M; double rms; if (!match(centers, count, M, rms)) return false;
    for (int i = 0; points && i < size; ++i) { V3 p = apply(M, V3(points[3 * i], points[3 * i + 1], points[3 * i + 2])); for (int j = 0; j < 3; ++j) points[3 * i + j] = p[j]; }
    if (T) putRowMajor(M, T);
    if (residual_error) residual_error[0] = rms;
    return true;
}
bool CoordinateFrameDetails(float *centers, int32_t count, float *T) {
    M4 M; double rms; if (!T || !match(centers, count, M, rms)) return false;
    putRowMajor(M, T); return true;
}
}
