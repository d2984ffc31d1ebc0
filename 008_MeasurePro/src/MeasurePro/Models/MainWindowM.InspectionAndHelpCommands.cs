/*
 * Exposes the main window model's inspection and help commands: fitting lines and cones to chosen
 * points, switching the relationship and GDT panels to one calculation, stepping the new-part
 * guide, launching inspection and offline tests, rescaling point cloud files, and showing
 * status-bar messages and help dialogs. A fit first selects its input through TreeModel. It then
 * runs FeaturesModel, resets it and reports to MeasureProCommandManager. Calls that may come from
 * other threads reach the UI through MeasureProUtilities.InvokeUIAction. Most methods catch every
 * exception, log its message and stack trace through LogError, and return a failure code, null or
 * nothing instead of rethrowing.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.LicenseHandle;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Newtonsoft.Json;
using RapidScanInterfaceCSharpWrapper;
using RobotInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml.Serialization;
using View = HPS.View;
using WPFPoint = System.Windows.Point;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        //fit line
        public Segment3d FitLine(string circleName, FittingType fittingType, double outlierRejection, List<string> pointNames, bool PointOrPC, FeatureOffsets offsets)
        {
            try
            {
                // The line feature is built from its name, fitting type and outlier rejection with
                // a radius constraint of 0; FitLineGDT receives this object, and it is returned
                // only when that call reports MP_TASK_SUCCESS.
                Segment3d curSegment = new Segment3d(new FeatureDetails(circleName, FeatureType.Line, fittingType, outlierRejection, 0, string.Empty));
                // PointOrPC picks the input: true selects every named point in the tree and clears
                // the fit type; false selects the points inside the point cloud named by
                // pointNames[0] only, so later names are ignored and an empty list throws, ending
                // in the catch with a null result.
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType("");
                }
                else
                {
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                // Offsets are set on the feature before the fit call that receives it; they are
                // not among the arguments recorded with the command.
                curSegment.FeatureProperties.Offsets = offsets;
                MPError.ErrorCode res = FeaturesModel.FitLineGDT(curSegment);

                // Reset runs after every fit call that returns, whatever its result, and before
                // the command is reported.
                FeaturesModel.Reset();

                // The command is reported finished with its arguments and true whatever res holds;
                // a failed fit shows only as the null return.
                MeasureProCommandManager.CommandFinished("Fit Line to Points", new object[] { circleName, fittingType, outlierRejection, pointNames }, true);
                return res == MPError.ErrorCode.MP_TASK_SUCCESS ? curSegment : null;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // On an exception the command is reported as not successful and without its
                // arguments.
                MeasureProCommandManager.CommandFinished("Fit Line to Points", false);
                return null;
            }
        }

        //fit cone
        public ConeFeature FitCone(string circleName, FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames, bool PointOrPC, FeatureOffsets offsets)
        {
            try
            {
                // Same flow as FitLine, except that radiusConstraint goes into the feature details
                // and FitConeGDT does the fit.
                ConeFeature calculatedCone = new ConeFeature(new FeatureDetails(circleName, FeatureType.Cone, fittingType, outlierRejection, radiusConstraint, string.Empty));
                // True selects all named points; false uses only pointNames[0] as a point cloud
                // name and throws on an empty list.
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType("");
                }
                else
                {
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                calculatedCone.FeatureProperties.Offsets = offsets;

                // calculatedCone is handed to the fit and returned only when the result is
                // MP_TASK_SUCCESS.
                MPError.ErrorCode res = FeaturesModel.FitConeGDT(calculatedCone);

                FeaturesModel.Reset();
                // The recorded arguments include radiusConstraint but not offsets, and true is
                // reported even when res is a failure code.
                MeasureProCommandManager.CommandFinished("Fit Cone to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, true);
                return res == MPError.ErrorCode.MP_TASK_SUCCESS ? calculatedCone : null;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("Fit Cone to Points", false);
                return null;
            }
        }


        /// <summary>
        /// Computes no distance here: it switches the relationship panel to Distance and brings the
        /// features tab forward, returning MP_TASK_SUCCESS once InvokeUIAction returns without
        /// throwing.
        /// </summary>
        public MPError.ErrorCode MeasureDistance()
        {
            // Starts as failed, so an exception from the UI call leaves the failure code in place.
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.RelationshipViewModel.UpdateUIToCalculateRelationship(RelationshipType.Distance);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }
        /// <summary>
        /// Same pattern as MeasureDistance, with the relationship panel set to Angle.
        /// </summary>
        public MPError.ErrorCode MeasureAngle()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.RelationshipViewModel.UpdateUIToCalculateRelationship(RelationshipType.Angle);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Each Calculate method below sets the GDT panel to one GDTType on the UI thread and shows
        /// the features tab; the returned code only says whether that dispatch threw.
        /// </summary>
        public MPError.ErrorCode CalculateCircularity()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Circularity);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// The returned code says nothing about the selected features or any calculated value, only
        /// about the UI dispatch.
        /// </summary>
        public MPError.ErrorCode CalculateCylindricity()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Cylindricity);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Flatness variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculateFlatness()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Flatness);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Straightness variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculateStraightness()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Straightness);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Parallelism variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculateParallelism()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Parallelism);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Perpendicularity variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculatePerpendicularity()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Perpendicularity);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Angularity variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculateAngularity()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Angularity);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        /// <summary>
        /// Position variant of the same panel switch.
        /// </summary>
        public MPError.ErrorCode CalculatePosition()
        {
            MPError.ErrorCode _result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.GDTViewModel.UpdateUIToCalculateGDT(GDTType.Position);
                    MainWin.DisplayFeaturesTab();
                });
                _result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return _result;
        }

        public void DefineObject()
        {
           
        }
        /// <summary>
        /// Asks for a save location, starting in the folder kept under the Point key, with
        /// ObjectVolume.txt as the suggested name.
        /// </summary>
        public void RecordObjects()
        {
            try
            {
                // Create SaveFileDialog 
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.InitialDirectory = RapidScanUtility.GetOpenFolder(null, "Point");
                // Set filter for file extension and default file extension 
                dlg.Title = "Save object file";
                dlg.DefaultExt = "txt";

                // Display SaveFileDialog by calling ShowDialog method 
                dlg.FileName = "ObjectVolume.txt";
                Nullable<bool> result = dlg.ShowDialog();

                // ShowDialog returns a nullable bool; comparing with true treats both false and
                // null as no choice.
                if (result == true)
                {
                    string FullFilePath = dlg.FileName;
                    string path = dlg.FileName.Substring(0, dlg.FileName.LastIndexOf('\\') + 1);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Asks for a combination definition file, starting in the folder kept under the Point key.
        /// </summary>
        public void CombineShots()
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = RapidScanUtility.GetOpenFolder(null, "Point");

                // Set filter for file extension and default file extension 
                dlg.Title = "Open Combination Definition";
                dlg.DefaultExt = "xml";
                // XML files are listed first, with all files as a fallback choice.
                dlg.Filter = "File(*.xml)|*.XML|All files (*.*)|*.*";

                // Display OpenFileDialog by calling ShowDialog method 
                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    string FullFilePath = dlg.FileName;
                    // The file must still exist and its full path, folder names included, must
                    // contain CombineShots in exactly that case; otherwise nothing further
                    // happens.
                    if (File.Exists(FullFilePath) && FullFilePath.Contains("CombineShots"))
                    {
                        MeasurePro.Hoops.CombineShots combineShots = new MeasurePro.Hoops.CombineShots();
                        string path = FullFilePath.Substring(0, FullFilePath.LastIndexOf('\\'));
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Lets the user pick the inspection test folder, keeps it under InspectTestDir and runs
        /// FeatureTestTh on a new thread, so this method returns without waiting for it.
        /// </summary>
        public void StartInspectionTest()
        {
            string sStartMainFolder;
            try
            {
                sStartMainFolder = "";
                // The using block disposes the WinForms dialog on both the chosen and the
                // early-return paths.
                using (var fbd = new FolderBrowserDialog())
                {

                    // Called with null, GetOpenFolder yields the folder kept for this key, so the
                    // browser opens there.
                    fbd.SelectedPath = RapidScanUtility.GetOpenFolder(null, "InspectTestDir");
                    DialogResult result = fbd.ShowDialog();

                    // Cancel, or OK with a blank path, returns before any thread is started.
                    if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                    {
                        // write user selected folder to ini
                        RapidScanUtility.GetOpenFolder(fbd.SelectedPath, "InspectTestDir");
                        sStartMainFolder = fbd.SelectedPath;
                    }
                    else
                    {
                        return;
                    }
                }

                // A new Thread is a foreground thread by default, so it keeps the process alive
                // until FeatureTestTh finishes; the chosen folder is captured by the lambda.
                Thread job = new Thread(() => FeatureTestTh(sStartMainFolder));
                job.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Shows the loading animation, then hides it; HideAnimation sits outside the try, so it
        /// still runs if showing the animation threw.
        /// </summary>
        private void FeatureTestTh(string sStartMainFolder)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
        }
        /// <summary>
        /// The new-part guide commands forward to NewPartGuideControl and do nothing while it is
        /// null.
        /// </summary>
        public void NewPartPreviousStep()
        {
            try
            {
                if(NewPartGuideControl == null)
                {
                    return;
                }
                
                NewPartGuideControl.PreviousStep();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void NewPartNextStep()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.NextStep();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void NewPartStartOver()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.StartOver();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void ShowNewPartGuideDetails()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.ShowDetails();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Starts RoboDK through the guide and then advances one step; if StartRoboDK throws,
        /// NextStep is skipped and the guide stays where it was.
        /// </summary>
        public void StartRoboDK()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.StartRoboDK();
                NewPartGuideControl.NextStep();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Unlike StartRoboDK and LoadRobotPath, transferring the path does not advance the guide.
        /// </summary>
        public void TransferRobotPath()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.TransferPath();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Uploads first, then moves on; an exception from the upload leaves the guide on its
        /// current step.
        /// </summary>
        public void LoadRobotPath()
        {
            try
            {
                if (NewPartGuideControl == null)
                {
                    return;
                }
                NewPartGuideControl.UploadRobotPath();
                NewPartGuideControl.NextStep();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Runs BatchTestPrj.exe on a folder the user picks, keeping the choice under
        /// OfflineTestDir.
        /// </summary>
        public void OfflineTest()
        {
            try
            {
                using (var fbd = new FolderBrowserDialog())
                {

                    fbd.SelectedPath = RapidScanUtility.GetOpenFolder(null, "OfflineTestDir");
                    DialogResult result = fbd.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                    {
                        // write user selected folder to ini
                        RapidScanUtility.GetOpenFolder(fbd.SelectedPath, "OfflineTestDir");
                        // A path ending in a backslash gets a second one, because in Windows
                        // command-line parsing a backslash before a quote escapes it; D:\Tests\
                        // becomes D:\Tests\\ so the closing quote still ends the argument.
                        string quotedPath = fbd.SelectedPath.EndsWith("\\") ? fbd.SelectedPath + "\\" : fbd.SelectedPath;
                        // The command line is the executable, the quoted folder and a final
                        // argument of 1.
                        string scmd = "BatchTestPrj.exe \"" + quotedPath + "\" 1";
                        // The process's current directory is passed along with the command.
                        RapidScanUtility.ExecuteCommand(scmd, Directory.GetCurrentDirectory(), false);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Opens a folder browser at RapidScanCapturePath; unlike the test commands it neither
        /// reads nor stores a folder key.
        /// </summary>
        public void ProcessTransformationMatrix()
        {
            try
            {
                using (var fbd = new FolderBrowserDialog())
                {
                    fbd.SelectedPath = RapidScanCapturePath;
                    fbd.ShowDialog();
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Multiplies every coordinate in the chosen point cloud files by fixed per-axis factors
        /// and writes the result back over each file.
        /// </summary>
        public void ApplyFileScale()
        {
            try
            {
                // With these factors a point 100, 200, 300 becomes about 100.1, 199.92, 300.27.
                float scaleX = 1.001f;
                float scaleY = 0.9996f;
                float scaleZ = 1.0009f;

                string imPath = RapidScanUtility.GetOpenFolder(null, "Point");
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = imPath;
                dlg.Title = "Import point cloud";
                // Several files can be chosen, and each is rescaled in turn.
                dlg.Multiselect = true;
                dlg.DefaultExt = "xyz";
                dlg.Filter = "Point Cloud Files(*.txt;*.xyz)|*.TXT;*.XYZ|All files (*.*)|*.*";

                if (dlg.ShowDialog() == true)
                {
                    // Values may be separated by commas, semicolons, spaces or tabs;
                    // RemoveEmptyEntries makes a run of separators count as one.
                    char[] delims = new[] { ',', ';', ' ', '\t', };
                   
                    foreach (string file in dlg.FileNames)
                    { //foreach selected point cloud files
                        // The whole rescaled file is built in memory before the original is
                        // touched.
                        string _data = "";
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
                        {
                            // The loop ends when ReadLine returns null at the end of the file.
                            while (sr.ReadLine() is string sLine)
                            {
                                float x, y, z;
                                string[] splits = sLine.Split(delims, System.StringSplitOptions.RemoveEmptyEntries);
                                // Only lines with exactly three values are kept; headers, blank
                                // lines and lines with more or fewer columns are dropped from the
                                // rewritten file.
                                if (splits.Length == 3)
                                {
                                    x = (float)Convert.ToDouble(splits[0]) * scaleX;
                                    y = (float)Convert.ToDouble(splits[1]) * scaleY;
                                    z = (float)Convert.ToDouble(splits[2]) * scaleZ;
                                    // Output is space separated with one newline per point,
                                    // whatever separator the input used, and the floats are
                                    // formatted with the current culture.
                                    _data += String.Format("{0} {1} {2}\n", x, y, z);
                                }
                            }
                        }
                        // The original is deleted and a new file is written under the same name,
                        // so running this twice on a file scales its points twice.
                        File.Delete(file);
                        using (StreamWriter outputFile = new StreamWriter(file))
                        {
                            outputFile.Write(_data);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Shows sMessage with a timestamp in the status bar, sets its colour from status, keeps
        /// the plain text in MainMesLogs and schedules clearing after timer milliseconds, 10
        /// seconds by default.
        /// </summary>
        public void ChangeBottomMessage(string sMessage, StatusBarMessage status = StatusBarMessage.Information, int timer = 10000)

        {
            try
            {
                // Off the main thread the properties are set through InvokeUIAction; on it they
                // are set directly.
                if (MainThreadID != Thread.CurrentThread.ManagedThreadId)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // StatusBarColorDict needs an entry for status, or the lookup throws
                        // KeyNotFoundException.
                        MessageColor = API.Globals.Constants.StatusBarColorDict[status];
                        MainMesLogs = sMessage;
                        // hh is the 12-hour clock with no AM/PM marker, so 14:05:09.123 shows as
                        // 02:05:09:123.
                        MainWinMessage = sMessage + " Started Timestamp: " + string.Format("{0:hh:mm:ss:fff}", DateTime.Now);
                    });
                }
                else
                {
                    MainWinMessage = sMessage + " Started Timestamp: " + string.Format("{0:hh:mm:ss:fff}", DateTime.Now);
                    MessageColor = API.Globals.Constants.StatusBarColorDict[status];
                    MainMesLogs = sMessage;
                }
                try
                {
                    // When the delay ends the continuation calls ClearBottomMessage, which empties
                    // the message current at that moment, even if a newer one was set meanwhile.
                    Task.Delay(timer).ContinueWith(t => ClearBottomMessage(MainWinMessage));

                }
                    catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    return;
                }
                // Messages whose displayed text contains Number Of Selected Node are shown but not
                // written to the log.
                if (MainWinMessage != null && !MainWinMessage.Contains("Number Of Selected Node"))
                {

                    LogError.logger.Info($"Message: {sMessage}, Status: {status.ToString()},Message Display Timer: {timer.ToString()}");
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Empties only MainWinMessage; MainMesLogs and MessageColor keep their last values.
        /// </summary>
        public void ClearBottomMessage(string sCurMessage = "")
        {
            try
            {
                MainWinMessage = "";
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public MPError.ErrorCode HoopsDebugInfoCommand()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MainWin.ToggleHoopsSystemDebugInfo();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Shows the About page modally through InvokeUIAction; success means that call returned
        /// without throwing.
        /// </summary>
        public MPError.ErrorCode OpenAboutPage()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    AboutPage page = new AboutPage();
                    page.ShowDialog();
                }, true);
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Keeps at most one shortcuts window: an open one is closed and replaced by a new modeless
        /// window owned by the main window, so it stays above it and closes with it.
        /// </summary>
        public MPError.ErrorCode OpenShotcutsWindow()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (shortcutsDialog != null)
                    {
                        shortcutsDialog.Close();
                        shortcutsDialog = null;
                    }
                    shortcutsDialog = new ShortcutsDialog(MainWinM);
                    shortcutsDialog.Owner = MainWin;
                    shortcutsDialog.Show();
                }, true);
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Asks APILicense for the license details on the UI thread; success means that call
        /// returned without throwing.
        /// </summary>
        public MPError.ErrorCode OpenLicenseInfoPage()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    APILicense.GetLicenseDetails();
                }, true);
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Prompts for a support code and, on a match, switches the main window to internal mode
        /// and enables the UI.
        /// </summary>
        public void ShowSupportLicenseDialogCommandShortcutFunc()
        {
            try
            { 
                // Returns at once when internal mode and the UI are both already on.
                if (MainWindow.APIInternalMode && EnableUI)
                {
                    return;
                }
                // The rename pop-up serves as the prompt for the code.
                RenamePopUpDialog dlg = new RenamePopUpDialog(true);
                dlg.SetHeadlineText("Enter Support Code");
                if (dlg.ShowDialog() == true)
                {
                    // The entry must equal the fixed code exactly, case included; a wrong code
                    // ends without any message or log entry.
                    if (dlg.ResponsePasswordText == "SUPPORT_CODE_PLACEHOLDER")
                    {
                        // Internal mode is set before the UI is enabled, and success is then
                        // logged at Info level.
                        MainWin.UpdateInternalMode(true);
                        EnableDisableUI(true);

                        LogError.logger.Info("Support access granted!");
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
