/*
 * Wraps each geometric fit (plane, circle, sphere, cylinder, slot, line and cone) as a command.
 * Each command builds a feature object from the caller's settings, puts the chosen points into
 * TreeModel's selection, runs the matching FeaturesModel fit and reports the outcome to
 * MeasureProCommandManager. The point-list overloads select the named points and pass an empty
 * string to SetFitType. The group overloads select a group's points and pass the group name
 * instead. Every method starts from MP_TASK_FAILED and overwrites it with the fit's code; on an
 * exception it logs the message and stack trace and reports the command with false. Apart from the
 * first FitCone, every method calls FeaturesModel.Reset once its fit returns.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MeasurePro.Models
{
    public partial class MainWindowM
    {
        #region Functions
        /// <summary>
        /// Unlike every other method here, this overload touches neither TreeModel's selection nor
        /// FeaturesModel's fit type, and it never calls Reset, so the cone fit runs against
        /// whatever selection and fit type earlier calls left in place; it is also reported as "Fit
        /// Cone" rather than under a "to Points" or "to Group" name.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitCone(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint)
        {
            // Because the result starts as a failure code, an exception thrown before FitCone
            // returns still makes the method return MP_TASK_FAILED; an exception thrown after it,
            // inside CommandFinished, returns the fit's own code even though the command was then
            // reported with false.
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only circle and slot fits pass a plane-constraint name; this feature, like the
                // plane, sphere, cylinder and line features in this file, passes string.Empty in
                // that last FeatureDetails slot.
                API.Globals.ConeFeature p = new API.Globals.ConeFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cone, fittingType, outlierRejection, radiusConstraint, string.Empty));
                error = FeaturesModel.FitCone(p);
                // The argument array lists the parameters in declaration order, so it has to be
                // kept in step with the signature when a parameter is added or moved.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone", new object[] { circleName, fittingType, outlierRejection, radiusConstraint }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // This two-argument form of CommandFinished records no arguments, only that the
                // command ended with false.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone", false);
            }
            return error;
        }

        //fit plane to points
        public Utilities.ErrorHandle.MPError.ErrorCode FitPlane(string planeName, API.Globals.FittingType fittingType, double outlierRejection, List<string> pointNames)
        {
            // The point-list and group FitPlane overloads differ only in their last parameter
            // type, so a literal null there matches both List<string> and string and the call does
            // not compile until it is cast.
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Plane and line features take no radius, so 0 fills the radius-constraint slot
                // alongside the empty plane-constraint name.
                API.Globals.Plane3d p = new API.Globals.Plane3d(new API.Globals.FeatureDetails(planeName, API.Globals.FeatureType.Plane, fittingType, outlierRejection, 0, string.Empty));
                // pointNames is never passed to FeaturesModel, so selecting them in TreeModel
                // before the fit is the only way this method hands them on; swapping this line
                // below the fit call would fit the previous selection.
                TreeModel.SetPointsToSelected(pointNames);
                // The point-list overloads pass an empty fit type, while the group overloads pass
                // the group name at this step.
                FeaturesModel.SetFitType(string.Empty);
                error = FeaturesModel.FitPlane(p, true);
                // Reset runs only when the fit call returns; an exception from the selection or
                // the fit skips it, and the catch block does not call it either.
                FeaturesModel.Reset();
                // This is the same command name, "Fit Plane to Points", that the offsets-taking
                // FitPlane in MainWindowM_fit_param.cs reports.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Points", new object[] { planeName, fittingType, outlierRejection, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Points", false);
            }
            // The return value is the fit's code, or MP_TASK_FAILED when an exception was thrown
            // before the fit returned.
            return error;
        }
        /// <summary>
        /// Circle and slot are the only fits here that take a plane constraint; the named plane is
        /// resolved and handed to the fit alongside the circle.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitCircle(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The lookup below reads fd.PlaneConstraintUsedName rather than planeConstraint,
                // so whatever FeatureDetails stores for that name is what gets looked up.
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Circle, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.Circle3d p = new API.Globals.Circle3d(fd);
                API.Globals.Plane3d planeUsed = null;
                // GetFeature runs only for a non-empty name, and the as cast turns a feature of
                // any other type, or a null result, into null, so those cases reach FitCircle
                // exactly like no constraint at all.
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                // FitCircle receives planeUsed whether or not it was found; only the circle object
                // and the optional plane travel as arguments, the points come from the selection.
                error = FeaturesModel.FitCircle(p, planeUsed);
                FeaturesModel.Reset();
                // The argument array includes planeConstraint as passed in, not the resolved plane
                // object.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Points", false);
            }
            return error;
        }
        /// <summary>
        /// Sphere, cylinder and cone fits share one shape: a radius constraint, no plane constraint
        /// and a fit call that takes only the feature.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitSphere(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Sphere p = new API.Globals.Sphere(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Sphere, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                // FitSphere gets only the Sphere object, so the points selected two lines above
                // are its sole link to pointNames.
                error = FeaturesModel.FitSphere(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Points", false);
            }
            return error;
        }
        /// <summary>
        /// circleName fills the same first FeatureDetails slot that planeName fills in FitPlane;
        /// the name is reused for sphere, cylinder, slot, line and cone features too.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitCylinder(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The radius constraint is handed to FeatureDetails unchanged; no range check
                // happens here, so 0 or a negative value reaches the fit as given.
                API.Globals.CylinderFeature p = new API.Globals.CylinderFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cylinder, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                error = FeaturesModel.FitCylinder(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Points", false);
            }
            return error;
        }
        /// <summary>
        /// This follows FitCircle step for step, with FeatureType.Slot, a SlotFeature and
        /// FeaturesModel.FitSlot in place of the circle types.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitSlot(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Slot, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.SlotFeature p = new API.Globals.SlotFeature(fd);
                API.Globals.Plane3d planeUsed = null;
                // Same plane lookup as FitCircle: a non-plane feature or a null result leaves
                // planeUsed null, and FitSlot still runs.
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                error = FeaturesModel.FitSlot(p, planeUsed);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Points", false);
            }
            return error;
        }
        /// <summary>
        /// A line takes neither a radius nor a plane constraint, so 0 and string.Empty fill those
        /// slots as they do in FitPlane.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitLine(string circleName, API.Globals.FittingType fittingType, double outlierRejection, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Segment3d p = new API.Globals.Segment3d(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Line, fittingType, outlierRejection, 0, string.Empty));
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                // FitLine gets only the Segment3d, so the selected points are what it fits.
                error = FeaturesModel.FitLine(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Line to Points", new object[] { circleName, fittingType, outlierRejection, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Line to Points", false);
            }
            return error;
        }
        /// <summary>
        /// As with FitPlane, a literal null for pointNames matches both this overload and the group
        /// FitCone, so that call is ambiguous until cast.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode FitCone(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, List<string> pointNames)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.ConeFeature p = new API.Globals.ConeFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cone, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetPointsToSelected(pointNames);
                FeaturesModel.SetFitType(string.Empty);
                // Unlike the first FitCone, this call is preceded by an explicit selection and fit
                // type and followed by Reset.
                error = FeaturesModel.FitCone(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone to Points", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, pointNames }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone to Points", false);
            }
            return error;
        }
        //fit plane to groups
        public Utilities.ErrorHandle.MPError.ErrorCode FitPlane(string planeName, API.Globals.FittingType fittingType, double outlierRejection, string groupName)
        {
            // The group overloads differ from the point-list ones only in the selection call, the
            // value passed to SetFitType and the command name.
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Plane3d p = new API.Globals.Plane3d(new API.Globals.FeatureDetails(planeName, API.Globals.FeatureType.Plane, fittingType, outlierRejection, 0, string.Empty));
                // The group's points are selected by name, and the same groupName then goes to
                // SetFitType, where the point-list overloads pass an empty string.
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                error = FeaturesModel.FitPlane(p, true);
                FeaturesModel.Reset();
                // The group name takes the place in the argument array where the point overload
                // records its list.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Group", new object[] { planeName, fittingType, outlierRejection, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Plane to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitCircle(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Circle, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.Circle3d p = new API.Globals.Circle3d(fd);
                API.Globals.Plane3d planeUsed = null;
                // Same plane lookup as the point-list FitCircle: a non-plane feature or a null
                // result leaves planeUsed null.
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                TreeModel.SetGroupPointsToSelected(groupName);
                // The fit type is set after the plane lookup, so GetFeature runs before
                // FeaturesModel's fit type changes.
                FeaturesModel.SetFitType(groupName);
                error = FeaturesModel.FitCircle(p, planeUsed);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Group", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Circle to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitSphere(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Sphere p = new API.Globals.Sphere(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Sphere, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                // FitSphere gets only the Sphere object, so the group's points reach it through
                // the selection made two lines above.
                error = FeaturesModel.FitSphere(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Group", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception from selection, fit type, fit or Reset ends here, and the method
                // then returns MP_TASK_FAILED unless the fit had already returned a code.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Sphere to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitCylinder(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.CylinderFeature p = new API.Globals.CylinderFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cylinder, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                // This uses the same FeaturesModel.FitCylinder call as the point-list overload;
                // only the selection source and fit type set before it differ.
                error = FeaturesModel.FitCylinder(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Group", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cylinder to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitSlot(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.FeatureDetails fd = new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Slot, fittingType, outlierRejection, radiusConstraint, planeConstraint);
                API.Globals.SlotFeature p = new API.Globals.SlotFeature(fd);
                API.Globals.Plane3d planeUsed = null;
                if (fd.PlaneConstraintUsedName != "")
                {
                    planeUsed = FeaturesModel.GetFeature(fd.PlaneConstraintUsedName) as API.Globals.Plane3d;
                }
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                // planeUsed may be null here, and FitSlot is called with it either way.
                error = FeaturesModel.FitSlot(p, planeUsed);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Group", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Slot to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitLine(string circleName, API.Globals.FittingType fittingType, double outlierRejection, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Segment3d p = new API.Globals.Segment3d(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Line, fittingType, outlierRejection, 0, string.Empty));
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                // The line fit reads the group's points from the selection, as every group
                // overload does.
                error = FeaturesModel.FitLine(p);
                FeaturesModel.Reset();
                // The outcome is reported with the returned code, so a failed fit is reported as
                // failed.
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Line to Group", new object[] { circleName, fittingType, outlierRejection, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Line to Group", false);
            }
            return error;
        }
        public Utilities.ErrorHandle.MPError.ErrorCode FitCone(string circleName, API.Globals.FittingType fittingType, double outlierRejection, double radiusConstraint, string groupName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode error = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.ConeFeature p = new API.Globals.ConeFeature(new API.Globals.FeatureDetails(circleName, API.Globals.FeatureType.Cone, fittingType, outlierRejection, radiusConstraint, string.Empty));
                TreeModel.SetGroupPointsToSelected(groupName);
                FeaturesModel.SetFitType(groupName);
                // This is the same fit call as the point-list FitCone, with the group's points
                // selected and groupName set as the fit type.
                error = FeaturesModel.FitCone(p);
                FeaturesModel.Reset();
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone to Group", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, groupName }, error);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Fit Cone to Group", false);
            }
            // The code returned is the fit's own code, or MP_TASK_FAILED when an exception came
            // before FitCone returned.
            return error;
        }
        #endregion
    }
}
