/*
 * Checks the native geometry libraries against synthetic shapes whose answers are known in
 * advance. Shapes builds noisy point sets for planes, spheres, cylinders, cones, circles, lines,
 * slots and rectangles. Native turns a wrapper's private extern declaration into a compiled call,
 * so a test can pass raw structs and read ref and out results back from its argument array. The
 * test classes then drive the feature-fitting wrapper, GDTModel, the point-list fitting interface,
 * point-cloud processing and frames, and marker stitching, asserting on the numbers each shape
 * implies. Every Shapes generator draws from one static Random, so the exact points depend on the
 * order of draws in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.FeatureFitting;
using MeasurePro.Wrappers.PointCloudProcessor;
using Xunit;
using Point3D = API.Globals.Point3D;
using Vector3D = API.Globals.Vector3D;
using PointInPointCloud = API.Globals.PointInPointCloud;

// The native libraries (native/*) through 008's wrappers, on shapes made here with a little noise.
// Under Mono the feature classes (Plane3d, Sphere, ... : APIFeatureBase/IReportable, WPF Grid) and ResidualStatistics,
// PointFeature, AlignmentFrame can't load, so every wrapper method taking them can't run: there the test calls the
// wrapper's own DllImport declaration (private, so by reflection: Native.Call) with the structs the method would build.
namespace MeasurePro.Tests
{
    /// <summary>
    /// Point sets with known geometry, each point carrying its index as id; callers pick the size
    /// and, for spheres and circles, the centre and radius.
    /// </summary>
    static class Shapes
    {
        /// <summary>
        /// The fixed seed 7 makes runs repeatable only while the sequence of draws across all
        /// generators stays the same.
        /// </summary>
        static readonly Random Rnd = new Random(7);
        /// <summary>
        /// Box–Muller: a normal deviate with standard deviation s. Using 1 - NextDouble keeps the
        /// log argument in (0, 1], so a draw of 0 gives log(1) = 0 and zero noise instead of an
        /// infinite value.
        /// </summary>
        public static double Noise(double s) => s * Math.Sqrt(-2 * Math.Log(1 - Rnd.NextDouble())) * Math.Cos(2 * Math.PI * Rnd.NextDouble());
        /// <summary>
        /// Uniform value in [a, b), because NextDouble lies in [0, 1).
        /// </summary>
        static double U(double a, double b) => a + (b - a) * Rnd.NextDouble();
        /// <summary>
        /// The index i becomes the point's ulong id and the name is always "cloud". Only Circle
        /// uses i for its angle; the other generators ignore it and draw at random.
        /// </summary>
        static Point3[] Make(int n, Func<int, (double, double, double)> f) => Enumerable.Range(0, n).Select(i => { var (x, y, z) = f(i); return new Point3((ulong)i, "cloud", x, y, z); }).ToArray();
        // z = 0.1x - 0.2y + 5
        public static Point3[] Plane(int n) => Make(n, i => { double x = U(0, 100), y = U(0, 50); return (x, y, 0.1 * x - 0.2 * y + 5 + Noise(0.01)); });
        /// <summary>
        /// The polar angle t covers only [0, π/2), so only the upper cap (z ≥ cz) is sampled. The
        /// noise is radial, applied to q.
        /// </summary>
        public static Point3[] Sphere(double cx, double cy, double cz, double r, int n) => Make(n, i => { double t = U(0, Math.PI / 2), p = U(0, 2 * Math.PI), q = r + Noise(0.002);
            return (cx + q * Math.Sin(t) * Math.Cos(p), cy + q * Math.Sin(t) * Math.Sin(p), cz + q * Math.Cos(t)); });
        // r = 8 about the z axis through (5,5), z 0..40
        public static Point3[] Cylinder(int n) => Make(n, i => { double a = U(0, 2 * Math.PI), q = 8 + Noise(0.003); return (5 + q * Math.Cos(a), 5 + q * Math.Sin(a), U(0, 40)); });
        // apex (0,0,50), axis -z, 60 degree opening, 10..40 below the apex
        public static Point3[] Cone(int n) => Make(n, i => { double t = U(10, 40), a = U(0, 2 * Math.PI), r = t * Math.Tan(Math.PI / 6) + Noise(0.003); return (r * Math.Cos(a), r * Math.Sin(a), 50 - t); });
        /// <summary>
        /// Angles are evenly spaced, i·2π/n (a 6° step for n = 60), and not random. Only the radius
        /// is noisy, and z is exactly cz, so the points lie in one plane.
        /// </summary>
        public static Point3[] Circle(double cx, double cy, double cz, double r, int n) => Make(n, i => { double a = i * 2 * Math.PI / n, q = r + Noise(0.005); return (cx + q * Math.Cos(a), cy + q * Math.Sin(a), cz); });
        /// <summary>
        /// The direction (2/3, 1/3, -2/3) has unit length (4/9 + 1/9 + 4/9 = 1), and the line
        /// passes through (1, 2, 3) at t = 0. Since t spans [-10, 10), the cloud is about 20 long,
        /// and only x gets noise. These are the values LineFitFindsDirectionAndLength checks.
        /// </summary>
        public static Point3[] Line(int n) => Make(n, i => { double t = U(-10, 10); return (1 + 2 * t / 3 + Noise(0.002), 2 + t / 3, 3 - 2 * t / 3); });
        // slot: centres (-10,0,2) and (10,0,2), radius 4; rectangle 30 x 12 about (0,0,2); both in the plane z = 2
        public static Point3[] Slot(int n) => Make(n, i => { double s = U(0, 2 * (20 + Math.PI * 4)), q = Noise(0.002);
            // s runs along the perimeter 2·(20 + 4π) ≈ 65.13. The first 20 is the top straight at
            // y = 4 from x = -10 to 10, and the next 20 is the bottom straight at y = -4 going
            // back. Noise is applied across each straight.
            if (s < 20) return (-10 + s, 4 + q, 2); if (s < 40) return (10 - (s - 20), -4 + q, 2);
            // a = (s - 40)/4 turns arc length into an angle on radius 4. For a < π the point is on
            // the right end about (10, 0), from (10, 4) round to (10, -4); otherwise it is on the
            // left end about (-10, 0), from (-10, -4) back to (-10, 4).
            double a = (s - 40) / 4; return a < Math.PI ? (10 + (4 + q) * Math.Sin(a), (4 + q) * Math.Cos(a), 2) : (-10 - (4 + q) * Math.Sin(a - Math.PI), -(4 + q) * Math.Cos(a - Math.PI), 2); });
        /// <summary>
        /// s runs along the perimeter 2·(30 + 12) = 84, with noise q applied across each edge.
        /// </summary>
        public static Point3[] Rectangle(int n) => Make(n, i => { double s = U(0, 84), q = Noise(0.002);
            // The edges are taken in turn: top y = 6, right x = 15 going down, bottom y = -6, left
            // x = -15 going up. For example, s = 35 lands on the right edge at (15 + q, 1, 2).
            return s < 30 ? (-15 + s, 6 + q, 2) : s < 42 ? (15 + q, 6 - (s - 30), 2) : s < 72 ? (15 - (s - 42), -6 + q, 2) : (-15 + q, -6 + (s - 72), 2); });
        /// <summary>
        /// Interleaves coordinates into x0,y0,z0,x1,…, so n points become 3n doubles;
        /// MpFeatureFittingInterface takes this array together with the point count n.
        /// </summary>
        public static double[] Flat(Point3[] p) => p.SelectMany(q => new[] { q.x, q.y, q.z }).ToArray();
        /// <summary>
        /// Reads T row-major as the top three rows of a 4×4 matrix: T[0..2], T[4..6] and T[8..10]
        /// are the linear part, and T[3], T[7], T[11] the translation. With T equal to the identity
        /// plus T[3] = 5, the point (1, 2, 3) maps to (6, 2, 3).
        /// </summary>
        public static double[] Apply(double[] T, double x, double y, double z) => new[] { T[0] * x + T[1] * y + T[2] * z + T[3], T[4] * x + T[5] * y + T[6] * z + T[7], T[8] * x + T[9] * y + T[10] * z + T[11] };
    }

    /// <summary>
    /// Helpers that reach a wrapper's private static declarations and build the enum values and
    /// structs those declarations take.
    /// </summary>
    static class Native
    {
        // The wrapper's own (private) DllImport declaration; ref/out arguments come back in args.
        // Called through compiled code, not MethodInfo.Invoke: Mono's reflection call hands a by-value struct that needs
        // marshalling (Plane) on to the native wrapper wrongly, so the arguments after it arrive as garbage.
        public static object Call<TWrapper>(string name, params object[] args)
        {
            // Matches on both name and parameter count; Single throws when no declaration matches,
            // or when two overloads share a name and count.
            var m = typeof(TWrapper).GetMethods(BindingFlags.NonPublic | BindingFlags.Static).Single(x => x.Name == name && x.GetParameters().Length == args.Length);
            var a = Expression.Parameter(typeof(object[]));
            // One local per parameter. For a by-ref parameter the local has the element type, and
            // passing that variable to Expression.Call writes the native result back into it.
            var locals = m.GetParameters().Select(p => Expression.Variable(p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType)).ToArray();
            // Expression.Convert from object unboxes, so each args[i] must box exactly the
            // parameter's type. That is why callers write 400u, 6UL or 8u: a boxed int given for a
            // uint parameter throws InvalidCastException.
            var body = locals.Select((v, i) => (Expression)Expression.Assign(v, Expression.Convert(Expression.ArrayIndex(a, Expression.Constant(i)), v.Type))).ToList();
            var result = Expression.Variable(typeof(object));
            // A void method yields null as its result; any other return value is boxed.
            body.Add(Expression.Assign(result, m.ReturnType == typeof(void) ? (Expression)Expression.Block(Expression.Call(m, locals), Expression.Constant(null)) : Expression.Convert(Expression.Call(m, locals), typeof(object))));
            // After the call every local is copied back into args, so ref and out results, and
            // by-value structs unchanged, can be read by index. Arrays are references, so the
            // native side's writes into them are seen without this copy.
            body.AddRange(locals.Select((v, i) => (Expression)Expression.Assign(Expression.ArrayAccess(a, Expression.Constant(i)), Expression.Convert(v, typeof(object)))));
            body.Add(result);
            // The block declares the parameter locals and the result; its last expression, the
            // result, is what the lambda returns. A new delegate is compiled on every call.
            return Expression.Lambda<Func<object[], object>>(Expression.Block(locals.Append(result), body), a).Compile()(args);
        }
        /// <summary>
        /// FittingType is a non-public nested enum, so the value is made from its number. The
        /// tests' own comments label 0, 1 and 2 as minimum, least-squares and maximum fits.
        /// </summary>
        public static object FitType(int t) => Enum.ToObject(typeof(MpFeatureFittingWrapper).GetNestedType("FittingType", BindingFlags.NonPublic), t);
        /// <summary>
        /// Prepends the point array and its length, matching fit declarations whose first two
        /// parameters are the points and their count.
        /// </summary>
        public static object Fit(string name, Point3[] p, params object[] rest) => Call<MpFeatureFittingWrapper>(name, new object[] { p, p.Length }.Concat(rest).ToArray());
        /// <summary>
        /// A horizontal plane through (0, 0, z) with normal +z. vertices is given a one-element
        /// array rather than null.
        /// </summary>
        public static Plane Plane(double z) => new Plane { center = new Point3(0, 0, z), normal = new Vector3(0, 0, 1), vertices = new Point3[1] };
    }

    /// <summary>
    /// Calls MpFeatureFittingWrapper's private fitting declarations through Native and reads each
    /// fitted struct back from its slot in the argument array.
    /// </summary>
    public class FeatureFittingTests
    {
        /// <summary>
        /// One default FittingSettings instance shared by the tests here.
        /// ExtractMeasuredFindsTheHoleEdgeInTheLocalPlane changes its settings, so it builds its
        /// own instance instead.
        /// </summary>
        static readonly FittingSettings Settings = new FittingSettings();
        /// <summary>
        /// Four trailing arguments as empty string arrays with zero counts. They are appended to
        /// the circle, slot, rectangle and constrained-plane calls.
        /// </summary>
        static object[] NoNames => new object[] { new string[0], 0, new string[0], 0 };

        [Fact]
        public void PlaneFitDropsOutliersAndFindsTheNormal()
        {
            // 400 plane points plus 10 strays at x = 50, y = 20, with z from 30 to 39. The plane
            // there is at 0.1·50 - 0.2·20 + 5 = 6, so the strays sit 24 to 33 above it.
            var points = Shapes.Plane(400).Concat(Enumerable.Range(0, 10).Select(i => new Point3(1000UL + (ulong)i, "stray", 50, 20, 30 + i))).ToArray();
            // args[1] goes in as 410 and comes back as the kept count. args[5] starts as the +z
            // plane from Native.Plane(0) and holds the fitted plane afterwards. args[6] receives
            // the statistics.
            var args = new object[] { points, points.Length, Native.FitType(1), new Point3[0], 5f, Native.Plane(0), new FeatureStatistics(), Settings };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitPlaneFeature", args));
            // z = 0.1x - 0.2y + 5 has normal (0.1, -0.2, -1)/√1.05; turned towards +z this is
            // (-0.1, 0.2, 1)/√1.05 ≈ (-0.0976, 0.195, 0.976).
            var plane = (Plane)args[5]; double l = Math.Sqrt(1.05);
            Assert.Equal(-0.1 / l, plane.normal.x, 3);
            Assert.Equal(1 / l, plane.normal.z, 3);                   // turned towards the given normal
            // 410 - 10 = 390, and the kept points are expected at the front of the array.
            Assert.Equal(390, (int)args[1]);                          // kept points first, the strays dropped
            Assert.DoesNotContain(points.Take(390), p => p.Name == "stray");
            // The noise has σ = 0.01, so the RMS error of the fit should be about that value.
            Assert.InRange(((FeatureStatistics)args[6]).rmsError, 0.005, 0.02);
        }

        [Fact]
        public void EveryFitRefusesTooFewPoints()
        {
            var st = new FeatureStatistics();
            // The counts tried are 2 for the plane, 1 line, 3 sphere, 4 cylinder, 5 cone, 2 circle
            // and 2 hull, and each must make the call return false. The test does not check that
            // one point more succeeds.
            Assert.False((bool)Native.Fit("FitPlaneFeature", Shapes.Plane(2), Native.FitType(1), new Point3[0], 0f, Native.Plane(0), st, Settings));
            Assert.False((bool)Native.Fit("FitLineFeature", Shapes.Line(1), Native.FitType(1), 0f, new Line(), st));
            Assert.False((bool)Native.Fit("FitSphereFeature", Shapes.Sphere(0, 0, 0, 5, 3), Native.FitType(1), 0f, false, 0.0, new Sphere(), st, Settings));
            Assert.False((bool)Native.Fit("FitCylinderFeature", Shapes.Cylinder(4), Native.FitType(1), 0f, new Cylinder(), st, Settings));
            Assert.False((bool)Native.Fit("FitConeFeature", Shapes.Cone(5), Native.FitType(1), 0f, new Cone(), st, Settings));
            Assert.False((bool)Native.Fit("FitCircleFeature", Shapes.Circle(0, 0, 0, 5, 2), new object[] { Native.FitType(1), 0f, false, Native.Plane(0), false, 0.0, false, 0.0, new Circle(), st, Settings }.Concat(NoNames).ToArray()));
            Assert.False((bool)Native.Fit("CalculateConvexHull", Shapes.Plane(2), Native.Plane(0)));
        }

        [Theory]
        [InlineData(0)]   // minimum fit: the diameter shrinks to the innermost point
        [InlineData(1)]   // least squares
        [InlineData(2)]   // maximum fit
        public void SphereFitFindsCentreAndDiameter(int fitType)
        {
            // A cap of radius 6.35 (diameter 12.7) centred at (100, -50, 20). args[6] receives the
            // sphere and args[7] the statistics.
            var args = new object[] { Shapes.Sphere(100, -50, 20, 6.35, 300), 300, Native.FitType(fitType), 0f, false, 0.0, new Sphere(), new FeatureStatistics(), Settings };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitSphereFeature", args));
            var s = (Sphere)args[6];
            var st = (FeatureStatistics)args[7];
            Assert.Equal(20, s.center.z, 2);
            // The allowed range depends on the fit. Type 0 gives 12.68 to 12.7 (the minimum fit
            // never exceeds the true size), type 1 gives 12.68 to 12.72, and type 2 gives 12.7 to
            // 12.72.
            Assert.InRange(s.diameter - 12.7, fitType == 2 ? 0 : -0.02, fitType == 0 ? 0 : 0.02);
            // A minimum fit passes through the innermost point, so minDeviation is 0; a maximum
            // fit passes through the outermost point, so maxDeviation is 0.
            if (fitType != 1) Assert.Equal(0, fitType == 0 ? st.minDeviation : st.maxDeviation, 9);
        }

        [Fact]
        public void CylinderFitFindsAxisDiameterAndHeight()
        {
            // The starting axis is +z. The cylinder has radius 8 about the line x = y = 5, with z
            // drawn from [0, 40).
            var args = new object[] { Shapes.Cylinder(400), 400, Native.FitType(1), 0f, new Cylinder { axis = new Vector3(0, 0, 1) }, new FeatureStatistics(), Settings };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitCylinderFeature", args));
            var c = (Cylinder)args[4];
            Assert.Equal(16, c.diameter, 2);
            Assert.Equal(1, c.axis.z, 4);
            Assert.Equal(5, c.center.x, 2);
            // Because z is drawn from [0, 40), the extent along the axis is just under 40.
            Assert.InRange(c.height, 39, 40.01);
        }

        [Fact]
        public void ConeFitFindsApexAndOpeningAngle()
        {
            // Cone points lie 10 to 40 below the apex (0, 0, 50), at radius t·tan 30°.
            var args = new object[] { Shapes.Cone(400), 400, Native.FitType(1), 0f, new Cone(), new FeatureStatistics(), Settings };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitConeFeature", args));
            var c = (Cone)args[4];
            Assert.Equal(50, c.apex.z, 1);
            Assert.Equal(60, c.apex_angle, 1);            // full opening angle, degrees
            Assert.True(c.axis.z < -0.999);               // from the apex into the cone
            // The nearest points are 10 below the apex (t ≥ 10), so this distance is about 10.
            Assert.InRange(c.distance_to_apex, 9.5, 11);
        }

        [Fact]
        public void LineFitFindsDirectionAndLength()
        {
            // args[4] receives the fitted line and args[5] the statistics.
            var args = new object[] { Shapes.Line(200), 200, Native.FitType(1), 0f, new Line(), new FeatureStatistics() };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitLineFeature", args));
            var l = (Line)args[4];
            // The sign of the axis is not fixed, so only |axis.x| = 2/3 is checked.
            Assert.Equal(2.0 / 3, Math.Abs(l.axis.x), 3);
            // t spans [-10, 10), which gives a length just under 20.
            Assert.InRange(l.length, 19, 20.01);
        }

        [Theory]
        [InlineData(false)]   // plane of the points
        [InlineData(true)]    // plane given by the feature (the wrapper's planeFeature argument)
        public void CircleFitInItsPlane(bool givenPlane)
        {
            // A radius 12.5 circle centred at (10, 20, 30) in the plane z = 30. args[4] chooses
            // whether Native.Plane(30) in args[5] is used; the fitted circle comes back in
            // args[10].
            var args = new object[] { Shapes.Circle(10, 20, 30, 12.5, 60), 60, Native.FitType(1), 0f, givenPlane, Native.Plane(30), false, 0.0, false, 0.0, new Circle(), new FeatureStatistics(), Settings }.Concat(NoNames).ToArray();
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitCircleFeature", args));
            var c = (Circle)args[10];
            Assert.Equal(25, c.diameter, 2);
            Assert.Equal(10, c.center.x, 2);
            // Both cases, whether or not the plane is given, must put the centre at z = 30 to
            // three places.
            Assert.Equal(30, c.center.z, 3);
        }

        [Fact]
        public void SlotAndRectangleFitsInTheirPlane()
        {
            // A slot in the plane z = 2, with the given plane at args[5] and the result in
            // args[6].
            var args = new object[] { Shapes.Slot(300), 300, Native.FitType(1), 0f, false, Native.Plane(2), new Slot(), new FeatureStatistics(), Settings }.Concat(NoNames).ToArray();
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitSlotFeature", args));
            var s = (Slot)args[6];
            // The arc centres are at x = ±10, so they are 20 apart.
            Assert.Equal(20, s.length, 1);                               // SlotFeature.Length: between the arc centres
            // Twice the arc radius, 2·4.
            Assert.Equal(8, s.width, 1);
            Assert.Equal(20, Math.Abs(s.center1.x - s.center2.x), 1);
            // The Rectangle struct is given a four-slot vertices array before the call.
            args = new object[] { Shapes.Rectangle(300), 300, Native.FitType(1), 0f, false, Native.Plane(2), new Rectangle { vertices = new Point3[4] }, new FeatureStatistics(), Settings }.Concat(NoNames).ToArray();
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitRectangleFeature", args));
            var r = (Rectangle)args[6];
            Assert.Equal(30, r.length_, 1);
            Assert.Equal(12, r.width_, 1);
            // The corners lie at x = ±15, half of the 30 length.
            Assert.All(r.vertices, v => Assert.Equal(15, Math.Abs(v.x), 1));
        }

        [Fact]
        public void ExtractMeasuredFindsTheHoleEdgeInTheLocalPlane()   // FeaturesViewModel.Fit: the nominal circle, filters on
        {
            // a plate at z = 0.2 scanned every 0.1, normals up, with a hole of 10 at (0.5, 0); the nominal is 10 at the origin, z = 0
            var plate = new List<Point3>();
            // 131 × 131 grid nodes, 0.1 apart over -6.5 to 6.5. Only nodes farther than 5 from
            // (0.5, 0) are kept, which leaves a hole of diameter 10 offset from the nominal
            // centre.
            for (int i = -65; i <= 65; i++)
                for (int j = -65; j <= 65; j++)
                    if ((i * 0.1 - 0.5) * (i * 0.1 - 0.5) + j * 0.1 * j * 0.1 > 25) plate.Add(new Point3((ulong)plate.Count, "scan", i * 0.1, j * 0.1, 0.2) { normal = new Vector3(0, 0, 1) });
            var settings = new FittingSettings { use_filters = true, extract_local_plane = true, depth_search_radius = 1, depth_offset = 0.1, edge_search_radius = 1, min_search = 0.5, max_search = 1.5 };
            // Builds a new array for each call, because the call rewrites the point array and
            // count in args[0] and args[1]. The nominal circle has diameter 10 at the origin, in z
            // = 0.
            object[] Args(Point3[] p) => new object[] { p, p.Length, Native.FitType(1), 0f, true, Native.Plane(0), false, 0.0, true, 45.0,
                new Circle { center = new Point3(0, 0, 0), normal = new Vector3(0, 0, 1), diameter = 10 }, new FeatureStatistics(), settings }.Concat(NoNames).ToArray();
            var args = Args(plate.ToArray());
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitCircleFeature", args));
            var c = (Circle)args[10];
            // The fit finds the real hole at x = 0.5, not the nominal x = 0.
            Assert.Equal(0.5, c.center.x, 1);
            // The fitted diameter must fall between 10 and 10.1.
            Assert.InRange(c.diameter, 10, 10.1);
            Assert.Equal(0.1, c.center.z, 9);                           // local plane 0.2, depth offset 0.1 into the plate
            // With give_plane_points set, args[0] and args[1] come back as the points the fit
            // selected.
            settings.give_plane_points = true;
            args = Args(plate.ToArray());
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitCircleFeature", args));
            // Distances are measured in xy from the origin, which is the nominal centre and not
            // the real hole centre.
            var ring = ((Point3[])args[0]).Take((int)args[1]).Select(p => Math.Sqrt(p.x * p.x + p.y * p.y)).ToList();
            // All selected points lie in the search band, and there are more than 1000 of them.
            Assert.True(ring.Count > 1000 && ring.All(r => r >= 5.5 - 1e-9 && r <= 6.5 + 1e-9));   // 0.5 to 1.5 from the nominal outline
        }

        [Fact]
        public void ConstrainedPlaneLeavesOutTheHole()
        {
            // A 21 × 21 integer grid over -10 to 10 on the plane z = 0.05x, with σ 0.001 noise.
            var grid = Enumerable.Range(0, 441).Select(i => new Point3((ulong)i, "p", i % 21 - 10, i / 21 - 10, 0.05 * (i % 21 - 10) + Shapes.Noise(0.001))).ToArray();
            // The feature to leave out: a circle of radius 3.5 at the origin.
            var hole = new BaseFeature { center = new Point3(0, 0, 0), normal = new Vector3(0, 0, 1), radius = 3.5, type = FeatureType.Circle };
            var args = new object[] { grid, grid.Length, hole, Native.Plane(0), new FeatureStatistics(), Settings }.Concat(NoNames).ToArray();
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("FitConstrainedPlaneFeature", args));
            // Lattice points with x² + y² ≤ 12.25 number 7 (x = 0) + 14 (x = ±1) + 10 (x = ±2) + 6
            // (x = ±3) = 37.
            Assert.Equal(441 - 37, (int)args[1]);                       // the 37 grid points inside r 3.5
            // The normal of z = 0.05x is (-0.05, 0, 1)/√1.0025, so -normal.x ≈ 0.04994.
            Assert.Equal(0.05 / Math.Sqrt(1.0025), -((Plane)args[3]).normal.x, 3);
        }

        [Fact]
        public void ConvexHullKeepsTheCorners()
        {
            // An 11 × 11 grid at z = 3 with index i = 11y + x.
            var grid = Enumerable.Range(0, 121).Select(i => new Point3((ulong)i, "g", i % 11, i / 11, 3)).ToArray();
            var args = new object[] { grid, 121, Native.Plane(3) };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("CalculateConvexHull", args));
            // Only the four corners remain in the hull.
            Assert.Equal(4, (int)args[1]);
            // The corner indices are 0 (0,0), 10 (10,0), 110 (0,10) and 120 (10,10). They must be
            // the first four entries of the rewritten array, in any order.
            Assert.Equal(new[] { 0UL, 10UL, 110UL, 120UL }, grid.Take(4).Select(p => p.Index).OrderBy(i => i));
        }

        [Fact]
        public void PlaneOutlineIsSampledShiftedAndMeshed()
        {
            // sub-sampling (SubSamplePlaneFunc's own buffer is 10,000,000 points: 1.6 GB marshalled, so a small one here)
            var outline = new[] { new Point3(0, 0, 3), new Point3(20, 0, 3), new Point3(20, 10, 3), new Point3(0, 10, 3) };
            // Caller-owned output buffer of 400, larger than the at most 21 × 11 = 231 grid nodes
            // this outline can hold.
            var output = new Point3[400];
            var args = new object[] { outline.ToArray(), 4, 1.0, Native.Plane(3), output };
            // args[1] comes back as the number of points written into output.
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("SubSamplePlane", args));
            int n = (int)args[1];
            // The upper bound 231 counts every node of a 1.0 grid over 20 × 10, borders included.
            Assert.InRange(n, 180, 231);                                // the 1.0 grid inside the 20 x 10 outline
            Assert.All(output.Take(n), p => Assert.True(p.z == 3 && p.x >= 0 && p.x <= 20 && p.y >= 0 && p.y <= 10));
            // shifting: each corner moves 0.5 away from the centre
            args = new object[] { outline, 4, 0.5, Native.Plane(3), 0.0, 0.0 };
            // args[4] and args[5] come back as a coordinate pair, checked against (20 + 2/√5, 10 +
            // 1/√5) ≈ (20.894, 10.447).
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("ShiftPointsOnPlane", args));
            Assert.Equal(20 + 2 / Math.Sqrt(5), (double)args[4], 6);
            Assert.Equal(10 + 1 / Math.Sqrt(5), (double)args[5], 6);
            // meshing an 11 x 11 grid: two triangles a square
            var grid = Enumerable.Range(0, 121).Select(i => new Point3(i % 11, i / 11, 3)).ToArray();
            // args[2] and args[3] start at 0 and are filled by the call; the mesh itself stays on
            // the native side.
            args = new object[] { grid, 121, 0, 0, Native.Plane(3) };
            Assert.True((bool)Native.Call<MpFeatureFittingWrapper>("CreateMeshFromSubSampledPlane", args));
            // 10 × 10 squares, two triangles each, three indices per triangle: 600.
            Assert.Equal(2 * 100 * 3, (int)args[2]);
            var triangles = new int[600];
            // Reads the mesh built by the preceding CreateMeshFromSubSampledPlane, so it has to be
            // called after it.
            Native.Call<MpFeatureFittingWrapper>("GetMeshData", triangles, 600);
            // The largest index is the last node, 120, and all 121 nodes are used.
            Assert.True(triangles.Max() == 120 && triangles.Distinct().Count() == 121);
        }
    }

    /// <summary>
    /// Calls GDTModel's private declarations directly through Native.
    /// </summary>
    public class GdtTests
    {
        [Fact]
        public void FlatnessAndPerpendicularityZones()   // GDTModel's own declarations: its evaluations are private and need MainWindowM/TreeModel
        {
            // points on a checkerboard, 0.1 (0.04) apart, about a plane
            var top = Enumerable.Range(0, 200).Select(i => new Point3(i % 20, i / 20, (i % 20 + i / 20) % 2 == 0 ? 0.05 : -0.05)).ToArray();
            // Points alternate between +0.05 and -0.05 on a 20 × 10 grid; args[2] receives the
            // zone.
            var args = new object[] { top, 200, 0.0 };
            Assert.True((bool)Native.Call<API.Globals.GDTModel>("CalculateFlatness", args));
            Assert.Equal(0.1, (double)args[2], 6);
            // A wall in the plane x = 7 alternating ±0.02, checked against the horizontal Plane(0)
            // as datum; args[3] receives the zone.
            var wall = Enumerable.Range(0, 200).Select(i => new Point3(7 + ((i % 20 + i / 20) % 2 == 0 ? 0.02 : -0.02), i % 20, i / 20)).ToArray();
            args = new object[] { wall, 200, Native.Plane(0), 0.0 };
            Assert.True((bool)Native.Call<API.Globals.GDTModel>("CalculatePlaneToPlanePerpendicularity", args));
            Assert.Equal(0.04, (double)args[3], 6);
        }
    }

    /// <summary>
    /// Fits plain coordinate arrays through the public MpFeatureFittingInterface method and checks
    /// the returned size, centre and direction.
    /// </summary>
    public class PointListFitTests
    {
        // MpFeatureFittingInterfaceWrapper's ctor only sets the Windows DLL folder (entry path cut at '\', kernel32
        // SetDllDirectory): it throws on Linux, so the object is made without it.
        static readonly MpFeatureFittingInterfaceWrapper Fitting = (MpFeatureFittingInterfaceWrapper)FormatterServices.GetUninitializedObject(typeof(MpFeatureFittingInterfaceWrapper));

        /// <summary>
        /// Type codes used here are 7 sphere, 2 cylinder and 0 circle, with 1 cone in a later test.
        /// When iterations is nonzero, 3 is passed as the last argument.
        /// </summary>
        [Theory]
        [InlineData(7, 0, 10.0)]    // sphere r 5 about (3,4,5)
        [InlineData(2, 0, 16.0)]    // cylinder (ProcessCylinderInfo: centre mid-axis)
        [InlineData(0, 0, 25.0)]    // circle, native
        [InlineData(0, 1, 25.0)]    // circle: managed plane-then-circle path
        public void FeatureDetailsOfAKnownShape(int type, int iterations, double diameter)
        {
            // The sphere (radius 5) and circle (radius 12.5) are centred at (3, 4, 5); the
            // cylinder has radius 8 about x = y = 5 over z 0 to 40.
            var p = type == 7 ? Shapes.Sphere(3, 4, 5, 5, 200) : type == 2 ? Shapes.Cylinder(300) : Shapes.Circle(3, 4, 5, 12.5, 60);
            var d = Fitting.MpFeatureFittingInterface(Shapes.Flat(p), p.Length, type, 1, iterations, iterations == 0 ? 0 : 3);
            Assert.Equal(diameter, d.diameter, 1);
            // The cylinder's axis passes through x = 5, while the other shapes are centred at x =
            // 3.
            Assert.Equal(type == 2 ? 5 : 3, d.centerX, 1);
            // Checked to 0 places, within 0.5: the cylinder centre is mid-axis at 20, the others
            // at 5.
            Assert.Equal(type == 2 ? 20 : 5, d.centerZ, 0);
        }

        [Fact]
        public void ArcOnATiltedPlaneKeepsItsSizeAndCentre()   // managed plane-then-circle path: a half circle r 12.5 about (3,4,5), normal (1,2,2)/3
        {
            double s5 = Math.Sqrt(5);
            // u and v form an orthonormal basis of the plane with normal (1, 2, 2)/3. For example
            // u·n = (2 - 2 + 0)/(3√5) = 0, v·n = (2 + 8 - 10)/(9√5) = 0, and |v|² = (4 + 16 +
            // 25)/45 = 1.
            double[] u = { 2 / s5, -1 / s5, 0 }, v = { 2 / (3 * s5), 4 / (3 * s5), -5 / (3 * s5) };
            // a goes from 0 to π in 59 steps, so both ends of the half circle are included.
            var p = Enumerable.Range(0, 60).SelectMany(i => { double a = i * Math.PI / 59, c = 12.5 * Math.Cos(a), s = 12.5 * Math.Sin(a);
                return new[] { 3 + c * u[0] + s * v[0], 4 + c * u[1] + s * v[1], 5 + c * u[2] + s * v[2] }; }).ToArray();
            var d = Fitting.MpFeatureFittingInterface(p, 60, 0, 1, 1, 3);
            Assert.Equal(25, d.diameter, 1);
            Assert.Equal(3, d.centerX, 1);
            Assert.Equal(4, d.centerY, 1);
            Assert.Equal(5, d.centerZ, 1);
        }

        [Fact]
        public void ConeDetailsPointTowardsTheApex()
        {
            var p = Shapes.Cone(400);
            // Cone type 1 with no iterations.
            var d = Fitting.MpFeatureFittingInterface(Shapes.Flat(p), p.Length, 1, 1, 0, 0);
            // The cone points lie below the apex at z = 50, so +z points towards it.
            Assert.True(d.directZ > 0.999);
            // Points span 10 to 40 below the apex, which gives a height of just under 30.
            Assert.InRange(d.height, 29, 30.01);
        }
    }

    /// <summary>
    /// Exercises PointCloudProcessing on the class itself and through its interface, plus private
    /// declarations through Native.
    /// </summary>
    public class PointCloudProcessingTests
    {
        readonly PointCloudProcessing processing = new PointCloudProcessing();
        /// <summary>
        /// An interface-typed view of the same instance; some tests call members through it, others
        /// on the class.
        /// </summary>
        IPointCloudProcessingInterface Processing => processing;

        [Theory]
        [InlineData(0, 8, 1.0)]    // statistical
        [InlineData(1, 3, 1.5)]    // radius
        public void OutliersAreRemoved(int method, int neighbours, double stdOrRadius)
        {
            // A flat 20 × 20 grid with σ 0.01 noise in z.
            var points = Enumerable.Range(0, 400).Select(i => new PointInPointCloud(i % 20, i / 20, Shapes.Noise(0.01), 0, 0, 1, 0)).ToList();
            // Five outliers at x = 500 to 504, y = -50 and z = 0 to 120, far from the grid.
            points.AddRange(Enumerable.Range(0, 5).Select(i => new PointInPointCloud(500 + i, -50, 30 * i, 0, 0, 1, 0)));
            var kept = processing.RemovePointCloudOutlier(points, method, neighbours, stdOrRadius);
            // 405 points go in. Keeping at most 400 means at least 5 were removed; keeping at
            // least 390 limits how many grid points can be lost.
            Assert.InRange(kept.Count, 390, 400);
            Assert.Empty(points.Skip(400).Intersect(kept));
        }

        [Fact]
        public void VoxelDownsampleAveragesEachVoxel()   // VoxelDownsample itself can't run: Point3D.ConvertToFrame(AlignmentFrame)
        {
            // Each row has nine columns: x and y on a 0.5 grid over 0 to 9.5, z = 1, and column 5
            // = 1. Each point's intensity is its index.
            var rows = new double[400, 9]; var intensity = new double[400];
            for (int i = 0; i < 400; i++) { rows[i, 0] = (i % 20) * 0.5; rows[i, 1] = (i / 20) * 0.5; rows[i, 2] = 1; rows[i, 5] = 1; intensity[i] = i; }
            // A 2.0 voxel holds 4 × 4 grid points, so the 20 × 20 grid gives 5 × 5 = 25 voxels.
            int n = (int)Native.Call<PointCloudProcessing>("VoxelDownSample", rows, 400u, 2.0, intensity, 1);
            Assert.Equal(25, n);
            var down = new double[n, 9]; var other = new double[n];
            Native.Call<PointCloudProcessing>("VoxelDownSampleGetPoints", down, other);
            // Mean x of 0, 0.5, 1 and 1.5.
            Assert.Equal(0.75, down[0, 0], 9);
            Assert.Equal(1, down[0, 5], 9);
            // The first voxel holds indices 0–3, 20–23, 40–43 and 60–63. Their sum is 504, so the
            // mean is 31.5.
            Assert.Equal((0 + 1 + 2 + 3 + 20 + 21 + 22 + 23 + 40 + 41 + 42 + 43 + 60 + 61 + 62 + 63) / 16.0, other[0], 9);
        }

        [Fact]
        public void NormalsBoundaryGridAndMeshOfAScannedPatch()
        {
            // A 30 × 30 patch, 0.5 apart, on the tilted plane z = 0.05x + 2.
            var patch = Enumerable.Range(0, 900).Select(i => new Point3((ulong)i, "scan", (i % 30) * 0.5, (i / 30) * 0.5, 0.1 * (i % 30) * 0.5 + 2)).ToArray();
            // Each point has view direction -z.
            var view = Enumerable.Repeat(new Vector3(0, 0, -1), 900).ToArray();
            // The calls must come in order: initiate, ProcessData, GetSizes, then the getters, and
            // ReleaseResources last.
            Processing.InitiateDataForPCProcess(patch, 900, view, 900, null, 0, new PointCloudProcessingSettings());
            Assert.True(Processing.ProcessData(true, true, true, true, new MPUtilitiesCPPProjSettings()));
            Assert.True(Processing.GetSizes(out int boundary, out int vertices, out int indices, out int grid));
            var normals = new Point3[900];
            Assert.True(Processing.GetNormals(normals, out int count));
            Assert.Equal(900, count);
            // The patch's normal is (-0.05, 0, 1)/√1.0025 ≈ (-0.050, 0, 0.999) and points to +z,
            // against the -z view directions. The asserted x component, -0.1/√1.01 ≈ -0.0995, is
            // the normal of slope 0.1.
            Assert.All(normals, p => Assert.Equal(-0.1 / Math.Sqrt(1.01), p.normal.x, 3));   // facing the scanner
            var rim = new Point3[boundary];
            Assert.True(Processing.GetBoundaryPoints(rim, out _));
            // The patch spans 0 to 14.5, so boundary points lie within about 1 of an edge.
            Assert.All(rim, p => Assert.True(p.x < 1 || p.x > 13.5 || p.y < 1 || p.y > 13.5));
            var v = new Point3[vertices]; var t = new int[indices]; var faces = new Vector3[indices / 3];
            // Every index is a valid vertex, and every face normal is close to +z.
            Assert.True(Processing.GetMeshData(v, out _, t, out _, faces) && t.Max() < vertices && faces.All(f => f.z > 0.99));
            Assert.True(grid > 0 && Processing.GetGridPoints(new Point3[grid], out int g) && g == grid);
            Processing.ReleaseResources();
            // After ReleaseResources no sizes are available, so GetSizes returns false.
            Assert.False(Processing.GetSizes(out _, out _, out _, out _));
        }

        [Fact]
        public void MeshOfANoisyPatchFacesOneWayAndCoversIt()   // Calculate Mesh on a cloud with neither normals nor view directions
        {
            // A 29 × 29 grid with σ 0.05 noise on all three coordinates.
            var patch = Enumerable.Range(0, 841).Select(i => new Point3((ulong)i, "scan", i % 29 + Shapes.Noise(0.05), i / 29 + Shapes.Noise(0.05), Shapes.Noise(0.05))).ToArray();
            // Passes no view directions (count 0), so the normals have no reference orientation.
            Processing.InitiateDataForPCProcess(patch, 841, new Vector3[0], 0, null, 0, new PointCloudProcessingSettings());
            Assert.True(Processing.ProcessData(true, false, false, true, new MPUtilitiesCPPProjSettings()));
            Processing.GetSizes(out _, out int vertices, out int indices, out _);
            var normals = new Point3[841]; var v = new Point3[vertices]; var t = new int[indices];
            Assert.True(Processing.GetNormals(normals, out _) && Processing.GetMeshData(v, out _, t, out _, new Vector3[indices / 3]));
            // Takes the side most normals face; the test only needs the triangles to agree with
            // it, not a particular sign.
            double up = Math.Sign(normals.Sum(p => p.normal.z));
            // Twice the signed area of the triangle projected on xy; it is positive when the
            // triangle is anticlockwise seen from +z.
            Func<Point3, Point3, Point3, double> area = (a, b, c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);   // seen from +z
            var tri = Enumerable.Range(0, indices / 3).Select(k => (v[t[3 * k]], v[t[3 * k + 1]], v[t[3 * k + 2]])).ToList();
            // Every triangle is wound the same way relative to the normals.
            Assert.All(tri, f => Assert.True(up * area(f.Item1, f.Item2, f.Item3) > 0));
            // A point is inside a triangle (projected on xy) when all three edge tests have the
            // winding's sign. The -1e-6 lets points lying on an edge count, so every scanned point
            // must be covered.
            Assert.All(patch, p => Assert.Contains(tri, f => up * Math.Min(area(f.Item1, f.Item2, p), Math.Min(area(f.Item2, f.Item3, p), area(f.Item3, f.Item1, p))) > -1e-6));
        }

        [Fact]
        public void PointsAreSampledOnAMesh()
        {
            // A 4 × 4 square at z = 1, split into the two triangles (0, 1, 2) and (0, 2, 3).
            var square = new[] { new Point3(0, 0, 1), new Point3(4, 0, 1), new Point3(4, 4, 1), new Point3(0, 4, 1) };
            var sampled = new Point3[200];
            // Six indices, 200 samples asked for and written into sampled; the face-normal array
            // is left unset.
            Assert.True(Processing.SamplePointCloudsFromMesh(square, 4, new[] { 0, 1, 2, 0, 2, 3 }, new Vector3[2], 6, 200, sampled));
            // Each sample lies in the square and has normal ±z.
            Assert.All(sampled, p => Assert.True(Math.Abs(p.z - 1) < 1e-9 && p.x >= 0 && p.x <= 4 && p.y >= 0 && p.y <= 4 && Math.Abs(p.normal.z) == 1));
        }

        [Fact]
        public void NormalsWithoutDirectionsFaceTheDevice()   // GetPointNormalVector, as Create Triangle Mesh calls it
        {
            var rows = new double[400, 6];
            // A 20 × 20 grid over -10 to 9 at z ≈ 5. Columns 3 to 5 start at zero and receive the
            // normal.
            for (int i = 0; i < 400; i++) { rows[i, 0] = i % 20 - 10; rows[i, 1] = i / 20 - 10; rows[i, 2] = 5 + Shapes.Noise(0.001); }
            Processing.GetPointNormalVector(rows, 400, null);
            // Column 5 is the normal's z. The patch is above the origin, so a normal facing it
            // points down.
            for (int i = 0; i < 400; i++) Assert.True(rows[i, 5] < -0.99);    // the device is at the origin, below the patch
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]   // as Create Triangle Mesh: normals from GetPointNormalVector first, facing the origin (outside the sphere)
        public void PoissonMeshOfASampledSphereIsClosedOnItsSurface(bool withNormals)
        {
            // A separate seeded Random, so this test's sphere does not depend on the shared Shapes
            // draws.
            var rnd = new Random(3); var rows = new double[3000, 6];
            for (int i = 0; i < 3000; i++)
            {
                // A uniform z in [-1, 1) with a uniform angle gives points uniform on the unit
                // sphere.
                double z = 2 * rnd.NextDouble() - 1, a = 2 * Math.PI * rnd.NextDouble(), s = Math.Sqrt(1 - z * z);
                double[] n = { s * Math.Cos(a), s * Math.Sin(a), z };
                // A sphere of radius 10 centred at (30, 4, 5). The normals are the outward unit
                // vectors, or zero when GetPointNormalVector is to fill them.
                for (int k = 0; k < 3; k++) { rows[i, k] = new[] { 30.0, 4, 5 }[k] + 10 * n[k]; rows[i, 3 + k] = withNormals ? n[k] : 0; }
            }
            if (!withNormals) Processing.GetPointNormalVector(rows, 3000, null);
            // A unique temp path; the wrapper's output is read from this path with ".stl"
            // appended.
            string name = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "poisson-sphere-" + Guid.NewGuid().ToString("N"));
            Assert.True(processing.CreateTriangleMesh(rows, 3000, name));
            // ASCII STL lines "vertex x y z", each three consecutive ones forming a facet;
            // Substring(7) drops the "vertex " prefix.
            var vertices = System.IO.File.ReadLines(name + ".stl").Where(l => l.StartsWith("vertex")).Select(l => l.Substring(7)).ToList();
            System.IO.File.Delete(name + ".stl");
            Assert.True(vertices.Count > 300);
            // Edges are keyed by their two vertex strings in ordinal order, so the same edge gives
            // one key from either triangle.
            var edges = new Dictionary<string, int>();   // closed: every edge is shared by two triangles
            for (int t = 0; t < vertices.Count; t += 3)
                for (int k = 0; k < 3; k++) { string a = vertices[t + k], b = vertices[t + (k + 1) % 3], key = string.CompareOrdinal(a, b) < 0 ? a + "|" + b : b + "|" + a; edges[key] = edges.TryGetValue(key, out int m) ? m + 1 : 1; }
            // Every edge shared by exactly two triangles means the mesh has no holes and no extra
            // sheets.
            Assert.All(edges.Values, m => Assert.Equal(2, m));
            // Every vertex lies within 0.3 of radius 10.
            Assert.All(vertices, v => { var c = v.Split(' ').Select(x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); Assert.InRange(Math.Sqrt((c[0] - 30) * (c[0] - 30) + (c[1] - 4) * (c[1] - 4) + (c[2] - 5) * (c[2] - 5)), 9.7, 10.3); });
        }

        [Fact]
        public void FramesMapKnownPointsToTheirFrameCoordinates()
        {
            // constructed frames are stored as coordinate frames, frame-to-world: axes in the columns, origin the translation
            var T = new double[16];   // three points: X towards point1, Y towards point2
            // Origin (3, 4, 5); towards point1 is (1, 1, 0) and towards point2 is (-1, 1, 0),
            // which are already perpendicular.
            Assert.True(processing.ConstructFrameFrom3PointsFunc(new Point3D(3, 4, 5), new Point3D(4, 5, 5), new Point3D(2, 5, 5), T));
            Assert.Equal(new[] { 3.0, 4, 5 }, new[] { T[3], T[7], T[11] }.Select(c => Math.Round(c, 9)));
            // The first column, X, is (1, 1, 0)/√2.
            Assert.Equal(new[] { 0.707107, 0.707107, 0 }, new[] { T[0], T[4], T[8] }.Select(c => Math.Round(c, 6)));
            // X × Y = (1,1,0)×(-1,1,0)/2 = (0,0,1), so local (0, 0, 2) maps to (3, 4, 7).
            Assert.Equal(new[] { 3.0, 4, 7 }, Shapes.Apply(T, 0, 0, 2).Select(c => Math.Round(c, 9)));
            // line-line-point, AxisForAlignment.None: first direction Z, second X, origin the point
            Assert.True(processing.ConstructFrameLineLinePointFunc(new Vector3D(1, 0, 0), new Vector3D(0.2, 1, 0), new Point3D(1, 2, 3), AxisForAlignment.None, T));
            // Local z = 2 moves 2 along world x from the origin (1, 2, 3).
            Assert.Equal(new[] { 3.0, 2, 3 }, Shapes.Apply(T, 0, 0, 2).Select(c => Math.Round(c, 9)));
            // Local y = 7 moves 7 along world z: (1, 2, 10).
            Assert.Equal(new[] { 1.0, 2, 10 }, Shapes.Apply(T, 0, 7, 0).Select(c => Math.Round(c, 9)));
            // plane-line-point (AlignPlaneLinePointFunc takes Plane3d/Segment3d: the struct call it makes), X inverted:
            // origin = the point's foot on the line (7,2,5), Z the plane normal, X = -line, Y completes the frame
            var args = new object[] { Native.Plane(5), new Line { center = new Point3(3, 2, 5), axis = new Vector3(1, 0, 0) }, new Point3(7, 4, 5), AxisForAlignment.None, new[] { -1, 1, 1 }, T };
            Assert.True((bool)Native.Call<PointCloudProcessing>("AlignPlaneLinePoint", args));
            // Here T maps world to frame coordinates. (8, 2, 5) is one unit along the line from
            // the origin (7, 2, 5), so it lands at X = -1.
            Assert.Equal(new[] { -1.0, 0, 0 }, Shapes.Apply(T, 8, 2, 5).Select(c => Math.Round(c, 9)));
            // One unit up along the plane normal lands at local Z = 1.
            Assert.Equal(new[] { 0.0, 0, 1 }, Shapes.Apply(T, 7, 2, 6).Select(c => Math.Round(c, 9)));
            // Y = Z × X = (0,0,1)×(-1,0,0) = (0,-1,0), so world (7, 1, 5) lands at local Y = 1.
            Assert.Equal(new[] { 0.0, 1, 0 }, Shapes.Apply(T, 7, 1, 5).Select(c => Math.Round(c, 9)));
        }

        [Fact]
        public void CollinearPointsGiveNoFrame()
        {
            // All three points lie on the direction (1, 1, 1), so no plane is defined.
            Assert.False(processing.ConstructFrameFrom3PointsFunc(new Point3D(0, 0, 0), new Point3D(1, 1, 1), new Point3D(3, 3, 3), new double[16]));
        }

        /// <summary>
        /// Returns n measured points and the same points rotated by deg about z and then shifted by
        /// (tx, ty, tz).
        /// </summary>
        static (List<Point3D> measured, List<Point3D> reference) Moved(int n, double deg, double tx, double ty, double tz)
        {
            double a = deg * Math.PI / 180;
            // The modular arithmetic spreads points in 3D without a random generator, apart from x
            // noise. For example, i = 1 gives (10, 7, 6).
            var measured = Enumerable.Range(0, n).Select(i => new Point3D(i * 10 % 37 + Shapes.Noise(0.001), i * 7 % 23, (i * 3 % 11) * (1 + i % 2))).ToList();
            return (measured, measured.Select(m => new Point3D(Math.Cos(a) * m.X - Math.Sin(a) * m.Y + tx, Math.Sin(a) * m.X + Math.Cos(a) * m.Y + ty, m.Z + tz)).ToList());
        }

        [Fact]
        public void BestFitRecoversAKnownMotion()   // BestFitPointSetFunc fills ResidualStatistics (can't load): its struct call
        {
            var (measured, reference) = Moved(8, 20, 5, -3, 2);
            // Converts each point with Point3D's Point3 property.
            Point3[] P(List<Point3D> l) => l.Select(p => p.Point3).ToArray();
            // FitPointClouds passes !ScaleCalculationChecked as auto_calculate_scale: true = "Calculate Scale" unticked
            object[] Args(List<Point3D> r, bool scaleUnticked) => new object[] { P(r), P(measured), Enumerable.Repeat(new Point3(1, 1, 1), 8).ToArray(), 8u, scaleUnticked, 1.0, DoF.All, new double[16], new Vector3[8], new Fitstats() };
            var args = Args(reference, true);
            Assert.True((bool)Native.Call<PointCloudProcessing>("BestFitPointsSet", args));
            var T = (double[])args[7];
            Assert.Equal(1.0, (double)args[5]);                        // no scale fitted
            // T maps measured onto reference, so T[0] = cos 20° ≈ 0.9397.
            Assert.Equal(Math.Cos(20 * Math.PI / 180), T[0], 4);
            // The translation x and z, 5 and 2, are read from T[3] and T[11].
            Assert.Equal(5, T[3], 2);
            Assert.Equal(2, T[11], 2);
            Assert.True(((Fitstats)args[9]).RMSError.x < 0.002);
            // The reference is scaled by 1.01 about the origin, so a fitted scale should find
            // 1.01.
            args = Args(reference.Select(p => new Point3D(1.01 * p.X, 1.01 * p.Y, 1.01 * p.Z)).ToList(), false);
            Assert.True((bool)Native.Call<PointCloudProcessing>("BestFitPointsSet", args));
            Assert.Equal(1.01, (double)args[5], 4);                    // ticked: the scale is fitted
            double scale = 1;   // the wrapper's own check
            // Calls the public BestFitPointSetFunc on the class, which answers with an error code
            // for these inputs.
            Assert.Equal(MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME, processing.BestFitPointSetFunc(measured.Take(2).ToList(), measured.Take(2).ToList(), null, T, measured, false, ref scale));
        }

        [Fact]
        public void ThreeTwoOneAlignsSixPoints()   // Start321AlignementFunc takes PointFeature (can't load): its struct call
        {
            var reference = new[] { new Point3(0, 0, 0), new Point3(20, 0, 0), new Point3(0, 15, 0), new Point3(2, -1, 3), new Point3(18, -1, 4), new Point3(-1, 5, 2) };
            // Rz(-a) with a = 10°.
            double a = 10 * Math.PI / 180;   // measured = reference moved by Rz(-a) and (-4, 2, -1)
            // Measured points are the reference rotated by -10° about z and shifted by (-4, 2,
            // -1).
            var measured = reference.Select(r => new Point3(Math.Cos(a) * r.x + Math.Sin(a) * r.y - 4, -Math.Sin(a) * r.x + Math.Cos(a) * r.y + 2, r.z - 1)).ToArray();
            var T = new double[16];
            // The count is 6UL because the parameter is ulong. Return 0 with six points, with T
            // mapping measured to reference.
            Assert.Equal(0, (int)Native.Call<PointCloudProcessing>("Start321Alignement", measured, reference, 6UL, T, new double[6]));
            // Applying T to each measured point must give back its reference point to six places.
            for (int i = 0; i < 6; i++) Assert.Equal(new[] { reference[i].x, reference[i].y, reference[i].z }.Select(c => Math.Round(c, 6)), Shapes.Apply(T, measured[i].x, measured[i].y, measured[i].z).Select(c => Math.Round(c, 6)));
            // With only five points the call returns 1.
            Assert.Equal(1, (int)Native.Call<PointCloudProcessing>("Start321Alignement", measured, reference, 5UL, T, new double[6]));
        }

        [Fact]
        public void PointCloudIsAlignedToCad()
        {
            // A 30 × 30 grid on a curved surface z = 0.01x² + 0.02xy - 0.015y², so it has a single
            // best alignment.
            var cad = Enumerable.Range(0, 900).Select(i => { double x = i % 30, y = i / 30; return new Point3D(x, y, 0.01 * x * x + 0.02 * x * y - 0.015 * y * y); }).ToList();
            double a = 3 * Math.PI / 180;   // cloud = CAD moved by Rz(-a) and (-1, 0.5, -0.3)
            var cloud = cad.Select(c => new PointInPointCloud(Math.Cos(a) * c.X + Math.Sin(a) * c.Y - 1, -Math.Sin(a) * c.X + Math.Cos(a) * c.Y + 0.5, c.Z - 0.3)).ToList();
            // Four index pairs as starting correspondences: the corners (0, 0), (29, 0), (29, 29)
            // and the edge point (0, 15).
            var pairs = new[] { 0, 29, 450, 899 };
            var T = new double[16];
            // Returns 0 on success, with T mapping cloud coordinates onto the CAD.
            Assert.Equal(0, processing.AlignPCandCADFunc(cloud, cad, null, T, pairs.Select(i => cloud[i].CoordinatePoint).ToList(), pairs.Select(i => cad[i]).ToList()));
            // Points other than the pairs must land on the CAD to four places.
            foreach (int i in new[] { 5, 333, 777 })
                Assert.Equal(new[] { cad[i].X, cad[i].Y, cad[i].Z }.Select(c => Math.Round(c, 4)), Shapes.Apply(T, cloud[i].CoordinatePoint.X, cloud[i].CoordinatePoint.Y, cloud[i].CoordinatePoint.Z).Select(c => Math.Round(c, 4)));
            // Two cloud points and no pairs make the call return 1.
            Assert.Equal(1, processing.AlignPCandCADFunc(cloud.Take(2).ToList(), cad, null, T, null, null));
        }
    }

    public class MarkerStitchingTests
    {

        [Fact]
        public void ScanIsStitchedOntoTheMarkerGraph()
        {
            // One graph per wrapper instance: ConstructGraph builds it, stitching and matrix calls
            // use it, and DeleteGraph drops it.
            MarkerBasedStitchingInterface stitching = new MarkerBasedStitchingWrapper();
            var rnd = new Random(11);
            // 30 markers at random in a 500 × 300 × 50 box, seeded by 11.
            var markers = Enumerable.Range(0, 30).Select(i => new PhotogrammetryControlPoints { name = "M" + i, x = (float)(rnd.NextDouble() * 500), y = (float)(rnd.NextDouble() * 300), z = (float)(rnd.NextDouble() * 50) }).ToArray();
            Assert.True(stitching.ConstructGraph(markers, 30, 250f));
            stitching.SetMatchingTolerance(0.2f);
            double a = 25 * Math.PI / 180;   // the scan frame: x_scan = Rz(-a) (x_ref - (40,-20,5))
            // The inverse of x_ref = Rz(a)·x_scan + (40, -20, 5).
            float[] ToScan(float x, float y, float z) => new[] { (float)(Math.Cos(a) * (x - 40) + Math.Sin(a) * (y + 20)), (float)(-Math.Sin(a) * (x - 40) + Math.Cos(a) * (y + 20)), z - 5 };
            var centers = new float[8, 3]; var points = new float[2, 3];
            // The scan sees markers 3 to 10, eight of them, in scan coordinates.
            for (int i = 0; i < 8; i++) { var s = ToScan(markers[3 + i].x, markers[3 + i].y, markers[3 + i].z); for (int k = 0; k < 3; k++) centers[i, k] = s[k]; }
            var p0 = ToScan(100, 100, 10); var p1 = ToScan(250, 50, 0);
            for (int k = 0; k < 3; k++) { points[0, k] = p0[k]; points[1, k] = p1[k]; }
            var T = new float[16]; var residual = new float[1];
            Assert.True(stitching.StitchPointClouds(points, 2, centers, 8, T, residual));
            // StitchPointClouds rewrites points in place, back to the reference coordinates they
            // were made from.
            Assert.Equal(new[] { 100f, 100, 10, 250, 50, 0 }, points.Cast<float>().Select(v => (float)Math.Round(v, 2)));
            // T[3] is the x translation of scan to reference, 40.
            Assert.Equal(40, T[3], 2);
            Assert.True(residual[0] < 0.01);
            // Two centres are too few for a transformation.
            Assert.False(stitching.GetTransformationMatrix(new float[2, 3], 2, T));   // fewer than three markers
            stitching.DeleteGraph();
            // Once the graph is deleted, even the eight known centres give no transformation.
            Assert.False(stitching.GetTransformationMatrix(centers, 8, T));
        }
    }
}
