// libmpfeaturefitting: MeasurePro's feature fits and GD&T evaluations, called by MpFeatureFittingWrapper.cs and
// API/Globals/GDTModel.cs. Every fit: `size` goes in as the point count and comes back as the number of points kept,
// which are moved to the front of `pointcloud`; reject_outlier_percent drops that share of worst-fitting points and refits.
#include "../common/mpnative.hpp"
#include <climits>

extern "C" {
struct FittingSettings { int32_t extract_local_plane; double max_search, min_search, edge_search_radius, depth_search_radius;
                         int32_t use_filters; double depth_offset; int32_t give_plane_points; };
struct Circle { Point3 center; Vector3 normal; double diameter; };
struct Sphere { Point3 center; double diameter; };
struct Cylinder { Point3 center; Vector3 axis; double diameter, height; };
struct Cone { Point3 apex; Vector3 axis; double height, distance_to_apex, apex_angle; };
struct Slot { Point3 center1, center2; Vector3 normal; double length, width; Vector3 axis; };
struct Rectangle { Point3 vertices[4]; Point3 center; Vector3 axis, normal; double length_, width_; };
struct BaseFeature { Point3 center, center1, center2; Vector3 normal, axis; double length, width, radius; int32_t type; };
}
static_assert(sizeof(FittingSettings) == 64 && sizeof(Slot) == 384 && sizeof(Rectangle) == 864 && sizeof(BaseFeature) == 560, "C# layout");

enum FitType { MinimumFit = 0, BestFit = 1, MaximumFit = 2 };          // MpFeatureFittingWrapper.FittingType (ushort)
enum { FT_Circle = 1, FT_Slot = 9, FT_Rectangle = 10 };                // MeasurePro.Wrappers.FeatureType

// Shift for a minimum / maximum fit: the size (or position) moves to the smallest / largest residual.
static double sideShift(uint16_t t, const VX &r) { return r.size() == 0 ? 0 : t == MinimumFit ? r.minCoeff() : t == MaximumFit ? r.maxCoeff() : 0; }

// Runs fit on all points; with pct > 0 keeps the best (100 - pct)% by |residual| at the front of pts and fits again.
template <class F> static bool fitKeeping(Point3 *pts, int32_t *size, float pct, int minPts, F fit) {
    int n = *size; if (!pts || n < minPts) return false;
    VX r; if (!fit(toPts(pts, n), r)) return false;
    int keep = std::max(minPts, (int)std::ceil(n * (1 - std::min(pct, 100.f) / 100.0)));
    if (pct <= 0 || keep >= n) return true;
    std::vector<int> idx(n); std::iota(idx.begin(), idx.end(), 0);
    std::stable_sort(idx.begin(), idx.end(), [&](int a, int b) { return std::abs(r[a]) < std::abs(r[b]); });
    idx.resize(keep); std::sort(idx.begin(), idx.end());
    std::vector<Point3> kept; for (int i : idx) kept.push_back(pts[i]);
    std::copy(kept.begin(), kept.end(), pts); *size = keep;
    return fit(toPts(pts, keep), r);
}
static void bbox(const Pts &p, Plane *pl) {
    V3 lo = V3::Constant(INF), hi = V3::Constant(-INF); for (auto &x : p) { lo = lo.cwiseMin(x); hi = hi.cwiseMax(x); }
    pl->xMin = lo.x(); pl->xMax = hi.x(); pl->yMin = lo.y(); pl->yMax = hi.y(); pl->zMin = lo.z(); pl->zMax = hi.z();
}
// The plane a planar feature lies in: the given one when asked for, else the least-squares plane of the points.
static bool workPlane(const Pts &p, int32_t usePlane, const Plane &given, V3 &o, V3 &n) {
    if (usePlane && toV(given.normal).norm() > 0) { o = toV(given.center); n = toV(given.normal).normalized(); return true; }
    VX r; if (!fitPlane(p, o, n, r)) return false;
    if (toV(given.normal).norm() > 0) n = agree(n, toV(given.normal));
    return true;
}

