/*
 * Drives a three-step calibration guide in the main window model and runs two scanner calibrations
 * from it. The step methods only change panel visibility and width properties on MainWindowM, and
 * they keep CurrentStep between 1 and 3. CalRSCalib gathers 15 stereo image pairs and, when
 * present, tracker and board files from the current RapidScan calibration folder. It copies them
 * into a local calibration workspace, runs external calibration programs and copies their results
 * back next to the application. The infield calibration has two phases:
 * RsInfieldCalStartSphereScan is called once per pose and fills shared lists, and
 * RsInfieldCalStartCalculation later combines those lists and clears them through
 * CleanRsInfieldCalData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using MeasurePro.Hoops;
using MeasurePro.Wrappers.FeatureFitting;

using System.IO;
using MeasurePro.Utilities;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using HPS;
using MathNet.Numerics.LinearAlgebra;

namespace MeasurePro.Models
{
    public class CalibrationGuide
    {
        /// <summary>
        /// Window model whose bound properties (panel visibility, widths, selected index, messages)
        /// and controllers every method reads or writes; it is supplied once in the constructor.
        /// </summary>
        MainWindowM MainWinM;
        /// <summary>
        /// Number of capture poses; CalRSCalib expects files numbered 0 through 14 for each kind of
        /// capture.
        /// </summary>
        public const int CALIB_STEPS = 15;
        /// <summary>
        /// Guide step currently shown, kept within 1..iLastStep by PreviousStep, NextStep and
        /// StartOver.
        /// </summary>
        private int CurrentStep;
        private const int iLastStep = 3;
        /// <summary>
        /// Local calibration workspace whose Input, Program, Output and RSPARAMETERS subfolders
        /// CalRSCalib reads and writes; being static, it is fixed from the working directory when
        /// the type is initialized, not when each guide is created.
        /// </summary>
        static string sCalibDirectory = Directory.GetCurrentDirectory() + "\\RS2.0_Calib\\";
        /// <summary>
        /// These name fragments start with a backslash so they can be appended straight to a folder
        /// path; capture names get the step index and extension added, so step 3 gives
        /// "\Left_Calib3.png".
        /// </summary>
        string BoardFile = "\\08_TR_BOARD_SMRS_corTR_DAYS_001.txt";
        string TkCaptureFile = "\\11_TR_RS_SMRS_corTR_DAYS_015_";
        string lImgCaptureFile = "\\Left_Calib";
        string rImgCaptureFile = "\\Right_Calib";
        string stereoResult = "\\StereoCameraParam.xml";
        string top4Result = @"\top3smr.txt";
        string allSmrResult = @"\All_SMRs_RS.txt";
        string sJsonName = @"\MSMR_trainfile.json";
        public static string CurrentRobotPath;

        /// <summary>
        /// Prefix of the point cloud names the calculation looks up; the scan number is appended,
        /// so scan 7 is read as "RS_InfieldCal_Data_7".
        /// </summary>
        public static string rsInfieldCalName = "RS_InfieldCal_Data_";
        /// <summary>
        /// Set when a sphere scan starts and cleared by CleanRsInfieldCalData.
        /// </summary>
        public bool rsInfieldCalReady;
        int rsInfieldCalIndex;
        /// <summary>
        /// Six values; in the tracker calculation elements 0–2 are placed before the per-scan SMR
        /// coordinates and elements 3–5 after them.
        /// </summary>
        float[] rsInfieldCalSphereCenter;
        /// <summary>
        /// One 12-float entry per accepted tracker measurement: x, y, z of four SMRs in the order
        /// the tracker returned them.
        /// </summary>
        List<float[]> rsInfieldCalSmrs;
        /// <summary>
        /// Scan numbers, one per call to RsInfieldCalStartSphereScan, including calls whose SMR or
        /// robot step later failed or returned early.
        /// </summary>
        List<int> rsScanCountIndex;
        /// <summary>
        /// One 16-element robot matrix per pose, read as a column-major 4x4 in the calculation; its
        /// count is kept in step with the 1-based RsInfieldCalIndexSelected.
        /// </summary>
        List<double[]> rsInfieldCalRobotMatrix;

        public CalibrationGuide(MainWindowM _MainWinM)
        {
            // Starts on step 1 with the details panel collapsed; the widths 850/1100/300 are the
            // same collapsed set that ShowDetails restores, and index "1" is the first robot pose
            // slot to fill.
            MainWinM = _MainWinM;
            MainWinM.CalibStep1Visibility = Visibility.Visible;
            MainWinM.CalibStep2Visibility = Visibility.Hidden;
            MainWinM.CalibStep3Visibility = Visibility.Hidden;
            CurrentStep = 1;
            MainWinM.ExtensionWidth2 = 0;
            MainWinM.CalibrationGuideNormalWidth = 850;
            MainWinM.CalibrationGuideMaxWidth = 1100;
            MainWinM.CalibrationGuideMinWidth = 300;
            rsInfieldCalReady = false;
            rsInfieldCalSphereCenter = new float[6];
            rsInfieldCalSmrs = new List<float[]>();
            rsScanCountIndex = new List<int>();
            rsInfieldCalRobotMatrix = new List<double[]>();
            MainWinM.RsInfieldCalIndexSelected = "1";
            MainWinM.CalibrationMessage = "Calibration Message";
        }

        public void CalMeasure()
        {
        }

        public void StepMeasure()
        {
        }

        /// <summary>
        /// Moves one step back and restores the previous panel's visibility; step 1 returns without
        /// change. Going from step 3 to step 2 also expands the details panel, as NextStep does
        /// when entering step 2.
        /// </summary>
        public void PreviousStep()
        {
            if (CurrentStep == 1)
            {
                return;
            }
            else if (CurrentStep == 2)
            {
                MainWinM.CalibStep1Visibility = Visibility.Visible;
                MainWinM.CalibStep2Visibility = Visibility.Hidden;

            }
            else if (CurrentStep == 3)
            {
                MainWinM.CalibStep2Visibility = Visibility.Visible;
                MainWinM.CalibStep3Visibility = Visibility.Hidden;
                ShowDetails_Show();
            }

            // Reached only from steps 2 and 3, so CurrentStep never drops below 1.
            CurrentStep--;
        }

        /// <summary>
        /// Moves one step forward; at iLastStep (3) it returns unchanged, so only steps 1 and 2
        /// advance. Entering step 2 expands the details panel.
        /// </summary>
        public void NextStep()
        {
            if (CurrentStep == iLastStep)
            {
                return;
            }
            else if (CurrentStep == 1)
            {
                MainWinM.CalibStep1Visibility = Visibility.Hidden;
                MainWinM.CalibStep2Visibility = Visibility.Visible;
                ShowDetails_Show();
            }
            else if (CurrentStep == 2)
            {
                MainWinM.CalibStep2Visibility = Visibility.Hidden;
                MainWinM.CalibStep3Visibility = Visibility.Visible;
            }

            CurrentStep++;
        }

        /// <summary>
        /// Returns to step 1 from any later step and hides whichever panel is shown; the details
        /// panel width is left as it is.
        /// </summary>
        public void StartOver()
        {
            if (CurrentStep == 1)
            {
                return;
            }
            else if (CurrentStep == 2)
            {
                MainWinM.CalibStep1Visibility = Visibility.Visible;
                MainWinM.CalibStep2Visibility = Visibility.Hidden;
            }
            else if (CurrentStep == 3)
            {
                MainWinM.CalibStep1Visibility = Visibility.Visible;
                MainWinM.CalibStep3Visibility = Visibility.Hidden;
            }

            CurrentStep = 1;
        }

        /// <summary>
        /// Toggles the details panel and treats ExtensionWidth2 == 0 as collapsed. Collapsed
        /// becomes extension 400 with min/max/normal 500/1832/1050, and any other width goes back
        /// to 0 with 300/1100/850.
        /// </summary>
        public void ShowDetails()
        {
            if (MainWinM.ExtensionWidth2 == 0)
            {
                MainWinM.ExtensionWidth2 = 400;
                MainWinM.CalibrationGuideMinWidth = 500;
                MainWinM.CalibrationGuideMaxWidth = 1832;
                MainWinM.CalibrationGuideNormalWidth = 1050;
            }
            else
            {
                MainWinM.ExtensionWidth2 = 0;
                MainWinM.CalibrationGuideMinWidth = 300;
                MainWinM.CalibrationGuideMaxWidth = 1100;
                MainWinM.CalibrationGuideNormalWidth = 850;
            }
        }

        /// <summary>
        /// Forces the expanded layout regardless of the current state, so calling it when already
        /// expanded changes nothing.
        /// </summary>
        public void ShowDetails_Show()
        {
            MainWinM.ExtensionWidth2 = 400;
            MainWinM.CalibrationGuideMinWidth = 500;
            MainWinM.CalibrationGuideMaxWidth = 1832;
            MainWinM.CalibrationGuideNormalWidth = 1050;
        }

        /// <summary>
        /// Collects the capture files, runs the stereo calibration and optionally the top-SMR
        /// calibration in the workspace, then installs the results beside the application. Problems
        /// are reported through message boxes or RapidScan warnings.
        /// </summary>
        public void CalRSCalib()
        {
            // CaptureReady gates the whole run. CalibFileReady only decides whether tracker and
            // board files are copied and the top-SMR script runs, so a missing tracker file still
            // allows an image-only calibration.
            bool CaptureReady = true;
            bool CalibFileReady = true;
            StringBuilder pathBuilder = new StringBuilder(MainWinM.RapidScanControl.RSCalibPathDefault);
            StringBuilder pathBuilder2 = new StringBuilder(MainWinM.RapidScanControl.RSCalibPathCurrent);
            // When the current path equals the default path, no separate capture folder is set, so
            // the run stops and the default folder is opened instead.
            if (pathBuilder.ToString() == pathBuilder2.ToString())
            {
                CaptureReady = false;
            }
            else
            {
                // From here pathBuilder refers to the current capture folder, which is also the
                // folder opened if an image is missing.
                pathBuilder = pathBuilder2;
                if (!File.Exists(pathBuilder?.ToString() + BoardFile))
                {
                    CalibFileReady = false;
                }
                // Checks indices 0 to 14; the first missing left or right image ends the check,
                // while missing tracker files only clear CalibFileReady.
                for (int i = 0; i < CALIB_STEPS; i++)
                {
                    if (!File.Exists(pathBuilder?.ToString() + TkCaptureFile + i.ToString() + ".txt"))
                    {
                        CalibFileReady = false;
                    }
                    if (!File.Exists(pathBuilder?.ToString() + lImgCaptureFile + i.ToString() + ".png"))
                    {
                        CaptureReady = false;
                        break;
                    }
                    if (!File.Exists(pathBuilder?.ToString() + rImgCaptureFile + i.ToString() + ".png"))
                    {
                        CaptureReady = false;
                        break;
                    }
                }
            }

            if (!CaptureReady)
            {
                System.Windows.MessageBox.Show("Can not detect all calibration capture results. Make sure all 15 steps of calibration capture are done and calibration board is measured.", "SFIS Calibration Error");
                // Opens the capture folder through the shell "start" command so the operator can
                // see which files are missing.
                Utilities.RapidScanUtility.ExecuteCommand("start \"\" \"" + pathBuilder?.ToString() + "\"", Directory.GetCurrentDirectory());
                return;
            }

            try
            {
                if (CalibFileReady)
                {
                    // Copies overwrite earlier files in Input; any copy failure jumps to the catch
                    // below and ends the method before any external program runs.
                    File.Copy(pathBuilder?.ToString() + BoardFile, sCalibDirectory + @"\Input\" + BoardFile, true);
                }
                for (int i = 0; i < CALIB_STEPS; i++)
                {
                    if (CalibFileReady)
                    {
                        File.Copy(pathBuilder?.ToString() + TkCaptureFile + i.ToString() + ".txt", sCalibDirectory + @"\Input\" + TkCaptureFile + i.ToString() + ".txt", true);
                    }
                    File.Copy(pathBuilder?.ToString() + lImgCaptureFile + i.ToString() + ".png", sCalibDirectory + @"\Input\Images\" + lImgCaptureFile + i.ToString() + ".png", true);
                    File.Copy(pathBuilder?.ToString() + rImgCaptureFile + i.ToString() + ".png", sCalibDirectory + @"\Input\Images\" + rImgCaptureFile + i.ToString() + ".png", true);
                }
                // Removes the previous mouse data file before calibrating; File.Delete does
                // nothing when the file is absent.
                File.Delete(sCalibDirectory + "\\Input\\calib_mouse_data.txt");

                // Runs the stereo calibration program from the Program folder with two relative
                // XML settings paths; the result file is checked after this call returns.
                Utilities.RapidScanUtility.ExecuteCommand("RapidScanCalibration.exe ..\\Input\\CalibSL.xml,..\\Input\\CalibSR.xml", sCalibDirectory + @"\Program\");
                if (File.Exists(sCalibDirectory + @"\Output\CalibrationResult.txt"))
                {
                    string results = "";
                    using (StreamReader sr = new StreamReader(sCalibDirectory + @"\Output\CalibrationResult.txt"))
                    {
                        results = sr.ReadLine();
                        // Takes the five characters after the first colon of the first line, so
                        // "RMS: 0.23417" gives " 0.23". An empty file, or fewer than five
                        // characters after the colon, throws, and the catch below reports it as a
                        // copy exception.
                        results = results.Substring(results.IndexOf(':') + 1, 5);
                    }
                    MainWinM.RapidScanControl.ShowRSWarning("Stereo calibration error: " + results + " pixels. Waiting for top plate calibration...", 0);
                    // Blocks the calling thread for five seconds after posting the warning, before
                    // the next stage starts.
                    Thread.Sleep(5000);
                }

            }
            catch (Exception copyex)
            {
                System.Windows.MessageBox.Show("Copy calibration files exception. Ex: " + copyex.Message, "SFIS Calibration Error");
                return;
            }

            if (CalibFileReady)
            {
                // The top-SMR script depends on the tracker and board files, so it runs only when
                // they were all found and copied.
                Utilities.RapidScanUtility.ExecuteCommand("Run_Top3smrCalibration.bat", sCalibDirectory + @"\Program\", false);
            }

            try
            {
                // Backs up the stereo parameters currently beside the application into
                // RSPARAMETERS before overwriting them with the new result; if there is no new
                // result, the existing file is left in place.
                if (File.Exists(sCalibDirectory + stereoResult))
                {
                    if (System.IO.File.Exists(Directory.GetCurrentDirectory() + stereoResult))
                    {
                        System.IO.File.Copy(Directory.GetCurrentDirectory() + stereoResult, sCalibDirectory + "\\RSPARAMETERS" + stereoResult, true);
                    }
                    System.IO.File.Copy(sCalibDirectory + stereoResult, Directory.GetCurrentDirectory() + stereoResult, true);
                }
                else
                {
                    MainWinM.RapidScanControl.ShowRSWarning("Stereo calibration result is not found", 1);
                    Thread.Sleep(2000);
                }
                if (File.Exists(sCalibDirectory + top4Result))
                {
                    System.IO.File.Copy(sCalibDirectory + top4Result, Directory.GetCurrentDirectory() + top4Result, true);
                    // Keeps up to four lines longer than ten characters; a shorter line is
                    // overwritten by the next read, and the loop stops early at end of file.
                    string[] top4Resultlines = new string[5];
                    using (StreamReader sr = new StreamReader(sCalibDirectory + top4Result))
                    {
                        for (int i = 0; i < 4 && (top4Resultlines[i] = sr.ReadLine()) != null; )
                        {
                            if (top4Resultlines[i].Length > 10)
                            {
                                i++;
                            }
                        }
                    }
                }
                else
                {
                    MainWinM.RapidScanControl.ShowRSWarning("Top 4 SMR calibration result is not found", 1);
                    Thread.Sleep(5000);
                }
                // The finish message is posted even when one or both result files were missing.
                MainWinM.RapidScanControl.ShowRSWarning("Calibration Finished. Reconnect RapidScan and Tracker to apply new Parameters.", 0);
                Thread.Sleep(5000);
            }
            catch (Exception CopyColibrationExecption)
            {
                System.Windows.MessageBox.Show("Copy calibration results exception. Ex: " + CopyColibrationExecption.Message, "SFIS Calibration Error");
            }
        }

        public void CalTubeCalib()
        {
        }

        public void RsInfieldCalMeasureSphereCenter()
        {
        }

        /// <summary>
        /// Records one pose for the infield calibration. It reconstructs a scan, then stores either
        /// four tracker SMRs or the robot flange matrix, depending on UseTrackerStitch. Any
        /// exception ends the method silently, after the scan number has already been recorded.
        /// </summary>
        public void RsInfieldCalStartSphereScan()
        {
            rsInfieldCalReady = true;
            try
            {
                // Records the scan number the next reconstruction will get; the calculation later
                // looks up the point cloud by this number and uses its position in this list as
                // the SMR list index.
                rsScanCountIndex.Add(VisualizeUtilities.TotalScanCount + 1);
                MainWinM.RapidScanControl.RapidScanReconstructAlone();
                if (MainWinM.RapidScanControl.UseTrackerStitch)
                {
                    // The active tracker measures the SMRs on the scanner, one "x y z" line each,
                    // as for a stitched scan; with no tracker or a failed measurement the array is
                    // empty and nothing is stored.
                    var tracker = MainWinM.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LaserTracker) as LaserTrackerHandle;
                    string[] smrmeasurements = MainWinM.RapidScanControl.MeasureScannerSMRs(tracker, new double[16], out _) ?? new string[0];
                    float[] smr = new float[12];
                    int count = 0;
                    // Only exactly four returned lines are used; any other count stores nothing
                    // and shows no message.
                    if (smrmeasurements.Length == 4)
                    {
                        foreach (string smrmeasurement in smrmeasurements)
                        {
                            string[] smrMeasurement = smrmeasurement.Split(new string[] { " ", "\t", "," }, StringSplitOptions.RemoveEmptyEntries);
                            // A line that does not split into exactly three tokens adds nothing,
                            // which leaves count below 12 and triggers the error message, so count
                            // never exceeds the 12 slots of smr.
                            if (smrMeasurement.Length == 3)
                            {
                                foreach (string measure in smrMeasurement)
                                {
                                    // float.Parse uses the current culture; a token it cannot
                                    // parse throws, and the outer catch returns without a message.
                                    smr[count] = float.Parse(measure);
                                    count++;
                                }
                            }
                        }
                        if (count == 12)
                        {
                            rsInfieldCalSmrs.Add(smr);
                            // Advances the 1-based selected index so the display points at the
                            // next slot.
                            int selectedIndex = Int32.Parse(MainWinM.RsInfieldCalIndexSelected);
                            MainWinM.RsInfieldCalIndexSelected = (selectedIndex + 1).ToString();
                        }
                        else
                        {
                            MessageBox.Show("Measurement error, didn't get 12 SMRs.", "MeasurePro RS Infield Calibration");
                        }
                    }
                }
                else
                {
                    // Returning here leaves rsInfieldCalReady set and the scan number already
                    // added.
                    if (MainWinM.RapidScanControl.StitchRbtModel == null || !MainWinM.RobotControl.IsDeviceConnected)
                    {
                        MessageBox.Show("Robot model is not valid and the robot is not connected");
                        return;
                    }
                    //robot kinematic model
                    double[] jcur = new double[6];
                    jcur = MainWinM.RobotControl.GetRobotJointsPositions().ToArray();
                    if (jcur != null)
                    {
                        // Sets the kinematic model to the current joints, then takes its frame-6
                        // matrix as a 16-element array.
                        MainWinM.RapidScanControl.StitchRbtModel.ChangeJoints(jcur, false);
                        double[] robotMatrix = new double[16];
                        robotMatrix = MainWinM.RapidScanControl.StitchRbtModel.GetDesiredMatrix(6);
                        // Appends when the selected index is one past the stored count, or
                        // replaces the last matrix when it equals the count. With 3 stored, index
                        // "4" appends and index "3" overwrites the third; any other index stores
                        // nothing.
                        if (rsInfieldCalRobotMatrix.Count + 1 == Int32.Parse(MainWinM.RsInfieldCalIndexSelected))
                        {
                            rsInfieldCalRobotMatrix.Add(robotMatrix);
                        }
                        else if (rsInfieldCalRobotMatrix.Count == Int32.Parse(MainWinM.RsInfieldCalIndexSelected))
                        {
                            rsInfieldCalRobotMatrix[rsInfieldCalRobotMatrix.Count - 1] = robotMatrix;
                        }
                        int temp = Int32.Parse(MainWinM.RsInfieldCalIndexSelected);
                        // The index advances to at most 10, matching the ten-pose limit of the
                        // calculation; once it reaches 10 it stays there, so each further scan
                        // overwrites the tenth matrix.
                        if (temp < 10)
                        {
                            MainWinM.RsInfieldCalIndexSelected = (++temp).ToString();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Read robot joint numbers failed.");
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Runs the infield calculation on the data gathered by RsInfieldCalStartSphereScan and
        /// clears that data after success or an exception. The two early validation returns keep
        /// the data, so it can be corrected and the calculation run again.
        /// </summary>
        public void RsInfieldCalStartCalculation()
        {
            try
            {
                if (MainWinM.RapidScanControl.UseTrackerStitch)
                {
                    // Native calculation object: Initialize comes before loading data, and Delete
                    // comes after the results are read.
                    RapidScanInfieldCal calInfield = new RapidScanInfieldCal();
                    calInfield.Initialize();
                    List<double> sphePointsList = new List<double>();
                    List<int> spheSizeList = new List<int>();
                    List<int> sphIndexList = new List<int>();
                    foreach (int i in rsScanCountIndex)
                    {
                        string fileName = rsInfieldCalName + i.ToString();
                        List<HPS.Point> pointCloud = new List<HPS.Point>();
                        pointCloud = VisualizeUtilities.GetPointCloud(fileName);
                        // Scans with three points or fewer are skipped, and their SMR entries are
                        // skipped with them, because only the kept positions go into sphIndexList.
                        if (pointCloud.Count > 3)
                        {
                            foreach (var point in pointCloud)
                            {
                                sphePointsList.Add(point.x);
                                sphePointsList.Add(point.y);
                                sphePointsList.Add(point.z);
                            }
                            spheSizeList.Add(pointCloud.Count);
                            // IndexOf returns the first match, so a scan number recorded twice
                            // maps both times to its first position.
                            sphIndexList.Add(rsScanCountIndex.IndexOf(i));
                        }
                    }

                    // The calculation proceeds only with 19 or fewer usable scans.
                    if (spheSizeList.Count >= 20)
                    {
                        MessageBox.Show("Only 20 sets of data are allowed in calculation. Please delete unnecessary data.");
                        return;
                    }
                    // Points go in as one flat x,y,z array with the point count (length / 3) and
                    // per-scan sizes, so they can be split back per sphere; scans of 500 and 620
                    // points give 3360 values, 1120 points and sizes {500, 620}.
                    calInfield.LoadSpherePts(sphePointsList.ToArray(), sphePointsList.Count / 3, spheSizeList.ToArray(), spheSizeList.Count);

                    // The layout is center[0..2], then 12 values per kept scan, then center[3..5];
                    // two kept scans give 3 + 24 + 3 = 30 floats, loaded as 4 SMRs per scan.
                    List<float> AllSmr = new List<float>();
                    AllSmr.Add(rsInfieldCalSphereCenter[0]);
                    AllSmr.Add(rsInfieldCalSphereCenter[1]);
                    AllSmr.Add(rsInfieldCalSphereCenter[2]);
                    foreach (int i in sphIndexList)
                    {
                        // The index is the scan's position in rsScanCountIndex, which pairs each
                        // recorded scan with the SMR entry stored for it.
                        foreach (float temp in rsInfieldCalSmrs[i])
                        {
                            AllSmr.Add(temp);
                        }
                    }
                    AllSmr.Add(rsInfieldCalSphereCenter[3]);
                    AllSmr.Add(rsInfieldCalSphereCenter[4]);
                    AllSmr.Add(rsInfieldCalSphereCenter[5]);
                    calInfield.LoadMeasuredSmrs(AllSmr.ToArray(), 4, sphIndexList.Count);

                    calInfield.Calculate();
                    string output = "";
                    // The 13 result values are formatted into output and shown to the operator.
                    for (int i = 0; i < 13; i++)
                        output += calInfield.calculatedResults[i].ToString("F6") + ", ";
                    MessageBox.Show(output, "MeasurePro RapidScan Infield Calibration");

                    calInfield.Delete();
                }
                else
                {
                    // Robot branch: estimates a 4x4 transform from the sphere centers P and the
                    // stored pose matrices, then refines it by alternating a common-point fit with
                    // a transform fit.
                    List<double[]> P = new List<double[]>();
                    GetSphereCenters(ref P);
                    // Each sphere center has to pair with the robot matrix recorded for the same
                    // pose.
                    if (rsInfieldCalRobotMatrix.Count() != P.Count())
                    {
                        MessageBox.Show("Calibration failed, saved robot matrix count doesn't match the sphere numbers.");
                        return;
                    }

                    // The flat arrays below hold 30 values, three per pose, so at most ten poses
                    // are used.
                    int count = Math.Min(10, rsInfieldCalRobotMatrix.Count());
                    // Fixed starting point for the first estimate; the trailing 1.0 makes the 4x4
                    // multiplication apply each matrix's translation column.
                    double[] SMRs = { 717, 67, 400, 1.0 };
                    RapidScanInfieldCal calInfield = new RapidScanInfieldCal();

                    // First estimation
                    double[] Trs = new double[16];
                    double[] smr_all = new double[30];
                    for (int i = 0; i < count; i++)
                    {
                        // The inverted pose matrix expresses the fixed starting point in that
                        // pose's frame; only x, y and z of the result go into smr_all.
                        MathNet.Numerics.LinearAlgebra.Matrix<double> invM0Row = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(4, 4, rsInfieldCalRobotMatrix[i]).Inverse();
                        MathNet.Numerics.LinearAlgebra.Vector<double> SmrsRs = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(SMRs);
                        MathNet.Numerics.LinearAlgebra.Vector<double> res = invM0Row * SmrsRs;
                        smr_all[i * 3 + 0] = res[0];
                        smr_all[i * 3 + 1] = res[1];
                        smr_all[i * 3 + 2] = res[2];
                    }

                    double[] P_all = new double[30];
                    for (int i = 0; i < count; i++)
                    {
                        P_all[i * 3] = P[i][0];
                        P_all[i * 3 + 1] = P[i][1];
                        P_all[i * 3 + 2] = P[i][2];
                    }
                    // First transform estimate, fitted from count*3 values each of sphere centers
                    // and per-pose points; Trs comes back as 16 values read column-major.
                    calInfield.CalculateTransform(P_all, smr_all, count * 3, out Trs);

                    MathNet.Numerics.LinearAlgebra.Matrix<double> T1filter = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(4, 4, Trs);
                    // Second loop
                    List<MathNet.Numerics.LinearAlgebra.Vector<double>> PosewithFlange = new List<MathNet.Numerics.LinearAlgebra.Vector<double>>();

                    // Runs exactly 500 refinement rounds with no convergence test; each round
                    // refits a common point and then the transform.
                    for (int j = 0; j < 500; j++)
                    {
                        PosewithFlange.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            MathNet.Numerics.LinearAlgebra.Matrix<double> invM0 = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(4, 4, rsInfieldCalRobotMatrix[i]);
                            MathNet.Numerics.LinearAlgebra.Vector<double> points = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(new double[] { P[i][0], P[i][1], P[i][2], 1 });
                            // The pose matrix is used here without inversion; transform and pose
                            // together map each sphere center into one common frame, where an
                            // exact transform would make all points coincide.
                            MathNet.Numerics.LinearAlgebra.Vector<double> pointsG = invM0 * T1filter * points;
                            PosewithFlange.Add(pointsG);
                        }

                        double[] PosewithFlangex = new double[30];
                        for (int i = 0; i < count; i++)
                        {
                            PosewithFlangex[i * 3] = PosewithFlange[i][0];
                            PosewithFlangex[i * 3 + 1] = PosewithFlange[i][1];
                            PosewithFlangex[i * 3 + 2] = PosewithFlange[i][2];

                        }

                        MeasurePro.Wrappers.FeatureFitting.MpFeatureFittingInterfaceWrapper calculation = new Wrappers.FeatureFitting.MpFeatureFittingInterfaceWrapper();
                        // Fits a sphere to the mapped points; its center becomes the new common
                        // point for all poses.
                        Wrappers.FeatureDetails featureDetails = calculation.MpFeatureFittingInterface(PosewithFlangex, count, (int)FittingFeatureType.Sphere, 1, 0, 0, -1, null);

                        MathNet.Numerics.LinearAlgebra.Vector<double> SmrsRs = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(new double[] { featureDetails.centerX, featureDetails.centerY, featureDetails.centerZ, 1.0 });
                        PosewithFlange.Clear();

                        for (int i = 0; i < count; i++)
                        {
                            // Brings that common center back into each pose's frame through the
                            // inverted pose matrix, giving new targets for the transform fit.
                            MathNet.Numerics.LinearAlgebra.Vector<double> res = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(4, 4, rsInfieldCalRobotMatrix[i]).Inverse() * SmrsRs;
                            PosewithFlange.Add(res);
                        }
                        double[] PoseTemp = new double[30];
                        double[] CpsGyToFlange = new double[30];
                        for (int i = 0; i < count; i++)
                        {
                            PoseTemp[i * 3] = P[i][0];
                            PoseTemp[i * 3 + 1] = P[i][1];
                            PoseTemp[i * 3 + 2] = P[i][2];
                            CpsGyToFlange[i * 3] = PosewithFlange[i][0];
                            CpsGyToFlange[i * 3 + 1] = PosewithFlange[i][1];
                            CpsGyToFlange[i * 3 + 2] = PosewithFlange[i][2];

                        }

                        // Calibrate the transform
                        calInfield.CalculateTransform(PoseTemp, CpsGyToFlange, count * 3, out Trs);
                        // Rebuilds the matrix from the refitted column-major values for the next
                        // round.
                        T1filter = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfColumnMajor(4, 4, Trs);
                    }



                    // Labels follow column-major order: T0–T3 are the first column, and T12–T14
                    // are the top three entries of the fourth (translation) column.
                    MessageBox.Show("T0: " +
                        T1filter[0, 0].ToString() + ", T1: " + T1filter[1, 0].ToString() + ", T2: " + T1filter[2, 0].ToString() + ", T3: " + T1filter[3, 0].ToString() +
                        "T4: " + T1filter[0, 1].ToString() + ", T5: " + T1filter[1, 1].ToString() + ", T6: " + T1filter[2, 1].ToString() + ", T7: " + T1filter[3, 1].ToString() +
                        "T8: " + T1filter[0, 2].ToString() + ", T9: " + T1filter[1, 2].ToString() + ", T10: " + T1filter[2, 2].ToString() + ", T11: " + T1filter[3, 2].ToString() +
                        "T12: " + T1filter[0, 3].ToString() + ", T13: " + T1filter[1, 3].ToString() + ", T14: " + T1filter[2, 3].ToString() + ", T15: " + T1filter[3, 3].ToString());
                }

                // Clearing after a finished calculation means the next run needs a fresh set of
                // scans.
                CleanRsInfieldCalData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Start Infield Cal Exception. Ex" + ex.Message, "MeasurePro RapidScan Infield Calibration");
                CleanRsInfieldCalData();
                return;
            }
        }

        /// <summary>
        /// Resets the recorded infield data and sets the selected index back to "1"; only element 0
        /// of the sphere center is zeroed, so elements 1–5 keep their values into the next run.
        /// </summary>
        public void CleanRsInfieldCalData()
        {
            rsInfieldCalReady = false;
            rsInfieldCalIndex = 0;
            rsInfieldCalSphereCenter[0] = 0.0f;
            rsInfieldCalSmrs.Clear();
            rsScanCountIndex.Clear();
            rsInfieldCalRobotMatrix.Clear();
            MainWinM.RsInfieldCalIndexSelected = "1";
        }

        public void GetSphereCenters(ref List<double[]> P)
        {
        }

        /// <summary>
        /// Runs the tracker-style calculation on files in the working directory: SMRs.txt supplies
        /// SMR coordinates, and Feature1.txt to Feature8.txt supply eight sphere point sets.
        /// </summary>
        public void RsInfieldCalStartCalculationTest()
        {
            try
            {
                RapidScanInfieldCal calInfield = new RapidScanInfieldCal();
                calInfield.Initialize();
                // Room for 98 points of three values; every line of SMRs.txt needs at least three
                // tokens, or the indexing throws and the catch shows the message.
                float[] A = new float[294];


                string line;

                char[] delimiterChars = { ',', ';', ' ', '\t' };


                int ia = 0;
                using (System.IO.StreamReader file = new System.IO.StreamReader(@"SMRs.txt"))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        float x, y, z;
                        string[] words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        x = (float)Convert.ToDouble(words[0]);
                        y = (float)Convert.ToDouble(words[1]);
                        z = (float)Convert.ToDouble(words[2]);
                        A[ia] = x;
                        A[ia + 1] = y;
                        A[ia + 2] = z;
                        ia += 3;
                    }
                }

                List<double> sphePointsList = new List<double>();
                List<int> spheSizeList = new List<int>();

                // Each feature file contributes only lines with exactly three tokens; an empty
                // file still adds a size of 0.
                for (int n = 0; n < 8; n++)
                {
                    StreamReader fileR = new StreamReader(@"Feature" + (n + 1).ToString() + ".txt");

                    try
                    {
                        int pointcount = 0;
                        while ((line = fileR.ReadLine()) != null)
                        {
                            double x, y, z;
                            string[] words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                            if (words.Length == 3)
                            {
                                x = Convert.ToDouble(words[0]);
                                y = Convert.ToDouble(words[1]);
                                z = Convert.ToDouble(words[2]);
                                sphePointsList.Add(x);
                                sphePointsList.Add(y);
                                sphePointsList.Add(z);
                                pointcount++;
                            }
                        }
                        spheSizeList.Add(pointcount);
                    }
                    finally
                    {
                        if (fileR != null)
                        {
                            fileR.Dispose();
                        }
                    }
                }

                calInfield.LoadSpherePts(sphePointsList.ToArray(), sphePointsList.Count() / 3, spheSizeList.ToArray(), spheSizeList.Count());

                // Loads the SMR array as 4 SMRs for each of 8 sets, matching the eight feature
                // files.
                calInfield.LoadMeasuredSmrs(A, 4, 8);

                calInfield.Calculate();
                string output = "";
                // Formats the 13 result values with six decimals each.
                for (int i = 0; i < 13; i++)
                    output += calInfield.calculatedResults[i].ToString("F6") + ", ";

                calInfield.Delete();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
