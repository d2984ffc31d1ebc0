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
        readonly TaskUpdateCallBack callBack;
        readonly string dir = Path.Combine(Path.GetTempPath(), "rapidscan-tests-" + Guid.NewGuid().ToString("N"));

        public RapidScanTests()
        {
            Directory.CreateDirectory(dir);
            callBack = (ref TaskResult result, IntPtr caller) => tasks.Add(result);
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
            var serial = new StringBuilder(64);
            Assert.Equal(0, Scanner.GetDeviceSerialNumber(serial));
            Assert.Equal("RS-STANDIN", serial.ToString());
        }

        [Fact]
        public void GetCameraInformation_CountsTheFramesGrabbed()
        {
            CameraInfo left = new CameraInfo(), right = new CameraInfo();
            Assert.Equal(0, Scanner.GetCameraInformation(ref left, ref right));
            int before = left.frame_count;
            byte[] l = new byte[3 * 2432 * 2048], r = new byte[3 * 2432 * 2048];
            int width = 0, height = 0;
            Assert.Equal(0, Scanner.ControlProjectorsForVideoStream(1));
            Assert.Equal(0, Scanner.GetCameraImages(l, r, ref width, ref height));
            Assert.Equal(2432, width);
            Assert.Equal(2048, height);
            Assert.Equal(0, Scanner.GetCameraInformation(ref left, ref right));
            Assert.True(left.valid && right.valid);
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
            Assert.Equal(set, read);
        }

        [Fact]
        public void StartScan_ReconstructsTheAreaOfInterest()
        {
            SmallArea();
            Assert.Equal(0, Scanner.StartScan(new StringBuilder(dir), 7));
            Assert.Contains(tasks, t => t.task == TaskMode.Reconstruction && t.error_code == 0);
            uint surfaceSize = 0, boundarySize = 0;
            Assert.Equal(0, Scanner.GetScanPointCloudsSize(ref surfaceSize, ref boundarySize));
            var surface = new Point3D[surfaceSize];
            var boundary = new Point3D[boundarySize];
            int scanId = -1;
            Assert.Equal(0, Scanner.GetScanPointCloudsInRSFrame(surface, surfaceSize, boundary, boundarySize, ref scanId));
            Assert.Equal(7, scanId);
            // 243.1 mm x 10 mm sampled every 2 mm: 122 x 6 points, the outer ring of them is the boundary
            Assert.Equal(480u, surfaceSize);
            Assert.Equal(252u, boundarySize);
            Assert.Equal(2.0f, surface[1].x - surface[0].x, 4);
            Assert.Equal(480, File.ReadAllLines(Path.Combine(dir, "pointcloud_7.xyz")).Length);
        }

        [Fact]
        public void DisconnectDevice_LeavesTheHeadDisconnected()
        {
            Assert.Equal(0, Scanner.DisconnectDevice());
            Assert.False(Scanner.IsDeviceConnected());
        }

        [Fact]
        public void CallsWhileDisconnected_FailWithAReadableError()
        {
            Scanner.DisconnectDevice();
            int error = Scanner.StartScan(null, -1);
            Assert.NotEqual(0, error);
            var message = new StringBuilder(256);
            Assert.Equal(0, Scanner.GetErrorDescription(ref error, message));
            Assert.Equal("RapidScan not connected", message.ToString());
        }
    }
}
