// libmpalignment: MeasurePro's alignments (PointCloudProcessing.cs): point cloud to CAD (ICP), 3-2-1, plane-line-point,
// line-line-point and three-point frames, weighted best fit of point sets. Matrices are row-major 4x4; an alignment maps
// measured coordinates into the reference (or the plane-line-point frame): x_ref = T * x_measured. The line-line-point and
// three-point frames are stored as coordinate frames (InsertCoordinateFrame), which read T as frame-to-world: the axes are
// its columns, the origin its translation. Return codes of the int functions are MPError.ErrorCode values (0 MP_TASK_SUCCESS,
// 1 MP_TASK_FAILED).
#include "../common/mpnative.hpp"

extern "C" struct Fitstats { Vector3 StdDeviation, RMSError, MaxDeviation, MinDeviation; };
enum { TaskSuccess = 0, TaskFailed = 1 };
enum { DoF_X = 1, DoF_Y = 2, DoF_Z = 4, DoF_Rx = 8, DoF_Ry = 16, DoF_Rz = 32 };  // MeasurePro.Wrappers.DoF: the free ones, 0 = all

// Axes (rows X, Y, Z) from a primary and a secondary direction. AxisForAlignment names the axes they become (XYZ: primary
// X, secondary Y; ...; None: primary Z, secondary X); inverses[i] < 0 reverses axis i when it is the primary or secondary,
// the third axis completes a right-handed frame.
static bool axes(V3 p, V3 s, int order, const int *inv, M3 &R) {
    static const int ord[7][2] = {{2, 0}, {0, 1}, {0, 2}, {1, 0}, {1, 2}, {2, 0}, {2, 1}};
    if (order < 0 || order > 6 || p.norm() == 0) return false;
    p.normalize(); s -= p * s.dot(p); if (s.norm() < 1e-12) return false;
    int a = ord[order][0], b = ord[order][1], c = 3 - a - b; V3 ax[3];
    ax[a] = inv && inv[a] < 0 ? V3(-p) : p; ax[b] = (inv && inv[b] < 0 ? -1.0 : 1.0) * s.normalized(); ax[c] = ax[(c + 1) % 3].cross(ax[(c + 2) % 3]);
    for (int i = 0; i < 3; ++i) R.row(i) = ax[i].transpose();
    return true;
}
// Origin of a plane-line-point frame: the foot of the point on the line projected into the plane.
static V3 plpOrigin(const V3 &o, V3 n, const V3 &c, V3 d, const V3 &p) {
    n.normalize(); V3 c2 = c - n * (c - o).dot(n); d -= n * d.dot(n); return c2 + d * ((p - c2).dot(d) / d.squaredNorm());
}
static bool finite(const M4 &T) { return T.allFinite(); }
// Frame-to-world matrix of the frame with orthonormal axes (rows of R) at origin o.
static M4 frameToWorld(const M3 &R, const V3 &o) { M4 T = M4::Identity(); T.topLeftCorner<3, 3>() = R.transpose(); T.topRightCorner<3, 1>() = o; return T; }
static M4 rowMajor(const double *t) { M4 T; for (int i = 0; i < 16; ++i) T(i / 4, i % 4) = t[i]; return T; }

// Point-to-point ICP (point-to-plane where the CAD points carry normals) from the start M; returns the rms of the pairs kept.
static double icp(const Pts &S, const std::vector<V3> &sn, const Pts &D, const std::vector<V3> &dn, const KdTree &kd, M4 &M, unsigned iters, bool useNormals) {
    bool planeMode = !dn.empty(); double rms = INF;
    for (unsigned it = 0; it < std::max(1u, iters); ++it) {
        std::vector<std::pair<int, int>> pr; std::vector<double> dist;
        for (size_t i = 0; i < S.size(); ++i) {
            auto nb = kd.knn(apply(M, S[i]), 1); if (nb.empty()) continue;
            if (useNormals && planeMode && sn[i].norm() > 0 && (M.topLeftCorner<3, 3>() * sn[i]).dot(dn[nb[0].second]) < 0.5) continue;
            pr.push_back({(int)i, nb[0].second}); dist.push_back(std::sqrt(nb[0].first));
        }
        if (pr.size() < 3) return INF;
        std::vector<double> sd = dist; std::nth_element(sd.begin(), sd.begin() + sd.size() / 2, sd.end()); double lim = 3 * sd[sd.size() / 2] + 1e-12;
        Pts a, b; std::vector<V3> nn; double ss = 0;
        for (size_t k = 0; k < pr.size(); ++k) if (dist[k] <= lim) { a.push_back(apply(M, S[pr[k].first])); b.push_back(D[pr[k].second]); if (planeMode) nn.push_back(dn[pr[k].second]); ss += dist[k] * dist[k]; }
        rms = std::sqrt(ss / a.size()); M4 step = M4::Identity();
        if (planeMode) {
            Eigen::Matrix<double, 6, 6> A = Eigen::Matrix<double, 6, 6>::Zero(); Eigen::Matrix<double, 6, 1> g = Eigen::Matrix<double, 6, 1>::Zero();
            for (size_t k = 0; k < a.size(); ++k) { Eigen::Matrix<double, 6, 1> j; j << a[k].cross(nn[k]), nn[k]; double r = (a[k] - b[k]).dot(nn[k]); A += j * j.transpose(); g += j * r; }
            Eigen::Matrix<double, 6, 1> x = A.ldlt().solve(-g); if (!x.allFinite()) break;
            step.topLeftCorner<3, 3>() = (Eigen::AngleAxisd(x.head<3>().norm(), x.head<3>().norm() > 0 ? V3(x.head<3>().normalized()) : V3::UnitZ())).toRotationMatrix();
            step.topRightCorner<3, 1>() = x.tail<3>();
        } else step = bestRigid(a, b);
        M = step * M;
        if ((step - M4::Identity()).norm() < 1e-10) break;
    }
    return rms;
}

