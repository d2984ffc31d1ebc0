// Stands in for the Siasun robot SDK (RobotSdkWrapperMethods) that 011's SiasunRobotInterface calls: a controller that keeps what it is sent and reports it back; nothing moves.
// The jobs taught on the controller are the lines of SiasunJobs.txt beside this library.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace RobotSdkWrapperMethods
{
    /// <summary>
    /// Every call returns 0 on success or a negative code that ErrorCode turns into text.
    /// </summary>
    public static class RobotSdkWrapper
    {
        class Robot
        {
            public bool PowerOn, SafeDoorOn = true, Running;
            public string OpenJob;
            public readonly byte[] UO = new byte[256];
        }

        const int NotInitialised = -1, BadAddress = -2, UnknownRobot = -3, NoSuchJob = -4, NotReady = -5;
        static readonly Dictionary<int, string> errors = new Dictionary<int, string>
        {
            { NotInitialised, "SDK not initialised" }, { BadAddress, "Invalid robot address" },
            { UnknownRobot, "Unknown robot id" }, { NoSuchJob, "Job not found" }, { NotReady, "Robot not ready" }
        };
        static readonly Dictionary<int, Robot> robots = new Dictionary<int, Robot>();
        static bool initialised;
        static int nextId = 1;

        /// <summary>
        /// The jobs stored on the controller, as taught on its pendant: one name a line of the
        /// jobs file, read each time the controller is asked for them.
        /// </summary>
        static string[] JobNames()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(RobotSdkWrapper).Assembly.Location), "SiasunJobs.txt");
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray() : new string[0];
        }

        public static int RobotInit()
        {
            initialised = true;
            return 0;
        }

        public static string ErrorCode(int code)
        {
            return errors.TryGetValue(code, out string text) ? text : "Error " + code;
        }

        public static int ConnectUDP(string ip, short port)
        {
            if (!initialised) return NotInitialised;
            if (!IPAddress.TryParse(ip, out _) || port <= 0) return BadAddress;
            robots[nextId] = new Robot();
            return nextId++;
        }

        public static int Disconnect(int id)
        {
            return robots.Remove(id) ? 0 : UnknownRobot;
        }

        public static int Send_PowerOn(int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            r.PowerOn = true;
            return 0;
        }

        public static int Send_SafeDoorOFF(int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            r.SafeDoorOn = false;
            return 0;
        }

        public static int Send_Stop(int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            r.Running = false;
            return 0;
        }

        public static int ReadJobNameList(ref string[] jobs, ref int count, int id)
        {
            if (!robots.ContainsKey(id)) return UnknownRobot;
            jobs = JobNames();
            count = jobs.Length;
            return 0;
        }

        public static int OpenJob(string name, int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            if (!JobNames().Contains(name)) return NoSuchJob;
            r.OpenJob = name;
            return 0;
        }

        /// <summary>
        /// Runs the open job; the robot must be powered with the safe door signal off.
        /// </summary>
        public static int Send_Start(int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            if (r.OpenJob == null || !r.PowerOn || r.SafeDoorOn) return NotReady;
            r.Running = true;
            return 0;
        }

        public static int WriteUO(int port, byte value, int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            r.UO[port] = value;
            return 0;
        }

        /// <summary>
        /// A running job finishes its step when its output is read and, as the jobs MeasurePro
        /// drives do, clears that output to 0 as the step-done signal.
        /// </summary>
        public static int ReadUO(int port, ref byte value, int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            if (r.Running)
            {
                r.Running = false;
                r.UO[port] = 0;
            }
            value = r.UO[port];
            return 0;
        }

        /// <summary>
        /// 1 while the main job runs, 0 when it is stopped.
        /// </summary>
        public static int Read_MainJobRun(int id)
        {
            if (!robots.TryGetValue(id, out Robot r)) return UnknownRobot;
            return r.Running ? 1 : 0;
        }
    }
}
