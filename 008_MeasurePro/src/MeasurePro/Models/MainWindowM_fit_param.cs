/*
 * Runs plane, circle, sphere, cylinder and slot fits that hand back the fitted feature object
 * rather than an error code. Each method builds the feature, selects its points, stores the
 * caller's FeatureOffsets on the feature, runs the GDT variant of the FeaturesModel fit, calls
 * Reset and reports the command. PointOrPC picks the point source. True selects the named points
 * and passes an empty fit type, as the point-list overloads in MainWindowM_fit do; false selects
 * the points of the point cloud named by the first list entry and leaves the fit type untouched. A
 * non-success code and an exception both yield null.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Models
{
    public partial class MainWindowM :WithNotification
    {
        /// <summary>
        /// This overload is told apart from the code-returning FitPlane overloads by its two extra
        /// parameters, and it returns the plane only when FitPlaneGDT reports MP_TASK_SUCCESS.
        /// </summary>
        public API.Globals.Plane3d FitPlane(string planeName, API.Globals.FittingType fittingType, double outlierRejection, List<string> pointNames, bool PointOrPC, API.Globals.FeatureOffsets offsets)
        {
            
            // No result variable is kept outside the try, because every path returns from inside
            // the try or the catch.
            try
            {
                API.Globals.Plane3d p = new API.Globals.Plane3d(new API.Globals.FeatureDetails(planeName, API.Globals.FeatureType.Plane, fittingType, outlierRejection, 0, string.Empty));
                // When PointOrPC is false only pointNames[0] is read and further entries are
                // ignored; an empty list makes the indexer throw ArgumentOutOfRangeException,
                // which the catch turns into null.
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType(string.Empty);
                }
                else
                {
                    // SetFitType is not called on this branch, so FeaturesModel keeps whatever fit
                    // type it already held.
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                // Offsets are stored on the feature before the fit, so they must be set here for
                // FitPlaneGDT to see them through p.FeatureProperties.
                p.FeatureProperties.Offsets = offsets;
                // The GDT variant takes only the feature, unlike FitPlane in MainWindowM_fit,
                // which also takes a true flag.
                var result = FeaturesModel.FitPlaneGDT(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Points", new object[] { planeName, fittingType, outlierRejection, pointNames }, true);
                // The object returned is the same p passed to FitPlaneGDT; any other code is
                // reduced to null, so the specific error code is lost.
                if (result == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    return p;
                else
                    return null;
            }
            catch (Exception error)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + error.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Points", false);
                // An exception anywhere, including in the point-cloud selection, also yields null,
                // so a null result alone does not tell a failed fit from an exception.
                return null;
            }
        }
        /// <summary>
        /// This adds the plane-constraint lookup of the code-returning FitCircle; a non-plane
        /// feature or a null lookup result leaves planeUsed null and the fit runs without one.
        /// </summary>
        public API.Globals.Circle3d FitCircle(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, List<string> pointNames, bool PointOrPC, API.Globals.FeatureOffsets offsets)
        {
            try
            {
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Circle, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.Circle3d p = new API.Globals.Circle3d(fd);
                API.Globals.Plane3d planeUsed = null;
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType(string.Empty);
                }
                else
                {
                    // Here pointNames[0] names the point cloud; an empty or null list throws and
                    // ends in the catch, which returns null.
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                p.FeatureProperties.Offsets = offsets;
                var error = FeaturesModel.FitCircleGDT(p, planeUsed);
                FeaturesModel.Reset();
                // The argument array matches the point-list FitCircle in MainWindowM_fit and
                // leaves out PointOrPC and offsets.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, pointNames }, true);
                if (error == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    return p;
                else
                    return null;
            }
            catch (Exception error)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + error.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Points", false);
                return null;
            }
        }
        public API.Globals.Sphere FitSphere(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames, bool PointOrPC, API.Globals.FeatureOffsets offsets)
        {
            try
            {
                API.Globals.Sphere p = new API.Globals.Sphere(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Sphere, fittingType, outlierRejection, radiusConstraint, string.Empty));
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType(string.Empty);
                }
                else
                {
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                p.FeatureProperties.Offsets = offsets;
                // FitSphereGDT gets only the Sphere, with the offsets already set on it and the
                // points taken from the selection made above.
                var error = FeaturesModel.FitSphereGDT(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, true);
                if (error == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    return p;
                else
                    return null;
            }
            catch (Exception error)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + error.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Points", false);
                return null;
            }
        }
        public API.Globals.CylinderFeature FitCylinder(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames, bool PointOrPC, API.Globals.FeatureOffsets offsets)
        {
            try
            {
                API.Globals.CylinderFeature p = new API.Globals.CylinderFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cylinder, fittingType, outlierRejection, radiusConstraint, string.Empty));
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType(string.Empty);
                }
                else
                {
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                // As in the other methods here, offsets are set after selection and before the
                // fit, and the order of those two steps does not affect what the fit receives.
                p.FeatureProperties.Offsets = offsets;
                var error = FeaturesModel.FitCylinderGDT(p);
                FeaturesModel.Reset();
                // The command name is the same one the point-list FitCylinder in MainWindowM_fit
                // reports, so both appear under "Fit Cylinder to Points".
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, true);
                if (error == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    return p;
                else
                    return null;
            }
            catch (Exception error)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + error.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Points", false);
                return null;
            }
        }
        public API.Globals.SlotFeature FitSlot(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, List<string> pointNames, bool PointOrPC, API.Globals.FeatureOffsets offsets)
        {
            try
            {
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Slot, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.SlotFeature p = new API.Globals.SlotFeature(fd);
                API.Globals.Plane3d planeUsed = null;
                // Same plane lookup as FitCircle: only a Plane3d survives the as cast, and
                // anything else reaches FitSlotGDT as null.
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                if (PointOrPC)
                {
                    TreeModel.SetPointsToSelected(pointNames);
                    FeaturesModel.SetFitType(string.Empty);
                }
                else
                {
                    TreeModel.SetPointsinPCToSelected(pointNames[0]);
                }
                p.FeatureProperties.Offsets = offsets;
                // FitSlotGDT receives the slot, with its offsets set, and the possibly null plane.
                var error = FeaturesModel.FitSlotGDT(p, planeUsed);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, pointNames }, true);
                if (error == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    return p;
                else
                    return null;
            }
            catch (Exception error)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + error.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Points", false);
                // Null from the catch looks the same to callers as null from a non-success fit
                // code.
                return null;
            }
        }
    }
}