// 2D shapes in the plane frame (u, v): centre c, unit direction d of the length, half length a, half width b.
static double slotDist(const V2 &q, const VX &x) {       // x = cx, cy, angle, a (half centre distance), radius
    V2 d(std::cos(x[2]), std::sin(x[2])), w = q - x.head<2>(); double s = w.dot(d), t = w.x() * -d.y() + w.y() * d.x();
    return V2(std::max(std::abs(s) - x[3], 0.0), t).norm() - x[4];
}
static double rectDist(const V2 &q, const VX &x) {       // x = cx, cy, angle, half length, half width
    V2 d(std::cos(x[2]), std::sin(x[2])), w = q - x.head<2>();
    V2 e(std::abs(w.dot(d)) - x[3], std::abs(w.x() * -d.y() + w.y() * d.x()) - x[4]);
    return e.cwiseMax(0.0).norm() + std::min(std::max(e.x(), e.y()), 0.0);
}
// Fits a slot or rectangle outline to points projected on plane (o, n); start from the principal axes and extents.
static bool fit2D(const Pts &p, const V3 &o, const V3 &n, bool slot, VX &x, V3 &u, V3 &v, VX &r) {
    int m = p.size(); if (m < 5) return false;
    basis(n, u, v); std::vector<V2> q; for (auto &y : p) q.emplace_back((y - o).dot(u), (y - o).dot(v));
    V2 c = V2::Zero(); for (auto &y : q) c += y; c /= m;
    Eigen::Matrix2d s = Eigen::Matrix2d::Zero(); for (auto &y : q) s += (y - c) * (y - c).transpose();
    V2 d = Eigen::SelfAdjointEigenSolver<Eigen::Matrix2d>(s).eigenvectors().col(1);
    double lo = INF, hi = -INF, wl = INF, wh = -INF;
    for (auto &y : q) { double a = (y - c).dot(d), b = (y - c).x() * -d.y() + (y - c).y() * d.x(); lo = std::min(lo, a); hi = std::max(hi, a); wl = std::min(wl, b); wh = std::max(wh, b); }
    double L = (hi - lo) / 2, W = (wh - wl) / 2; if (W <= 0) return false;
    x.resize(5); x << c + d * (lo + hi) / 2 + V2(-d.y(), d.x()) * (wl + wh) / 2, std::atan2(d.y(), d.x()), slot ? std::max(L - W, 0.0) : L, W;
    auto f = [&](const VX &x, VX &e) { for (int i = 0; i < m; ++i) e[i] = slot ? slotDist(q[i], x) : rectDist(q[i], x); };
    lm(x, m, f); x[3] = std::abs(x[3]); x[4] = std::abs(x[4]);
    r.resize(m); f(x, r); return true;
}

// Extract Measured's filters (FittingSettings.use_filters, sent by FeaturesViewModel) about the nominal outline f in the
// plane (o, n): the local plane is fitted to the points within depth_search_radius of that plane and between min_search and
// max_search of the outline (extract_local_plane; else the nominal plane stays), and moved depth_offset into the material
// (against n). The edge points are those within edge_search_radius of the outline and depth_search_radius of that plane
// that bound the material: in each 2-degree sector about the centre, the one nearest the side without points. They go to
// the front of pts for the fit; planePts gets the plane points.
struct Outline { V3 c, a; double half, rad; int kind; };  // centre, axis; 0 circle (rad), 1 slot (half centre distance, rad), 2 rectangle (half sides)
static bool extract(Point3 *pts, int32_t *size, const FittingSettings &s, const Outline &f, V3 &o, V3 &n, std::vector<Point3> &planePts) {
    Pts P = toPts(pts, *size), pp; std::vector<V2> q(P.size()); std::vector<double> d(P.size()), h(P.size());
    auto measure = [&] {
        V3 u, v; basis(n, u, v); V3 c = f.c - n * (f.c - o).dot(n); VX x(5); x << 0, 0, std::atan2(f.a.dot(v), f.a.dot(u)), f.half, f.rad;
        for (size_t i = 0; i < P.size(); ++i) {
            V3 w = P[i] - c; q[i] = V2(w.dot(u), w.dot(v)); h[i] = (P[i] - o).dot(n);
            d[i] = f.kind == 0 ? q[i].norm() - f.rad : f.kind == 1 ? slotDist(q[i], x) : rectDist(q[i], x);
        }
    };
    n.normalize(); measure(); planePts.clear();
    for (size_t i = 0; i < P.size(); ++i)
        if (std::abs(h[i]) <= s.depth_search_radius && std::abs(d[i]) >= s.min_search && std::abs(d[i]) <= s.max_search) { planePts.push_back(pts[i]); pp.push_back(P[i]); }
    if (s.extract_local_plane) { V3 m; VX r; if (!fitPlane(pp, o, m, r)) return false; n = agree(m, n); }
    o -= n * s.depth_offset; measure();
    std::vector<int> cand, best(180, -1); int outside = 0;
    for (size_t i = 0; i < P.size(); ++i) if (std::abs(d[i]) <= s.edge_search_radius && std::abs(h[i]) <= s.depth_search_radius) { cand.push_back(i); outside += d[i] > 0 ? 1 : -1; }
    double side = outside >= 0 ? 1 : -1;  // material outside the outline (a hole): the edge is the innermost point
    for (int i : cand) { int k = std::min(179, (int)((std::atan2(q[i].y(), q[i].x()) + M_PI) / (2 * M_PI) * 180)); if (best[k] < 0 || side * d[i] < side * d[best[k]]) best[k] = i; }
    std::vector<Point3> e; for (int i : best) if (i >= 0) e.push_back(pts[i]);
    std::copy(e.begin(), e.end(), pts); *size = e.size(); return true;
}
// With give_plane_points the plane points go back to the caller instead of the points fitted.
static bool handBack(bool fitted, const FittingSettings *s, Point3 *pts, int32_t *size, const std::vector<Point3> &planePts) {
    if (fitted && s && s->use_filters && s->give_plane_points) { std::copy(planePts.begin(), planePts.end(), pts); *size = planePts.size(); }
    return fitted;
}

