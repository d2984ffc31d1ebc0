/*
 * Holds one feature's settings for automatic feature extraction, GD&T tolerances and fitting, with
 * radial and planar offsets kept in a separate FeatureOffsets object. Every constructor and
 * UpdateFeatureProperties first calls Initialize. Initialize resets all properties and takes the
 * normal-vector display flag and the fitting type from the global MPSettings when it exists. The
 * caller then overlays values from another instance or from a JSON token. GetJObject writes the
 * form that the JToken constructor reads, so the two must change together. Failures are caught and
 * logged, never thrown, and whatever was set before the failing step stays set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.ServiceModel.Channels;
using MeasurePro.Utilities;

namespace API.Globals 
{
    [Serializable]
    public class FeatureProperties 
    {
        /// <summary>
        /// These initializers run before the constructor body, but every constructor calls
        /// Initialize, which assigns each property again, so the values in Initialize are the
        /// effective defaults.
        /// </summary>
        public bool NormalsInverted { set; get; }
        public bool DisplayAnnotations { set; get; } = true;
        public double GDTToleranceLength { set; get; } = 0.5;
        public double GDTToleranceAngle { set; get; } = 0.1;
        public double AutoFeatureExtractPointCloudSelectionConstraint { set; get; } = 1.0;
        public double SamplingSpacing { set; get; } = 1.0;
        public AutoFeatureExtractPCSelectionType AutoFeatureExtractPCSelectionType { get; set; } = AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity;
        /// <summary>
        /// Initialize replaces this list with a new empty one, so a reference held to the old list
        /// stops reflecting this instance after any constructor or UpdateFeatureProperties call.
        /// </summary>
        public List<string> AutoFeatureExtractPCSelectedNames { get; set; } = new List<string>();
        public FittingType AutoFeatureExtractFittingType { set;  get; }
        public double InnerFittingSelection { set; get; } = 2.0;
        public double OuterFittingSelection { set; get; } = 4.0;
        public bool ExtractLocalPlane { set; get; } = true;
        public double DepthSearchRadius { set; get; } = 1;
        public double DepthOffset { set; get; }
        public double EdgeSearchDistance { set; get; } = 1;
        public AutoFeatureExtractPCSelectionType LocalPlanePCSelectionType { get; set; } = AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity;
        public List<string> LocalPlanePCSelectedNames { get; set; } = new List<string>();
        public bool UseFilters { get; set; }
        public bool GivePlanePoints { get; set; }
        /// <summary>
        /// Can be null after copying or loading a source that had no offsets; the Update*Offset
        /// methods then only log an error.
        /// </summary>
        public FeatureOffsets Offsets { get; set; }
        public bool DisplayNormalVectorViz { get; set; }
        /// <summary>
        /// Has no initializer, so it is 0 until Initialize sets it to 5.
        /// </summary>
        public double OutlierRejection { get; set; }


        /// <summary>
        /// Defaults depend on the global MPSettings at the moment of construction, so an instance
        /// made before settings are loaded can differ from a later one in DisplayNormalVectorViz
        /// and AutoFeatureExtractFittingType.
        /// </summary>
        public FeatureProperties()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Resets every property and gives both name lists and Offsets fresh instances; the copy
        /// paths rely on the fresh lists so that their Add loops start from empty.
        /// </summary>
        private void Initialize()
        {
            try
            {
                NormalsInverted = false;
                DisplayAnnotations = true;
                GDTToleranceLength = 0.5;
                GDTToleranceAngle = 0.01;
                AutoFeatureExtractPointCloudSelectionConstraint = 1.0;
                SamplingSpacing = 1.0;
                AutoFeatureExtractPCSelectionType = AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity;
                AutoFeatureExtractFittingType = FittingType.Min;
                AutoFeatureExtractPCSelectedNames = new List<string>();
                InnerFittingSelection = 2.0;
                OuterFittingSelection = 4.0;
                ExtractLocalPlane = true;
                DepthSearchRadius = 1;
                DepthOffset = 0.0;
                EdgeSearchDistance = 1;
                LocalPlanePCSelectionType = AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity;
                LocalPlanePCSelectedNames = new List<string>();
                UseFilters = false;
                GivePlanePoints = false;
                OutlierRejection = 5;
                Offsets = new FeatureOffsets();
                // Without global settings the normal-vector display defaults to on, and the
                // fitting type keeps the Min set above.
                if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings != null)
                {
                    this.DisplayNormalVectorViz = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureProperties.DisplayNormalVectorViz;
                }
                else
                {
                    DisplayNormalVectorViz = true;
                }
                // If MPSettings exists but its FeatureProperties is null, the read above has
                // already thrown and this is skipped; since these reads come last, every other
                // default is already in place when the catch logs it.
                if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings != null)
                {
                    this.AutoFeatureExtractFittingType = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractFittingType;
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Copy constructor. The name lists are copied item by item, so later edits to either list
        /// do not reach the other. Offsets is copied into a new FeatureOffsets, so the
        /// Update*Offset methods on one do not change the other.
        /// </summary>
        public FeatureProperties(FeatureProperties copy)
        {
            try
            {
                // A null copy throws on the first read below, after Initialize has run, so the
                // instance is left with plain defaults.
                Initialize();
                NormalsInverted = copy.NormalsInverted;
                DisplayAnnotations = copy.DisplayAnnotations;
                GDTToleranceLength = copy.GDTToleranceLength;
                GDTToleranceAngle = copy.GDTToleranceAngle;
                AutoFeatureExtractPointCloudSelectionConstraint = copy.AutoFeatureExtractPointCloudSelectionConstraint;
                SamplingSpacing = copy.SamplingSpacing;
                AutoFeatureExtractPCSelectionType = copy.AutoFeatureExtractPCSelectionType;
                // Replaces the fitting type that Initialize may have taken from the global
                // settings.
                AutoFeatureExtractFittingType = copy.AutoFeatureExtractFittingType;
                InnerFittingSelection = copy.InnerFittingSelection;
                OuterFittingSelection = copy.OuterFittingSelection;
                ExtractLocalPlane = copy.ExtractLocalPlane;
                DepthSearchRadius = copy.DepthSearchRadius;
                DepthOffset = copy.DepthOffset;
                EdgeSearchDistance = copy.EdgeSearchDistance;
                LocalPlanePCSelectionType = copy.LocalPlanePCSelectionType;
                UseFilters = copy.UseFilters;
                GivePlanePoints = copy.GivePlanePoints;
                OutlierRejection = copy.OutlierRejection;
                if (copy.LocalPlanePCSelectedNames != null)
                {
                    // Initialize has just made this list empty, so the result holds exactly the
                    // source names, in source order.
                    foreach (string item in copy.LocalPlanePCSelectedNames)
                    {
                        this.LocalPlanePCSelectedNames.Add(item);
                    }
                }
                // A null source Offsets stays null here rather than becoming a default
                // FeatureOffsets.
                Offsets = copy.Offsets == null ? null : new FeatureOffsets(copy.Offsets.RadialOffset, copy.Offsets.RadialDirection, copy.Offsets.PlanarOffset, copy.Offsets.PlanarDirection);
                if (copy.AutoFeatureExtractPCSelectedNames != null)
                {
                    foreach (var item in copy.AutoFeatureExtractPCSelectedNames)
                    {
                        this.AutoFeatureExtractPCSelectedNames.Add(item);
                    }
                }
                else
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("copy.AutoFeatureExtractPCSelectedNames is null ");
                }
                // Assigned last, so the source's flag wins over the global value Initialize read.
                this.DisplayNormalVectorViz = copy.DisplayNormalVectorViz;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Every key is optional: a missing one keeps its Initialize default, so data lacking a key
        /// still loads. NormalsInverted and the two name lists are never read here and always start
        /// at their defaults.
        /// </summary>
        public FeatureProperties(JToken val)
        {
            try
            {
                this.Initialize();
                // A null token yields a fully default instance, which is still logged below.
                if (val != null)
                {

                    // The indexer returns null for an absent key, which is what each check tests.
                    // A value that cannot be converted, such as "abc" for a double, throws; the
                    // catch keeps the keys applied so far, leaves the later ones at their defaults
                    // and skips the Info log.
                    if (val["DisplayAnnotations"] != null)
                    {
                        this.DisplayAnnotations = val["DisplayAnnotations"].Value<bool>();
                    }
                    if (val["GDTToleranceLength"] != null)
                    {
                        this.GDTToleranceLength = val["GDTToleranceLength"].Value<double>();
                    }
                    if (val["GDTToleranceAngle"] != null)
                    {
                        this.GDTToleranceAngle = val["GDTToleranceAngle"].Value<double>();
                    }
                    if (val["AutoFeatureExtractPointCloudSelectionConstraint"] != null)
                    {
                        this.AutoFeatureExtractPointCloudSelectionConstraint = val["AutoFeatureExtractPointCloudSelectionConstraint"].Value<double>();
                    }
                    if (val["SamplingSpacing"] != null)
                    {
                        this.SamplingSpacing = val["SamplingSpacing"].Value<double>();
                    }
                    if (val["AutoFeatureExtractPCSelectionType"] != null)
                    {
                        // Enums are stored as JSON text inside a string value. GetJObject writes
                        // AllPointCloudsInVicinity as the name wrapped in its own quote
                        // characters, Value<string> returns that quoted text, and
                        // DeserializeObject parses it back to the enum. Because the member name is
                        // stored, renaming an enum member stops saved values from loading.
                        AutoFeatureExtractPCSelectionType = JsonConvert.DeserializeObject<AutoFeatureExtractPCSelectionType>(val["AutoFeatureExtractPCSelectionType"].Value<string>());
                    }
                    if (val["AutoFeatureExtractFittingType"] != null)
                    {
                        this.AutoFeatureExtractFittingType = JsonConvert.DeserializeObject<FittingType>(val["AutoFeatureExtractFittingType"].Value<string>());
                    }
                    if (val["Offsets"] != null)
                    {
                        // Offsets is also a string holding JSON, e.g.
                        // {"RadialOffset":0.0,"RadialDirection":false,"PlanarOffset":0.0,"PlanarDirection":false};
                        // a saved null is the text null, which deserializes to a null Offsets.
                        this.Offsets = JsonConvert.DeserializeObject<FeatureOffsets>(val["Offsets"].Value<string>());
                    }
                    if (val["InnerFittingSelection"] != null)
                    {
                        this.InnerFittingSelection = val["InnerFittingSelection"].Value<double>();
                    }
                    if (val["OuterFittingSelection"] != null)
                    {
                        this.OuterFittingSelection = val["OuterFittingSelection"].Value<double>();
                    }
                    if (val["ExtractLocalPlane"] != null)
                    {
                        this.ExtractLocalPlane = val["ExtractLocalPlane"].Value<bool>();
                    }
                    if (val["DepthSearchRadius"] != null)
                    {
                        this.DepthSearchRadius = val["DepthSearchRadius"].Value<double>();
                    }
                    if (val["DepthOffset"] != null)
                    {
                        this.DepthOffset = val["DepthOffset"].Value<double>();
                    }
                    if (val["LocalPlanePCSelectionType"] != null)
                    {
                        this.LocalPlanePCSelectionType = JsonConvert.DeserializeObject<AutoFeatureExtractPCSelectionType>(val["LocalPlanePCSelectionType"].Value<string>());
                    }
                    if (val["EdgeSearchDistance"] != null)
                    {
                        this.EdgeSearchDistance = val["EdgeSearchDistance"].Value<double>();
                    }
                    if (val["UseFilters"] != null)
                    {
                        this.UseFilters = val["UseFilters"].Value<bool>();
                    }
                    if (val["GivePlanePoints"] != null)
                    {
                        this.GivePlanePoints = val["GivePlanePoints"].Value<bool>();
                    }
                    if (val["DisplayNormalVectorViz"] != null)
                    {
                        this.DisplayNormalVectorViz = val["DisplayNormalVectorViz"].Value<bool>();
                    }
                    if (val["OutlierRejection"] != null)
                    {
                        this.OutlierRejection = val["OutlierRejection"].Value<double>();
                    }
                }
                // Reached only when every present key converted, since any exception jumps
                // straight to the catch.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info(ToString());
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Builds the object read back by the JToken constructor, so key names here and there must
        /// match. NormalsInverted and the selected-name lists are not written,
        /// so a save and load round trip resets them to their defaults.
        /// </summary>
        public JObject GetJObject()
        {
            JObject val = new JObject();
            val.Add("DisplayAnnotations", DisplayAnnotations);
            val.Add("GDTToleranceLength", GDTToleranceLength);
            val.Add("GDTToleranceAngle", GDTToleranceAngle);
            val.Add("AutoFeatureExtractPointCloudSelectionConstraint", AutoFeatureExtractPointCloudSelectionConstraint);
            val.Add("SamplingSpacing", SamplingSpacing);
            // With StringEnumConverter, SerializeObject returns the member name as JSON text with
            // its quotes, and that text is stored as a string value that the JToken constructor
            // unwraps with DeserializeObject.
            val.Add("AutoFeatureExtractPCSelectionType", JsonConvert.SerializeObject(AutoFeatureExtractPCSelectionType, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.StringEnumConverter() }));
            val.Add("AutoFeatureExtractFittingType", JsonConvert.SerializeObject(AutoFeatureExtractFittingType, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.StringEnumConverter() }));
            val.Add("InnerFittingSelection", InnerFittingSelection);
            val.Add("OuterFittingSelection", OuterFittingSelection);
            val.Add("ExtractLocalPlane", ExtractLocalPlane);
            val.Add("DepthSearchRadius", DepthSearchRadius);
            val.Add("LocalPlanePCSelectionType", JsonConvert.SerializeObject(LocalPlanePCSelectionType, new Newtonsoft.Json.JsonConverter[] { new Newtonsoft.Json.Converters.StringEnumConverter() }));
            val.Add("DepthOffset", DepthOffset);
            val.Add("EdgeSearchDistance", EdgeSearchDistance);
            val.Add("UseFilters", UseFilters);
            val.Add("GivePlanePoints", GivePlanePoints);
            // Written as JSON text rather than as a nested object, because the reader calls
            // Value<string> on this key before deserializing it.
            val.Add("Offsets", JsonConvert.SerializeObject(Offsets));
            val.Add("DisplayNormalVectorViz", DisplayNormalVectorViz);
            val.Add("OutlierRejection", OutlierRejection);
            return val;
        }

        /// <summary>
        /// Overwrites this instance from another. Initialize first clears both name lists, so the
        /// Add loops replace the lists rather than append to them. Offsets is copied into a
        /// new FeatureOffsets holding the source's offsets. A null name list in
        /// the source throws here, and the catch leaves the rest of the settings unset.
        /// </summary>
        public void UpdateFeatureProperties(FeatureProperties copy)
        {
            try
            {
                // Because Initialize runs first, a null copy throws on the next line and leaves
                // this instance reset to defaults, with its earlier values lost.
                Initialize();
                NormalsInverted = copy.NormalsInverted;
                DisplayAnnotations = copy.DisplayAnnotations;
                GDTToleranceLength = copy.GDTToleranceLength;
                GDTToleranceAngle = copy.GDTToleranceAngle;
                AutoFeatureExtractPointCloudSelectionConstraint = copy.AutoFeatureExtractPointCloudSelectionConstraint;
                SamplingSpacing = copy.SamplingSpacing;
                AutoFeatureExtractPCSelectionType = copy.AutoFeatureExtractPCSelectionType;
                AutoFeatureExtractFittingType = copy.AutoFeatureExtractFittingType;
                InnerFittingSelection = copy.InnerFittingSelection;
                OuterFittingSelection = copy.OuterFittingSelection;
                ExtractLocalPlane = copy.ExtractLocalPlane;
                DepthSearchRadius = copy.DepthSearchRadius;
                DepthOffset = copy.DepthOffset;
                EdgeSearchDistance = copy.EdgeSearchDistance;
                LocalPlanePCSelectionType = copy.LocalPlanePCSelectionType;
                UseFilters = copy.UseFilters;
                GivePlanePoints = copy.GivePlanePoints;
                OutlierRejection = copy.OutlierRejection;
                Offsets = copy.Offsets == null ? null : new FeatureOffsets(copy.Offsets.RadialOffset, copy.Offsets.RadialDirection, copy.Offsets.PlanarOffset, copy.Offsets.PlanarDirection);
                foreach (string item in copy.AutoFeatureExtractPCSelectedNames)
                {
                    this.AutoFeatureExtractPCSelectedNames.Add(item);
                }
                foreach (string item in copy.LocalPlanePCSelectedNames)
                {
                    this.LocalPlanePCSelectedNames.Add(item);
                }
                // Set last, so the source's flag overrides the global value that Initialize read.
                this.DisplayNormalVectorViz = copy.DisplayNormalVectorViz;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds one log line with 21 numbered placeholders that match the 21 arguments by
        /// position. Adding a field means adding both, since an index beyond the arguments throws
        /// FormatException, which the catch turns into an empty string.
        /// </summary>
        public override string ToString()
        {
            string outString = "";
            try
            {
                outString = string.Format("FeatureProperties:- NormalsInverted: {0}" +
                                          ",DisplayAnnotations: {1}" +
                                          ",GDTToleranceLength: {2}, GDTToleranceAngle: {3}, AutoFeatureExtractPointCloudSelectionConstraint {4} SamplingSpacing: {5}" +
                                          "AutoFeatureExtractPCSelectionType {6}, AutoFeatureExtractPCSelectedName: {7}, AutoFeatureExtractFittingType: {8}," +
                                          " InnerFittingSelection: {9}, OuterFittingSelection: {10},ExtractLocalPlane: {11}, DepthSearchRadius: {12}, DepthOffset: {13}, EdgeSearchDistance: {14}, LocalPlanePCSelectionType{15}, UseFilters:{16}, GivePlanePoints:{17}" +
                                          "LocalPlanePCSelectedNames:{18} , DisplayNormalVectorViz: {19}, Outlier Rejection: {20} \n",
                                          NormalsInverted, DisplayAnnotations, GDTToleranceLength.ToString(), GDTToleranceAngle.ToString(), AutoFeatureExtractPointCloudSelectionConstraint.ToString(),
                                          SamplingSpacing.ToString(), AutoFeatureExtractPCSelectionType.ToString(), AutoFeatureExtractPCSelectedNames.ToString2(","), AutoFeatureExtractFittingType.ToString(), InnerFittingSelection.ToString(), OuterFittingSelection.ToString(),
                                          ExtractLocalPlane.ToString(), DepthSearchRadius.ToString(), DepthOffset.ToString(), EdgeSearchDistance.ToString(), LocalPlanePCSelectionType.ToString(),
                                          UseFilters.ToString(), GivePlanePoints.ToString(), LocalPlanePCSelectedNames.ToString2(","), DisplayNormalVectorViz, OutlierRejection.ToString());
                           }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return outString;
        }

        /// <summary>
        /// Changes the Offsets instance in place. If Offsets is null, the exception is only
        /// logged and nothing changes.
        /// </summary>
        public void UpdateRadialOffset(double offset)
        {
            try
            {
                Offsets.RadialOffset = offset;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Like UpdateRadialOffset, edits Offsets in place and only logs when Offsets is null.
        /// </summary>
        public void UpdateRadialOffsetDirection(bool direction)
        {
            try
            {
                Offsets.RadialDirection = direction;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same null-Offsets handling as the radial setters; only the planar distance changes.
        /// </summary>
        public void UpdatePlanarOffset(double offset)
        {
            try
            {
                Offsets.PlanarOffset = offset;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same null-Offsets handling; only the planar direction flag changes.
        /// </summary>
        public void UpdatePlanarOffsetDirection(bool direction)
        {
            try
            {
                Offsets.PlanarDirection = direction;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Plain holder for the two offsets and their direction flags. Newtonsoft's DeserializeObject
    /// builds it through the parameterless constructor and then sets these properties by name, so
    /// renaming one drops that value from saved JSON and leaves the constructor default.
    /// </summary>
    [Serializable]
    public class FeatureOffsets
    {
        public double RadialOffset { get; set; }
        public bool RadialDirection { get; set; }
        public double PlanarOffset { get; set; }
        public bool PlanarDirection { get; set; }
        public FeatureOffsets()
        {
            RadialOffset = 0.0;
            RadialDirection = false;
            PlanarOffset = 0.0;
            PlanarDirection = false;
        }

        public FeatureOffsets(double radialOffset, bool radialDirection, double planarOffset, bool planarDirection)
        {
            this.RadialOffset = radialOffset;
            this.RadialDirection = radialDirection;
            this.PlanarOffset = planarOffset;
            this.PlanarDirection = planarDirection;
        }
    }
}
