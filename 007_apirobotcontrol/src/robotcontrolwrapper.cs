/*
 * Wraps a native robot-control library behind RobotControlInterface, so callers can load a robot
 * library, connect, read positions and speed, and send moves without touching P/Invoke.
 * RobotControl declares each native export as a private static extern and implements the interface
 * explicitly. Every interface member passes its arguments straight to the matching export and
 * returns that result unchanged. Nothing is cached or checked on the managed side.
 * librobotcontrol.dll is only located on the first call to one of its exports, so SetDllDirectory
 * has to run before that call when the DLL lies outside the default search path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace api.robot_control
{

    /// <summary>
    /// Integer results are native status codes that are passed through without interpretation, and
    /// the getter arrays receive their values in place from native code.
    /// </summary>
    public interface RobotControlInterface
    {
        /// <summary>
        /// robot_name and path reach native code as ANSI strings, and the native bool result is
        /// returned as is.
        /// </summary>
        bool LoadRobotLibrary(StringBuilder robot_name, StringBuilder path);
        void FreeRobotLibrary();
        int ConnectRobot(StringBuilder ip, StringBuilder port_num);
        int DisconnectRobot();
        bool IsRobotConnected();
        int StepInToProgram();
        int HomeTheRobot();
        int RobotStoppedMoving();
        int GetTcpSpeed(double[] tcp_speed);
        int GetActualjointPositions(double[] joints_position);
        int GetTargetjointPositions(double[] joints_position);
        int getActualTCPPosition(double[] tcp_position);
        int MoveJ(double[] q);
        int MoveL(double[] q);
        void SetDllDirectory(string lpPathName);
        int StartRobotProgram(StringBuilder fileName);
        int StepIn();
    }

    public class RobotControl : RobotControlInterface
    {
        /// <summary>
        /// This is a bare file name, so Windows finds the DLL through the process DLL search path,
        /// which SetDllDirectory extends.
        /// </summary>
        const string robot_control_dll_ = "librobotcontrol.dll";

        /// <summary>
        /// Windows API call that adds a folder to the process DLL search path; the wrapper below
        /// ignores its bool result.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// A StringBuilder marshals as a writable ANSI char buffer. The I1 return maps a one-byte
        /// native bool, because default bool marshalling expects a four-byte value.
        /// </summary>
        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]//format StringBuilder---> char*
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool LoadRobotLibrary(StringBuilder dll_name, StringBuilder dll_path);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeRobotLibrary();

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int ConnectRobot(StringBuilder ip, StringBuilder port);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DisconnectRobot();

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]   //format bool---> bool
        private static extern bool IsRobotConnected();

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int StepInToProgram();

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int HomeTheRobot();

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int RobotStoppedMoving();

        /// <summary>
        /// The array goes to native code as a pointer to its first element, with no length. The
        /// caller must therefore allocate at least as many elements as the native function writes,
        /// and [In][Out] makes those writes visible in the managed array.
        /// </summary>
        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetTcpSpeed([In][Out] double[] q);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetActualjointPositions([In][Out] double[] q);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetTargetjointPositions([In][Out] double[] q);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int getActualTCPPosition([In][Out] double[] q);

        /// <summary>
        /// Move targets go in through the same array-pointer convention as the getters, so the same
        /// sizing rule applies.
        /// </summary>
        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int MoveJ([In][Out] double[] q);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int MoveL([In][Out] double[] q);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private static extern int StartRobotProgram(StringBuilder program_name);

        [DllImport(robot_control_dll_, CallingConvention = CallingConvention.Cdecl)]
        private static extern int StepIn();

        public RobotControl()
        {
        }

        ~RobotControl()
        {
        }

        /// <summary>
        /// Inside an explicit interface implementation, the simple name binds to the private static
        /// extern and not back to this method, so each member makes one native call with no
        /// recursion.
        /// </summary>
        bool RobotControlInterface.LoadRobotLibrary(StringBuilder robot_name, StringBuilder path)
        {
            return LoadRobotLibrary(robot_name, path);
        }


        void RobotControlInterface.FreeRobotLibrary()
        {
            FreeRobotLibrary();
        }

        int RobotControlInterface.ConnectRobot(StringBuilder ip, StringBuilder port_num)
        {
            return ConnectRobot(ip, port_num);
        }

        int RobotControlInterface.DisconnectRobot()
        {
            return DisconnectRobot();
        }
        bool RobotControlInterface.IsRobotConnected()
        {
            return IsRobotConnected();
        }
        int RobotControlInterface.StepInToProgram()
        {
            return StepInToProgram();
        }
        int RobotControlInterface.HomeTheRobot()
        {
            return HomeTheRobot();
        }
        int RobotControlInterface.RobotStoppedMoving()
        {
            return RobotStoppedMoving();
        }
        int RobotControlInterface.GetTcpSpeed(double[] val)
        {
            return GetTcpSpeed(val);
        }
        int RobotControlInterface.GetActualjointPositions(double[] val)
        {
            return GetActualjointPositions(val);
        }
        int RobotControlInterface.GetTargetjointPositions(double[] val)
        {
            return GetTargetjointPositions(val);
        }
        int RobotControlInterface.getActualTCPPosition(double[] val)
        {
            return getActualTCPPosition(val);
        }
        int RobotControlInterface.MoveJ(double[] val)
        {
            return MoveJ(val);
        }
        int RobotControlInterface.MoveL(double[] val)
        {
            return MoveL(val);
        }

        /// <summary>
        /// This calls the kernel32 import, not itself. It only changes where librobotcontrol.dll is
        /// loaded from if it runs before the first call into that library.
        /// </summary>
        void RobotControlInterface.SetDllDirectory(String lpPathName)
        {
            try
            {
                SetDllDirectory(lpPathName);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// fileName is sent as an ANSI char*, so characters outside the current code page are not
        /// preserved.
        /// </summary>
        int RobotControlInterface.StartRobotProgram(StringBuilder fileName)
        {
            return StartRobotProgram(fileName);
        }

        int RobotControlInterface.StepIn()
        {
            return StepIn();
        }

    }

}