extern "C" {

bool FitPlaneFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, const Point3 *, float reject_outlier_percent,
                     Plane *plane, FeatureStatistics *st, FittingSettings *) {
    V3 ref = toV(plane->normal);
    return fitKeeping(pointcloud, size, reject_outlier_percent, 3, [&](const Pts &p, VX &r) {
        V3 c, n, m = ref; if (!fitPlane(p, c, n, r)) return false;
        if (ref.norm() == 0) for (int i = 0; i < *size; ++i) m += toV(pointcloud[i].normal);  // else the points' normals
        if (n.dot(m) < 0) { n = -n; r = -r; }
        double s = sideShift(fit_type, r); c += n * s; r.array() -= s;
        setP(plane->center, c); plane->normal = vec3(n); bbox(p, plane); *st = stats(r); return true;
    });
}

bool FitLineFeature(Point3 *pointcloud, int32_t *size, uint16_t, float reject_outlier_percent, Line *line, FeatureStatistics *st) {
    return fitKeeping(pointcloud, size, reject_outlier_percent, 2, [&](const Pts &p, VX &r) {
        V3 c, d; if (!fitLine(p, c, d, r)) return false;
        double lo, hi; extent(p, c, d, lo, hi);
        setP(line->center, c + d * (lo + hi) / 2); line->axis = vec3(d); line->length = hi - lo; *st = stats(r); return true;
    });
}

bool FitCircleFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, float reject_outlier_percent, int32_t usePlane, Plane plane,
                      int32_t useRadius, double radius, int32_t filter_using_normals, double max_allowable_angle, Circle *circle,
                      FeatureStatistics *st, FittingSettings *settings, const char **, int32_t *, const char **, int32_t *) {
    if (!pointcloud || *size < 3) return false;
    V3 o, n; if (!workPlane(toPts(pointcloud, *size), usePlane, plane, o, n)) return false;
    if (toV(circle->normal).norm() > 0 && !usePlane) n = agree(n, toV(circle->normal));
    if (filter_using_normals) {  // keep the points whose normal is within max_allowable_angle (deg) of the circle normal
        int k = 0; double lim = std::cos(max_allowable_angle * M_PI / 180);
        for (int i = 0; i < *size; ++i) { V3 m = toV(pointcloud[i].normal); if (m.norm() > 0 && std::abs(m.normalized().dot(n)) >= lim) pointcloud[k++] = pointcloud[i]; }
        *size = k;
    }
    std::vector<Point3> planePts;
    if (settings && settings->use_filters && !extract(pointcloud, size, *settings, {toV(circle->center), V3::Zero(), 0, circle->diameter / 2, 0}, o, n, planePts)) return false;
    return handBack(fitKeeping(pointcloud, size, reject_outlier_percent, 3, [&](const Pts &p, VX &r) {
        V3 c; double rad; if (!fitCircle3(p, o, n, c, rad, r, useRadius ? radius : -1)) return false;
        double s = sideShift(fit_type, r); rad += s; r.array() -= s;
        setP(circle->center, c); circle->normal = vec3(n); circle->diameter = 2 * rad; *st = stats(r); return true;
    }), settings, pointcloud, size, planePts);
}

