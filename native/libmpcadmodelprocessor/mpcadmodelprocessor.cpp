// MeasurePro's CAD model library (libmpcadmodelprocessor.dll, called through Wrappers/CadModelProcessor/ExchangeModelProcessor.cs),
// built on OpenCASCADE: reads a STEP or IGES file (lengths in mm; IGES faces sewn together), extracts spheres, cylinders, cones
// (also from surfaces of revolution of a line or of an arc) and planes from the face types, circles from the circular edges of holes, slots
// and rectangles from the inner loops of planar faces, and meshes the model. The features, the plane outlines, the mesh nodes
// and the assembly files stay until Release; each CAD's mesh stays under its name for GetProjectedPointCloud (nearest point on
// the mesh, signed distance, face index).
#include "../common/mpnative.hpp"

#include <BRepAdaptor_Curve.hxx>
#include <BRepAdaptor_Surface.hxx>
#include <BRepBndLib.hxx>
#include <BRepBuilderAPI_Sewing.hxx>
#include <BRepGProp.hxx>
#include <BRepGProp_Face.hxx>
#include <BRepMesh_IncrementalMesh.hxx>
#include <BRepTools.hxx>
#include <BRepTools_WireExplorer.hxx>
#include <BRep_Builder.hxx>
#include <BRep_Tool.hxx>
#include <Bnd_Box.hxx>
#include <GProp_GProps.hxx>
#include <IGESControl_Reader.hxx>
#include <IGESData_IGESModel.hxx>
#include <Interface_Static.hxx>
#include <STEPCAFControl_ExternFile.hxx>
#include <STEPCAFControl_Reader.hxx>
#include <STEPControl_Reader.hxx>
#include <Standard_Failure.hxx>
#include <TColStd_SequenceOfAsciiString.hxx>
#include <TDF_LabelSequence.hxx>
#include <TDocStd_Document.hxx>
#include <TopExp.hxx>
#include <TopExp_Explorer.hxx>
#include <TopTools_IndexedDataMapOfShapeListOfShape.hxx>
#include <TopTools_IndexedMapOfShape.hxx>
#include <TopoDS.hxx>
#include <TopoDS_Compound.hxx>
#include <XCAFDoc_DocumentTool.hxx>
#include <XCAFDoc_ShapeTool.hxx>

#include <map>
#include <memory>
#include <mutex>
#include <string>

// Layouts of MeasurePro.Wrappers (Structs.cs); Point3, Vector3 and Plane come from mpnative.hpp.
extern "C" {
struct Sphere { Point3 center; double diameter; };
struct Circle { Point3 center; Vector3 normal; double diameter; };
struct Cylinder2Centers { Point3 center1, center2; Vector3 normal; double diameter; };
struct Cone2Centers { Point3 center1, center2; Vector3 normal; double diameter1, diameter2; };
struct Rectangle { Point3 vertices[4]; Point3 center; Vector3 axis, normal; double length_, width_; };
struct Slot { Point3 center1, center2; Vector3 normal; double length, width; Vector3 axis; };
struct CADTessalationPoint { double x, y, z; };
struct AssembleFilePath { char path[255]; int32_t size; };
struct ProjectedPoint { double X, Y, Z, Distance; int32_t FaceInd; };
}
static_assert(sizeof(Rectangle) == 864 && sizeof(Slot) == 384 && sizeof(AssembleFilePath) == 260 && sizeof(ProjectedPoint) == 40, "C# layout");

// API.Globals.LengthUnitType and millimetres per unit.
enum LengthUnit { MM, Inch, Centimeter, Pica, Foot, Yard, Meter, Kilometer, Mile };
static const double mmPerUnit[] = {1, 25.4, 10, 25.4 / 6, 304.8, 914.4, 1000, 1e6, 1609344};

static V3 v3(const gp_XYZ &p) { return {p.X(), p.Y(), p.Z()}; }
static const double TOL = 1e-6;

// ---- triangle mesh with a bounding-volume tree for nearest-point queries ----
struct Mesh {
    Pts P; std::vector<Eigen::Vector3i> T; std::vector<int> face;
    struct Node { Eigen::AlignedBox3d box; int a, b; bool leaf; };
    std::vector<Node> nodes; std::vector<int> order;

