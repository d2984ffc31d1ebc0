using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using API.Globals;
using MeasurePro.InteropWrappers;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using Xunit;
using MPErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;

namespace MeasurePro.Tests
{
    /// <summary>
    /// Laser radar stitched into a laser tracker combo: LADARHandle (MultiplyLD2LTAccMatrixWithLTAccMatrix) stores the
    /// radar-to-tracker matrix and its inverse under the radar's name; every measured point and normal goes through them.
    /// </summary>
    public class StitchingTests : IDisposable
    {
        const string Radar = "LR-test";
        // 90 degrees about Z, then moved to (10, 20, 30), row-major as the handle stores it; and its inverse
        static readonly double[] Forward = { 0, -1, 0, 10, 1, 0, 0, 20, 0, 0, 1, 30, 0, 0, 0, 1 };
        static readonly double[] Inverse = { 0, 1, 0, -20, -1, 0, 0, 10, 0, 0, 1, -30, 0, 0, 0, 1 };

        static void Same(double x, double y, double z, Point3D p)
        {
            Assert.Equal(x, p.X, 9);
            Assert.Equal(y, p.Y, 9);
            Assert.Equal(z, p.Z, 9);
        }

        [Fact]
        public void ARadarPointGoesIntoTheTrackerFrameAndBack()
        {
            MeasureProUtilities.StitchTransformationMatrix[Radar] = (double[])Forward.Clone();
            MeasureProUtilities.StitchTransformationMatrixInverse[Radar] = (double[])Inverse.Clone();

            var point = new Point3D(1, 2, 3);
            MeasureProUtilities.StitchPoint(point, Radar);
            Same(8, 21, 33, point);
            Assert.True(MeasureProUtilities.InversePoint(point, out Point3D back, Radar));
            Same(1, 2, 3, back);

            var normal = new Vector3D(1, 0, 0);          // normals turn, they are not moved
            MeasureProUtilities.RotateNormals(normal, Radar);
            Same(0, 1, 0, new Point3D(normal));
            Assert.True(MeasureProUtilities.InverseRotateNormals(normal, out Vector3D normalBack, Radar));
            Same(1, 0, 0, new Point3D(normalBack));
        }

        [Fact]
        public void ARadarWithoutAUsableMatrixKeepsItsOwnFrame()
        {
            MeasureProUtilities.StitchTransformationMatrix[Radar] = new double[12];   // not a 4x4
            double x = 1, y = 2, z = 3;
            MeasureProUtilities.StitchPoint(ref x, ref y, ref z, Radar);
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { x, y, z });

            MeasureProUtilities.StitchPoint(new Point3D(4, 5, 6), out Point3D moved, "never stitched");
            Same(4, 5, 6, moved);
        }

