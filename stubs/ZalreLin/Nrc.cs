// Stands in for the ZalreLin (NRC) robot controller SDK that 008's RobotM calls (Nrc, JointPos, Tool, Work): a controller that keeps what it is sent (connection, servo power, mode, positions, job) and reports it back; nothing moves.
using System;
using System.Collections.Generic;
using System.Net;

namespace ZalreLin
{
    /// <summary>The tool frame a CarPos is given in.</summary>
    public class Tool { }

    /// <summary>The work (user) frame a CarPos is given in.</summary>
    public class Work { }

    /// <summary>A target of joint or Cartesian values as the controller takes them.</summary>
    public class JointPos
    {
        private readonly double[] values;

        public JointPos(double[] values)
        {
            this.values = (double[])values.Clone();
        }

        public double[] TranArray()
        {
            return (double[])values.Clone();
        }
    }

    /// <summary>
    /// The controller calls. Calls that act return 0, or -1 when the controller refuses (not
    /// connected, servo off, not in Run mode). Modes: 0 Teach, 1 Remote, 2 Run. Running state:
    /// 0 stopped, 1 paused, 2 running. Positions are kept per coordinate (0 joints, 1 Cartesian);
    /// a move reaches its target at once and converts nothing between the coordinates.
    /// </summary>
    public static class Nrc
    {
        private const int Refused = -1, RunMode = 2, Running = 2, Stopped = 0;
        private static readonly object sync = new object();
        private static readonly Dictionary<int, double[]> positions = new Dictionary<int, double[]>();
        private static bool connected, servoOn;
        private static int mode, runningState;
        private static string dllDirectory, robotAddress, job;

        /// <summary>The folder the native controller libraries are loaded from (kept; the stand-in loads none).</summary>
        public static void SetDllDirectory(string path)
        {
            lock (sync) dllDirectory = path;
        }

        /// <summary>Connects to the controller at the address given; false for an address that is not an IP address.</summary>
        public static bool connect_robot(string ip)
        {
            lock (sync)
            {
                connected = IPAddress.TryParse(ip, out _);
                robotAddress = connected ? ip : null;
                return connected;
            }
        }

        public static int servo_power_on()
        {
            lock (sync)
            {
                if (!connected) return Refused;
                servoOn = true;
                return 0;
            }
        }

        /// <summary>Switching the servo off stops a running job.</summary>
        public static int servo_power_off()
        {
            lock (sync)
            {
                if (!connected) return Refused;
                servoOn = false;
                runningState = Stopped;
                return 0;
            }
        }

        public static int get_current_mode()
        {
            lock (sync) return connected ? mode : Refused;
        }

        /// <summary>Leaving Run mode stops a running job.</summary>
        public static int set_current_mode(int newMode)
        {
            lock (sync)
            {
                if (!connected || newMode < 0 || newMode > RunMode) return Refused;
                mode = newMode;
                if (mode != RunMode) runningState = Stopped;
                return 0;
            }
        }

        public static int get_robot_running_state()
        {
            lock (sync) return connected ? runningState : Refused;
        }

        /// <summary>Starts the named job; the controller must be in Run mode with the servo on. It runs until stopped.</summary>
        public static int run_job(string jobName)
        {
            lock (sync)
            {
                if (!connected || !servoOn || mode != RunMode || string.IsNullOrEmpty(jobName)) return Refused;
                job = jobName;
                runningState = Running;
                return 0;
            }
        }

        public static int stop_job()
        {
            lock (sync)
            {
                if (!connected) return Refused;
                runningState = Stopped;
                return 0;
            }
        }

        /// <summary>Fills pos with the position in the coordinate asked for (0 joints, 1 Cartesian), as far as both reach.</summary>
        public static int get_current_position(double[] pos, int coord)
        {
            lock (sync)
            {
                if (!connected) return Refused;
                if (positions.TryGetValue(coord, out double[] current))
                    Array.Copy(current, pos, Math.Min(current.Length, pos.Length));
                else
                    Array.Clear(pos, 0, pos.Length);
                return 0;
            }
        }

        /// <summary>Joint-interpolated move to pos, given in coordinate coord, at vel percent of full speed.</summary>
        public static int robot_movj(double[] pos, int vel, int coord) => Move(pos, vel, coord);

        /// <summary>Linear move to pos, given in coordinate coord, at vel percent of full speed.</summary>
        public static int robot_movl(double[] pos, int vel, int coord) => Move(pos, vel, coord);

        private static int Move(double[] pos, int vel, int coord)
        {
            lock (sync)
            {
                if (!connected || !servoOn || runningState != Stopped || vel < 1 || vel > 100) return Refused;
                positions[coord] = (double[])pos.Clone();
                return 0;
            }
        }
    }
}