    int build(int lo, int hi) {
        Node n{{}, lo, hi, hi - lo <= 8}; Eigen::AlignedBox3d cb;
        for (int i = lo; i < hi; ++i) for (int k = 0; k < 3; ++k) { n.box.extend(P[T[order[i]][k]]); }
        for (int i = lo; i < hi; ++i) cb.extend(centre(order[i]));
        int id = nodes.size(); nodes.push_back(n);
        if (n.leaf) return id;
        int axis; cb.sizes().maxCoeff(&axis); int mid = (lo + hi) / 2;
        std::nth_element(order.begin() + lo, order.begin() + mid, order.begin() + hi, [&](int x, int y) { return centre(x)[axis] < centre(y)[axis]; });
        int l = build(lo, mid), r = build(mid, hi);
        nodes[id].a = l; nodes[id].b = r; return id;
    }
    V3 centre(int t) const { return (P[T[t][0]] + P[T[t][1]] + P[T[t][2]]) / 3; }
    void index() { order.resize(T.size()); std::iota(order.begin(), order.end(), 0); nodes.clear(); if (!T.empty()) build(0, T.size()); }

    // Closest point to p on triangle (a, b, c) (Ericson, Real-Time Collision Detection 5.1.5).
    static V3 closest(const V3 &p, const V3 &a, const V3 &b, const V3 &c) {
        V3 ab = b - a, ac = c - a, ap = p - a; double d1 = ab.dot(ap), d2 = ac.dot(ap);
        if (d1 <= 0 && d2 <= 0) return a;
        V3 bp = p - b; double d3 = ab.dot(bp), d4 = ac.dot(bp);
        if (d3 >= 0 && d4 <= d3) return b;
        double vc = d1 * d4 - d3 * d2;
        if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + d1 / (d1 - d3) * ab;
        V3 cp = p - c; double d5 = ab.dot(cp), d6 = ac.dot(cp);
        if (d6 >= 0 && d5 <= d6) return c;
        double vb = d5 * d2 - d1 * d6;
        if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + d2 / (d2 - d6) * ac;
        double va = d3 * d6 - d5 * d4;
        if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (d4 - d3) / ((d4 - d3) + (d5 - d6)) * (c - b);
        double s = 1 / (va + vb + vc); return a + ab * (vb * s) + ac * (vc * s);
    }
    void nearest(int n, const V3 &p, double &best, int &bt, V3 &bq) const {
        const Node &nd = nodes[n];
        if (nd.box.squaredExteriorDistance(p) >= best) return;
        if (!nd.leaf) {
            bool leftFirst = nodes[nd.a].box.squaredExteriorDistance(p) <= nodes[nd.b].box.squaredExteriorDistance(p);
            nearest(leftFirst ? nd.a : nd.b, p, best, bt, bq); nearest(leftFirst ? nd.b : nd.a, p, best, bt, bq); return;
        }
        for (int i = nd.a; i < nd.b; ++i) {
            const auto &t = T[order[i]]; V3 q = closest(p, P[t[0]], P[t[1]], P[t[2]]); double d = (q - p).squaredNorm();
            if (d < best) { best = d; bt = order[i]; bq = q; }
        }
    }
};

// ---- what StartProcess extracted, until Release ----
static struct {
    bool loaded = false;
    std::vector<Sphere> spheres; std::vector<Circle> circles; std::vector<Cylinder2Centers> cylinders; std::vector<Cone2Centers> cones;
    std::vector<Rectangle> rectangles; std::vector<Slot> slots; std::vector<Plane> planes; std::vector<std::vector<Point3>> planeVertices;
    std::vector<CADTessalationPoint> tessellation; std::vector<std::string> files;
} cur;
static std::map<std::string, std::shared_ptr<const Mesh>> meshes;   // by the CAD name given to StartProcess
static std::mutex meshLock;

// ---- reading ----
static int unitOfName(std::string n) {
    for (auto &c : n) c = std::tolower(c);
    if (n.find("inch") != std::string::npos) return Inch;
    if (n.find("foot") != std::string::npos || n.find("feet") != std::string::npos) return Foot;
    if (n.find("mile") != std::string::npos) return Mile;
    if (n.find("yard") != std::string::npos) return Yard;
    if (n.find("pica") != std::string::npos) return Pica;
    if (n.find("kilo") != std::string::npos) return Kilometer;
    if (n.find("centi") != std::string::npos) return Centimeter;
    if (n.find("milli") != std::string::npos) return MM;
    if (n == "metre" || n == "meter") return Meter;
    return -1;
}

