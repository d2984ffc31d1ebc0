// libmputilities: MeasurePro's point-cloud processing (PointCloudProcessing.cs: voxel down-sampling, outlier removal,
// normals, scan-line boundaries, grid and mesh, mesh sampling) and the point-list fits of MpFeatureFittingInterfaceWrapper.cs
// (FeatureDetails results, edge following, edge representations). Poisson meshing is in poisson.cpp.
#include "../common/mpnative.hpp"
#include <climits>
#include <cstdio>
#include <map>
#include <random>

extern "C" {
struct PointCloudProcessingSettings { double MinimumFeatureSize, SharpnessAngle, KDTreeSearchRadius, NumberOfNeighbors, MeshKDTreeSearchRadius,
    MeshNumberOfNeighbors, SamplePercentage, MeshMaxEdgeLength, GridCellSize; int32_t GridInterpolate; double GridSearchRadius; };
struct MPUtilitiesCPPProjSettings { int32_t DumpRawDataPC, DumpNormalsPC, DumpCalculatedBoundaryPC, DumpCalculatedGridPC, DumpCalculatedMeshPC; };
struct FeatureDetails { float centerX, centerY, centerZ, diameter, height, width, rms, directX, directY, directZ, maxDeviation; };
struct FollowEdgeParams { float anti_backtrack_cylinder_radius, edge_thickness, acceptance_cone_angle; };
struct FollowInnerEdgeParams { FollowEdgeParams edge_params; float filter_method_downsample_spacing, plane_method_plane_tolerance; };
struct FollowOuterEdgeParams { FollowEdgeParams edge_params; };
}
static_assert(sizeof(PointCloudProcessingSettings) == 88 && sizeof(MPUtilitiesCPPProjSettings) == 20 && sizeof(FeatureDetails) == 44, "C# layout");

static const int kBatch = 1000000;  // API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP: GetNormals/GetGridPoints hand back this many per call
// The C# default PointCloudProcessingSettings (used where a call brings none).
static const PointCloudProcessingSettings kDefaults = {2, 45, 4, 24, 4, 24, 75, 4, 0.5, 0, 100};

// ---- building blocks ----
// Unit normals by PCA of the k nearest neighbours within radius (k nearest at any distance where fewer than 3 fall inside),
// turned to face against dir[i] (the scanner's view direction) when given, else along the point's previous normal, else
// towards the device: the origin of the frame the points are given in (CalculateNormalsTh moves them into the device
// frame; GetPointsIncidentAngles measures against the direction to the origin).
static std::vector<V3> normals(const Pts &P, int k, double radius, const std::vector<V3> &dir, const std::vector<V3> &prev) {
    std::vector<V3> N(P.size(), V3::UnitZ()); if (P.size() < 3) return N;
    KdTree kd(P); k = std::max(k, 3);
    for (size_t i = 0; i < P.size(); ++i) {
        auto nb = kd.knn(P[i], k, radius); if (nb.size() < 3) nb = kd.knn(P[i], k);
        Pts q; for (auto &e : nb) q.push_back(P[e.second]);
        V3 ref = i < dir.size() && dir[i].norm() > 0 ? V3(-dir[i]) : i < prev.size() && prev[i].norm() > 0 ? prev[i] : V3(-P[i]);
        N[i] = agree(pca(q, centroid(q)).col(0), ref);
    }
    return N;
}
// Points on the rim of a surface: the neighbours, seen in the local tangent plane, leave an angular gap over 90 degrees.
static std::vector<char> rimPoints(const Pts &P, int k = 16) {
    std::vector<char> e(P.size(), 1); if (P.size() < 4) return e;
    KdTree kd(P);
    for (size_t i = 0; i < P.size(); ++i) {
        auto nb = kd.knn(P[i], k); Pts q; for (auto &x : nb) q.push_back(P[x.second]);
        V3 u, v; basis(pca(q, centroid(q)).col(0), u, v); std::vector<double> a;
        for (auto &x : q) if ((x - P[i]).norm() > 0) a.push_back(std::atan2((x - P[i]).dot(v), (x - P[i]).dot(u)));
        if (a.size() < 3) continue;
        std::sort(a.begin(), a.end()); double gap = a.front() + 2 * M_PI - a.back();
        for (size_t j = 1; j < a.size(); ++j) gap = std::max(gap, a[j] - a[j - 1]);
        e[i] = gap > M_PI / 2;
    }
    return e;
}
// Scan-line boundary: line ends, both sides of a gap longer than minFeature, and corners sharper than angleDeg.
static std::vector<char> lineBoundary(const Pts &P, const std::vector<int> &lines, double minFeature, double angleDeg) {
    std::vector<char> b(P.size(), 0); size_t s = 0; double cosLim = std::cos(angleDeg * M_PI / 180);
    for (int cnt : lines) {
        size_t e = std::min(P.size(), s + std::max(cnt, 0)); if (e <= s) continue;
        b[s] = b[e - 1] = 1;
        for (size_t j = s; j + 1 < e; ++j) {
            if (minFeature > 0 && (P[j + 1] - P[j]).norm() > minFeature) b[j] = b[j + 1] = 1;
            if (j > s) { V3 a = P[j] - P[j - 1], c = P[j + 1] - P[j]; if (a.norm() > 0 && c.norm() > 0 && a.normalized().dot(c.normalized()) < cosLim) b[j] = 1; }
        }
        s = e;
    }
    return b;
}
// Regular 2.5D grid over the points' best-fit plane: one vertex per occupied cell (mean position and normal).
struct Grid {
    V3 o, n, u, v; double cell = 0; std::map<std::pair<long, long>, int> at; Pts pos; std::vector<V3> nor;
    Grid(const Pts &P, const std::vector<V3> &N, double c) : cell(c) {
        VX r; if (!(c > 0) || !fitPlane(P, o, n, r)) return;
        basis(n, u, v); std::vector<int> cnt;
        for (size_t i = 0; i < P.size(); ++i) {
            V3 w = P[i] - o; auto key = std::make_pair((long)std::floor(w.dot(u) / c), (long)std::floor(w.dot(v) / c));
            auto it = at.emplace(key, pos.size()).first;
            if (it->second == (int)pos.size()) { pos.push_back(V3::Zero()); nor.push_back(V3::Zero()); cnt.push_back(0); }
            pos[it->second] += P[i]; nor[it->second] += i < N.size() ? N[i] : n; ++cnt[it->second];
        }
        for (size_t j = 0; j < pos.size(); ++j) { pos[j] /= cnt[j]; nor[j] = nor[j].norm() > 0 ? V3(nor[j].normalized()) : n; }
    }
    int find(long a, long b) const { auto it = at.find({a, b}); return it == at.end() ? -1 : it->second; }
};
static double medianSpacing(const Pts &P) {
    if (P.size() < 2) return 0;
    KdTree kd(P); std::vector<double> d;
    for (size_t i = 0; i < P.size(); i += std::max<size_t>(1, P.size() / 5000)) d.push_back(std::sqrt(kd.knn(P[i], 2)[1].first));
    std::nth_element(d.begin(), d.begin() + d.size() / 2, d.end()); return d[d.size() / 2];
}
static Point3 withNormal(const V3 &p, const V3 &n) { Point3 q = pt3(p); q.normal = vec3(n); return q; }