bool FitSphereFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, float reject_outlier_percent, int32_t useRadius, double radius,
                      Sphere *sphere, FeatureStatistics *st, FittingSettings *) {
    return fitKeeping(pointcloud, size, reject_outlier_percent, 4, [&](const Pts &p, VX &r) {
        V3 c; double rad; if (!fitSphere(p, c, rad, r, useRadius ? radius : -1)) return false;
        double s = sideShift(fit_type, r); rad += s; r.array() -= s;
        setP(sphere->center, c); sphere->diameter = 2 * rad; *st = stats(r); return true;
    });
}

bool FitCylinderFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, float reject_outlier_percent, Cylinder *cyl,
                        FeatureStatistics *st, FittingSettings *) {
    V3 ref = toV(cyl->axis);
    return fitKeeping(pointcloud, size, reject_outlier_percent, 5, [&](const Pts &p, VX &r) {
        V3 c, a; double rad, h; if (!fitCylinder(p, c, a, rad, h, r)) return false;
        double s = sideShift(fit_type, r); rad += s; r.array() -= s;
        setP(cyl->center, c); cyl->axis = vec3(agree(a, ref)); cyl->diameter = 2 * rad; cyl->height = h; *st = stats(r); return true;
    });
}

bool FitConeFeature(Point3 *pointcloud, int32_t *size, uint16_t, float reject_outlier_percent, Cone *cone, FeatureStatistics *st, FittingSettings *) {
    return fitKeeping(pointcloud, size, reject_outlier_percent, 6, [&](const Pts &p, VX &r) {
        V3 apex, a; double half; if (!fitCone(p, apex, a, half, r)) return false;
        double lo, hi; extent(p, apex, a, lo, hi);
        setP(cone->apex, apex); cone->axis = vec3(a); cone->distance_to_apex = lo; cone->height = hi - lo;
        cone->apex_angle = 2 * half * 180 / M_PI; *st = stats(r); return true;  // full opening angle in degrees
    });
}

bool FitSlotFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, float reject_outlier_percent, int32_t usePlane, Plane plane,
                    Slot *slot, FeatureStatistics *st, FittingSettings *settings, const char **, int32_t *, const char **, int32_t *) {
    if (!pointcloud || *size < 5) return false;
    V3 o, n; if (!workPlane(toPts(pointcloud, *size), usePlane, plane, o, n)) return false;
    std::vector<Point3> planePts;  // the slot's length is the distance between its arc centres (SlotFeature.Length)
    if (settings && settings->use_filters && !extract(pointcloud, size, *settings, {(toV(slot->center1) + toV(slot->center2)) / 2, toV(slot->axis), slot->length / 2, slot->width / 2, 1}, o, n, planePts)) return false;
    return handBack(fitKeeping(pointcloud, size, reject_outlier_percent, 5, [&](const Pts &p, VX &r) {
        VX x; V3 u, v; if (!fit2D(p, o, n, true, x, u, v, r)) return false;
        double s = sideShift(fit_type, r); x[4] += s; r.array() -= s;
        V3 c = o + x[0] * u + x[1] * v, d = std::cos(x[2]) * u + std::sin(x[2]) * v;
        setP(slot->center1, c - d * x[3]); setP(slot->center2, c + d * x[3]); slot->normal = vec3(n); slot->axis = vec3(d);
        slot->length = 2 * x[3]; slot->width = 2 * x[4]; *st = stats(r); return true;
    }), settings, pointcloud, size, planePts);
}

