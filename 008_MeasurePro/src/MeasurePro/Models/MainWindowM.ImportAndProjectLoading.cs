 /*
  * Handles file import, project load and save, and startup tasks for the main window model. Most
  * public entry points either take a path or open a file dialog, then hand the work to a new
  * thread or task. The worker passes the chosen files to TreeModel.ImportAllData, TreeModel.Load
  * or the TreeModel save methods, and reports the outcome through
  * MeasureProCommandManager.CommandFinished with a success flag. The MP_TASK_STARTED code these
  * wrappers return only means the worker was launched; the real result arrives later through
  * CommandFinished. At startup, a background task restores previous instruments, runs the startup
  * script and checks the stored exit status.
  */
 using MeasurePro.Dialogues;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Media.Media3D;
using System.Linq;
using ScottPlot;
using ScottPlot.Plottables;
using RobotInterface;
using Globals = API.Globals;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using System.ServiceModel.Channels;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using MeasurePro.Views;
using Newtonsoft.Json;
using MeasurePro.Hoops;
using System.Runtime.CompilerServices;
using System.Web.Http;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using static MeasurePro.MpRobotSimulation.MpRobotModel;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Builds one combined filter and imports everything the user picks in a single
        /// TreeModel.ImportAllData call. It runs on the caller's thread and does not report through
        /// CommandFinished, so failures only reach the log.
        /// </summary>
        public void ImportAllDataFunc()
        {
            try
            {

                // The filter is a chain of description|pattern pairs joined by '|'. Entries with
                // several patterns separate them with ';'.
                string filter = "All files (*.*)|*.*";
                filter += "| All CAD Files|";
                // Appends every supported CAD extension to the single "All CAD Files" entry. For
                // example, formats {"step","igs"} produce "| All CAD Files|*.step;*.igs;" before
                // the trailing ';' is trimmed.
                foreach (string format in Globals.Constants.HoopsExchangeSupportedCADFormats)
                {
                    filter = filter + "*." + format + ";";
                }
                // Drops the last ';' left by the loop. If the format list is empty, no ';' is
                // found, LastIndexOf returns -1 and Remove throws; the catch below logs it and no
                // dialog opens.
                filter = filter.Remove(filter.LastIndexOf(';'));
                filter += "| All Point Cloud Files|";
                filter += "*.txt;*.xyz;*csv";
                filter += "| All Features Files|";
                filter += "*.txt;*.xyz;*csv;*igs;*iges";
                filter += "| All LADAR Path Files|";
                filter += "*.txt;*.xyz;*csv";

                // Adds one dialog entry per CAD format, with an upper-case description and a
                // lower-case pattern. For example, "step" becomes "|STEP|*.step".
                foreach (string format in Globals.Constants.HoopsExchangeSupportedCADFormats)
                {
                    filter = filter + "|" + format.ToUpper() + "|*." + format;
                }

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("filter: " + filter);

                List<string> filelist = MeasurePro.Utilities.CFileHandle.OpenFileDialogGetMultipleSelectedFiles("Choose All Data To Be Imported", filter, true);

                // An empty selection skips the import, and nothing else is done.
                if (filelist.Count > 0)
                {
                    TreeModel.ImportAllData(filelist);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }


        /// <summary>
        /// Runs ImportFiles on a new foreground thread and returns at once. MP_TASK_FAILED comes
        /// back only if creating or starting the thread throws. The import result is reported later
        /// by ImportFiles as the "Import Pointcloud" command.
        /// </summary>
        public MPError.ErrorCode ImportPointCloudFile(string strFileDir)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                System.Threading.Thread trd = new System.Threading.Thread(() =>
                {
                    ImportFiles(strFileDir);
                });
                trd.Start();
                ret = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Same launch pattern as ImportPointCloudFile, but the worker is ImportCADFileThread. The
        /// default empty path makes the worker open a CAD file dialog.
        /// </summary>
        public MPError.ErrorCode ImportCADFile(string strFileDir = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                System.Threading.Thread trd = new System.Threading.Thread(() =>
                {
                    ImportCADFileThread(strFileDir);
                });
                trd.Start();
                ret = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Imports CAD files from a dialog when the path is empty, or from the given path
        /// otherwise. Both success branches report "Import CAD Model" as true and return early.
        /// Every other route falls through to the single false report at the end: a cancelled or
        /// empty selection, a missing file, or an exception.
        /// </summary>
        public void ImportCADFileThread(string strFileDir = "")
        {
            try
            {
                if (string.IsNullOrEmpty(strFileDir))
                {
                    // Uses the same filter scheme as ImportAllDataFunc, but only the CAD groups
                    // are included, so the all-files entry is followed by one combined CAD entry
                    // and then one entry per format.
                    string filter = "All files (*.*)|*.*";
                    filter += "| All CAD Files|";
                    foreach (string format in Globals.Constants.HoopsExchangeSupportedCADFormats)
                    {
                        filter = filter + "*." + format + ";";
                    }
                    filter = filter.Remove(filter.LastIndexOf(';'));

                    foreach (string format in Globals.Constants.HoopsExchangeSupportedCADFormats)
                    {
                        filter = filter + "|" + format.ToUpper() + "|*." + format;
                    }

                    LogError.logger.Warn("filter: " + filter);

                    List<string> filelist = MeasurePro.Utilities.CFileHandle.OpenFileDialogGetMultipleSelectedFiles("Choose All CAD Models to be imported", filter, true);

                    if (filelist.Count > 0)
                    {

                        TreeModel.ImportAllData(filelist);
                        // In this branch strFileDir is still empty, so the reported argument is
                        // the empty string, not the files the user selected.
                        MeasureProCommandManager.CommandFinished("Import CAD Model", new object[] { strFileDir }, true);
                        return;
                    }
                }
                else
                {
                    // A path that does not exist gives no message. It just ends in the false
                    // report below.
                    if (System.IO.File.Exists(strFileDir))
                    {
                        TreeModel.ImportAllData(new List<string>() { strFileDir });
                        MeasureProCommandManager.CommandFinished("Import CAD Model", new object[] { strFileDir }, true);
                        return;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Import CAD Model", false);
        }

        /// <summary>
        /// Starts ImportRobotModelThread without returning a code. Only a failure to start the
        /// thread is logged here; everything else is reported by the worker.
        /// </summary>
        public void ImportRobotModel()
        {
            try
            {

                System.Threading.Thread trd = new System.Threading.Thread(new ThreadStart(ImportRobotModelThread));
                trd.Start();
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// The only specific result is MP_INSTRUMENT_NOT_FOUND when RapidScanControl is null. When
        /// a control is present, the initial MP_TASK_FAILED value is returned.
        /// </summary>
        public MPError.ErrorCode ImportPhotoGrammetry(string fileLocation = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null)
                {
                    return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Needs RobotControl to exist. It loads one JSON robot model from a dialog, registers it
        /// in RobotSimModel under a new index, shows it, and resets the six simulated joint values.
        /// Only the full success path reports true. Cancelling, any exception, or a missing
        /// RobotControl all end in the false report at the bottom.
        /// </summary>
        public void ImportRobotModelThread()
        {
            try
            {
                if (RobotControl != null)
                {
                    try
                    {
                        // GetOpenFolder is passed null here, and its result becomes the dialog's
                        // starting folder. After a file is chosen, it is called again with that
                        // file under the same "RobotSim" key.
                        string oldFolder = MeasurePro.Utilities.RapidScanUtility.GetOpenFolder(null, "RobotSim");
                        var dialog = new Microsoft.Win32.OpenFileDialog();
                        dialog.InitialDirectory = oldFolder;
                        dialog.Title = "Import simulation model";
                        dialog.Multiselect = false;
                        dialog.DefaultExt = "json";
                        dialog.Filter = "Robot Model File(*.json)|*.JSON|All files (*.*)|*.*";
                        if (dialog.ShowDialog() == true)
                        {
                            MeasurePro.Utilities.RapidScanUtility.GetOpenFolder(dialog.FileName, "RobotSim");
                            string fileDir = dialog.FileName;
                            MpRobotSimulation.MpRobotModel robotModel = new MpRobotSimulation.MpRobotModel(this, fileDir);
                            // The new key is the current entry count. For example, with models at
                            // keys 0 and 1, the new model goes in at key 2, and that key also
                            // becomes curSimRobotIdx.
                            int index = RobotSimModel.Count();
                            RobotSimModel.Add(index, robotModel);
                            curSimRobotIdx = index;
                            // The index is appended to the model's own name: a model named "R"
                            // stored at index 2 becomes "R_2". The name is written back to
                            // robotModel before ImportDefinedModel and ShowRobotFrames, so the
                            // visual model and its frames both use the suffixed name.
                            string name = RobotSimModel[index].robotName + "_" + curSimRobotIdx;
                            robotModel.robotName = name;
                            VisualizeUtilities.ImportDefinedModel(name, robotModel);
                            RobotSimModel[index].ShowRobotFrames(name);
                            // The joint fields are strings, so each one is reset to the text "0"
                            // for the newly added model.
                            RobotControl.RobotViewModel.RobotSimJoint1 = "0";
                            RobotControl.RobotViewModel.RobotSimJoint2 = "0";
                            RobotControl.RobotViewModel.RobotSimJoint3 = "0";
                            RobotControl.RobotViewModel.RobotSimJoint4 = "0";
                            RobotControl.RobotViewModel.RobotSimJoint5 = "0";
                            RobotControl.RobotViewModel.RobotSimJoint6 = "0";
                            MeasureProCommandManager.CommandFinished("ImportRobotModel", true);
                            return;
                        }
                    }
                    catch (Exception err)
                    {
                        // Shows the failure to the user as well as logging it. It then falls
                        // through to the false report, because the success path is the only one
                        // that returns early.
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpImportRobotFailed + ": " + err.Message, Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                        LogError.logger.Error("Exception Message: " + err.Message);
                        LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
                    }
                }
                else
                {
                    // Without a robot control there is nothing to attach the model to, so only the
                    // message box is shown before the false report.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpImportRobotFailed + "." + Properties.Resources.PopUpTheRobotModuleIsNotIncluded, Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("ImportRobotModel", false);
        }

        /// <summary>
        /// Imports point cloud files from a multi-select dialog when no path is given, or from the
        /// given path otherwise. The reporting rules match ImportCADFileThread: only the two early
        /// returns report true.
        /// </summary>
        public void ImportFiles(string strFileDir)
        {
            try
            {
                if (string.IsNullOrEmpty(strFileDir))
                {
                    // Passing null reads the folder remembered under the "Point" key. After
                    // selection, the first chosen file is stored under that key.
                    string oldFolder = MeasurePro.Utilities.RapidScanUtility.GetOpenFolder(null, "Point");
                    var dialog = new Microsoft.Win32.OpenFileDialog();
                    dialog.InitialDirectory = oldFolder;
                    dialog.Title = Properties.Resources.PopUpImportPointcCloud;
                    dialog.Multiselect = true;
                    dialog.DefaultExt = "xyz";
                    dialog.Filter = "Point Cloud Files(*.txt;*.xyz)|*.TXT;*.XYZ|All files (*.*)|*.*";

                    if (dialog.ShowDialog() == true)
                    {
                        MeasurePro.Utilities.RapidScanUtility.GetOpenFolder(dialog.FileNames[0], "Point");

                        TreeModel.ImportAllData(dialog.FileNames.ToList());
                        // As in the CAD import, the reported argument is the empty strFileDir, not
                        // the selected file names.
                        MeasureProCommandManager.CommandFinished("Import Pointcloud", new object[] { strFileDir }, true);
                        return;
                    }
                }
                else
                {
                    if (System.IO.File.Exists(strFileDir))
                    {
                        TreeModel.ImportAllData(new List<string>() { strFileDir });
                        MeasureProCommandManager.CommandFinished("Import Pointcloud", new object[] { strFileDir }, true);
                        return;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Import Pointcloud", false);
        }

        /// <summary>
        /// Runs TreeModel.NewProject on the thread pool and returns its code. If it throws,
        /// MP_TASK_FAILED is returned. ConfigureAwait(false) lets the return run on a pool thread
        /// instead of coming back to the caller's context.
        /// </summary>
        public async Task<MPError.ErrorCode> NewProject(string folder_path = "", bool ask_for_save_location_ = true)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = await Task.Run(() => TreeModel.NewProject(folder_path)).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// If a project is already open, it can be saved before another is chosen and loaded. The
        /// save happens on the calling thread before the load thread starts. A path that is still
        /// blank after the dialog returns MP_INPUTS_INVALID_PARAMETER and starts nothing.
        /// </summary>
        public MPError.ErrorCode LoadMeasureProProject(string file_location = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (TreeModel.ProjectLoaded)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpDoYouWantToSaveTheProject, "MeasurePro", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                    {
                        // The status bar text is shown first. Then CheckIfSavingIsInProgress,
                        // SaveProject and SaveTreeDetails run in that order, all before the new
                        // project is opened.
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Properties.Resources.PopUpSavingInProgressMeasureProWillBeClosedOnceFinished, Globals.StatusBarMessage.Information, 1000000);
                        TreeModel.CheckIfSavingIsInProgress();
                        TreeModel.SaveProject();
                        TreeModel.SaveTreeDetails(TreeModel.ProjectDirectory);
                    }
                }

                // A blank or whitespace path opens the project dialog. A path that is still blank
                // means the user picked nothing.
                if (string.IsNullOrWhiteSpace(file_location))
                {
                    file_location = MeasurePro.Utilities.CFileHandle.OpenFileDialogGetFullFileLocation("Choose MeasurePro Project", "File(*.apimp)|*.apimp|All files (*.*)|*.*", true, "");
                }
                if (!string.IsNullOrWhiteSpace(file_location))
                {
                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        LoadMeasureProProjectThread(file_location);
                    })
                    {
                        // A background thread does not keep the process alive, so closing the
                        // application does not wait for the load.
                        IsBackground = true
                    };
                    thread.Start();
                    ret = MPError.ErrorCode.MP_TASK_STARTED;
                }
                else
                {
                    ret = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Chooses the startup action from the file extension: a project load, a script run, or a
        /// CAD import, each on a background thread. A blank path or an unmatched extension does
        /// nothing and reports nothing.
        /// </summary>
        public void StartMPAndLoadFileStart(String strProj)
        {
            string file_location = "";
            try
            {
                file_location = strProj;
                if (!string.IsNullOrWhiteSpace(file_location))
                {
                    // The extension keeps its leading dot and is lower-cased. For example,
                    // "Part.STEP" yields ".step".
                    string extension = System.IO.Path.GetExtension(file_location).ToLowerInvariant();
                    if (extension.Contains(".apimp"))
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(() =>
                        {
                            LoadMeasureProProjectThread(file_location);
                        })
                        {
                            IsBackground = true
                        };
                        thread.Start();
                    }
                    else if (extension.Contains(".apispt"))
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(() =>
                        {
                            LoadScript(file_location);
                        })
                        {
                            IsBackground = true
                        };
                        thread.Start();

                    }
                    else if (Globals.Constants.HoopsExchangeSupportedCADFormats.Contains(extension.TrimStart('.')))
                    {
                        System.Threading.Thread thread = new System.Threading.Thread(() =>
                        {
                            ImportCADFileThread(file_location);
                        })
                        {
                            IsBackground = true
                        };
                        thread.Start();
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
        /// <summary>
        /// Shows the loading animation through InvokeUIAction at DispatcherPriority.Send, then
        /// starts StartupSequenceTh as a task and returns without waiting for it.
        /// </summary>
        public void StartupSequence()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() => { LoadingAnimationModel.Instance.ShowAnimation(true, true); }, true, DispatcherPriority.Send);
                Task task = new Task(() => StartupSequenceTh());
                task.Start();
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
        /// <summary>
        /// Skips restoring instruments and running the startup script when a project is already
        /// loading, or when CheckIfTempProjectIsPresent finds an autosaved project. It then checks
        /// the stored exit status. Whatever happens, it hides the loading animation and returns
        /// false.
        /// </summary>
        public bool StartupSequenceTh()
        {
            try
            {
                if (!TreeModel.ProjectLoadingInProgress)
                {
                    if (!CheckIfTempProjectIsPresent(true))
                    {
                        CheckPreviouslyAddedInstrumentsAndAddThem();
                        RunStartupScript();
                    }
                }
                // A negative stored status leads to the crash prompt. Otherwise -1 is stored, so a
                // later start reads a negative value unless something rewrites the status in
                // between.
                int exitStatus = ReadMpExitedStatusFromSettings();
                if (exitStatus < 0)
                {
                    // In API internal mode there is no prompt; the support file is generated
                    // directly, with the second argument false instead of true.
                    if (MainWindow.APIInternalMode == false)
                    {
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpClosedUnexpectedlySendSuppotFile, Properties.Resources.PopUpMeasureProCrashHandle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            GenerateSupportFileAndOpenDirectoryFunc(false, true);
                        }
                    }
                    else
                    {
                        GenerateSupportFileAndOpenDirectoryFunc(false, false);
                    }

                }
                else
                {
                    WriteMpExitedStatusToSettings(-1);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            // This runs after the try/catch, so the animation started by StartupSequence is hidden
            // even when a step above throws.
            LoadingAnimationModel.Instance.HideAnimation();
            return false;
        }

        /// <summary>
        /// Deletes the support files temp directory recursively through InvokeUIAction. The
        /// existence check avoids calling Delete on a folder that is not there.
        /// </summary>
        void ClearTempLogDirectory()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (Directory.Exists(API.Globals.Constants.MPSupportFilesTempDirectory))
                    {
                        Directory.Delete(API.Globals.Constants.MPSupportFilesTempDirectory, true);
                    }
                });
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
        /// <summary>
        /// Passes the check to TreeModel.CheckPreviousAutoSaveProjectPresent. If that throws, false
        /// is returned, so startup carries on as if no autosaved project exists.
        /// </summary>
        public bool CheckIfTempProjectIsPresent(bool startUpCheck)
        {
            try
            {
                return TreeModel.CheckPreviousAutoSaveProjectPresent(startUpCheck);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Adds again the instruments and supporting instruments listed in the settings, unless a
        /// project is loading. Each list is copied before it is cleared, so the loop walks the copy
        /// while AddInstruments or AddSupportingInstruments runs against an emptied settings list.
        /// </summary>
        public void CheckPreviouslyAddedInstrumentsAndAddThem()
        {
            try
            {
                if (TreeModel.ProjectLoadingInProgress)
                {
                    LogError.logger.Info("Project is being loaded. Instruments won't be added from previous list");
                    return;
                }
                if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.InstrumentsAdded.Count > 0)
                {
                    ChangeBottomMessage("Adding Previously Added Instruments. Please Wait! ", Globals.StatusBarMessage.Information, 15000);
                    List<Globals.InstrumentType> instList = MPSettings.InstrumentsAdded.Select(x => x).ToList();
                    MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.InstrumentsAdded.Clear();
                    foreach (var inst in instList)
                    {
                        AddInstruments(inst);
                    }
                    // The count is taken from the copied list, so it reports how many entries were
                    // tried, not how many were added successfully.
                    ChangeBottomMessage("Added " + instList.Count + " Previously Added Instruments! ", Globals.StatusBarMessage.Information, 5000);
                }

                if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.SupportingInstrumentsAdded.Count > 0)
                {
                    ChangeBottomMessage("Adding Previously Added Supporting Instruments. Please Wait! ", Globals.StatusBarMessage.Information, 5000);
                    List<Globals.SupportingInstrumentType> instList = MPSettings.SupportingInstrumentsAdded.Select(x => x).ToList();
                    MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.SupportingInstrumentsAdded.Clear();
                    foreach (var inst in instList)
                    {
                        AddSupportingInstruments(inst);
                    }
                    ChangeBottomMessage("Added " + instList.Count + " Previously Supporting Added Instruments! ", Globals.StatusBarMessage.Information, 5000);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Declared async void, so the starting thread returns at the first await that has not
        /// completed, and nobody can await it. Load returning 0 is the only success. The finally
        /// block reports "Load MeasurePro Project" with the path in every case, including a blank
        /// path, where ret stays at -1.
        /// </summary>
        async void LoadMeasureProProjectThread(string file_location = "")
        {
            int ret = -1;
            try
            {
                if (!string.IsNullOrWhiteSpace(file_location))
                {
                    ret = await TreeModel.Load(file_location, false);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            finally
            {
                MeasureProCommandManager.CommandFinished("Load MeasurePro Project", new object[] { file_location }, ret == 0);
            }
        }

        /// <summary>
        /// Refuses to start when TreeModel already reports a save in progress and returns
        /// MP_PROJECT_ALREADY_SAVING. Otherwise it starts SaveMeasureProProjectThread and returns
        /// MP_TASK_STARTED.
        /// </summary>
        MPError.ErrorCode SaveMeasureProProject(string file_location = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (!TreeModel.ProjectSavingInProgress)
                {
                    System.Threading.Thread trd = new System.Threading.Thread(() =>
                    {
                        SaveMeasureProProjectThread(file_location);
                    });
                    trd.Start();
                    ret = MPError.ErrorCode.MP_TASK_STARTED;
                }
                else
                {
                    ret = MPError.ErrorCode.MP_PROJECT_ALREADY_SAVING;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// SaveTreeDetails runs whatever SaveProject returned. The command is reported as
        /// successful only when SaveProject returned 0.
        /// </summary>
        void SaveMeasureProProjectThread(string file_location = "")
        {
            try
            {
                int ret = TreeModel.SaveProject(file_location);
                TreeModel.SaveTreeDetails(TreeModel.ProjectDirectory);
                MeasureProCommandManager.CommandFinished("Save MeasurePro Project", ret == 0);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
                MeasureProCommandManager.CommandFinished("Save MeasurePro Project", false);
            }
        }

        /// <summary>
        /// Uses the same in-progress guard and return codes as SaveMeasureProProject, but starts
        /// the save-as worker.
        /// </summary>
        MPError.ErrorCode SaveMeasureProProjectAs(string file_location = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (!TreeModel.ProjectSavingInProgress)
                {
                    System.Threading.Thread trd = new System.Threading.Thread(() =>
                    {
                        SaveMeasureProProjectAsThread(file_location);
                    });
                    trd.Start();
                    ret = MPError.ErrorCode.MP_TASK_STARTED;
                }
                else
                {
                    ret = MPError.ErrorCode.MP_PROJECT_ALREADY_SAVING;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Creates and shows the ProjectSettings dialog through InvokeUIAction. MP_TASK_SUCCESS is
        /// returned once that call comes back without throwing.
        /// </summary>
        MPError.ErrorCode ProjectSettingsCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProjectSettings pSetting = new ProjectSettings(this);
                    pSetting.OnShow();
                });

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }


        /// <summary>
        /// Unlike the plain save, this one does not call SaveTreeDetails. Success is SaveProjectAs
        /// returning 0, and the path is included in the report.
        /// </summary>
        void SaveMeasureProProjectAsThread(string file_location = "")
        {
            try
            {
                int ret = TreeModel.SaveProjectAs(file_location);
                MeasureProCommandManager.CommandFinished("Save MeasurePro Project As", new object[] { file_location }, ret == 0);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
                MeasureProCommandManager.CommandFinished("Save MeasurePro Project As", false);
            }
        }

        /// <summary>
        /// The log path is handed to Process.Start, which opens it with the program registered for
        /// that file type. A missing log file opens nothing, but still returns MP_TASK_SUCCESS.
        /// </summary>
        public MPError.ErrorCode ShowLog()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (File.Exists(MPSettings.LogFilePath))
                    {
                        Process.Start(MPSettings.LogFilePath);
                    }
                });
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Shows the text from GetGPUInfoString in a Windows Forms message box raised through
        /// InvokeUIAction. MP_TASK_SUCCESS is returned once that call comes back without throwing.
        /// </summary>
        public MPError.ErrorCode GPUInfo()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    System.Windows.Forms.MessageBox.Show(GetGPUInfoString());
                });
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return ret;
        }
    }
}