// ---- state of the point-cloud session (InitiateDataForPCProcess ... ReleaseResources) ----
static struct Session {
    std::vector<Point3> pts; std::vector<V3> dir; std::vector<int> lines; PointCloudProcessingSettings set = kDefaults;
    std::vector<Point3> boundary, meshV, grid; std::vector<int32_t> meshT; std::vector<Vector3> meshN; size_t normalsRead = 0, gridRead = 0;
} g;
static void addPoints(const Point3 *p, int n, const Vector3 *d, int nd, const int *cnt, int ncnt) {
    for (int i = 0; p && i < n; ++i) { g.pts.push_back(p[i]); g.dir.push_back(d && i < nd ? toV(d[i]) : V3::Zero()); }
    for (int i = 0; cnt && i < ncnt; ++i) g.lines.push_back(cnt[i]);
}
static void dump(const char *file, const std::vector<Point3> &p) {
    if (FILE *f = std::fopen(file, "w")) { for (auto &q : p) std::fprintf(f, "%.6f %.6f %.6f %.6f %.6f %.6f\n", q.x, q.y, q.z, q.normal.x, q.normal.y, q.normal.z); std::fclose(f); }
}
static void process(bool doNormals, bool doBoundary, bool doGrid, bool doMesh) {
    Pts P = toPts(g.pts.data(), g.pts.size()); std::vector<V3> prev; for (auto &q : g.pts) prev.push_back(toV(q.normal));
    const auto &s = g.set;
    if (doNormals) { auto N = normals(P, (int)s.NumberOfNeighbors, s.KDTreeSearchRadius, g.dir, prev); for (size_t i = 0; i < P.size(); ++i) g.pts[i].normal = vec3(N[i]); }
    std::vector<V3> N; for (auto &q : g.pts) N.push_back(toV(q.normal));
    g.boundary.clear(); g.meshV.clear(); g.meshT.clear(); g.meshN.clear(); g.grid.clear(); g.normalsRead = g.gridRead = 0;
    if (doBoundary) {
        auto b = g.lines.size() > 1 ? lineBoundary(P, g.lines, s.MinimumFeatureSize, s.SharpnessAngle) : rimPoints(P);
        for (size_t i = 0; i < P.size(); ++i) if (b[i]) g.boundary.push_back(g.pts[i]);
    }
    if (doMesh && P.size() >= 3) {  // a grid at the sampled spacing: two triangles over each occupied cell and each empty one between four
        // occupied, corners at the mean height of the cells around them, edges within MeshMaxEdgeLength, all facing the way most normals do
        Grid G(P, N, medianSpacing(P) / std::sqrt(std::clamp(s.SamplePercentage, 1.0, 100.0) / 100));
        V3 up = agree(G.n, std::accumulate(N.begin(), N.end(), V3(V3::Zero()))); std::map<std::pair<long, long>, int> at;
        auto corner = [&](long a, long b) {
            auto it = at.emplace(std::make_pair(a, b), (int)g.meshV.size()); if (!it.second) return it.first->second;
            double h = 0; V3 nn = V3::Zero(); int k = 0;
            for (long i = a - 1; i <= a; ++i) for (long j = b - 1; j <= b; ++j) if (int c = G.find(i, j); c >= 0) { h += (G.pos[c] - G.o).dot(G.n); nn += G.nor[c]; ++k; }
            g.meshV.push_back(withNormal(G.o + G.cell * (a * G.u + b * G.v) + G.n * (h / k), nn.normalized())); return it.first->second;
        };
        auto tri = [&](int a, int b, int c) {
            V3 A = toV(g.meshV[a]), B = toV(g.meshV[b]), C = toV(g.meshV[c]);
            if (s.MeshMaxEdgeLength > 0 && std::max({(A - B).norm(), (B - C).norm(), (C - A).norm()}) > s.MeshMaxEdgeLength) return;
            V3 f = (B - A).cross(C - A); if (f.norm() == 0) return;
            f = f.normalized(); if (f.dot(up) < 0) { f = -f; std::swap(b, c); }
            g.meshT.insert(g.meshT.end(), {a, b, c}); g.meshN.push_back(vec3(f));
        };
        long a0 = LONG_MAX, a1 = LONG_MIN, b0 = LONG_MAX, b1 = LONG_MIN;
        for (auto &c : G.at) { a0 = std::min(a0, c.first.first); a1 = std::max(a1, c.first.first); b0 = std::min(b0, c.first.second); b1 = std::max(b1, c.first.second); }
        for (long a = a0; a <= a1; ++a) for (long b = b0; b <= b1; ++b)
            if (G.find(a, b) >= 0 || (G.find(a - 1, b) >= 0 && G.find(a + 1, b) >= 0 && G.find(a, b - 1) >= 0 && G.find(a, b + 1) >= 0)) {
                int p = corner(a, b), q = corner(a + 1, b), r = corner(a + 1, b + 1), t = corner(a, b + 1); tri(p, q, r); tri(p, r, t);
            }
    }
    if (doGrid && P.size() >= 3) {  // GridCellSize grid; with GridInterpolate, empty cells within GridSearchRadius of data get an inverse-distance height
        Grid G(P, N, s.GridCellSize);
        for (size_t j = 0; j < G.pos.size(); ++j) g.grid.push_back(withNormal(G.pos[j], G.nor[j]));
        if (s.GridInterpolate && !G.at.empty()) {
            Pts flat; for (auto &p : G.pos) flat.push_back(V3((p - G.o).dot(G.u), (p - G.o).dot(G.v), 0));
            KdTree kd(flat); long a0 = LONG_MAX, a1 = LONG_MIN, b0 = LONG_MAX, b1 = LONG_MIN;
            for (auto &c : G.at) { a0 = std::min(a0, c.first.first); a1 = std::max(a1, c.first.first); b0 = std::min(b0, c.first.second); b1 = std::max(b1, c.first.second); }
            for (long a = a0; a <= a1; ++a) for (long b = b0; b <= b1; ++b) {
                if (G.find(a, b) >= 0) continue;
                V3 q((a + 0.5) * G.cell, (b + 0.5) * G.cell, 0); auto nb = kd.knn(q, 8, s.GridSearchRadius); if (nb.empty()) continue;
                double w = 0, h = 0; V3 nn = V3::Zero();
                for (auto &e : nb) { double wi = 1 / std::max(std::sqrt(e.first), 1e-9); w += wi; h += wi * (G.pos[e.second] - G.o).dot(G.n); nn += wi * G.nor[e.second]; }
                g.grid.push_back(withNormal(G.o + q.x() * G.u + q.y() * G.v + G.n * (h / w), nn.normalized()));
            }
        }
    }
}

