// libmputilities: Poisson surface reconstruction of a point cloud (PointCloudProcessing.cs, CreateTriangleMesh) on CGAL's
// poisson_surface_reconstruction_delaunay (Debian libcgal-dev). The closed surface goes to the ASCII STL file
// "<point cloud name>.stl" in the working directory, a format the program's CAD import reads. Kept apart from
// mputilities.cpp so that CGAL, which compiles slowly, is in this translation unit only.
#define CGAL_EIGEN3_ENABLED
#include "../common/mpnative.hpp"
#include <CGAL/Exact_predicates_inexact_constructions_kernel.h>
#include <CGAL/Surface_mesh.h>
#include <CGAL/mst_orient_normals.h>
#include <boost/property_map/function_property_map.hpp>
#include <CGAL/poisson_surface_reconstruction.h>
#include <cstdio>
#include <string>

using K = CGAL::Exact_predicates_inexact_constructions_kernel;
using PointNormal = std::pair<K::Point_3, K::Vector_3>;

// Rows of 6 (xyz, normal); rows without a normal take no part. The normals are first turned one way over the whole cloud
// (CGAL's minimum-spanning-tree propagation over 12 neighbours) from the highest point, whose normal stays as given, so
// normals already consistent stay as they are. The mesh resolution follows the points' mean spacing (six nearest neighbours).
extern "C" void CreateTriangleMeshPoisson(const double *points, int count, const char *name) {
    if (!points || !name || count < 1) return;
    Pts P; std::vector<PointNormal> pn;
    for (int i = 0; i < count; ++i) {
        const double *r = points + 6 * i; V3 n(r[3], r[4], r[5]); if (n.norm() == 0) continue;
        n.normalize(); P.emplace_back(r[0], r[1], r[2]); pn.emplace_back(K::Point_3(r[0], r[1], r[2]), K::Vector_3(n.x(), n.y(), n.z()));
    }
    if (P.size() < 7) return;
    K::Point_3 top = std::max_element(pn.begin(), pn.end(), [](const PointNormal &a, const PointNormal &b) { return a.first.z() < b.first.z(); })->first;
    CGAL::mst_orient_normals(pn, 12, CGAL::parameters::point_map(CGAL::First_of_pair_property_map<PointNormal>()).normal_map(CGAL::Second_of_pair_property_map<PointNormal>())
        .point_is_constrained_map(boost::make_function_property_map<PointNormal>([&](const PointNormal &q) { return q.first == top; })));
    KdTree kd(P); double spacing = 0;
    for (auto &p : P) { auto nb = kd.knn(p, 7); for (size_t j = 1; j < nb.size(); ++j) spacing += std::sqrt(nb[j].first) / 6; }
    spacing /= P.size();
    CGAL::Surface_mesh<K::Point_3> mesh;
    if (!(spacing > 0) || !CGAL::poisson_surface_reconstruction_delaunay(pn.begin(), pn.end(), CGAL::First_of_pair_property_map<PointNormal>(),
                                                                       CGAL::Second_of_pair_property_map<PointNormal>(), mesh, spacing)) return;
    FILE *f = std::fopen((std::string(name) + ".stl").c_str(), "w"); if (!f) return;
    std::fprintf(f, "solid %s\n", name);
    for (auto face : mesh.faces()) {
        V3 c[3]; int k = 0;
        for (auto v : mesh.vertices_around_face(mesh.halfedge(face))) if (k < 3) { auto &q = mesh.point(v); c[k++] = V3(q.x(), q.y(), q.z()); }
        V3 n = (c[1] - c[0]).cross(c[2] - c[0]); if (n.norm() > 0) n.normalize();
        std::fprintf(f, "facet normal %g %g %g\nouter loop\n", n.x(), n.y(), n.z());
        for (auto &q : c) std::fprintf(f, "vertex %.9g %.9g %.9g\n", q.x(), q.y(), q.z());
        std::fprintf(f, "endloop\nendfacet\n");
    }
    std::fprintf(f, "endsolid %s\n", name); std::fclose(f);
}
