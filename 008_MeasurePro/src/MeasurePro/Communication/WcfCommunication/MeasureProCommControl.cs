/*
 * Answers robot-control interface calls by forwarding them to the application model held in the
 * static MainWinM, which must be assigned before any call can reach it; while it is null, goHome,
 * setPlan and stepRun return false. setPlan forwards the plan name, derives a part number from a
 * text line and, when that part's script file exists, loads the script and sets the static
 * bHasScript flag. execPlan and CheckExecStatus read that flag, so setPlan must run before them.
 * getErrorCode turns the shared application status into an ErrorStatus integer.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using System;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;

namespace MeasurePro.Communication.WcfCommunication
{
    public class MeasureProCommControl : InterfaceRobot
    {
        /// <summary>
        /// Static, so all instances share one model; it is assigned from outside this class and
        /// read on each call.
        /// </summary>
        public static MainWindowM MainWinM = null;
        /// <summary>
        /// Evaluated once, when the type is first used: the parent of the working directory at that
        /// moment plus "\Parts\Part". A later change of working directory does not move it, and a
        /// part number is appended to it later.
        /// </summary>
        public static string partDir = Directory.GetParent(Directory.GetCurrentDirectory()).FullName + "\\Parts\\Part";

        public bool goHome()
        {
            if(MainWinM != null)
            {
                MainWinM.RobotControl.RobotGoHome();
                return true;
            }

            return false;
        }

        public bool setPlan(string planName)
        {
            if (MainWinM != null)
            {
                MainWinM.RobotControl.SetPlan(planName);
                // The plan has already been forwarded before this check, so a missing
                // AutoParts.xml in the working directory returns false after SetPlan has run.
                if (!File.Exists(Directory.GetCurrentDirectory() + @"\AutoParts.xml"))
                {
                    return false;
                }

                string lineToSearch = "";
                if (lineToSearch == null)
                {
                    MessageBox.Show("The part name search failed. Please make sure there is a part using the current robot path.", "MeasurePro");
                    return false;
                }

                // Removes every non-digit character; for example, "Part 12 path" becomes "12",
                // which is then parsed as the part number.
                string str = Regex.Replace(lineToSearch, @"[^\d]", "");
                int num = 0;
                // When no number parses, bHasScript keeps its value from an earlier call and the
                // method still returns true.
                if (Int32.TryParse(str, out num))
                {
                    // For part 12 the path is partDir + "12\Part_12_Script.apispt", which is the
                    // Part12 folder under Parts.
                    if (File.Exists(partDir + num.ToString() + "\\Part_" + num.ToString() + "_Script.apispt"))
                    {
                        bHasScript = true;
                        MainWinM.ScriptHandle.Load(partDir + num.ToString() + "\\Part_" + num.ToString() + "_Script.apispt");
                    }
                    else
                    {
                        bHasScript = false;
                    }

                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shared by all instances. Only setPlan sets it, execPlan and CheckExecStatus read it, and
        /// it stays false until a script file has been found.
        /// </summary>
        static bool bHasScript = false;

        public bool execPlan(bool bCubeCalib = false)
        {
            // Runs the queued script only when setPlan loaded one; the method returns true whether
            // or not a script ran.
            if(bHasScript)
            {
                MainWinM.ScriptHandle.RunQueue(false);
            }

            return true;
        }

        public bool stopPlan()
        {
            return true;
        }

        public bool stepRun()
        {
            if (MainWinM != null)
            {
                MainWinM.RobotControl.RobotRunStep();
                return true;
            }

            return false;
        }

        public int getNumOfStepsofPlan()
        {
            return 10;
        }

        public int CheckExecStatus()
        {
            // Returns 0 only while a loaded script reports ScriptEnable as true. With no script,
            // or once ScriptEnable is false, the result is 1.
            int ret = 0;

            if(bHasScript)
            {
                if (MainWinM.ScriptHandle.ScriptEnable)
                {
                    ret = 0;
                }
                else
                {
                    ret = 1;
                }
            }
            else
            {
                ret = 1;
            }

            return ret;
        }

        public int getErrorCode()
        {
            ErrorStatus statusCode = ErrorStatus.ERROR_NONE; ;    

            // Fail is split on the third entry of statusList (index 2): 0 gives
            // ERROR_IXTEVIO_FAILED and any other value gives ERROR_RECOVERED_FAILED. UnMonitored
            // and any undefined value fall to ERROR_UNKNOWN.
            switch (RapidScanUtility.appStatus)
            {
                case (API.Globals.DeviceStatusCode.Fail):
                    if (RapidScanUtility.statusList[2] == 0)
                    {
                        statusCode = ErrorStatus.ERROR_IXTEVIO_FAILED;
                    }
                    else
                    {
                        statusCode = ErrorStatus.ERROR_RECOVERED_FAILED;
                    }
                    break;
                case (API.Globals.DeviceStatusCode.Normal):
                    statusCode = ErrorStatus.ERROR_NONE;
                    break;
                case (API.Globals.DeviceStatusCode.Resetting):
                    statusCode = ErrorStatus.ERROR_RECOVERING;
                    break;
                default:
                    statusCode = ErrorStatus.ERROR_UNKNOWN;
                    break;
            }

            // The caller receives the integer value of the chosen ErrorStatus member.
            return (int)statusCode;
        }

        //RS API
        public bool RSLoadSettings()
        { return true; }

        public bool RestartIxteVioSBC()
        { return true; }

        public bool RestartIxteVioApp()
        { return true; }

        public bool RestartIxteVioCamera()
        { return true; }

        public int Calibration()
        { return 0;
        }

        public int getDeviceError(int index)
        { return 0; }

        public int AutoLeftRight()
        { return 0; }

        public int GetExecLineNumber()
        { return 10; }

        public string ReservedInterce1(string param, int option)
        {
            if (MainWinM != null)
            {
            }

            return "";
        }

        public double ReservedInterce2(string param, int option)
        {
            return 0;
        }
    }
}