bool FitRectangleFeature(Point3 *pointcloud, int32_t *size, uint16_t fit_type, float reject_outlier_percent, int32_t usePlane, Plane plane,
                         Rectangle *rect, FeatureStatistics *st, FittingSettings *settings, const char **, int32_t *, const char **, int32_t *) {
    if (!pointcloud || *size < 5) return false;
    V3 o, n; if (!workPlane(toPts(pointcloud, *size), usePlane, plane, o, n)) return false;
    std::vector<Point3> planePts;
    if (settings && settings->use_filters && !extract(pointcloud, size, *settings, {toV(rect->center), toV(rect->axis), rect->length_ / 2, rect->width_ / 2, 2}, o, n, planePts)) return false;
    return handBack(fitKeeping(pointcloud, size, reject_outlier_percent, 5, [&](const Pts &p, VX &r) {
        VX x; V3 u, v; if (!fit2D(p, o, n, false, x, u, v, r)) return false;
        double s = sideShift(fit_type, r); x[3] += s; x[4] += s; r.array() -= s;
        V3 c = o + x[0] * u + x[1] * v, d = std::cos(x[2]) * u + std::sin(x[2]) * v, w = n.cross(d);
        for (int k = 0; k < 4; ++k) rect->vertices[k] = pt3(c + d * x[3] * (k == 0 || k == 3 ? 1 : -1) + w * x[4] * (k < 2 ? 1 : -1));
        setP(rect->center, c); rect->axis = vec3(d); rect->normal = vec3(n); rect->length_ = 2 * x[3]; rect->width_ = 2 * x[4];
        *st = stats(r); return true;
    }), settings, pointcloud, size, planePts);
}

// Plane around a circle, slot or rectangle: passes through the feature's centre, leaves out the points inside the feature.
bool FitConstrainedPlaneFeature(Point3 *pointcloud, int32_t *size, BaseFeature *f, Plane *plane, FeatureStatistics *st,
                                FittingSettings *, const char **, int32_t *, const char **, int32_t *) {
    if (!pointcloud || *size < 3) return false;
    V3 c = toV(f->center), n = toV(f->normal), u, v;
    if (n.norm() == 0) return false;
    n.normalize(); basis(n, u, v);
    V3 ax = toV(f->axis).norm() > 0 ? V3(toV(f->axis).normalized()) : u;
    VX x(5); x << 0, 0, std::atan2(ax.dot(v), ax.dot(u)), f->length / 2, f->width / 2;
    int k = 0;
    for (int i = 0; i < *size; ++i) {
        V3 w = toV(pointcloud[i]) - c; V2 q(w.dot(u), w.dot(v)); bool inside = false;
        if (f->type == FT_Circle) inside = q.norm() < f->radius;
        else if (f->type == FT_Slot) { x[3] = f->length / 2; x[4] = f->width / 2; inside = slotDist(q, x) < 0; }
        else if (f->type == FT_Rectangle) inside = rectDist(q, x) < 0;
        if (!inside) pointcloud[k++] = pointcloud[i];
    }
    if (k < 3) return false;
    *size = k; Pts p = toPts(pointcloud, k);
    V3 m = agree(pca(p, c).col(0), n); VX r(k); for (int i = 0; i < k; ++i) r[i] = (p[i] - c).dot(m);
    setP(plane->center, c); plane->normal = vec3(m); bbox(p, plane); *st = stats(r); return true;
}

// Convex hull of the points projected on the plane; the hull points move to the front.
bool CalculateConvexHull(Point3 *pointcloud, int32_t *size, Plane plane) {
    int n = *size; if (!pointcloud || n < 3) return false;
    Pts p = toPts(pointcloud, n); V3 o, nn; if (!workPlane(p, 1, plane, o, nn)) return false;
    std::vector<int> h = hull2(inPlane(p, o, nn)); if (h.size() < 3) return false;
    std::vector<Point3> out; for (int i : h) out.push_back(pointcloud[i]);
    std::copy(out.begin(), out.end(), pointcloud); *size = h.size(); return true;
}

