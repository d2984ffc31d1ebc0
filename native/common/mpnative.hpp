// Shared code of MeasurePro's own native libraries (libmpfeaturefitting, libmputilities, libmpalignment,
// MeasureProUtilities): the C# struct layouts of MeasurePro.Wrappers, least-squares fits, a k-d tree and rigid transforms.
#pragma once
#include <Eigen/Dense>
#include <Eigen/Geometry>
#include <algorithm>
#include <cmath>
#include <cstdint>
#include <cstring>
#include <functional>
#include <limits>
#include <numeric>
#include <vector>

using V3 = Eigen::Vector3d;
using V2 = Eigen::Vector2d;
using M3 = Eigen::Matrix3d;
using M4 = Eigen::Matrix4d;
using VX = Eigen::VectorXd;
using Pts = std::vector<V3>;
static const double INF = std::numeric_limits<double>::infinity();

// Layouts of MeasurePro.Wrappers (Structs.cs, MPUtilities-CPP-Wrapper.cs). A C# bool field or by-value argument without
// MarshalAs is a 4-byte BOOL (int32_t here); Point3.Name is ByValTStr 100 (ANSI); Plane.vertices is ByValArray 1 (unused here).
extern "C" {
struct Vector3 { double x, y, z; };
struct Point3 { uint64_t Index; char Name[100]; double x, y, z; Vector3 normal; };
struct Plane { Point3 center; Vector3 normal; Point3 vertices[1]; int32_t verticeSize; double xMax, xMin, yMax, yMin, zMax, zMin; };
struct Line { Point3 center; Vector3 axis; double length; };
struct FeatureStatistics { double rmsError, maxDeviation, minDeviation; };
}
static_assert(sizeof(Point3) == 160 && sizeof(Plane) == 400 && sizeof(Line) == 192, "C# layout");

inline V3 toV(const Point3 &p) { return {p.x, p.y, p.z}; }
inline V3 toV(const Vector3 &v) { return {v.x, v.y, v.z}; }
inline Vector3 vec3(const V3 &v) { return {v.x(), v.y(), v.z()}; }
inline void setP(Point3 &p, const V3 &v) { p.x = v.x(); p.y = v.y(); p.z = v.z(); }
inline Point3 pt3(const V3 &v) { Point3 p{}; setP(p, v); return p; }
template <class T> Pts toPts(const T *p, int n) { Pts r(std::max(n, 0)); for (int i = 0; i < n; ++i) r[i] = toV(p[i]); return r; }
template <class T> Pts xyz(const T *a, int n, int stride = 3) { Pts r(std::max(n, 0)); for (int i = 0; i < n; ++i) r[i] = V3(a[i * stride], a[i * stride + 1], a[i * stride + 2]); return r; }

inline V3 centroid(const Pts &p) { V3 c = V3::Zero(); for (auto &q : p) c += q; return p.empty() ? c : V3(c / p.size()); }
// Eigenvectors of the scatter about c, by ascending eigenvalue (col 0: plane normal, col 2: line direction).
inline M3 pca(const Pts &p, const V3 &c, V3 *ev = nullptr) {
    M3 s = M3::Zero(); for (auto &q : p) s += (q - c) * (q - c).transpose();
    Eigen::SelfAdjointEigenSolver<M3> es(s); if (ev) *ev = es.eigenvalues(); return es.eigenvectors();
}
// Two unit vectors spanning the plane normal to n; the same n always gives the same pair, so grids line up.
inline void basis(const V3 &n, V3 &u, V3 &v) { u = n.unitOrthogonal(); v = n.normalized().cross(u); }
// Flips a so that it points the way of ref (when ref is not zero).
inline V3 agree(const V3 &a, const V3 &ref) { return a.dot(ref) < 0 ? V3(-a) : a; }

