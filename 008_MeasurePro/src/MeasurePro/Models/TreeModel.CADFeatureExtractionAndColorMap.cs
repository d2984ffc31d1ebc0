/*
 * Drives CAD work on the tree model. A polling background task highlights the auto-extracted CAD
 * feature nearest the mouse. Single and batch routines select point-cloud points around nominal
 * CAD features and fit measured features to them. A colour-map routine projects point clouds onto
 * a CAD and shows their deviation as a heat map. The hover task and the batch and colour-map
 * workers run off the calling thread and report through CommandFinished. The hover loop runs until
 * CADHoveredFeatureDisplayRun is cleared through ShowHoveredCADFeatures(false); the batch worker
 * turns HidePopups and the Hoops view-update switch off and back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MeasurePro.Utilities;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Shows or hides the auto-extracted features of one type on a single CAD (when cadName is
        /// given) or on the first CAD that holds the named feature. A successful show or hide
        /// hides the animation and returns straight away, so the stopwatch log after the search
        /// runs only when no CAD holds the feature.
        /// </summary>
        private void ShowHoveredCADFeaturesTh(API.Globals.ExtractFeaturesEnum extractFeaturesEnum, string cadFeatureName, bool showOrHide, string cadName)
        {
            try
            {
                // The animation is hidden on every exit path below: both early returns, the end of
                // the search and the catch.
                Views.LoadingAnimationModel.Instance.ShowAnimation(false);
                System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();

                // With a CAD name, only that CAD is checked. If it lacks the feature, nothing is
                // toggled and control falls through to the timing log.
                if (!string.IsNullOrEmpty(cadName))
                {
                    API.Globals.CAD cad = CadContainer.GetData(cadName);
                    if (cad.CheckIfExtractedFeatureIsPresent(extractFeaturesEnum, cadFeatureName))
                    {
                        // cadFeatureName only chooses the CAD. The call itself receives just the
                        // CAD's display name, the flag and the feature type.
                        Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cad.DisplayName, showOrHide, extractFeaturesEnum);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return;
                    }
                }
                else
                {
                    // Without a CAD name, CADs are tried in the order GetAllData returns them, and
                    // the search stops at the first holder. A feature name present on two CADs is
                    // therefore toggled only on the first.
                    foreach (API.Globals.CAD cad in CadContainer.GetAllData())
                    {
                        if (cad.CheckIfExtractedFeatureIsPresent(extractFeaturesEnum, cadFeatureName))
                        {
                            Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cad.DisplayName, showOrHide, extractFeaturesEnum);
                            Views.LoadingAnimationModel.Instance.HideAnimation();
                            return;
                        }
                    }
                }
                stopwatch.Stop();
                Utilities.ErrorHandle.LogError.logger.Debug("Update Color took " + stopwatch.ElapsedMilliseconds.ToString() + " ms");
                Views.LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                Views.LoadingAnimationModel.Instance.HideAnimation();
            }
        }

        /// <summary>
        /// Starts or stops the hover highlight loop. With true it sets the run flag and starts a
        /// task running the parameterless ShowHoveredCADFeaturesTh. With false it clears the flag
        /// and waits on that task, so the caller blocks until the loop notices the flag, leaves and
        /// hides its highlights.
        /// </summary>
        public void ShowHoveredCADFeatures(bool startStop)
        {
            try
            {
                if (startStop)
                {
                    // The flag is set before the task starts, so the loop's first check of it
                    // already sees true.
                    CADHoveredFeatureDisplayRun = true;
                    CADHoveredFeatureDisplayThread = new System.Threading.Tasks.Task(() => { ShowHoveredCADFeaturesTh();});
                    CADHoveredFeatureDisplayThread.Start();
                }
                else
                {
                    CADHoveredFeatureDisplayRun = false;
                    if (CADHoveredFeatureDisplayThread != null)
                    {
                        // The loop reads the flag only at the top of each pass, so this wait can
                        // last up to one full pass, including its 30 ms sleep.
                        CADHoveredFeatureDisplayThread.Wait();
                    }
                    CADHoveredFeatureDisplayThread = null;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Polling loop run on the hover task. Each pass compares the mouse hover point with cached
        /// auto-extracted features of every visible CAD. It keeps at most one feature highlighted,
        /// tracked together by hoveredFeatureName, cadName and extractFeaturesEnum.
        /// </summary>
        private void ShowHoveredCADFeaturesTh()
        {
            try
            {
                //initial values is string.empty because this task is starting for the first time
                string hoveredFeatureName = string.Empty;
                string cadName = string.Empty;
                API.Globals.ExtractFeaturesEnum extractFeaturesEnum = API.Globals.ExtractFeaturesEnum.None;

                // Per-CAD cache of auto-extracted features. It is refilled only when the picked
                // feature type changes, so GetAllAutoExtractedCADFeatures is not called on every
                // pass.
                Dictionary<API.Globals.CAD, List<API.Globals.APIFeatureBase>> features = new Dictionary<API.Globals.CAD, List<API.Globals.APIFeatureBase>>();
                // Starts at None. If the picked type is also None on the first pass, the cache is
                // never filled and nothing can be highlighted until the picked type changes.
                API.Globals.ExtractFeaturesEnum globalExtractFeaturesEnum = API.Globals.ExtractFeaturesEnum.None;                    
                
                while (CADHoveredFeatureDisplayRun)
                {
                    // A change of picked type rebuilds the cache. The current highlight is hidden
                    // using the old type first, then every CAD is queried for features of the new
                    // type.
                    if (globalExtractFeaturesEnum != ViewModels.PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic)
                    {
                        features.Clear();
                        if (!string.IsNullOrEmpty(hoveredFeatureName))
                        {
                            Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadName, hoveredFeatureName, false, globalExtractFeaturesEnum);
                        }
                        globalExtractFeaturesEnum = ViewModels.PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic;
                        foreach (API.Globals.CAD cad in CadContainer.GetAllData())
                        {
                            features.Add(cad, cad.GetAllAutoExtractedCADFeatures(globalExtractFeaturesEnum));
                        }
                    }

                    // Reset once per pass, not once per CAD. A hit found on an earlier CAD stays
                    // set while later CADs in the same pass are checked.
                    string currentHovertFeatureName = string.Empty;
                    API.Globals.ExtractFeaturesEnum extractFeaturesEnumHovered = API.Globals.ExtractFeaturesEnum.None;

                    // The hover point is read fresh each pass from the tool grid and converted to
                    // the API point type for the distance tests.
                    HPS.Point hoveredPoint = Views.ToolGrid.MouseHoverPoint;
                    API.Globals.Point3D mousePoint = new API.Globals.Point3D(hoveredPoint.x, hoveredPoint.y, hoveredPoint.z);
                    if (features != null && features.Count >= 1)
                    {
                        foreach (var cadAndFeature in features)
                        {
                            // Highlighting runs only for these picked types. For any other value
                            // the loop keeps polling without showing anything.
                            if (globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Circle || globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.None ||
                            globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Slot || globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Cylinder ||
                            globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Cone || globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Rectangle ||
                            globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.Plane || globalExtractFeaturesEnum == API.Globals.ExtractFeaturesEnum.All)
                            {
                                // Hidden CADs are skipped entirely, so neither a new highlight nor
                                // the hide branch below runs for them.
                                if (cadAndFeature.Key.IsVisible)
                                {
                                    foreach (API.Globals.APIFeatureBase cadFeature in cadAndFeature.Value)
                                    {
                                        // A feature counts as hovered when the absolute value of
                                        // DistanceTo is under 5. The loop does not break, so with
                                        // several features in range the last one in list order
                                        // wins. For example, features at distances 2 and 4 both
                                        // qualify, and whichever is listed later is chosen.
                                        if (Math.Abs(cadFeature.DistanceTo(mousePoint)) < 5)
                                        {
                                            currentHovertFeatureName = cadFeature.FeatureDetails.FeatureName;
                                            extractFeaturesEnumHovered = cadFeature.FeatureDetails.ConvertFeatureTypeToExtractFeaturesType();
                                        }
                                    }

                                    // A newly hovered name replaces the previous highlight: the
                                    // old one is hidden with its own CAD and type, then the new
                                    // one is shown. All three tracking fields are updated together
                                    // so the next hide targets the right CAD. Hovering the same
                                    // name again does nothing.
                                    if (!string.IsNullOrEmpty(currentHovertFeatureName) && hoveredFeatureName != currentHovertFeatureName)
                                    {
                                        Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadName, hoveredFeatureName, false, extractFeaturesEnum);
                                        Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadAndFeature.Key.DisplayName, currentHovertFeatureName, true, extractFeaturesEnumHovered);
                                        extractFeaturesEnum = extractFeaturesEnumHovered;
                                        hoveredFeatureName = currentHovertFeatureName;
                                        cadName = cadAndFeature.Key.DisplayName;
                                    }
                                    // Only the CAD that holds the highlight hides it, so a miss
                                    // on another CAD does not hide a feature still hovered.
                                    else if (string.IsNullOrEmpty(currentHovertFeatureName) && !string.IsNullOrEmpty(hoveredFeatureName) && cadName == cadAndFeature.Key.DisplayName)
                                    {
                                        Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadName, hoveredFeatureName, false, extractFeaturesEnum);
                                        hoveredFeatureName = string.Empty;
                                    }                                    
                                }
                            }
                        }
                        // The 30 ms pause is taken once per pass, after all CADs have been
                        // checked.
                        Thread.Sleep(30);
                    }                    
                }                
                
                // When the run flag is cleared, the last highlight is hidden with its own type.
                // Then every extracted type on that same cadName is hidden as well.
                Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadName, hoveredFeatureName, false, extractFeaturesEnum);
                Hoops.VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(cadName, false, API.Globals.ExtractFeaturesEnum.All);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Extracts a measured feature for one nominal feature, given its internal name. It checks
        /// that the feature exists and that at least one point cloud is loaded. If not, it reports
        /// a failed "Extract Measured" command and returns a specific error code. Otherwise it runs
        /// AutoFeatureExtractionTh on the calling thread and returns that method's code.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode AutoFeatureExtraction(string featureInternalName)
        {
            // Stays MP_TASK_FAILED when the catch runs, because an exception skips the assignment
            // from AutoFeatureExtractionTh.
            Utilities.ErrorHandle.MPError.ErrorCode failureReason = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {                
                if(FeatureContainer == null || !FeatureContainer.IsDataPresent(featureInternalName))
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Features available or " + featureInternalName + " not found.");
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                }

                // Here an empty point-cloud container gives
                // MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION. The batch entry returns
                // MP_PROJECT_NOT_ENOUGH_DATA for the same case.
                if (PointCloudContainer == null || PointCloudContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No point cloud available.");
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.NoPointCloudsAvailable, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AutoFeatureExtraction", true);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                API.Globals.APIFeatureBase feature = FeatureContainer.GetData(featureInternalName);               
                failureReason = AutoFeatureExtractionTh(feature);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
            };
            return failureReason;
        }

        /// <summary>
        /// Selects point-cloud points around a nominal feature and fits a measured feature to them.
        /// A search radius comes from the feature type, and the clouds to search come from the
        /// feature's selection settings. AutoFitFromCAD runs only if the selection around the
        /// feature centre succeeds. The returned code is MP_TASK_FAILED when nothing was fitted.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode AutoFeatureExtractionTh(API.Globals.APIFeatureBase feature)
        {
            Utilities.ErrorHandle.MPError.ErrorCode failureReason = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // GetRadius is the default, and the branches below replace it for types whose
                // extent is not a radius. A point gets 0.001 so it still passes the radiusFeature
                // > 0 check further down.
                double radiusFeature = feature.GetRadius();
                if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Slot)
                    radiusFeature = (feature as API.Globals.SlotFeature).Length;
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Cylinder)
                {
                    API.Globals.CylinderFeature cylinderFeature = feature as API.Globals.CylinderFeature;
                    // Height plus radius: a height of 20 and a radius of 5 give 25.
                    radiusFeature = cylinderFeature.Height + cylinderFeature.Radius;
                }
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Cone)
                {
                    API.Globals.ConeFeature coneFeature = feature as API.Globals.ConeFeature;
                    // The larger cone radius plus the height: Radius1 3, Radius2 5 and Height 10
                    // give 5 + 10 = 15.
                    double max = coneFeature.Radius1;
                    if (coneFeature.Radius1 < coneFeature.Radius2)
                        max = coneFeature.Radius2;
                    radiusFeature = coneFeature.Height + max;
                }
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Rectangle)
                    radiusFeature = (feature as API.Globals.PolygonFeature).Length + 2;
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Plane)
                {
                    // For a plane, the value is the largest distance from the first vertex to any
                    // other, with 1 as the floor. Vertices (0,0,0), (4,0,0) and (4,3,0) give 5. A
                    // plane with fewer than two vertices keeps 1.
                    API.Globals.Plane3d plane = (API.Globals.Plane3d)feature;
                    radiusFeature = 1;
                    for (int i = 1; i < plane.Vertices.Count; ++i)
                    {
                        double distance = plane.Vertices[i].DistanceTo(plane.Vertices[0]);
                        if (distance > radiusFeature)
                            radiusFeature = distance;
                    }
                }
                else if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Point)
                    radiusFeature = 0.001;

                // Stays empty for any selection type not listed below. That leads to the "could
                // not determine" message unless the local-plane names merged later add clouds.
                List<string> PCNames = new List<string>();
                if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                    PCNames = GetAllPCName();
                else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SpecificPC)
                    PCNames = feature.FeatureProperties.AutoFeatureExtractPCSelectedNames;
                else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SurfacePoints)
                    PCNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Surface);
                else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.BoundaryPoints)
                    PCNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Boundary);

                // The selection is written back to the feature before the local-plane names are
                // merged into PCNames below.
                feature.FeatureProperties.AutoFeatureExtractPCSelectedNames = API.Globals.DeepCopyAClass.DeepClone(PCNames);

                // The local-plane list is recomputed only for these three types. For any other
                // type, the names already stored on the feature are merged as they are.
                if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName();
                else if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SurfacePoints)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Surface);
                else if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.BoundaryPoints)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Boundary);

                // Local-plane clouds are appended without duplicates. PCNames {A, B} and
                // local-plane names {B, C} give {A, B, C}, so a cloud listed only for the local
                // plane still goes to the selection call.
                foreach (string PCName in feature.FeatureProperties.LocalPlanePCSelectedNames)
                {
                    if (!PCNames.Contains(PCName))
                        PCNames.Add(PCName);
                }

                // With no cloud names, the user is told to check the selection type in the feature
                // properties, and MP_TASK_FAILED is returned.
                if (PCNames.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Info("Could not determine AutoFeatureExtractPCSelectionType ");
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCouldNotFindPointCloudsToAutoExtractAFeature + Properties.Resources.PopUpCheckPCSelectionTypeInFeatureProperties, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AutoFeatureExtractionTh", true);                    
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
                    return failureReason;
                }

                // The radius is checked first, so a zero or negative radius skips the selection
                // call and ends in the failure message below. The region is centred on GetCenter
                // and its size is radiusFeature plus
                // AutoFeatureExtractPointCloudSelectionConstraint.
                if (radiusFeature > 0 && Hoops.VisualizeSelection.SelectPointCloudsFromFeatureDetails(feature.GetCenter(), radiusFeature + feature.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint, PCNames, feature))
                {
                    failureReason = FeaturesViewModel.AutoFitFromCAD(feature);
                    // Only a successful fit pairs the nominal feature with the name held in
                    // LatestMeasureFeatureAddedInternalName. The command is reported with the
                    // fit's code either way.
                    if (failureReason == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                        TreeViewModel.CombineNominalAndMeasureFeature(feature.FeatureDetails.FeatureName, LatestMeasureFeatureAddedInternalName);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", new object[] { feature.FeatureDetails.FeatureName }, failureReason);
                }

                // Reached after a skipped or failed selection, which leaves MP_TASK_FAILED, or
                // after a fit that returned any other non-success code.
                if (failureReason != Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCouldNotFindPointCloudsToAutoExtractAFeature, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AutoFeatureExtractionTh", true);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
                }                
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Extract Measured", false);
            }
            return failureReason;
        }

        /// <summary>
        /// Checks its inputs and then runs the extraction of all features on a background task. It
        /// returns MP_TASK_STARTED at once, and the real result comes through the "Extract All
        /// Measured" command.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode AutoFeatureExtractionAllFeatures(string cadName, API.Globals.ExtractFeaturesEnum extractFeaturesEnum)
        {
            Utilities.ErrorHandle.MPError.ErrorCode failureReason = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No CAD available or " + cadName + " not found.");
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract All Measured", false);
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                }

                // An empty CAD name falls back to the first name from GetAllCADName. With no CADs
                // loaded it stays empty, and the worker then reports the CAD as not found.
                if(string.IsNullOrEmpty(cadName) && CadContainer.Count > 0)
                    cadName = GetAllCADName().First();

                if (PointCloudContainer == null || PointCloudContainer.Count < 1)
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.NoPointCloudsAvailable, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AutoFeatureExtractionAllFeatures", true);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract All Measured", false);
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // Popups stay off for the whole batch and are switched back on when
                // AutoFeatureExtractionAllFeaturesTh returns.
                Utilities.MeasureProUtilities.HidePopups = true;
                // The lambda captures cadName after the fallback above, so the worker uses the
                // chosen CAD.
                new System.Threading.Tasks.Task(() => { AutoFeatureExtractionAllFeaturesTh(cadName, extractFeaturesEnum); }).Start();
                failureReason = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED;                
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Extract All Measured", false);
            }
            return failureReason;
        }

        /// <summary>
        /// Batch worker for AutoFeatureExtractionAllFeatures. It walks every auto-extracted feature
        /// of the given type on one CAD, selects points around each and fits a measured feature.
        /// After each successful fit it pairs the result with the nominal feature. It returns 0 if
        /// any selection succeeded and -1 otherwise, and the same test decides the success flag
        /// reported at the end.
        /// </summary>
        private int AutoFeatureExtractionAllFeaturesTh(string cadName, API.Globals.ExtractFeaturesEnum extractFeaturesEnum)
        {
            int failureReason = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No CAD available or " + cadName + " not found.");
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract All Measured", false);
                    // The caller turned popups off before starting this task, so this early exit
                    // turns them back on.
                    Utilities.MeasureProUtilities.HidePopups = false;
                    return failureReason;
                }
                Views.LoadingAnimationModel.Instance.ShowAnimation(false);
                // View updates stay off for the whole batch. They are switched back on, with one
                // refresh, after the try block, so this also happens after an exception.
                Hoops.VisualizeUtilities.EnableHoopsViewUpdate = false;

                string featureAddedName = string.Empty;
                // Records the display name of each node added while the batch runs. After a fit,
                // it holds the most recently added name, which becomes cadFeatureInternalName in
                // the pairing below.
                FeatureAddedDelegate featureAddedHandler = new FeatureAddedDelegate((s, e) => {
                    featureAddedName = e.NodeDisplayName;
                });
                FeatureAddedEvent += featureAddedHandler;

                foreach (API.Globals.APIFeatureBase feature in CadContainer.GetData(cadName).GetAllAutoExtractedCADFeatures(extractFeaturesEnum))
                {
                    // Runs before each feature's selection, so selection state from the previous
                    // feature is cleared first.
                    Hoops.VisualizeSelection.CleanSelection();
                    // Only slots override GetRadius here, using their length.
                    double radiusFeature = feature.GetRadius();
                    if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Slot)
                        radiusFeature = (feature as API.Globals.SlotFeature).Length;

                    // Cloud names are chosen and merged with the local-plane names in the same
                    // order as in AutoFeatureExtractionTh.
                    List<string> PCNames = new List<string>();

                    if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                        PCNames = GetAllPCName();
                    else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SpecificPC)
                        PCNames = feature.FeatureProperties.AutoFeatureExtractPCSelectedNames;
                    else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SurfacePoints)
                        PCNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Surface);
                    else if (feature.FeatureProperties.AutoFeatureExtractPCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.BoundaryPoints)
                        PCNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Boundary);

                    feature.FeatureProperties.AutoFeatureExtractPCSelectedNames = API.Globals.DeepCopyAClass.DeepClone(PCNames);

                    if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                        feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName();
                    else if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.SurfacePoints)
                        feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Surface);
                    else if (feature.FeatureProperties.LocalPlanePCSelectionType == API.Globals.AutoFeatureExtractPCSelectionType.BoundaryPoints)
                        feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(API.Globals.PointCloudType.PointCloudType_Boundary);

                    foreach (string PCName in feature.FeatureProperties.LocalPlanePCSelectedNames)
                    {
                        if (!PCNames.Contains(PCName))
                            PCNames.Add(PCName);
                    }

                    // A feature with a non-positive radius or a failed selection is skipped
                    // without any per-feature message.
                    if (radiusFeature > 0 && Hoops.VisualizeSelection.SelectPointCloudsFromFeatureDetails(feature.GetCenter(), radiusFeature + feature.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint, PCNames, feature))
                    {
                        // Set as soon as any selection succeeds, even if the fit that follows
                        // fails.
                        failureReason = 0;
                        if (FeaturesViewModel.AutoFitFromCAD(feature) == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                        {
                            // Read after AutoFitFromCAD returns, so it holds whatever name the
                            // FeatureAdded handler recorded last.
                            string cadFeatureInternalName = featureAddedName;
                            // If the nominal feature is not yet in FeatureContainer, it is added
                            // from the CAD before the pairing.
                            if (!FeatureContainer.IsDataPresent(feature.FeatureDetails.FeatureName))
                                AddFeaturesFromCAD(cadName, feature.FeatureDetails.FeatureName, feature.FeatureDetails.Featuretype);
                            string measureFeatureInternalName = feature.FeatureDetails.FeatureName;
                            TreeViewModel.CombineNominalAndMeasureFeature(measureFeatureInternalName, cadFeatureInternalName);
                        }
                    }
                }
                // Removing the handler stops later feature additions from writing into the
                // captured variable.
                FeatureAddedEvent -= featureAddedHandler;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Sits after the try block, so it also runs after an exception. Success is reported
            // when at least one feature's selection succeeded.
            CommandManager.MeasureProCommandManager.CommandFinished("Extract All Measured", new object[] { cadName, extractFeaturesEnum }, failureReason == 0);
            Utilities.MeasureProUtilities.HidePopups = false;
            Views.LoadingAnimationModel.Instance.HideAnimation();
            Hoops.VisualizeUtilities.EnableHoopsViewUpdate = true;
            Hoops.VisualizeUtilities.RefreshHoopsView();
            return failureReason;
        }

        /// <summary>
        /// Starts a colour map of point-cloud deviation from a CAD. With no names given, it shows a
        /// cloud-selection dialog and starts CreateColorMapTh on a new thread only if the dialog is
        /// accepted, returning 0. With names given, it logs them and starts the thread directly.
        /// Each early exit hides the animation shown at the start; otherwise CreateColorMapTh hides
        /// it.
        /// </summary>
        public int CreateColorMap(string cadName, List<string> PCNames = null)
        {
            Views.LoadingAnimationModel.Instance.ShowAnimation(false);
            int failureReason = -1;

            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No CAD available or " + cadName + " not found.");
                    CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", false);
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    return failureReason;
                }

                // Only a null container is rejected here; an empty one is let through.
                if (PointCloudContainer == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No PointClouds available.");
                    CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", false);
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    return failureReason;
                }

                if (PCNames == null)
                {
                    Dialogues.PointCloudSelect PCSelection = new Dialogues.PointCloudSelect(MainWindowModel);
                    // ShowDialog returns a nullable bool, and Value is true only for an accepted
                    // dialog. A cancelled dialog just hides the animation.
                    if (PCSelection.ShowDialog().Value)
                    {
                        // The lambda reads PCSelection.selectedPC when the new thread runs it.
                        new Thread(() => CreateColorMapTh(cadName, PCSelection.selectedPC)).Start();
                        failureReason = 0;
                    }
                    else
                    {
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                    }
                }
                else
                {
                    Utilities.ErrorHandle.LogError.logger.Info("Input Details: CadName: " + cadName + ", Names: " + PCNames.ToString2(","));
                    new Thread(() => CreateColorMapTh(cadName, PCNames)).Start();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Info("Exception Input Details: Names: " + PCNames.ToString2(","));
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", false);
                Views.LoadingAnimationModel.Instance.HideAnimation();                
            }
            return failureReason;
        }

        /// <summary>
        /// Builds one heat-map point cloud per name. Each cloud's points are moved into the CAD
        /// coordinate frame and projected onto the CAD, and their distances are measured. The
        /// projected points are moved back with the inverse frame before the heat map is created.
        /// Colour-bar labels and colours are rewritten for every cloud, so after several clouds
        /// they show the last one's range.
        /// </summary>
        public int CreateColorMapTh(string cadName, List<string> PCNames)
        {
            int failureReason = -1;
            try
            {
                // The CAD frame is read once and used for every cloud.
                API.Globals.CoordinateFrame cadCoord = GetCAD(cadName).CoordinateFrame;
                
                foreach (string p in PCNames)
                {
                    API.Globals.APIPointClouds pointClouds = new API.Globals.APIPointClouds();
                    List<HPS.Point> ls = new List<HPS.Point>();
                    foreach (API.Globals.PointInPointCloud pt in GetPointCloud(p).GetAllData())
                    {
                        // Each point is converted on a new PointInPointCloud built from it, and
                        // only its CoordinatePoint is read. Coordinates are narrowed to float for
                        // the HPS point.
                        API.Globals.PointInPointCloud pp = new API.Globals.PointInPointCloud(pt);
                        pp.ConvertToCoord(cadCoord);
                        HPS.Point po = new HPS.Point
                        {
                            x = (float)pp.CoordinatePoint.X,
                            y = (float)pp.CoordinatePoint.Y,
                            z = (float)pp.CoordinatePoint.Z
                        };
                        ls.Add(po);
                    }

                    Wrappers.ProjectedPoint[] pro_pt;
                    if (MainWindowModel.CADInspectionModel != null)
                    {
                        // When the inspection model exists, the projection runs under its
                        // _objectLock. Without that model, the call runs with no lock.
                        lock (MainWindowModel.CADInspectionModel._objectLock)
                            pro_pt = Hoops.VisualizeUtilities.GetProjectedPointCloud(cadName, ls);
                    }
                    else
                        pro_pt = Hoops.VisualizeUtilities.GetProjectedPointCloud(cadName, ls);

                    // max_dist starts at 0 and min_dist at 1000. Zero distances never set the
                    // minimum, and if no non-zero distance is below 1000, min_dist stays 1000.
                    // Distances 0, 0.2 and 1.0 give a max of 1.0 and a min of 0.2.
                    double max_dist = 0;
                    double min_dist = 1000;
                    for (int i = 0; i < pro_pt.Length; i++)
                    {
                        Wrappers.ProjectedPoint p1 = pro_pt[i];
                        if (p1.Distance > max_dist)
                            max_dist = p1.Distance;
                        if (p1.Distance < min_dist && p1.Distance != 0)
                            min_dist = p1.Distance;

                        // Each projected point is converted with the inverse CAD frame and written
                        // back into pro_pt before the heat map reads the array.
                        API.Globals.Point3D new_p = new API.Globals.Point3D(p1.X, p1.Y, p1.Z);
                        new_p.ConvertToCoord(cadCoord.GetInverse4d());
                        pro_pt[i].X = new_p.X;
                        pro_pt[i].Y = new_p.Y;
                        pro_pt[i].Z = new_p.Z;
                    }                    

                    Hoops.VisualizeUtilities.CreateHeatMapPointCloud(p, pro_pt, max_dist, min_dist);
                    // The five labels step evenly from max down to min. With max 1.0 and min 0.2,
                    // the quarter step is 0.2, giving 1.0, 0.8, 0.6, 0.4 and 0.2.
                    double quartilediff = (max_dist - min_dist) / 4;
                    MainWindowModel.ColorBarScalePos = max_dist.ToString();
                    MainWindowModel.ColorBarScale2 = (max_dist - quartilediff).ToString();
                    MainWindowModel.ColorBarScale3 = (max_dist - (quartilediff * 2)).ToString();
                    MainWindowModel.ColorBarScale4 = (max_dist - (quartilediff * 3)).ToString();
                    MainWindowModel.ColorBarScaleNeg = min_dist.ToString();

                    // Colour names follow the visualize setting. For any other colour-map option,
                    // the previous colours are kept while the bar is still made visible.
                    if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == API.Globals.PCColorMapTypes.PCColorMapTypes_GrayScale)
                    {
                        MainWindowModel.ColorBarColorPos = "Black";
                        MainWindowModel.ColorBarColorZero = "Gray";
                        MainWindowModel.ColorBarColorNeg = "White";
                    }
                    else if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == API.Globals.PCColorMapTypes.PCColorMapTypes_RedYellowGreen)
                    {
                        MainWindowModel.ColorBarColorPos = "Red";
                        MainWindowModel.ColorBarColorZero = "Yellow";
                        MainWindowModel.ColorBarColorNeg = "LawnGreen";
                    }
                    else if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions == API.Globals.PCColorMapTypes.PCColorMapTypes_RGB)
                    {
                        MainWindowModel.ColorBarColorPos = "Red";
                        MainWindowModel.ColorBarColorZero = "LawnGreen";
                        MainWindowModel.ColorBarColorNeg = "Blue";
                    }
                    MainWindowModel.ColorBarVis = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", false);
            }
            // Sits after the try block, so it is reached whether or not the loop threw. It is
            // followed by resetting HidePopups and hiding the animation shown by CreateColorMap.
            CommandManager.MeasureProCommandManager.CommandFinished("Create Colormap", new object[] { cadName, PCNames }, true);
            Utilities.MeasureProUtilities.HidePopups = false;
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return failureReason;
        }
    }
}