static std::string dirOf(const std::string &p) { size_t s = p.find_last_of("/\\"); return s == std::string::npos ? "" : p.substr(0, s + 1); }

// Reads the file into shape (mm); files gets the file and every external file of a STEP assembly, unit the file's length unit (-1: other).
static bool readCad(const std::string &path, TopoDS_Shape &shape, std::vector<std::string> &files, int &unit) {
    std::string ext = path.substr(path.find_last_of('.') + 1);
    for (auto &c : ext) c = std::tolower(c);
    files = {path}; unit = -1;
    if (ext == "stp" || ext == "step" || ext == "p21") {
        STEPCAFControl_Reader reader;
        reader.SetColorMode(false); reader.SetNameMode(false); reader.SetLayerMode(false); reader.SetPropsMode(false);
        reader.SetGDTMode(false); reader.SetMatMode(false); reader.SetViewMode(false);
        if (reader.ReadFile(path.c_str()) != IFSelect_RetDone) return false;
        TColStd_SequenceOfAsciiString lengths, angles, solids;
        reader.ChangeReader().FileUnits(lengths, angles, solids);
        if (lengths.Length() > 0) unit = unitOfName(lengths.First().ToCString());
        Handle(TDocStd_Document) doc = new TDocStd_Document("MDTV-XCAF");
        if (!reader.Transfer(doc)) return false;
        for (NCollection_DataMap<TCollection_AsciiString, Handle(STEPCAFControl_ExternFile)>::Iterator it(reader.ExternFiles()); it.More(); it.Next()) {
            std::string name = it.Value()->GetName().IsNull() ? it.Key().ToCString() : it.Value()->GetName()->ToCString();
            files.push_back(name.empty() || name[0] == '/' || name.find(':') != std::string::npos ? name : dirOf(path) + name);
        }
        TDF_LabelSequence roots; XCAFDoc_DocumentTool::ShapeTool(doc->Main())->GetFreeShapes(roots);
        TopoDS_Compound all; BRep_Builder b; b.MakeCompound(all);
        for (int i = 1; i <= roots.Length(); ++i) b.Add(all, XCAFDoc_ShapeTool::GetShape(roots.Value(i)));
        shape = all;
    } else if (ext == "igs" || ext == "iges") {
        IGESControl_Reader reader;
        Interface_Static::SetIVal("read.surfacecurve.mode", 3);   // edges from the file's 3-D curves where it has them: circles stay circles
        if (reader.ReadFile(path.c_str()) != IFSelect_RetDone) return false;
        static const int igesUnit[] = {-1, Inch, MM, -1, Foot, Mile, Meter, Kilometer, -1, -1, Centimeter, -1};
        int flag = reader.IGESModel()->GlobalSection().UnitFlag();   // 3: a unit named otherwise, left as it is
        unit = flag > 0 && flag < 12 ? igesUnit[flag] : -1;
        reader.TransferRoots();
        BRepBuilderAPI_Sewing sewing; sewing.Add(reader.OneShape()); sewing.Perform();   // faces of the trimmed-surface form share their edges
        shape = sewing.SewedShape();
    } else
        return false;
    TopExp_Explorer faces(shape, TopAbs_FACE);
    return faces.More();
}

// ---- features ----
// Outward normal of face f at (u, v).
static V3 normalAt(const TopoDS_Face &f, double u, double v) {
    BRepGProp_Face gf(f); gp_Pnt p; gp_Vec n; gf.Normal(u, v, p, n);
    return n.Magnitude() > 0 ? v3(n.XYZ()).normalized() : V3::Zero();
}