// Points on a square grid of the given spacing inside the outline `pointcloud` (the plane's vertices), on the plane.
bool SubSamplePlane(Point3 *pointcloud, int32_t *size, double *spacing, Plane plane, Point3 *pointsOut) {
    int n = *size; double s = *spacing; if (!pointcloud || !pointsOut || n < 3 || !(s > 0)) return false;
    Pts p = toPts(pointcloud, n); V3 o, nn; if (!workPlane(p, 1, plane, o, nn)) return false;
    V3 u, v; basis(nn, u, v); std::vector<V2> q; V2 lo = V2::Constant(INF), hi = V2::Constant(-INF);
    for (auto &x : p) { q.emplace_back((x - o).dot(u), (x - o).dot(v)); lo = lo.cwiseMin(q.back()); hi = hi.cwiseMax(q.back()); }
    int k = 0;
    for (double a = std::ceil(lo.x() / s) * s; a <= hi.x(); a += s)
        for (double b = std::ceil(lo.y() / s) * s; b <= hi.y(); b += s) {
            bool in = false;  // even-odd rule
            for (int i = 0, j = n - 1; i < n; j = i++)
                if ((q[i].y() > b) != (q[j].y() > b) && a < (q[j].x() - q[i].x()) * (b - q[i].y()) / (q[j].y() - q[i].y()) + q[i].x()) in = !in;
            if (in) { pointsOut[k] = pt3(o + a * u + b * v); pointsOut[k].normal = vec3(nn); ++k; }
        }
    *size = k; return k > 0;
}

// Moves each outline point outward on the plane by `move` (away from the outline's centre) and reports the new extent
// along the outline's principal in-plane axes (length >= width).
bool ShiftPointsOnPlane(Point3 *pointcloud, int32_t *size, double *move, Plane plane, double *length, double *width) {
    int n = *size; if (!pointcloud || n < 1) return false;
    Pts p = toPts(pointcloud, n); V3 o = centroid(p), nn = toV(plane.normal), c;
    if (nn.norm() == 0) { VX r; if (!fitPlane(p, c, nn, r)) return false; }
    nn.normalize();
    for (int i = 0; i < n; ++i) { V3 w = p[i] - o; w -= nn * w.dot(nn); if (w.norm() > 0) p[i] += w.normalized() * *move; setP(pointcloud[i], p[i]); }
    M3 ax = pca(p, centroid(p)); double lo, hi, wl, wh;
    extent(p, o, ax.col(2), lo, hi); extent(p, o, nn.cross(ax.col(2)).normalized(), wl, wh);
    *length = hi - lo; *width = wh - wl; return true;
}

static std::vector<int32_t> g_meshIndices;  // mesh of the last CreateMeshFromSubSampledPlane, read by GetMeshData

// Triangulates grid-sampled plane points: each grid square whose corners are present gives two triangles.
// triangles = number of indices (3 per triangle), vertices = number of points.
bool CreateMeshFromSubSampledPlane(Point3 *pointcloud, int32_t *size, int32_t *triangles, int32_t *vertices, Plane plane) {
    g_meshIndices.clear(); *triangles = 0; *vertices = 0;
    int n = *size; if (!pointcloud || n < 3) return false;
    Pts p = toPts(pointcloud, n); V3 o, nn; if (!workPlane(p, 1, plane, o, nn)) return false;
    V3 u, v; basis(nn, u, v); KdTree kd(p); std::vector<double> nd;
    for (int i = 0; i < n; ++i) nd.push_back(std::sqrt(kd.knn(p[i], 2)[1].first));
    std::nth_element(nd.begin(), nd.begin() + n / 2, nd.end()); double s = nd[n / 2]; if (!(s > 0)) return false;
    std::vector<std::pair<long long, int>> cell;  // grid key -> point
    auto key = [&](long long a, long long b) { return a * 4000037LL + b; };
    long long amin = LLONG_MAX, bmin = LLONG_MAX; std::vector<std::pair<long long, long long>> ab(n);
    for (int i = 0; i < n; ++i) { ab[i] = {std::llround((p[i] - o).dot(u) / s), std::llround((p[i] - o).dot(v) / s)}; amin = std::min(amin, ab[i].first); bmin = std::min(bmin, ab[i].second); }
    for (int i = 0; i < n; ++i) cell.push_back({key(ab[i].first - amin, ab[i].second - bmin), i});
    std::sort(cell.begin(), cell.end());
    auto at = [&](long long a, long long b) { auto it = std::lower_bound(cell.begin(), cell.end(), std::make_pair(key(a, b), -1)); return it != cell.end() && it->first == key(a, b) ? it->second : -1; };
    for (int i = 0; i < n; ++i) {
        long long a = ab[i].first - amin, b = ab[i].second - bmin; int q1 = at(a + 1, b), q2 = at(a, b + 1), q3 = at(a + 1, b + 1);
        if (q1 >= 0 && q3 >= 0) g_meshIndices.insert(g_meshIndices.end(), {i, q1, q3});
        if (q2 >= 0 && q3 >= 0) g_meshIndices.insert(g_meshIndices.end(), {i, q3, q2});
    }
    *triangles = g_meshIndices.size(); *vertices = n; return !g_meshIndices.empty();
}
void GetMeshData(int32_t *triangles, int32_t trianglesSize) {
    if (triangles) std::copy_n(g_meshIndices.begin(), std::min<size_t>(std::max(trianglesSize, 0), g_meshIndices.size()), triangles);
}

