/*
 * Runs feature probing with a connected laser tracker or ProGage instrument. It starts and stops
 * the instrument's collection mode, fits a plane, circle, sphere, line, cone, cylinder or slot to
 * the identifiers held in FittingInfo, and shows each accepted fit as a preview.
 * SetFeatureProbingViewModel must supply the view model first, and StartDataCollection must run
 * before Fit, because the probing type, feature type, fitting settings, tolerance and preview flag
 * are all read from that view model. In single and stable point modes Fit refits at once on each
 * call. In continuous modes Fit starts PointCloudFit on a separate thread, which refits the point
 * cloud named by FittingInfo[0] while RunThread is true, and EndDataCollection clears that flag,
 * joins the thread and removes the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Models
{
    /// <summary>
    /// Holds the state of one probing session: the collected identifiers in FittingInfo, the last
    /// accepted fit in previousFeature, and the counters that PointCloudFit uses to decide when to
    /// refit. The fitting thread and the caller's thread both read and write these members. The
    /// only lock this class takes is append_pointcloud_lock_ on the tree model, which it holds
    /// around point deletions and around every continuous fit except the plane fit.
    /// </summary>
    public class FeatureProbingModel
    {

        #region PublicData
        public string CurrentFeatureName { get; set; } = "";
        /// <summary>
        /// The most recently accepted fit. This is the feature the preview draws, and
        /// DeleteFeatureVisually removes it before a new fit replaces it. Fit and PointCloudFit
        /// write it, while EnablePreview and the two reverse-preview methods read it.
        /// EndDataCollection removes its visual but leaves the reference set.
        /// </summary>
        public APIFeatureBase previousFeature { get; set; }
        /// <summary>
        /// The window object that every instrument command, fitting function and tree-model call
        /// goes through. It is assigned only in the constructor.
        /// </summary>
        MainWindowM mainWindow;
        /// <summary>
        /// The source of every probing and fitting setting. It stays null until
        /// SetFeatureProbingViewModel is called, so any method that reads it before then throws,
        /// and the catch block logs the exception.
        /// </summary>
        public DialoguesModels.FeatureProbingViewModel feature_probing_viewmodel_;
        public double PreviousFitGDT { get; set; }                
        /// <summary>
        /// The point-cloud size at the last accepted continuous fit. PointCloudFit refits only when
        /// the cloud has grown past this value. Start and end of collection reset it to 0, so the
        /// first fit of a session happens as soon as the cloud reaches 50 points.
        /// </summary>
        int previousPointCount { get; set; }
        /// <summary>
        /// The loop condition of PointCloudFit. StartDataCollection and TrackerLockOnChange set it
        /// to true, and EndDataCollection sets it to false before joining the fitting thread.
        /// </summary>
        bool RunThread { get; set; }
        [NonSerialized]
        private Thread PointCloudFitThread;
        /// <summary>
        /// The name used to look up the probing instrument in the tree model. It is read in the
        /// constructor and refreshed only by SetInstrumentOffset. TrackerLockOnChange ignores
        /// events from any instrument whose display name differs from this value.
        /// </summary>
        private string CurrentActiveInstrumentName;
        /// <summary>
        /// Identifiers passed to every fit call. In point modes each entry is one probed point, and
        /// the last entry is the one that gets deleted. In continuous modes FittingInfo[0] names
        /// the point cloud. This class clears it, reads it and removes its last entry, but never
        /// adds to it.
        /// </summary>
        public List<string> FittingInfo { get; set; }
        /// <summary>
        /// Becomes true once the user answers No to an out-of-tolerance prompt. After that, later
        /// fits over tolerance are accepted without asking. Only EndDataCollection sets it back to
        /// false.
        /// </summary>
        public bool StopPointDeletionMessage { get; set; }
        /// <summary>
        /// The probe offset that SetInstrumentOffset computes: the SMR radius in millimetres for a
        /// laser tracker, or the ProGage probe size as returned.
        /// </summary>
        public double InstrumentOffset;
        /// <summary>
        /// A stack of point-cloud sizes, with one entry pushed after each accepted continuous fit.
        /// RemoveLastCollection pops the top entry to find where the most recent batch of points
        /// starts. Fit replaces the list with a new one each time it starts the fitting thread.
        /// </summary>
        private List<int> PointcloudIndexes { get; set; }
        #endregion

        #region PublicMethods
        //Constructor
        public FeatureProbingModel(MainWindowM main_window)
        {
            try
            {
                // Both lists are created here so that later Count checks never meet null. The
                // active instrument name is read only when the tree model already exists;
                // otherwise it stays null until SetInstrumentOffset runs. An exception is logged
                // and leaves the object partly set up.
                mainWindow = main_window;
                RunThread = false;
                FittingInfo = new List<string>();
                PointcloudIndexes = new List<int>();
                if (mainWindow.TreeModel != null)
                {
                    CurrentActiveInstrumentName = mainWindow.TreeModel.GetActiveInstrumentName();
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 after storing the view model, and -1 only if storing it throws. This call must
        /// come before StartDataCollection, Fit or any preview method, because they all dereference
        /// feature_probing_viewmodel_.
        /// </summary>
        public int SetFeatureProbingViewModel(DialoguesModels.FeatureProbingViewModel features_viewmodel)
        {
            try
            {
                feature_probing_viewmodel_ = features_viewmodel;
                return 0;
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }
        
        /// <summary>
        /// Refreshes the active instrument name, then sets InstrumentOffset according to the
        /// instrument type. An instrument that is neither a laser tracker nor a ProGage leaves the
        /// previous offset unchanged. If TreeModel is null, the GetInstrument call throws and the
        /// exception is logged.
        /// </summary>
        public void SetInstrumentOffset()
        {
            try
            {
                if (mainWindow.TreeModel != null)
                {
                    CurrentActiveInstrumentName = mainWindow.TreeModel.GetActiveInstrumentName();
                }
                Instrument inst = mainWindow.TreeModel.GetInstrument(CurrentActiveInstrumentName);
                
            // Turns the SMR size code into a radius in millimetres, converting inches with 25.4.
            // Any code other than 1 or 2 gives 1.5 in / 2 × 25.4 = 19.05 mm. Code 1 gives 0.875 /
            // 2 × 25.4 ≈ 11.11 mm, and code 2 gives 0.5 / 2 × 25.4 = 6.35 mm. The product is
            // computed in float before it is stored in the double field.
            if (inst.InstrumentType == InstrumentType.LaserTracker)
            {
            //the default offset is the 1.5 inch SMR
                uint sizeOfSMR = ((LaserTrackerHandle)inst).LaserTrackerViewModel.SMRSize;
            
                InstrumentOffset = (1.5f / 2) * 25.4f;
                if (sizeOfSMR == 1)
                {
                    InstrumentOffset = (0.875f / 2) * 25.4f;
                }
                else if (sizeOfSMR == 2)
                {
                    InstrumentOffset = (0.5f / 2) * 25.4f;
                }
            }
            else if (inst.InstrumentType == InstrumentType.ProGage)
            {
                // The cast depends on the InstrumentType value matching the handle class. The
                // probe size is stored exactly as returned; it is not halved the way the tracker's
                // sphere diameter is.
                ProGageHandle proGageHandle = (ProGageHandle)inst;
                InstrumentOffset = proGageHandle.GetProbeSize();
            }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        
        /// <summary>
        /// Returns true only when the active instrument is a connected laser tracker or ProGage
        /// whose probing mode was set up. It returns false after showing an information box when no
        /// such instrument is found, and also returns false when an exception is logged.
        /// </summary>
        public bool StartDataCollection()
        {
            bool isDeviceFound = false;
            try
            {
                // Clears the identifiers from any earlier session so that the first Fit of this
                // session cannot include stale points.
                FittingInfo.Clear();

                Instrument probing_instrument = mainWindow.TreeModel.GetInstrument(CurrentActiveInstrumentName);
                if (probing_instrument is LaserTrackerHandle laserTrackerHandle && laserTrackerHandle.IsDeviceConnected)
                {
                    // When IsBeamLockedOnAcc is true, single point starts the continuous probing
                    // command and continuous time starts the probe scan. Stable point and
                    // continuous distance start nothing in this branch.
                    if (laserTrackerHandle.IsBeamLockedOnAcc())
                    {
                        if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.SinglePoint)
                        {
                            mainWindow.LaserTrackerStartContiProbingCommandFunc(laserTrackerHandle.DisplayName);
                        }
                        else if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousTime)
                        {
                            mainWindow.LaserTrackerStartProbeScanCommandFunc(laserTrackerHandle.DisplayName);
                        }
                    }
                    else
                    {
                        // With no beam lock, stable point runs on the calling thread. The two
                        // continuous types each run on a new background thread, so this method
                        // returns while collection continues, and those threads do not keep the
                        // process alive. Single point starts nothing in this branch.
                        if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.StablePoint)
                        {
                            mainWindow.LaserTrackerStableProbingFunc(laserTrackerHandle.DisplayName);
                        }
                        else
                        {
                            if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousTime)
                            {
                                Thread myThread = new Thread(() =>
                                {
                                    mainWindow.LaserTrackerTemporalProbingFunc(laserTrackerHandle.DisplayName);
                                })
                                { IsBackground = true };
                                myThread.Start();
                            }
                            else if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousDistance)
                            {
                                Thread myThread = new Thread(() =>
                                {
                                    mainWindow.LaserTrackerSpatialProbingFunc(laserTrackerHandle.DisplayName);
                                })
                                { IsBackground = true };
                                myThread.Start();
                            }
                        }
                    }
                    // RunThread must be true before Fit starts PointCloudFit; otherwise that loop
                    // exits on its first check.
                    RunThread = true;

                    // Points the probing view model at this tracker's view model, so that the
                    // GDTValue and TrackerGridGDT updates made later in Fit and PointCloudFit
                    // reach the tracker's display.
                    feature_probing_viewmodel_.probingInstrumentViewModel = laserTrackerHandle.LaserTrackerViewModel;
                    mainWindow.FeaturesModel.features_viewmodel_.TrackerOffsetChecked = true;
                    feature_probing_viewmodel_.probingInstrumentViewModel.TrackerGridGDT = System.Windows.Visibility.Visible;
                    // The operation mode is a static value on TreeModel, so it is shared by all
                    // TreeModel users and not only by this object. EndDataCollection sets it back
                    // to None.
                    TreeModel.MPCurrentOperationMode = MPOperationMode.ProbingFeature;
                    previousPointCount = 0;
                    isDeviceFound = true;
                }
                else if (probing_instrument is ProGageHandle proGageHandle && proGageHandle.IsDeviceConnected)
                {
                    // An active ProGage scan is handled first by calling ProGageScanCommandFunc,
                    // before the continuous-probing state is checked.
                    if(proGageHandle.is_scanning)
                    {
                        mainWindow.ProGageScanCommandFunc();
                    }
                    // Because && binds tighter than ||, this reads as (continuous time and the
                    // device not probing continuously) or (single point and the device probing
                    // continuously). The continuous-probing command is sent only on one of those
                    // two mismatches; stable point and continuous distance never trigger it.
                    if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousTime && !proGageHandle.is_continuous_probing || feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.SinglePoint && proGageHandle.is_continuous_probing)
                    {
                        mainWindow.ProGageContinuousProbingCommandFunc();
                    }
                    

                    // Same session setup as in the tracker branch, except that the ProGage view
                    // model now receives the GD&T display updates.
                    RunThread = true;

                    feature_probing_viewmodel_.probingInstrumentViewModel = proGageHandle.ProGageViewModel;
                    mainWindow.FeaturesModel.features_viewmodel_.TrackerOffsetChecked = true;
                    feature_probing_viewmodel_.probingInstrumentViewModel.TrackerGridGDT = System.Windows.Visibility.Visible;
                    TreeModel.MPCurrentOperationMode = MPOperationMode.ProbingFeature;
                    previousPointCount = 0;
                    isDeviceFound = true;
                }
                if (!isDeviceFound)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpNoApplicableInstrumentFoundCannotBeginProcess,
                                                          Resources.PopUpMeasureProFeatureProbingHandle, image: System.Windows.MessageBoxImage.Information);
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return isDeviceFound;
        }
        
        /// <summary>
        /// Reverses StartDataCollection for the same active instrument. Returns true when a
        /// connected tracker or ProGage was found and its session was closed, and false otherwise,
        /// after the same kind of information box.
        /// </summary>
        public bool EndDataCollection()
        {
            bool isDeviceFound = false;
            try
            {
                Instrument probing_instrument = mainWindow.TreeModel.GetInstrument(CurrentActiveInstrumentName);
                if (probing_instrument is LaserTrackerHandle laserTrackerHandle && laserTrackerHandle.IsDeviceConnected)
                {
                    // A tracker receives both stop commands whatever probing type was selected, so
                    // any mode StartDataCollection may have begun is covered.
                    mainWindow.LaserTrackerStopProbingFunc(laserTrackerHandle.DisplayName);
                    mainWindow.LaserTrackerStopAllProbingCommandFunc(laserTrackerHandle.DisplayName);

                    // The flag must be cleared before Join; otherwise PointCloudFit keeps looping
                    // and Join never returns.
                    RunThread = false;

                    if (PointCloudFitThread != null)
                    {
                        // Join blocks the caller until the current loop pass finishes, including
                        // any fit or out-of-tolerance prompt in progress, and then until the loop
                        // observes the cleared flag and runs its final deselection.
                        PointCloudFitThread.Join();
                        PointCloudFitThread = null;
                    }
                    // Only the visual is removed. previousFeature keeps its reference, so
                    // EnablePreview can still draw it afterwards.
                    if (feature_probing_viewmodel_.PreviewEnabled)
                    {
                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                    }
                    mainWindow.FeaturesModel.features_viewmodel_.TrackerOffsetChecked = false;
                    feature_probing_viewmodel_.probingInstrumentViewModel.TrackerGridGDT = System.Windows.Visibility.Collapsed;
                    // Resets the shared mode, re-arms the out-of-tolerance prompt for the next
                    // session, and zeroes the continuous-fit counter.
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                    StopPointDeletionMessage = false;
                    previousPointCount = 0;
                    isDeviceFound = true;
                }
                else if (probing_instrument is ProGageHandle proGageHandle && proGageHandle.IsDeviceConnected)
                {
                    // On a ProGage the continuous-probing command is sent again only when
                    // continuous time is selected and the device still reports continuous probing.
                    if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousTime && proGageHandle.is_continuous_probing)
                    {
                        mainWindow.ProGageContinuousProbingCommandFunc();
                    }

                    RunThread = false;

                    if (PointCloudFitThread != null)
                    {
                        PointCloudFitThread.Join();
                        PointCloudFitThread = null;
                    }
                    if (feature_probing_viewmodel_.PreviewEnabled)
                    {
                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                    }
                    mainWindow.FeaturesModel.features_viewmodel_.TrackerOffsetChecked = false;
                    feature_probing_viewmodel_.probingInstrumentViewModel.TrackerGridGDT = System.Windows.Visibility.Collapsed;
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                    StopPointDeletionMessage = false;
                    previousPointCount = 0;
                    isDeviceFound = true;
                }
                // Reached for a disconnected device or an unsupported instrument type; in that
                // case nothing above was reset.
                if (!isDeviceFound)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpNoApplicableInstrumentFoundCannotEndProcess,
                                                          Resources.PopUpMeasureProFeatureProbingHandle, image: System.Windows.MessageBoxImage.Information);
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return isDeviceFound;
        }

        //Deletes the last set of points collected.
        public void RemoveLastCollection()
        {
            try
            {
                // In point modes the most recent point is the last FittingInfo entry. Its point
                // and tree node are deleted together, and List.Remove then drops the first entry
                // equal to that identifier, which is the last one when identifiers are distinct.
                if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.SinglePoint || feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.StablePoint)
                {
                    if (FittingInfo.Count > 0)
                    {
                        List<string> remove_pointuid = new List<string>();
                        remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                        mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                        FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                        // Refits with the remaining points. When fewer points are left than the
                        // feature type needs, Fit fits nothing and previousFeature keeps the
                        // earlier fit.
                        Fit();
                    }
                }
                //In this mode the point cloud deletion is done by calculating points collected since the last fit.
                else
                {
                    // In continuous modes the top of PointcloudIndexes is the cloud size at the
                    // last accepted fit, and the points after that index in cloud FittingInfo[0]
                    // are deleted. For example, with [120, 260] the first call deletes the points
                    // after index 260 and leaves [120]; a second call deletes the points after
                    // index 120. No refit happens here, and previousPointCount keeps its value.
                    if (PointcloudIndexes.Count > 0)
                    {
                        mainWindow.TreeModel.DeletePointsAfterIndexInPC(FittingInfo[0], PointcloudIndexes[PointcloudIndexes.Count - 1]);
                        PointcloudIndexes.RemoveAt(PointcloudIndexes.Count - 1);
                    }
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //Allows the user to pause data collection during point cloud.
        public MPError.ErrorCode ResumePauseCollection(bool PauseOrBegin)
        {
            // Sets the flag that PointCloudFit polls on each pass. When it is false, the loop only
            // sleeps 100 ms per pass and collects no fits. Returns MP_TASK_SUCCESS unless the
            // assignment throws, which happens when no view model has been set.
            var result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                feature_probing_viewmodel_.ProbingBegun = PauseOrBegin;
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        //Fit also previews, and updates the GDT value.
        public void Fit()
        {
            try
            {
                // Offsets are rebuilt from the view model on every call, so the current radial and
                // planar settings and their reverse flags apply to this fit.
                FeatureOffsets offsets = new FeatureOffsets(feature_probing_viewmodel_.RadialOffset, feature_probing_viewmodel_.ReverseRadialOffsetEnabled, 
                                                            feature_probing_viewmodel_.PlanarOffset, feature_probing_viewmodel_.ReversePlanarOffsetEnabled);
                //In this mode the preview for the feature depends on the number of points probed.
                if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.SinglePoint || feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.StablePoint)
                {
                    FeatureType feature_type = (FeatureType)feature_probing_viewmodel_.FeatureTypeSelected;
                    switch (feature_type)
                    {
                        case FeatureType.Plane:
                            // The plane fit takes the collected identifiers, the outlier rejection
                            // value and the offsets, with the flag set to true where PointCloudFit
                            // passes false. double.Parse uses the current culture, and a
                            // non-numeric setting throws, so the exception is logged and no fit is
                            // made.
                            if (FittingInfo.Count >= 3)
                            {
                                //Fit
                                Plane3d plane = mainWindow.FitPlane("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                 double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), FittingInfo, true, offsets);
                                if (plane != null)
                                {
													// The first GD&T value is formatted with "F"
													// followed by DisplayPrecision; for example,
													// precision 3 turns 0.01234 into "0.012".
													// UnitsConverter then converts that string to the
													// selected length unit for display. The plane,
													// circle, sphere, line, cone, cylinder and slot
													// cases of this method all display GD&T this way.
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(plane.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                //If the GD&T is out of range.
                                if (plane.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        //Only show the message once.
                                        if (!StopPointDeletionMessage)
                                        {
                                            // On Yes, the newest point and its node are deleted,
                                            // its identifier is dropped from FittingInfo, and the
                                            // method returns. The preview step at the end is
                                            // skipped, so the previous fit stays drawn and
                                            // previousFeature is unchanged.
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    // The old preview has to be removed while previousFeature
                                    // still refers to it; after the assignment below there is no
                                    // handle left to delete it.
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    //Delete previous plane feature and create a new one based on the fitting function.
                                    previousFeature = null;
                                    previousFeature = plane;
                                }
                            }
                            break;
                        case FeatureType.Circle:
                            if (FittingInfo.Count >= 3)
                            {
                                // -1 is passed when the radius constraint is disabled; otherwise
                                // the parsed constraint value is passed. The same rule applies in
                                // the sphere, cone, cylinder and slot cases.
                                double radius_constraint = -1;
                                string plane_name = "";
                                if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                {
                                    radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                }
                                // A plane name is passed only when the combo list is non-empty and
                                // an item is selected; otherwise the empty string goes to
                                // FitCircle. A selected index beyond the list's end would throw
                                // and be logged.
                                if (feature_probing_viewmodel_.PlaneNameComboSource.Count > 0 && feature_probing_viewmodel_.PlaneSelected >= 0)
                                {
                                    plane_name = feature_probing_viewmodel_.PlaneNameComboSource[feature_probing_viewmodel_.PlaneSelected];
                                }
                                //Fit
                                Circle3d circle_fitted = mainWindow.FitCircle("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                        double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, plane_name, FittingInfo, true, offsets);
                                // From here on the circle case follows the plane case: show the
                                // GD&T value, check it against the tolerance, prompt once, then
                                // replace the previewed feature.
                                if (circle_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(circle_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (circle_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = circle_fitted;
                                }
                            }
                            break;
                        case FeatureType.Sphere:
                            // A sphere needs at least four points, one more than a circle or a
                            // plane.
                            if (FittingInfo.Count >= 4)
                            {
                                double radius_constraint = -1;
                                if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                {
                                    radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                }

                                Sphere sphere_fitted = mainWindow.FitSphere("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                            double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, true, offsets);
                                if (sphere_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(sphere_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (sphere_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                    Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = sphere_fitted;
                                }
                            }
                            break;
                        case FeatureType.Line:
                            // A line needs only two points. The line fit takes no radius
                            // constraint and no plane name.
                            if (FittingInfo.Count >= 2)
                            {
                                Segment3d line_fitted = mainWindow.FitLine("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                        double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), FittingInfo, true,offsets);
                                if (line_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(line_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (line_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = line_fitted;
                                }
                            }
                            break;
                        case FeatureType.Cone:
                            // Cone, cylinder and slot all wait for six points before the first fit
                            // is attempted.
                            if (FittingInfo.Count >= 6)
                            {
                                double radius_constraint = -1;
                                if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                {
                                    radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                }

                                ConeFeature cone_fitted = mainWindow.FitCone("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                    double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, true, offsets);
                                if (cone_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cone_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (cone_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = cone_fitted;
                                }
                            }
                            break;
                        case FeatureType.Cylinder:
                            if (FittingInfo.Count >= 6)
                            {
                                double radius_constraint = -1;
                                if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                {
                                    radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                }

                                CylinderFeature cylinder_fitted = mainWindow.FitCylinder("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                  double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, true, offsets);
                                if (cylinder_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cylinder_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (cylinder_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = cylinder_fitted;
                                }
                            }
                            break;
                        case FeatureType.Slot:
                            // The slot combines both extra inputs: the optional radius constraint
                            // and the optional reference plane name, chosen by the same rules as
                            // for the circle.
                            if (FittingInfo.Count >= 6)
                            {
                                double radius_constraint = -1;
                                string plane_name = "";
                                if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                {
                                    radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                }
                                if (feature_probing_viewmodel_.PlaneNameComboSource.Count > 0 && feature_probing_viewmodel_.PlaneSelected >= 0)
                                {
                                    plane_name = feature_probing_viewmodel_.PlaneNameComboSource[feature_probing_viewmodel_.PlaneSelected];
                                }
                                SlotFeature slot_fitted = mainWindow.FitSlot("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                    double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, plane_name, FittingInfo, true, offsets);
                                if (slot_fitted != null)
                                {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(slot_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                    if (slot_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                    {
                                        if (!StopPointDeletionMessage)
                                        {
                                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint,
                                                                                Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                List<string> remove_pointuid = new List<string>();
                                                remove_pointuid.Add(FittingInfo[FittingInfo.Count - 1]);
                                                mainWindow.TreeModel.DeleteAllPointsAndNode(remove_pointuid);
                                                FittingInfo.Remove(FittingInfo[FittingInfo.Count - 1]);
                                                return;
                                            }
                                            else
                                                StopPointDeletionMessage = true;
                                        }
                                    }
                                    if (feature_probing_viewmodel_.PreviewEnabled)
                                    {
                                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                    }
                                    previousFeature = null;
                                    previousFeature = slot_fitted;
                                }
                            }
                            break;
                    }
                    //This section creates and visualizes a feature.
                    if (this.feature_probing_viewmodel_.PreviewEnabled && this.previousFeature != null)
                    {
                        // This runs whenever a previous feature exists and preview is on,
                        // including calls where the switch produced no new fit. The name is
                        // rebuilt from "Probing": it stays "Probing" when that name is not in
                        // GeneratedDisplayNames, and becomes "Probing-1" and so on when it is.
                        this.previousFeature.FeatureDetails.FeatureName = GenerateUniqueName("Probing", TreeNode.GeneratedDisplayNames);
                        mainWindow.TreeModel.CreateFeatureVisually(this.previousFeature);
                    }
                }
                //In this mode, the fitting is done on its own thread.
                else if (feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousTime || feature_probing_viewmodel_.ProbingTypeSelected == ProbingType.ContinuousDistance)
                {
                    // Each call in a continuous mode starts a new list and a new foreground
                    // thread, and PointCloudFitThread keeps only the thread from the latest call,
                    // which is the one EndDataCollection joins. RunThread must already be true, as
                    // StartDataCollection leaves it.
                    PointcloudIndexes = new List<int>();
                    PointCloudFitThread = new Thread(PointCloudFit);
                    PointCloudFitThread.Start();
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //Runs on its own thread, started from Fit.
        public void PointCloudFit()
        {
            // Each pass either sleeps while collection is paused, or refits cloud FittingInfo[0]
            // when it holds at least 50 points and has grown since the last accepted fit, then
            // redraws the preview after an accepted fit. When RunThread turns false the loop ends
            // and the points of that cloud are deselected.
            try
            {
                //Loop till the probing is running.
                while (RunThread)
                {
                    // Set only when this pass accepted a new fit, so the drawing step at the
                    // bottom runs only after a new fit, unlike in Fit.
                    bool previewFeature = false;
                    //Pauses probing.
                    if (!feature_probing_viewmodel_.ProbingBegun)
                    {
                        // While paused, the loop checks again every 100 ms and does not touch
                        // FittingInfo or the cloud.
                        Thread.Sleep(100);
                    }
                    else
                    {
                        // Offsets are read on every pass, so a change to an offset setting takes
                        // effect at the next fit.
                        FeatureOffsets offsets = new FeatureOffsets(feature_probing_viewmodel_.RadialOffset, feature_probing_viewmodel_.ReverseRadialOffsetEnabled,
                                                                    feature_probing_viewmodel_.PlanarOffset, feature_probing_viewmodel_.ReversePlanarOffsetEnabled);

                        // With no identifiers there is no cloud to read, so the pass does nothing
                        // apart from the checks below.
                        if (FittingInfo.Count > 0)
                        {
                            FeatureType feature_type = (FeatureType)feature_probing_viewmodel_.FeatureTypeSelected;
                            switch (feature_type)
                            {
                                case FeatureType.Plane:
                                    //Enough points must be collected between each fitting operation to prevent the fitting from being inaccurate, and 50 was the magicnumber for that. Dependent on system.
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        Plane3d plane3d = mainWindow.FitPlane("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                         double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), FittingInfo, false, offsets);
                                        // A fit counts only when it returned a feature with at
                                        // least one GD&T entry; otherwise the error is logged and
                                        // previousPointCount stays put, so the next pass tries
                                        // again.
                                        if (plane3d != null && plane3d.FeatureDetails.GDTList.Count > 0)
                                        {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(plane3d.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (plane3d.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        // The plane case holds append_pointcloud_lock_ only
                                                        // around this deletion, so one WaitOne and one
                                                        // ReleaseMutex pair up here. The wait lasts at most
                                                        // 1000 ms.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        // previousPointCount, the cloud size at the last
                                                        // accepted fit, is passed as the boundary of the
                                                        // deletion, which matches the prompt's offer to
                                                        // delete the points collected since the last
                                                        // fitting.
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        // The displayed point count is set to the boundary
                                                        // value, as a string.
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        // continue jumps to the next pass and skips the
                                                        // preview replacement, the count update and the push
                                                        // onto PointcloudIndexes.
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            //Delete previous plane feature and create a new one based on the fitting function.
                                            previousFeature = null;
                                            // An accepted fit records the current cloud size three
                                            // ways: as the next refit threshold, as the flag to
                                            // redraw, and as a new entry on PointcloudIndexes for
                                            // RemoveLastCollection.
                                            previousFeature = plane3d;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        else
                                        {
                                            logger.Error("GD&T not found");
                                        }
                                    }
                                    break;
                                case FeatureType.Circle:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        // The circle case takes the lock before reading its
                                        // settings and holds it through the fit, the GD&T check
                                        // and the prompt. It releases the lock after the branch
                                        // whether or not the fit was accepted.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        double radius_constraint = -1;
                                        string plane_name = "";
                                        if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                        {
                                            radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                        }
                                        if (feature_probing_viewmodel_.PlaneNameComboSource.Count > 0 && feature_probing_viewmodel_.PlaneSelected >= 0)
                                        {
                                            plane_name = feature_probing_viewmodel_.PlaneNameComboSource[feature_probing_viewmodel_.PlaneSelected];
                                        }
                                        Circle3d circle_fitted = mainWindow.FitCircle("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, plane_name, FittingInfo, false, offsets);
                                        if (circle_fitted != null && circle_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
													feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(circle_fitted.FeatureDetails.GDTList[0].Value.ToString("F"+MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (circle_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        // This is a second WaitOne on the same mutex inside
                                                        // the block that already holds it. The continue skips
                                                        // the release at the end of the block, so both holds
                                                        // are released before it.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = circle_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        // This release pairs with the WaitOne at the start of the
                                        // case and runs on every path that does not use continue.
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                                case FeatureType.Sphere:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        // Same locking as the circle case: the lock is held
                                        // through the fit, and two releases come before continue
                                        // on the deletion path.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        double radius_constraint = -1;
                                        if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                        {
                                            radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                        }

                                        Sphere sphere_fitted = mainWindow.FitSphere("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, false, offsets);
                                        if (sphere_fitted != null && sphere_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
                                            // The sphere case displays |MaximumDeviation| +
                                            // |MinimumDeviation|, not the first GD&T value; for
                                            // example, 0.02 and -0.015 give 0.035. The tolerance
                                            // check below still uses GDTList[0]. The line, cone
                                            // and slot cases display the same sum, while plane,
                                            // circle and cylinder display GDTList[0].
                                            feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString((Math.Abs(sphere_fitted.FeatureDetails.MaximumDeviation) + Math.Abs(sphere_fitted.FeatureDetails.MinimumDeviation)).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (sphere_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = sphere_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                                case FeatureType.Line:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        // The line case is locked the same way as the circle and
                                        // sphere cases, and it passes neither a radius constraint
                                        // nor a plane name.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        Segment3d line_fitted = mainWindow.FitLine("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), FittingInfo, false, offsets);
                                        if (line_fitted != null && line_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
                                            feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString((Math.Abs(line_fitted.FeatureDetails.MaximumDeviation) + Math.Abs(line_fitted.FeatureDetails.MinimumDeviation)).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (line_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = line_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                                case FeatureType.Cone:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        // The cone case is locked like the circle case and fitted
                                        // with the optional radius constraint only.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        double radius_constraint = -1;
                                        if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                        {
                                            radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                        }

                                        ConeFeature cone_fitted = mainWindow.FitCone("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                            double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, false, offsets);
                                        if (cone_fitted != null && cone_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
                                            feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString((Math.Abs(cone_fitted.FeatureDetails.MaximumDeviation) + Math.Abs(cone_fitted.FeatureDetails.MinimumDeviation)).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (cone_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = cone_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                                case FeatureType.Cylinder:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {                                        
                                        // The cylinder case is locked like the circle case, and
                                        // unlike sphere, line, cone and slot it displays
                                        // GDTList[0] as its GD&T value.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        double radius_constraint = -1;
                                        if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                        {
                                            radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                        }

                                        CylinderFeature cylinder_fitted = mainWindow.FitCylinder("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                          double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, FittingInfo, false, offsets);
                                        if (cylinder_fitted != null && cylinder_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
                                            feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cylinder_fitted.FeatureDetails.GDTList[0].Value.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (cylinder_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = cylinder_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                                case FeatureType.Slot:
                                    if (mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count >= 50 && previousPointCount < mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count)
                                    {
                                        // The slot case is locked like the circle case and uses
                                        // both the radius constraint and the plane name, chosen by
                                        // the same rules as in Fit.
                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                        double radius_constraint = -1;
                                        string plane_name = "";
                                        if (feature_probing_viewmodel_.RadiusConstriantEnabled)
                                        {
                                            radius_constraint = double.Parse(feature_probing_viewmodel_.RadiusConstraintValue);
                                        }
                                        if (feature_probing_viewmodel_.PlaneNameComboSource.Count > 0 && feature_probing_viewmodel_.PlaneSelected >= 0)
                                        {
                                            plane_name = feature_probing_viewmodel_.PlaneNameComboSource[feature_probing_viewmodel_.PlaneSelected];
                                        }

                                        SlotFeature slot_fitted = mainWindow.FitSlot("Probing", (FittingType)feature_probing_viewmodel_.FittingTypeSelected,
                                                                  double.Parse(feature_probing_viewmodel_.OutlierRejectionValue), radius_constraint, plane_name, FittingInfo, false, offsets);
                                        if (slot_fitted != null && slot_fitted.FeatureDetails.GDTList.Count > 0)
                                        {
                                            feature_probing_viewmodel_.probingInstrumentViewModel.GDTValue = UnitsConverter.ConvertToSelectedLengthUnitAndToString((Math.Abs(slot_fitted.FeatureDetails.MaximumDeviation) + Math.Abs(slot_fitted.FeatureDetails.MinimumDeviation)).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                                            if (slot_fitted.FeatureDetails.GDTList[0].Value > double.Parse(feature_probing_viewmodel_.GDTTolderanceValue))
                                            {
                                                if (!StopPointDeletionMessage)
                                                {
                                                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting,
                                                                                        Resources.PopUpMeasureProFeatureProbingHandle, System.Windows.MessageBoxButton.YesNo, image: System.Windows.MessageBoxImage.Information) == System.Windows.MessageBoxResult.Yes)
                                                    {
                                                        mainWindow.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                                                        VisualizeSelection.DeletePoincloudPoints(mainWindow.TreeModel, FittingInfo[0], previousPointCount);
                                                        mainWindow.PointCloudCount = previousPointCount.ToString();
                                                        previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count - 100; //To avoid doing repeat fitting without points.
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                                        continue;
                                                    }
                                                    else
                                                        StopPointDeletionMessage = true;
                                                }
                                            }
                                            if (feature_probing_viewmodel_.PreviewEnabled)
                                            {
                                                mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                                            }
                                            previousFeature = null;
                                            previousFeature = slot_fitted;
                                            previousPointCount = mainWindow.TreeModel.GetPointCloud(FittingInfo[0]).GetAllData().Count;
                                            previewFeature = true;
                                            PointcloudIndexes.Add(previousPointCount);
                                        }
                                        mainWindow.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                                    }
                                    break;
                            }
                        }
                        //Visauliztion
                        if (feature_probing_viewmodel_.PreviewEnabled && previousFeature != null && previewFeature)
                        {
                            // The new name is derived from the feature's own current name, not
                            // from "Probing" as in Fit. For example, if "Probing-1" is already
                            // listed, GenerateUniqueName reads the suffix 1 and returns
                            // "Probing-2".
                            previousFeature.FeatureDetails.FeatureName = GenerateUniqueName(previousFeature.FeatureDetails.FeatureName, TreeNode.GeneratedDisplayNames);
                            mainWindow.TreeModel.CreateFeatureVisually(previousFeature);
                        }
                    }
                }
                // Runs once, after the loop ends, to clear any selection in cloud FittingInfo[0].
                // If FittingInfo is empty the index throws, and the exception is logged.
                mainWindow.TreeModel.DeselectPointsInPC(FittingInfo[0]);
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //If user selects to preview the created feature fits.
        public void EnablePreview()
        {
            try
            {
                // Without a fitted feature there is nothing to show or hide, so toggling preview
                // before the first fit does nothing.
                if (previousFeature != null)
                {
                    if (this.feature_probing_viewmodel_.PreviewEnabled)
                    {

						// The FeatureNode is built on the UI thread. Because of waitForCompletion,
						// the feature's name is replaced by that node's DisplayName before
						// CreateFeatureVisually draws it.
						MeasureProUtilities.InvokeUIAction(() =>
						{
                        ViewModels.FeatureNode featureNode = new ViewModels.FeatureNode(previousFeature.FeatureDetails.FeatureName, null, NodeType.FeaturesLeafNode);
						previousFeature.FeatureDetails.FeatureName = featureNode.TreeNodeDetails.DisplayName;
					}, waitForCompletion: true);


                        mainWindow.TreeModel.CreateFeatureVisually(previousFeature);
                    }
                    else
                    {
                        // Turning preview off removes only the visual and keeps previousFeature,
                        // so turning it back on redraws the same fit.
                        mainWindow.TreeModel.DeleteFeatureVisually(previousFeature);
                    }
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //Visualize the radial offset.
        public void ReverseRadialPreview()
        {
            try
            {
                if (previousFeature != null)
                {
                    // Flips the radial direction by passing the negation of the feature's current
                    // RadialDirection, then redraws the feature at its moved position. The view
                    // model's reverse flag is not read here; it is applied when the next fit
                    // builds its offsets.
                    previousFeature.ReverseRadialOffset(!previousFeature.FeatureProperties.Offsets.RadialDirection);
                    mainWindow.TreeModel.MoveFeatureVisually(previousFeature);
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        //Visualize the planar offset.
        public void ReversePlanarPreview()
        {
            try
            {
                if (previousFeature != null)
                {
                    // Applies ReversePlanarOffset to the previewed feature and redraws it at its
                    // moved position. Nothing happens before a first fit.
                    previousFeature.ReversePlanarOffset(!previousFeature.FeatureProperties.Offsets.RadialDirection);
                    mainWindow.TreeModel.MoveFeatureVisually(previousFeature);
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
		
        //Does what the function claims. Sees if a name already exits and then generates a new one depending on if a common extension exits between the name...
        // or both names are new.
        public string GenerateUniqueName(string name, List<string> existing_names, string auto_name = "Default Name")
        {
            // Null or empty input gives auto_name, otherwise the last dot-extension is cut off and
            // any remaining dots become dashes; for example, "a.b.c" becomes "a-b". The loop then
            // compares the candidate with every existing name, ignoring case. On a clash it
            // appends "-1", or increments a numeric suffix, and repeats until no name matches. A
            // null existing_names list throws, and whatever candidate was built so far is
            // returned.
            String feature_name = "";

            try
            {
                int name_increment = 0;
                bool no_equal_name = false;
                if (String.IsNullOrEmpty(name))
                {
                    feature_name = auto_name;
                }
                //Remove extension from the suggested name.
                else
                {
                    var split_array = name.Split('.');
                    if (split_array.Count() > 1)
                    {
                        name = name.Remove(name.LastIndexOf("."));
                        name = name.Replace('.', '-');
                    }
                    else
                    {
                        name = name.Replace('.', '-');
                    }
                    feature_name = name;
                }
                while (true)
                {
                    var isEqual = false;
                    foreach (string display_name in existing_names)
                    {
                        if (String.Equals(feature_name, display_name, StringComparison.OrdinalIgnoreCase))
                        {
                            isEqual = true;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        //Remove any - and numbers after it to generate an different unique name.
                        //eg: excluding the extension from the suggested name: " Plane1-2-3-3-4"
                        //Result " Plane1-2-3-3-5"
                        string[] result_array = feature_name.Split('-');
                        if (result_array.Count() == 1)
                        {
                            // A name without a dash that clashes gets "-1" on the first pass, so
                            // "Plane" becomes "Plane-1". result_array was split before this
                            // change, so the branch below does not run on the same pass.
                            feature_name = feature_name + "-" + (++name_increment).ToString();
                        }
                        if (result_array.Count() > 1)
                        {
                            // With two or more dash-separated parts a dash is always found. The
                            // suffix after the last dash decides the next number.
                            int lastIndex = feature_name.LastIndexOf('-');
                            if (lastIndex != -1)
                            {
                                string numberPart = feature_name.Substring(lastIndex + 1);
                                //Each time a new number is found the name_increment is reset to the last number.
                                try
                                {
															// TryParse does not throw on bad text; it leaves 0
															// in name_increment when the suffix is not a whole
															// number. So a clashing "Front-Left" becomes
															// "Front-1", while a clashing "Plane-1-7" becomes
															// "Plane-1-8".
															int.TryParse(numberPart, out name_increment);
                                }
                                catch (Exception e)
                                {
                                    LogInfo.Invoke(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "GenerateDisplayName: Exception: " + e.Message);
                                    LogException.Invoke(LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType), "GenerateDisplayName: Exception: " + e.StackTrace);
                                }
                                // Keeps everything before the last dash and appends the next
                                // number, for example "Plane-2" when "Plane-1" is taken. Each
                                // further clash moves the suffix up by one, so the loop ends once
                                // an unused name is reached.
                                feature_name = feature_name.Substring(0, feature_name.LastIndexOf('-')) + "-" + (++name_increment).ToString();

                            }
                            else
                            {
                                feature_name = feature_name + "-" + (++name_increment).ToString();
                            }
                        }
                    }
                    else
                    {
                        no_equal_name = true;
                    }
                    if (no_equal_name)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Returns the first candidate that matched no existing name. After a logged exception
            // it returns whatever value the candidate had at that point.
            return feature_name;
        }

        //If a user tried to perform probing on two different trackers, this function will alert the user and disable the first tracker probing.
        public void TrackerLockOnChange(string LTDisplayName)
        {
            // Events from an instrument other than the active one are logged and ignored. For the
            // active tracker, when its previous lock-on mode was ACQUIRE, this checks that the
            // radial offset stored on the first collected point still matches the current probe.
            // On a mismatch it shows a message and stops probing.
            try
            {
                // The comparison is an ordinal string comparison, so a null active name matches
                // only a null event name.
                if (LTDisplayName != CurrentActiveInstrumentName)
                {
                    logger.Warn("Event Triggered By Instrument: " + LTDisplayName + ". and current active Instrument: " + CurrentActiveInstrumentName + " doesn't match");
                    return;
                }
                
                // The as cast yields null for a ProGage or for a missing instrument, and the null
                // check below then skips all handling.
                LaserTrackerHandle trackerHandle = mainWindow.TreeModel.GetInstrument(CurrentActiveInstrumentName) as LaserTrackerHandle;
                if (trackerHandle != null && trackerHandle.IsDeviceConnected && trackerHandle.previousLockOn == api_csharp.lt.OperationMode.ACQUIRE)
                {
                    if (trackerHandle.IsBeamLockedOnAcc())
                    {
                        // With the accessory locked, the stored radial offset doubled must exactly
                        // equal the stylus diameter; for example, a 6 mm stylus needs a stored
                        // offset of 3. The first FittingInfo entry is taken as the point whose
                        // offset represents the session.
                        if (FittingInfo.Count != 0 && mainWindow.TreeModel.GetPointFeature(FittingInfo[0]).FeatureProperties.Offsets.RadialOffset * 2 != trackerHandle.ProbeStylusDetails.diameter)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDataAlreadyCollectedCannotSwitchDevicesMidCollection,
                                                                  Resources.PopUpMeasureProFeatureProbingHandle, image: System.Windows.MessageBoxImage.Information);
                            mainWindow.LaserTrackerStopProbingFunc(trackerHandle.DisplayName);
                        }
                    }
                    else
                    {
                        // Without the accessory lock, the expected offset comes from the same SMR
                        // table as SetInstrumentOffset: 19.05 mm by default, about 11.11 mm for
                        // code 1 and 6.35 mm for code 2.
                        uint sizeOfSMR = trackerHandle.LaserTrackerViewModel.SMRSize;
                        float offset = (1.5f / 2) * 25.4f;
                        if (sizeOfSMR == 1)
                        {
                            offset = (0.875f / 2 )* 25.4f;
                        }
                        else if (sizeOfSMR == 2)
                        {
                            offset = (0.5f / 2) * 25.4f;
                        }
                        // The check applies only when points have already been collected; an empty
                        // FittingInfo lets the change through without a message.
                        if (FittingInfo.Count != 0 && mainWindow.TreeModel.GetPointFeature(FittingInfo[0]).FeatureProperties.Offsets.RadialOffset != offset)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDataAlreadyCollectedCannotSwitchDevicesMidCollection,
                                                                  Resources.PopUpMeasureProFeatureProbingHandle, image: System.Windows.MessageBoxImage.Information);
                            mainWindow.LaserTrackerStopProbingFunc(trackerHandle.DisplayName);
                        }
                    }
                    // The PointCloudFit loop flag is set to true at the end of this branch,
                    // whether or not probing was stopped above.
                    RunThread = true;
                }
            }
            catch (Exception e)
            {
				logger.Error("Exception Message: " + e.Message);
                logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion
    }
}