// ---- FeatureDetails fits (MeasurePro.Hoops.FittingFeatureType numbering) ----
enum { Circle = 0, Cone = 1, Cylinder = 2, LineF = 3, BevelEdge = 4, PlaneF = 5, PointF = 6, Sphere = 7 };
static void put(FeatureDetails &f, const V3 &c, const V3 &d, double dia, const VX &r) {
    f.centerX = c.x(); f.centerY = c.y(); f.centerZ = c.z(); f.directX = d.x(); f.directY = d.y(); f.directZ = d.z(); f.diameter = dia;
    f.rms = stats(r).rmsError; f.maxDeviation = r.size() ? r.cwiseAbs().maxCoeff() : 0;
}
// One fit of `type`; fitType 0 / 2 moves size or position to the smallest / largest residual (minimum / maximum fit), any
// other value is least squares. A given plane (o, n) holds circles and bevel edges. Encodings of the result:
// circle and sphere: centre, diameter, direct = normal; plane: centre, direct = normal; line: centre, direct, height = length;
// point: centroid; cylinder: centre and direct = the two ends of the axis; cone: centre = base centre, direct = vector to
// the top (towards the apex), diameter at the base; bevel edge: the circle where the chamfer cone meets the plane (or its
// wide end), direct = cone axis.
static bool fitOnce(int type, const Pts &p, int fitType, double sphereR, const V3 *po, const V3 *pn, FeatureDetails &f, VX &r) {
    auto shift = [&](VX &r) { double s = fitType == 0 ? r.minCoeff() : fitType == 2 ? r.maxCoeff() : 0; r.array() -= s; return s; };
    V3 c, a, o, n; double rad, h, half, lo, hi;
    switch (type) {
    case Circle:
        if (po && pn) { o = *po; n = pn->normalized(); } else if (!fitPlane(p, o, n, r)) return false;
        if (!fitCircle3(p, o, n, c, rad, r)) return false;
        rad += shift(r); put(f, c, n, 2 * rad, r); return true;
    case Sphere:
        if (!fitSphere(p, c, rad, r, sphereR)) return false;
        rad += shift(r); put(f, c, V3::Zero(), 2 * rad, r); return true;
    case Cylinder:
        if (!fitCylinder(p, c, a, rad, h, r)) return false;
        rad += shift(r); put(f, c - a * h / 2, c + a * h / 2, 2 * rad, r); return true;
    case PlaneF:
        if (!fitPlane(p, c, n, r)) return false;
        c += n * shift(r); put(f, c, n, 0, r); return true;
    case LineF:
        if (!fitLine(p, c, a, r)) return false;
        extent(p, c, a, lo, hi); put(f, c + a * (lo + hi) / 2, a, 0, r); f.height = hi - lo; return true;
    case PointF:
        c = centroid(p); r.resize(p.size()); for (size_t i = 0; i < p.size(); ++i) r[i] = (p[i] - c).norm();
        put(f, c, V3::Zero(), 0, r); return !p.empty();
    case Cone: case BevelEdge:
        if (!fitCone(p, c, a, half, r)) return false;
        extent(p, c, a, lo, hi);
        if (type == Cone) { put(f, c + a * hi, -a * (hi - lo), 2 * hi * std::tan(half), r); f.height = hi - lo; return true; }
        if (po && pn && std::abs(a.dot(*pn)) > 1e-9) hi = (*po - c).dot(*pn) / a.dot(*pn);
        put(f, c + a * hi, a, 2 * hi * std::tan(half), r); return true;
    }
    return false;
}
// Fits, then up to `iterations` times drops the points farther than outlier x rms and fits again; keep[i] tells the points used.
static bool fitDetails(FeatureDetails &f, int type, const Pts &P, int fitType, int iterations, double outlier, double sphereR,
                       const V3 *po = nullptr, const V3 *pn = nullptr, unsigned char *keep = nullptr) {
    f = FeatureDetails{}; std::vector<int> use(P.size()); std::iota(use.begin(), use.end(), 0); VX r;
    for (int it = 0;; ++it) {
        Pts p; for (int i : use) p.push_back(P[i]);
        if (!fitOnce(type, p, fitType, sphereR, po, pn, f, r)) { f = FeatureDetails{}; return false; }
        if (it >= iterations || outlier <= 0) break;
        std::vector<int> next; for (size_t j = 0; j < use.size(); ++j) if (std::abs(r[j]) <= outlier * f.rms) next.push_back(use[j]);
        if (next.size() == use.size() || next.size() < 3) break;
        use = next;
    }
    if (keep) { std::fill(keep, keep + P.size(), 0); for (int i : use) keep[i] = 1; }
    return true;
}
static FeatureDetails details(int type, const Pts &P, int fitType, int iterations, double outlier, double sphereR,
                              const V3 *po = nullptr, const V3 *pn = nullptr, unsigned char *keep = nullptr) {
    FeatureDetails f; fitDetails(f, type, P, fitType, iterations, outlier, sphereR, po, pn, keep); return f;
}

