using System;
using Xunit;

namespace laser_tracker_driver_wrapper.Tests
{
    public class LaserTrackerDriverWrapperTests : IDisposable
    {
        readonly LaserTrackerDriverWrapper tracker = new LaserTrackerDriverWrapper();
        int smartButtonPresses;
        /// <summary>
        /// Held in a field, so the delegate stays referenced for the whole test and not only during
        /// ConnectFunc.
        /// </summary>
        readonly SmartButtonCallBack smartButton;

        public LaserTrackerDriverWrapperTests()
        {
            // Stores the count passed in instead of adding to it, so two triggers must report 2.
            smartButton = presses => smartButtonPresses = presses;
            // The library has to be loaded before ConnectFunc can succeed.
            Assert.True(tracker.LoadTrackerLibraryFunc(TrackerType.RADIAN_PLUS));
            Assert.Equal(0, tracker.ConnectFunc("", "127.0.0.1", true, smartButton));
        }

        public void Dispose()
        {
            // Also runs after a test that has already disconnected, as the last fact does.
            tracker.DisconnectFunc();
            tracker.FreeTrackerLibraryFunc();
        }

        [Fact]
        public void Connect_ReachesTheTrackerAndItsSmartButton()
        {
            Assert.True(tracker.IsConnectedFunc());
            Assert.Equal(0, tracker.TrackerCommandTriggerFunc());
            Assert.Equal(0, tracker.TrackerCommandTriggerFunc());
            Assert.Equal(2, smartButtonPresses);
        }

        [Fact]
        public void PointTo_IsShownInRealTimeData()
        {
            // Positions are compared to 4 decimal places.
            var target = new PointToTarget { x = 2.0f, y = 1.0f, z = 0.5f };
            Assert.Equal(0, tracker.PointToFunc(target, true));
            var rt = new REALTIME_INFO();
            Assert.Equal(0, tracker.GetRTDataFunc(ref rt));
            Assert.Equal(2.0f, rt.Current_Position_X, 4);
            Assert.Equal(1.0f, rt.Current_Position_Y, 4);
            Assert.Equal(0.5f, rt.Current_Position_Z, 4);
        }

        [Fact]
        public void SigmaMeasurement_FillsTheCallersArrays()
        {
            // The position set here is the one the sigma result must report.
            tracker.PointToFunc(new PointToTarget { x = 3.0f, y = -1.0f, z = 0.25f }, true);
            Assert.Equal(0, tracker.StartSigmaMeasureFunc(1000, 3));
            var result = new double[3];
            var angles = new double[3];
            // done and valid start false, so the assertion only passes if the call sets them.
            bool done = false, valid = false, acc = true;
            double average = -1, max = -1, rms = -1;
            Assert.Equal(0, tracker.GetSigmaMeasurementFunc(result, ref done, ref valid, ref average, ref max, ref rms, angles, ref acc));
            Assert.True(done && valid);
            Assert.Equal(3.0, result[0], 4);
            Assert.Equal(-1.0, result[1], 4);
            Assert.Equal(0.25, result[2], 4);
        }

        [Fact]
        public void VirtualLevel_IsKeptAndReportedBack()
        {
            Assert.Equal(0, tracker.ApplyVirtualLevelFunc(new[] { 0.001, -0.002, 0.0 }));
            var frame = new double[3];
            Assert.Equal(0, tracker.GetT3VirtualLevelFrameFunc(frame));
            Assert.Equal(new[] { 0.001, -0.002, 0.0 }, frame);
        }

        [Fact]
        public void Scanning_FillsAsManyLinesAsStopScanningCounts()
        {
            Assert.Equal(0, tracker.StartScanningFunc());
            Assert.True(tracker.IsScanningFunc());
            // Moves made while scanning; the last leaves the head at (1, 0.5, 0).
            tracker.PointToFunc(new PointToTarget { x = 1.0f }, false);
            tracker.PointToFunc(new PointToTarget { x = 1.0f, y = 0.5f }, false);
            uint remaining = 0;
            // remaining receives the number of lines, which sizes the buffer below.
            Assert.Equal(0, tracker.StopScanningFunc(ref remaining));
            Assert.True(remaining > 1);
            var lines = new ScanLine[remaining];
            Assert.Equal(0, tracker.GetRemainingScannedDataFunc(lines));
            ScanLine last = lines[remaining - 1];
            Assert.Equal(1.0f, last.pts[last.size - 1].x, 4);
            Assert.Equal(0.5f, last.pts[last.size - 1].y, 4);
            // Line indexes are consecutive, for example a first index of 5 and 3 lines give a last
            // index of 7.
            Assert.Equal(lines[0].line_index + (int)remaining - 1, last.line_index);
        }

        [Fact]
        public void SinglePointProbing_CallsBackAndGivesTheTip()
        {
            tracker.PointToFunc(new PointToTarget { x = 0.0f, y = 2.0f, z = 0.0f }, true);
            bool measured = false;
            AccMeasureCallBack callBack = () => measured = true;
            Assert.Equal(0, tracker.StartSinglePointProbingFunc(5, callBack));
            // The callback has already run by the time StartSinglePointProbingFunc returns.
            Assert.True(measured);
            // matrix holds 16 values, a 4x4.
            double[] tip = new double[3], deviation = new double[3], direction = new double[3], matrix = new double[16];
            Assert.Equal(0, tracker.GetSinglePointProbingMeasurementFunc(tip, deviation, direction, matrix));
            Assert.Equal(2.0, tip[1], 4);
        }

        [Fact]
        public void Disconnect_LeavesTheTrackerDisconnected()
        {
            Assert.Equal(0, tracker.DisconnectFunc());
            Assert.False(tracker.IsConnectedFunc());
        }
    }
}