// Levenberg-Marquardt with a forward-difference Jacobian: minimises |f(x)|^2, returns the final cost.
using Resid = std::function<void(const VX &, VX &)>;
inline double lm(VX &x, int m, const Resid &f, int iters = 200) {
    VX r(m), r2(m); f(x, r); double cost = r.squaredNorm(), lambda = 1e-3;
    Eigen::MatrixXd J(m, x.size());
    for (int it = 0; it < iters; ++it) {
        for (int j = 0; j < x.size(); ++j) {
            VX xp = x; double h = 1e-7 * std::max(1.0, std::abs(x[j])); xp[j] += h; f(xp, r2); J.col(j) = (r2 - r) / h;
        }
        Eigen::MatrixXd A = J.transpose() * J; VX g = J.transpose() * r; bool better = false;
        for (int k = 0; k < 12 && !better; ++k) {
            Eigen::MatrixXd Ad = A; Ad.diagonal() += lambda * (A.diagonal().array() + 1e-12).matrix();
            VX dx = Ad.ldlt().solve(-g), xn = x + dx; f(xn, r2); double c = r2.squaredNorm();
            if (c < cost) {
                better = true; bool done = cost - c <= 1e-14 * cost || dx.norm() <= 1e-12 * (1 + x.norm());
                x = xn; r = r2; cost = c; lambda = std::max(lambda / 10, 1e-12);
                if (done) return cost;
            } else lambda *= 10;
        }
        if (!better) break;
    }
    return cost;
}

inline FeatureStatistics stats(const VX &r) {
    if (r.size() == 0) return {0, 0, 0};
    return {std::sqrt(r.squaredNorm() / r.size()), r.maxCoeff(), r.minCoeff()};
}