        public void Dispose()
        {
            MeasureProUtilities.StitchTransformationMatrix.Remove(Radar);
            MeasureProUtilities.StitchTransformationMatrixInverse.Remove(Radar);
        }
    }

    /// <summary>
    /// Offline laser radar: a tool-ball scan without the instrument (LADARHandle, offline mode) asks for points on the half
    /// of the ball that faces the radar.
    /// </summary>
    public class OfflineScanTests
    {
        [Fact]
        public void SimulatedToolBallPointsLieOnTheHalfFacingTheRadar()
        {
            var focus = new Point3D(100, 50, 20);
            var radar = new Point3D(2000, 50, 20);
            var center = new Point3D(0, 0, 0);
            List<Point3D> points = LDOfflineSimulationHandle.GeneratePointsOnHalfSphere(focus, radar, ref center, 12.7, 500);

            Assert.Equal(500, points.Count);
            Assert.Equal(12.7, Math.Sqrt(Math.Pow(focus.X - center.X, 2) + Math.Pow(focus.Y - center.Y, 2) + Math.Pow(focus.Z - center.Z, 2)), 3);   // the ball's centre, not the aimed point
            foreach (Point3D p in points)
            {
                double dx = p.X - center.X, dy = p.Y - center.Y, dz = p.Z - center.Z;
                Assert.Equal(12.7, Math.Sqrt(dx * dx + dy * dy + dz * dz), 3);
                Assert.True(dx > -1e-3, "a point on the far side of the ball");   // the radar looks along -X
            }
        }
    }

    /// <summary>
    /// Tracker settings (LaserTrackerViewModel.LaserTrackerIP): an address is taken only when valid, and the tracker's
    /// ixteVio unit is then addressed in the same subnet at .236.
    /// </summary>
    public class InstrumentAddressTests
    {
        [Fact]
        public void AValidTrackerAddressGivesItsUnitAddress()
        {
            Assert.Equal(MPErrorCode.MP_TASK_SUCCESS, MeasureProUtilities.IsIPAddressValid("192.168.0.10"));
            Assert.Equal(MPErrorCode.MP_TASK_SUCCESS, MeasureProUtilities.ReplaceLastOctetOfIP("192.168.0.10", 236, out string unit));
            Assert.Equal("192.168.0.236", unit);
            Assert.True(MeasureProUtilities.IsStringValidIP("127.0.0.1"));   // the radar's address check
        }

        [Fact]
        public void AnAddressThatIsNoIPv4AddressIsRefusedAndKept()
        {
            Assert.Equal(MPErrorCode.MP_IP_NOT_VALID, MeasureProUtilities.IsIPAddressValid("192.168.10"));
            Assert.Equal(MPErrorCode.MP_IP_NOT_VALID, MeasureProUtilities.IsIPAddressValid("tracker"));
            Assert.Equal(MPErrorCode.MP_IP_NOT_VALID, MeasureProUtilities.ReplaceLastOctetOfIP("fe80::1", 236, out string unit));
            Assert.Equal("fe80::1", unit);
            Assert.False(MeasureProUtilities.IsStringValidIP("192.168.0.01"));
            Assert.False(MeasureProUtilities.IsStringValidIP("192.168.0.256"));
        }
    }

    /// <summary>
    /// The support file (MainWindowM.GenerateSupportFileAndOpenDirectoryFunc): the last lines of each log go into a new folder.
    /// </summary>
    public class SupportFileTests
    {
        [Fact]
        public void TheLastLinesOfEachLogAreCollectedAndAMissingLogIsSkipped()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mp-support-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string log = Path.Combine(dir, "MeasurePro.log");
            File.WriteAllLines(log, Enumerable.Range(1, 10).Select(i => "line " + i));
            string folder = null;
            try
            {
                folder = CFileHandle.ExtractLastLinesFromAFileAndCreateANewFile(new List<string> { log, Path.Combine(dir, "LADARLogging.log") }, 3);
                string[] collected = Directory.GetFiles(folder);
                Assert.Single(collected);
                Assert.StartsWith("MeasurePro", Path.GetFileName(collected[0]));
                Assert.Equal(new[] { "line 8", "line 9", "line 10" }, File.ReadAllLines(collected[0]));
                Assert.Equal(10, File.ReadAllLines(log).Length);   // the log itself is left as it was
            }
            finally
            {
                Directory.Delete(dir, true);
                if (folder != null && Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// RapidScan reconstruction settings (ReconstructSettings.SaveFile): settings filled in without a file loaded are
    /// written as a new file with the root ParseNode reads.
    /// </summary>
    public class ReconstructSettingsTests
    {
        [Fact]
        public void SettingsThatNeverLoadedAFileAreSavedToANewOne()
        {
            string path = Path.Combine(Path.GetTempPath(), "mp-reconstruct-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                new MeasurePro.DialoguesModels.ReconstructSettings { UseSSE = "1", Sunstate = 2 }.SaveFile(path);
                System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load(path);
                Assert.Equal("opencv_storage", root.Name.LocalName);
                Assert.Equal("1", (string)root.Element("UseSSE"));
                Assert.Equal("2", (string)root.Element("Sunstate"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    /// <summary>
    /// Report statistics (ReportStatisticsViewModel.SelectedStatProp): the property chosen by its shown name is the one
    /// that name stands for.
    /// </summary>
    public class ReportPropertyTests
    {
        [Fact]
        public void EachPropertyIsFoundAgainByItsShownName()
        {
            foreach (ReportItemProperty prop in Enum.GetValues(typeof(ReportItemProperty)))
                if (prop.ReportItemPropertyToString() is string shown)   // a property the statistics offer
                    Assert.Equal(prop, shown.ToReportItemPropertyFromString());
        }
    }

    /// <summary>
    /// Error logging (LogError.LogException, as MethodDictionary.GetData calls it): with the usual Error threshold the
    /// message reaches the log.
    /// </summary>
    public class LogErrorTests
    {
        [Fact]
        public void AnExceptionIsLoggedAtTheErrorThreshold()
        {
            var repository = log4net.LogManager.CreateRepository("errors-" + Guid.NewGuid().ToString("N"));
            var memory = new log4net.Appender.MemoryAppender { Threshold = log4net.Core.Level.Error };
            log4net.Config.BasicConfigurator.Configure(repository, memory);
            MeasurePro.Utilities.ErrorHandle.LogError.LogException(log4net.LogManager.GetLogger(repository.Name, "test"), "threw");
            Assert.Equal("threw", Assert.Single(memory.GetEvents()).RenderedMessage);
        }
    }

    /// <summary>
    /// API data read back in another form: a colour as normalised channels (PointColor.GetColorAsList) and a point
    /// through its ISerializable members (PointInPointCloud).
    /// </summary>
    public class ApiDataTests
    {
        [Fact]
        public void NormalisedColourChannelsAreFractionsOf255()
        {
            var colour = new PointColor(255, 204, 51);
            Assert.Equal(new[] { 1.0, 0.8, 0.2 }, colour.GetColorAsList(ColorFormat.NormalizedValues).Select(c => Math.Round((double)c, 6)));
            Assert.Equal(new[] { 255.0, 204, 51 }, colour.GetColorAsList(ColorFormat.EightBitImage).Select(c => (double)c));
        }

        [Fact]
        public void APointReadsBackWhatItWrites()
        {
            var point = new PointInPointCloud(new Point3D(1, 2, 3), new Vector3D(0, 0, 1), new PointColor(10, 20, 30));
            var info = new System.Runtime.Serialization.SerializationInfo(typeof(PointInPointCloud), new System.Runtime.Serialization.FormatterConverter());
            var context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.File);
            ((System.Runtime.Serialization.ISerializable)point).GetObjectData(info, context);
            var back = (PointInPointCloud)Activator.CreateInstance(typeof(PointInPointCloud), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { info, context }, null);
            Assert.Equal(point.GetPosition(), back.GetPosition());
            Assert.Equal(new byte[] { 10, 20, 30 }, back.PointCloudColors.GetColorAsList());
        }
    }

    /// <summary>
    /// Project files (TreeModel's loaders; the path and report loaders use TypeNameConverterForBinarySerializerLADARPath,
    /// which falls back on the same check): what the program writes reads back, a type it never writes is refused.
    /// </summary>
    public class ProjectFileTests
    {
        static byte[] Write(object value)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, value);
            return stream.ToArray();
        }

        static object Read(byte[] file, SerializationBinder binder) => new BinaryFormatter { Binder = binder }.Deserialize(new MemoryStream(file));

        [Fact]
        public void AProjectFileReadsBackAndOtherTypesAreRefused()
        {
            // the camera file, as UpdateAndDeleteProjectFiles writes it, and values the saved classes hold
            var camera = (HoopsCameraDetails)Read(Write(new HoopsCameraDetails { CameraPosition = new Point3D(1, 2, 3), Width = 4 }), new ProjectFileSerializationBinder());
            Assert.Equal(new[] { 3.0, 4 }, new[] { camera.CameraPosition.Z, camera.Width });
            var held = new object[] { new Dictionary<ReportItemProperty, bool> { { default, true } }, new HashSet<string> { "a" }, new List<ulong> { 1 },
                MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseIdentity(3), new StringBuilder("LaserTracker"), new LadarInterfaceCSharpWrapper.ScanPathPoint[1] };
            Assert.Equal(held.Length, ((object[])Read(Write(held), new ProjectFileSerializationBinder())).Length);

            foreach (var binder in new SerializationBinder[] { new ProjectFileSerializationBinder(), new TypeNameConverterForBinarySerializerLADARPath() })
            {
                Assert.Throws<SerializationException>(() => Read(Write(new Hashtable { { "a", 1 } }), binder));
                Assert.Throws<SerializationException>(() => Read(Write(new KeyValuePair<string, Uri>("a", new Uri("http://example.com/"))), binder));
            }
        }
    }
}