// ---- edges ----
enum { AllPoints = 0, Edges = 1 };  // MeasurePro.Hoops.AlternateRepresentationType
static std::vector<char> g_repr[2];
static std::vector<char> representation(int ar, const Pts &P) { return ar == Edges ? rimPoints(P) : std::vector<char>(P.size(), 1); }
// Traces the rim from the point nearest `from` to the point nearest `to`: each step goes to the farthest rim point within
// reach that keeps inside the acceptance cone around the heading and out of the anti-backtrack cylinder around the path.
static std::vector<V3> followEdge(const Pts &P, const V3 &from, const V3 &to, const FollowEdgeParams &pa) {
    auto rim = rimPoints(P); Pts E; for (size_t i = 0; i < P.size(); ++i) if (rim[i]) E.push_back(P[i]);
    std::vector<V3> path; if (E.size() < 2) return path;
    KdTree kd(E); V3 cur = E[kd.knn(from, 1)[0].second], goal = E[kd.knn(to, 1)[0].second], head = goal - cur;
    double reach = std::max<double>(pa.anti_backtrack_cylinder_radius + pa.edge_thickness, 2.5 * medianSpacing(E)), cosCone = std::cos(pa.acceptance_cone_angle);
    path.push_back(cur);
    while (path.size() <= E.size()) {
        if ((goal - cur).norm() <= reach && path.size() > 1) { path.push_back(goal); break; }
        int best = -1; double bestScore = -INF;
        for (auto &e : kd.knn(cur, E.size(), reach)) {
            V3 q = E[e.second], d = q - cur; if (d.norm() == 0) continue;
            bool first = path.size() == 1; if (!first && d.normalized().dot(head.normalized()) < cosCone) continue;
            bool back = false; for (size_t j = 0; j + 1 < path.size() && !back; ++j) back = (q - path[j]).norm() < pa.anti_backtrack_cylinder_radius;
            if (back) continue;
            double score = first ? d.normalized().dot(head.normalized()) : d.norm();
            if (score > bestScore) { bestScore = score; best = e.second; }
        }
        if (best < 0) break;
        head = E[best] - cur; cur = E[best]; path.push_back(cur);
    }
    return path;
}
static std::vector<V3> g_outer, g_inner;
static int copyPath(const std::vector<V3> &path, double *out, int n) {
    int k = std::min<int>(std::max(n, 0), path.size()); for (int i = 0; out && i < k; ++i) for (int j = 0; j < 3; ++j) out[3 * i + j] = path[i][j];
    return out ? k : 0;
}
static V3 center(const FeatureDetails &f) { return {f.centerX, f.centerY, f.centerZ}; }

