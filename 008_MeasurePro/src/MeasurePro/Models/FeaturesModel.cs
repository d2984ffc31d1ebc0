/*
 * Turns the points a user picked into fitted features for the feature dialogue, keeps the
 * datum-letter lists, and runs GD&T calculations. GetSelectedPoints reads points from one of two
 * sources: the indices selected in VisualizeSelection.selectedPC, or, once SetFitType has set
 * ChangeInput, the single points in SelectedPointsDetails. Each Fit method sends those points to a
 * FeatureFitting routine. On success it may flip the normal when TestNormalDirection asks for it,
 * applies any non-zero offsets (planar before radial), clears the selection and inserts the
 * feature into the main window's tree model. Most of these methods end with Reset, which clears
 * the per-fit state. The GD&T variants call CalculateGDTAndAdd instead of InsertFeature, and the
 * datum methods keep two static name lists, sorted by length and then by letter, that every
 * instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using API.Globals;
using Sphere = API.Globals.Sphere;
using FeatureDetails = API.Globals.FeatureDetails;
using FeatureType = API.Globals.FeatureType;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.FeatureFitting;
using static MeasurePro.Hoops.VisualizeUtilities;
namespace MeasurePro.Models
{

    /// <summary>
    /// Model for all operations in Feature Operation Dialogue
    /// </summary>
    public class FeaturesModel
    {
        /// <summary>
        /// Point name given to every manually picked point when SelectedPointsDetails.pointNames
        /// does not hold one name per point. SetFitType sets it and Reset sets it back to an empty
        /// string.
        /// </summary>
        private string GroupName
        {
            get;
            set;
        } = "";

        /// <summary>
        /// Device position of the point cloud that the current fit reads from. GetSelectedPoints
        /// fills it, and every InsertFeature or InsertPoint call below passes it, so the new
        /// feature is filed under that position. It is empty when the selected clouds disagree, and
        /// Reset and CleanUpAfterFit both clear it.
        /// </summary>
        string DevicePositionNameOfPCBeingFit { get; set; } = string.Empty;
        /// <summary>
        /// Fitting interface that takes coordinates as one flat float array (x, y, z repeated for
        /// each point). The edge methods use it together with GetSelectedPointsForOldFitting.
        /// </summary>
        MpFeatureFittingInterfaceWrapper FittingTool;
        /// <summary>
        /// Fitting wrapper that works on Point3 arrays, where each point carries an index, a source
        /// name and an optional normal. Every Fit method and the hull, subsample, shift and mesh
        /// helpers use it.
        /// </summary>
        MpFeatureFittingWrapper FeatureFitting;
        /// <summary>
        /// Main window model that gives access to the tree model, where features are read,
        /// inserted, saved and moved, and to the five color-bar label properties.
        /// </summary>
        MainWindowM main_window_;
        /// <summary>
        /// Chooses the point source in GetSelectedPoints: false reads the cloud selection, true
        /// reads SelectedPointsDetails. Only SetFitType sets it and only Reset clears it, so a fit
        /// that returns early keeps the manual mode for the next call.
        /// </summary>
        private bool ChangeInput
        {
            get;
            set;
        }

        /// <summary>
        /// Offset found while GetSelectedPoints reads the points. It comes from the cloud's
        /// PointCloudDetails when exactly one cloud is selected. For manual points it comes from
        /// the first point, and it becomes 0 once any two points disagree.
        /// </summary>
        public double OffsetValue { get; set; }

        /// <summary>
        /// Direction that goes with OffsetValue. GetSelectedPoints captures it and Reset sets it to
        /// a default vector; in cloud mode it is a zero vector when the single cloud's offset is 0.
        /// </summary>
        private API.Globals.Vector3f Direction { get; set; }

        /// <summary>
        /// If either wrapper constructor throws, the error is only logged and that field stays
        /// null. A later fit then throws inside its own try block, where the exception is logged as
        /// well. main_window_ is assigned first, so it is set either way.
        /// </summary>
        public FeaturesModel(MainWindowM main_window)
        {
            try
            {
                main_window_ = main_window;
                FittingTool = new MpFeatureFittingInterfaceWrapper();
                FeatureFitting = new MpFeatureFittingWrapper();
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// View model that every Display method, the datum picker and the offset and normal toggles
        /// write to or read from. It stays null until SetFeatureViewModel runs. Calls made before
        /// that throw NullReferenceException, which the Display methods catch and report as -1.
        /// </summary>
        public FeaturesViewModel features_viewmodel_;


        /// <summary>
        /// List of all Assigned Datum Names
        /// </summary>
        public static List<string> AssignedDatums
        {
            get;
            set;
        } = new();

        /// <summary>
        /// List of all Unassigned Datum Names
        /// </summary>
        public static List<string> UnassignedDatums
        {
            get;
            set;
        } = new();

        /// <summary>
        /// Returns a List of the names of all features of the given type
        /// </summary>
        /// <param name="type"></param>
        /// <returns>Feature names</returns>
        public List<string> GetFeaturesName(FeatureType type)
        {
            try
            {
                return main_window_.TreeModel.GetFeaturesNames(type);
            }
            catch (Exception error)
            {
                LogError.logger.Error($"Exception Message: { error.Message}");
                LogError.logger.Error($"Exception Stack Trace: { error.StackTrace}");
            }
            // Null means the tree model threw. Callers must check for null before iterating.
            return null;
        }

        /// <summary>
        /// Same contract as GetFeaturesName, but over every feature type: the tree model's list, or
        /// null after a logged exception.
        /// </summary>
        public List<string> GetAllFeaturesNames()
        {
            try
            {
                return main_window_.TreeModel.GetAllFeaturesNames();
            }
            catch (Exception error)
            {
                LogError.logger.Error($"Exception Message: { error.Message}");
                LogError.logger.Error($"Exception Stack Trace: { error.StackTrace}");
            }
            return null;
        }

        /// <summary>
        /// Gets feature details based on feature name
        /// </summary>
        /// <param name="name">Feature name</param>
        /// <returns>Feature details </returns>
        public APIFeatureBase GetFeature(string name)
        {
            try
            {
                return main_window_.TreeModel.GetFeature(name);

            }
            catch (Exception error)
            {
                LogError.logger.Error($"Exception Message: { error.Message}");
                LogError.logger.Error($"Exception Stack Trace: { error.StackTrace}");
            }
            // Null only when the tree lookup threw. What an unknown name returns is decided by
            // TreeModel.GetFeature.
            return null;
        }

        /// <summary>
        /// Returns the tree model's full feature list, or null if that call threw.
        /// </summary>
        public List<APIFeatureBase> GetAllFeature()
        {
            try
            {
                return main_window_.TreeModel.GetAllFeature();
            }
            catch (Exception error)
            {
                LogError.logger.Error($"Exception Message: { error.Message}");
                LogError.logger.Error($"Exception Stack Trace: { error.StackTrace}");
            }
            return null;
        }
        /// <summary>
        /// Must run before any Display method, MakeDatumViewList or the offset and normal toggles,
        /// because they all go through features_viewmodel_. It returns 0, and -1 only if the
        /// assignment itself threw.
        /// </summary>
        public int SetFeatureViewModel(FeaturesViewModel features_viewmodel)
        {
            try
            {
                features_viewmodel_ = features_viewmodel;
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }
        #region Display in View
        /// <summary>
        /// Show the details of a feature in Feature Operation Dialogue
        /// </summary>
        /// <param name="feature_details">Feature details</param>
        /// <returns>Error code</returns>
        public int DisplayExistingFeatureDetails(APIFeatureBase feature_details, string name)
        {

            // Each Display method follows the same contract: it forwards to the view model and
            // returns 0 on success, or -1 after logging when the view model is unset or throws.
            try
            {
                features_viewmodel_.ShowTreeViewInfo(feature_details, name);
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }

        /// <summary>
        /// Forwards to the datum variant of the tree-info view; returns 0 or -1 as above.
        /// </summary>
        public int DisplayFeatureDetailsWithDatum(APIFeatureBase feature)
        {
            try
            {
                features_viewmodel_.ShowTreeInfoWithDatum(feature);
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }

        /// <summary>
        /// Show the details of a feature in GD&T View, Primarily GD&T
        /// </summary>
        /// <param name="feature">Feature details</param>
        /// <returns>Error code</returns>
        public int DisplayFeatureDetailsWithDiameterTolerance(APIFeatureBase feature)
        {

            // Forwards to the diameter-tolerance variant of the tree-info view; returns 0 or -1 as
            // above.
            try
            {
                features_viewmodel_.ShowTreeInfoWithDiameterTolerance(feature);
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }

        /// <summary>
        /// Displays Feature Details to be seen in Feature Operation Dialogue
        /// </summary>
        /// <param name="featureType"></param>
        /// <param name="name"></param>
        /// <returns>Error code</returns>
        public int DisplayFeatureDetailsDialogBeforeFit(FeatureType featureType, string name)
        {
            // Used before a fitted feature exists: only the chosen type and name reach the view,
            // and no feature object is involved.
            try
            {
                features_viewmodel_.ShowTreeViewInfoBeforeFit(featureType, name);
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }

        /// <summary>
        /// Forwards the feature and its name to the properties panel; returns 0 or -1 as above.
        /// </summary>
        public int DisplayFeatureProperties(APIFeatureBase feature_details, string name)
        {
            try
            {
                features_viewmodel_.ShowFeaturePropertiesInfo(feature_details, name);
                return 0;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return -1;
            }
        }
        public void UpdateFeaturesOptionsBasedOnSelection(FeatureType value)
        {
            try
            {
                // The enum is stored as its underlying integer, so whatever the view model does
                // with FeatureTypeSelected depends on the FeatureType numbering.
                features_viewmodel_.FeatureTypeSelected = (int)value;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Sets the type of feature to be fit based on how the view is going to be opened from Selection
        /// </summary>
        /// <param name="groupPointName"> if set is not Empy, then Whole Selection is one Point. Else All points
        /// From Point Cloud Accounted for</param>
        public void SetFitType(string groupPointName)
        {
            try
            {
                // Any call switches GetSelectedPoints to the SelectedPointsDetails source, even
                // with an empty name. The name itself is used only as the point name when
                // pointNames and selectedPoints differ in count.
                GroupName = groupPointName;
                ChangeInput = true;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Called whenever the feature operation dialogue is closed,
        /// after (Cancelled, or Fit)
        /// </summary>
        public void Reset()
        {
            try
            {
                // Returns all per-fit state to its starting values, so the next fit reads the
                // cloud selection with no offset and no device position. Most Fit methods call
                // Reset on every path that reaches their end, including after a caught exception,
                // but not on their early no-points return.
                OffsetValue = 0;
                Direction = new API.Globals.Vector3f();
                ChangeInput = false;
                GroupName = "";
                DevicePositionNameOfPCBeingFit = "";
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Assigns each of the five color-bar labels its own current value. The text does not
        /// change, but whatever the property setters do on assignment runs again.
        /// </summary>
        public void UpdateColorMapWithUnits()
        {
            try
            {
                main_window_.ColorBarScalePos = main_window_.ColorBarScalePos;
                main_window_.ColorBarScale2 = main_window_.ColorBarScale2;
                main_window_.ColorBarScale3 = main_window_.ColorBarScale3;
                main_window_.ColorBarScale4 = main_window_.ColorBarScale4;
                main_window_.ColorBarScaleNeg = main_window_.ColorBarScaleNeg;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }
        /// <summary>
        /// Only planes and spheres get a color scale. The scale has five labels from max to min
        /// deviation, with steps of (max - min) / 4. For example, max 1 and min -1 give a step of
        /// 0.5, so the labels are 1, 0.5, 0, -0.5 and -1.
        /// </summary>
        public void AddColorMap(APIFeatureBase feature_details)
        {
            try
            {
                // Other feature types leave the labels as they were. Each label is fixed-point
                // text with MPSettings.DisplayPrecision decimals, so a precision of 3 turns 0.5
                // into "0.500".
                if (feature_details.FeatureDetails.Featuretype == FeatureType.Plane || feature_details.FeatureDetails.Featuretype == FeatureType.Sphere)
                {
                    double diff = (feature_details.FeatureDetails.MaximumDeviation - feature_details.FeatureDetails.MinimumDeviation) / 4;
                    main_window_.ColorBarScalePos = feature_details.FeatureDetails.MaximumDeviation.ToString("F" + MPSettings.DisplayPrecision);
                    main_window_.ColorBarScale2 = (feature_details.FeatureDetails.MaximumDeviation - diff).ToString("F" + MPSettings.DisplayPrecision);
                    main_window_.ColorBarScale3 = (feature_details.FeatureDetails.MaximumDeviation - (diff * 2)).ToString("F" + MPSettings.DisplayPrecision);
                    main_window_.ColorBarScale4 = (feature_details.FeatureDetails.MaximumDeviation - (diff * 3)).ToString("F" + MPSettings.DisplayPrecision);
                    main_window_.ColorBarScaleNeg = (feature_details.FeatureDetails.MinimumDeviation).ToString("F" + MPSettings.DisplayPrecision);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }
        #endregion

        #region Apply Scale Factors
        public void ApplyOffset(APIFeatureBase feature_details, float offset, API.Globals.Vector3f direction)
        {
        }
        #endregion
        #region DATUMS

        /// <summary>
        /// Appends the next batch of 26 names to the shared UnassignedDatums list without clearing
        /// it. Each name is a prefix plus one letter from A to Z. The prefix is lastDatumName
        /// without its last character, counted up like a base-26 number whose digits run from A to
        /// Z. An all-Z prefix, or an empty one, grows by one letter. Examples: "" gives A..Z, "Z"
        /// gives AA..AZ, "AZ" gives BA..BZ, and "ZZ" gives AAA..AAZ.
        /// </summary>
        public void PopulateUnassignedDatumList(string lastDatumName = "")
        {
            try
            {
                StringBuilder sb = new();
                if (lastDatumName.Length > 0)
                {
                    // Copies every character except the last, so a one-letter name leaves the
                    // builder empty and the carry loop below does not run.
                    sb = sb.Append(lastDatumName, 0, lastDatumName.Length - 1);
                    bool carryStopped = false;
                    int lastPos = sb.Length - 1;
                    // Walks from right to left and turns each trailing Z into A, like a carry. For
                    // example, the prefix "AZZ" becomes "AAA" and lastPos stops at 0, the first
                    // letter that is not Z.
                    while (lastPos >= 0 && !carryStopped)
                    {
                        if (sb[lastPos] == 'Z')
                        {
                            sb[lastPos] = 'A';
                            lastPos--;
                        }
                        else
                        {
                            carryStopped = true;
                        }
                    }
                    // A lastPos below zero means every prefix letter was Z, or there was none, so
                    // a new leading A is added: "Z" becomes "AA". Otherwise the letter where the
                    // carry stopped is raised by one: "AAA" with lastPos 0 becomes "BAA".
                    if (lastPos < 0)
                    {
                        sb = sb.Insert(0, 'A');
                    }
                    else
                    {
                        sb[lastPos] = (char)(sb[lastPos] + 1);
                    }
                }
                // Letters are appended in order from A to Z, so the new batch already follows the
                // length-then-alphabet order that InsertInOrder expects.
                for (int letter = Convert.ToInt32('A'); letter <= Convert.ToInt32('Z'); letter++)
                {
                    UnassignedDatums.Add(sb.ToString() + Convert.ToChar(letter));
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Rebuilds the whole datum picker source on every call: unassigned names first, then
        /// assigned ones, each tagged with a group label from the resource strings. The
        /// ListCollectionView groups entries by the Type property, so the view shows two groups
        /// headed by those labels, and each group keeps the order of its source list.
        /// </summary>
        public void MakeDatumViewList()
        {
            try
            {
                List<DatumName> datumNameList = new();
                foreach (var name in UnassignedDatums)
                {
                    datumNameList.Add(new DatumName { Type = Resources.DialogueUnassigned, Name = name });
                }
                foreach (var name in AssignedDatums)
                {
                    datumNameList.Add(new DatumName { Type = Resources.DialogueAssigned, Name = name });
                }
                System.Windows.Data.ListCollectionView lcv = new(datumNameList);
                lcv.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Type"));
                features_viewmodel_.DatumNameItemSource = lcv;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Inserts s into a list ordered by length first and then by string.Compare, and returns
        /// the same list instance after changing it in place. The list must already be in that
        /// order, because the scan relies on it to find the insertion point.
        /// </summary>
        private List<string> InsertInOrder(string s, List<string> list)
        {
            try
            {
                int i;
                // The scan stops at the first entry that is longer than s, or equally long and
                // greater. Equal entries are passed over, so a duplicate sits just before the stop
                // point and is caught by the check below. Inserting "D" into [B, C, AA] stops at
                // index 2 and gives [B, C, D, AA]. Inserting "C" also stops at 2, finds list[1] ==
                // "C" and leaves the list unchanged.
                for (i = 0; i < list.Count && ((s.Length == list[i].Length && string.Compare(s, list[i]) >= 0) || s.Length > list[i].Length); i++) ;
                if (i != 0 && s == list[i - 1])
                {
                    return list;
                }
                if (i == list.Count)
                {
                    list.Add(s);
                }
                else
                {
                    list.Insert(i, s);
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return list;
        }


        /// <summary>
        /// Assigns selectedDatumName to datumFeature and keeps the two shared lists consistent. The
        /// case depends on the feature's current DatumName. Empty means a first assignment. A
        /// different name that is still assigned means an edit, so the old name goes back to the
        /// unassigned list. A name missing from the assigned list means a re-add, so only the new
        /// name moves. If the feature already holds selectedDatumName as an assigned name, neither
        /// list changes.
        /// </summary>
        public void SetDatum(string selectedDatumName, APIFeatureBase datumFeature)
        {
            try
            {
                string oldDatumName = datumFeature.FeatureDetails.DatumName;
                if (oldDatumName.Length > 0)
                {
                    if (selectedDatumName != oldDatumName && AssignedDatums.Contains(oldDatumName)) // Editing
                    {
                        // The new name is removed from Unassigned before it is inserted into
                        // Assigned, so it never sits in both lists. The old name then takes the
                        // reverse path and returns to its sorted place among the free names.
                        UnassignedDatums.Remove(selectedDatumName);
                        AssignedDatums = InsertInOrder(selectedDatumName, AssignedDatums);
                        AssignedDatums.Remove(oldDatumName);
                        UnassignedDatums = InsertInOrder(oldDatumName, UnassignedDatums);
                    }
                    else if (!AssignedDatums.Contains(oldDatumName)) // Re-add operation 
                    {
                        UnassignedDatums.Remove(selectedDatumName);
                        AssignedDatums = InsertInOrder(selectedDatumName, AssignedDatums);
                    }
                }
                else
                {
                    UnassignedDatums.Remove(selectedDatumName);
                    AssignedDatums = InsertInOrder(selectedDatumName, AssignedDatums);
                }
                // When the name just taken was the last free one, a new batch is generated from
                // it. Taking "Z" creates AA..AZ, and taking "AZ" creates BA..BZ.
                if (UnassignedDatums.Count() == 0)
                {
                    PopulateUnassignedDatumList(selectedDatumName);
                }

                // The new name is written through the tree view model, keyed by FeatureName. The
                // datumFeature object's DatumName is not set here; RemoveDatum instead uses the
                // internal name its caller passes.
                main_window_.TreeModel.TreeViewModel.UpdateDatumName(datumFeature.FeatureDetails.FeatureName, selectedDatumName);
                VisualizeUtilities.UpdateNewAnnotation(datumFeature);
                // Only the first linked nominal or measured feature has its annotation refreshed;
                // any further entries in CorrespondingNominalOrMeasuredFeatures are not touched
                // here.
                if (datumFeature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    VisualizeUtilities.UpdateNewAnnotation(datumFeature.CorrespondingNominalOrMeasuredFeatures.First().Value);
                }
                MakeDatumViewList();
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Returns the feature's datum name to its sorted place among the free names and blanks the
        /// tree label. A feature without a datum name skips the list changes but still has its
        /// annotations and the picker refreshed. Only the tree view is told to show an empty name;
        /// datumFeature.FeatureDetails.DatumName is left as it was.
        /// </summary>
        public void RemoveDatum(APIFeatureBase datumFeature, string internalName)
        {
            try
            {
                string datumName = datumFeature.FeatureDetails.DatumName;
                if (datumName.Length > 0)
                {
                    AssignedDatums.Remove(datumName);
                    UnassignedDatums = InsertInOrder(datumName, UnassignedDatums);
                    main_window_.TreeModel.TreeViewModel.UpdateDatumName(internalName, "");
                }
                VisualizeUtilities.UpdateNewAnnotation(datumFeature);
                if (datumFeature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    VisualizeUtilities.UpdateNewAnnotation(datumFeature.CorrespondingNominalOrMeasuredFeatures.First().Value);
                }
                MakeDatumViewList();
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }
        #endregion

        #region GD&T 
        public void SetDiameterTolerance(API.Globals.APIFeatureBase feature, double tolerance)
        {
            try
            {
                ((API.Globals.ICircularObject)feature).DiameterTolerance = Math.Abs(tolerance);
                // The tolerance is stored as an absolute value, so -0.05 and 0.05 both store 0.05.
                // The feature and every linked feature must implement ICircularObject; otherwise
                // the cast throws and the exception is logged, and any updates made before it stay
                // in place.
                if (feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    foreach (var f in feature.CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        // This feature's value is set before its links are visited. A link that
                        // points back here already holds the value and is skipped, so a pair of
                        // features linked to each other does not recurse forever. Each recursive
                        // call also recalculates and saves its own feature.
                        if (((API.Globals.ICircularObject)f).DiameterTolerance != Math.Abs(tolerance))
                        {
                            SetDiameterTolerance(f, tolerance);
                        }
                    }
                }
                // The Position result is recomputed with the new tolerance, both here and, through
                // the recursion, for each linked feature that was updated.
                main_window_.TreeModel.RecalculateGDT(feature, GDTType.Position);
                //GDT will be recalculated but not SAved. Hence the save
                main_window_.TreeModel.SaveFeaturesDetails(feature.FeatureDetails.FeatureName);
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }
        #endregion

        #region Other Feature Options

        public void FitEdges(EdgeFeature edgeFeature)
        {
            try
            {
                // The flat list holds three floats per point, so points.Count / 3 is the point
                // count handed to the fit: 12 floats are passed as 4 points. The point getter has
                // already cleared the selection.
                List<float> points = GetSelectedPointsForOldFitting();
                if (points == null || points.Count < 1)
                {
                    return;
                }

                if (FittingTool.FitEdgesOldFittingCode(points.ToArray(), points.Count / 3, edgeFeature))
                {
                    // The same coordinates are recorded as the points used for the fit. The
                    // feature is filed under DevicePositionNameOfPCBeingFit, which this path never
                    // updates, so it holds whatever the last GetSelectedPoints call or Reset left.
                    edgeFeature.UpdatePointsUsedForFitting(points.ToArray());
                    main_window_.TreeModel.InsertFeature(edgeFeature, edgeFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitEdges");
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Traces an edge between point1 and point2 through the selected coordinates and stores the
        /// result as the NURBS feature's EdgePoints before inserting it. It returns false for no
        /// points, an empty trace or any exception. An empty trace shows the extraction-failed
        /// message; a missing selection relies on the message from GetSelectedPointsForOldFitting.
        /// </summary>
        public bool FollowOuterEdge(NurbsFeature feature_details_out, APIFeatureBase point1, APIFeatureBase point2, FollowOuterEdgeParams param)
        {
            try
            {

                List<float> points = GetSelectedPointsForOldFitting();
                if (points == null || points.Count < 1)
                {
                    return false;
                }

                List<Point3D> edge_fit_points_out = FittingTool.MpFeatureFittingInterface_FollowOuterEdge(point1, point2, points.ToArray(), param);

                if (edge_fit_points_out == null || edge_fit_points_out.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FollowOuterEdge");
                    return false;
                }
                feature_details_out.EdgePoints = edge_fit_points_out.ToList();

                main_window_.TreeModel.InsertFeature(feature_details_out, feature_details_out.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit);

                return true;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return false;
            }

        }

        /// <summary>
        /// Same flow as FollowOuterEdge, with the inner-edge routine and parameters. Unlike
        /// FollowOuterEdge, an empty point list also shows its own alignment message here.
        /// </summary>
        public bool FollowInnerEdge(NurbsFeature feature_details_out, APIFeatureBase point1, APIFeatureBase point2, FollowInnerEdgeParams param)
        {
            try
            {
                List<float> points = GetSelectedPointsForOldFitting();
                if (points == null || points.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Could Not Find PointClouds to Extract A Feature. Please make sure CAD and Point Clouds are aligned", Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FollowInnerEdge");
                    return false;
                }
                List<Point3D> edge_fit_points_out = FittingTool.MpFeatureFittingInterface_FollowInnerEdge(point1, point2, points.ToArray(), param);

                if (edge_fit_points_out == null || edge_fit_points_out.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FollowInnerEdge");
                    return false;
                }
                feature_details_out.EdgePoints = edge_fit_points_out.ToList();
                main_window_.TreeModel.InsertFeature(feature_details_out, feature_details_out.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit);
                return true;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
                return false;
            }
        }

        #endregion

        #region Create Options
        /// <summary>
        /// Flips the radial offset direction of the feature named in the view model by passing the
        /// negation of its stored direction. The feature is then redrawn at its moved position and
        /// its annotation refreshed. It reads features_viewmodel_.FeatureName, so the view model
        /// must be set first.
        /// </summary>
        public void ReverseRadialOffset()
        {
            try
            {
                var feature_details = main_window_.TreeModel.GetFeature(features_viewmodel_.FeatureName);
                feature_details.ReverseRadialOffset(!feature_details.FeatureProperties.Offsets.RadialDirection);
                main_window_.TreeModel.MoveFeatureVisually(feature_details);
                UpdateNewAnnotation(feature_details);
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }
        /// <summary>
        /// Same steps as ReverseRadialOffset, applied to the planar offset direction and
        /// PlanarDirection.
        /// </summary>
        public void ReversePlanarOffset()
        {
            try
            {
                var feature_details = main_window_.TreeModel.GetFeature(features_viewmodel_.FeatureName);
                feature_details.ReversePlanarOffset(!feature_details.FeatureProperties.Offsets.PlanarDirection);
                main_window_.TreeModel.MoveFeatureVisually(feature_details);
                UpdateNewAnnotation(feature_details);
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        public void InvertNormal()
        {
            try
            {
                var feature_details = main_window_.TreeModel.GetFeature(features_viewmodel_.FeatureName);
                // The normal-vector graphic is updated before the normal is inverted, so anything
                // that call reads from the feature is the old normal. The annotation refresh comes
                // after the flip.
                VisualizeUtilities.UpdateNormalVectorViz(feature_details, 25);

                feature_details.InvertNormal();

                UpdateNewAnnotation(feature_details);

            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        public void ShowOrHideFeatureNormalsInViz(bool showOrHide)
        {
            try
            {
                var feature_details = main_window_.TreeModel.GetFeature(features_viewmodel_.FeatureName);
                // The flag is stored on the feature's properties as well as passed to the viewer,
                // so the choice is kept on the feature and not only in the display.
                feature_details.FeatureProperties.DisplayNormalVectorViz = showOrHide;
                VisualizeUtilities.ShowOrhideFeatureNormalVectorViz(feature_details, showOrHide);
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }


        /// <summary>
        /// Returns true when the normal points away from the origin of the converted coordinates;
        /// the fit methods then invert the normal. The centre, taken from a clone so the feature is
        /// not moved, is converted with the inverse of the feature's named alignment frame, or of
        /// the active frame in the active device position. Example: centre (0, 0, 100) and normal
        /// (0, 0, 1) give a vector to the origin of (0, 0, -100) and an angle of 180 degrees, so
        /// the result is true.
        /// </summary>
        public bool TestNormalDirection(APIFeatureBase feature, Plane3d plane = null)
        {
            bool planeTestPass = false;
            try
            {
                Point3D toDevicePoint = DeepCopyAClass.DeepClone<Point3D>(feature.GetCenter());
                API.Globals.AlignmentFrame alignFrame = main_window_.TreeModel.GetActiveFrameInActiveDevicePosition();
                if (feature.AlignmentFrameName != string.Empty)
                {
                    alignFrame = main_window_.TreeModel.GetDevicePositionAlignmentFrame(feature.AlignmentFrameName);
                }
                toDevicePoint.ConvertToFrameInverse(alignFrame);
                // The normal is taken from the first source available: the supporting plane when
                // one is given; else the feature's own normal, if its first filtered cloud entry
                // holds indices; else the stored normal of the first point in that cloud's data.
                // With no filtered entries at all, First() throws and the method returns false, so
                // no inversion happens.
                if (plane != null)
                {
                    SpatialVector3d normal = DeepCopyAClass.DeepClone<SpatialVector3d>(plane.GetNormal());
                    normal.RotateToThisFrame(alignFrame);
                    planeTestPass = normal.AngleToDeg(new SpatialVector3d(-toDevicePoint.X, -toDevicePoint.Y, -toDevicePoint.Z)) > 90;
                }
                else if (feature.PointsUsedForFittingFiltered[feature.PointsUsedForFittingFiltered.First().Key].Count > 0)
                {
                    SpatialVector3d normal = DeepCopyAClass.DeepClone<SpatialVector3d>(feature.GetNormal());
                    normal.RotateToThisFrame(alignFrame);
                    planeTestPass = normal.AngleToDeg(new SpatialVector3d(-toDevicePoint.X, -toDevicePoint.Y, -toDevicePoint.Z)) > 90;
                }
                else
                {
                    Vector3D normal = DeepCopyAClass.DeepClone<Vector3D>(main_window_.TreeModel.GetPointCloud(feature.PointsUsedForFittingFiltered.First().Key).GetAllData()[0].NormalVector);
                    normal.RotateToThisFrame(alignFrame);
                    planeTestPass = normal.ToSpatialVector.AngleToDeg(new SpatialVector3d(-toDevicePoint.X, -toDevicePoint.Y, -toDevicePoint.Z)) > 90;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return planeTestPass;
        }

        #endregion

        #region Extract Features
        public MPError.ErrorCode FitSphere(API.Globals.Sphere sphereFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                // GetSelectedPoints has already shown a message for an empty or short selection,
                // so only a warning is logged. This return is inside the try block, so the Reset
                // at the end is skipped and ChangeInput, GroupName and the offset state stay as
                // they were. The same holds for every Fit method below.
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitSphereFeatureFunc(finalPoints, sphereFeature);

                // On success, a non-zero radial offset is applied after the fit, so the inserted
                // sphere is the shifted one. The feature is inserted with its nominal type.
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (sphereFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        sphereFeature.ApplyRadialOffset(sphereFeature.FeatureProperties.Offsets.RadialOffset, sphereFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(sphereFeature, sphereFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, sphereFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // MP_EXTRACT_FEATURES_DLL_NOT_FOUND is kept and shown as its enum text. Every
                    // other failure code is replaced by MP_EXTRACT_FEATURE_WRAPPER_FAILED and the
                    // generic could-not-extract message. An exception returns the starting
                    // MP_TASK_FAILED.
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSphere");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSphere");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            // Reset runs after success, failure and caught exceptions alike, so the per-fit state
            // from this call does not reach the next fit.
            Reset();
            return errorCode;
        }
        public MPError.ErrorCode FitCircle(API.Globals.Circle3d circleFeature, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                bool isNormal = false;
                // isNormal tells the wrapper whether the source cloud has computed normals. Only
                // the cloud named by the first point is checked, and if GetPointCloud returns null
                // for that name, as it can for manually picked points, isNormal stays false.
                if (main_window_.TreeModel.GetPointCloud(finalPoints[0].Name) != null)
                {
                    isNormal = main_window_.TreeModel.GetPointCloud(finalPoints[0].Name).IsNormalCalculated;
                }
                errorCode = FeatureFitting.FitCircleFeatureFunc(finalPoints, circleFeature, planeFeature, isNormal);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // The normal is oriented against planeFeature's normal before any offset, so
                    // the offsets are applied to the final orientation. The planar offset is
                    // applied before the radial one.
                    if (TestNormalDirection(circleFeature, planeFeature))
                    {
                        circleFeature.InvertNormal();
                    }
                    if (circleFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        circleFeature.ApplyPlanarOffset(circleFeature.FeatureProperties.Offsets.PlanarOffset, circleFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    if (circleFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        circleFeature.ApplyRadialOffset(circleFeature.FeatureProperties.Offsets.RadialOffset, circleFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(circleFeature, circleFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, circleFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (errorCode != MPError.ErrorCode.MP_TASK_FAILED)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCircle");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    LogError.logger.Warn(errorCode);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCircle");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }

        /// <summary>
        /// With insertPlane false, the plane is still fitted, oriented, given its hull and offset,
        /// but it is not added to the tree; the caller decides what to do with it.
        /// </summary>
        public MPError.ErrorCode FitPlane(API.Globals.Plane3d planeFeature, bool insertPlane = true)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                errorCode = FeatureFitting.FitPlaneFeatureFunc(finalPoints, planeFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // No supporting plane is passed, so TestNormalDirection takes the plane's own
                    // normal when its filtered fit indices are present, or else a stored normal
                    // from its source cloud.
                    if (TestNormalDirection(planeFeature))
                    {
                        planeFeature.InvertNormal();
                    }
                    // The hull is built after orientation and before the planar offset. It reads
                    // the plane's PointsUsedForFittingFiltered, or calls GetSelectedPoints again
                    // when that is empty. The selection is cleared and Reset runs only after this
                    // step, because both would change what that second read returns.
                    FitConvexHull(planeFeature);
                    if (planeFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        planeFeature.ApplyPlanarOffset(planeFeature.FeatureProperties.Offsets.PlanarOffset, planeFeature.FeatureProperties.Offsets.PlanarDirection, true);

                    VisualizeSelection.CleanSelection();
                    if (insertPlane)
                    {
                        main_window_.TreeModel.InsertFeature(planeFeature, planeFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, planeFeature.FeatureDetails.FeatureNominalType);
                    }
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitPlane");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitPlane");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Same flow and error handling as FitSphere, with the cylinder fit: only a radial offset
        /// is applied, then the feature is inserted.
        /// </summary>
        public MPError.ErrorCode FitCylinder(API.Globals.CylinderFeature cylinderFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                errorCode = FeatureFitting.FitCylinderFeatureFunc(finalPoints, cylinderFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (cylinderFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        cylinderFeature.ApplyRadialOffset(cylinderFeature.FeatureProperties.Offsets.RadialOffset, cylinderFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(cylinderFeature, cylinderFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, cylinderFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCylinder");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCylinder");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Same flow as FitCircle, with a slot fit inside planeFeature. Only
        /// MP_INPUTS_INVALID_NORMALS is shown as its enum text and returned unchanged; every other
        /// failure code becomes MP_EXTRACT_FEATURE_WRAPPER_FAILED with the generic message.
        /// </summary>
        public MPError.ErrorCode FitSlot(API.Globals.SlotFeature slotFeature, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                bool isNormal = false;
                if (main_window_.TreeModel.GetPointCloud(finalPoints[0].Name) != null)
                {
                    isNormal = main_window_.TreeModel.GetPointCloud(finalPoints[0].Name).IsNormalCalculated;
                }
                errorCode = FeatureFitting.FitSlotFeatureFunc(finalPoints, slotFeature, planeFeature, isNormal);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (TestNormalDirection(slotFeature, planeFeature))
                    {
                        slotFeature.InvertNormal();
                    }
                    if (slotFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        slotFeature.ApplyPlanarOffset(slotFeature.FeatureProperties.Offsets.PlanarOffset, slotFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    if (slotFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        slotFeature.ApplyRadialOffset(slotFeature.FeatureProperties.Offsets.RadialOffset, slotFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(slotFeature, slotFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, slotFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (errorCode == MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSlot");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    LogError.logger.Warn(errorCode);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSlot");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }

        public MPError.ErrorCode FitLine(API.Globals.Segment3d lineFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitLineFeatureFunc(finalPoints, lineFeature);

                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Line offsets follow the dialogue, not the feature's stored offsets. Only
                    // when TrackerOffsetChecked is set is the radial direction taken from the view
                    // model's PlanarReverse, inverted, before ApplyOffsetLine is called.
                    if (features_viewmodel_.TrackerOffsetChecked)
                    {
                        lineFeature.FeatureProperties.UpdateRadialOffsetDirection(!features_viewmodel_.PlanarReverse);
                        ApplyOffsetLine(lineFeature);
                    }
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(lineFeature, lineFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, lineFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitLine");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitLine");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Fits planeFeature under a constraint taken from feature and leaves the result only in
        /// planeFeature. There is no normal test, offset, insertion, selection clearing or Reset,
        /// so ChangeInput, GroupName and the selection stay for the caller. Failures other than the
        /// missing-library code are logged without a message box.
        /// </summary>
        public MPError.ErrorCode FitConstrainedPlane(Plane3d planeFeature, APIFeatureBase feature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                errorCode = FeatureFitting.FitConstrainedPlaneFeature(finalPoints, planeFeature, feature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitConstrainedPlane");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return errorCode;
        }

        private void ApplyOffsetLine(API.Globals.Segment3d lineFeature)
        {
        }
        /// <summary>
        /// Same flow and error handling as FitCylinder, with the cone fit: only a radial offset is
        /// applied, then the feature is inserted.
        /// </summary>
        public MPError.ErrorCode FitCone(API.Globals.ConeFeature coneFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitConeFeatureFunc(finalPoints, coneFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (coneFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        coneFeature.ApplyRadialOffset(coneFeature.FeatureProperties.Offsets.RadialOffset, coneFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(coneFeature, coneFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, coneFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCone");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCone");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        public MPError.ErrorCode FitPoint(API.Globals.FeatureDetails featureDetails)
        {
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                // The accumulator is a Point3 with id 0 and an empty name; only its coordinate and
                // normal fields are used, as running sums.
                Point3 avgPoint = new(0, "", 0, 0, 0);
                foreach (Point3 p in finalPoints)
                {
                    avgPoint.x += p.x;
                    avgPoint.y += p.y;
                    avgPoint.z += p.z;
                    avgPoint.normal.x += p.normal.x;
                    avgPoint.normal.y += p.normal.y;
                    avgPoint.normal.z += p.normal.z;
                }
                // Dividing the sums by the point count gives the mean position: (0, 0, 0) and (2,
                // 4, 6) give (1, 2, 3). The count is at least 1 here, because an empty list
                // returned above.
                Point3D avg = new(avgPoint.x / finalPoints.Length, avgPoint.y / finalPoints.Length,
                    avgPoint.z / finalPoints.Length);

                PointFeature point_to_add = new PointFeature(featureDetails, avg)
                {
                    DeviceUsed = InstrumentType.None
                };
                // The normal is the sum of the point normals, not their mean. It points the same
                // way as the mean: two normals of (0, 0, 1) give (0, 0, 2). This method returns
                // MP_TASK_SUCCESS even after a caught exception.
                point_to_add.SetNormal(new SpatialVector3d(avgPoint.normal.x, avgPoint.normal.y, avgPoint.normal.z));
                main_window_.TreeModel.InsertPoint(point_to_add, DevicePositionNameOfPCBeingFit, "");
                VisualizeSelection.CleanSelection();
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Projects pt onto a plane fitted through the selected points that face the same way as
        /// pt. A point is kept when the angle between its normal and pt.Normal, in degrees, is
        /// below pt.FeatureProperties.EdgeSearchDistance. Points whose normal is zero are left out.
        /// </summary>
        public MPError.ErrorCode FitPoint(PointFeature pt)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }

                List<Point3> facingPoints = new();

                // A null or zero pt.Normal skips the filter entirely, so the fallback below then
                // uses every selected point.
                if (pt.Normal != null)
                {
                    if (pt.Normal.X != 0 || pt.Normal.Y != 0 || pt.Normal.Z != 0)
                    {
                        foreach (var p in points)
                        {
                            if (p.normal.x != 0 || p.normal.y != 0 || p.normal.z != 0)
                            {
                                SpatialVector3d point_normal = new SpatialVector3d(p.normal.x, p.normal.y, p.normal.z);
                                if (pt.Normal.AngleToDeg(point_normal) < pt.FeatureProperties.EdgeSearchDistance)
                                {
                                    facingPoints.Add(p);
                                }
                            }
                        }
                    }
                }
                // When no point passes the angle test, or the normals are missing, every selected
                // point is used so the plane fit can still run.
                if (facingPoints.Count == 0)
                {
                    facingPoints = points;
                }
                Point3[] finalPoints = facingPoints.ToArray();


                Plane3d planeFeature2 = new Plane3d();
                // The plane is a local helper: it is fitted only to project pt and is never
                // inserted.
                errorCode = FeatureFitting.FitPlaneFeatureFunc(finalPoints, planeFeature2);

                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // dist is |(pt - centre) · normal|, and the point moves back along the normal
                    // by that amount. With the centre at the origin, normal (0, 0, 1) and pt (3,
                    // 4, 5), dist is 5 and the projected point is (3, 4, 0). The new point takes
                    // the plane's normal.
                    Vector3D originPointPT = new Vector3D(pt.X - planeFeature2.Center.X, pt.Y - planeFeature2.Center.Y, pt.Z - planeFeature2.Center.Z);
                    double dist = Math.Abs(originPointPT.Dot(planeFeature2.Normal.ToMathVector()));
                    Point3D projectedPoint = new Point3D(pt.ToMathVector - (planeFeature2.Normal.ToMathVector() * dist));
                    PointFeature pointFeatureToAdd = new(new FeatureDetails("Point", FeatureType.Point, FeatureNominalType.Measured), projectedPoint)
                    {
                        DeviceUsed = InstrumentType.None
                    };
                    pointFeatureToAdd.SetNormal(new SpatialVector3d(planeFeature2.Normal.X, planeFeature2.Normal.Y, planeFeature2.Normal.Z));
                    string pointName = main_window_.TreeModel.InsertPoint(pointFeatureToAdd,
                        DevicePositionNameOfPCBeingFit, "");
                    VisualizeSelection.CleanSelection();
                    // Success requires InsertPoint to return a non-empty name; an empty name is
                    // reported as MP_THREW_EXCEPTION. A failed plane fit returns its own code
                    // without a message box.
                    if (pointName != string.Empty)
                    {
                        errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else
                    {
                        errorCode = MPError.ErrorCode.MP_THREW_EXCEPTION;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Same flow and error handling as FitSlot, fitting a rectangle polygon inside
        /// planeFeature. The normal is oriented first, then the planar offset and the radial offset
        /// are applied.
        /// </summary>
        public MPError.ErrorCode FitRectangle(API.Globals.PolygonFeature polygonFeature, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                bool isNormal = false;
                if (main_window_.TreeModel.GetPointCloud(finalPoints[0].Name) != null)
                {
                    isNormal = main_window_.TreeModel.GetPointCloud(finalPoints[0].Name).IsNormalCalculated;
                }
                errorCode = FeatureFitting.FitRectanglFeatureFunc(finalPoints, polygonFeature, planeFeature, isNormal);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (TestNormalDirection(polygonFeature, planeFeature))
                    {

                        polygonFeature.InvertNormal();
                    }
                    if (polygonFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        polygonFeature.ApplyPlanarOffset(polygonFeature.FeatureProperties.Offsets.PlanarOffset, polygonFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    if (polygonFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        polygonFeature.ApplyRadialOffset(polygonFeature.FeatureProperties.Offsets.RadialOffset, polygonFeature.FeatureProperties.Offsets.RadialDirection, true);
                    VisualizeSelection.CleanSelection();
                    main_window_.TreeModel.InsertFeature(polygonFeature, polygonFeature.FeatureDetails.FeatureName, DevicePositionNameOfPCBeingFit, polygonFeature.FeatureDetails.FeatureNominalType);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (errorCode == MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitRectangle");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    LogError.logger.Warn(errorCode);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitRectangle");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        #endregion

        #region Extract GDTs
        /// <summary>
        /// GD&amp;T variant of FitSphere. After a successful fit, Circularity is computed and added
        /// using the feature's GDTToleranceLength. The radial offset is applied only after that, so
        /// the GD&amp;T result comes from the fit before shifting. The feature is neither inserted
        /// nor is the selection cleared here.
        /// </summary>
        public MPError.ErrorCode FitSphereGDT(API.Globals.Sphere sphereFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitSphereFeatureFunc(finalPoints, sphereFeature);

                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(sphereFeature, GDTType.Circularity, sphereFeature.FeatureProperties.GDTToleranceLength);
                    if (sphereFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        sphereFeature.ApplyRadialOffset(sphereFeature.FeatureProperties.Offsets.RadialOffset, sphereFeature.FeatureProperties.Offsets.RadialDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSphereGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSphereGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Unlike FitCircle, this always passes false as the normals flag, whatever the source
        /// cloud holds. Circularity is computed before the normal is oriented and before any
        /// offset.
        /// </summary>
        public MPError.ErrorCode FitCircleGDT(API.Globals.Circle3d circleFeature, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitCircleFeatureFunc(finalPoints, circleFeature, planeFeature, false);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(circleFeature, GDTType.Circularity, circleFeature.FeatureProperties.GDTToleranceLength);
                    if (TestNormalDirection(circleFeature, planeFeature))
                    {
                        circleFeature.InvertNormal();
                    }
                    if (circleFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        circleFeature.ApplyPlanarOffset(circleFeature.FeatureProperties.Offsets.PlanarOffset, circleFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    if (circleFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        circleFeature.ApplyRadialOffset(circleFeature.FeatureProperties.Offsets.RadialOffset, circleFeature.FeatureProperties.Offsets.RadialDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (errorCode != MPError.ErrorCode.MP_TASK_FAILED)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCircleGDT");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    LogError.logger.Warn(errorCode);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCircleGDT");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        public MPError.ErrorCode FitPlaneGDT(API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The points are read while TreeModel.append_pointcloud_lock_ is held, so the read
                // does not interleave with other code that takes the same mutex. WaitOne(1000)
                // waits at most one second.
                main_window_.TreeModel.append_pointcloud_lock_.WaitOne(1000);
                List<Point3> points = GetSelectedPoints();
                main_window_.TreeModel.append_pointcloud_lock_.ReleaseMutex();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                errorCode = FeatureFitting.FitPlaneFeatureFunc(finalPoints, planeFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {

                    // Flatness is computed on the fitted plane before orientation, hull and planar
                    // offset.
                    main_window_.TreeModel.CalculateGDTAndAdd(planeFeature, GDTType.Flatness, planeFeature.FeatureProperties.GDTToleranceLength);
                    if (TestNormalDirection(planeFeature))
                    {
                        planeFeature.InvertNormal();
                    }
                    FitConvexHull(planeFeature);
                    if (planeFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        planeFeature.ApplyPlanarOffset(planeFeature.FeatureProperties.Offsets.PlanarOffset, planeFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitPlaneGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitPlaneGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// GD&amp;T variant of FitCylinder: Cylindricity is computed and added first, then any
        /// radial offset is applied, and there is no insertion.
        /// </summary>
        public MPError.ErrorCode FitCylinderGDT(API.Globals.CylinderFeature cylinderFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                errorCode = FeatureFitting.FitCylinderFeatureFunc(finalPoints, cylinderFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(cylinderFeature, GDTType.Cylindricity, cylinderFeature.FeatureProperties.GDTToleranceLength);
                    if (cylinderFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        cylinderFeature.ApplyRadialOffset(cylinderFeature.FeatureProperties.Offsets.RadialOffset, cylinderFeature.FeatureProperties.Offsets.RadialDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCylinderGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitCylinderGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Uses Flatness as the GD&amp;T type. It keeps FitSlot's normals check, orientation,
        /// offset order and error handling, but does not insert the feature.
        /// </summary>
        public MPError.ErrorCode FitSlotGDT(API.Globals.SlotFeature slotFeature, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                bool isNormal = false;
                if (main_window_.TreeModel.GetPointCloud(finalPoints[0].Name) != null)
                {
                    isNormal = main_window_.TreeModel.GetPointCloud(finalPoints[0].Name).IsNormalCalculated;
                }
                errorCode = FeatureFitting.FitSlotFeatureFunc(finalPoints, slotFeature, planeFeature, isNormal);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(slotFeature, GDTType.Flatness, slotFeature.FeatureProperties.GDTToleranceLength);
                    if (TestNormalDirection(slotFeature, planeFeature))
                    {

                        slotFeature.InvertNormal();
                    }
                    if (slotFeature.FeatureProperties.Offsets.PlanarOffset != 0)
                        slotFeature.ApplyPlanarOffset(slotFeature.FeatureProperties.Offsets.PlanarOffset, slotFeature.FeatureProperties.Offsets.PlanarDirection, true);
                    if (slotFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        slotFeature.ApplyRadialOffset(slotFeature.FeatureProperties.Offsets.RadialOffset, slotFeature.FeatureProperties.Offsets.RadialDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (errorCode == MPError.ErrorCode.MP_INPUTS_INVALID_NORMALS)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSlotGDT");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    LogError.logger.Warn(errorCode);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitSlotGDT");
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Computes Straightness only. No orientation test, offset or insertion happens on this
        /// path.
        /// </summary>
        public MPError.ErrorCode FitLineGDT(API.Globals.Segment3d lineFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitLineFeatureFunc(finalPoints, lineFeature);

                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(lineFeature, GDTType.Straightness, lineFeature.FeatureProperties.GDTToleranceLength);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitLineGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitLineGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        /// <summary>
        /// Computes and adds the result with GDTType.Cylindricity, then applies any radial offset.
        /// The missing-library handling is the same as in FitCone.
        /// </summary>
        public MPError.ErrorCode FitConeGDT(API.Globals.ConeFeature coneFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                errorCode = FeatureFitting.FitConeFeatureFunc(finalPoints, coneFeature);
                if (errorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    main_window_.TreeModel.CalculateGDTAndAdd(coneFeature, GDTType.Cylindricity, coneFeature.FeatureProperties.GDTToleranceLength);
                    if (coneFeature.FeatureProperties.Offsets.RadialOffset != 0)
                        coneFeature.ApplyRadialOffset(coneFeature.FeatureProperties.Offsets.RadialOffset, coneFeature.FeatureProperties.Offsets.RadialDirection, true);
                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    if (errorCode == MPError.ErrorCode.MP_EXTRACT_FEATURES_DLL_NOT_FOUND)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString<MPError.ErrorCode>(errorCode), Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitConeGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FitConeGDT");
                        LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED);
                        errorCode = MPError.ErrorCode.MP_EXTRACT_FEATURE_WRAPPER_FAILED;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return errorCode;
        }
        public MPError.ErrorCode FitPointGDT()
        {
            try
            {
                List<Point3> points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();
                // Sums only the coordinates, as FitPoint does but without normals. The method
                // reports MP_TASK_SUCCESS unless no points were found.
                Point3 avgPoint = new(0, "", 0, 0, 0);
                foreach (Point3 p in finalPoints)
                {
                    avgPoint.x += p.x;
                    avgPoint.y += p.y;
                    avgPoint.z += p.z;
                }
                Point3D avg = new(avgPoint.x / finalPoints.Length, avgPoint.y / finalPoints.Length,
                    avgPoint.z / finalPoints.Length);
                _ = new PointFeature(new FeatureDetails("Point", FeatureType.Point, FeatureNominalType.Measured), avg)
                {
                    DeviceUsed = InstrumentType.None
                };
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            Reset();
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        public MPError.ErrorCode FitConvexHull(API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode finalError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Point3> points = new();
                // Prefers the plane's own filtered fit points, looked up by source name and index.
                // An empty map falls back to the live selection, which also depends on
                // ChangeInput. A null selection makes points.Count throw, which is logged, and
                // MP_TASK_FAILED is returned.
                if (planeFeature.PointsUsedForFittingFiltered.Count == 0)
                {
                    points = GetSelectedPoints();
                }
                else
                {
                    points = GetPointcloudDataFromIndex(planeFeature.PointsUsedForFittingFiltered);
                }
                if (points.Count == 0)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                Point3[] finalPoints = points.ToArray();

                finalError = FeatureFitting.CalculateConvexHull(finalPoints, planeFeature);
                finalError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return finalError;
        }

        public MPError.ErrorCode SubSamplePlane(API.Globals.Plane3d planeFeature, double spacing, List<API.Globals.Point3D> outPoints)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Forwards to the wrapper, which adds its sample points to outPoints. Any
                // exception is logged and returns MP_TASK_FAILED.
                errorCode = FeatureFitting.SubSamplePlaneFunc(planeFeature, spacing, outPoints);
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return errorCode;
        }

        public MPError.ErrorCode ShiftPointsOnPlane(List<API.Globals.Point3D> points, double move, API.Globals.Plane3d planeFeature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The points are converted to Point3 for the wrapper, which changes them using
                // move and planeFeature. The contents of the caller's list are then replaced, so
                // the same list object carries the result. Empty input returns
                // MP_EXTRACT_FEATURE_NO_POINTS and leaves the list untouched.
                List<Point3> tempPointList = new();
                foreach (Point3D p in points)
                {
                    tempPointList.Add(new Point3(p.X, p.Y, p.Z));
                }
                if (tempPointList == null || tempPointList.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }

                errorCode = FeatureFitting.ShiftPointsOnPlane(tempPointList, move, planeFeature);
                points.Clear();
                foreach (Point3 p in tempPointList)
                {
                    points.Add(new API.Globals.Point3D(p.x, p.y, p.z));
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return errorCode;
        }

        public MPError.ErrorCode CreateMeshFromSubSampledPlane(List<API.Globals.Point3D> points, API.Globals.Plane3d plane, double radius, double distance, ref List<API.Globals.Point3D> v, ref List<int> triangles)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                List<Point3> tempPointList = new();
                List<Point3> tempVList = new();
                foreach (Point3D p in points)
                {
                    // Every point is tagged with the plane's normal before meshing. The wrapper
                    // returns the triangle indices through the triangles reference.
                    tempPointList.Add(new Point3(p.X, p.Y, p.Z, plane.Normal.X, plane.Normal.Y, plane.Normal.Z));
                }
                if (tempPointList == null || tempPointList.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }

                errorCode = FeatureFitting.CreateMeshFromSubSampledPlane(tempPointList, plane, ref triangles);
                foreach (Point3 p in tempVList)
                {
                    v.Add(new API.Globals.Point3D(p.x, p.y, p.z));
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return errorCode;
        }

        /// <summary>
        /// Builds the Point3 list the fits use, from the source chosen by ChangeInput. It returns
        /// null, after a message box, when there is nothing to use. Along the way it sets
        /// OffsetValue and Direction, and in cloud mode also DevicePositionNameOfPCBeingFit. It
        /// never clears the selection; the callers do that.
        /// </summary>
        public List<Point3> GetSelectedPoints()
        {
            List<Point3> finalPoints = null;
            try
            {
                if (!ChangeInput)
                {
                    // Cloud mode: the selected indices across all clouds are summed, both to size
                    // the list once and to reject an empty selection.
                    long totalPoints = 0;
                    foreach (KeyValuePair<string, SelectedPointCloudDetails> p in VisualizeSelection.selectedPC)
                    {
                        totalPoints += p.Value.PointsIndices.Count;
                    }
                    if (totalPoints < 1)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectPointsFromPointCloudsToExtractFeatures, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetSelectedPoints");
                        return finalPoints;
                    }
                    // The long total is cast to int for the capacity. A total above int.MaxValue
                    // can wrap to a negative value, in which case the List constructor throws;
                    // that is logged and null is returned.
                    finalPoints = new List<Point3>((int)totalPoints);
                    foreach (KeyValuePair<string, SelectedPointCloudDetails> p in VisualizeSelection.selectedPC)
                    {
                        // Points are fetched for the requested indices. The i-th returned point is
                        // labelled with the i-th smallest index, because sortedIndices is a sorted
                        // copy made by ToList and PointsIndices itself stays unsorted.
                        List<PointInPointCloud> data = main_window_.TreeModel.GetPointCloud(p.Key).GetAllPointDetailsByIndex(p.Value.PointsIndices.ToArray());
                        List<ulong> sortedIndices = p.Value.PointsIndices.ToList();
                        sortedIndices.Sort();
                        int i = 0;
                        // Offset and direction are read from the cloud's details only when one
                        // cloud is selected. With several clouds they keep whatever an earlier
                        // call or Reset left.
                        if (VisualizeSelection.selectedPC.Count == 1)
                        {
                            OffsetValue = main_window_.TreeModel.GetPointCloud(p.Key).PointCloudDetails.Offset;
                            if (OffsetValue != 0)
                            {
                                API.Globals.Vector3D temp = main_window_.TreeModel.GetPointCloud(p.Key).PointCloudDetails.DirectionVector.Copy();
                                Direction = new API.Globals.Vector3f((float)temp.x, (float)temp.y, (float)temp.z);
                            }
                            else
                                Direction = new API.Globals.Vector3f(0, 0, 0);
                        }
                        foreach (PointInPointCloud d in data)
                        {
                            // Normals are copied only when the cloud provides them; otherwise the
                            // constructor without a normal is used.
                            if (d.NormalVector != null)
                            {
                                finalPoints.Add(new Point3(sortedIndices[i], p.Key, d.CoordinatePoint.X, d.CoordinatePoint.Y,
                                    d.CoordinatePoint.Z, d.NormalVector.x, d.NormalVector.y, d.NormalVector.z));
                            }
                            else
                            {
                                finalPoints.Add(new Point3(sortedIndices[i], p.Key, d.CoordinatePoint.X, d.CoordinatePoint.Y,
                                    d.CoordinatePoint.Z));
                            }
                            i++;
                        }
                        // Overwritten for each cloud, so after the loop it holds the last cloud's
                        // device position. The check below blanks it when the clouds disagree.
                        DevicePositionNameOfPCBeingFit = main_window_.TreeModel.GetPointCloud(p.Key).DevicePositionName;
                    }
                    if (VisualizeSelection.selectedPC.Count > 1)//check if device position name is the same for all points used for fitting
                    {
                        bool devPosNameMatchcheck = true;
                        string chkPreviousDvcPosName = string.Empty;

                        foreach (var p in VisualizeSelection.selectedPC)
                        {
                            string currentDevPosName = main_window_.TreeModel.GetPointCloud(p.Key).DevicePositionName;
                            // The first non-empty name becomes the reference, and clouds with an
                            // empty name before it are skipped. Positions P1, P1, P2 stop at the
                            // third cloud and blank the name; P1, P1 keep P1.
                            if (string.IsNullOrEmpty(chkPreviousDvcPosName))
                                chkPreviousDvcPosName = currentDevPosName;
                            else if (chkPreviousDvcPosName != currentDevPosName)
                            {
                                devPosNameMatchcheck = false; break;
                            }
                        }
                        if (!devPosNameMatchcheck)
                            DevicePositionNameOfPCBeingFit = "";

                    }
                }
                else
                {

                    // Manual mode needs at least two points. Each point gets its loop index as id,
                    // and its own name when pointNames has one name per point, otherwise
                    // GroupName.
                    if (SelectedPointsDetails.selectedPoints.Count < 2)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectMoreThanOnePointToExtractFeatures, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetSelectedPoints");
                        return finalPoints;
                    }
                    int i = 0;
                    finalPoints = new List<Point3>();
                    foreach (API.Globals.Vector3D d in SelectedPointsDetails.selectedPoints)
                    {
                        if (SelectedPointsDetails.selectedPoints.Count == SelectedPointsDetails.pointNames.Count)
                        {

                            finalPoints.Add(new Point3(Convert.ToUInt32(i), SelectedPointsDetails.pointNames[i],
                                      d.x, d.y, d.z));
                        }
                        else
                        {
                            finalPoints.Add(new Point3(Convert.ToUInt32(i), GroupName,
                                      d.x, d.y, d.z));
                        }
                        // OffsetValue starts as the first point's offset and becomes 0 at the
                        // first mismatch. It then stays 0, because any later offset either is 0 or
                        // differs from 0. Offsets 1, 1, 1 give 1, and 1, 2, 1 give 0. Direction
                        // comes from the first point only.
                        if (i > 0)
                        {
                            if (OffsetValue != SelectedPointsDetails.offsetValue[i])
                            {
                                OffsetValue = 0;
                            }
                        }
                        else
                        {
                            OffsetValue = SelectedPointsDetails.offsetValue[i];
                            API.Globals.Vector3D temp = SelectedPointsDetails.directionVector[i];
                            Direction = new API.Globals.Vector3f((float)temp.x, (float)temp.y, (float)temp.z);
                        }
                        i++;
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            if (finalPoints != null)
                LogError.logger.Info("Number Of Points used For Fitting: " + finalPoints.Count.ToString());

            return finalPoints;
        }

        /// <summary>
        /// Flattens the selected cloud points into x, y, z floats for the flat-array fitting
        /// interface. Indices, names and normals are dropped, and the doubles are narrowed to
        /// float. Unlike GetSelectedPoints, it ignores ChangeInput, leaves the device position
        /// alone and clears the selection itself after building the list.
        /// </summary>
        private List<float> GetSelectedPointsForOldFitting()
        {
            List<float> finalPoints = null;
            try
            {
                long totalPoints = 0;
                foreach (KeyValuePair<string, SelectedPointCloudDetails> p in VisualizeSelection.selectedPC)
                {
                    totalPoints += p.Value.PointsIndices.Count;
                }
                if (totalPoints < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectPointsFromPointCloudsToExtractFeatures, Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetSelectedPointsForOldFitting");
                    return finalPoints;
                }
                // The capacity is three floats per point, so 1000 selected points reserve 3000
                // entries.
                finalPoints = new List<float>((int)totalPoints * 3);
                foreach (KeyValuePair<string, SelectedPointCloudDetails> p in VisualizeSelection.selectedPC)
                {
                    List<PointInPointCloud> data = main_window_.TreeModel.GetPointCloud(p.Key).GetAllPointDetailsByIndex(p.Value.PointsIndices.ToArray());
                    foreach (PointInPointCloud d in data)
                    {
                        finalPoints.Add((float)d.CoordinatePoint.X);
                        finalPoints.Add((float)d.CoordinatePoint.Y);
                        finalPoints.Add((float)d.CoordinatePoint.Z);
                    }
                }
                VisualizeSelection.CleanSelection();
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return finalPoints;
        }

        /// <summary>
        /// Clears only the selection and the device position. GroupName, ChangeInput and the offset
        /// state are left for Reset.
        /// </summary>
        public void CleanUpAfterFit()
        {
            try
            {
                VisualizeSelection.CleanSelection();
                DevicePositionNameOfPCBeingFit = "";
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
        }

        /// <summary>
        /// Turns a map from source name to indices back into Point3 values. A name found as a point
        /// cloud yields one Point3 per returned point, labelled with the sorted indices. Any other
        /// name is read as a single point through GetPoint and uses only its first index.
        /// </summary>
        public List<Point3> GetPointcloudDataFromIndex(Dictionary<string, List<ulong>> indices)
        {
            List<Point3> points = new List<Point3>();
            try
            {
                foreach (var p in indices)
                {
                    API.Globals.APIPointClouds pointCloud = main_window_.TreeModel.GetPointCloud(p.Key);
                    if (pointCloud != null)
                    {
                        List<PointInPointCloud> data = pointCloud.GetAllPointDetailsByIndex(p.Value.ToArray());
                        // sortedIndices refers to the dictionary's own list, so the Sort below
                        // also reorders the caller's indices in place.
                        List<ulong> sortedIndices = p.Value;
                        sortedIndices.Sort();
                        int i = 0;
                        foreach (PointInPointCloud d in data)
                        {
                            if (d.NormalVector != null)
                            {
                                points.Add(new Point3(sortedIndices[i], p.Key, d.CoordinatePoint.X, d.CoordinatePoint.Y,
                                    d.CoordinatePoint.Z, d.NormalVector.x, d.NormalVector.y, d.NormalVector.z));
                            }
                            else
                            {
                                points.Add(new Point3(sortedIndices[i], p.Key, d.CoordinatePoint.X, d.CoordinatePoint.Y,
                                   d.CoordinatePoint.Z));
                            }
                            i++;
                        }
                    }
                    else
                    {
                        Point3D p3 = main_window_.TreeModel.GetPoint(p.Key);
                        // Only p.Value[0] is used as the id. An empty index list throws here; that
                        // ends the whole read, logged, and returns the points gathered so far.
                        points.Add(new Point3(p.Value[0], p.Key, p3.X, p3.Y, p3.Z));
                    }
                }
            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            if (points != null)
                LogError.logger.Info("Number Of Points used For Fitting: " + points.Count.ToString());
            return points;
        }

        /// <summary>
        /// Lets cylinders, cones and spheres filter the current points with their own
        /// PointcloudFilter. Any other type returns MP_TASK_FAILED without filtering. Reset is not
        /// called and the selection is not cleared.
        /// </summary>
        public MPError.ErrorCode GetValidPointsForFeature(API.Globals.APIFeatureBase feature)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var points = GetSelectedPoints();
                if (points == null || points.Count < 1)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS);
                    return MPError.ErrorCode.MP_EXTRACT_FEATURE_NO_POINTS;
                }
                // The filter receives the same list that GetSelectedPoints built; whether that
                // list is changed is up to each feature's PointcloudFilter.
                switch (feature.FeatureDetails.Featuretype)
                {
                    case FeatureType.Cylinder:
                        errorCode = ((CylinderFeature)feature).PointcloudFilter(points);
                        break;
                    case FeatureType.Cone:
                        errorCode = ((ConeFeature)feature).PointcloudFilter(points);
                        break;
                    case FeatureType.Sphere:
                        errorCode = ((Sphere)feature).PointcloudFilter(points);
                        break;
                }

            }
            catch (Exception err)
            {
                LogError.logger.Error($"Exception Message: { err.Message}");
                LogError.logger.Error($"Exception Stack Trace: { err.StackTrace}");
            }
            return errorCode;
        }


        #endregion
    }


}
