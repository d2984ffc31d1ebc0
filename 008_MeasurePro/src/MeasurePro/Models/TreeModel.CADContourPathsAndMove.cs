/*
 * Manages the contour scan paths that the active LADAR instrument plans over loaded CAD models. It
 * also moves and merges CADs, copies CAD folders into a new project, and picks point clouds for
 * local plane fitting. Path generation, highlighting and unhighlighting each come as a public
 * wrapper plus a "Th" worker: the wrapper shows the loading animation, starts the worker on a new
 * Task and returns at once, and the worker hides the animation on each of its exits. Dialogs and
 * tree changes are routed through MeasureProUtilities.InvokeUIAction. Each operation that changes
 * a CAD, here adding a path or moving the model, is followed by SaveCADDetails so the stored CAD
 * data keeps up with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using API.Globals;
using HPS;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.ResourceConverters;
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Public Methods
        public MPError.ErrorCode AddCADContourPathGenerationDetails(string cadName, ShellKey shellKey)
        {
            // Starts as failure and turns into success only once a tree node exists and the path
            // details have been stored under it.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Without the named CAD there is nothing to attach a path to, so the call logs and
                // returns before touching the tree.
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    functionReturn = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn) + ". cadName: " + cadName);
                    return functionReturn;
                }
                CAD cAD = CadContainer.GetData(cadName);
                string nodeName = string.Empty;
                // The tree node is created on the UI thread; the node name it returns is read
                // right after and decides which branch below runs.
                MeasureProUtilities.InvokeUIAction((() =>
                {
                    nodeName = TreeViewModel.AddCADContourPathDetails("CADPath", cadName, true);
                }), true);
                // An empty name means no tree node was made, so the CAD is left unchanged and the
                // call ends as a failure.
                if (!string.IsNullOrEmpty(nodeName))
                {
                    // The node name doubles as the key for the CAD's contour path entry, which is
                    // why the highlight call below can find the path by that same name.
                    cAD.AddCADContourScanPathGenerationDetails(nodeName, shellKey, false);
                    //Sequential operation
                    SaveCADDetails(cadName, CadContainer.GetData(cadName).AssembleFilesPathToCopy);
                    // Highlighting runs on a background task, so this method can return before the
                    // path is actually drawn.
                    HighlightCADContourPathGenerationDetails(cadName, nodeName);
                    functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // Logged as a warning only; the caller still receives MP_TASK_FAILED.
                    LogError.logger.Warn("Could Not CAD contour to tree. Aborting");
                }
            }
            catch (Exception e)
            {
                // Any exception leaves the result at failure; it is logged rather than rethrown.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        public MPError.ErrorCode GenerateContourPathForLADARFromCAD(string cadName)
        {
            // The result does not reflect the outcome of path generation, because that work
            // finishes later on the task.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // The animation is shown here and hidden by the worker, so the two calls always
                // come as a pair.
                LoadingAnimationModel.Instance.ShowAnimation();
                new System.Threading.Tasks.Task(() =>
                {
                    // The worker runs off the UI thread, which is why it routes its dialog through
                    // InvokeUIAction.
                    GenerateContourPathForLADARFromCADTh(cadName);
                }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        public MPError.ErrorCode GenerateContourPathForLADARFromCADTh(string cadName)
        {
            // None of the exits below set this to success; the early returns hand back their own
            // specific error codes instead.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Each early exit hides the animation itself, because it returns before reaching
                // the HideAnimation call at the end of the method.
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn));
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                CAD cAD = CadContainer.GetData(cadName);
                // The cast gives null both when no LADAR is active and when the active instrument
                // is of some other handle type; both cases show the same message.
                LADARHandle lADARHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (lADARHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // In APIInternalMode the connection check is skipped, so a path can be generated
                // while no device is connected.
                if (!MainWindow.APIInternalMode)
                {
                    if (!lADARHandle.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + " LADAR", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        LoadingAnimationModel.Instance.HideAnimation();
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                }
                // Stays false unless the dialog is confirmed; closing the dialog any other way
                // skips generation without producing an error.
                bool? result = false;
                LaserRadarPathGenerationSettings lRPathGenerationSettings = null;
                MeasureProUtilities.InvokeUIAction((() =>
                {
                    // The dialog is seeded with the LADAR's current path generation settings and
                    // the circle path type.
                    lRPathGenerationSettings = new LaserRadarPathGenerationSettings(lADARHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);
                    result = lRPathGenerationSettings.ShowDialog();
                }), true);
                if ((bool)result)
                {
                    // The confirmed dialog values are written back into the LADAR settings before
                    // generation, so they are in place for the path built below and for the next
                    // time the dialog opens.
                    lADARHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(lRPathGenerationSettings.ResolutionTextBox, lRPathGenerationSettings.AreaAroundTextBox, lRPathGenerationSettings.IsVerticalScanning, lRPathGenerationSettings.DepthOfFieldRatio, lRPathGenerationSettings.DepthOfFieldOverlap);
                    // Sized to the number of CAD tessellation points so the list does not have to
                    // grow while it is filled.
                    List<Point3D> pointlist = new List<Point3D>(cAD.CADTessalationPoints.Count);
                    foreach (Point3D p in cAD.CADTessalationPoints)
                    {
                        // Converted coordinates go into a new Point3D built from p, and only these
                        // new points are passed on to the instrument.
                        Point3D point = new Point3D(p);
                        //Convert to CAD length unit
                        point.X = UnitsConverter.ConvertLengthUnit(point.X, cAD.CADLenghthUnit);
                        // Each axis goes through the same conversion with the CAD's length unit,
                        // so all three coordinates end up in one unit.
                        point.Y = UnitsConverter.ConvertLengthUnit(point.Y, cAD.CADLenghthUnit);
                        point.Z = UnitsConverter.ConvertLengthUnit(point.Z, cAD.CADLenghthUnit);
                        // Applies the inverse of the active frame at the LADAR's current device
                        // position, so the points are expressed relative to that frame before the
                        // instrument uses them.
                        point.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(lADARHandle.DisplayName));
                        pointlist.Add(point);
                    }
                    // The CAD's tessellation face lists are passed unchanged, in contrast to the
                    // surface variant below, which reshapes its face list first.
                    lADARHandle.GenerateContourPathFromCAD(pointlist, cAD.CADTessalationFaceLists.ToArray(), true);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            return functionReturn;
        }

        public MPError.ErrorCode GenerateContourPathForLADARFromCADSurface(string cadName, string identifier)
        {
            // As in the whole-CAD wrapper, success only means the background task was started.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation();
                new System.Threading.Tasks.Task(() =>
                {
                    GenerateContourPathForLADARFromCADSurfaceTh(cadName, identifier);
                }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        public MPError.ErrorCode GenerateContourPathForLADARFromCADSurfaceTh(string cadName, string identifier)
        {
            // Stays failed on every path; the specific error codes come from the early returns.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn));
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                CAD cAD = CadContainer.GetData(cadName);
                LADARHandle lADARHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (lADARHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!MainWindow.APIInternalMode)
                {
                    if (!lADARHandle.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + " LADAR", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        LoadingAnimationModel.Instance.HideAnimation();
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                }
                // The identifier must name a contour path entry already stored on this CAD, such
                // as one created through AddCADContourPathGenerationDetails; without it there is
                // no shell to read.
                if (cAD.CADContourPathDetails == null || !cAD.CADContourPathDetails.ContainsKey(identifier))
                {
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn));
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                bool? result = false;
                LaserRadarPathGenerationSettings lRPathGenerationSettings = null;
                MeasureProUtilities.InvokeUIAction((() =>
                {
                    lRPathGenerationSettings = new LaserRadarPathGenerationSettings(lADARHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);
                    result = lRPathGenerationSettings.ShowDialog();
                }), true);
                if ((bool)result)
                {
                    lADARHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(lRPathGenerationSettings.ResolutionTextBox, lRPathGenerationSettings.AreaAroundTextBox, lRPathGenerationSettings.IsVerticalScanning, lRPathGenerationSettings.DepthOfFieldRatio, lRPathGenerationSettings.DepthOfFieldOverlap);
                    // The capacity comes from the whole CAD's tessellation, but the points added
                    // come from the stored shell; the value only sets the initial size of the
                    // list.
                    List<Point3D> pointlist = new List<Point3D>(cAD.CADTessalationPoints.Count);
                    // The vertices and face list are read from the shell stored with the
                    // identified path, not from the CAD's full tessellation.
                    VisualizeUtilities.GetVecticesFaceListsFromShellKey(cAD.CADContourPathDetails[identifier].ShellKey, out HPS.Point[] points, out int[] faceLists);
                    foreach (HPS.Point p in points)
                    {
                        Point3D point = new Point3D(p);
                        //Convert to CAD length unit
                        point.X = UnitsConverter.ConvertLengthUnit(point.X, cAD.CADLenghthUnit);
                        point.Y = UnitsConverter.ConvertLengthUnit(point.Y, cAD.CADLenghthUnit);
                        point.Z = UnitsConverter.ConvertLengthUnit(point.Z, cAD.CADLenghthUnit);
                        point.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(lADARHandle.DisplayName));
                        pointlist.Add(point);
                    }
                    List<int> faceListsForPathGeneration = new List<int>();
                    // Keeps only the entries whose index is not a multiple of 4, dropping the
                    // first value of each four-entry group. For example, [3,0,1,2,3,2,1,3] becomes
                    // [0,1,2,2,1,3]. This relies on every face in the shell's list taking up
                    // exactly four entries.
                    for (int i = 0; i < faceLists.Length; i++)
                    {
                        if (i % 4 != 0)
                        {
                            faceListsForPathGeneration.Add(faceLists[i]);
                        }
                    }
                    // The instrument receives the converted shell vertices together with the
                    // reduced face list built above.
                    lADARHandle.GenerateContourPathFromCAD(pointlist, faceListsForPathGeneration.ToArray(), true);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            return functionReturn;
        }

        /// <summary>
        /// With showOrHide set to false the same call hides the path instead of showing it.
        /// </summary>
        public MPError.ErrorCode HighlightCADContourPathGenerationDetails(string cadName, string identifier, bool showOrHide = true)
        {
            // The drawing outcome is not reported here, because it finishes on the background
            // task.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation();
                new System.Threading.Tasks.Task(() =>
                {
                    HighlightCADContourPathGenerationDetailsTh(cadName, identifier, showOrHide);
                }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        /// <summary>
        /// Unlike path generation, this worker has no connection check, because it only changes
        /// what is displayed.
        /// </summary>
        private MPError.ErrorCode HighlightCADContourPathGenerationDetailsTh(string cadName, string identifier, bool showOrHide = true)
        {
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn));
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                CAD cAD = CadContainer.GetData(cadName);
                LADARHandle lADARHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (lADARHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // An unknown identifier, or a CAD with no stored paths, does nothing and raises no
                // message.
                if (cAD.CADContourPathDetails != null && cAD.CADContourPathDetails.ContainsKey(identifier))
                {
                    // The path is drawn using a Copy() of the active frame at the LADAR's active
                    // device position, together with the LADAR's CAD contour path display
                    // settings.
                    VisualizeUtilities.ShowScanablePathOnCAD(cAD, identifier, showOrHide, DevicePositionsContainer.GetData(lADARHandle.ActiveDevicePositionName).GetActiveFrame().Copy(), lADARHandle.LADARViewModel.LADARSettings.LDCADContourPathSettings);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            return functionReturn;
        }

        /// <summary>
        /// An empty cadName, which is the default, hides the paths of every CAD in the container
        /// rather than those of one CAD.
        /// </summary>
        public MPError.ErrorCode UnhighlightCADContourPathGenerationDetails(string cadName = "")
        {
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation();
                new System.Threading.Tasks.Task(() =>
                {
                    UnhighlightCADContourPathGenerationDetailsTh(cadName);
                }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }
        /// <summary>
        /// Hides paths by calling ShowScanablePathOnCAD with false for each stored key; it never
        /// shows a path.
        /// </summary>
        private MPError.ErrorCode UnhighlightCADContourPathGenerationDetailsTh(string cadName = "")
        {
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only the container itself is checked here, because this method may go on to walk
                // every CAD in it.
                if (CadContainer == null)
                {
                    LogError.logger.Error(MeasureProUtilities.ToEnumString(functionReturn));
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                // With a name given, only that CAD's paths are hidden; an empty or null name falls
                // through to the loop over all CADs.
                if (!string.IsNullOrEmpty(cadName))
                {
                    // An active LADAR is needed in both branches, because its device position and
                    // display settings are passed to each hide call.
                    LADARHandle lADARHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                    if (lADARHandle == null)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                            Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        LoadingAnimationModel.Instance.HideAnimation();
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    }
                    // The result is checked for null below, so an unknown name skips the hiding
                    // step instead of failing.
                    CAD cAD = CadContainer.GetData(cadName);
                    if (cAD != null && cAD.CADContourPathDetails != null)
                    {
                        // Every stored path key on this CAD is hidden, not just the one most
                        // recently shown.
                        foreach (string key in cAD.CADContourPathDetails.Keys)
                        {
                            VisualizeUtilities.ShowScanablePathOnCAD(cAD, key, false, DevicePositionsContainer.GetData(lADARHandle.ActiveDevicePositionName).GetActiveFrame().Copy(), lADARHandle.LADARViewModel.LADARSettings.LDCADContourPathSettings);
                        }
                    }
                }
                else
                {
                    LADARHandle lADARHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                    if (lADARHandle == null)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                        LoadingAnimationModel.Instance.HideAnimation();
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    }
                    // CADs that are null or have no stored paths are skipped, so a mix of CADs
                    // with and without paths still works.
                    foreach (CAD curr_CAD in CadContainer.GetAllData())
                    {
                        if (curr_CAD != null && curr_CAD.CADContourPathDetails != null)
                        {
                            foreach (string key in curr_CAD.CADContourPathDetails.Keys)
                            {
                                VisualizeUtilities.ShowScanablePathOnCAD(curr_CAD, key, false, DevicePositionsContainer.GetData(lADARHandle.ActiveDevicePositionName).GetActiveFrame().Copy(), lADARHandle.LADARViewModel.LADARSettings.LDCADContourPathSettings);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            return functionReturn;
        }

        /// <summary>
        /// Copies all CAD into the new project and returns their names
        /// </summary>
        /// <param name="newProjectDataRetentionEnum"></param>
        /// <param name="newProjectPath"></param>
        public List<string> CADNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath)
        {
            // Filled before any copying starts, so the names are returned even if copying a later
            // CAD throws.
            List<string> cadnames = new List<string>();
            try
            {
                // The retention option is only logged; every CAD in the tree is copied whatever
                // its value.
                LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                cadnames.AddRange(GetAllCADNamesFromTreeview());
                // Each CAD's folder is found by its name: "Part1" is copied from
                // Combine(AutoSaveDirectory, "Part1") to Combine(newProjectPath, "Part1"),
                // including files and subdirectories.
                foreach (string cad_Name in GetAllCADNamesFromTreeview())
                {
                    string oldFileName = System.IO.Path.Combine(AutoSaveDirectory, cad_Name);
                    string newFileName = System.IO.Path.Combine(newProjectPath, cad_Name);
                    MeasureProUtilities.CopyAllFilesAndSubDirectories(oldFileName, newFileName);
                }
                // On success this returns the same list built before the loop.
                return cadnames;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return cadnames;
        }

        public MPError.ErrorCode MoveCAD(HoopsSegmentKeyIdentifier hoopsSegmentKeyIdentifier, string cadName, MatrixKit curr_matrix)
        {
            // Stays failed when the CAD is missing or an exception occurs; otherwise it takes the
            // result of the move.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Instrument models go to MoveInstrumentCAD directly and skip the CAD container
                // check and the save below.
                if (hoopsSegmentKeyIdentifier == HoopsSegmentKeyIdentifier.INSTRUMENTS)
                {
                    return MoveInstrumentCAD(hoopsSegmentKeyIdentifier, cadName, curr_matrix);
                }
                else
                {
                    if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                    {
                        LogError.logger.Warn("No CADs available");
                        return functionReturn;
                    }
                    // The CAD object is passed into the visualization move along with the name and
                    // matrix.
                    CAD cAD = GetCAD(cadName);
                    // The details are saved after the move whatever result the move returned.
                    functionReturn = VisualizeUtilities.MoveCAD(hoopsSegmentKeyIdentifier, cadName, curr_matrix, cAD);
                    //Sequential operation
                    SaveCADDetails(cadName, CadContainer.GetData(cadName).AssembleFilesPathToCopy);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        public MPError.ErrorCode MoveCAD(string cadName, double[] transformationMatrix)
        {
            // Starts as failure; it is returned both when the CAD is missing and at the end of the
            // method.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Warn("No CADs available");
                    return functionReturn;
                }
                CAD cAD = GetCAD(cadName);
                // The matrix is applied to the CAD_MODEL segment with this name; the caller's
                // double array is passed through unchanged.
                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.CAD_MODEL, cadName, transformationMatrix);
                //Sequential operation
                SaveCADDetails(cadName, CadContainer.GetData(cadName).AssembleFilesPathToCopy);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        public MPError.ErrorCode MergeCADsToSingleCAD(List<string> names)
        {
            // Starts as failure and turns into success only when the merge succeeds and the merged
            // CAD has been inserted.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                string new_name = string.Empty;
                // The name prompt runs on the UI thread; new_name stays empty if the dialog is not
                // confirmed.
                MeasureProUtilities.InvokeUIAction((() =>
                {
                    RenamePopUpDialog renamePopUpDialog = new RenamePopUpDialog();
                    renamePopUpDialog.ResponseText = "";
                    renamePopUpDialog.ResponseTextBox.SelectAll();
                    renamePopUpDialog.SetHeadlineText("Enter Name");
                    if (renamePopUpDialog.ShowDialog().GetValueOrDefault())
                    {
                        // Every match of Constants.Whitespace is removed from the typed name
                        // before it is used.
                        new_name = Constants.Whitespace.Replace(renamePopUpDialog.ResponseText, "");
                    }
                }), true);
                // A cancelled dialog, or a name that is empty after the removal above, ends the
                // call before any CAD is touched.
                if (string.IsNullOrEmpty(new_name) || string.IsNullOrWhiteSpace(new_name))
                {
                    return functionReturn;
                }
                // The merged CAD is added to the tree only when the visualization merge reports
                // success; otherwise the tree is left as it was.
                if (VisualizeUtilities.MergeCADsToSingleCAD(new_name, names))
                {
                    InsertCAD(new_name);
                    functionReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }

        /// <summary>
        /// Initiates plane fitting process for a feature
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="type"></param>
        /// <param name="constraint"></param>
        /// <returns></returns>
        public MPError.ErrorCode FindPlaneConstraintPoints(APIFeatureBase feature, AutoFeatureExtractPCSelectionType type, double constraint)
        {
            // Starts as failure; it is replaced only by the plane fitting result at the end.
            MPError.ErrorCode functionReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Search size: the feature radius by default, the length for slots, and the length
                // plus 2 for rectangles. With a rectangle of length 10 and a constraint of 1, the
                // selection radius passed below is 10 + 2 + 1 = 13.
                double area = feature.GetRadius();
                if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                {
                    area = ((SlotFeature)feature).Length;
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                {
                    area = ((PolygonFeature)feature).Length + 2;
                }
                List<string> modelKeyNames = new List<string>();
                // Each of these three selection types overwrites the feature's selected point
                // cloud names; any other type keeps the names already stored on the feature.
                if (type == AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                {
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName();
                }
                else if (type == AutoFeatureExtractPCSelectionType.SurfacePoints)
                {
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Surface);
                }
                else if (type == AutoFeatureExtractPCSelectionType.BoundaryPoints)
                {
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Boundary);
                }
                // Duplicate names are collapsed, so each point cloud is offered to the selection
                // only once.
                foreach (string pc_name in feature.FeatureProperties.LocalPlanePCSelectedNames)
                {
                    if (!modelKeyNames.Contains(pc_name))
                    {
                        modelKeyNames.Add(pc_name);
                    }
                }
                // With no point clouds to search, the command is closed as unsuccessful so the
                // command manager is not left waiting.
                if (modelKeyNames.Count < 1)
                {
                    LogError.logger.Info("Could not determine AutoFeatureExtractPCSelectionType ");
                    MeasureProCommandManager.CommandFinished("Extracted Measured", false);
                    return functionReturn;
                }
                // A search size of zero or less, such as a feature with radius 0, skips both the
                // selection and the plane fit and leaves the result at failure.
                if (area > 0 && VisualizeSelection.SelectPointCloudsFromFeatureDetails(feature.GetCenter(), area + constraint, modelKeyNames, feature))
                {
                    //Select only picked pointcloud for plane fitting
                    functionReturn = FeaturesViewModel.FindPlanePointcloud(feature);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return functionReturn;
        }
        #endregion
    }
}
