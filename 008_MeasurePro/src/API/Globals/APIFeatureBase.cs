/*
 * Abstract base for the geometric features, such as circles, cylinders, cones, lines, points and
 * spheres, that are handled as nominal or measured items. It holds the state they all share:
 * details, fitting point ids, axis and normal, pairing with corresponding features, annotation
 * settings and report metadata. Each constructor calls Initialize first to set every default and
 * then copies in what it was given. A nominal feature may hold many measured partners, while a
 * measured one keeps at most one nominal. Reports take the rows from the derived
 * GenerateReportDetails and turn them into a WPF Grid and matching HTML row markup at the same
 * time. Most methods catch and log exceptions, then return false, null or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using System.Windows.Media;

using HPS;

using MathNet.Numerics.LinearAlgebra.Double;

using MeasurePro.DialoguesModels;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;


namespace API.Globals
{
    /// <summary>
    /// Derived types supply the geometry through the abstract members at the end, and this base
    /// keeps the shared state and the pairing and report logic built on top of it.
    /// </summary>
    [Serializable]
    public abstract class APIFeatureBase : IAPIDataType, IReportable, IAnnotationable
    {
        /// <summary>
        /// The constructors store a copy made with new FeatureDetails(...), but
        /// UpdateFeatureDetails stores the caller's instance itself. The report and pairing code
        /// reads the feature type, nominal or measured kind, name, RMS and GDT list from here.
        /// </summary>
        public FeatureDetails FeatureDetails { get; set; }

        /// <summary>
        /// The copy constructor assigns the source's dictionary rather than a new one, so the
        /// original and the copy share it and an edit through either one shows in both.
        /// </summary>
        public Dictionary<string, List<ulong>> PointsUsedForFittingFiltered { get; set; } = new();

        /// <summary>
        /// Shared with the source by the copy constructor in the same way as
        /// PointsUsedForFittingFiltered.
        /// </summary>
        public Dictionary<string, List<ulong>> PointsUsedForFitting { get; set; } = new();

        /// <summary>
        /// Initialize sets this to null and the FeatureDetails constructor then replaces it with a
        /// zero vector, so a feature built with the parameterless constructor has a null Axis until
        /// a setter fills it. GetFeatureAxisNormal returns this for cylinders, cones and lines.
        /// </summary>
        public Vector3D Axis { get; protected set; }
        public string AlignmentFrameName { get; set; }
        public string DevicePositionName { get; set; }
        public string CoordinateFrameName { get; set; }

        /// <summary>
        /// Set to null by Initialize and to a zero vector by the FeatureDetails constructor.
        /// InvertNormal, UpdateNormal and AverageNormals read it or replace it.
        /// </summary>
        public SpatialVector3d Normal { get; protected set; }

        // Corresponding Nominal or Measured Features
        public Dictionary<string, APIFeatureBase> CorrespondingNominalOrMeasuredFeatures { get; set; } = new();

        /// <summary>
        /// The copy constructor shares this instance with the source. The report renderer reads
        /// GDTToleranceLength and GDTToleranceAngle from it to decide between green and red cells.
        /// </summary>
        public FeatureProperties FeatureProperties { get; set; } = new();

        /// <summary>
        /// Set from the feature name at construction. The copy constructor falls back to
        /// FeatureDetails.FeatureName when the source's value is null or empty.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Defaults to true in Initialize, and the copy constructor does not carry over the
        /// source's value.
        /// </summary>
        public bool IsVisible { get; set; }

        public bool WasEdited { get; set; }

        public bool IsSavedInProject { get; set; }

        /// <summary>
        /// Initialize stamps DateTime.Now, and the copy constructor then overwrites it with the
        /// source's time so a copy keeps its original creation time.
        /// </summary>
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// Starts as an empty list, and the copy constructor does not copy it.
        /// </summary>
        public List<PointWeatherData> WeatherData { get; set; }

        /// <summary>
        /// True whenever the pairing dictionary has any entry, whichever kind this feature is. On a
        /// nominal feature it means at least one measured partner is attached.
        /// </summary>
        public bool HasNominal => CorrespondingNominalOrMeasuredFeatures.Count > 0;
        /// <summary>
        /// Initialize takes the default from the global DisplayAnnotations setting, and the copy
        /// constructor does not copy it.
        /// </summary>
        public bool IsAnnotationVisible { get; set; }
        public AnnotationMovement AnnotationMovement { get; set; }
        /// <summary>
        /// Stays empty until InitializeAnnotationFields assigns a template entry, and the copy
        /// constructor does not copy it.
        /// </summary>
        public Dictionary<ReportItemProperty, bool> AnnotationFields { get; set; } = new();

        /// <summary>
        /// The copy constructor turns a null or empty source value into string.Empty, so this
        /// property is never null after any constructor finishes without throwing.
        /// </summary>
        public string InstrumentName { get; set; } = string.Empty;

        /// <summary>
        /// Neither Initialize nor the copy constructor touches MirroredPlane or Mirrored, so both
        /// keep their C# defaults (null and false) on a new or copied feature.
        /// </summary>
        public Plane3d MirroredPlane { get; set; }
        public bool Mirrored { get; set; }

        /// <summary>
        /// If any step throws, the exception is logged at Debug level and the object keeps what was
        /// set before the failure, which includes at least the defaults from Initialize.
        /// </summary>
        public APIFeatureBase(FeatureDetails featureDetails)
        {
            try
            {
                // Initialize must run first because it overwrites FeatureDetails, Axis and Normal.
                // Running it after the assignments below would erase them.
                Initialize();
                FeatureDetails = new FeatureDetails(featureDetails);
                // Zero vectors replace the nulls that Initialize left, so code such as
                // GetFeatureAxisNormal can read components without a null check.
                Axis = new Vector3D(0, 0, 0);
                Normal = new SpatialVector3d(0, 0, 0);
                DisplayName = featureDetails.FeatureName;
            }
            catch (Exception e)
            {
                LogError.logger.Debug(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Debug(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Axis and Normal stay null here. InvertNormal then returns false, and
        /// GetFeatureAxisNormal for non-axis types logs an exception and returns null until a
        /// setter supplies them.
        /// </summary>
        public APIFeatureBase()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Debug(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Debug(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Copies the shared state from another feature. IsVisible, WasEdited, IsSavedInProject,
        /// WeatherData, IsAnnotationVisible, AnnotationFields, MirroredPlane and Mirrored are not
        /// copied; they keep the values from Initialize or their defaults.
        /// </summary>
        public APIFeatureBase(APIFeatureBase other)
        {
            try
            {
                Initialize();
                FeatureDetails = new FeatureDetails(other.FeatureDetails);
                // If other.Axis is null, Copy throws, and the catch leaves every property after
                // this line at its Initialize default.
                Axis = other.Axis.Copy();
                // These are reference assignments: the fitting point dictionaries are shared with
                // the source, not duplicated.
                PointsUsedForFitting = other.PointsUsedForFitting;
                PointsUsedForFittingFiltered = other.PointsUsedForFittingFiltered;
                AlignmentFrameName = other.AlignmentFrameName;
                DevicePositionName = other.DevicePositionName;
                CoordinateFrameName = other.CoordinateFrameName;

                // A source without a normal only produces a warning, and Normal stays null from
                // Initialize.
                if (other.Normal != null)
                {
                    Normal = other.Normal.Copy();
                }
                else
                {
                    LogError.logger.Warn("other.Normal is null");
                }

                // The pairings are cloned with DeepClone rather than shared, unlike the fitting
                // point dictionaries and FeatureProperties.
                CorrespondingNominalOrMeasuredFeatures = other.CorrespondingNominalOrMeasuredFeatures.DeepClone();

                // Shared reference, so tolerance edits on one feature are seen by the other.
                FeatureProperties = other.FeatureProperties;
                DisplayName = other.DisplayName;
                // Example: a source with DisplayName "" and FeatureName "Cyl1" gives the copy
                // DisplayName "Cyl1".
                if (string.IsNullOrEmpty(DisplayName))
                {
                    DisplayName = FeatureDetails.FeatureName;
                }

                // Copies the source's creation time over the DateTime.Now value that Initialize
                // stamped.
                CreationTime = other.CreationTime;
                // Cloned so that moving the copy's annotation does not move the source's
                // annotation.
                AnnotationMovement = other.AnnotationMovement.DeepClone();
                if (string.IsNullOrEmpty(other.InstrumentName))
                {
                    InstrumentName = string.Empty;
                }
                else
                {
                    InstrumentName = other.InstrumentName;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Debug(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Debug(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Resets every property to a known default and is called first by each constructor.
        /// CoordinateFrameName is not set here, so it stays null until assigned. If any step
        /// throws, the catch leaves the later properties at their property initializer values.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // This replacement FeatureDetails is discarded by constructors that are given one.
                // The parameterless constructor keeps it.
                FeatureDetails = new FeatureDetails();
                Axis = null;
                PointsUsedForFittingFiltered = new Dictionary<string, List<ulong>>();
                PointsUsedForFitting = new Dictionary<string, List<ulong>>();
                AlignmentFrameName = string.Empty;
                DevicePositionName = string.Empty;
                Normal = null;
                CorrespondingNominalOrMeasuredFeatures = new Dictionary<string, APIFeatureBase>();
                DisplayName = string.Empty;
                IsVisible = true;
                WasEdited = false;
                IsSavedInProject = false;
                CreationTime = DateTime.Now;
                // The collection expression creates a new empty List<PointWeatherData>.
                WeatherData = [];
                FeatureProperties = new FeatureProperties();
                AnnotationMovement = new AnnotationMovement();
                // Reads the global settings object, so building a feature depends on
                // MeasureProSetting.MPSettings being available.
                IsAnnotationVisible = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
                AnnotationFields = new Dictionary<ReportItemProperty, bool>();
                InstrumentName = string.Empty;
            }
            catch (Exception e)
            {
                LogError.logger.Debug(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Debug(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Loads the per-type annotation flags from
        /// AnnotationPropertiesViewModel.AnnotationTemplate. The feature type is matched to a
        /// ReportItemType through its name text.
        /// </summary>
        public void InitializeAnnotationFields()
        {
            try
            {
                // FeatureType.None has no template, so AnnotationFields keeps its current value.
                if (this.FeatureDetails.Featuretype == FeatureType.None)
                {
                    return;
                }
                ReportItemType ritype = this.FeatureDetails.Featuretype.ToString().ToEnumByName<ReportItemType>();
                // Assigns the template's own dictionary rather than a copy, so changing this
                // feature's AnnotationFields changes the template entry shared with every other
                // feature of the same type. A missing key throws KeyNotFoundException, which is
                // logged, and AnnotationFields stays unchanged.
                AnnotationFields = AnnotationPropertiesViewModel.AnnotationTemplate[ritype];
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns a converted clone and leaves this feature and its own partners untouched. With a
        /// null frame it returns the clone unconverted, and it returns null if cloning or
        /// conversion throws.
        /// </summary>
        public APIFeatureBase ConvertToCoordNew(CoordinateFrame coordinateFrame)
        {
            try
            {
                // The clone also carries the partner features, and it is those cloned partners
                // that are converted below, so the feature and its partners end up in the same
                // coordinate frame.
                APIFeatureBase apiObjResult = this.DeepClone<APIFeatureBase>();
                if (coordinateFrame != null)
                {
                    apiObjResult.ConvertToCoord(coordinateFrame);
                    foreach (APIFeatureBase apiObj in apiObjResult.CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        apiObj.ConvertToCoord(coordinateFrame);
                    }
                }
                else
                {
                    LogError.logger.Warn("coordinateFrame is Null");
                }

                return apiObjResult;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Negates the normal with the unary minus on SpatialVector3d. For example, (0, 0, 1)
        /// becomes (0, 0, -1). Returns false when Normal is null, and Axis is not touched in either
        /// case.
        /// </summary>
        public virtual bool InvertNormal()
        {
            try
            {
                if (Normal != null)
                {
                    Normal = -Normal;
                    return true;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Debug(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Debug(AppUtils.ExceptionStackTrace + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// -1 means the feature has no radius. Derived types that have one override this.
        /// </summary>
        public virtual double GetRadius() => -1;

        /// <summary>
        /// Default that changes nothing and reports success. Derived types override it to update
        /// themselves from a nominal feature.
        /// </summary>
        public virtual bool UpdateMeasureFeature(APIFeatureBase nominalFeature) => true;

        /// <summary>
        /// Passes the RMS, minimum and maximum deviation to FeatureDetails. A null FeatureDetails
        /// is logged, not thrown.
        /// </summary>
        public void UpdateFeatureStats(double rms, double minimumDeviation, double maximumDeviation)
        {
            try
            {
                FeatureDetails.UpdateFeatureStats(rms, minimumDeviation, maximumDeviation);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }
        /// <summary>
        /// Same as the three-value overload, but also passes on which nominal or measured kind the
        /// statistics belong to.
        /// </summary>
        public void UpdateFeatureStats(FeatureNominalType featureNominalType, double rms, double minimumDeviation, double maximumDeviation)
        {
            try
            {
                FeatureDetails.UpdateFeatureStats(featureNominalType, rms, minimumDeviation, maximumDeviation);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }
        /// <summary>
        /// Stores the caller's instance without copying, unlike the constructors, so later edits
        /// the caller makes to that object show up in this feature.
        /// </summary>
        public void UpdateFeatureDetails(FeatureDetails featureDetails)
        {
            try
            {
                FeatureDetails = featureDetails;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Passes a GDT result to FeatureDetails for it to record.
        /// </summary>
        public void UpdateFeatureStats(GDT gdt)
        {
            try
            {
                FeatureDetails.UpdateFeatureStats(gdt);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Passes a datum name to FeatureDetails for it to record.
        /// </summary>
        public void UpdateFeatureStats(string datumName)
        {
            try
            {
                FeatureDetails.UpdateFeatureStats(datumName);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Stores a copy so the caller's vector can be changed afterwards without affecting this
        /// feature. A null argument is ignored and the old normal is kept.
        /// </summary>
        public void UpdateNormal(SpatialVector3d normal)
        {
            try
            {
                if (normal != null)
                {
                    Normal = normal.Copy();
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Wraps a Vector3D in a new SpatialVector3d. Unlike the other overload, it has no null
        /// check, so a null argument goes to that constructor as is.
        /// </summary>
        public void UpdateNormal(Vector3D normal)
        {
            try
            {
                Normal = new SpatialVector3d(normal);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the component-wise mean of this normal and the argument without normalizing it.
        /// For example, (1, 0, 0) and (0, 1, 0) give (0.5, 0.5, 0), whose length is about 0.707,
        /// and opposite normals give (0, 0, 0). If either vector is null, the exception is logged
        /// and the vector from the parameterless constructor is returned.
        /// </summary>
        public SpatialVector3d AverageNormals(SpatialVector3d normal)
        {
            SpatialVector3d vec = new();
            try
            {
                // Each component becomes (a + b) / 2. For example, 0.6 and 0.8 give
                // (0.6 + 0.8) / 2 = 0.7. Signs are kept.
                vec.X = (Normal.X + normal.X) / 2;
                vec.Y = (Normal.Y + normal.Y) / 2;
                vec.Z = (Normal.Z + normal.Z) / 2;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return vec;
        }

        /// <summary>
        /// Same component-wise mean as AverageNormals but for the axis, also not normalized. A null
        /// Axis or argument is logged and returns the vector from the parameterless constructor.
        /// </summary>
        public Vector3D AverageAxis(Vector3D axis)
        {
            Vector3D axisVec = new();
            try
            {
                axisVec.x = (Axis.x + axis.x) / 2;
                axisVec.y = (Axis.y + axis.y) / 2;
                axisVec.z = (Axis.z + axis.z) / 2;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return axisVec;
        }

        /// <summary>
        /// Picks the direction that describes the feature: Axis for cylinders, cones and lines, and
        /// a Vector3D built from Normal for every other type. The Axis branch returns the stored
        /// instance, so changing the result changes the feature. For other types, a null Normal is
        /// logged and the method returns null.
        /// </summary>
        public Vector3D GetFeatureAxisNormal()
        {
            Vector3D featureVector = null;
            try
            {
                if (this.FeatureDetails.Featuretype == FeatureType.Cylinder || this.FeatureDetails.Featuretype == FeatureType.Cone || this.FeatureDetails.Featuretype == FeatureType.Line)
                {
                    featureVector = Axis;
                }
                else
                {
                    featureVector = new Vector3D(Normal.X, Normal.Y, Normal.Z);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return featureVector;
        }

        // GROUPED MEASURED
        public virtual bool AddOrUpdateMeasuredFeature(APIFeatureBase measuredFeature)
        {
            // Links a partner feature by its FeatureName. A nominal feature keeps one entry per
            // measured name and replaces an entry with the same name. A measured feature clears
            // the dictionary first, so it holds only the latest nominal. Example: a nominal
            // holding {"M1"} that receives "M2" holds {"M1", "M2"}, while a measured holding
            // {"N1"} that receives "N2" holds only {"N2"}. A feature that is neither kind stores
            // nothing but still returns true.
            bool result = false;
            try
            {
                // A null partner is rejected before its FeatureDetails is read.
                if (measuredFeature == null)
                {
                    return false;
                }

                // The public setter allows null to be assigned, so the dictionary is recreated
                // before use.
                if (CorrespondingNominalOrMeasuredFeatures == null)
                {
                    CorrespondingNominalOrMeasuredFeatures = new Dictionary<string, APIFeatureBase>();
                }
                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                {
                    // Dictionary.Add throws on an existing key, so the old entry is removed first.
                    // The result is that the new instance replaces the old one.
                    if (CorrespondingNominalOrMeasuredFeatures.ContainsKey(measuredFeature.FeatureDetails.FeatureName))
                    {
                        CorrespondingNominalOrMeasuredFeatures.Remove(measuredFeature.FeatureDetails.FeatureName);
                    }

                    CorrespondingNominalOrMeasuredFeatures.Add(measuredFeature.FeatureDetails.FeatureName, measuredFeature);
                }
                else if (FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    // Clearing first keeps at most one nominal on a measured feature.
                    // ReverseReportDetailsIfMeasured relies on this when it reads First().
                    CorrespondingNominalOrMeasuredFeatures.Clear();
                    CorrespondingNominalOrMeasuredFeatures.Add(measuredFeature.FeatureDetails.FeatureName, measuredFeature);
                }

                // Reached for every kind, including features that are neither nominal nor measured
                // and stored nothing.
                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Unlinks a measured partner by name, but only when this feature is nominal. On a measured
        /// feature, with an unknown name or with a null dictionary, nothing changes and the method
        /// still returns true.
        /// </summary>
        public virtual bool DeleteGroupedMeasuredFeature(string measuredFeaturename)
        {
            bool result = false;
            try
            {
                if (CorrespondingNominalOrMeasuredFeatures == null)
                {
                    return true;
                }

                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && CorrespondingNominalOrMeasuredFeatures.ContainsKey(measuredFeaturename))
                {
                    CorrespondingNominalOrMeasuredFeatures.Remove(measuredFeaturename);
                }

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Mirror of DeleteGroupedMeasuredFeature: it removes a nominal partner only when this
        /// feature is measured, and returns true when nothing matched.
        /// </summary>
        public virtual bool DeleteGroupedNominalFeature(string nominalFeaturename)
        {
            bool result = false;
            try
            {
                if (CorrespondingNominalOrMeasuredFeatures == null)
                {
                    return true;
                }

                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && CorrespondingNominalOrMeasuredFeatures.ContainsKey(nominalFeaturename))
                {
                    CorrespondingNominalOrMeasuredFeatures.Remove(nominalFeaturename);
                }

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Renames a linked partner in two places: the partner's own FeatureName and its dictionary
        /// key. An unknown oldName returns true with no change, and a null dictionary returns
        /// false. If newName is already a key, Add throws after the entry was renamed and removed;
        /// the catch logs it and the method returns false.
        /// </summary>
        public virtual bool RenameMeasuredFeature(string oldName, string newName)
        {
            bool result = false;
            try
            {
                if (CorrespondingNominalOrMeasuredFeatures == null)
                {
                    return false;
                }
                if (CorrespondingNominalOrMeasuredFeatures.ContainsKey(oldName))
                {
                    APIFeatureBase item = CorrespondingNominalOrMeasuredFeatures[oldName];
                    // The partner object itself is changed, so any other holder of that instance
                    // sees the new name too.
                    item.FeatureDetails.FeatureName = newName;
                    CorrespondingNominalOrMeasuredFeatures.Remove(oldName);
                    // Re-adding under the new key keeps the key equal to the partner's
                    // FeatureName, which AddOrUpdateMeasuredFeature and the delete methods use for
                    // lookups.
                    CorrespondingNominalOrMeasuredFeatures.Add(newName, item);
                }

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Builds the trailing report rows that every feature type shares: RMS, creation time,
        /// device position and coordinate frame, in that order. Each row is (feature name,
        /// property, label, null, text), so the value sits in the fifth slot where the renderer
        /// reads measured values. Any exception, including a template without one of these keys,
        /// discards the partial rows and returns an empty list.
        /// </summary>
        public static List<(string, ReportItemProperty, string, string, string)> GenerateLastReportDetails(APIFeatureBase feat)
        {
            List<(string name, ReportItemProperty prop, string s, string, string)> tempDetails = [];
            try
            {
                ReportItemType reportItemType = feat.FeatureDetails.Featuretype.ToString().ToEnumByName<ReportItemType>();
                // The template is found through the same name-based conversion as in
                // InitializeAnnotationFields. Its bool values choose which rows appear.
                Dictionary<ReportItemProperty, bool> template = ReportSettingsViewModel.ReportTemplates[reportItemType];

                // Points get no RMS row. The horizontal renderer accounts for this by placing the
                // Point's Distance slot before CreationTime instead of before RMS.
                if (feat.FeatureDetails.Featuretype != FeatureType.Point)
                {
                    if (template.ContainsKey(ReportItemProperty.RMS) && template[ReportItemProperty.RMS])
                    {
                        tempDetails.Add((feat.FeatureDetails.FeatureName, ReportItemProperty.RMS, Resources.ReportRMS, null, UnitsConverter.ConvertToSelectedLengthUnitAndToString(feat.FeatureDetails.RMS)));
                    }
                }

                // Unlike RMS, these three keys are read with the indexer, so a template that lacks
                // them throws and sends the method to the catch.
                if (template[ReportItemProperty.CreationTime])
                {
                    var culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                    tempDetails.Add((feat.FeatureDetails.FeatureName, ReportItemProperty.CreationTime, Resources.ReportCreationTime, null, feat.CreationTime.ToString(culture)));
                }

                if (template[ReportItemProperty.DevicePosition])
                {
                    tempDetails.Add((feat.FeatureDetails.FeatureName, ReportItemProperty.DevicePosition, Resources.DevicePosition, null, feat.DevicePositionName));
                }

                if (template[ReportItemProperty.CoordinateFrame])
                {
                    tempDetails.Add((feat.FeatureDetails.FeatureName, ReportItemProperty.CoordinateFrame, Resources.ReportCoordinateFrame, null, feat.CoordinateFrameName));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);

                tempDetails = [];
            }
            return tempDetails;
        }

        /// <summary>
        /// Only changes a measured feature's rows. It is called with ref so that the catch can
        /// replace the caller's list with an empty one.
        /// </summary>
        public void ReverseReportDetailsIfMeasured(ref List<(string, ReportItemProperty, string, string, string)> details)
        {
            try
            {
                // Nominal features, and features that are neither kind, return the list unchanged.
                if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    for (int i = 0; i < details.Count; i++)
                    {
                        var item = details[i];

                        // The four metadata rows are rebuilt from this feature's own values with
                        // the nominal slot cleared, whatever the rows held before.
                        if (item.Item2 == ReportItemProperty.RMS)
                        {
                            details[i] = (this.FeatureDetails.FeatureName, item.Item2, item.Item3, null, UnitsConverter.ConvertToSelectedLengthUnitAndToString(this.FeatureDetails.RMS));
                        }
                        else if (item.Item2 == ReportItemProperty.CreationTime)
                        {
                            var culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                            details[i] = (this.FeatureDetails.FeatureName, item.Item2, item.Item3, null, this.CreationTime.ToString(culture));
                        }
                        else if (item.Item2 == ReportItemProperty.DevicePosition)
                        {
                            details[i] = (this.FeatureDetails.FeatureName, item.Item2, item.Item3, null, this.DevicePositionName);
                        }
                        else if (item.Item2 == ReportItemProperty.CoordinateFrame)
                        {
                            details[i] = (this.FeatureDetails.FeatureName, item.Item2, item.Item3, null, this.CoordinateFrameName);
                        }
                        else
                        {
                            // Geometry rows are labeled "Nominal ; Measured" using the first
                            // partner, which AddOrUpdateMeasuredFeature keeps to a single entry on
                            // a measured feature. The horizontal renderer then uses this combined
                            // label to keep such rows on the same line.
                            if (CorrespondingNominalOrMeasuredFeatures.Count > 0)
                            {
                                item.Item1 = CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName + " ; " + this.FeatureDetails.FeatureName;
                            }

                            // item is a copy of the tuple, so even the unchanged Distance case has
                            // to be written back to put the new name into the list.
                            if (item.Item2 == ReportItemProperty.Distance)
                            {
                                details[i] = item;
                            }
                            else
                            {
                                // Swaps the fourth and fifth slots. Example: ("Cyl1", Diameter,
                                // "Diameter", "10.000", "10.020") with partner "Nom1" becomes
                                // ("Nom1 ; Cyl1", Diameter, "Diameter", "10.020", "10.000").
                                details[i] = (item.Item1, item.Item2, item.Item3, item.Item5, item.Item4);
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
                // On failure the caller gets an empty list, so no partly swapped rows are
                // rendered.
                details = new List<(string name, ReportItemProperty prop, string s, string, string)>();
            }
        }

        /// <summary>
        /// Renders this feature's report. When verticalOrHorizontal is true, each detail gets its
        /// own row. When it is false, each feature name gets one row with its properties across the
        /// columns. combineWithOthers adds columns for nominal, tolerance and deviation. Returns
        /// (null, null) on failure.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            try
            {
                if (GetCenter == null)
                {
                    return (null, null);
                }

                // The rows come from the derived type's GenerateReportDetails. The renderer
                // expects the layout it produces, for example vector properties as three
                // consecutive entries.
                return GenerateReportGridAndHTML(GenerateReportDetails(), verticalOrHorizontal, combineWithOthers);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }

            return (null, null);
        }
        #region ReportUtitility
        /// <summary>
        /// Builds a WPF Grid and an HTML string of the same cells in step. The HTML contains only
        /// the rows: each row opens with &lt;tr&gt;, each cell starts with &lt;td&gt; or a colored
        /// &lt;td bgcolor=...&gt;, and the caller has to wrap the rows in a table. Returns (null,
        /// null) if anything throws.
        /// </summary>
        private (Grid gridResult, string htmlResult) GenerateReportGridAndHTML(List<(string featureName, ReportItemProperty prop, string s, string nominalDistance, string distance)> details, bool verticalOrHorizontal, bool combineWithOthers)
        {
            try
            {
                Grid tempGrid = new();
                string gridHTML = "";
                var featureType = this.FeatureDetails.Featuretype.ToString().ToEnumByName<ReportItemType>();
                // Each color is defined twice, once as a WPF brush and once as an HTML cell tag.
                // RGB 181,234,136 is #B5EA88 and 249,140,137 is #F98C89, so both outputs show the
                // same shades.
                Brush tempTolGreenColor = new SolidColorBrush(Color.FromRgb(181, 234, 136));
                var tempTolGreenColorHTML = "<td bgcolor='#B5EA88'>";
                Brush tempOutsideTolRedColor = new SolidColorBrush(Color.FromRgb(249, 140, 137));
                var tempOutsideTolRedColorHTML = "<td bgcolor='#F98C89'>";

                // Vertical layout: column 0 holds the name and column 1 the label. When combining,
                // column 2 holds the nominal, 3 the measured value, 4 the tolerance and 5 the
                // deviation.
                if (verticalOrHorizontal)
                {
                    // Three columns when standalone and six when combined with nominal, tolerance
                    // and deviation.
                    for (int i = 0; i < (combineWithOthers ? 6 : 3); i++)
                    {
                        tempGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    int gridRowCounter = 0;
                    foreach (var detail in details)
                    {
                        tempGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                        MeasureProUtilities.AddLabelToGrid(tempGrid, detail.featureName, gridRowCounter, 0, true);
                        MeasureProUtilities.AddLabelToGrid(tempGrid, detail.s, gridRowCounter, 1, true);

                        // Cells are opened with <td> and not closed. HTML lets each next <td> or
                        // </tr> close the cell.
                        gridHTML += "<tr><td>" + detail.featureName + "<td>" + detail.s;

                        // nextCoulmn slides left when a slot is missing. Example: nominal null,
                        // distance "5.000" and combineWithOthers false put "5.000" in column 2.
                        // With combineWithOthers true, column 2 gets an empty placeholder and
                        // "5.000" goes in column 3.
                        int nextCoulmn = 2;
                        if (detail.nominalDistance != null)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, detail.nominalDistance, gridRowCounter, nextCoulmn, true);
                            gridHTML += "<td>" + detail.nominalDistance;
                            nextCoulmn++;
                        }
                        else if (combineWithOthers)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "", gridRowCounter, 2, true);
                            gridHTML += "<td>";
                            nextCoulmn++;
                        }

                        // When combining, the nominal step above has always advanced to column 3,
                        // so the fixed 3 in the placeholder branch below matches nextCoulmn.
                        if (detail.distance != null)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, detail.distance, gridRowCounter, nextCoulmn, true);
                            gridHTML += "<td>" + detail.distance;
                        }
                        else if (combineWithOthers)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "", gridRowCounter, 3, true);
                            gridHTML += "<td>";
                        }

                        if (combineWithOthers)
                        {
                            // ApexAngle rows are judged against the angle tolerance and every
                            // other row against the length tolerance. Both are converted to
                            // display units because the parsed cell text is already in display
                            // units.
                            var tolGDTFeature = detail.prop == ReportItemProperty.ApexAngle ? UnitsConverter.ConvertAngleToDisplay(this.FeatureProperties.GDTToleranceAngle) : UnitsConverter.ConvertLengthToDisplay(this.FeatureProperties.GDTToleranceLength);

                            // Deviation is measured minus nominal, and the cell turns red only
                            // when its absolute value exceeds the tolerance. Example: nominal
                            // "10.000", measured "10.030" and tolerance 0.020 give deviation
                            // 0.030, which is red. A deviation exactly equal to the tolerance
                            // stays green.
                            if (detail.nominalDistance != null && detail.distance != null)
                            {
                                double nominal = double.Parse(detail.nominalDistance);
                                double deviation = double.Parse(detail.distance) - nominal;
                                var color = tempTolGreenColor;
                                var html = tempTolGreenColorHTML;
                                if (Math.Abs(deviation) > tolGDTFeature)
                                {
                                    color = tempOutsideTolRedColor;
                                    html = tempOutsideTolRedColorHTML;
                                }
                                MeasureProUtilities.AddLabelToGrid(tempGrid, tolGDTFeature, gridRowCounter, 4, true, false, null, false);
                                gridHTML += "<td>" + tolGDTFeature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                MeasureProUtilities.AddLabelToGrid(tempGrid, deviation, gridRowCounter, 5, true, false, color, false);
                                gridHTML += html + deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                            }
                            else if (CorrespondingNominalOrMeasuredFeatures.Count > 0 && detail.distance != null && double.TryParse(detail.distance, out double d))
                            {
                                // Without a nominal value but with a partner, the measured number
                                // itself is shown as the deviation and compared with its sign, not
                                // its absolute value. Example: 0.015 against 0.020 is green, and
                                // 0.025 is red.
                                double num2 = d;
                                var color = tempTolGreenColor;
                                var html = tempTolGreenColorHTML;
                                if (d > tolGDTFeature)
                                {
                                    color = tempOutsideTolRedColor;
                                    html = tempOutsideTolRedColorHTML;
                                }
                                MeasureProUtilities.AddLabelToGrid(tempGrid, tolGDTFeature, gridRowCounter, 4, true, false, null, false);
                                gridHTML += "<td>" + tolGDTFeature.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                MeasureProUtilities.AddLabelToGrid(tempGrid, num2, gridRowCounter, 5, true, false, color, false);
                                gridHTML += html + num2.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                            }
                            else
                            {
                                // Rows that can't be judged get "NA" in both the tolerance and
                                // deviation columns so that the six columns stay aligned.
                                MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", gridRowCounter, 4, true);
                                gridHTML += "<td>" + "NA";
                                MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", gridRowCounter, 5, true);
                                gridHTML += "<td>" + "NA";
                            }
                        }

                        gridRowCounter++;
                        gridHTML += "</tr>";
                    }

                    // GDT rows follow the detail rows: first this feature's own GDT entries, then,
                    // for a nominal feature, each linked measured feature's entries labeled with
                    // that partner's name.
                    List<(string name, GDT gdt)> gdtList = [];
                    if (this.FeatureDetails.GDTList.Count > 0)
                    {
                        gdtList.AddRange(this.FeatureDetails.GDTList.Select(gdt => (this.FeatureDetails.FeatureName, gdt)));
                    }
                    if (this.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        foreach (var feat in CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            gdtList.AddRange(feat.FeatureDetails.GDTList.Select(gdt => (feat.FeatureDetails.FeatureName, gdt)));
                        }
                    }

                    foreach (var gdtDetail in gdtList)
                    {
                        tempGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                        MeasureProUtilities.AddLabelToGrid(tempGrid, gdtDetail.name, gridRowCounter, 0, true);
                        // The same GDT description is produced twice with a different flag for the
                        // grid and for the HTML. The code shown does not say how the two strings
                        // differ.
                        MeasureProUtilities.AddLabelToGrid(tempGrid, gdtDetail.gdt.ParamsToStringWithoutTol(false), gridRowCounter, 1, true);
                        gridHTML += "<tr><td>" + gdtDetail.name + "<td>" + gdtDetail.gdt.ParamsToStringWithoutTol(true);
                        if (combineWithOthers)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "", gridRowCounter, 2, true);
                            MeasureProUtilities.AddLabelToGrid(tempGrid, gdtDetail.gdt.Value.ConvertToSelectedLengthUnitAndToString(), gridRowCounter, 3, true);
                            // The allowed value is the tolerance plus the bonus tolerance, and
                            // both it and the value are compared before unit conversion. Example:
                            // tolerance 0.05 with bonus 0.01 gives 0.06, so a value of 0.07 is
                            // red.
                            double tolGDT = gdtDetail.gdt.Tolerance + gdtDetail.gdt.BonusTolerance;
                            MeasureProUtilities.AddLabelToGrid(tempGrid, tolGDT.ConvertToSelectedLengthUnitAndToString(), gridRowCounter, 4, true);
                            gridHTML += "<td><td>" + gdtDetail.gdt.Value.ConvertToSelectedLengthUnitAndToString() + "<td>" + tolGDT.ConvertToSelectedLengthUnitAndToString();
                            double num2 = gdtDetail.gdt.Value;
                            var color = tempTolGreenColor;
                            var html = tempTolGreenColorHTML;
                            if (num2 > tolGDT)
                            {
                                color = tempOutsideTolRedColor;
                                html = tempOutsideTolRedColorHTML;
                            }
                            MeasureProUtilities.AddLabelToGrid(tempGrid, num2.ConvertToSelectedLengthUnitAndToString(), gridRowCounter, 5, true, false, color);
                            gridHTML += html + num2.ConvertToSelectedLengthUnitAndToString();
                        }
                        else
                        {
                            // Standalone layout puts the GDT value in column 2, directly after the
                            // description.
                            MeasureProUtilities.AddLabelToGrid(tempGrid, gdtDetail.gdt.Value.ConvertToSelectedLengthUnitAndToString(), gridRowCounter, 2, true);
                            gridHTML += "<td>" + gdtDetail.gdt.Value.ConvertToSelectedLengthUnitAndToString();
                        }
                        gridHTML += "</tr>";
                        gridRowCounter++;
                    }
                }
                else
                {
                    // Horizontal layout: one row per feature name. displayProps is built to
                    // mirror, entry for entry, the properties the details list should contain, so
                    // that missing Distance slots can be filled with NA.
                    List<ReportItemProperty> displayProps = [];

                    var templateGrid = ReportSettingsViewModel.ReportTemplates[featureType];
                    // Fixed column order for the horizontal layout. Template keys that are not in
                    // this array are never shown.
                    ReportItemProperty[] order = {
                        ReportItemProperty.Center, ReportItemProperty.Apex, ReportItemProperty.Normal,
                        ReportItemProperty.Axis, ReportItemProperty.Diameter, ReportItemProperty.Height,
                        ReportItemProperty.Length, ReportItemProperty.Width, ReportItemProperty.DistanceToApex,
                        ReportItemProperty.ApexAngle, ReportItemProperty.RMS, ReportItemProperty.CreationTime,
                        ReportItemProperty.DevicePosition, ReportItemProperty.CoordinateFrame
                    };
                    // Collects the template's keys in the fixed order and stops once it has as
                    // many as the template holds. Example: a template {RMS, Center, Diameter}
                    // gives [Center, Diameter, RMS].
                    List<ReportItemProperty> templateProps = [];
                    for (int orderIndex = 0; templateProps.Count < templateGrid.Count && orderIndex < order.Length; orderIndex++)
                    {
                        if (templateGrid.ContainsKey(order[orderIndex]))
                        {
                            templateProps.Add(order[orderIndex]);
                        }
                    }

                    // For combined circle, cylinder, point and sphere reports, a Distance slot is
                    // expected ahead of RMS, or ahead of CreationTime for points, which have no
                    // RMS row.
                    bool casesForGDT = combineWithOthers && (this.FeatureDetails.Featuretype == FeatureType.Circle || this.FeatureDetails.Featuretype == FeatureType.Cylinder || this.FeatureDetails.Featuretype == FeatureType.Point || this.FeatureDetails.Featuretype == FeatureType.Sphere);

                    foreach (ReportItemProperty prop in templateProps)
                    {
                        if (casesForGDT)
                        {
                            // This insertion happens before the template flag check below, so the
                            // Distance slot is expected even when the RMS or CreationTime row
                            // itself is switched off.
                            if (prop == ReportItemProperty.RMS ||
                            (prop == ReportItemProperty.CreationTime && this.FeatureDetails.Featuretype == FeatureType.Point))
                            {
                                displayProps.Add(ReportItemProperty.Distance);
                            }
                        }

                        // Only properties switched on in the template are expected among the
                        // details.
                        if (templateGrid[prop])
                        {
                            // Vector properties come as three detail entries (x, y, z), so each is
                            // expected three times. This keeps displayProps[i] aligned with
                            // details[i].
                            if (prop == ReportItemProperty.Center || prop == ReportItemProperty.Apex || prop == ReportItemProperty.Normal || prop == ReportItemProperty.Axis)
                            {
                                displayProps.Add(prop);
                                displayProps.Add(prop);
                                displayProps.Add(prop);
                            }
                            else
                            {
                                displayProps.Add(prop);
                            }
                        }
                    }

                    // The row label starts as the first detail's name. An empty details list
                    // throws here, and the method returns (null, null).
                    string firstColumnText = details[0].featureName;
                    tempGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                    MeasureProUtilities.AddLabelToGrid(tempGrid, firstColumnText, 0, 0, true);
                    gridHTML += "<tr><td>" + firstColumnText;
                    // columnCount starts at 1 because column 0 holds the row label, and it returns
                    // to 1 on each new row.
                    int rowCount = 0, columnCount = 1;

                    int i = 0;
                    while (i < details.Count)
                    {
                        var item = details[i];
                        // A new row starts only when the name changes and is not contained in the
                        // current label. Example: after "Nom1 ; Cyl1", details named "Cyl1" stay
                        // on the same row, but after "Cyl1" a "Nom1 ; Cyl1" detail starts a new
                        // row. Because Contains matches any substring, a name such as "P1" also
                        // stays on a "P12" row.
                        if (item.featureName != firstColumnText)
                        {
                            if (!firstColumnText.Contains(item.featureName))
                            {
                                firstColumnText = item.featureName;
                                tempGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                                rowCount++;
                                MeasureProUtilities.AddLabelToGrid(tempGrid, item.featureName, rowCount, 0, true);
                                gridHTML += "</tr><tr><td>" + firstColumnText;
                                columnCount = 1;
                            }
                        }
                        // With no partner, a Distance slot that the details don't fill gets three
                        // NA cells. The current detail is still drawn after them, because there is
                        // no continue here.
                        if (this.CorrespondingNominalOrMeasuredFeatures.Count == 0
                            && details[i].prop != displayProps[i]
                            && displayProps[i] == ReportItemProperty.Distance)
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                            columnCount++;
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                            columnCount++;
                            MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                            columnCount++;
                            gridHTML += "<td>NA<td>NA<td>NA";
                        }
                        if (combineWithOthers)
                        {
                            // In combined mode a vector is drawn from three consecutive details:
                            // three nominal cells, three measured cells and three deviation cells.
                            // These nine columns come from details i, i+1 and i+2.
                            if (item.prop == ReportItemProperty.Center ||
                                item.prop == ReportItemProperty.Apex ||
                                item.prop == ReportItemProperty.Axis ||
                                item.prop == ReportItemProperty.Normal)
                            {
                                // Only the first component's nominal is checked, and the next two
                                // components are assumed to have theirs as well.
                                if (item.nominalDistance != null)
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, item.nominalDistance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + item.nominalDistance;
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, details[i + 1].nominalDistance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + details[i + 1].nominalDistance;
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, details[i + 2].nominalDistance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + details[i + 2].nominalDistance;
                                    columnCount++;
                                }
                                else if (combineWithOthers)
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    gridHTML += "<td><td><td>";
                                }
                                if (item.distance != null)
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, item.distance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + item.distance;
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, details[i + 1].distance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + details[i + 1].distance;
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, details[i + 2].distance, rowCount, columnCount, true);
                                    gridHTML += "<td>" + details[i + 2].distance;
                                    columnCount++;
                                }
                                else if (combineWithOthers)
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                    columnCount++;
                                    gridHTML += "<td><td><td>";
                                }
                                // Each of x, y and z is judged separately by absolute deviation
                                // against the length tolerance. This includes Normal and Axis
                                // components, which get no angle tolerance.
                                if (item.nominalDistance != null && item.distance != null)
                                {
                                    double nominal = double.Parse(item.nominalDistance);
                                    double deviation = double.Parse(item.distance) - nominal;
                                    double tol = UnitsConverter.ConvertLengthToDisplay(this.FeatureProperties.GDTToleranceLength);
                                    var color = tempTolGreenColor;
                                    var html = tempTolGreenColorHTML;
                                    if (Math.Abs(deviation) > tol)
                                    {
                                        color = tempOutsideTolRedColor;
                                        html = tempOutsideTolRedColorHTML;
                                    }
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, deviation, rowCount, columnCount, true, false, color, false);
                                    gridHTML += html + deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;

                                    nominal = double.Parse(details[i + 1].nominalDistance);
                                    deviation = double.Parse(details[i + 1].distance) - nominal;
                                    color = tempTolGreenColor;
                                    html = tempTolGreenColorHTML;
                                    if (Math.Abs(deviation) > tol)
                                    {
                                        color = tempOutsideTolRedColor;
                                        html = tempOutsideTolRedColorHTML;
                                    }
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, deviation, rowCount, columnCount, true, false, color, false);
                                    gridHTML += html + deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;

                                    nominal = double.Parse(details[i + 2].nominalDistance);
                                    deviation = double.Parse(details[i + 2].distance) - nominal;
                                    color = tempTolGreenColor;
                                    html = tempTolGreenColorHTML;
                                    if (Math.Abs(deviation) > tol)
                                    {
                                        color = tempOutsideTolRedColor;
                                        html = tempOutsideTolRedColorHTML;
                                    }
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, deviation, rowCount, columnCount, true, false, color, false);
                                    gridHTML += html + deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;
                                }
                                else
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    columnCount++;
                                    gridHTML += "<td>NA<td>NA<td>NA";
                                }

                                // Skips the y and z details that were already drawn. The continue
                                // also bypasses the i++ at the end of the loop.
                                i += 3;
                                continue;
                            }
                        }
                        // Distance and RMS rows put the measured text in one cell. When combining,
                        // the tolerance and a deviation cell follow, with the value compared by
                        // sign as in the vertical layout.
                        if (item.prop == ReportItemProperty.Distance || item.prop == ReportItemProperty.RMS) // Report GDT stuff
                        {
                            MeasureProUtilities.AddLabelToGrid(tempGrid, item.distance, rowCount, columnCount, true);
                            gridHTML += "<td>" + item.distance;
                            columnCount++;
                            if (combineWithOthers)
                            {
                                double tol = UnitsConverter.ConvertLengthToDisplay(this.FeatureProperties.GDTToleranceLength);
                                // Without a partner, or when the text does not parse as a number,
                                // the tolerance and deviation cells both show NA.
                                if (this.CorrespondingNominalOrMeasuredFeatures.Count > 0 && double.TryParse(item.distance, out double d1))
                                {
                                    double num1 = d1;
                                    var color = tempTolGreenColor;
                                    var html = tempTolGreenColorHTML;
                                    if (d1 > tol)
                                    {
                                        color = tempOutsideTolRedColor;
                                        html = tempOutsideTolRedColorHTML;
                                    }
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, tol, rowCount, columnCount, true, false, null, false);
                                    gridHTML += "<td>" + tol.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, num1, rowCount, columnCount, true, false, color, false);
                                    gridHTML += html + num1.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;
                                }
                                else
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    columnCount++;
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    columnCount++;
                                    gridHTML += "<td>NA<td>NA";
                                }
                            }
                        }
                        else if (item.prop == ReportItemProperty.CreationTime || item.prop == ReportItemProperty.DevicePosition || item.prop == ReportItemProperty.CoordinateFrame)
                        {
                            // Metadata rows get one cell with the nominal text if present and
                            // otherwise the measured text. Rows from GenerateLastReportDetails
                            // carry their value in the measured slot.
                            if (item.nominalDistance != null)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, item.nominalDistance, rowCount, columnCount, true);
                                gridHTML += "<td>" + item.nominalDistance;
                                columnCount++;
                            }
                            else if (item.distance != null)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, item.distance, rowCount, columnCount, true);
                                gridHTML += "<td>" + item.distance;
                                columnCount++;
                            }
                        }
                        else
                        {
                            // Every other scalar, and each vector component when not combining,
                            // gets nominal and measured cells. When combining, empty placeholders
                            // keep these columns aligned.
                            if (item.nominalDistance != null)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, item.nominalDistance, rowCount, columnCount, true);
                                gridHTML += "<td>" + item.nominalDistance;
                                columnCount++;
                            }
                            else if (combineWithOthers)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                gridHTML += "<td>";
                                columnCount++;
                            }

                            if (item.distance != null)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, item.distance, rowCount, columnCount, true);
                                gridHTML += "<td>" + item.distance;
                                columnCount++;
                            }
                            else if (combineWithOthers)
                            {
                                MeasureProUtilities.AddLabelToGrid(tempGrid, "", rowCount, columnCount, true);
                                gridHTML += "<td>";
                                columnCount++;
                            }

                            // Same tolerance choice and absolute deviation test as the vertical
                            // layout, but only the deviation cell is written; there is no separate
                            // tolerance column.
                            if (combineWithOthers)
                            {
                                var tolGDTFeature = item.prop == ReportItemProperty.ApexAngle ? UnitsConverter.ConvertAngleToDisplay(this.FeatureProperties.GDTToleranceAngle) : UnitsConverter.ConvertLengthToDisplay(this.FeatureProperties.GDTToleranceLength);

                                if (item.nominalDistance != null && item.distance != null)
                                {
                                    double nominal = double.Parse(item.nominalDistance);
                                    double deviation = double.Parse(item.distance) - nominal;
                                    var color = tempTolGreenColor;
                                    var html = tempTolGreenColorHTML;
                                    if (Math.Abs(deviation) > tolGDTFeature)
                                    {
                                        color = tempOutsideTolRedColor;
                                        html = tempOutsideTolRedColorHTML;
                                    }
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, deviation, rowCount, columnCount, true, false, color, false);
                                    gridHTML += html + deviation.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision);
                                    columnCount++;
                                }
                                else
                                {
                                    MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                                    gridHTML += "<td>NA";
                                    columnCount++;
                                }
                            }
                        }

                        i++;
                    }
                    // A Distance slot expected at the very end, with no partner to fill it, gets
                    // three NA cells after the loop.
                    if (this.CorrespondingNominalOrMeasuredFeatures.Count == 0 && displayProps.Last() == ReportItemProperty.Distance)
                    {
                        MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                        columnCount++;
                        MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                        columnCount++;
                        MeasureProUtilities.AddLabelToGrid(tempGrid, "NA", rowCount, columnCount, true);
                        columnCount++;
                        gridHTML += "<td>NA<td>NA<td>NA";
                    }
                    // Closes the last row, which the loop leaves open for further cells.
                    gridHTML += "</tr>";
                }

                return (tempGrid, gridHTML);
            }
            catch (Exception e)
            {
                LogError.logger.Error(AppUtils.ExceptionMessage + e.Message);
                LogError.logger.Error(AppUtils.ExceptionStackTrace + e.StackTrace);
            }
            return (null, null);
        }
        #endregion

        /// <summary>
        /// Implemented by each feature kind to reflect its geometry across the plane, returning an
        /// error code instead of throwing.
        /// </summary>
        public abstract MPError.ErrorCode MirrorFeature(Plane3d plane);

        public abstract string AllToString(string delimiter);

        public abstract ObservableCollection<string> AllToStringCollection();

        public abstract ObservableCollection<string> CollectionInfoToString();

        public abstract ObservableCollection<string> RadialOffsetInfoToString();

        public abstract ObservableCollection<string> PlanarOffsetInfoToString();

        internal abstract int _PointLocation(Point3D p);

        public abstract Point3D GetCenter();

        public abstract SpatialVector3d GetNormal();

        public abstract Vector3D GetAxis();

        public abstract void SetCenter(Point3D p);

        public abstract void SetNormal(SpatialVector3d n);

        public abstract void SetAxis(Vector3D a);

        /// <summary>
        /// Implemented by each feature kind to compare its radius with another feature's.
        /// </summary>
        public abstract double RadiusDifference(APIFeatureBase featureBase);

        public abstract bool ConvertToFrame(AlignmentFrame alignmentFrame);

        /// <summary>
        /// Called by ConvertToCoordNew on the clone and on each of its partners, so an
        /// implementation changes the instance it is called on.
        /// </summary>
        public abstract void ConvertToCoord(CoordinateFrame coordinateFrame);

        public abstract double DistanceTo(Point3D p);

        public abstract MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance);

        public abstract bool ReverseRadialOffset(bool direction);

        public abstract bool ReversePlanarOffset(bool direction);

        public abstract void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true);

        public abstract void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true);

        public abstract void AllToAnnotationString(SegmentKey keyToInsert, bool updateLocation = true);

        /// <summary>
        /// Implemented by each feature kind to supply numeric values per report property, each
        /// property mapping to a list of doubles.
        /// </summary>
        public abstract Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties();

        /// <summary>
        /// Supplies the rows that AllToReportGridAndHtml renders. Each tuple is (feature name,
        /// property, label, nominal text, measured text). Vector properties must come as three
        /// consecutive entries, and numeric texts must parse with double.Parse so that combined
        /// reports can compute deviations.
        /// </summary>
        public abstract List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails();
    }
}
