/*
 * Tests of the CAD model library's feature extraction and point projection through
 * ExchangeModelProcessor. Each test calls Start, which runs StartProcessFunc on a file in the test
 * output folder and checks that it reports millimetres, scale 1 and one path. Arrays are then
 * sized from the counts StartProcessFunc filled in and passed back for the library to fill. The
 * first test checks each feature kind's geometry, the second compares the STEP and IGES files'
 * features as sorted text, and the third reads tessellation points and then projects points onto
 * the named mesh after ReleaseFunc.
 */
using System;
using System.IO;
using System.Linq;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.CadModelProcessor;
using Xunit;
using LengthUnitType = API.Globals.LengthUnitType;

// The CAD model library (native/libmpcadmodelprocessor) through 008's ExchangeModelProcessor, called in the order
// VisualizeUtilities.ExtractFeaturesFromCADExchangeParser calls it, on Data/plate.step: a plate 100 x 60 x 10 mm (mm)
// with a through hole d10 at (20,30), a boss d20 x 10 at (50,30), a through slot of centres (40,12)-(60,12) width 8,
// a rectangular window 16 x 10 from (10,5), a conical pin d12 -> d6 x 8 at (85,45) and a spherical dimple r6 at (85,15,13);
// Data/plate.igs is that file written by OpenCASCADE as IGES in trimmed-surface form (IGESControl_Writer, mode 0).
namespace MeasurePro.Tests
{
    public class CadModelTests
    {
        static bool Start(ExchangeModelProcessor p, string name, int[] sizes, bool tessellation = false, string file = "plate.step")
        {
            // unit starts at inch and scale at 0, so the asserts below pass only when
            // StartProcessFunc writes both back through ref.
            int paths = 0; var unit = LengthUnitType.LengthUnit_Inch; double scale = 0;
            bool ok = p.StartProcessFunc(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), name, sizes, ref paths, ref unit, ref scale, tessellation);
            Assert.Equal(LengthUnitType.LengthUnit_MM, unit);
            Assert.Equal(1, scale);
            Assert.Equal(1, paths);
            return ok;
        }

        /// <summary>
        /// Features come back from floating-point geometry, so each coordinate is compared to 6
        /// decimal places.
        /// </summary>
        static void Near(double x, double y, double z, Point3 p) { Assert.Equal(x, p.x, 6); Assert.Equal(y, p.y, 6); Assert.Equal(z, p.z, 6); }

