/*
 * Tests drive the RapidScan wrapper through one scanner object shared by the whole run. xUnit
 * builds a new class instance for each test, so each test gets its own temp directory and its own
 * result list, and connects with a callback that appends every task result to that list. Dispose
 * disconnects the scanner and deletes the directory. SmallArea reads the current configuration,
 * changes the resolution and area of interest, and writes it back so scans cover a small region. A
 * separate class checks the column order of ConfigurationParameters.ToString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace RapidScanInterfaceCSharpWrapper.Tests
{
    public class RapidScanTests : IDisposable
    {
        // One instance for the run: RapidScan's finalizer calls the library-wide Destroy.
        static readonly IRapidScanInterface Scanner = new RapidScan();
        readonly List<TaskResult> tasks = new List<TaskResult>();
        /// <summary>
        /// Kept in a field so the delegate handed to ConnectDevice lives as long as the test
        /// instance that receives its results.
        /// </summary>
        readonly TaskUpdateCallBack callBack;
        readonly string dir = Path.Combine(Path.GetTempPath(), "rapidscan-tests-" + Guid.NewGuid().ToString("N"));

        public RapidScanTests()
        {
            Directory.CreateDirectory(dir);
            callBack = (ref TaskResult result, IntPtr caller) => tasks.Add(result);
            // A return of 0 means success here, as in every scanner call below; the directory goes
            // in as a StringBuilder.
            Assert.Equal(0, Scanner.ConnectDevice(callBack, IntPtr.Zero, new StringBuilder(dir)));
        }

        public void Dispose()
        {
            Scanner.DisconnectDevice();
            Directory.Delete(dir, true);
        }

        ConfigurationParameters SmallArea()
        {
            var p = new ConfigurationParameters();
            Assert.Equal(0, Scanner.GetConfigurationParameters(ref p));
            p.point_clouds_resolution = 2.0f;
            // With manual_aoi set to 1, rows 0 to 100 bound the area that gets scanned.
            p.manual_aoi = 1;
            p.aoi_start_row = 0;
            p.aoi_end_row = 100; // 10 mm at 0.1 mm per row
            Scanner.SetConfigurationParameters(p);
            return p;
        }

        [Fact]
        public void ConnectDevice_ConnectsTheHead()
        {
            Assert.True(Scanner.IsDeviceConnected());
        }

        [Fact]
        public void GetCameraImages_FillsBothImagesAndCountsTheFrame()
        {
            CameraInfo left = new CameraInfo(), right = new CameraInfo();
            Assert.Equal(0, Scanner.GetCameraInformation(ref left, ref right));
            int before = left.frame_count;
            // Each buffer holds 3 bytes per pixel for a 2432 x 2048 image, and the reported width
            // and height must fit inside it.
            byte[] l = new byte[3 * 2432 * 2048], r = new byte[3 * 2432 * 2048];
            int width = 0, height = 0;
            Assert.Equal(0, Scanner.ControlProjectorsForVideoStream(1));
            Assert.Equal(0, Scanner.GetCameraImages(l, r, ref width, ref height));
            Assert.InRange(3 * width * height, 1, l.Length);
            // A nonzero last byte of the reported region shows the image was filled to its end,
            // not just at its start.
            Assert.NotEqual(0, l[3 * width * height - 1]);
            Assert.NotEqual(0, r[3 * width * height - 1]);
            Assert.Equal(0, Scanner.GetCameraInformation(ref left, ref right));
            Assert.True(left.valid && right.valid);
            // frame_count must rise by exactly one across the single GetCameraImages call.
            Assert.Equal(before + 1, left.frame_count);
        }

        [Fact]
        public void SetConfigurationParameters_IsReadBack()
        {
            var set = SmallArea();
            set.led_exposure = 77;
            set.sphere_scalefactor = 1.25f;
            Scanner.SetConfigurationParameters(set);
            var read = new ConfigurationParameters();
            Assert.Equal(0, Scanner.GetConfigurationParameters(ref read));
            // Every field, including the two changed here and those SmallArea set, must read back
            // equal to what was written.
            Assert.Equal(set, read);
        }

        [Fact]
        public void StartScan_ReconstructsAtTheResolutionSetAndHandsTheCloudsOver()
        {
            SmallArea();
            Assert.Equal(0, Scanner.StartScan(new StringBuilder(dir), 7));
            // The callback fills tasks while StartScan runs, so a successful Reconstruction result
            // is already present when it returns.
            Assert.Contains(tasks, t => t.task == TaskMode.Reconstruction && t.error_code == 0);
            uint surfaceSize = 0, boundarySize = 0;
            Assert.Equal(0, Scanner.GetScanPointCloudsSize(ref surfaceSize, ref boundarySize));
            var surface = new Point3D[surfaceSize];
            var boundary = new Point3D[boundarySize];
            int scanId = -1;
            Assert.Equal(0, Scanner.GetScanPointCloudsInRSFrame(surface, surfaceSize, boundary, boundarySize, ref scanId));
            Assert.Equal(7, scanId);
            // Neighbouring surface points must sit 2.0 apart in x, to 4 decimal places, which is
            // the resolution SmallArea set.
            Assert.Equal(2.0f, surface[1].x - surface[0].x, 4);
            Assert.NotEqual(0f, surface[surfaceSize - 1].z);
            Assert.NotEqual(0f, boundary[boundarySize - 1].z);
            // The scan leaves exactly one file in the directory, with one line per surface point.
            Assert.Equal((int)surfaceSize, File.ReadAllLines(Assert.Single(Directory.GetFiles(dir))).Length);
        }

        [Fact]
        public void DisconnectDevice_ThenScansAreRefused()
        {
            Assert.Equal(0, Scanner.DisconnectDevice());
            Assert.False(Scanner.IsDeviceConnected());
            // Dispose calls DisconnectDevice again after this test disconnects.
            Assert.NotEqual(0, Scanner.StartScan(null, -1));
        }
    }

    public class ConfigurationParametersTests
    {
        [Fact]
        public void ToString_WritesEachFieldInItsColumn()
        {
            // Each value is one more than its zero-based column. For example, 13 must land in
            // columns[12].
            var p = new ConfigurationParameters { line_smooth_window_size = 13, boundary_detection_threshold = 14, boundary_speckle_noise_size = 15, resample = 16, aoi_end_row = 19, speckle_difference = 22, low_exposure = 24 };
            string[] columns = p.ToString().Split(',');
            Assert.Equal("13", columns[12]);
            Assert.Equal("14", columns[13]);
            Assert.Equal("15", columns[14]);
            Assert.Equal("16", columns[15]);
            Assert.Equal("19", columns[18]);
            Assert.Equal("22", columns[21]);
            Assert.Equal("24", columns[23]);
        }
    }
}
