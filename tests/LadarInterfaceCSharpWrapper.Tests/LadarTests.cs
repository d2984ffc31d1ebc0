using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Xunit;

namespace LadarInterfaceCSharpWrapper.Tests
{
    public class LadarTests : IDisposable
    {
        // Ladar's constructor only stores the device index, but its catch names System.Windows.MessageBox (WPF), which
        // Mono cannot load; the device is therefore made without running it: index 0, as new Ladar(0) stores.
        static readonly LadarInterface Device = (LadarInterface)FormatterServices.GetUninitializedObject(typeof(Ladar));
        readonly List<TaskResult> tasks = new List<TaskResult>();
        readonly TaskUpdateCallBack taskCallBack;

        public LadarTests()
        {
            taskCallBack = (ref TaskResult result, IntPtr caller) => { lock (tasks) tasks.Add(result); };
            Assert.Equal(0, Device.ConnectDevice(taskCallBack, IntPtr.Zero, Path.GetTempPath(), "127.0.0.1", Path.GetTempPath()));
        }

        public void Dispose() => Device.DisconnectDevice();

        // The device reports a task from a thread of its own after the call that started it has returned.
        bool Reported(TaskMode task) => SpinWait.SpinUntil(() => { lock (tasks) return tasks.Exists(t => t.task == task && t.success); }, 5000);

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        [Fact]
        public void ConnectDevice_ConnectsAndReportsTheConnectTask()
        {
            Assert.NotEqual(0, Device.IsDeviceConnected());
            Assert.True(Reported(TaskMode.TaskMode_Connect));
            Assert.Equal(0, Device.GetDeviceInformation(out DeviceInformation info));
            Assert.Equal("127.0.0.1", new string(info.connected_ip_address).TrimEnd('\0'));
        }

        [Fact]
        public void JogToAndJogBy_MoveTheBeamShownInRealTimeData()
        {
            Assert.Equal(0, Device.JogTo(0.5f, 0.25f));
            Assert.Equal(0, Device.JogBy(0.1f, -0.05f));
            var data = new RealTimeData();
            Assert.Equal(0, Device.GetRealTimeData(ref data));
            Assert.Equal(0.6f, data.az, 5);
            Assert.Equal(0.2f, data.el, 5);
            Assert.True(data.distance_valid);
        }

        [Fact]
        public void SetLadarGuiSettings_ChangesOnlyTheFieldsGiven()
        {
            Assert.Equal(0, Device.GetLadarGuiSettings(out LadarGuiSettings before));
            var change = new LadarGuiSettings { quality = LadarGuiSettings.QualitySettings.High, unit = LadarGuiSettings.MeasurementUnits.US_Customary };
            Assert.Equal(0, Device.SetLadarGuiSettings(ref change));
            Assert.Equal(0, Device.GetLadarGuiSettings(out LadarGuiSettings after));
            Assert.Equal(LadarGuiSettings.QualitySettings.High, after.quality);
            Assert.Equal(LadarGuiSettings.MeasurementUnits.US_Customary, after.unit);
            Assert.Equal(before.scan_resolution, after.scan_resolution);
            Assert.Equal(0, Device.SetWeatherStationData(23.5f, 99000f, 0.4f));
            var weather = new WeatherStationData();
            Assert.Equal(0, Device.GetWeatherStationData(ref weather));
            Assert.Equal(23.5f, weather.air_temperature);
            Assert.Equal(0.4f, weather.air_humidity);
        }

        [Fact]
        public void SetPointAndGetPoint_MeasureWhereTheBeamWasSent()
        {
            var target = new Vector3(1200f, -300f, 450f);
            Assert.Equal(0, Device.SetPoint(target, 10));
            var measured = new Vector3();
            Assert.Equal(0, Device.GetMeasuredPoint(ref measured));
            Near(target, measured);
            var second = new Vector3(800f, 600f, -100f);
            Assert.Equal(0, Device.PointTo3d(second));
            Assert.True(Reported(TaskMode.TaskMode_PointTo3d));
            Assert.Equal(0, Device.GetPoint(10));
            Assert.Equal(0, Device.GetMeasuredPoint(ref measured));
            Near(second, measured);
            Assert.True(Reported(TaskMode.TaskMode_GetPoint));
        }