// A surface of revolution about o + t d with radius r0 + slope t over t1..t2 (cylinders: slope 0); pieces of one surface merge.
struct Rev { V3 o, d; double r0, slope, t1, t2; };
static void addRev(std::vector<Rev> &all, Rev r) {
    for (auto &a : all) {
        V3 w = r.o - a.o; double s = a.d.dot(r.d) < 0 ? -1 : 1, t0 = w.dot(a.d);
        if (a.d.cross(r.d).norm() > TOL || (w - t0 * a.d).norm() > TOL * std::max(1.0, w.norm())) continue;
        if (std::abs(r.slope * s - a.slope) > TOL || std::abs(r.r0 - (a.r0 + a.slope * t0)) > TOL * std::max(1.0, r.r0)) continue;
        double lo = std::min(t0 + s * r.t1, t0 + s * r.t2), hi = std::max(t0 + s * r.t1, t0 + s * r.t2);
        if (lo > a.t2 + TOL || hi < a.t1 - TOL) continue;
        a.t1 = std::min(a.t1, lo); a.t2 = std::max(a.t2, hi); return;
    }
    all.push_back(r);
}

// A sphere about c with radius r, once.
static void addSphere(const V3 &c, double r) {
    for (auto &o : cur.spheres) if ((toV(o.center) - c).norm() < TOL * std::max(1.0, r) && std::abs(o.diameter - 2 * r) < TOL) return;
    cur.spheres.push_back({pt3(c), 2 * r});
}

// The other face on edge e is concave there (its normal points towards the axis through c): e bounds a hole.
static bool holeEdge(const TopoDS_Edge &e, const TopoDS_Face &face, const V3 &c, const TopTools_IndexedDataMapOfShapeListOfShape &edgeFaces) {
    if (!edgeFaces.Contains(e)) return false;
    for (TopTools_ListIteratorOfListOfShape it(edgeFaces.FindFromKey(e)); it.More(); it.Next()) {
        TopoDS_Face g = TopoDS::Face(it.Value());
        if (g.IsSame(face)) continue;
        double f, l; Handle(Geom2d_Curve) pc = BRep_Tool::CurveOnSurface(e, g, f, l);
        if (pc.IsNull()) return false;
        gp_Pnt2d uv = pc->Value((f + l) / 2);
        BRepAdaptor_Curve curve(e); V3 p = v3(curve.Value((curve.FirstParameter() + curve.LastParameter()) / 2).XYZ());
        return normalAt(g, uv.X(), uv.Y()).dot(p - c) < 0;
    }
    return false;
}

// The inner loops of a planar face with outward normal n: circles of holes, slots (line, arc, line, arc) and rectangles (four lines).
static void innerLoops(const TopoDS_Face &face, const V3 &n, const TopTools_IndexedDataMapOfShapeListOfShape &edgeFaces) {
    TopoDS_Wire outer = BRepTools::OuterWire(face);
    for (TopExp_Explorer w(face, TopAbs_WIRE); w.More(); w.Next()) {
        if (w.Current().IsSame(outer)) continue;
        std::vector<BRepAdaptor_Curve> ed; std::vector<TopoDS_Edge> edges; std::vector<V3> corner;
        for (BRepTools_WireExplorer e(TopoDS::Wire(w.Current()), face); e.More(); e.Next()) {
            ed.emplace_back(e.Current()); edges.push_back(e.Current()); corner.push_back(v3(BRep_Tool::Pnt(e.CurrentVertex()).XYZ()));
        }
        int k = ed.size(), arcs = 0, lines = 0;
        for (auto &c : ed) { arcs += c.GetType() == GeomAbs_Circle; lines += c.GetType() == GeomAbs_Line; }
        if (arcs == k) {   // one circle, perhaps in pieces
            gp_Circ c0 = ed[0].Circle(); V3 c = v3(c0.Location().XYZ()); bool same = true;
            for (auto &e : ed) same = same && (v3(e.Circle().Location().XYZ()) - c).norm() < TOL * std::max(1.0, c0.Radius()) && std::abs(e.Circle().Radius() - c0.Radius()) < TOL * std::max(1.0, c0.Radius());
            if (same && holeEdge(edges[0], face, c, edgeFaces)) cur.circles.push_back({pt3(c), vec3(n), 2 * c0.Radius()});
        } else if (k == 4 && arcs == 2 && lines == 2 && ed[0].GetType() != ed[1].GetType()) {
            int a = ed[0].GetType() == GeomAbs_Circle ? 0 : 1;
            gp_Circ c1 = ed[a].Circle(), c2 = ed[a + 2].Circle();
            if (std::abs(c1.Radius() - c2.Radius()) > TOL * std::max(1.0, c1.Radius())) continue;
            V3 p1 = v3(c1.Location().XYZ()), p2 = v3(c2.Location().XYZ()); double len = (p2 - p1).norm();
            if (len <= TOL) continue;
            cur.slots.push_back({pt3(p1), pt3(p2), vec3(n), len, 2 * c1.Radius(), vec3((p2 - p1) / len)});
        } else if (k == 4 && lines == 4) {
            bool square = true;
            for (int i = 0; i < 4; ++i) square = square && std::abs((corner[(i + 1) % 4] - corner[i]).normalized().dot((corner[(i + 2) % 4] - corner[(i + 1) % 4]).normalized())) < 1e-6;
            if (!square) continue;
            int s = (corner[1] - corner[0]).norm() >= (corner[2] - corner[1]).norm() ? 0 : 1;   // first side the longer one
            Rectangle r{}; V3 m = V3::Zero();
            for (int i = 0; i < 4; ++i) { r.vertices[i] = pt3(corner[(i + s) % 4]); m += corner[i] / 4; }
            V3 side = toV(r.vertices[1]) - toV(r.vertices[0]);
            r.center = pt3(m); r.axis = vec3(side.normalized()); r.normal = vec3(n);
            r.length_ = side.norm(); r.width_ = (toV(r.vertices[2]) - toV(r.vertices[1])).norm();
            cur.rectangles.push_back(r);
        }
    }
}