// ---- fits: each returns false on too few or degenerate points, and fills the signed residuals r ----
inline bool fitPlane(const Pts &p, V3 &c, V3 &n, VX &r) {
    if (p.size() < 3) return false;
    c = centroid(p); V3 ev; n = pca(p, c, &ev).col(0);
    if (ev[1] <= 1e-12 * std::max(1.0, ev[2])) return false;  // collinear
    r.resize(p.size()); for (size_t i = 0; i < p.size(); ++i) r[i] = (p[i] - c).dot(n);
    return true;
}
inline bool fitLine(const Pts &p, V3 &c, V3 &d, VX &r) {
    if (p.size() < 2) return false;
    c = centroid(p); V3 ev; d = pca(p, c, &ev).col(2);
    if (ev[2] <= 0) return false;
    r.resize(p.size()); for (size_t i = 0; i < p.size(); ++i) r[i] = (p[i] - c).cross(d).norm();
    return true;
}
// Circle in 2D: algebraic (Kasa) start, then geometric LM; fixedR > 0 keeps the radius.
inline bool fitCircle2(const std::vector<V2> &q, V2 &c, double &rad, VX &r, double fixedR = -1) {
    int n = q.size(); if (n < 3) return false;
    Eigen::MatrixXd A(n, 3); VX b(n);
    for (int i = 0; i < n; ++i) { A.row(i) << 2 * q[i].x(), 2 * q[i].y(), 1; b[i] = q[i].squaredNorm(); }
    VX s = A.colPivHouseholderQr().solve(b); c = s.head<2>(); rad = std::sqrt(std::max(0.0, s[2] + c.squaredNorm()));
    if (!std::isfinite(rad) || rad <= 0) return false;
    bool fr = fixedR > 0; VX x(fr ? 2 : 3); x << c, rad; if (fr) x = c;
    lm(x, n, [&](const VX &x, VX &e) { double R = fr ? fixedR : x[2]; for (int i = 0; i < n; ++i) e[i] = (q[i] - x.head<2>()).norm() - R; });
    c = x.head<2>(); rad = fr ? fixedR : std::abs(x[2]);
    r.resize(n); for (int i = 0; i < n; ++i) r[i] = (q[i] - c).norm() - rad;
    return true;
}
// Circle in 3D on the plane (o, n); r is the in-plane radial deviation.
inline bool fitCircle3(const Pts &p, const V3 &o, const V3 &n, V3 &c, double &rad, VX &r, double fixedR = -1) {
    V3 u, v; basis(n, u, v); std::vector<V2> q; for (auto &x : p) q.emplace_back((x - o).dot(u), (x - o).dot(v));
    V2 c2; if (!fitCircle2(q, c2, rad, r, fixedR)) return false;
    c = o + c2.x() * u + c2.y() * v; return true;
}
inline bool fitSphere(const Pts &p, V3 &c, double &rad, VX &r, double fixedR = -1) {
    int n = p.size(); if (n < 4) return false;
    Eigen::MatrixXd A(n, 4); VX b(n);
    for (int i = 0; i < n; ++i) { A.row(i) << 2 * p[i].transpose(), 1; b[i] = p[i].squaredNorm(); }
    VX s = A.colPivHouseholderQr().solve(b); c = s.head<3>(); rad = std::sqrt(std::max(0.0, s[3] + c.squaredNorm()));
    if (!std::isfinite(rad) || rad <= 0) return false;
    bool fr = fixedR > 0; VX x(fr ? 3 : 4); if (fr) x = c; else x << c, rad;
    lm(x, n, [&](const VX &x, VX &e) { double R = fr ? fixedR : x[3]; for (int i = 0; i < n; ++i) e[i] = (p[i] - x.head<3>()).norm() - R; });
    c = x.head<3>(); rad = fr ? fixedR : std::abs(x[3]);
    r.resize(n); for (int i = 0; i < n; ++i) r[i] = (p[i] - c).norm() - rad;
    return true;
}
// Axial extent of p along the line (c, a): lo/hi are the signed positions.
inline void extent(const Pts &p, const V3 &c, const V3 &a, double &lo, double &hi) {
    lo = INF; hi = -INF; for (auto &x : p) { double t = (x - c).dot(a); lo = std::min(lo, t); hi = std::max(hi, t); }
}
// Cylinder: tries the three principal axes as start; c comes back at the middle of the points' axial extent, h their extent.
inline bool fitCylinder(const Pts &p, V3 &c, V3 &a, double &rad, double &h, VX &r) {
    int n = p.size(); if (n < 5) return false;
    V3 m = centroid(p); M3 ax = pca(p, m); double best = INF;
    auto res = [&](const VX &x, VX &e) { V3 d = x.segment<3>(3).normalized(); for (int i = 0; i < n; ++i) e[i] = (p[i] - x.head<3>()).cross(d).norm() - x[6]; };
    for (int k = 0; k < 3; ++k) {
        V3 c0, a0 = ax.col(k); double r0; VX e;
        if (!fitCircle3(p, m, a0, c0, r0, e)) continue;
        VX x(7); x << c0, a0, r0; double cost = lm(x, n, res);
        if (cost < best && std::isfinite(cost)) { best = cost; c = x.head<3>(); a = x.segment<3>(3).normalized(); rad = std::abs(x[6]); }
    }
    if (!std::isfinite(best)) return false;
    double lo, hi; extent(p, c, a, lo, hi); c += a * (lo + hi) / 2; h = hi - lo;
    r.resize(n); for (int i = 0; i < n; ++i) r[i] = (p[i] - c).cross(a).norm() - rad;
    return true;
}
// Cone: apex, unit axis pointing from the apex into the cone, half angle (rad); started from the cylinder axis and a
// straight-line fit of radius against axial position. r is the distance to the cone surface.
inline bool fitCone(const Pts &p, V3 &apex, V3 &a, double &half, VX &r) {
    int n = p.size(); if (n < 6) return false;
    V3 c; double rad, h; if (!fitCylinder(p, c, a, rad, h, r)) return false;
    Eigen::MatrixXd A(n, 2); VX b(n);
    for (int i = 0; i < n; ++i) { V3 v = p[i] - c; A.row(i) << 1, v.dot(a); b[i] = v.cross(a).norm(); }
    V2 s = A.colPivHouseholderQr().solve(b); if (std::abs(s[1]) < 1e-9) return false;
    if (s[1] < 0) { a = -a; s[1] = -s[1]; }
    apex = c - a * (s[0] / s[1]); half = std::atan(s[1]);
    auto res = [&](const VX &x, VX &e) {
        V3 d = x.segment<3>(3).normalized(); double cs = std::cos(x[6]), sn = std::sin(x[6]);
        for (int i = 0; i < n; ++i) { V3 v = p[i] - x.head<3>(); double t = v.dot(d); e[i] = (v - t * d).norm() * cs - t * sn; }
    };
    VX x(7); x << apex, a, half; lm(x, n, res);
    apex = x.head<3>(); a = x.segment<3>(3).normalized(); half = x[6];
    if (half < 0) { half = -half; a = -a; }
    if (!(half > 1e-9 && half < M_PI / 2)) return false;
    r.resize(n); res(x, r); return true;
}

