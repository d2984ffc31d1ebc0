/*
 * Guides the user through an alignment by collecting measured points in order: plane points (or a
 * virtual level plane instead), then two line points, then one origin point. The constructor
 * switches the app into pick mode and starts the active instrument. It then subscribes to
 * point-added events, which feed a state machine in TreeModel_PointFeatureAddedEvent. In plane
 * mode, a background message box sets StopPlanePointCollectionResult and ends the open-ended plane
 * phase. Once the origin arrives, an AlignmentPlaneLinePoint window is shown with the collected
 * features. The Z key undoes the last line or plane point, the getters report progress to callers,
 * and Destroy closes the window and clears the collected state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using API.Globals;

namespace MeasurePro.Models
{
    /// <summary>
    /// Holds the point lists and phase flags as shared state. These are written by the instrument
    /// point events, the background message-box thread and the undo key handler.
    /// </summary>
    public class AlignPlaneLinePointModel
    {
        MainWindowM mainWindow;
        /// <summary>
        /// When true, the plane phase is skipped entirely and VirtualLevelPlane takes the place of
        /// PlanePoints when the alignment window is built.
        /// </summary>
        public bool UseVirtualLevelPlane;
        /// <summary>
        /// Stays None until the user clicks OK on the plane message box. Every phase check compares
        /// against OK, so any other result leaves plane collection open.
        /// </summary>
        MessageBoxResult StopPlanePointCollectionResult;
        Plane3d VirtualLevelPlane;
        /// <summary>
        /// Ordered by arrival so that Undo can remove the most recent point.
        /// </summary>
        List<PointFeature> PlanePoints;
        /// <summary>
        /// Limited to two entries by the event handler's Count &lt; 2 check.
        /// </summary>
        List<PointFeature> LinePoints;
        /// <summary>
        /// Null until the final measured point arrives. Its being set marks collection as complete
        /// and disables Undo.
        /// </summary>
        PointFeature OriginPoint;
        /// <summary>
        /// Created only once the origin is picked, and closed by Destroy.
        /// </summary>
        AlignmentPlaneLinePoint AlignPLPWindow;

        public AlignPlaneLinePointModel(MainWindowM windowM, bool useVirtualLevelPlane)
        {
            try
            {
                mainWindow = windowM;
                // Shows the step overlay that UpdateText writes into. Destroy collapses it again.
                mainWindow.VizOverlayContentVis = Visibility.Visible;
                UseVirtualLevelPlane = useVirtualLevelPlane;
                StopPlanePointCollectionResult = MessageBoxResult.None;
                TreeModel.MPCurrentOperationMode = MPOperationMode.AlignPlaneLinePointPick;

                ToolGrid.ToolGridKeyboardPressEvent += ToolGrid_ToolGridKeyboardPressEvent;
                PlanePoints = new List<PointFeature>();
                LinePoints = new List<PointFeature>();
                OriginPoint = null;
                AlignPLPWindow = null;
                // Turns off view updates while points stream in. Destroy switches them back on.
                VisualizeUtilities.EnableHoopsViewUpdate = false;

                if (useVirtualLevelPlane)
                {
                    UpdateText(Properties.Resources.VizMessCreatingVirtualLevelPlane);
                    // The async delegate runs synchronously only up to its first await. The
                    // instrument start-up and the event subscription at its end therefore run
                    // after VirtualLevelPlaneAny completes, so no points are collected before the
                    // plane exists.
                    Application.Current.Dispatcher.Invoke(new Action(async delegate 
                    {
                        VirtualLevelPlane = await windowM.VirtualLevelPlaneAny();
                        var activeInstrument = mainWindow.TreeModel.GetActiveInstrument();
                        if (activeInstrument != null)
                        {
                            UpdateText(Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForTheLine);
                            if (activeInstrument is LaserTrackerHandle tracker && tracker.IsDeviceConnected)
                            {
                                // A tracker already locked on starts continuous probing, while an
                                // unlocked tracker uses stable probing instead.
                                if (tracker.IsBeamLockedOnAcc())
                                {
                                    mainWindow.LaserTrackerStartContiProbingCommandFunc(tracker.DisplayName);
                                }
                                else
                                {
                                    mainWindow.LaserTrackerStableProbingFunc(tracker.DisplayName);
                                }
                            }
                            else if (activeInstrument is LADARHandle ladar && ladar.IsDeviceConnected)
                            {
                                mainWindow.LDOpenixteVioWindow(ladar.DisplayName);
                            }
                        }
                        else
                            UpdateText(Properties.Resources.VizMessPleaseConnectAnInstrument + Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForTheLine);

                        // Replaces the earlier prompt. It uses whether any instrument is
                        // connected, not only the active one.
                        UpdateText(mainWindow.TreeModel.AnyInstrumentConnected() ? Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForTheLine : Properties.Resources.VizMessPleaseConnectAnInstrument + Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForTheLine);
                        TreeModel.PointFeatureAddedEvent += TreeModel_PointFeatureAddedEvent;
                    }));
                }
                else
                {
                    UpdateText("To Begin, " + Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForThePlane);

                    var activeInstrument = mainWindow.TreeModel.GetActiveInstrument();
                    if (activeInstrument != null)
                    {
                        UpdateText(Properties.Resources.VizToBegin + ", " + Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForThePlane);
                        if (activeInstrument is LaserTrackerHandle tracker && tracker.IsDeviceConnected)
                        {
                            if (tracker.IsBeamLockedOnAcc())
                            {
                                mainWindow.LaserTrackerStartContiProbingCommandFunc(tracker.DisplayName);
                            }
                            else
                            {
                                mainWindow.LaserTrackerStableProbingFunc(tracker.DisplayName);
                            }
                        }
                        else if (activeInstrument is LADARHandle ladar && ladar.IsDeviceConnected)
                        {
                            mainWindow.LDOpenixteVioWindow(ladar.DisplayName);
                        }
                    }
                    else
                        UpdateText(Properties.Resources.VizMessPleaseConnectAnInstrument + Properties.Resources.VizMessPleaseMoveTargetAndMeasureThePointsForThePlane);

                    // The message box blocks, so it runs on its own thread. Measured points keep
                    // arriving and filling PlanePoints until the user clicks OK.
                    new Thread(() =>
                    {
                        StopPlanePointCollectionResult = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.VizMessPleaseClickOKWhenYouAreDoneWithThePointCollectionForThePlaneThereShouldBeAtleast3Points, Properties.Resources.PopUpMeasureProAlignmentHandle);
                        // At least three plane points are needed. With fewer, the handler keeps
                        // taking plane points after OK until the count reaches three, and this
                        // shows progress such as "1/3".
                        if (PlanePoints.Count >= 3)
                        {
                            UpdateText(Properties.Resources.VizMessPlanePointsCollected + ". " + Properties.Resources.VizMessPleaseCollectThePointsForTheLine);
                        }
                        else
                        {
                            UpdateText(Properties.Resources.VizMessPlanePointsCollected +": "+ PlanePoints.Count.ToString()+"/3");
                        }

                        
                    }).Start();
                    // Subscribed right after the message-box thread starts. Points measured from
                    // then on go into PlanePoints.
                    TreeModel.PointFeatureAddedEvent += TreeModel_PointFeatureAddedEvent;
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the alignment window if it was opened, hides the overlay, clears the step text
        /// and all collected points, and stops listening for new points. Exceptions are logged
        /// rather than rethrown.
        /// </summary>
        public void Destroy()
        {
            try
            {
                if (AlignPLPWindow != null)
                {
                    AlignPLPWindow.Close();
                    AlignPLPWindow = null;
                }
                mainWindow.VizOverlayContentVis = Visibility.Collapsed;
                UpdateText(string.Empty);
                PlanePoints.Clear();
                LinePoints.Clear();
                OriginPoint = null;
                TreeModel.PointFeatureAddedEvent -= TreeModel_PointFeatureAddedEvent;
                VisualizeUtilities.EnableHoopsViewUpdate = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the feature names of the plane points in collection order. The list is empty if
        /// none have been collected, or partial if reading a name throws.
        /// </summary>
        public List<string> GetPlanePoints()
        {
            List<string> list = new List<string>();
            try
            {
                foreach (PointFeature item in PlanePoints)
                {
                    list.Add(item.FeatureDetails.FeatureName);
                }                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return list;
        }

        /// <summary>
        /// Returns the feature names of the collected line points in order, holding zero to two
        /// entries.
        /// </summary>
        public List<string> GetLinePoints()
        {
            List<string> list = new List<string>();
            try
            {
                foreach (PointFeature item in LinePoints)
                {
                    list.Add(item.FeatureDetails.FeatureName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return list;
        }

        /// <summary>
        /// Returns a list holding the origin's feature name, or an empty list while no origin has
        /// been picked.
        /// </summary>
        public List<string> GetOriginPoint()
        {
            List<string> list = new List<string>();
            try
            {
                if (OriginPoint != null)
                {
                    list.Add(OriginPoint.FeatureDetails.FeatureName);
                }                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return list;
        }

        /// <summary>
        /// Returns an empty string when no virtual level plane is in use or it has not been created
        /// yet.
        /// </summary>
        public string GetVirtualLevelName()
        {
            string text = string.Empty;
            try
            {
                if (VirtualLevelPlane != null)
                {
                    text = VirtualLevelPlane.FeatureDetails.FeatureName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return text;
        }

        /// <summary>
        /// Reports "Finished" only after the user has clicked OK on the plane message box, and
        /// "Ongoing" otherwise, including in virtual-plane mode.
        /// </summary>
        public string GetPlaneCollectionStatus()
        {
            string text = "Ongoing";
            try
            {
                if (StopPlanePointCollectionResult == MessageBoxResult.OK)
                {
                    text = "Finished";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return text;
        }

        private void ToolGrid_ToolGridKeyboardPressEvent(object sender, ToolGridKeyboardPressArgs e)
        {
            try
            {
                // Only the Z key is handled, and it triggers Undo.
                if (e.e.Key == Key.Z)
                {
                    Undo();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Routes each new measured point to the current phase, judged from the collection counts
        /// and flags. Points of any other nominal type are ignored. In plane mode before OK, every
        /// measured point is added to the plane with no upper limit. After OK, points go to the
        /// plane until there are three, then to the line until there are two, then one becomes the
        /// origin. For example, if OK is clicked with one plane point, the next two points finish
        /// the plane, the two after that form the line, and the fifth is the origin. In virtual
        /// mode the two plane branches are skipped.
        /// </summary>
        private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                PointFeature point = e.SinglePointFeature;
                if (!UseVirtualLevelPlane && point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && StopPlanePointCollectionResult != MessageBoxResult.OK)
                {
                    PlanePoints.Add(point);
                    UpdateText(Properties.Resources.VizMessPlanePointsCollected + ": " + PlanePoints.Count.ToString());
                }
                else if (!UseVirtualLevelPlane && point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && PlanePoints.Count < 3)
                {
                    PlanePoints.Add(point);
                    if (PlanePoints.Count == 3)
                    {
                        UpdateText(Properties.Resources.VizMessPlanePointsCollected + ". " + Properties.Resources.VizMessPleaseCollectThePointsForTheLine);
                    }
                    else
                    {
                        UpdateText(Properties.Resources.VizMessPlanePointsCollected + ": " + PlanePoints.Count.ToString()+" /3");
                    }
                    
                }
                else if ((UseVirtualLevelPlane || StopPlanePointCollectionResult == MessageBoxResult.OK) && point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && LinePoints.Count < 2)
                {
                    LinePoints.Add(point);
                    if (LinePoints.Count == 1)
                    {
                        UpdateText(Properties.Resources.VizMessLinePointsCollected + ": 1/2");
                    }
                    else
                    {
                        UpdateText(Properties.Resources.VizMessLinePointsCollected + Properties.Resources.VizMessPleaseCollectThePointForTheOriginOfTheAlignment);
                    }
                    
                }
                else if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && LinePoints.Count == 2 && OriginPoint == null)
                {
                    OriginPoint = point;
                    if (UseVirtualLevelPlane)
                    {
                        UpdateText(Properties.Resources.VizMessLineAndOriginPointCollectionCompletedCreatingPlaneFromVirtualLevel);
                    }
                    else
                    {
                        UpdateText(Properties.Resources.VizMessPointCollectionCompleted + Properties.Resources.VizMessCalculatingNow);
                    }
                    // The alignment window must be created on the UI thread, because this event
                    // may be raised from an instrument thread.
                    MeasureProUtilities.InvokeUIAction(
                        delegate
                        {
                            if (UseVirtualLevelPlane)
                            {
                                // In virtual mode the window receives the level plane instead of
                                // the plane point list.
                                AlignPLPWindow = new AlignmentPlaneLinePoint(mainWindow, VirtualLevelPlane, LinePoints, OriginPoint) { Owner = MainWindow.Instance };
                            }
                            else
                            {
                                AlignPLPWindow = new AlignmentPlaneLinePoint(mainWindow, PlanePoints, LinePoints, OriginPoint) { Owner = MainWindow.Instance };
                            }
                            AlignPLPWindow.Show();
                        }, true, DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the step prompt shown in the overlay. Failures are logged, so a prompt update
        /// never stops collection.
        /// </summary>
        private void UpdateText(string val)
        {
            try
            {
                mainWindow.VizStepsContent = val;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the most recent point from the current phase and deletes it from the tree. Line
        /// points are undone first. Plane points can be undone only once no line points remain, and
        /// nothing is undone after the origin is set. For example, with three plane points after
        /// OK, undo leaves "2/3", and the next measured point goes back into the plane.
        /// </summary>
        private void Undo()
        {
            try
            {
                if (OriginPoint == null && LinePoints.Count > 0)
                {
                    var lastPoint = LinePoints.Last();
                    LinePoints.RemoveAt(LinePoints.Count() - 1);
                    UpdateText(Properties.Resources.VizMessLinePointsCollected + ": " + LinePoints.Count.ToString()+"/2");
                    // Removed from the list before the tree deletion, so the point's own removal
                    // cannot leave a stale entry here.
                    mainWindow.TreeModel.DeletePoints(lastPoint.FeatureDetails.FeatureName, false);
                }
                else if (LinePoints.Count == 0 && PlanePoints.Count > 0)
                {
                    var lastPoint = PlanePoints.Last();
                    PlanePoints.RemoveAt(PlanePoints.Count() - 1);
                    // Before OK the plane count has no target, so the "/3" suffix is shown only
                    // after the message box has been closed.
                    if (StopPlanePointCollectionResult != MessageBoxResult.OK)
                    {
                        UpdateText(Properties.Resources.VizMessPlanePointsCollected +": " + PlanePoints.Count.ToString());
                    }
                    else
                    {
                        UpdateText(Properties.Resources.VizMessPlanePointsCollected + ": " + PlanePoints.Count.ToString()+"/3");
                    }
                    
                    mainWindow.TreeModel.DeletePointClouds(lastPoint.FeatureDetails.FeatureName, false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
