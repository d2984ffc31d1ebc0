/*
 * Tests the Ladar wrapper through LadarInterface on one shared device object on index 0. Each test
 * object connects in its constructor, collecting every TaskResult the device reports, and
 * disconnects in Dispose, so each test starts connected. Calls are checked for 0 on success and
 * non-zero on failure, then their values are read back: jogged angles, settings and weather, a
 * measured point, scan lines against filtered points, snapshot pixels against video bytes, and
 * generated paths. Two tests cover disconnection: calls failing with no data, and a late finalizer
 * of an older object on the same index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Xunit;

namespace LadarInterfaceCSharpWrapper.Tests
{
    public class LadarTests : IDisposable
    {
        // Ladar's constructor only stores the device index, but its catch names System.Windows.MessageBox (WPF), which
        // Mono cannot load; the device is therefore made without running it: index 0, as new Ladar(0) stores.
        static readonly LadarInterface Device = (LadarInterface)FormatterServices.GetUninitializedObject(typeof(Ladar));
        /// <summary>
        /// Locked on every access because the device adds results from its own thread.
        /// </summary>
        readonly List<TaskResult> tasks = new List<TaskResult>();
        /// <summary>
        /// Kept in a field so the same delegate is passed again in the finalizer test and stays
        /// referenced while the test object lives.
        /// </summary>
        readonly TaskUpdateCallBack taskCallBack;

        public LadarTests()
        {
            taskCallBack = (ref TaskResult result, IntPtr caller) => { lock (tasks) tasks.Add(result); };
            // The temp folder serves for both path arguments; the IP address is read back in the
            // connect test.
            Assert.Equal(0, Device.ConnectDevice(taskCallBack, IntPtr.Zero, Path.GetTempPath(), "127.0.0.1", Path.GetTempPath()));
        }

        /// <summary>
        /// Runs after every test, including those that have already disconnected.
        /// </summary>
        public void Dispose() => Device.DisconnectDevice();

        // The device reports a task from a thread of its own after the call that started it has returned.
        bool Reported(TaskMode task) => SpinWait.SpinUntil(() => { lock (tasks) return tasks.Exists(t => t.task == task && t.success); }, 5000);

        /// <summary>
        /// Compares each coordinate after rounding to 3 decimal places, so 1200.0004 and 1200.0001
        /// both match 1200.
        /// </summary>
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
            // Waits up to five seconds for a successful connect report.
            Assert.True(Reported(TaskMode.TaskMode_Connect));
            Assert.Equal(0, Device.GetDeviceInformation(out DeviceInformation info));
            // The address comes back as a fixed char array padded with NULs, which are trimmed
            // before comparing.
            Assert.Equal("127.0.0.1", new string(info.connected_ip_address).TrimEnd('\0'));
        }

        [Fact]
        public void JogTo_IsShownInRealTimeData()
        {
            Assert.Equal(0, Device.JogTo(0.5f, 0.25f));
            var data = new RealTimeData();
            Assert.Equal(0, Device.GetRealTimeData(ref data));
            // Exact equality: the angles come back as the same floats that were passed.
            Assert.Equal(0.5f, data.az);
            Assert.Equal(0.25f, data.el);
        }

        [Fact]
        public void SettingsAndWeather_AreReadBack()
        {
            var change = new LadarGuiSettings { quality = LadarGuiSettings.QualitySettings.High, unit = LadarGuiSettings.MeasurementUnits.US_Customary };
            Assert.Equal(0, Device.SetLadarGuiSettings(ref change));
            Assert.Equal(0, Device.GetLadarGuiSettings(out LadarGuiSettings after));
            Assert.Equal(LadarGuiSettings.QualitySettings.High, after.quality);
            Assert.Equal(LadarGuiSettings.MeasurementUnits.US_Customary, after.unit);
            // Arguments are temperature, pressure and humidity, in the order they are read back.
            Assert.Equal(0, Device.SetWeatherStationData(23.5f, 99000f, 0.4f));
            var weather = new WeatherStationData();
            Assert.Equal(0, Device.GetWeatherStationData(ref weather));
            Assert.Equal(23.5f, weather.air_temperature);
            Assert.Equal(99000f, weather.air_pressure);
            Assert.Equal(0.4f, weather.air_humidity);
        }

        [Fact]
        public void SetPoint_MeasuresWhereTheBeamWasSent()
        {
            var target = new Vector3(1200f, -300f, 450f);
            Assert.Equal(0, Device.SetPoint(target, 10));
            var measured = new Vector3();
            Assert.Equal(0, Device.GetMeasuredPoint(ref measured));
            Near(target, measured);
        }

        [Fact]
        public void StartScan_HandsEachLineToTheCallerAndTheFilteredPointsAreSizedFromTheDevice()
        {
            // Ladar.ScanLineCallback copies each native line into a managed ScanLine; GetFilteredScanDataPoints asks
            // for the count, then fills an array of that size.
            ScanPathPoint At(float x, float y, float z, bool scan) => new ScanPathPoint { position = new ScanPathPoint.ScanPathPosition(new Vector3(x, y, z), 1000f), is_scan = scan };
            // The path starts at y -5 and ends at z 8, so the first scanned point and the last one
            // mark its two ends.
            ScanPathPoint[] path = { At(1000f, -5f, 0f, false), At(1000f, 5f, 0f, true), At(1000f, 5f, 8f, true) };
            var lines = new List<ScanLine>();
            // Lines are added without waiting or locking, so they must all arrive before StartScan
            // returns.
            Assert.Equal(0, Device.StartScan(new ScanSettings(5), path, path.Length, (ref ScanLine line, IntPtr p) => lines.Add(line), IntPtr.Zero));
            Assert.NotEmpty(lines);
            // The last point of the last line sits at size_of_the_array - 1, not at the end of its
            // points array.
            ScanPoint first = lines[0].points[0], last = lines[lines.Count - 1].points[lines[lines.Count - 1].size_of_the_array - 1];
            Assert.Equal(-5.0, first.y, 3);
            Assert.Equal(8.0, last.z, 3);
            ScanPoint[] points = null;
            int count = 0;
            // Starts with no array and a count of 0; the method gets the size itself.
            Assert.Equal(0, Device.GetFilteredScanDataPoints(ref points, ref count));
            // The filtered points equal every line's points joined in order.
            Assert.Equal(lines.SelectMany(l => l.points), points);
        }

        [Fact]
        public void StartToolballScan_ReportsTheScanItWasAskedFor()
        {
            var results = new List<ToolballScanResults>();
            ToolballScanDataCallback callback = (ref ToolballScanResults r, IntPtr p) => results.Add(r);
            Assert.Equal(0, Device.SetToolballScanDataCallback(callback, IntPtr.Zero));
            var ball = new ScanParamsToolBall { radius = 19.05f, focussed_center_point = new Vector3(2000f, 100f, 50f), line_spacing = 2f, settings = new ScanSettings(5), scan_identifier = 42 };
            Assert.Equal(0, Device.StartToolballScan(ball));
            // Exactly one result, delivered before StartToolballScan returned.
            var result = Assert.Single(results);
            Assert.Equal(42, result.scan_identifier);
            Assert.Equal(19.05f, result.sphere_radius);
        }

        [Fact]
        public void GetSnapshotImage_UnpacksTheCameraBytesRowByRow()
        {
            // Two steps (size, then bytes), three bytes a pixel row by row: the same bytes the video stream hands over.
            var img = new SnapshotImage();
            Assert.Equal(0, Device.GetSnapshotImage(ref img));
            Assert.Equal(0, Device.GetVideoStreamImage(out byte[] frame, out uint w, out uint h));
            Assert.Equal((int)w, img.width);
            Assert.Equal((int)h, img.height);
            // Three bytes a pixel: a 4 by 2 frame has 24 bytes.
            Assert.Equal(w * h * 3, (uint)frame.Length);
            // Flattening the pixels as r, g, b in order gives back the frame bytes.
            Assert.Equal(frame, img.pixels.SelectMany(p => new[] { p.r, p.g, p.b }));
        }

        [Fact]
        public void GeneratePlanarPathOfflineForRectangle_ReturnsThePathOrNothing()
        {
            var rect = new ScanParamsRectangleCSharp { centre = new Vector3(0f, 0f, 500f), length = 20f, width = 10f, direction_vector = new Vector3(0f, 0f, 1f), line_spacing = 2.5f };
            Assert.Equal(0, Device.GeneratePlanarPathOfflineForRectangle(rect, true, out ScanPathPoint[] path));
            Assert.NotEmpty(path);
            // Every point lies in the rectangle's plane at z 500, its normal being the z axis.
            Assert.All(path, p => Assert.Equal(500f, p.position.point.z, 3));   // sized from the device and filled
            rect.line_spacing = 0f;
            // A line spacing of 0 makes generation fail and leaves the path null.
            Assert.NotEqual(0, Device.GeneratePlanarPathOfflineForRectangle(rect, true, out path));
            Assert.Null(path);
        }

        [Fact]
        public void ADisconnectedDeviceCollectedLater_LeavesTheNewConnectionOnItsSlot()
        {
            // A second device object on index 0 connects and disconnects; then Device connects again and the
            // collector runs the second object's finalizer.
            var old = (LadarInterface)FormatterServices.GetUninitializedObject(typeof(Ladar));
            // Device must let go of index 0 before the second object connects on it.
            Assert.Equal(0, Device.DisconnectDevice());
            Assert.Equal(0, old.ConnectDevice(taskCallBack, IntPtr.Zero, Path.GetTempPath(), "127.0.0.1", Path.GetTempPath()));
            Assert.Equal(0, old.DisconnectDevice());
            Assert.Equal(0, Device.ConnectDevice(taskCallBack, IntPtr.Zero, Path.GetTempPath(), "127.0.0.1", Path.GetTempPath()));
            // Runs the finalizer now by reflection, after Device has reconnected, instead of
            // whenever the collector gets to it.
            typeof(Ladar).GetMethod("Finalize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(old, null);
            // Stops the collector from running the same finalizer a second time later.
            GC.SuppressFinalize(old);
            // The old object's finalizer must not have disconnected the newer connection.
            Assert.NotEqual(0, Device.IsDeviceConnected());
        }

        [Fact]
        public void CallsWhileDisconnected_FailWithNoData()
        {
            Assert.Equal(0, Device.DisconnectDevice());
            Assert.Equal(0, Device.IsDeviceConnected());
            Assert.NotEqual(0, Device.JogTo(0.1f, 0.1f));
            Assert.NotEqual(0, Device.GetVideoStreamImage(out byte[] frame, out _, out _));
            // On failure the frame holds a single element rather than being null.
            Assert.Single(frame);
            ScanPoint[] points = null;
            int count = 0;
            Assert.NotEqual(0, Device.GetFilteredScanDataPoints(ref points, ref count));
            // On failure the points array stays null.
            Assert.Null(points);
        }
    }
}