static void extract(const TopoDS_Shape &shape, const TopTools_IndexedMapOfShape &faces) {
    TopTools_IndexedDataMapOfShapeListOfShape edgeFaces; TopExp::MapShapesAndAncestors(shape, TopAbs_EDGE, TopAbs_FACE, edgeFaces);
    std::vector<Rev> cyl, cone;
    for (int i = 1; i <= faces.Extent(); ++i) {
        TopoDS_Face f = TopoDS::Face(faces(i)); BRepAdaptor_Surface s(f);
        double u1, u2, v1, v2; BRepTools::UVBounds(f, u1, u2, v1, v2);
        switch (s.GetType()) {
        case GeomAbs_Plane: {
            V3 n = normalAt(f, (u1 + u2) / 2, (v1 + v2) / 2);
            GProp_GProps g; BRepGProp::SurfaceProperties(f, g);
            Bnd_Box box; BRepBndLib::AddOptimal(f, box, false, false); double x0, y0, z0, x1, y1, z1; box.Get(x0, y0, z0, x1, y1, z1);
            std::vector<Point3> outline;
            for (BRepTools_WireExplorer e(BRepTools::OuterWire(f), f); e.More(); e.Next()) outline.push_back(pt3(v3(BRep_Tool::Pnt(e.CurrentVertex()).XYZ())));
            Plane p{}; p.center = pt3(v3(g.CentreOfMass().XYZ())); p.normal = vec3(n); p.verticeSize = outline.size();
            p.xMax = x1; p.xMin = x0; p.yMax = y1; p.yMin = y0; p.zMax = z1; p.zMin = z0;
            cur.planes.push_back(p); cur.planeVertices.push_back(outline);
            innerLoops(f, n, edgeFaces);
            break;
        }
        case GeomAbs_Cylinder: {   // v runs along the axis
            gp_Cylinder c = s.Cylinder();
            addRev(cyl, {v3(c.Location().XYZ()), v3(c.Axis().Direction().XYZ()), c.Radius(), 0, v1, v2});
            break;
        }
        case GeomAbs_Cone: {       // v runs along a generatrix: axial v cos(a), radius R + v sin(a)
            gp_Cone c = s.Cone(); double a = c.SemiAngle();
            addRev(cone, {v3(c.Location().XYZ()), v3(c.Axis().Direction().XYZ()), c.RefRadius(), std::tan(a), v1 * std::cos(a), v2 * std::cos(a)});
            break;
        }
        case GeomAbs_SurfaceOfRevolution: {   // a line about the axis (v runs along it): parallel to it a cylinder, else a cone;
            Handle(Adaptor3d_Curve) g = s.BasisCurve();   // an arc centred on the axis: a sphere
            V3 o = v3(s.AxeOfRevolution().Location().XYZ()), d = v3(s.AxeOfRevolution().Direction().XYZ());
            if (g->GetType() == GeomAbs_Circle) {
                gp_Circ a = g->Circle(); V3 c = v3(a.Location().XYZ()), w = c - o;
                if ((w - w.dot(d) * d).norm() <= TOL * std::max(1.0, a.Radius())) addSphere(c, a.Radius());
            }
            if (g->GetType() != GeomAbs_Line) break;
            V3 q1 = v3(g->Value(v1).XYZ()) - o, q2 = v3(g->Value(v2).XYZ()) - o;
            double t1 = q1.dot(d), t2 = q2.dot(d), r1 = (q1 - t1 * d).norm(), r2 = (q2 - t2 * d).norm(), slope = (r2 - r1) / (t2 - t1);
            if (v3(g->Line().Direction().XYZ()).cross(d).norm() <= TOL) addRev(cyl, {o, d, r1, 0, std::min(t1, t2), std::max(t1, t2)});
            else if (std::abs(t2 - t1) > TOL) addRev(cone, {o, d, r1 - slope * t1, slope, std::min(t1, t2), std::max(t1, t2)});
            break;
        }
        case GeomAbs_Sphere: {
            gp_Sphere sp = s.Sphere(); addSphere(v3(sp.Location().XYZ()), sp.Radius());
            break;
        }
        default: break;
        }
    }
    for (auto &r : cyl) cur.cylinders.push_back({pt3(r.o + r.t1 * r.d), pt3(r.o + r.t2 * r.d), vec3(r.d), 2 * r.r0});
    for (auto &r : cone) cur.cones.push_back({pt3(r.o + r.t1 * r.d), pt3(r.o + r.t2 * r.d), vec3(r.d), 2 * (r.r0 + r.slope * r.t1), 2 * (r.r0 + r.slope * r.t2)});
}