// ---- GD&T form and orientation zones (widths of the zones holding all points) ----
bool CalculateFlatness(Point3 *pc, int32_t *size, double *out) {
    V3 c, n; VX r; if (!pc || !fitPlane(toPts(pc, *size), c, n, r)) return false; *out = r.maxCoeff() - r.minCoeff(); return true;
}
bool CalculateStraightnessLine(Point3 *pc, int32_t *size, double *out) {  // diameter of the cylinder about the line
    V3 c, d; VX r; if (!pc || !fitLine(toPts(pc, *size), c, d, r)) return false; *out = 2 * r.maxCoeff(); return true;
}
bool CalculateCircularity(Point3 *pc, int32_t *size, double *out) {
    if (!pc) return false;
    Pts p = toPts(pc, *size); V3 o, n, c; VX r; double rad;
    if (!fitPlane(p, o, n, r) || !fitCircle3(p, o, n, c, rad, r)) return false;
    *out = r.maxCoeff() - r.minCoeff(); return true;
}
bool CalculateCylindricity(Point3 *pc, int32_t *size, double *out) {
    V3 c, a; double rad, h; VX r; if (!pc || !fitCylinder(toPts(pc, *size), c, a, rad, h, r)) return false;
    *out = r.maxCoeff() - r.minCoeff(); return true;
}
// Axis straightness of a cylinder: circle centres of 10 axial slices, zone diameter about the fitted axis.
bool CalculateStraightnessCylinder(Point3 *pc, int32_t *size, double *out) {
    if (!pc) return false;
    Pts p = toPts(pc, *size); V3 c, a; double rad, h; VX r;
    if (!fitCylinder(p, c, a, rad, h, r) || !(h > 0)) return false;
    std::vector<Pts> slice(10); for (auto &x : p) slice[std::min(9, (int)((x - c).dot(a) / h * 10 + 5))].push_back(x);
    double z = 0; int used = 0;
    for (auto &s : slice) { V3 sc; double sr; VX e; if (s.size() >= 3 && fitCircle3(s, centroid(s), a, sc, sr, e)) { z = std::max(z, 2 * (sc - c).cross(a).norm()); ++used; } }
    if (used < 2) return false;
    *out = z; return true;
}
// Zone of two planes at `angle` degrees to the datum plane (90: perpendicularity) holding the feature points.
bool CalculatePlaneToPlaneAngularity(Point3 *pc, int32_t *size, Plane datum, double angle, double *out) {
    V3 c, n, d = toV(datum.normal); VX r; if (!pc || d.norm() == 0 || !fitPlane(toPts(pc, *size), c, n, r)) return false;
    d.normalize(); V3 t = n - d * n.dot(d); if (t.norm() < 1e-12) t = d.unitOrthogonal();
    double a = angle * M_PI / 180; V3 m = agree(std::cos(a) * d + std::sin(a) * t.normalized(), n);
    double lo = INF, hi = -INF; for (int i = 0; i < *size; ++i) { double s = toV(pc[i]).dot(m); lo = std::min(lo, s); hi = std::max(hi, s); }
    *out = hi - lo; return true;
}
bool CalculatePlaneToPlanePerpendicularity(Point3 *pc, int32_t *size, Plane datum, double *out) { return CalculatePlaneToPlaneAngularity(pc, size, datum, 90, out); }
}