        [Fact]
        public void StartScan_HandsEveryScanLineOfTheGeneratedPathToTheCaller()
        {
            var circle = new ScanParamsCircleCSharp { circle_centre = new Vector3(1000f, 0f, 0f), circle_radius = 10f, direction_vector = new Vector3(1f, 0f, 0f), line_spacing = 5f };
            Assert.Equal(0, Device.GeneratePlanarPathForCircle(ref circle));
            int size = 100;
            var path = new ScanPathPoint[size];
            Assert.Equal(0, Device.GetGeneratedPath(path, ref size));
            Assert.Equal(10, size); // lines 5 mm apart over 2 x 10 mm: 5 lines of 2 points
            var lines = new List<ScanLine>();
            Assert.Equal(0, Device.StartScan(new ScanSettings(5), path, size, (ref ScanLine line, IntPtr p) => lines.Add(line), IntPtr.Zero));
            Assert.Equal(5, lines.Count); // one line per scanned segment
            Assert.Equal(path[0].position.point.y, (float)lines[0].points[0].y, 3);
            Assert.Equal(path[1].position.point.y, (float)lines[0].points[lines[0].size_of_the_array - 1].y, 3);
            int count = 0;
            ScanPoint[] points = null;
            Assert.Equal(0, Device.GetFilteredScanDataPoints(ref points, ref count));
            Assert.Equal(50, count);
            Assert.Equal(lines[4].points[9].z, points[49].z);
        }

        [Fact]
        public void StartScan_WithNoPath_ScansThePathTheDeviceHolds()
        {
            // The ribbon's Start Scan (LADARHandle.StartScan without a path) sends null and 0.
            var circle = new ScanParamsCircleCSharp { circle_centre = new Vector3(1000f, 0f, 0f), circle_radius = 10f, direction_vector = new Vector3(1f, 0f, 0f), line_spacing = 5f };
            Assert.Equal(0, Device.GeneratePlanarPathForCircle(ref circle));
            var lines = new List<ScanLine>();
            Assert.Equal(0, Device.StartScan(new ScanSettings(5), null, 0, (ref ScanLine line, IntPtr p) => lines.Add(line), IntPtr.Zero));
            Assert.Equal(5, lines.Count);
        }

        [Fact]
        public void StartToolballScan_ReportsTheBallWhereTheScanWasFocussed()
        {
            var results = new List<ToolballScanResults>();
            ToolballScanDataCallback callback = (ref ToolballScanResults r, IntPtr p) => results.Add(r);
            Assert.Equal(0, Device.SetToolballScanDataCallback(callback, IntPtr.Zero));
            var ball = new ScanParamsToolBall { radius = 19.05f, focussed_center_point = new Vector3(2000f, 100f, 50f), line_spacing = 2f, settings = new ScanSettings(5), scan_identifier = 42 };
            Assert.Equal(0, Device.StartToolballScan(ball));
            var result = Assert.Single(results);
            Assert.Equal(42, result.scan_identifier);
            Near(ball.focussed_center_point, result.sphere_center);
            var cloud = new Vector3[result.pointcloud_size];
            Assert.Equal(0, Device.GetToolballPointClouds(cloud));
            var d = new Vector3(cloud[7].x - 2000f, cloud[7].y - 100f, cloud[7].z - 50f);
            Assert.Equal(19.05, Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z), 2);
        }

        [Fact]
        public void GetSnapshotImage_ReadsTheCameraImageInTwoSteps()
        {
            Assert.Equal(0, Device.ControlFlashLight(true));
            var img = new SnapshotImage();
            Assert.Equal(0, Device.GetSnapshotImage(ref img));
            Assert.Equal(img.width * img.height, img.pixels.Length);
            Assert.Equal(200, img.pixels[0].r); // exposure 1 plus the flash light
            Assert.Equal(0, Device.GetVideoStreamImage(out byte[] frame, out uint w, out uint h));
            Assert.Equal(w * h * 3, (uint)frame.Length);
        }

        [Fact]
        public void GeneratePlanarPathOfflineForRectangle_ReturnsThePathInOneCall()
        {
            var rect = new ScanParamsRectangleCSharp { centre = new Vector3(0f, 0f, 500f), length = 20f, width = 10f, direction_vector = new Vector3(0f, 0f, 1f), line_spacing = 2.5f };
            Assert.Equal(0, Device.GeneratePlanarPathOfflineForRectangle(rect, true, out ScanPathPoint[] path));
            Assert.Equal(10, path.Length);
            Assert.Equal(500f, path[0].position.point.z, 3);
        }

        [Fact]
        public void DisconnectDevice_LeavesTheDeviceDisconnected()
        {
            Assert.Equal(0, Device.DisconnectDevice());
            Assert.Equal(0, Device.IsDeviceConnected());
        }

        [Fact]
        public void CallsWhileDisconnected_FailWithAReadableError()
        {
            Device.DisconnectDevice();
            int error = Device.JogTo(0.1f, 0.1f);
            Assert.NotEqual(0, error);
            var message = new StringBuilder(256);
            Device.GetErrorMessage(error, message);
            Assert.Equal("Device not connected", message.ToString());
        }
    }
}