// Meshes the shape: accurate halves the chord error to 0.01 mm (else 0.05 mm), high details lowers the angle to 0.1 rad (else 0.5).
static std::shared_ptr<Mesh> tessellate(const TopoDS_Shape &shape, const TopTools_IndexedMapOfShape &faces, bool accurate, bool highDetails) {
    Bnd_Box box; BRepBndLib::Add(shape, box); double diag = box.IsVoid() ? 0 : std::sqrt(box.SquareExtent());
    BRepMesh_IncrementalMesh(shape, std::max(accurate ? 0.01 : 0.05, diag * 1e-5), false, highDetails ? 0.1 : 0.5, true);
    auto m = std::make_shared<Mesh>();
    for (int i = 1; i <= faces.Extent(); ++i) {
        TopoDS_Face f = TopoDS::Face(faces(i)); TopLoc_Location loc;
        const Handle(Poly_Triangulation) &tri = BRep_Tool::Triangulation(f, loc);
        if (tri.IsNull()) continue;
        int base = m->P.size(); bool flip = f.Orientation() == TopAbs_REVERSED;
        for (int k = 1; k <= tri->NbNodes(); ++k) m->P.push_back(v3(tri->Node(k).Transformed(loc.Transformation()).XYZ()));
        for (int k = 1; k <= tri->NbTriangles(); ++k) {
            int a, b, c; tri->Triangle(k).Get(a, b, c); if (flip) std::swap(b, c);
            m->T.emplace_back(base + a - 1, base + b - 1, base + c - 1); m->face.push_back(i - 1);
        }
    }
    m->index();
    return m;
}