extern "C" {
// ---- point-cloud processing ----
static std::vector<double> g_voxPts, g_voxOther; static int g_voxOtherN = 0;
// Averages the 9 columns (xyz, normal, rgb) and the extra fields of the points in each voxel; normals are renormalised.
int VoxelDownSample(double *points, uint32_t size, double spacing, double *other, int numOther) {
    g_voxPts.clear(); g_voxOther.clear(); g_voxOtherN = std::max(numOther, 0);
    if (!points || !(spacing > 0)) return 0;
    std::map<std::tuple<long, long, long>, int> at; std::vector<int> cnt;
    for (uint32_t i = 0; i < size; ++i) {
        const double *p = points + 9 * i;
        auto key = std::make_tuple((long)std::floor(p[0] / spacing), (long)std::floor(p[1] / spacing), (long)std::floor(p[2] / spacing));
        auto it = at.emplace(key, cnt.size()).first; int j = it->second;
        if (j == (int)cnt.size()) { cnt.push_back(0); g_voxPts.resize(g_voxPts.size() + 9); g_voxOther.resize(g_voxOther.size() + g_voxOtherN); }
        for (int c = 0; c < 9; ++c) g_voxPts[9 * j + c] += p[c];
        for (int c = 0; other && c < g_voxOtherN; ++c) g_voxOther[g_voxOtherN * j + c] += other[g_voxOtherN * i + c];
        ++cnt[j];
    }
    for (size_t j = 0; j < cnt.size(); ++j) {
        for (int c = 0; c < 9; ++c) g_voxPts[9 * j + c] /= cnt[j];
        for (int c = 0; c < g_voxOtherN; ++c) g_voxOther[g_voxOtherN * j + c] /= cnt[j];
        Eigen::Map<V3> n(&g_voxPts[9 * j + 3]); if (n.norm() > 0) n.normalize();
    }
    return cnt.size();
}
void VoxelDownSampleGetPoints(double *points, double *other) {
    if (points) std::copy(g_voxPts.begin(), g_voxPts.end(), points);
    if (other) std::copy(g_voxOther.begin(), g_voxOther.end(), other);
}

static std::vector<int> g_kept;  // indices left by the last outlier removal
// Keeps the points whose mean distance to their neighborSize nearest lies within mean + filterStd x std-dev; returns the count kept.
int RemovePointCloudStatisticalOutliers(double *points, int size, int neighborSize, double filterStd) {
    g_kept.clear(); if (!points || size < 2 || neighborSize < 1) return 0;
    Pts P = xyz(points, size); KdTree kd(P); std::vector<double> md(size);
    for (int i = 0; i < size; ++i) { auto nb = kd.knn(P[i], neighborSize + 1); double s = 0; for (size_t j = 1; j < nb.size(); ++j) s += std::sqrt(nb[j].first); md[i] = s / std::max<size_t>(1, nb.size() - 1); }
    double mu = std::accumulate(md.begin(), md.end(), 0.0) / size, var = 0; for (double d : md) var += (d - mu) * (d - mu);
    double lim = mu + filterStd * std::sqrt(var / size);
    for (int i = 0; i < size; ++i) if (md[i] <= lim) g_kept.push_back(i);
    return g_kept.size();
}
// Keeps the points with at least neighborSize other points within radius; returns the count kept.
int RemovePointCloudRadiusOutliers(double *points, int size, int neighborSize, double radius) {
    g_kept.clear(); if (!points || size < 1 || !(radius > 0)) return 0;
    Pts P = xyz(points, size); KdTree kd(P);
    for (int i = 0; i < size; ++i) if ((int)kd.knn(P[i], neighborSize + 1, radius).size() - 1 >= neighborSize) g_kept.push_back(i);
    return g_kept.size();
}
void GetPointCloudIndexAfterOutlierRemoval(int *indexes) { if (indexes) std::copy(g_kept.begin(), g_kept.end(), indexes); }

// Rows of 6 (xyz, normal): writes the normals; direction, when given, is one view direction the normals face against.
void GetPointNormal(double *points, int size, double *direction) {
    if (!points || size < 1) return;
    Pts P = xyz(points, size, 6); std::vector<V3> dir, prev;
    for (int i = 0; i < size; ++i) { dir.push_back(direction ? V3(direction[0], direction[1], direction[2]) : V3::Zero()); prev.emplace_back(points[6 * i + 3], points[6 * i + 4], points[6 * i + 5]); }
    auto N = normals(P, (int)kDefaults.NumberOfNeighbors, kDefaults.KDTreeSearchRadius, dir, prev);
    for (int i = 0; i < size; ++i) for (int j = 0; j < 3; ++j) points[6 * i + 3 + j] = N[i][j];
}
// Normals into the points (facing against each point's direction); with calculate_boundary and line counts, the scan-line
// boundary goes to boundary_points and its size to *count, else *count is the number of points done.
void GetPointNormalVectorWithDirectionForEachPoint(Point3 *points, int size, Vector3 *direction, int32_t calculate_boundary, int *pointcount, int pointcount_size,
                                                   Point3 *boundary_points, int *count, double min_feature_size, double max_angle_change) {
    g = Session{}; g.set.MinimumFeatureSize = min_feature_size; g.set.SharpnessAngle = max_angle_change;
    addPoints(points, size, direction, direction ? size : 0, pointcount, pointcount_size);
    bool b = calculate_boundary && pointcount && boundary_points; process(true, b, false, false);
    for (int i = 0; points && i < size; ++i) points[i].normal = g.pts[i].normal;
    if (b) std::copy(g.boundary.begin(), g.boundary.end(), boundary_points);
    if (count) *count = b ? g.boundary.size() : std::max(size, 0);
}
void ProcessPointClouds(Point3 *points, int size, Vector3 *direction, int32_t calculate_boundary, int *pointcount, int pointcount_size,
                        double min_feature_size, double max_angle_change, double kdtree_search_radius, double number_of_neighbours, int32_t calculateMesh) {
    g = Session{}; g.set.MinimumFeatureSize = min_feature_size; g.set.SharpnessAngle = max_angle_change;
    g.set.KDTreeSearchRadius = kdtree_search_radius; g.set.NumberOfNeighbors = number_of_neighbours;
    addPoints(points, size, direction, direction ? size : 0, pointcount, pointcount_size);
    process(true, calculate_boundary, false, calculateMesh);
    for (int i = 0; points && i < size; ++i) points[i].normal = g.pts[i].normal;
}
void GetPointCloudNormal(Point3 *points, int size) {
    std::vector<V3> prev; for (int i = 0; points && i < size; ++i) prev.push_back(toV(points[i].normal));
    auto N = normals(toPts(points, size), (int)kDefaults.NumberOfNeighbors, kDefaults.KDTreeSearchRadius, {}, prev);
    for (int i = 0; points && i < size; ++i) points[i].normal = vec3(N[i]);
}
void GetMeshAndBoundaryDataSize(int *boundarySize, int *meshVertices, int *meshIndices) { *boundarySize = g.boundary.size(); *meshVertices = g.meshV.size(); *meshIndices = g.meshT.size(); }

void InitiateDataForPCProcess(Point3 *points, int size, Vector3 *direction, int direction_size, int *pointcount, int pointcount_size, PointCloudProcessingSettings settings) {
    g = Session{}; g.set = settings; addPoints(points, size, direction, direction_size, pointcount, pointcount_size);
}
void AppendPointClouds(Point3 *points, int size, Vector3 *direction, int direction_size, int *pointcount, int pointcount_size) {
    addPoints(points, size, direction, direction_size, pointcount, pointcount_size);
}
int32_t ProcessData(int32_t normals, int32_t boundary, int32_t grid, int32_t mesh, MPUtilitiesCPPProjSettings d) {
    if (g.pts.empty()) return 0;
    if (d.DumpRawDataPC) dump("RawDataPC.xyz", g.pts);
    process(normals, boundary, grid, mesh);
    if (d.DumpNormalsPC) dump("NormalsPC.xyz", g.pts);
    if (d.DumpCalculatedBoundaryPC) dump("CalculatedBoundaryPC.xyz", g.boundary);
    if (d.DumpCalculatedGridPC) dump("CalculatedGridPC.xyz", g.grid);
    if (d.DumpCalculatedMeshPC) dump("CalculatedMeshPC.xyz", g.meshV);
    return 1;
}
bool GetSizes(int *boundary, int *meshVertices, int *meshIndices, int *grid) {
    *boundary = g.boundary.size(); *meshVertices = g.meshV.size(); *meshIndices = g.meshT.size(); *grid = g.grid.size(); return !g.pts.empty();
}
// The next batch (up to kBatch) of the points with their normals, in the order they were sent.
bool GetNormals(Point3 *out, int *size) {
    size_t k = std::min<size_t>(kBatch, g.pts.size() - g.normalsRead); if (out) std::copy_n(g.pts.begin() + g.normalsRead, k, out);
    g.normalsRead += k; *size = k; return k > 0;
}
bool GetGridPoints(Point3 *out, int *size) {
    size_t k = std::min<size_t>(kBatch, g.grid.size() - g.gridRead); if (out) std::copy_n(g.grid.begin() + g.gridRead, k, out);
    g.gridRead += k; *size = k; return k > 0;
}
// (PointCloudProcessing.cs also declares by-value-count overloads of these two; C has one symbol each: this, the called form.)
bool GetBoundaryPoints(Point3 *out, int *size) { if (out) std::copy(g.boundary.begin(), g.boundary.end(), out); *size = g.boundary.size(); return !g.boundary.empty(); }
bool GetMeshData(Point3 *vertices, int *verticesSize, int32_t *indices, int *indicesSize, Vector3 *triangleNormals) {
    if (vertices) std::copy(g.meshV.begin(), g.meshV.end(), vertices);
    if (indices) std::copy(g.meshT.begin(), g.meshT.end(), indices);
    if (triangleNormals) std::copy(g.meshN.begin(), g.meshN.end(), triangleNormals);
    *verticesSize = g.meshV.size(); *indicesSize = g.meshT.size(); return !g.meshT.empty();
}
void ReleaseResources() { g = Session{}; }

// Area-weighted random points on the triangles (fixed seed), each with its triangle's normal.
bool SamplePointCloudsFromMesh(Point3 *vertices, int nv, int32_t *triangles, Vector3 *triangleNormals, int nIndices, int nSamples, Point3 *out) {
    if (!vertices || !triangles || !out || nIndices < 3 || nSamples < 1) return false;
    int nt = nIndices / 3; std::vector<double> area(nt);
    for (int t = 0; t < nt; ++t) {
        int a = triangles[3 * t], b = triangles[3 * t + 1], c = triangles[3 * t + 2]; if (std::min({a, b, c}) < 0 || std::max({a, b, c}) >= nv) return false;
        area[t] = (toV(vertices[b]) - toV(vertices[a])).cross(toV(vertices[c]) - toV(vertices[a])).norm();
    }
    if (std::accumulate(area.begin(), area.end(), 0.0) <= 0) return false;
    std::mt19937 rng(12345); std::discrete_distribution<int> pick(area.begin(), area.end()); std::uniform_real_distribution<double> U(0, 1);
    for (int i = 0; i < nSamples; ++i) {
        int t = pick(rng); double r1 = std::sqrt(U(rng)), r2 = U(rng);
        V3 A = toV(vertices[triangles[3 * t]]), B = toV(vertices[triangles[3 * t + 1]]), C = toV(vertices[triangles[3 * t + 2]]);
        V3 n = triangleNormals && toV(triangleNormals[t]).norm() > 0 ? toV(triangleNormals[t]) : V3((B - A).cross(C - A));
        out[i] = withNormal((1 - r1) * A + r1 * (1 - r2) * B + r1 * r2 * C, n.normalized());
    }
    return true;
}

// ---- point-list fits ----
FeatureDetails CommonFitFeature(double *points, int size, int type, int fitType, int iterations, double outlier, double sphereRadius) {
    return points ? details(type, xyz(points, size), fitType, iterations, outlier, sphereRadius) : FeatureDetails{};
}
// As CommonFitFeature; project_points gets 1 for each point the final fit used.
FeatureDetails FitFeature(double *points, int size, int type, int fitType, int iterations, double outlier, unsigned char *project_points) {
    return points ? details(type, xyz(points, size), fitType, iterations, outlier, -1, nullptr, nullptr, project_points) : FeatureDetails{};
}
// Projects the points on the plane; a zero normal means the points' own least-squares plane.
bool ProjectFeature_PointsToPlane(double *src, int size, double *pc, double *pn, double *dest) {
    if (!src || !dest || size < 1) return false;
    Pts P = xyz(src, size); V3 o(pc[0], pc[1], pc[2]), n(pn[0], pn[1], pn[2]); VX r;
    if (n.norm() == 0 && !fitPlane(P, o, n, r)) return false;
    n.normalize(); for (int i = 0; i < size; ++i) { V3 q = P[i] - n * (P[i] - o).dot(n); for (int j = 0; j < 3; ++j) dest[3 * i + j] = q[j]; }
    return true;
}
int FollowOuterEdge(FeatureDetails p1, FeatureDetails p2, float *points, int size, FollowOuterEdgeParams pa) {
    g_outer = points ? followEdge(xyz(points, size), center(p1), center(p2), pa.edge_params) : std::vector<V3>{}; return g_outer.size();
}
int GetFollowOuterEdgePoints(double *out, int size) { return copyPath(g_outer, out, size); }
// Inner edge: the points are first thinned to one per filter_method_downsample_spacing voxel and limited to those within
// plane_method_plane_tolerance of their least-squares plane, then the rim is followed as for the outer edge.
int FollowInnerEdge(FeatureDetails p1, FeatureDetails p2, float *points, int size, FollowInnerEdgeParams pa) {
    g_inner.clear(); if (!points || size < 3) return 0;
    Pts P = xyz(points, size), Q; double s = pa.filter_method_downsample_spacing;
    if (s > 0) { std::map<std::tuple<long, long, long>, int> seen; for (auto &p : P) if (seen.emplace(std::make_tuple((long)std::floor(p.x() / s), (long)std::floor(p.y() / s), (long)std::floor(p.z() / s)), 0).second) Q.push_back(p); }
    else Q = P;
    V3 o, n; VX r; Pts R;
    if (pa.plane_method_plane_tolerance > 0 && fitPlane(Q, o, n, r)) { for (size_t i = 0; i < Q.size(); ++i) if (std::abs(r[i]) <= pa.plane_method_plane_tolerance) R.push_back(Q[i]); }
    else R = Q;
    g_inner = followEdge(R, center(p1), center(p2), pa.edge_params); return g_inner.size();
}
int GetFollowInnerEdgePoints(double *out, int size) { return copyPath(g_inner, out, size); }

void FilterAlternateRepresentation(int ar, double *pts, unsigned char *inOut, int n) {
    if (!pts || !inOut) return;
    auto m = representation(ar, xyz(pts, n)); for (int i = 0; i < n; ++i) inOut[i] = m[i];
}
int CreateIndexForAlternateRepresentation(int ar, double *pts, int n) {
    if (ar != AllPoints && ar != Edges) return 0;
    g_repr[ar] = pts ? representation(ar, xyz(pts, n)) : std::vector<char>{}; return std::count(g_repr[ar].begin(), g_repr[ar].end(), 1);
}
int SearchAlternateRepresentationIndex(int ar, int *idx, unsigned char *inOut, int n) {
    if ((ar != AllPoints && ar != Edges) || !idx || !inOut) return 0;
    int found = 0;
    for (int i = 0; i < n; ++i) { inOut[i] = idx[i] >= 0 && idx[i] < (int)g_repr[ar].size() && g_repr[ar][idx[i]]; found += inOut[i]; }
    return found;
}

// Edge of a scanned patch (API.Globals.EdgeFeatureType: 0 curved inner, 1 curved outer, 2 inner, 3 outer): the rim points,
// split into the outer rim (within two point spacings of the patch's convex hull) and inner rims (holes), fitted with a
// circle (curved: diameter and height = diameter) or a line (height = length); width = width of the band the points fill.
bool FitEdges(float *points, int size, int edgeType, int fitType, float outlier, unsigned char *project_points, FeatureDetails *f) {
    if (!points || size < 5 || edgeType < 0 || edgeType > 3) return false;
    Pts P = xyz(points, size); V3 o, n; VX r; if (!fitPlane(P, o, n, r)) return false;
    auto rim = rimPoints(P); auto q = inPlane(P, o, n); auto h = hull2(q); double gap = 2 * medianSpacing(P);
    auto nearHull = [&](const V2 &x) {
        for (size_t i = 0; i < h.size(); ++i) { V2 a = q[h[i]], b = q[h[(i + 1) % h.size()]], e = b - a; double t = std::clamp((x - a).dot(e) / std::max(e.squaredNorm(), 1e-300), 0.0, 1.0); if ((a + t * e - x).norm() <= gap) return true; }
        return false;
    };
    bool outer = edgeType == 1 || edgeType == 3; Pts E; std::vector<int> id;
    for (int i = 0; i < size; ++i) if (rim[i] && nearHull(q[i]) == outer) { E.push_back(P[i]); id.push_back(i); }
    std::vector<unsigned char> keep(E.size()); FeatureDetails d;
    if (!fitDetails(d, edgeType < 2 ? Circle : LineF, E, fitType, outlier > 0 ? 1 : 0, outlier, -1, &o, &n, keep.data())) return false;
    if (edgeType < 2) d.height = d.diameter;
    d.width = 2 * d.maxDeviation; *f = d;
    if (project_points) { std::fill(project_points, project_points + size, 0); for (size_t j = 0; j < id.size(); ++j) project_points[id[j]] = keep[j]; }
    return true;
}
}
