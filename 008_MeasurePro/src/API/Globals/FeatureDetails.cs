/*
 * Holds the state of one feature: deviation statistics, GD&T results, datum name, fitting
 * settings, type and name, and a record of a switch from measured to nominal. Every constructor
 * first runs Initialize to set defaults, then overwrites selected values. Assigning Featuretype
 * through its property recomputes HoopsSegmentKeyIdentifier, which keeps the type and the display
 * segment key in step. The UpdateFeatureStats and UpdateFeatureFittingDetails overloads each
 * overwrite one group of values, and UpdateFeatureNominalType can also push the new nominal type
 * to the Hoops segments. Constructors and most methods catch any exception and only log it, so a
 * failure leaves the object partly set instead of reaching the caller.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;

namespace API.Globals
{
    /// <summary>
    /// Runtime serialization covers the backing fields of every property, so each type held here,
    /// including the GDT entries in GDTList, must itself be serializable for an instance to
    /// serialize.
    /// </summary>
    [Serializable]
    public class FeatureDetails
    {
        /// <summary>
        /// Starts at 0.0 from Initialize and is changed only by the UpdateFeatureStats overloads
        /// and the copy constructor.
        /// </summary>
        public double RMS { get; private set; }
        public double MinimumDeviation { get; private set; }
        public double MaximumDeviation { get; private set; }
        /// <summary>
        /// One entry per GDT kind when filled through UpdateFeatureStats(GDT). The list overload
        /// and the copy constructor store the caller's list reference, so several objects can end
        /// up sharing and mutating one list.
        /// </summary>
        public List<GDT> GDTList { get; private set; }
        /// <summary>
        /// Defaults to External; the constructors that take a FittingType switch it to Internal
        /// when the fit is BestFit.
        /// </summary>
        public FeatureInSpaceOrientation FeatureInSpaceOrientation { get; set; }
        public string DatumName { get; private set; }
        /// <summary>
        /// Defaults to -1.0, both in Initialize and as the optional constructor argument, unless a
        /// caller supplies a value.
        /// </summary>
        public double RadiusConstraintValue { get; set; }
        public string PlaneConstraintUsedName { get; set; }

        private FeatureType _Featuretype;
        /// <summary>
        /// The setter calls UpdateHoopsSegmentKeyIdentifierBasedOnFeatureType, so any assignment
        /// through this property, including those in constructors and update methods, also replaces
        /// HoopsSegmentKeyIdentifier. Writing _Featuretype directly would skip that step.
        /// </summary>
        public FeatureType Featuretype { get { return _Featuretype; } private set { _Featuretype = value; UpdateHoopsSegmentKeyIdentifierBasedOnFeatureType(); } }
        public FittingType FeatureFittingType { get; private set; }
        public string FeatureName { get; set; }
        public bool IsColorMapAvailble { get; private set; }
        /// <summary>
        /// Normally derived from Featuretype; the copy constructor and Initialize assign it
        /// directly as well.
        /// </summary>
        public HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier { get; private set; }
        /// <summary>
        /// In this class only Initialize (0.0) and the copy constructor assign it.
        /// </summary>
        public double FittingConstraint { get; private set; }

        /// <summary>
        /// Maps the current Featuretype to its segment key. Line and Edge get keys here even though
        /// ConvertFeatureTypeToExtractFeaturesType maps them to None. The method has no exception
        /// handling of its own and is public, so callers can also use it to resync the key.
        /// </summary>
        public void UpdateHoopsSegmentKeyIdentifierBasedOnFeatureType()
        {
            switch (Featuretype)
            {
                case FeatureType.Circle:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_CIRCLE;
                    break;
                case FeatureType.Point:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_POINT;
                    break;
                case FeatureType.Plane:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_PLANE;
                    break;
                case FeatureType.Sphere:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_SPHERE;
                    break;
                case FeatureType.Cylinder:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_CYLINDER;
                    break;
                case FeatureType.Cone:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_CONE;
                    break;
                case FeatureType.Slot:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_SLOT;
                    break;
                case FeatureType.Rectangle:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_RECTANGLE;
                    break;
                case FeatureType.Line:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_LINE;
                    break;
                case FeatureType.Edge:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.FEATURE_EDGE;
                    break;
                // Covers FeatureType.None and any type not listed above. For example, a feature
                // built with the default constructor ends up with NONE.
                default:
                    HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.NONE;
                    break;
            }
        }
        /// <summary>
        /// Defaults to Measured; UpdateFeatureNominalType should be used when the change must also
        /// record the alignment frame.
        /// </summary>
        public FeatureNominalType FeatureNominalType { get; private set; }

        /// <summary>
        /// Also reset to String.Empty in Initialize, so the initializer and Initialize agree.
        /// </summary>
        public string NominalFeatureCADName { get; set; } = string.Empty;

        public string CorrespondingNominalName { get; set; } = string.Empty;

        /// <summary>
        /// Set true only by UpdateFeatureNominalType on a Measured to Nominal change, and cleared
        /// on the reverse change.
        /// </summary>
        public bool WasUpdatedFromMeasuredToNominal { get; set; }
        /// <summary>
        /// Holds the currentAlignmentFrame passed at the moment of a Measured to Nominal change; it
        /// is emptied again on Nominal to Measured.
        /// </summary>
        public string AlignmentNameWhenUpdatedFromMeasuredToNominal { get; set; }

        /// <summary>
        /// Produces a Measured, BestFit, External feature named "Feature" with type None and key
        /// NONE.
        /// </summary>
        public FeatureDetails()
        {
            try
            {
                Initialize();
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Every constructor calls this first, so fields not overwritten afterwards keep these
        /// defaults. Featuretype is assigned before HoopsSegmentKeyIdentifier; the setter already
        /// maps None to NONE, so the explicit NONE that follows agrees with it.
        /// </summary>
        private void Initialize()
        {
            try
            {
                RMS = 0.0;
                MinimumDeviation = 0.0;
                MaximumDeviation = 0.0;
                // A fresh list per instance, so a new feature never shares GDT results until a
                // list is assigned from outside.
                GDTList = new List<GDT>();
                FeatureInSpaceOrientation = FeatureInSpaceOrientation.External;
                DatumName = "";
                RadiusConstraintValue = -1.0;
                PlaneConstraintUsedName = "";
                // Goes through the property setter, so it also triggers the key mapping.
                Featuretype = FeatureType.None;
                FeatureFittingType = FittingType.BestFit;
                FeatureName = "Feature";
                IsColorMapAvailble = false;
                HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.NONE;
                FittingConstraint = 0.0;
                FeatureNominalType = FeatureNominalType.Measured;
                NominalFeatureCADName = String.Empty;
                CorrespondingNominalName = String.Empty;
                WasUpdatedFromMeasuredToNominal = false;
                AlignmentNameWhenUpdatedFromMeasuredToNominal = String.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The type is set after Initialize, so the key follows it. For example, Cylinder gives
        /// FEATURE_CYLINDER.
        /// </summary>
        public FeatureDetails(FeatureType featuretype)
        {
            try
            {
                Initialize();
                Featuretype = featuretype;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Same as the type constructor, but it also replaces the default name "Feature".
        /// </summary>
        public FeatureDetails(string featureName, FeatureType featuretype)
        {
            try
            {
                Initialize();
                Featuretype = featuretype;
                FeatureName = featureName;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Copies every public value from the source. If featureDetails is null, the first read
        /// throws NullReferenceException, which is logged, and the object keeps Initialize's
        /// defaults.
        /// </summary>
        public FeatureDetails(FeatureDetails featureDetails)
        {
            try
            {
                Initialize();
                this.RMS = featureDetails.RMS;
                this.MinimumDeviation = featureDetails.MinimumDeviation;
                this.MaximumDeviation = featureDetails.MaximumDeviation;
                // Shares the source's list instead of copying it, so GDT changes made through
                // either object show in both.
                this.GDTList = featureDetails.GDTList;
                this.DatumName = featureDetails.DatumName;
                // Assigning the type recomputes the key, but the next lines overwrite it with the
                // source's key. The copy therefore keeps the source key even where it differs from
                // the type mapping.
                this.Featuretype = featureDetails.Featuretype;
                this.FeatureFittingType = featureDetails.FeatureFittingType;
                this.FeatureName = featureDetails.FeatureName;
                this.IsColorMapAvailble = featureDetails.IsColorMapAvailble;
                this.HoopsSegmentKeyIdentifier = featureDetails.HoopsSegmentKeyIdentifier;
                this.FittingConstraint = featureDetails.FittingConstraint;
                this.FeatureNominalType = featureDetails.FeatureNominalType;
                this.RadiusConstraintValue = featureDetails.RadiusConstraintValue;
                this.PlaneConstraintUsedName = featureDetails.PlaneConstraintUsedName;
                this.NominalFeatureCADName = featureDetails.NominalFeatureCADName;
                this.CorrespondingNominalName = featureDetails.CorrespondingNominalName;
                this.WasUpdatedFromMeasuredToNominal = featureDetails.WasUpdatedFromMeasuredToNominal;
                this.AlignmentNameWhenUpdatedFromMeasuredToNominal = featureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal;
                this.FeatureInSpaceOrientation = featureDetails.FeatureInSpaceOrientation;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// FeatureInSpaceOrientation becomes Internal only for BestFit; any other fitting type
        /// keeps External from Initialize.
        /// </summary>
        public FeatureDetails(string featureName, FeatureType featuretype, FittingType fittingType)
        {
            try
            {
                Initialize();
                FeatureFittingType = fittingType;
                if (fittingType == FittingType.BestFit)
                {
                    this.FeatureInSpaceOrientation = FeatureInSpaceOrientation.Internal;
                }
                FeatureName = featureName;
                // Assigned last through the property, so the key reflects featuretype once the
                // constructor finishes.
                Featuretype = featuretype;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Sets the nominal type directly, without the Measured-to-Nominal bookkeeping done by
        /// UpdateFeatureNominalType.
        /// </summary>
        public FeatureDetails(string featureName, FeatureType featuretype, FeatureNominalType featureNominalType)
        {
            try
            {
                Initialize();
                FeatureNominalType = featureNominalType;
                FeatureName = featureName;
                Featuretype = featuretype;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// The full fitting constructor; radiusConstraintValue and planeConstraintValue fall back
        /// to -1.0 and an empty name when omitted.
        /// </summary>
        public FeatureDetails(string featureName, FeatureType featureType, FittingType featureFittingType, double outlierRejection, double radiusConstraintValue = -1.0,
                                string planeConstraintValue = "")
        {
            try
            {
                Initialize();
                Featuretype = featureType;
                FeatureFittingType = featureFittingType;
                // Same BestFit-to-Internal rule as the three-argument fitting constructor.
                if (featureFittingType == FittingType.BestFit)
                {
                    this.FeatureInSpaceOrientation = FeatureInSpaceOrientation.Internal;
                }
                FeatureName = featureName;
                // Restates the Measured default from Initialize, so a feature built here always
                // starts as Measured.
                FeatureNominalType = FeatureNominalType.Measured;
                RadiusConstraintValue = radiusConstraintValue;
                PlaneConstraintUsedName = planeConstraintValue;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Overwrites the three deviation statistics and leaves the nominal type and the GD&amp;T
        /// list as they are.
        /// </summary>
        public void UpdateFeatureStats(double rms, double minimumDeviation, double maximumDeviation)
        {
            try
            {
                RMS = rms;
                MinimumDeviation = minimumDeviation;
                MaximumDeviation = maximumDeviation;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Also sets the nominal type directly, bypassing the frame recording in
        /// UpdateFeatureNominalType.
        /// </summary>
        public void UpdateFeatureStats(FeatureNominalType featureNominalType, double rms, double minDeviation, double maxDeviation)
        {
            try
            {
                RMS = rms;
                MinimumDeviation = minDeviation;
                MaximumDeviation = maxDeviation;
                FeatureNominalType = featureNominalType;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Also renames the feature; no other feature with the same name is checked.
        /// </summary>
        public void UpdateFeatureStats(string featureName, FeatureNominalType featureNominalType, double rms, double minDeviation, double maxDeviation)
        {
            try
            {
                FeatureName = featureName;
                RMS = rms;
                MinimumDeviation = minDeviation;
                MaximumDeviation = maxDeviation;
                FeatureNominalType = featureNominalType;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }

        }

        /// <summary>
        /// Assigns Featuretype last through the property, so the segment key also changes to match
        /// featureType.
        /// </summary>
        public void UpdateFeatureStats(string featureName, FeatureType featureType, FeatureNominalType featureNominalType, double rms, double minDeviation, double maxDeviation)
        {
            try
            {
                FeatureName = featureName;
                RMS = rms;
                MinimumDeviation = minDeviation;
                MaximumDeviation = maxDeviation;
                FeatureNominalType = featureNominalType;
                Featuretype = featureType;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Searches for the first entry where gdt.EqualType returns true, replaces it, and returns.
        /// If none matches, gdt is appended. For example, updating a list that already holds a
        /// result of the same kind replaces that entry, while a new kind grows the list by one. If
        /// GDTList was set to null, the resulting exception is only logged.
        /// </summary>
        public void UpdateFeatureStats(GDT gdt)
        {
            try
            {
                for (int i = 0; i < this.GDTList.Count; i++)
                {
                    GDT _gdt = GDTList[i];
                    if (gdt.EqualType(_gdt))
                    {
                        GDTList[i] = gdt;
                        return;
                    }
                }
                GDTList.Add(gdt);
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }
        /// <summary>
        /// Stores the given reference as is; null is accepted, and the later per-item overload then
        /// fails and logs.
        /// </summary>
        public void UpdateFeatureStats(List<GDT> gdtList)
        {
            try
            {
                GDTList = gdtList;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Of the single-argument overloads, only this one takes a string, and it sets the datum
        /// name.
        /// </summary>
        public void UpdateFeatureStats(string datumName)
        {
            try
            {
                DatumName = datumName;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the constructors, this does not touch FeatureInSpaceOrientation, so the
        /// orientation stays as it was even when fittingType changes to BestFit.
        /// </summary>
        public void UpdateFeatureFittingDetails(string featureName, double outlierRejection, FeatureType featuretype,
                                                FittingType fittingType, double radiusConstraintValue, string planeConstraintUsedName)
        {
            try
            {
                FeatureName = featureName;
                Featuretype = featuretype;
                FeatureFittingType = fittingType;
                RadiusConstraintValue = radiusConstraintValue;
                PlaneConstraintUsedName = planeConstraintUsedName;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Updates name, type (and therefore the segment key) and fitting type, leaving the
        /// constraints unchanged.
        /// </summary>
        public void UpdateFeatureFittingDetails(string featureName, FeatureType featuretype, FittingType fittingType)
        {
            try
            {
                FeatureName = featureName;
                Featuretype = featuretype;
                FeatureFittingType = fittingType;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Renames and retypes the feature; the segment key follows through the property setter.
        /// </summary>
        public void UpdateFeatureFittingDetails(string featureName, FeatureType featuretype)
        {
            try
            {
                FeatureName = featureName;
                Featuretype = featuretype;
            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Only the two transitions between Measured and Nominal change the bookkeeping. Setting
        /// the same type again, or any other combination, leaves the recorded frame and flag as
        /// they were. For example, Measured to Nominal with frame "A" stores "A" and true, and a
        /// later Nominal to Measured clears them.
        /// </summary>
        public void UpdateFeatureNominalType(FeatureNominalType featureNominalType, bool updateHoops = false, string currentAlignmentFrame = "")
        {
            try
            {
                //was the feature originally measured data and now we are changing it to nominal?
                //Save the current frame at the time it took place
                if (this.FeatureNominalType == FeatureNominalType.Measured && featureNominalType == FeatureNominalType.Nominal)
                {
                    AlignmentNameWhenUpdatedFromMeasuredToNominal = currentAlignmentFrame;
                    WasUpdatedFromMeasuredToNominal = true;
                    LogError.logger.Info(FeatureName + ". Was changed from Measured To Nominal. AlignmentNameWhenUpdatedFromMeasuredToNominal: " + AlignmentNameWhenUpdatedFromMeasuredToNominal);
                }
                else if (FeatureNominalType == FeatureNominalType.Nominal && featureNominalType == FeatureNominalType.Measured)
                {
                    AlignmentNameWhenUpdatedFromMeasuredToNominal = string.Empty;
                    WasUpdatedFromMeasuredToNominal = false;
                }
                // Assigned after the checks because they must compare against the old value.
                FeatureNominalType = featureNominalType;
                // Updates the display segments that match the current key and name; because name
                // and key are read now, renaming or retyping first changes which segments are
                // targeted.
                if (updateHoops)
                    VisualizeUtilities.UpdateFeatureSegmentsFeatureNominalType(HoopsSegmentKeyIdentifier, FeatureName, FeatureNominalType);

            }
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
        }

        /// <summary>
        /// Each value is formatted as fixed-point with DisplayPrecision decimals in the current
        /// culture. For example, precision 3 turns an RMS of 0.01234 into "0.012". Maximum
        /// deviation is listed before minimum. If formatting throws, the method returns an empty
        /// string.
        /// </summary>
        public string StatsToString()
        {
            String str = String.Empty;
            try
            {
                str = String.Format("RMS: {0}  Max Dev: {1}  Min Dev: {2} ",
                                RMS.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()),
                                MaximumDeviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()),
                                MinimumDeviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
            } 
            catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
            return str;
        }

        /// <summary>
        /// Maps the type to its extraction kind. Line, Edge, None and any other unlisted type all
        /// give ExtractFeaturesEnum.None, so callers cannot tell them apart from this result.
        /// </summary>
        public ExtractFeaturesEnum ConvertFeatureTypeToExtractFeaturesType()
        {
            // Pre-set to None so an exception still returns a defined value.
            ExtractFeaturesEnum returnValue = ExtractFeaturesEnum.None;
            try
            {
                switch (Featuretype)
                {
                    case FeatureType.Circle:
                        returnValue = ExtractFeaturesEnum.Circle;
                        break;
                    case FeatureType.Point:
                        returnValue = ExtractFeaturesEnum.Point;
                        break;
                    case FeatureType.Sphere:
                        returnValue = ExtractFeaturesEnum.Sphere;
                        break;
                    case FeatureType.Cylinder:
                        returnValue = ExtractFeaturesEnum.Cylinder;
                        break;
                    case FeatureType.Cone:
                        returnValue = ExtractFeaturesEnum.Cone;
                        break;
                    case FeatureType.Slot:
                        returnValue = ExtractFeaturesEnum.Slot;
                        break;
                    case FeatureType.Rectangle:
                        returnValue = ExtractFeaturesEnum.Rectangle;
                        break;
                    case FeatureType.Plane:
                        returnValue = ExtractFeaturesEnum.Plane;
                        break;
                    default:
                        returnValue = ExtractFeaturesEnum.None;
                        break;
                }
            } catch (Exception ec)
            {
                LogError.logger.Error("Exception Message: " + ec.Message);
                LogError.logger.Error("Exception Stack Trace: " + ec.StackTrace);
            }
            return returnValue;

        }

        /// <summary>
        /// Delegates to the copy constructor, so the copy shares GDTList with this instance and
        /// keeps its segment key.
        /// </summary>
        private FeatureDetails Copy()
        {
            return new FeatureDetails(this);
        }
    }


}