extern "C" {

bool Release() {
    cur = {};
    return true;
}

// features_sizes: spheres, circles, cylinders, cones, rectangles, slots, (unused), planes. sPath and dump_data are not used.
bool StartProcess(const char *sPath, const char *cad_path, const char *cad_file_name, int32_t *features_sizes, int32_t *assembleFileSize,
                  int32_t *lengthUnitType, double *cadScale, int32_t get_tessalation_data, int32_t dump_data, int32_t accurate_tessalation,
                  int32_t tessalation_high_details) {
    Release();
    try {
        TopoDS_Shape shape; int unit;
        if (!cad_path || !readCad(cad_path, shape, cur.files, unit)) { cur.files.clear(); return false; }
        TopTools_IndexedMapOfShape faces; TopExp::MapShapes(shape, TopAbs_FACE, faces);
        extract(shape, faces);
        auto mesh = tessellate(shape, faces, accurate_tessalation, tessalation_high_details);
        if (get_tessalation_data)
            for (auto &p : mesh->P) cur.tessellation.push_back({p.x(), p.y(), p.z()});
        { std::lock_guard<std::mutex> g(meshLock); meshes[cad_file_name ? cad_file_name : ""] = mesh; }
        if (features_sizes) {
            int n[8] = {(int)cur.spheres.size(), (int)cur.circles.size(), (int)cur.cylinders.size(), (int)cur.cones.size(),
                        (int)cur.rectangles.size(), (int)cur.slots.size(), 0, (int)cur.planes.size()};
            std::copy(n, n + 8, features_sizes);
        }
        if (assembleFileSize) *assembleFileSize = cur.files.size();
        if (unit >= 0) {
            if (lengthUnitType) *lengthUnitType = unit;
            if (cadScale) *cadScale = mmPerUnit[unit];
        }
        cur.loaded = true;
        return true;
    } catch (const Standard_Failure &) {
    } catch (const std::exception &) {
    }
    Release();
    return false;
}

bool GetAllExtractedFeatures(Sphere *spheres, Circle *circles, Cylinder2Centers *cylinders, Cone2Centers *cones, Rectangle *rectangles,
                             Slot *slots, Plane *planes) {
    auto put = [](auto &v, auto *out) { if (out) std::copy(v.begin(), v.end(), out); };
    put(cur.spheres, spheres); put(cur.circles, circles); put(cur.cylinders, cylinders); put(cur.cones, cones);
    put(cur.rectangles, rectangles); put(cur.slots, slots); put(cur.planes, planes);
    return cur.loaded;
}

bool GetAllVerticeSizes(int32_t *sizes) {
    for (size_t i = 0; sizes && i < cur.planeVertices.size(); ++i) sizes[i] = cur.planeVertices[i].size();
    return cur.loaded;
}

// The outline corners of plane `index`, in order round its outer loop.
bool GetAllVertices(int32_t index, Point3 *points) {
    if (index < 0 || index >= (int)cur.planeVertices.size() || !points) return false;
    std::copy(cur.planeVertices[index].begin(), cur.planeVertices[index].end(), points);
    return true;
}

int32_t GetNumberOfTessalationPoints() { return cur.tessellation.size(); }

int32_t GetTessalationPoints(CADTessalationPoint *points) {
    if (points) std::copy(cur.tessellation.begin(), cur.tessellation.end(), points);
    return points ? cur.tessellation.size() : 0;
}

int32_t GetAssemblePathsLoaded(AssembleFilePath *paths) {
    for (size_t i = 0; paths && i < cur.files.size(); ++i) {
        snprintf(paths[i].path, sizeof paths[i].path, "%s", cur.files[i].c_str());
        paths[i].size = strlen(paths[i].path);
    }
    return paths ? cur.files.size() : 0;
}

// For each point: the nearest point on the named CAD's mesh, its distance signed by the side of the face normal, the face index.
// A CAD never loaded hands the points back unmoved with face -1 and returns 0.
int32_t GetProjectedPointCloud(const char *cad_name, const CADTessalationPoint *points, int32_t size, ProjectedPoint *projected) {
    std::shared_ptr<const Mesh> m;
    { std::lock_guard<std::mutex> g(meshLock); auto it = meshes.find(cad_name ? cad_name : ""); if (it != meshes.end()) m = it->second; }
    if (!points || !projected) return 0;
    bool ok = m && !m->nodes.empty();
#pragma omp parallel for
    for (int i = 0; i < size; ++i) {
        V3 p(points[i].x, points[i].y, points[i].z), q = p; double best = INF; int t = -1;
        if (ok) m->nearest(0, p, best, t, q);
        double dist = 0;
        if (t >= 0) {
            const auto &tr = m->T[t]; V3 n = (m->P[tr[1]] - m->P[tr[0]]).cross(m->P[tr[2]] - m->P[tr[0]]);
            dist = std::sqrt(best) * ((p - q).dot(n) < 0 ? -1 : 1);
        }
        projected[i] = {q.x(), q.y(), q.z(), dist, t >= 0 ? m->face[t] : -1};
    }
    return ok ? size : 0;
}
}