extern "C" {

int AlignPCandCAD(Point3 *pc, uint64_t npc, Point3 *cad, uint64_t ncad, Point3 *nominal, uint64_t nnom, Point3 *measured, uint64_t nmeas,
                  double *T, int32_t normals_available, int32_t use_global, uint32_t iterations) {
    if (!pc || !cad || !T || npc < 3 || ncad < 3) return TaskFailed;
    size_t step = std::max<uint64_t>(1, npc / 20000); Pts S; std::vector<V3> sn;  // at most about 20000 cloud points take part
    for (size_t i = 0; i < npc; i += step) { S.push_back(toV(pc[i])); sn.push_back(toV(pc[i].normal)); }
    Pts D = toPts(cad, ncad); std::vector<V3> dn; bool cadNormals = true;
    for (size_t i = 0; i < ncad; ++i) { V3 n = toV(cad[i].normal); cadNormals &= n.norm() > 0; dn.push_back(n.norm() > 0 ? V3(n.normalized()) : n); }
    if (!cadNormals) dn.clear();
    KdTree kd(D); std::vector<M4> starts;
    if (!use_global && nominal && measured && nnom >= 3 && nnom == nmeas) starts.push_back(bestRigid(toPts(measured, nmeas), toPts(nominal, nnom)));
    else {  // the caller's matrix, and the principal axes of cloud and CAD matched in the four right-handed ways
        M4 given = rowMajor(T); if (finite(given) && std::abs(given.topLeftCorner<3, 3>().determinant() - 1) < 1e-3) starts.push_back(given);
        V3 cs = centroid(S), cd = centroid(D); M3 As = pca(S, cs), Ad = pca(D, cd);
        if (As.determinant() < 0) As.col(0) *= -1;
        if (Ad.determinant() < 0) Ad.col(0) *= -1;
        for (int k = 0; k < 4; ++k) {
            M3 F = M3::Identity(); if (k & 1) { F(0, 0) = -1; F(1, 1) = -1; } if (k & 2) { F(1, 1) *= -1; F(2, 2) = -1; }
            M4 M = M4::Identity(); M.topLeftCorner<3, 3>() = Ad * F * As.transpose(); M.topRightCorner<3, 1>() = cd - M.topLeftCorner<3, 3>() * cs; starts.push_back(M);
        }
    }
    double best = INF; M4 bestM = M4::Identity();
    for (M4 M : starts) { double r = icp(S, sn, D, dn, kd, M, iterations, normals_available); if (r < best && finite(M)) { best = r; bestM = M; } }
    if (!std::isfinite(best)) return TaskFailed;
    putRowMajor(bestM, T); return TaskSuccess;
}

// 3-2-1 from six points matched by index: 0-2 the primary plane, 3-4 the line, 5 the point, the same in both sets; offsets
// are the measured points' remaining distances along their constraint directions after the alignment.
int Start321Alignement(Point3 *measured, Point3 *reference, uint64_t n, double *T, double *offset) {
    if (!measured || !reference || !T || n < 6) return TaskFailed;
    auto frame = [](const Point3 *p, M3 &R, V3 &o) {
        V3 a = toV(p[0]), nn = (toV(p[1]) - a).cross(toV(p[2]) - a), d = toV(p[4]) - toV(p[3]);
        if (!axes(nn, d, 5, nullptr, R)) return false;
        o = plpOrigin(a, nn, toV(p[3]), d, toV(p[5])); return true;
    };
    M3 Rm, Rr; V3 om, orf; if (!frame(measured, Rm, om) || !frame(reference, Rr, orf)) return TaskFailed;
    M4 M = worldToFrame(Rr, orf).inverse() * worldToFrame(Rm, om); if (!finite(M)) return TaskFailed;
    putRowMajor(M, T);
    for (int i = 0; offset && i < 6; ++i) offset[i] = (apply(M, toV(measured[i])) - toV(reference[i])).dot(Rr.row(i < 3 ? 2 : i < 5 ? 1 : 0));
    return TaskSuccess;
}

bool AlignPlaneLinePoint(Plane *plane, Line *line, Point3 *point, int32_t axisForAlignment, int32_t *inverses, double *T) {
    M3 R; V3 n = toV(plane->normal), d = toV(line->axis);
    if (!axes(n, d, axisForAlignment, inverses, R)) return false;
    M4 M = worldToFrame(R, plpOrigin(toV(plane->center), n, toV(line->center), d, toV(*point)));
    if (!finite(M)) return false;
    putRowMajor(M, T); return true;
}

bool ConstructFrameLineLinePoint(Line *line1, Line *line2, Point3 *point, int32_t axisForAlignment, int32_t *inverses, double *T) {
    M3 R; if (!axes(toV(line1->axis), toV(line2->axis), axisForAlignment, inverses, R)) return false;
    putRowMajor(frameToWorld(R, toV(*point)), T); return true;
}

// X towards point1, Y in the plane of the three points towards point2, origin at origin.
bool ConstructFrameFrom3Points(Point3 origin, Point3 point1, Point3 point2, double *T) {
    M3 R; V3 o = toV(origin); if (!axes(toV(point1) - o, toV(point2) - o, 1, nullptr, R)) return false;
    putRowMajor(frameToWorld(R, o), T); return true;
}

// Weighted least squares x_ref = s R x_meas + t over the free degrees of freedom (R = Rz Ry Rx); weights are per point and
// axis; residuals = reference - fitted measured. Its caller (FitPointClouds) passes the negated "Calculate Scale" box as
// auto_calculate_scale: s is fitted when that flag is false, else it stays at *scale (1 when none is given).
bool BestFitPointsSet(Point3 *reference, Point3 *measured, Point3 *weights, uint32_t n, int32_t keepScale, double *scale, int32_t dof,
                      double *T, Vector3 *residuals, Fitstats *fs) {
    if (!reference || !measured || n < 3) return false;
    bool autoScale = !keepScale;
    Pts A = toPts(measured, n), B = toPts(reference, n); std::vector<V3> w(n, V3::Ones());
    for (uint32_t i = 0; weights && i < n; ++i) w[i] = toV(weights[i]).cwiseMax(0.0).cwiseSqrt();
    int free = dof == 0 ? 63 : dof; double s0 = scale && *scale > 0 ? *scale : 1;
    VX x = VX::Zero(7); x[6] = s0;  // tx ty tz rx ry rz s
    if ((free & (DoF_Rx | DoF_Ry | DoF_Rz)) == (DoF_Rx | DoF_Ry | DoF_Rz)) {
        M4 U = bestRigid(A, B, autoScale); double s = U.topLeftCorner<3, 3>().determinant(); s = std::cbrt(s);
        M3 R = U.topLeftCorner<3, 3>() / s; V3 e = R.eulerAngles(2, 1, 0); x.segment<3>(3) << e[2], e[1], e[0]; if (autoScale) x[6] = s;
    }
    auto model = [&](const VX &x) {
        M4 M = M4::Identity(); M.topLeftCorner<3, 3>() = x[6] * (Eigen::AngleAxisd(x[5], V3::UnitZ()) * Eigen::AngleAxisd(x[4], V3::UnitY()) * Eigen::AngleAxisd(x[3], V3::UnitX())).toRotationMatrix();
        M.topRightCorner<3, 1>() = x.head<3>(); return M;
    };
    { M4 M = model(x); V3 dc = V3::Zero(); for (uint32_t i = 0; i < n; ++i) dc += B[i] - apply(M, A[i]); x.head<3>() += dc / n; }
    std::vector<int> use; for (int k = 0; k < 6; ++k) if (free & (1 << k)) use.push_back(k);
    if (autoScale) use.push_back(6);
    for (int k = 0; k < 3; ++k) if (!(free & (1 << k))) x[k] = 0;
    for (int k = 3; k < 6; ++k) if (!(free & (1 << k))) x[k] = 0;
    VX y(use.size()); for (size_t k = 0; k < use.size(); ++k) y[k] = x[use[k]];
    auto full = [&](const VX &y) { VX z = x; for (size_t k = 0; k < use.size(); ++k) z[use[k]] = y[k]; return z; };
    if (!use.empty()) lm(y, 3 * n, [&](const VX &y, VX &e) { M4 M = model(full(y)); for (uint32_t i = 0; i < n; ++i) e.segment<3>(3 * i) = w[i].cwiseProduct(B[i] - apply(M, A[i])); });
    M4 M = model(full(y)); if (!finite(M)) return false;
    putRowMajor(M, T); if (scale && autoScale) *scale = full(y)[6];
    Eigen::MatrixXd E(n, 3); for (uint32_t i = 0; i < n; ++i) { E.row(i) = (B[i] - apply(M, A[i])).transpose(); if (residuals) residuals[i] = vec3(E.row(i).transpose()); }
    if (fs) {
        V3 mean = E.colwise().mean().transpose(), rms = (E.colwise().squaredNorm() / n).cwiseSqrt().transpose();
        fs->StdDeviation = vec3(((E.rowwise() - mean.transpose()).colwise().squaredNorm() / n).cwiseSqrt().transpose());
        fs->RMSError = vec3(rms); fs->MaxDeviation = vec3(E.colwise().maxCoeff().transpose()); fs->MinDeviation = vec3(E.colwise().minCoeff().transpose());
    }
    return true;
}
}
