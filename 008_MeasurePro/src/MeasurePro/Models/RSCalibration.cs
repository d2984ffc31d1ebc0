/*
 * Drives a RapidScan calibration session. It builds a timestamped working folder per device serial
 * number, captures scanner and SMR data into it through MainWindowM.RapidScanControl, and launches
 * external calibration tools that read those folders. Capture and reset methods report completion
 * directly to MeasureProCommandManager.CommandFinished, while the Run* methods return a bool. The
 * variants without the "old" suffix start the tool asynchronously, stream its output into a
 * RapidScanCalibrationOutputDialog and report the result from the process Exited event. Paths, the
 * capture index, the current dialog and the running process are instance state shared by all these
 * calls; CalibrationResetIndexAndDirectory replaces the paths and restarts the index at 1.
 */
using log4net;
using MeasurePro.Dialogues;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using RapidScanInterfaceCSharpWrapper;
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public class RSCalibration
    {
        public static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Session root: a folder named from the creation timestamp plus "_RS" and the device
        /// serial number. It always ends with a backslash, so subfolder names are appended by plain
        /// concatenation.
        /// </summary>
        private string RSCalibPath;
        /// <summary>
        /// Target for scanner calibration images: one timestamped subfolder under
        /// ScannerCalibration, created by RapidScanImageCapture rather than up front.
        /// </summary>
        private string RSScannerImagePath;
        /// <summary>
        /// Holds the copied SMR list and one timestamped subfolder per SMR capture; the SMR
        /// calibration script receives it as its data folder.
        /// </summary>
        private string RSSMRDataPath;
        /// <summary>
        /// Folder of the calibration tools; the executables and the script live in its Program
        /// subfolder.
        /// </summary>
        private StringBuilder RSCalibrationProgramPath;
        /// <summary>
        /// Next capture number. It starts at 1 and is mirrored to MainWindowM.CalibIndexSelected
        /// for display.
        /// </summary>
        private int CalibrationIndex = 0;
        /// <summary>
        /// Output dialog of the latest asynchronous run; each new run closes the previous one and
        /// replaces it.
        /// </summary>
        private RapidScanCalibrationOutputDialog rapidScanCalibrationOutputDialog = null;
        /// <summary>
        /// Process of the latest asynchronous run, kept in a field so the Exited handler can read
        /// its exit code.
        /// </summary>
        private Process calibration_process = null;
        private MainWindowM MainWindowM { get; set; }

        /// <summary>
        /// Builds the session paths and creates the SMR folder (CreateDirectory also creates the
        /// missing session root). It then sets the index to 1 and copies the SMR list into the new
        /// folder. Any exception is only logged, so fields assigned after the failing step, such as
        /// RSCalibrationProgramPath, stay null and later Run* calls end in their own catch blocks.
        /// </summary>
        public RSCalibration(MainWindowM mainWindowM)
        {
            try
            {
                MainWindowM = mainWindowM;
                // Example: serial "RS0001" produces a root folder named <timestamp>_RSRS0001 with
                // a trailing backslash.
                RSCalibPath = System.IO.Path.Combine(@"D:\Calibration\" + string.Format("{0:yyyyMMdd_HHmmss}_RS", DateTime.Now) + $"{MainWindowM.RapidScanControl.RapidScanSwHwInfo.DeviceSerialNumber.ToString()}\\");
                RSSMRDataPath = RSCalibPath + "SMRCalibration\\";
                if (!System.IO.Directory.Exists(RSSMRDataPath))
                    System.IO.Directory.CreateDirectory(RSSMRDataPath);
                RSScannerImagePath = System.IO.Path.Combine(RSCalibPath + "ScannerCalibration\\", string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                if (!System.IO.Directory.Exists(RSCalibPath))
                    System.IO.Directory.CreateDirectory(RSCalibPath);
                CalibrationIndex = 1;
                MainWindowM.CalibIndexSelected = CalibrationIndex.ToString();
                CopyAllSMRTextFileToSMRCalibrationDirectory();
                // Takes the entry executable's path up to its last backslash, which is its
                // directory, and appends API\Rapidscan\Calibration.
                RSCalibrationProgramPath = new StringBuilder(System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0, System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + @"\API\Rapidscan\Calibration");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Captures one scanner image set into RSScannerImagePath, creating the folder first if
        /// needed. The current index is passed and then incremented whether or not the capture
        /// succeeds; only on result 0 is the displayed index refreshed to the next number. The
        /// outcome is reported as "Calibration Capture".
        /// </summary>
        public void RapidScanImageCapture()
        {
            int iResult = -1;
            try
            {
                if (!System.IO.Directory.Exists(RSScannerImagePath))
                    System.IO.Directory.CreateDirectory(RSScannerImagePath);
                iResult = MainWindowM.RapidScanControl.RapidScanCapture(RSScannerImagePath, CalibrationIndex++);
                if (iResult == 0)
                {
                    MainWindowM.CalibIndexSelected = CalibrationIndex.ToString();
                }
                MeasureProCommandManager.CommandFinished("Calibration Capture", iResult == 0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("Calibration Capture", false);
            }
        }

        /// <summary>
        /// Each call writes into a fresh timestamped subfolder of the SMR data folder, so repeated
        /// captures land in separate folders unless two fall in the same second. The outcome is
        /// reported under the name "Calibration Reconstruct".
        /// </summary>
        public void RapidScanCalibrationCapture()
        {
            int iResult = -1;
            try
            {
                string strCalibrationDirectory = System.IO.Path.Combine(RSSMRDataPath, string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                if (!System.IO.Directory.Exists(strCalibrationDirectory))
                    System.IO.Directory.CreateDirectory(strCalibrationDirectory);
                iResult = MainWindowM.RapidScanControl.RapidScanCalibrationCapture(strCalibrationDirectory);
                MeasureProCommandManager.CommandFinished("Calibration Reconstruct", iResult == 0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("Calibration Reconstruct", false);
            }
        }
        /// <summary>
        /// Only makes sure the SMR data folder exists; "Calibration Measure Single Point" is
        /// reported as failed on both paths, including after a successful directory check.
        /// </summary>
        public void CalibMeasureSinglePointCommandFunc()
        {
            try
            {
                if (!System.IO.Directory.Exists(RSSMRDataPath))
                    System.IO.Directory.CreateDirectory(RSSMRDataPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            MeasureProCommandManager.CommandFinished("Calibration Measure Single Point", false);
        }
        /// <summary>
        /// Starts a new session. The index goes back to 1, and a new timestamped root, SMR folder
        /// and scanner-image path are built exactly as in the constructor, while the program path
        /// is kept. Only the SMR folder is created here; the scanner-image folder appears on the
        /// next capture.
        /// </summary>
        public void CalibrationResetIndexAndDirectory()
        {
            try
            {
                CalibrationIndex = 1;
                MainWindowM.CalibIndexSelected = CalibrationIndex.ToString();
                RSCalibPath = System.IO.Path.Combine(@"D:\Calibration\" + string.Format("{0:yyyyMMdd_HHmmss}_RS", DateTime.Now) + $"{MainWindowM.RapidScanControl.RapidScanSwHwInfo.DeviceSerialNumber.ToString()}\\");
                RSSMRDataPath = RSCalibPath + "SMRCalibration\\";
                RSScannerImagePath = System.IO.Path.Combine(RSCalibPath + "ScannerCalibration\\", string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                if (!System.IO.Directory.Exists(RSSMRDataPath))
                    System.IO.Directory.CreateDirectory(RSSMRDataPath);
                // A copy failure is handled inside the copy method, so the reset is still reported
                // as successful.
                CopyAllSMRTextFileToSMRCalibrationDirectory();
                MeasureProCommandManager.CommandFinished("RSCalibration Reset Index", true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("RSCalibration Reset Index", false);
            }
        }

        /// <summary>
        /// Copies All_SMRs_RS.txt from the LaserTracker folder of the parameter directory into the
        /// SMR data folder. File.Copy is called without overwrite, so an existing target file
        /// throws, as does a missing source. Either error is logged and shown in a message box
        /// instead of propagating.
        /// </summary>
        private void CopyAllSMRTextFileToSMRCalibrationDirectory()
        {
            try
            {
                string strFilePath = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"), "All_SMRs_RS.txt");
                File.Copy(strFilePath, Path.Combine(RSSMRDataPath, "All_SMRs_RS.txt"));
                LogError.logger.Info("Copying file from" + strFilePath + " to " + Path.Combine(RSSMRDataPath, "All_SMRs_RS.txt"));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Exception while copying All_SMRs_RS.txt: " + ex.Message, "MeasurePro RapidScan Calibration Handle", MessageBoxButton.OK, MessageBoxImage.Error, false, "CopyAllSMRTextFileToSMRCalibrationDirectory", true);
            }
        }
        // For Rapidscan Calibration
        public bool RunScannerCalibration()
        {
            // Runs RapidScanCalibration.exe synchronously and returns true only for exit code 0.
            try
            {
                ProcessStartInfo startinfo = new ProcessStartInfo(Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\RapidScanCalibration.exe"));
                startinfo.WorkingDirectory = Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\");
                // Arguments are comma-separated: the image folder without its trailing backslash,
                // the RapidScan parameter folder, and the serial number with leading 'R' and 'S'
                // characters removed. TrimStart removes any run of those letters, so "RS1234"
                // becomes "1234".
                startinfo.Arguments = RSScannerImagePath.TrimEnd('\\') + ',' + Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan") + ',' + MainWindowM.RapidScanControl.RapidScanSwHwInfo.DeviceSerialNumber.TrimStart('R', 'S');
                startinfo.UseShellExecute = false;
                LogError.logger.Info($"Arguments: {startinfo.Arguments}");
                Process sr = Process.Start(startinfo);
                // Waits at most 60 seconds. If the tool is still running then, reading ExitCode
                // throws InvalidOperationException, and the catch turns that into false.
                sr.WaitForExit(60 * 1000);
                // The loading animation is hidden on both the normal and the exception path.
                MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
                return sr.ExitCode == 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
                return false;
            }
        }
        /// <summary>
        /// Synchronous SMR calibration. It runs the Python script with the SMR data folder and the
        /// LaserTracker parameter folder as arguments, logs the whole standard output, waits
        /// without a timeout and returns whether the exit code is 0.
        /// </summary>
        public bool RunSMRCalibrationold()
        {
            try
            {
                // Paths are wrapped in quotes so directories containing spaces stay single
                // arguments.
                string strProgram = "\"" + Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\RSTopPlateSMRCalib.py") + "\"";
                string strArguments = " \"" + RSSMRDataPath.TrimEnd('\\') + "\" \"" + Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker") + "\"";
                string strFullPythonPath = string.Empty;
                // A nonzero return from GetPythonInstalledPath means no interpreter path was
                // obtained.
                if (MeasureProUtilities.GetPythonInstalledPath(ref strFullPythonPath) != 0)
                {
                    LogError.logger.Info("Could not find Python.exe");
                    return false;
                }
                ProcessStartInfo startinfo = new ProcessStartInfo() { FileName = strFullPythonPath };
                if (startinfo.FileName == string.Empty)
                    return false;
                startinfo.Arguments = string.Format("{0} {1}", strProgram, strArguments);
                startinfo.WorkingDirectory = Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\");
                LogError.logger.Info($"Arguments: {startinfo.Arguments}");
                startinfo.UseShellExecute = false;
                startinfo.RedirectStandardOutput = true;
                Process sr = Process.Start(startinfo);
                using (var reader = sr.StandardOutput)
                {
                    // Output is read to the end before WaitForExit, because waiting first could
                    // block once the child fills the redirected pipe.
                    string result = reader.ReadToEnd();
                    LogError.logger.Info($"Result: {result}");
                }
                sr.WaitForExit();
                return sr.ExitCode == 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }
        /// <summary>
        /// Asynchronous SMR calibration: it returns true as soon as the Python script has started.
        /// The real result arrives later as "RS SMR Calibration" through CommandFinished from the
        /// Exited handler. A false return means the script never started, and in that case no
        /// CommandFinished is raised.
        /// </summary>
        public bool RunSMRCalibration()
        {
            try
            {
                string strProgram = "\"" + Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\RSTopPlateSMRCalib.py") + "\"";
                string strArguments = " \"" + RSSMRDataPath.TrimEnd('\\') + "\" \"" + Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker") + "\"";

                // Any dialog from an earlier run is closed before the new one is created, so the
                // field references only one dialog. The new dialog is shown by the output handler
                // when the first line arrives, not here.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (rapidScanCalibrationOutputDialog != null)
                    {
                        rapidScanCalibrationOutputDialog.Close();
                        rapidScanCalibrationOutputDialog = null;
                    }
                    rapidScanCalibrationOutputDialog = new RapidScanCalibrationOutputDialog("RapidScan SMR Caliration Dialog");
                }, true, DispatcherPriority.Normal);

                // Stored in the field so the Exited handler reads the exit code of this run;
                // starting another run replaces it.
                calibration_process = new Process();
                // Pass stream to the Python Script
                string strFullPythonPath = string.Empty;

                if (MeasureProUtilities.GetPythonInstalledPath(ref strFullPythonPath) != 0)
                {
                    // On this path the user is told, the animation is hidden and false is
                    // returned; the dialog just created stays unshown.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Please check if Python is installed on your computer and try again.", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "RunSMRCalibration", true);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return false;
                }
                calibration_process.StartInfo.FileName = strFullPythonPath;
                calibration_process.StartInfo.Arguments = string.Format("{0} {1}", strProgram, strArguments);
                LogError.logger.Info($"Arguments: {calibration_process.StartInfo.Arguments}");
                calibration_process.StartInfo.WorkingDirectory = Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\");
                calibration_process.StartInfo.UseShellExecute = false;
                calibration_process.StartInfo.RedirectStandardOutput = true;
                calibration_process.StartInfo.RedirectStandardInput = true;
                // Without EnableRaisingEvents the Exited handler would never run, and the command
                // would never be reported as finished.
                calibration_process.EnableRaisingEvents = true;
                #region Event Subscribe
                // Output events arrive on a background thread, so every dialog access goes through
                // InvokeUIAction. Each line first makes sure the dialog is shown, then appends the
                // text with a newline and logs it.
                calibration_process.OutputDataReceived += delegate (object sender, DataReceivedEventArgs e)
                {
                    try
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            if (!rapidScanCalibrationOutputDialog.IsActive)
                            {
                                rapidScanCalibrationOutputDialog.Show();
                            }
                        }, true, DispatcherPriority.Normal);
                        string strMessage = e.Data + "\n";
                        if (!string.IsNullOrEmpty(strMessage))
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                rapidScanCalibrationOutputDialog.UpdateText(strMessage);
                                LogError.logger.Info($"Result: {strMessage}");
                            }, true, DispatcherPriority.Normal);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    }
                };
                // Hides the animation and reports success only for exit code 0; if reading the
                // result throws, the command is reported as failed.
                calibration_process.Exited += delegate (object sender, EventArgs e)
                {
                    try
                    {
                        LoadingAnimationModel.Instance.HideAnimation();
                        // EventCallBack
                        bool bResult = calibration_process.ExitCode == 0;
                        MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("RS SMR Calibration", bResult);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("RS SMR Calibration", false);
                        LoadingAnimationModel.Instance.HideAnimation();
                    }
                };
                #endregion Event Subscribe
                calibration_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                calibration_process.StartInfo.CreateNoWindow = true;
                calibration_process.Start();
                // Asynchronous reading must begin after Start and needs the RedirectStandardOutput
                // set above; without this call no OutputDataReceived events fire.
                calibration_process.BeginOutputReadLine();                
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                LoadingAnimationModel.Instance.HideAnimation();
                return false;
            }
        }
        /// <summary>
        /// Synchronous extension tube calibration: runs ExSMR2Top4SMR.exe and waits up to 30
        /// seconds. As in RunScannerCalibration, a tool still running after the timeout makes
        /// ExitCode throw, and the method returns false.
        /// </summary>
        public bool RunExtensionTubeCalibrationold()
        {
            try
            {
                ProcessStartInfo startinfo = new ProcessStartInfo(Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\ExSMR2Top4SMR.exe"));
                startinfo.WorkingDirectory = Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\");
                startinfo.UseShellExecute = false;
                // The LaserTracker parameter folder is passed twice, separated by a comma rather
                // than a space.
                startinfo.Arguments = Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker") + ',' + Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker");
                LogError.logger.Info($"Arguments: {startinfo.Arguments}");
                Process sr = Process.Start(startinfo);
                sr.WaitForExit(30 * 1000);
                return sr.ExitCode == 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Asynchronous counterpart of RunExtensionTubeCalibrationold, built like RunSMRCalibration
        /// but launching the executable directly instead of through Python. A true return only
        /// means the process started; the result is reported as "RS Tube Calibration" from the
        /// Exited handler.
        /// </summary>
        public bool RunExtensionTubeCalibration()
        {
            try
            {
                string strFileName= Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\ExSMR2Top4SMR.exe");

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (rapidScanCalibrationOutputDialog != null)
                    {
                        rapidScanCalibrationOutputDialog.Close();
                        rapidScanCalibrationOutputDialog = null;
                    }
                    rapidScanCalibrationOutputDialog = new RapidScanCalibrationOutputDialog("RapidScan Extension Tube Caliration Dialog");
                }, true, DispatcherPriority.Normal);

                calibration_process = new Process();
                calibration_process.StartInfo.FileName = strFileName;
                if (calibration_process.StartInfo.FileName == string.Empty)
                    return false;
                // Same two comma-separated arguments as the synchronous variant.
                calibration_process.StartInfo.Arguments = Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker") + ',' + Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker");
                LogError.logger.Info($"Arguments: {calibration_process.StartInfo.Arguments}");
                calibration_process.StartInfo.WorkingDirectory = Path.Combine(RSCalibrationProgramPath.ToString(), "Program\\");
                calibration_process.StartInfo.UseShellExecute = false;
                calibration_process.StartInfo.RedirectStandardOutput = true;
                calibration_process.StartInfo.RedirectStandardInput = true;
                calibration_process.EnableRaisingEvents = true;
                #region Event Subscribe
                // Same output relay as the SMR run: each line shows the dialog if needed, then
                // appends and logs the text through InvokeUIAction.
                calibration_process.OutputDataReceived += delegate (object sender, DataReceivedEventArgs e)
                {
                    try
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            if (!rapidScanCalibrationOutputDialog.IsActive)
                            {
                                rapidScanCalibrationOutputDialog.Show();
                            }
                        }, true, DispatcherPriority.Normal);
                        string strMessage = e.Data + "\n";
                        if (!string.IsNullOrEmpty(strMessage))
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                rapidScanCalibrationOutputDialog.UpdateText(strMessage);
                                LogError.logger.Info($"Result: {strMessage}");
                            }, true, DispatcherPriority.Normal);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    }
                };
                // Reports success only for exit code 0; an exception while reading it reports
                // failure instead.
                calibration_process.Exited += delegate (object sender, EventArgs e)
                {
                    try
                    {
                        LoadingAnimationModel.Instance.HideAnimation();
                        // EventCallBack
                        bool bResult = calibration_process.ExitCode == 0;
                        MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("RS Tube Calibration", bResult);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error($"Exception Message: {ex.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                        MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("RS Tube Calibration", false);
                    }
                };
                #endregion Event Subscribe
                calibration_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                calibration_process.StartInfo.CreateNoWindow = true;
                // Start comes before BeginOutputReadLine here too, because asynchronous reading
                // can only begin on a started process.
                calibration_process.Start();
                calibration_process.BeginOutputReadLine();
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }
    }
}