        [Fact]
        public void PlateYieldsItsHolesBossSlotsRectanglesAndFaces()
        {
            var p = new ExchangeModelProcessor();
            var sizes = new int[8];
            Assert.True(Start(p, "plate", sizes));
            // Counts in the order of the arrays below: 1 sphere, 3 circles, 4 cylinders, 1 cone, 2
            // rectangles, 2 slots, and 14 planes at index 7; index 6 is not read here.
            Assert.Equal(new[] { 1, 3, 4, 1, 2, 2, 0, 14 }, sizes);
            var spheres = new Sphere[sizes[0]]; var circles = new Circle[sizes[1]]; var cylinders = new Cylinder2Centers[sizes[2]];
            var cones = new Cone2Centers[sizes[3]]; var rects = new Rectangle[sizes[4]]; var slots = new Slot[sizes[5]]; var planes = new Plane[sizes[7]];
            Assert.True(p.GetAllExtractedFeaturesFunc(spheres, circles, cylinders, cones, rects, slots, planes));

            // circles: both ends of the hole, normals out of the plate, and the dimple's rim; not the boss's foot
            var hole = circles.Where(c => c.diameter == 10).OrderBy(c => c.center.z).ToArray();
            Assert.Equal(2, hole.Length);
            Near(20, 30, 0, hole[0].center); Assert.Equal(-1, hole[0].normal.z, 9);
            Near(20, 30, 10, hole[1].center); Assert.Equal(1, hole[1].normal.z, 9);
            // The dimple's sphere of radius 6, centred at z 13, meets the top face (z 10) 3 below
            // its centre, so the rim's radius is sqrt(36 - 9) = sqrt(27) and its diameter is about
            // 10.392.
            Assert.Equal(2 * Math.Sqrt(27), circles.Single(c => c.diameter != 10).diameter, 6);

            var boss = cylinders.Single(c => c.diameter == 20);
            // The boss rises 10 mm from the top face at z 10, so its axis ends are at z 10 and 20,
            // sorted because either end may be center1.
            Assert.Equal(new[] { 10.0, 20.0 }, new[] { boss.center1.z, boss.center2.z }.OrderBy(z => z));
            Assert.Equal(50, boss.center1.x, 6);
            Assert.Equal(2, cylinders.Count(c => c.diameter == 8));   // the slot's two ends
            var cone = cones.Single();
            // The pin is d12 at z 10 and tapers to d6 at z 18 (8 mm high). Both ends are rounded
            // and sorted by z, so the check does not depend on which end is center1.
            Assert.Equal(new[] { (10.0, 12.0), (18.0, 6.0) }, new[] { (Math.Round(cone.center1.z, 6), Math.Round(cone.diameter1, 6)), (Math.Round(cone.center2.z, 6), Math.Round(cone.diameter2, 6)) }.OrderBy(c => c.Item1));
            Near(85, 15, 13, spheres.Single().center); Assert.Equal(12, spheres.Single().diameter, 6);

            foreach (var s in slots)
            {
                Assert.Equal(20, s.length, 6); Assert.Equal(8, s.width, 6);
                // The slot's length of 20 is the distance between its centres at x 40 and 60, and
                // its axis runs along x.
                Assert.Equal(new[] { 40.0, 60.0 }, new[] { s.center1.x, s.center2.x }.Select(x => Math.Round(x, 6)).OrderBy(x => x));
                Assert.Equal(12, s.center1.y, 6); Assert.Equal(1, Math.Abs(s.axis.x), 9);
            }
            Assert.Equal(new[] { -1.0, 1.0 }, slots.Select(s => Math.Round(s.normal.z, 9)).OrderBy(z => z));
            foreach (var r in rects)
            {
                Assert.Equal(16, r.length_, 6); Assert.Equal(10, r.width_, 6);
                // A 16 x 10 window from (10,5) has its centre at (10 + 8, 5 + 5) = (18,10).
                // Vertices 0 and 1 span the 16 mm side.
                Assert.Equal(18, r.center.x, 6); Assert.Equal(10, r.center.y, 6);
                Assert.Equal(16, Math.Sqrt(Math.Pow(r.vertices[1].x - r.vertices[0].x, 2) + Math.Pow(r.vertices[1].y - r.vertices[0].y, 2)), 6);
            }

            // planes, and the outline of the bottom face
            var vertexSizes = new int[sizes[7]];
            Assert.True(p.GetAllPlaneVerticeSizes(vertexSizes));
            // The bottom face is the plane whose normal points down and whose zMax is 0. Its index
            // then selects its outline in the vertex calls.
            int bottom = Array.FindIndex(planes, q => q.normal.z < -0.999 && Math.Abs(q.zMax) < 1e-6);
            Assert.Equal(4, vertexSizes[bottom]);
            var outline = new Point3[vertexSizes[bottom]];
            Assert.True(p.GetAllPlaneVertices(bottom, outline));
            // The corners are formatted as text and sorted, so the order in which the library
            // lists them does not matter.
            Assert.Equal(new[] { "0,0", "0,60", "100,0", "100,60" }, outline.Select(v => $"{Math.Round(v.x, 6)},{Math.Round(v.y, 6)}").OrderBy(s => s));
            Assert.Equal(100, planes[bottom].xMax, 6);
            // Start ran without tessellation, so no points were kept.
            Assert.Equal(0, p.GetNumberOfTessalationPointsFunc());   // kept only when asked
            Assert.True(p.ReleaseFunc());
            // After ReleaseFunc the plane outlines can no longer be read.
            Assert.False(p.GetAllPlaneVerticeSizes(vertexSizes));
        }

