/*
 * Gives the construct-features view model a narrow gateway to the main window's feature tree: it
 * looks up feature names and feature objects by type or by name, and inserts newly built planes,
 * points, circles, spheres, cylinders, lines, slots, cones and rectangles. Every lookup and insert
 * forwards to main_window_.TreeModel, so the MainWindowM given to the constructor must hold its
 * tree model by the time of the first call. Each call is wrapped in a try/catch that writes the
 * exception message and stack trace to the shared error logger. After a logged exception the
 * lookups return null, the view model setter returns -1 and the Create methods simply return, so
 * no exception reaches the caller.
 */
using System;
using System.Collections.Generic;
using API.Globals;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public class ConstructFeaturesModels
    {
        /// <summary>
        /// Owner of the TreeModel that every lookup and insert goes through; if it is null, each
        /// call logs the resulting NullReferenceException and returns its failure value instead of
        /// throwing.
        /// </summary>
        private MainWindowM main_window_;
        /// <summary>
        /// Holds the view model handed in through SetConstructFeatureViewModel.
        /// </summary>
        private ConstructFeaturesViewModel features_viewmodel_;

        /// <summary>
        /// Only stores the reference and does not read TreeModel yet, so the tree is fetched fresh
        /// from the window on every later call.
        /// </summary>
        public ConstructFeaturesModels(MainWindowM main_window)
        {
            try
            {
                main_window_ = main_window;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Names of features of the given type as the tree model reports them; null means the
        /// lookup threw and was logged, so callers must null-check before iterating rather than
        /// expect an empty list.
        /// </summary>
        public List<string> GetFeaturesName(FeatureType type)
        {
            try
            {
                return main_window_.TreeModel.GetFeaturesNames(type);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Same as GetFeaturesName but without a type filter; null again signals a logged
        /// exception.
        /// </summary>
        public List<string> GetAllFeaturesNames()
        {
            try
            {
                return main_window_.TreeModel.GetAllFeaturesNames();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Looks a feature up by name in the tree; null follows a logged exception, and whether an
        /// unknown name also gives null is up to TreeModel.GetFeature.
        /// </summary>
        public APIFeatureBase GetFeature(string name)
        {
            try
            {
                return main_window_.TreeModel.GetFeature(name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the tree's feature objects as a list; null after a logged exception.
        /// </summary>
        public List<APIFeatureBase> GetAllFeature()
        {
            try
            {
                return main_window_.TreeModel.GetAllFeature();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Status code rather than a count: 0 once the view model is stored, -1 if the assignment
        /// throws.
        /// </summary>
        public int SetConstructFeatureViewModel(ConstructFeaturesViewModel viewmodel)
        {
            try
            {
                features_viewmodel_ = viewmodel;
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
        /// The only Create method that passes a device position (DevicePositionName) to the tree;
        /// the others pass an empty string in that slot. Name and nominal type are read from
        /// FeatureDetails, so a null FeatureDetails skips the insert with only a log entry.
        /// </summary>
        public void CreatePlane(Plane3d planeFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(planeFeature, planeFeature.FeatureDetails.FeatureName,
                                                            planeFeature.DevicePositionName,
                                                            planeFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Points use InsertPoint instead of InsertFeature, with empty strings for both text
        /// arguments and the two flags set to false and then true; no name or nominal type is read
        /// from the feature here.
        /// </summary>
        public void CreatePoint(PointFeature pointFeature)
        {
            try
            {
                main_window_.TreeModel.InsertPoint(pointFeature, "", "", false,true);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }
        /// <summary>
        /// Inserted like CreatePlane, with an empty string where the plane passes its device
        /// position.
        /// </summary>
        public void CreateCircle(Circle3d circleFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(circleFeature, circleFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            circleFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Same insert pattern as CreateCircle; a failure only shows up in the error log.
        /// </summary>
        public void CreateSphere(Sphere sphereFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(sphereFeature, sphereFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            sphereFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        public void CreateCylinder(CylinderFeature cylinderFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(cylinderFeature, cylinderFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            cylinderFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// A line is inserted from a Segment3d, using the segment's own FeatureDetails for name and
        /// nominal type.
        /// </summary>
        public void CreateLine(Segment3d lineFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(lineFeature, lineFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            lineFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        public void CreateSlot(SlotFeature slotFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(slotFeature, slotFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            slotFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        public void CreateCone(ConeFeature coneFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(coneFeature, coneFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            coneFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }
        
        /// <summary>
        /// Takes a PolygonFeature; apart from the feature type, the insert matches the other
        /// shapes.
        /// </summary>
        public void CreateRectangle(PolygonFeature rectFeature)
        {
            try
            {
                main_window_.TreeModel.InsertFeature(rectFeature, rectFeature.FeatureDetails.FeatureName,
                                                            "",
                                                            rectFeature.FeatureDetails.FeatureNominalType, false, "");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }
    }
}