// Convex hull (monotone chain) of 2D points: indices in counter-clockwise order, collinear points left out.
inline std::vector<int> hull2(const std::vector<V2> &q) {
    int n = q.size(); std::vector<int> id(n), h(2 * n + 1); std::iota(id.begin(), id.end(), 0); int k = 0;
    std::sort(id.begin(), id.end(), [&](int a, int b) { return q[a].x() < q[b].x() || (q[a].x() == q[b].x() && q[a].y() < q[b].y()); });
    auto cross = [&](int a, int b, int c) { V2 e = q[b] - q[a], f = q[c] - q[a]; return e.x() * f.y() - e.y() * f.x(); };
    for (int i = 0; i < n; ++i) { while (k >= 2 && cross(h[k - 2], h[k - 1], id[i]) <= 0) --k; h[k++] = id[i]; }
    for (int i = n - 2, t = k + 1; i >= 0; --i) { while (k >= t && cross(h[k - 2], h[k - 1], id[i]) <= 0) --k; h[k++] = id[i]; }
    h.resize(std::max(k - 1, 0)); return h;
}
// Points in the plane frame (o; u, v) of normal n.
inline std::vector<V2> inPlane(const Pts &p, const V3 &o, const V3 &n) {
    V3 u, v; basis(n, u, v); std::vector<V2> q; for (auto &x : p) q.emplace_back((x - o).dot(u), (x - o).dot(v)); return q;
}

// ---- static k-d tree: k nearest within a radius ----
struct KdTree {
    const Pts &P; std::vector<int> idx;
    explicit KdTree(const Pts &p) : P(p), idx(p.size()) { std::iota(idx.begin(), idx.end(), 0); build(0, idx.size(), 0); }
    void build(int lo, int hi, int d) {
        if (hi - lo < 2) return;
        int mid = (lo + hi) / 2;
        std::nth_element(idx.begin() + lo, idx.begin() + mid, idx.begin() + hi, [&](int a, int b) { return P[a][d] < P[b][d]; });
        build(lo, mid, (d + 1) % 3); build(mid + 1, hi, (d + 1) % 3);
    }
    // Up to k neighbours of q within radius (radius <= 0: any distance), nearest first, as (squared distance, index).
    std::vector<std::pair<double, int>> knn(const V3 &q, int k, double radius = 0) const {
        std::vector<std::pair<double, int>> h; double r2 = radius > 0 ? radius * radius : INF;
        if (k > 0) search(q, k, r2, 0, idx.size(), 0, h);
        std::sort_heap(h.begin(), h.end()); return h;
    }
    void search(const V3 &q, size_t k, double r2, int lo, int hi, int d, std::vector<std::pair<double, int>> &h) const {
        if (lo >= hi) return;
        int mid = (lo + hi) / 2, i = idx[mid]; double dd = (P[i] - q).squaredNorm();
        auto bound = [&] { return h.size() < k ? r2 : std::min(r2, h.front().first); };
        if (dd <= bound()) { h.emplace_back(dd, i); std::push_heap(h.begin(), h.end()); if (h.size() > k) { std::pop_heap(h.begin(), h.end()); h.pop_back(); } }
        double diff = q[d] - P[i][d]; int nd = (d + 1) % 3;
        if (diff < 0) { search(q, k, r2, lo, mid, nd, h); if (diff * diff <= bound()) search(q, k, r2, mid + 1, hi, nd, h); }
        else { search(q, k, r2, mid + 1, hi, nd, h); if (diff * diff <= bound()) search(q, k, r2, lo, mid, nd, h); }
    }
};

// ---- rigid transforms: dst ~ T * src; matrices go to C# as row-major 4x4 ----
inline M4 bestRigid(const Pts &src, const Pts &dst, bool scale = false) {
    Eigen::Matrix3Xd s(3, src.size()), d(3, dst.size());
    for (size_t i = 0; i < src.size(); ++i) { s.col(i) = src[i]; d.col(i) = dst[i]; }
    return Eigen::umeyama(s, d, scale);
}
inline V3 apply(const M4 &T, const V3 &p) { return T.topLeftCorner<3, 3>() * p + T.topRightCorner<3, 1>(); }
template <class T> void putRowMajor(const M4 &m, T *out) { for (int i = 0; i < 16; ++i) out[i] = (T)m(i / 4, i % 4); }
// World-to-frame matrix of the frame with orthonormal axes (rows of R) at origin o.
inline M4 worldToFrame(const M3 &R, const V3 &o) { M4 T = M4::Identity(); T.topLeftCorner<3, 3>() = R; T.topRightCorner<3, 1>() = -R * o; return T; }