        [Fact]
        public void TrimmedSurfaceIgesGivesTheStepFilesSphereCirclesCylindersAndCone()
        {
            string Features(string file)
            {
                var p = new ExchangeModelProcessor(); var sizes = new int[8];
                Assert.True(Start(p, file, sizes, file: file));
                var spheres = new Sphere[sizes[0]]; var circles = new Circle[sizes[1]]; var cylinders = new Cylinder2Centers[sizes[2]]; var cones = new Cone2Centers[sizes[3]];
                Assert.True(p.GetAllExtractedFeaturesFunc(spheres, circles, cylinders, cones, new Rectangle[sizes[4]], new Slot[sizes[5]], new Plane[sizes[7]]));
                p.ReleaseFunc();
                // Adding 0 turns a rounded -0 into 0, so a negative zero from one reader does not
                // make its text differ from the other's.
                string P(double x, double y, double z) => $"({Math.Round(x, 6) + 0},{Math.Round(y, 6) + 0},{Math.Round(z, 6) + 0})";
                // The two ends are sorted as text, so a cylinder or cone given in either direction
                // prints the same.
                string Ends(Point3 a, Point3 b, double da, double db) => string.Join("-", new[] { P(a.x, a.y, a.z) + da.ToString("F6"), P(b.x, b.y, b.z) + db.ToString("F6") }.OrderBy(e => e));
                // Entries are sorted so that each reader's feature order does not matter.
                // Rectangles, slots and planes are read but left out of the text.
                return string.Join(" ", spheres.Select(s => $"sphere {P(s.center.x, s.center.y, s.center.z)} d{s.diameter:F6}")
                    .Concat(circles.Select(c => $"circle {P(c.center.x, c.center.y, c.center.z)} {P(c.normal.x, c.normal.y, c.normal.z)} d{c.diameter:F6}"))
                    .Concat(cylinders.Select(c => "cylinder " + Ends(c.center1, c.center2, c.diameter, c.diameter)))
                    .Concat(cones.Select(c => "cone " + Ends(c.center1, c.center2, c.diameter1, c.diameter2))).OrderBy(e => e));
            }
            Assert.Equal(Features("plate.step"), Features("plate.igs"));
        }

        [Fact]
        public void PointsProjectOntoTheNamedCadsMeshAfterRelease()
        {
            var p = new ExchangeModelProcessor();
            // Tessellation is kept this time, under the name later passed to
            // GetProjectedPointCloudFunc.
            Assert.True(Start(p, "plate mesh", new int[8], tessellation: true));
            var nodes = new CADTessalationPoint[p.GetNumberOfTessalationPointsFunc()];
            Assert.True(nodes.Length > 100);
            Assert.Equal(nodes.Length, p.GetTessalationPointsFunc(nodes));
            // Every node lies between the bottom face (z 0) and the boss top (z 20).
            Assert.All(nodes, n => Assert.InRange(n.z_, -1e-9, 20 + 1e-9));
            p.ReleaseFunc();   // as the import does before any projection

            var points = new[] { new CADTessalationPoint { x_ = 5, y_ = 55, z_ = 15 }, new CADTessalationPoint { x_ = 5, y_ = 55, z_ = -3 },
                                 new CADTessalationPoint { x_ = 95, y_ = 5, z_ = 8 } };
            var projected = new ProjectedPoint[3];
            p.GetProjectedPointCloudFunc("plate mesh", points, 3, projected);
            // (5,55,15) lies 5 above the top face at z 10, so it lands at (5,55,10) at distance 5.
            // The point inside the plate, at z 8, is 2 below that face, which gives -2.
            Assert.Equal((5.0, 55.0, 10.0, 5.0), (Math.Round(projected[0].X, 9), Math.Round(projected[0].Y, 9), Math.Round(projected[0].Z, 9), Math.Round(projected[0].Distance, 9)));
            Assert.Equal((0.0, 3.0), (Math.Round(projected[1].Z, 9), Math.Round(projected[1].Distance, 9)));   // below the bottom: outside
            Assert.Equal((10.0, -2.0), (Math.Round(projected[2].Z, 9), Math.Round(projected[2].Distance, 9)));  // inside the plate
            // The first and third points land on the same top face, and the second lands on the
            // bottom face.
            Assert.Equal(projected[0].FaceInd, projected[2].FaceInd);
            Assert.NotEqual(projected[0].FaceInd, projected[1].FaceInd);
            Assert.True(projected[1].FaceInd >= 0);

            // A name with no mesh leaves FaceInd at -1 for the one point asked.
            p.GetProjectedPointCloudFunc("no such CAD", points, 1, projected);
            Assert.Equal(-1, projected[0].FaceInd);
        }
    }
}
