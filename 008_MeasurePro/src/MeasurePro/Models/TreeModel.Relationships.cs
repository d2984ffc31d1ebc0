/*
 * Computes distance and angle relationships between pairs of measured features and manages them
 * afterwards: storing, drawing, showing or hiding, deleting, renaming, exporting and recalculating
 * them. A new relationship goes through CalculateRelationshipAndAdd. It lets CalculateRelationship
 * fill a RelationshipDetails object, and then InsertRelationshipDetails names it through the tree
 * view, stores it, draws it, raises RelationshipAddedEvent and saves it. All operations share
 * RelationshipContainer, keyed by each relationship's display name, and each entry's
 * HoopsSegmentKeyIdentifier ties it to its drawn segments. Every method wraps its work in a try
 * block that logs exceptions and returns a result code instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml.Linq;
using API.Globals;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MessagePack;
using ScottPlot;
using Point3D = API.Globals.Point3D;
using System.Reflection;
using ILinearObject = API.Globals.ILinearObject;
using Vector3D = API.Globals.Vector3D;
using Convert = System.Convert;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {

        #region INTERFACE_FUNCTIONS

        /// <summary>
        /// Builds a new relationship from two features and fills in its value and geometry. Only
        /// when that succeeds does it size and insert the relationship. An exception is logged and
        /// the initial MP_TASK_FAILED is returned, so callers get a failure code rather than an
        /// exception.
        /// </summary>
        public MPError.ErrorCode CalculateRelationshipAndAdd(APIFeatureBase feature1, APIFeatureBase feature2, string dimensionName, RelationshipType dimensionType)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The details object starts with only the requested name and type;
                // CalculateRelationship fills in features, value, points, normals and axis values.
                RelationshipDetails dimensionDetails = new RelationshipDetails(dimensionName, dimensionType);
                error_code = CalculateRelationship(feature1, feature2, dimensionDetails);
                // When the calculation fails, nothing is stored or drawn, so an invalid input such
                // as a point in an angle relationship leaves no partial entry behind.
                if (error_code != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return error_code;
                }

                // Sizing runs before insertion because InsertRelationshipDetails draws the
                // relationship straight away.
                SetVisualizerSize(dimensionDetails);
                InsertRelationshipDetails(dimensionDetails);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Computes the relationship value from the two features' types and writes it into the
        /// given details object. Feature names, centers, normals, formatted origin distances and
        /// axis values go into the same object. New relationships use this method, and
        /// ReCalculateRelationShip uses it to refresh existing ones. It returns MP_TASK_SUCCESS
        /// only after CalculateRelationshipAxisValues also succeeds.
        /// </summary>
        public MPError.ErrorCode CalculateRelationship(APIFeatureBase feature1, APIFeatureBase feature2,  RelationshipDetails relationship)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Stays 0 for any relationship type other than Distance or Angle.
                double relationshipvalue = 0;
                if (relationship.RelationshipType == RelationshipType.Distance)
                {
                    // Only same-type pairs of lines, cylinders or cones use the features' own
                    // DistanceTo. A mixed pair such as a line and a cylinder falls through to the
                    // center-to-center case further down.
                    if ((feature1.FeatureDetails.Featuretype == FeatureType.Line && feature2.FeatureDetails.Featuretype == FeatureType.Line) ||
                        (feature1.FeatureDetails.Featuretype == FeatureType.Cylinder && feature2.FeatureDetails.Featuretype == FeatureType.Cylinder) ||
                        (feature1.FeatureDetails.Featuretype == FeatureType.Cone && feature2.FeatureDetails.Featuretype == FeatureType.Cone))
                    {
                        feature1.DistanceTo(feature2, out relationshipvalue);
                    }
                    else if (feature1.FeatureDetails.Featuretype == FeatureType.Plane || feature2.FeatureDetails.Featuretype == FeatureType.Plane)
                    {
                        if (feature1.FeatureDetails.Featuretype == FeatureType.Plane)
                        {
                            Point3D p1 = feature2.GetCenter();
                            Plane3d pl1 = (Plane3d)feature1;
                            Vector3D v1 = new Vector3D(p1.X - pl1.Center.X, p1.Y - pl1.Center.Y, p1.Z - pl1.Center.Z);
                            // Example: a plane with center (0,0,0) and normal (0,0,1), and another
                            // center at (3,4,-5), give v1 = (3,4,-5) and dot = -5, so the value is
                            // 5. Math.Abs makes the side of the plane irrelevant.
                            relationshipvalue = Math.Abs(v1.Dot(pl1.Normal.ToMathVector()));
                        }
                        else
                        {
                            Point3D p1 = feature1.GetCenter();
                            Plane3d pl1 = (Plane3d)feature2;
                            Vector3D v1 = new Vector3D(p1.X - pl1.Center.X, p1.Y - pl1.Center.Y, p1.Z - pl1.Center.Z);
                            relationshipvalue = Math.Abs(v1.Dot(pl1.Normal.ToMathVector()));
                        }
                    }
                    else
                    {
                        // Every remaining pair, such as two points, two spheres or a point and a
                        // sphere, uses the straight distance between centers. For example, centers
                        // (0,0,0) and (3,4,0) give 5.
                        relationshipvalue = feature1.GetCenter().DistanceTo(feature2.GetCenter());
                    }
                }
                else if (relationship.RelationshipType == RelationshipType.Angle)
                {
                    // An angle needs a direction on both sides, so points and spheres are rejected
                    // with a message box and MP_INPUTS_INVALID_PARAMETER. This happens before any
                    // field of the details object is written.
                    if (feature1.FeatureDetails.Featuretype == FeatureType.Point || feature2.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Points " + Resources.PopUpCannotBeUsedToCreateAngleRelationshipSinceTheyDontHaveAnAssociatedDirection, Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "CalculateRelationship", true);
                        error_code = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        return error_code;
                    }
                    if (feature1.FeatureDetails.Featuretype == FeatureType.Sphere || feature2.FeatureDetails.Featuretype == FeatureType.Sphere)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Spheres " + Resources.PopUpCannotBeUsedToCreateAngleRelationshipSinceTheyDontHaveAnAssociatedDirection, Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "CalculateRelationship", true);
                        error_code = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        return error_code;
                    }

                    SpatialVector3d v1;
                    // Cylinders and cones take their axis as their direction; every other type
                    // takes its normal.
                    if (feature1.FeatureDetails.Featuretype == FeatureType.Cylinder || feature1.FeatureDetails.Featuretype == FeatureType.Cone)
                    {
                        var axis1 = feature1.GetAxis();
                        v1 = new SpatialVector3d(axis1.x, axis1.y, axis1.z);
                    }
                    else
                    {
                        v1 = feature1.GetNormal();
                    }

                    SpatialVector3d v2;
                    if (feature2.FeatureDetails.Featuretype == FeatureType.Cylinder || feature2.FeatureDetails.Featuretype == FeatureType.Cone)
                    {
                        var axis2 = feature2.GetAxis();
                        v2 = new SpatialVector3d(axis2.x, axis2.y, axis2.z);
                    }
                    else
                    {
                        v2 = feature2.GetNormal();
                    }

                    // The angle between the two directions comes from AngleToDeg.
                    relationshipvalue = v1.AngleToDeg(v2);
                }

                // These fields are written for every relationship type, so ReCalculateRelationShip
                // can later find both features again by name.
                relationship.FeatureUsed1 = feature1.FeatureDetails.FeatureName;
                relationship.FeatureUsed1Point = feature1.GetCenter();
                relationship.FeatureUsed2 = feature2.FeatureDetails.FeatureName;
                relationship.FeatureUsed2Point = feature2.GetCenter();
                relationship.value = relationshipvalue;

                // The features are cloned, so the frame conversion below works on copies and
                // leaves the originals in the tree as they are.
                APIFeatureBase cloned_feature1 = DeepCopyAClass.DeepClone<APIFeatureBase>(feature1);
                AlignmentFrame alignment_object1 = GetDevicePositionAlignmentFrame(cloned_feature1.AlignmentFrameName);
                // Converting with the inverse of the feature's device-position alignment frame
                // expresses the clone in that frame. The origin distances below are therefore
                // measured from that device position's origin.
                cloned_feature1.ConvertToFrame(alignment_object1.Inverse());

                APIFeatureBase cloned_feature2 = DeepCopyAClass.DeepClone<APIFeatureBase>(feature2);
                AlignmentFrame alignment_object2 = GetDevicePositionAlignmentFrame(cloned_feature2.AlignmentFrameName);
                cloned_feature2.ConvertToFrame(alignment_object2.Inverse());

                // The division by 1000 here and the multiplication by 1000 below cancel out, so
                // the stored strings hold the distance in the features' own units.
                double distance_from_origin_feature1 = cloned_feature1.DistanceTo(new Point3D(0, 0, 0)) / 1000.0;
                double distance_from_origin_feature2 = cloned_feature2.DistanceTo(new Point3D(0, 0, 0)) / 1000.0;
                // The format string is "F" followed by DisplayPrecision; with a precision of 2, a
                // distance of 1234.5678 is stored as "1234.57".
                relationship.Feature1Distance = (distance_from_origin_feature1 * 1000).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                relationship.Feature2Distance = (distance_from_origin_feature2 * 1000).ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                // A normal is copied only when the feature reports one, so a feature without a
                // normal leaves that FeatureUsed normal field unchanged.
                if (feature1.GetNormal() != null)
                {
                    relationship.FeatureUsed1Normal = feature1.GetNormal();
                }

                if (feature2.GetNormal() != null)
                {
                    relationship.FeatureUsed2Normal = feature2.GetNormal();
                }

                // Axis values are the last step. If they fail, the details object already holds
                // the new value and points, but the caller receives that error code.
                error_code = CalculateRelationshipAxisValues(relationship, feature1, feature2);
                if (error_code != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return error_code;
                }

                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return error_code;
        }

        /// <summary>
        /// Registers a calculated relationship. It gets the final name from the tree view, stores
        /// and draws the relationship, notifies listeners, records it under the active device
        /// position and saves it. Returns 0 on success and -1 for null input or any exception.
        /// </summary>
        public int InsertRelationshipDetails(RelationshipDetails val)
        {
            string relationshipName;
            try
            {
                // The container is created on first use, so the first relationship of a project
                // can be stored.
                if (RelationshipContainer == null)
                {
                    RelationshipContainer = new DataContainer<RelationshipDetails>();
                }

                if (val == null)
                {
                    LogError.logger.Warn("Input Relationship is null.");
                    return -1;
                }

                relationshipName = val.DisplayName;
                // The tree view call runs through InvokeUIAction and returns the name it actually
                // used, which can differ from the requested one. That returned name becomes both
                // the display name and the container key.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    relationshipName = TreeViewModel.AddRelationship(relationshipName);
                }, true);
                val.DisplayName = relationshipName;

                // The entry must be in the container before drawing, because
                // AddRelationshipToVisualizer returns without drawing when the name is not
                // present.
                RelationshipContainer.Add(relationshipName, val);

                AddRelationshipToVisualizer(relationshipName, val);
                RelationshipAddedEventArgs rea = new RelationshipAddedEventArgs(val.DisplayName, val.RelationshipType);
                RelationshipAddedEvent?.Invoke(this, rea);

                // Records the new relationship under the currently active device position.
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.RELATIONSHIPS,
                    GetActiveDevicePositionName(), relationshipName);

                // Both the relationship's own file and the tree details are saved right after
                // insertion.
                SaveRelationshipDetails(relationshipName);
                SaveTreeDetails();
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Sets the visibility and annotation visibility of the named relationships, then updates
        /// their drawn segments in one batch call. Names missing from the container are skipped. An
        /// exception for one name is logged, and the loop carries on with the rest.
        /// </summary>
        public MPError.ErrorCode ShowOrHideRelationshipDetails(bool showOrHide, List<string> names)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A missing or empty container is reported as MP_PROJECT_NOT_ENOUGH_DATA before
                // the name list is checked.
                if (RelationshipContainer == null || RelationshipContainer.Count < 1)
                {
                    LogError.logger.Warn("No Dimension available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input dimension list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                // Both lists are filled together, so index i of hoops_ids belongs to index i of
                // relationship_name.
                List<HoopsSegmentKeyIdentifier> hoops_ids = new List<HoopsSegmentKeyIdentifier>();
                List<string> relationship_name = new List<string>();
                foreach (string name in names)
                {
                    try
                    {
                        if (RelationshipContainer.IsDataPresent(name) == false)
                        {
                            continue;
                        }

                        RelationshipDetails rel_details = RelationshipContainer.GetData(name);
                        if (rel_details == null)
                        {
                            continue;
                        }

                        hoops_ids.Add(rel_details.HoopsSegmentKeyIdentifier);
                        relationship_name.Add(name);
                        rel_details.IsVisible = showOrHide;
                        rel_details.IsAnnotationVisible = showOrHide;
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + name);
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                }
                // This is called even when no name matched and both lists are empty; the method
                // still returns MP_TASK_SUCCESS.
                VisualizeUtilities.ShowOrHideRelationshipSegments(hoops_ids, relationship_name, showOrHide);
                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Removes the named relationships from the container, deletes their project files and
        /// raises TreeItemDeletedEvent for each one. It then removes all their segments in one call
        /// and saves the tree. Unknown names are skipped, and the result is MP_TASK_SUCCESS unless
        /// the container or list is empty or an exception occurs.
        /// </summary>
        public MPError.ErrorCode DeleteRelationship(List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (RelationshipContainer == null || RelationshipContainer.Count < 1)
                {
                    LogError.logger.Error("No Relationship available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Relationship list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                List<HoopsSegmentKeyIdentifier> hoops_ids = new List<HoopsSegmentKeyIdentifier>();
                List<string> relationship_name = new List<string>();
                foreach (string name in names)
                {
                    if (RelationshipContainer.IsDataPresent(name) == false)
                    {
                        continue;
                    }

                    relationship_name.Add(name); //This always should be included
                    // The item and its segment identifier are read while the entry still exists in
                    // the container, before Remove runs.
                    RelationshipDetails deletedItem = RelationshipContainer.GetData(name);
                    hoops_ids.Add(RelationshipContainer.GetData(name).HoopsSegmentKeyIdentifier);
                    // A failed removal is only logged; the file deletion, the event and the
                    // segment deletion still go ahead for that name.
                    if (RelationshipContainer.Remove(name) != 0)
                    {
                        LogError.logger.Error("Relationship not deleted. Name: " + name);
                    }

                    DeleteRelationshipProjectFile(name);
                    // The event carries the removed details object, so listeners can still read
                    // its data.
                    TreeItemDeletedEvent?.Invoke(this, new ItemDeletedEventArgs(deletedItem, name));
                }

                VisualizeUtilities.DeleteRelationshipSegments(hoops_ids, relationship_name);
                SaveTreeDetails();
                return error_code;
            }
            catch (Exception e)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Follows the same steps as DeleteRelationship, except that each tree view node is deleted
        /// directly instead of raising TreeItemDeletedEvent.
        /// </summary>
        public MPError.ErrorCode DeleteRelationshipAndNode(List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (RelationshipContainer == null || RelationshipContainer.Count < 1)
                {
                    LogError.logger.Error("No Relationship available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Relationship list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                List<HoopsSegmentKeyIdentifier> hoops_ids = new List<HoopsSegmentKeyIdentifier>();
                List<string> relationship_name = new List<string>();
                foreach (string name in names)
                {
                    if (RelationshipContainer.IsDataPresent(name) == false)
                    {
                        continue;
                    }

                    relationship_name.Add(name);
                    hoops_ids.Add(RelationshipContainer.GetData(name).HoopsSegmentKeyIdentifier);
                    if (RelationshipContainer.Remove(name) != 0)
                    {
                        LogError.logger.Error("Relationship not deleted. Name: " + name);
                    }

                    DeleteRelationshipProjectFile(name);
                    DeleteTreeviewNode(name);
                }

                VisualizeUtilities.DeleteRelationshipSegments(hoops_ids, relationship_name);
                SaveTreeDetails();
                return error_code;
            }
            catch (Exception e)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }
        /// <summary>
        /// Draws a relationship according to its type: Distance and Angle each have their own
        /// drawing call, and any other type draws nothing. The name must already be in
        /// RelationshipContainer; otherwise a warning is logged and nothing is drawn.
        /// </summary>
        private void AddRelationshipToVisualizer(string segment_name, RelationshipDetails dimensionDetails)
        {
            try
            {
                if (RelationshipContainer.IsDataPresent(segment_name) == false)
                {
                    LogError.logger.Warn("Data Not Found. Name: " + segment_name);
                    return;
                }

                switch (dimensionDetails.RelationshipType)
                {
                    case RelationshipType.Distance:
                        VisualizeUtilities.AddDistance(dimensionDetails);
                        break;
                    case RelationshipType.Angle:
                        VisualizeUtilities.AddAngle(dimensionDetails);
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Renames a relationship everywhere it appears: container key, display name, reports,
        /// drawn segments, annotation, saved tree and saved file. It then raises
        /// TreeItemRenamedEvent. A missing container or unknown old name gives
        /// MP_PROJECT_NOT_ENOUGH_DATA.
        /// </summary>
        public MPError.ErrorCode RenameRelationship(string old_name, string new_name)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RelationshipContainer == null || RelationshipContainer.IsDataPresent(old_name) == false)
                {
                    LogError.logger.Warn("No Relationship available or " + old_name + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // The container rename must come first, because every later step looks the entry
                // up by new_name.
                RelationshipContainer.Rename(old_name, new_name);
                RelationshipContainer.GetData(new_name).DisplayName = new_name;
                RenameItemInReports(typeof(RelationshipDetails), old_name, new_name);
                VisualizeUtilities.RenameRelationshipSegments(RelationshipContainer.GetData(new_name).HoopsSegmentKeyIdentifier, old_name, new_name);
                // The annotation is updated from the details object, whose DisplayName already
                // holds new_name.
                VisualizeUtilities.UpdateNewAnnotation(RelationshipContainer.GetData(new_name), false);
                SaveTreeDetails();

                // The saved relationship file is renamed after the tree details have been saved.
                RenameRelationshipSavedFile(old_name, new_name);

                ItemRenamedEventArgs irea = new ItemRenamedEventArgs(typeof(RelationshipDetails), old_name, new_name);
                // Listeners are notified only after every rename step has run.
                TreeItemRenamedEvent?.Invoke(this, irea);
                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + old_name + ", New Name: " + new_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Shows one relationship's details in the relationship view and switches the main window
        /// to its features tab, both through InvokeUIAction. An unknown name gives
        /// MP_PROJECT_NOT_ENOUGH_DATA.
        /// </summary>
        public MPError.ErrorCode DisplayRelationshipDetails(string segment_name)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RelationshipContainer == null || RelationshipContainer.IsDataPresent(segment_name) == false)
                {
                    LogError.logger.Warn("No Relationship available or " + segment_name + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RelationshipViewModel.DisplayRelationshipDetails(RelationshipContainer.GetData(segment_name), false);
                    MainWindowModel.MainWin.DisplayFeaturesTab();
                }, true);
                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Writes the named relationships to a text file: a header line, then one space-separated
        /// line per relationship. An empty filePath opens a save-location prompt that uses names[0]
        /// as the suggested name. Unknown names and null entries are skipped and do not change the
        /// result.
        /// </summary>
        public MPError.ErrorCode ExportData(List<string> names, string filePath = "")
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only a null container is rejected here; an empty container passes and produces a
                // file containing just the header.
                if (RelationshipContainer == null)
                {
                    LogError.logger.Warn("No Relationship available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input names is null");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                if (filePath == string.Empty)
                {
                    filePath = CFileHandle.GetFileSaveLocation(names[0], "text files (*.txt)|*.txt|xyz files (*.xyz)|*.xyz|csv files (*.csv)|*.csv|igs files (*.igs)|*.igs|All files (*.*)|*.*");
                }

                // The second argument opens the file in append mode, so exporting to an existing
                // file adds another header and more rows after its current content.
                StreamWriter sw = new StreamWriter(filePath, true);
                sw.WriteLine("Name Type Feature1X Feature1Y Feature1Z Feature2X Feature2Y Feature2Z value");
                foreach (var name in names)
                {
                    if (RelationshipContainer.IsDataPresent(name) == false)
                    {
                        LogError.logger.Warn(name + " not found.");
                        continue;
                    }

                    RelationshipDetails feature = RelationshipContainer.GetData(name);
                    if (feature == null)
                    {
                        continue;
                    }

                    // Each row is produced by AllToString with a single space as separator, the
                    // same separator the header uses.
                    sw.WriteLine(feature.AllToString(" "));
                }

                sw.Close();
                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Recalculates every stored relationship by its display name. The result of each single
        /// recalculation is not checked, so the method returns MP_TASK_SUCCESS once the loop
        /// finishes.
        /// </summary>
        public MPError.ErrorCode ReCalculateRelationShip()
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<RelationshipDetails> rel_details = RelationshipContainer.GetAllData();

                foreach (var relationship in rel_details)
                {
                    ReCalculateRelationShip(relationship.DisplayName);
                }

                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Refreshes one relationship from the current state of its features, which are looked up
        /// by the names stored in FeatureUsed1 and FeatureUsed2. It then redraws the relationship
        /// and updates its project file.
        /// </summary>
        public MPError.ErrorCode ReCalculateRelationShip(string relationShipName)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RelationshipContainer == null || RelationshipContainer.IsDataPresent(relationShipName) == false)
                {
                    LogError.logger.Warn("No Relationship available or " + relationShipName + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                RelationshipDetails relationship = RelationshipContainer.GetData(relationShipName);
                APIFeatureBase feature1 = GetFeature(relationship.FeatureUsed1);
                APIFeatureBase feature2 = GetFeature(relationship.FeatureUsed2);
                double value = 0;
                // The value is recomputed the same way as when the relationship was first
                // calculated. An invalid relationship gets the value 0. A relationship whose
                // features can no longer be found is marked invalid, and it stays invalid from
                // then on.
                if (relationship.IsValid && feature1 != null && feature2 != null)
                {
                    // CalculateRelationship writes the new value into relationship.value, which
                    // the next line reads back.
                    CalculateRelationship(feature1, feature2, relationship);
                    value = relationship.value;

                    relationship.FeatureUsed1 = feature1.FeatureDetails.FeatureName;
                    relationship.FeatureUsed1Point = feature1.GetCenter();
                    relationship.FeatureUsed2 = feature2.FeatureDetails.FeatureName;
                    relationship.FeatureUsed2Point = feature2.GetCenter();
                    CalculateRelationshipAxisValues(relationship, feature1, feature2);
                }
                else
                {
                    relationship.IsValid = false;
                }

                // On the invalid path this stores 0, so the redrawn relationship and the updated
                // file both show 0.
                relationship.value = value;

                // The old segments are deleted before the relationship is drawn again, so it
                // appears only once with its new value. This also happens when it has just become
                // invalid.
                VisualizeUtilities.DeleteRelationshipSegments(
                    new List<HoopsSegmentKeyIdentifier>() { RelationshipContainer.GetData(relationShipName).HoopsSegmentKeyIdentifier },
                    new List<string>() { relationShipName });

                AddRelationshipToVisualizer(relationShipName, relationship);

                // The project file is updated so the refreshed value and validity are kept.
                UpdateRelationshipsProjectFile(relationShipName);
                error_code = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Marks every relationship that uses the named feature as invalid and refreshes it. Each
        /// one ends up with value 0, is redrawn and has its project file updated. Relationships
        /// that do not use the feature are left unchanged.
        /// </summary>
        public MPError.ErrorCode UpdateRelationshipAfterFeatureDelete(string featureName)
        {
            MPError.ErrorCode error_code = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RelationshipContainer == null)
                {
                    LogError.logger.Warn("No Relationship available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                List<RelationshipDetails> rel_details = RelationshipContainer.GetAllData();
                foreach (var item in rel_details)
                {
                    if (item.IsFeaturePartOfThisRelationShip(featureName))
                    {
                        // Setting IsValid first forces ReCalculateRelationShip into its invalid
                        // branch, even if a feature with that name can still be found.
                        item.IsValid = false;
                        ReCalculateRelationShip(item.DisplayName);
                        UpdateRelationshipsProjectFile(item.DisplayName);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return error_code;
        }

        #endregion 
    }
}
