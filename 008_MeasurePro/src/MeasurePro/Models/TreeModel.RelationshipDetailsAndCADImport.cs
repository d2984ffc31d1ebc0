/*
 * Manages the relationship, GD&T and CAD parts of the tree model. It looks up relationships held
 * in RelationshipContainer and the tree view, computes their per-axis values from two features,
 * keeps their saved files and annotations in step, and imports CAD models into CadContainer. Most
 * methods share one shape: check that the container exists, do the work, log any exception and
 * return an error code, with lists returned as null on failure. Changes follow a fixed order:
 * update the in-memory object, save its details, save the tree, then refresh the visuals or raise
 * an event. Tree nodes are created through MeasureProUtilities.InvokeUIAction, and the name that
 * call returns becomes the container key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using static MeasurePro.Hoops.VisualizeUtilities;
using System.IO;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Public

        /// <summary>
        /// Returns MP_TASK_SUCCESS once every relationship has been processed, and MP_TASK_FAILED
        /// if an exception occurs.
        /// </summary>
        public MPError.ErrorCode UpdateRelationshipAfterFeatureRename(string oldName, API.Globals.APIFeatureBase feature)
        {
            // Stays failed unless the loop finishes; a missing container returns its own code
            // instead.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RelationshipContainer == null)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Relationship available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // Each relationship decides for itself whether it used the renamed feature. Only
                // when RenameFeaturePartOfThisRelationShip returns true is the relationship
                // recalculated and rewritten, so relationships that do not use the feature are not
                // saved again.
                foreach (var relationship in RelationshipContainer.GetAllData())
                {
                    if (relationship.RenameFeaturePartOfThisRelationShip(oldName, feature.FeatureDetails.FeatureName, feature.GetCenter()))
                    {
                        // Recalculation comes before the save, so the project file gets the values
                        // computed with the renamed feature's center rather than the old ones.
                        ReCalculateRelationShip(relationship.DisplayName);
                        UpdateRelationshipsProjectFile(relationship.DisplayName);
                    }
                }
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty list when no container exists but null when an exception is caught, so
        /// callers have to handle both. The names come from the tree view rather than from the
        /// container.
        /// </summary>
        public List<string> GetAllRelationshipNames()
        {
            try
            {

                List<string> names = new List<string>();
                if (RelationshipContainer == null)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Relationship available");
                    return names;
                }

                return GetAllRelationshipNamesFromTreeview();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Filters the tree view's names by the relationship type stored in the container. If
        /// GetRelationship cannot find a name that is in the tree, it yields null, reading
        /// RelationshipType then throws, and the whole call returns null rather than a partial
        /// list.
        /// </summary>
        public List<string> GetAllRelationshipNames(API.Globals.RelationshipType type)
        {
            try
            {

                List<string> names = new List<string>();
                if (RelationshipContainer == null)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Relationship available");
                    return names;
                }

                List<string> allNames = GetAllRelationshipNamesFromTreeview();

                foreach (var name in allNames)
                {
                    var val = GetRelationship(name);

                    if (val.RelationshipType == type)
                        names.Add(name);
                }
                return names;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }



        /// <summary>
        /// Fills xAxisValue, yAxisValue and zAxisValue of val in place and returns success only for
        /// Distance and Angle relationships. Any other type leaves the values untouched and returns
        /// MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode CalculateRelationshipAxisValues(API.Globals.RelationshipDetails val, API.Globals.APIFeatureBase feature1, API.Globals.APIFeatureBase feature2)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // For Distance, each axis value is the absolute difference of one coordinate,
                // because the square root of a square drops the sign: Sqrt(Pow(-3, 2)) is 3.
                if (val.RelationshipType == API.Globals.RelationshipType.Distance)
                {
                    // When feature1 is a plane, feature2's center is compared with its projection
                    // onto that plane instead of with a center. If both features are planes, this
                    // first branch wins. For example, if the center (3, 4, 5) projects to (3, 4,
                    // 0), the values are 0, 0 and 5.
                    if (feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Plane)
                    {
                        API.Globals.Plane3d feature1ToPlane = (API.Globals.Plane3d)feature1;
                        // The projection runs on a deep copy, so whatever ProjectionTo does to its
                        // receiver cannot reach the center that is read again below.
                        var feature2Center = API.Globals.DeepCopyAClass.DeepClone(feature2.GetCenter());
                        var projection = feature2Center.ProjectionTo(feature1ToPlane);

                        val.xAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().X - projection.X, 2));
                        val.yAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().Y - projection.Y, 2));
                        val.zAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().Z - projection.Z, 2));
                    }
                    else if (feature2.FeatureDetails.Featuretype == API.Globals.FeatureType.Plane)
                    {
                        API.Globals.Plane3d feature2ToPlane = (API.Globals.Plane3d)feature2;
                        var feature1Center = API.Globals.DeepCopyAClass.DeepClone(feature1.GetCenter());
                        _ = feature1Center.ProjectionTo(feature2ToPlane);

                        var projection = feature1Center.ProjectionTo(feature2ToPlane);

                        val.xAxisValue = Math.Sqrt(Math.Pow(feature1.GetCenter().X - projection.X, 2));
                        val.yAxisValue = Math.Sqrt(Math.Pow(feature1.GetCenter().Y - projection.Y, 2));
                        val.zAxisValue = Math.Sqrt(Math.Pow(feature1.GetCenter().Z - projection.Z, 2));
                    }
                    else
                    {
                        // Neither feature is a plane, so the centers are compared directly:
                        // centers (1, 2, 3) and (4, 0, 3) give 3, 2 and 0.
                        val.xAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().X - feature1.GetCenter().X, 2));
                        val.yAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().Y - feature1.GetCenter().Y, 2));
                        val.zAxisValue = Math.Sqrt(Math.Pow(feature2.GetCenter().Z - feature1.GetCenter().Z, 2));
                    }

                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if (val.RelationshipType == API.Globals.RelationshipType.Angle)
                {
                    API.Globals.SpatialVector3d vector1;
                    if (feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Cylinder || feature1.FeatureDetails.Featuretype == API.Globals.FeatureType.Cone)
                    {
                        var cylAxis = feature1.GetAxis();
                        vector1 = new API.Globals.SpatialVector3d(cylAxis.x, cylAxis.y, cylAxis.z);
                    }
                    else
                    {
                        vector1 = feature1.GetNormal();
                    }

                    API.Globals.SpatialVector3d vector2;
                    if (feature2.FeatureDetails.Featuretype == API.Globals.FeatureType.Cylinder || feature2.FeatureDetails.Featuretype == API.Globals.FeatureType.Cone)
                    {
                        var cylAxis = feature2.GetAxis();
                        vector2 = new API.Globals.SpatialVector3d(cylAxis.x, cylAxis.y, cylAxis.z);
                    }
                    else
                    {
                        vector2 = feature2.GetNormal();
                    }


                    // Both directions are projected onto three planes through the origin, and the
                    // angle between the projections is stored in degrees. The plane with normal Z
                    // feeds xAxisValue, normal X feeds yAxisValue and normal Y feeds zAxisValue.
                    // For directions (1, 0, 1) and (0, 1, 1), dropping the Z parts leaves (1, 0,
                    // 0) and (0, 1, 0), so xAxisValue is 90.
                    API.Globals.Point3D origin = new API.Globals.Point3D(0, 0, 0);
                    API.Globals.SpatialVector3d normal = new API.Globals.SpatialVector3d(0, 0, 1);
                    API.Globals.Plane3d plane = new API.Globals.Plane3d(origin, normal);

                    var projectedVector1 = vector1.ProjectToPlane(plane);
                    var projectedVector2 = vector2.ProjectToPlane(plane);
                    val.xAxisValue = projectedVector1.AngleToDeg(projectedVector2);

                    // The plane is rebuilt with normal X before the second pair of projections, so
                    // yAxisValue measures the angle seen in the plane spanned by Y and Z.
                    normal = new API.Globals.SpatialVector3d(1, 0, 0);
                    plane = new API.Globals.Plane3d(origin, normal);

                    projectedVector1 = vector1.ProjectToPlane(plane);
                    projectedVector2 = vector2.ProjectToPlane(plane);
                    val.yAxisValue = projectedVector1.AngleToDeg(projectedVector2);

                    // The last plane has normal Y, so zAxisValue measures the angle seen in the
                    // plane spanned by X and Z.
                    normal = new API.Globals.SpatialVector3d(0, 1, 0);
                    plane = new API.Globals.Plane3d(origin, normal);

                    projectedVector1 = vector1.ProjectToPlane(plane);
                    projectedVector2 = vector2.ProjectToPlane(plane);
                    val.zAxisValue = projectedVector1.AngleToDeg(projectedVector2);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                return ret;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Resolves the two feature names stored in val through GetFeature and delegates, so the
        /// result code is whatever the three-argument overload returns.
        /// </summary>
        public MPError.ErrorCode CalculateRelationshipAxisValues(API.Globals.RelationshipDetails val)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                API.Globals.APIFeatureBase f1 = GetFeature(val.FeatureUsed1);
                API.Globals.APIFeatureBase f2 = GetFeature(val.FeatureUsed2);


                return CalculateRelationshipAxisValues(val, f1, f2);
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Returns the names of the relationships carried into a new project and copies each
        /// relationship's .apimprel file from the autosave Data folder to the new project's Data
        /// folder. Only None and NominalAndMeasured are handled; any other retention value falls
        /// through and returns an empty list without copying.
        /// </summary>
        public List<string> RelationshipsNewProjectRetention(API.Globals.NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath)
        {
            List<string> ret = new List<string>();
            try
            {
                if (newProjectDataRetentionEnum == API.Globals.NewProjectDataRetentionEnum.None)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                    return ret;
                }
                else if (newProjectDataRetentionEnum == API.Globals.NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                    // The names list is filled before copying, so if a copy throws, the caught
                    // exception still returns every name even though not every file was copied.
                    ret.AddRange(GetAllRelationshipNamesFromTreeview());

                    foreach (var name in GetAllRelationshipNamesFromTreeview())
                    {
                        // For example, a relationship named Rel1 moves from
                        // AutoSaveDirectory\Data\Rel1.apimprel to
                        // newProjectPath\Data\Rel1.apimprel.
                        string prevLocation = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), name + ".apimprel");
                        string newLocation = Path.Combine(Path.Combine(newProjectPath, "Data"), name + ".apimprel");
                        MeasureProUtilities.CopyFile(prevLocation, newLocation);
                    }

                    return ret;
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }


        /// <summary>
        /// Returns null for a missing or empty container, for a name not in the container and after
        /// a caught exception, so a null result does not tell these cases apart.
        /// </summary>
        public API.Globals.RelationshipDetails GetRelationship(string name)
        {

            API.Globals.RelationshipDetails ret = null;
            try
            {


                if (RelationshipContainer == null || RelationshipContainer.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Dimension available");
                    return ret;
                }

                if (!RelationshipContainer.IsDataPresent(name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("The requested relationship, " + name + " does not exist in the data container");
                    return ret;
                }

                ret = RelationshipContainer.GetData(name);

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;


        }

        /// <summary>
        /// Reads the tree view's record of the most recently added relationship leaf. If that
        /// lookup throws, the error is logged and an empty string is returned.
        /// </summary>
        public string GetLastCreatedRelationship()
        {
            string ret = string.Empty;
            try
            {
                ret = TreeViewModel.LastAddedNode[API.Globals.NodeType.RelationshipsLeafNode];
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Creates the container on first use, even when the name then turns out to be invalid. It
        /// saves the relationship's details first and the tree details for ProjectDirectory
        /// afterwards.
        /// </summary>
        public MPError.ErrorCode UpdateRelationshipInfo(string internal_name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RelationshipContainer == null)
                {
                    RelationshipContainer = new DataContainer<API.Globals.RelationshipDetails>();
                }

                if (string.IsNullOrEmpty(internal_name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Input Relationship is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                SaveRelationshipDetails(internal_name);

                SaveTreeDetails(ProjectDirectory);

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the annotation of every loaded relationship. An empty or missing container
        /// returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION, and an exception partway through leaves
        /// the earlier annotations already updated.
        /// </summary>
        public MPError.ErrorCode UpdateAnnotationsForRelationshipsAfterProjectLoad()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RelationshipContainer == null || RelationshipContainer.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Relationships available ");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                foreach (var relationship in RelationshipContainer.GetAllData())
                {
                    VisualizeUtilities.UpdateNewAnnotation(relationship, true);
                }
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }



        /// <summary>
        /// Names that are not in the container are skipped silently, so the call succeeds even if
        /// none of them match.
        /// </summary>
        public MPError.ErrorCode ShowOrHideRelationshipAnnotation(List<string> names, bool showOrHide)
        {

            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                if (RelationshipContainer == null || RelationshipContainer.Count == 0)
                {
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // These two lists stay parallel: the segment key at each index belongs to the name
                // at the same index, and both are handed to the visualizer together.
                List<string> processedNames = new List<string>();
                List<API.Globals.HoopsSegmentKeyIdentifier> segKeyToBeProcessed = new List<API.Globals.HoopsSegmentKeyIdentifier>();

                foreach (var name in names)
                {
                    if (!RelationshipContainer.IsDataPresent(name))
                    {
                        continue;
                    }

                    API.Globals.RelationshipDetails val = RelationshipContainer.GetData(name);
                    // The visibility flag is stored on the relationship before drawing, so it
                    // holds the requested state even if the visual update below throws.
                    val.IsAnnotationVisible = showOrHide;
                    segKeyToBeProcessed.Add(val.HoopsSegmentKeyIdentifier);
                    processedNames.Add(name);
                }

                // Showing turns on the global DisplayAnnotations setting, while hiding leaves that
                // setting unchanged.
                if (showOrHide)
                {
                    DialoguesModels.MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations = showOrHide;
                }

                VisualizeUtilities.ShowOrHideRelationshipAnnotations(segKeyToBeProcessed, processedNames, showOrHide);

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }


        /// <summary>
        /// The presence check runs here, while the lookup and the opening of the annotation
        /// properties tab run inside the UI action. Success is returned once InvokeUIAction returns
        /// without throwing.
        /// </summary>
        public MPError.ErrorCode EditRelationshipAnnotationProperties(string name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                if ((RelationshipContainer == null) || !RelationshipContainer.IsDataPresent(name))
                {
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    var selectedRelationship = RelationshipContainer.GetData(name);
                    AnnotationPropertiesViewModel.OpenAnnotationPropertiesTab(selectedRelationship);
                });


                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }


        /// <summary>
        /// Returns 0 on success and -1 for a missing container or a caught exception.
        /// </summary>
        public int UpdateRelationshipAnnotationsToAnnotationTemplate(List<API.Globals.ReportItemType> changedTemplateTypes)
        {
            try
            {
                if (RelationshipContainer == null)
                {
                    return -1;
                }

                foreach (var relationship in RelationshipContainer.GetAllData())
                {
                    // RelationshipType is mapped to ReportItemType by the name of the enum member,
                    // so the match relies on both enums using the same member names.
                    var relationshipType = MeasureProUtilities.ToEnumByName<API.Globals.ReportItemType>(relationship.RelationshipType.ToString());


                    if (changedTemplateTypes.Contains(relationshipType))
                    {
                        // The relationship takes the template's fields for its type, is saved and
                        // only then redrawn, so the file and the annotation reflect the same
                        // fields.
                        relationship.AnnotationFields = AnnotationPropertiesViewModel.AnnotationTemplate[relationshipType];

                        SaveRelationshipDetails(relationship.DisplayName);
                        // The annotation is refreshed with false here, whereas the project-load
                        // path passes true.
                        UpdateNewAnnotation(relationship, false);
                    }

                }


                return 0;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        #region Visualize
        /// <summary>
        /// Sets val.VisualizerSizing to the larger size of its two features. Size means the radius
        /// for circles, cones, cylinders and spheres, and the Length for lines, planes, rectangles
        /// and slots. For example, a cylinder of radius 2.5 and a line of length 10 give 10.
        /// </summary>
        public MPError.ErrorCode SetVisualizerSize(API.Globals.RelationshipDetails val)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // -1 marks a size that no case below has set; any feature type outside the switch
                // keeps it.
                double sizeOne = -1;
                double sizeTwo = -1;

                API.Globals.APIFeatureBase feature1 = GetFeature(val.FeatureUsed1);
                API.Globals.APIFeatureBase feature2 = GetFeature(val.FeatureUsed2);


                switch (feature1.FeatureDetails.Featuretype)
                {
                    case API.Globals.FeatureType.Circle:
                    case API.Globals.FeatureType.Cone:
                    case API.Globals.FeatureType.Cylinder:
                    case API.Globals.FeatureType.Sphere:
                        {
                            sizeOne = feature1.GetRadius();
                        }
                        break;

                    case API.Globals.FeatureType.Line:
                        {
                            sizeOne = ((API.Globals.Segment3d)feature1).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Plane:
                        {
                            sizeOne = ((API.Globals.Plane3d)feature1).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Rectangle:
                        {
                            sizeOne = ((API.Globals.PolygonFeature)feature1).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Slot:
                        {
                            sizeOne = ((API.Globals.SlotFeature)feature1).Length;
                            break;
                        }

                }


                switch (feature2.FeatureDetails.Featuretype)
                {
                    case API.Globals.FeatureType.Circle:
                    case API.Globals.FeatureType.Cone:
                    case API.Globals.FeatureType.Cylinder:
                    case API.Globals.FeatureType.Sphere:
                        {
                            sizeTwo = feature2.GetRadius();
                        }
                        break;

                    case API.Globals.FeatureType.Line:
                        {
                            sizeTwo = ((API.Globals.Segment3d)feature2).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Plane:
                        {
                            sizeTwo = ((API.Globals.Plane3d)feature2).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Rectangle:
                        {
                            sizeTwo = ((API.Globals.PolygonFeature)feature2).Length;
                            break;
                        }
                    case API.Globals.FeatureType.Slot:
                        {
                            sizeTwo = ((API.Globals.SlotFeature)feature2).Length;
                            break;
                        }
                }

                // If either feature had no size, the sizing falls back to 1.0 and the method
                // reports an invalid parameter, logging both names and sizes.
                if (sizeOne == -1 || sizeTwo == -1)
                {
                    val.VisualizerSizing = 1.0;
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Feature Sizing Returned -1: Feature 1 " + val.FeatureUsed1 + " , Size: " + sizeOne + " Feature 2 " + val.FeatureUsed2 + " , Size: " + sizeTwo);
                    ret = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                else
                {
                    val.VisualizerSizing = Math.Max(sizeOne, sizeTwo);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        #endregion
        #endregion

        #region Calculate GDT

        /// <summary>
        /// Shows the loading animation for the whole calculation and hides it on every path,
        /// including the early return for unsupported types.
        /// </summary>
        public MPError.ErrorCode CalculateGDTAndAdd(API.Globals.APIFeatureBase feature, API.Globals.GDTType gdtType, double tolerance,
            List<API.Globals.Datum> datums = null, double angle = 0, API.Globals.MaterialConditionModifier featureModifier = API.Globals.MaterialConditionModifier.RFS)
        {

            LoadingAnimationModel.Instance.ShowAnimation();

            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                API.Globals.GDT gdt;
                // The GDT type decides which constructor is used. Circularity, Flatness,
                // Straightness and Cylindricity take only the tolerance; Parallelism and
                // Perpendicularity add the datums; Angularity also adds the angle; and Position
                // adds the datums with the material condition modifier. The defaults of angle and
                // featureModifier therefore only matter for those last two types.
                if (gdtType == API.Globals.GDTType.Circularity || gdtType == API.Globals.GDTType.Flatness || gdtType == API.Globals.GDTType.Straightness || gdtType == API.Globals.GDTType.Cylindricity)
                {
                    gdt = new API.Globals.GDT(gdtType, tolerance);
                }
                else if (gdtType == API.Globals.GDTType.Parallelism || gdtType == API.Globals.GDTType.Perpendicularity)
                {
                    gdt = new API.Globals.GDT(gdtType, tolerance, datums);
                }
                else if (gdtType == API.Globals.GDTType.Angularity)
                {
                    gdt = new API.Globals.GDT(gdtType, tolerance, datums, angle);
                }
                else if (gdtType == API.Globals.GDTType.Position)
                {
                    gdt = new API.Globals.GDT(gdtType, tolerance, datums, featureModifier);
                }
                else
                {
                    // The animation is hidden before this early return.
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_GDT_NOT_IMPLEMENTED;
                }

                // A null result from CalculateGDT is treated as a calculation failure and maps to
                // MP_GDT_CALCULATION_ERROR below.
                gdt = MainWindowModel.GDTModel.CalculateGDT(gdt, feature, false);


                if (gdt != null)
                {
                    // The stats are stored on the feature and saved before any redraw, so the
                    // saved feature file carries the new GDT values.
                    feature.UpdateFeatureStats(gdt);

                    SaveFeaturesDetails(feature.FeatureDetails.FeatureName);

                    // Annotations are refreshed only for the Basic annotation style. The first
                    // corresponding nominal or measured feature is refreshed as well.
                    if (DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle == API.Globals.AnnotationDisplaySettings.Basic)
                    {
                        VisualizeUtilities.UpdateNewAnnotation(feature, true);

                        if (feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            VisualizeUtilities.UpdateNewAnnotation(feature.CorrespondingNominalOrMeasuredFeatures.First().Value, true);
                        }
                    }
                    GDTViewModel.DisplayGDTDetails(gdt);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    ret = MPError.ErrorCode.MP_GDT_CALCULATION_ERROR;
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

                // Any exception is reported as MP_PROJECT_NOT_ENOUGH_DATA, not as a calculation
                // error.
                ret = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
            }

            LoadingAnimationModel.Instance.HideAnimation();
            return ret;
        }

        #endregion

        #region CAD
        /// <summary>
        /// Adds an empty CAD entry. The tree view creates the node on the UI thread and returns the
        /// internal name, which serves as the container key and as both names of the new CAD.
        /// Details and tree are saved before CADAddedEvent fires, so handlers run after both saves.
        /// Returns 0, or -1 on a caught exception.
        /// </summary>
        public int InsertCAD(string Display_name = "")
        {
            try
            {
                if (CadContainer == null)
                {
                    CadContainer = new DataContainer<API.Globals.CAD>();
                }

                // internalName is assigned inside the lambda, so reading it afterwards relies on
                // InvokeUIAction having run the action before it returns.
                string internalName = "";
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    internalName = TreeViewModel.AddCAD(Display_name);
                });
                CadContainer.Add(internalName, new API.Globals.CAD(internalName, internalName));

                SaveCADDetails(internalName);
                SaveTreeDetails(ProjectDirectory);

                API.Globals.CADddedEventArgs eventData = new API.Globals.CADddedEventArgs(internalName);
                CADAddedEvent?.Invoke(this, eventData);

                return 0;
            }
            catch (Exception e)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Returns empty when the container is missing or has no entry keyed by display_name.
        /// Otherwise it searches the CADs for one whose FileName equals display_name and returns
        /// that CAD's DisplayName, or empty if none does. The key check and the FileName match both
        /// use the same string.
        /// </summary>
        private string GetCADSegmentName(string display_name)
        {
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(display_name))
                {

                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No CADs available or " + display_name + " not found.");
                    return string.Empty;
                }


                var allData = CadContainer.GetAllData();
                foreach (var cad in allData)
                {
                    if (cad.FileName == display_name)
                    {
                        return cad.DisplayName;
                    }
                }

                return string.Empty;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + display_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Imports a CAD file. A tree node is created from modelName, a CAD object is stored under
        /// the node's internal name with a copy of the active coordinate frame, and
        /// VisualizeUtilities loads the file into it. On success the view is fitted, details and
        /// tree are saved and CADAddedEvent fires; on failure the container entry and the tree node
        /// are removed again. Returns 0 in both cases and -1 only when an exception is caught.
        /// </summary>
        public int ImportCAD(string fileName, string modelName, string fileExtension)
        {
            try
            {
                if (CadContainer == null)
                {
                    CadContainer = new DataContainer<API.Globals.CAD>();
                }

                string internalName = string.Empty;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    internalName = TreeViewModel.AddCAD(modelName);
                });

                var cadPath = Path.Combine(AutoSaveDirectory, internalName + "." + fileExtension);
                var cf = GetActiveFrame();

                // modelName is replaced here, after the tree node was already named from the
                // argument, so the CAD object's model name is the file name without its extension:
                // parts\bracket.step gives bracket.
                modelName = Path.GetFileNameWithoutExtension(fileName);

                API.Globals.CAD toBeAdded = new API.Globals.CAD(modelName, internalName, fileName, fileExtension);
                // The frame is deep-cloned, so later changes to the active frame do not move this
                // CAD's stored frame.
                toBeAdded.CoordinateFrame = API.Globals.DeepCopyAClass.DeepClone(cf);
                // The CAD must be in the container before the import, because the import call
                // receives the stored object from GetData, and the save below reads
                // AssembleFilesPathToCopy from that same object.
                CadContainer.Add(internalName, toBeAdded);
                // The import also receives ActiveCoordinateFrame directly, while the stored object
                // keeps the clone taken from GetActiveFrame.
                if (VisualizeUtilities.ImportCadFromFile(fileName, fileExtension, internalName, CadContainer.GetData(internalName), ActiveCoordinateFrame))
                {
                    VisualizeUtilities.FitView();

                    SaveCADDetails(internalName, CadContainer.GetData(internalName).AssembleFilesPathToCopy);

                    // The tree is saved with an empty directory argument here, whereas InsertCAD
                    // passes ProjectDirectory.
                    SaveTreeDetails(string.Empty);

                    API.Globals.CADddedEventArgs eventData = new API.Globals.CADddedEventArgs(internalName);
                    CADAddedEvent?.Invoke(this, eventData);
                }
                else
                {
                    // Rolling back both the container entry and the tree node keeps the two in
                    // step after a failed import; the result of Remove is discarded.
                    _ = CadContainer.Remove(internalName);
                    TreeViewModel.DeleteNode(internalName);
                }

                return 0;
            }
            catch (Exception e)
            {

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + fileName + ", Model Name: " + modelName + ", File Extension" + fileExtension);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        #endregion
    }
}
