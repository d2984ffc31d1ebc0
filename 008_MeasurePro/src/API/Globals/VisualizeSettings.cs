/*
 * Holds the visualizer options and moves them between a Newtonsoft JSON token and this object.
 * Initialize sets the defaults. The JToken constructor calls it first and then overwrites only the
 * keys that are present, so absent keys keep their defaults. GetJObject writes 22 keys, and the
 * token constructor reads back every one of them under the same name. Booleans and numbers travel
 * as native JSON values, while enums and PointColor values travel as JSON text stored inside a
 * string value, encoded by JsonConvert on write and decoded on read. Failures while setting
 * defaults, parsing or formatting are logged through LogError and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    /// <summary>
    /// Class to store Settings related to Visualize
    /// </summary>
    [System.Serializable]
    public class VisualizeSettings : IAPISettings
    {
        /// <summary>
        ///  Settings to use AutoFitView Status for all Measure Pro
        /// to prevent Auto fit view for all the scanning.
        /// </summary>
        public bool DisableAutoFitViewWhileScanningSettings { get; set; }

        /// <summary>
        /// Use Diffikerent Color For Point Cloud
        /// </summary>
        public bool UseDifferentColorForPC { get; set; }

        /// <summary>
        /// Use True RGb color for Byte image Values
        /// </summary>
        public bool TrueColorForPointCloudsSettings { get; set; }

        /// <summary>
        /// Color map used for PointCloud colors
        /// </summary>
        public PCColorMapTypes PointCloudColorMapOptions { get; set; }

        /// <summary>
        /// Minimum Range CADInspectionColorMap
        /// </summary>
        public double CADInspectionColorMapMin { get; set; }

        /// <summary>
        /// Maximum Range CADInspectionColorMap
        /// </summary>
        public double CADInspectionColorMapMax { get; set; }

        /// <summary>
        /// VizBackground Color1
        /// </summary>
        public PointColor VizBackgroundColor1 { get; set; }
        
        /// <summary>
        /// VizBackground Color2
        /// </summary>
        public PointColor VizBackgroundColor2 { get; set; }

        /// <summary>
        /// Gradient or Solid Color Enable Disable Flag
        /// </summary>
        public bool VizBackgroundGradientColor { get; set; }

        /// <summary>
        /// Normals Color of Point Cloud
        /// </summary>
        public PointColor PointCloudNormalsColor { get; set; } = new PointColor(64, 63, 63, ColorFormat.EightBitImage);

        /// <summary>
        /// Highlighted Color of Point Cloud when selected.
        /// </summary>
        public PointColor PointCloudSelectedHighlightColor { get; set; } = new PointColor(204, 102, 0, ColorFormat.EightBitImage);

        /// <summary>
        /// Display Annotations In Basic or Dtaa Tyep Mode
        /// </summary>
        public AnnotationDisplaySettings AnnotationStyle { get; set; }

        /// <summary>
        /// Display Annotations In Small or Large Mode
        /// </summary>
        public AnnotationSizeSettings AnnotationSize { get; set; }

        /// <summary>
        /// Visibiltiy of WIreframe
        /// </summary>
        public bool WireFrameVisible { get; set; }

        /// <summary>
        /// Conrols the Setting for Normals Display(s)
        /// </summary>
        public NormalLinesDisplaySettings NormalLinesDisplaySettings { get; set; }

        /// <summary>
        /// Length of the Normal Lines in Scale
        /// </summary>
        public float NormalLinesVizLength { get; set; } = 0.5f;


        /// <summary>
        /// Default Color for Scans
        /// </summary>
        public PointColor PointCloudDefaultColor { get; set; } = new PointColor(255, 204, 0, ColorFormat.EightBitImage);

        /// <summary>
        /// Display Instrument Laser Line in Viz
        /// </summary>
        public bool DisplayInstrumentLaserLineInViz { get; set; }

        /// <summary>
        /// Display Floor in Visualizer
        /// </summary>
        public bool DisplayFloorInViz { get; set; } = true;

        /// <summary>
        /// Tesselation Value for Cad Geomtry
        /// </summary>
        public double CADTessellationChordLength { get; set; } = 100;

        /// <summary>
        /// Save Visualizer Camera Location with Project
        /// </summary>
        public bool SaveVisualizerCameraLocationWithProject { get; set; }
        
        /// <summary>
        ///  Settings to use AutoFitView Status for all Measure Pro
        /// to prevent Auto fit view for entire MP including SCene Open also.
        /// </summary>
        public bool DisableAutoFitViewEntirelySettings { get; set; }

        /// <summary>
        /// Control the Visibility of Geometry Controls Window
        /// </summary>
        public bool GeometryControlsVisible { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public VisualizeSettings()
        {
            // Property initializers run before this body, so Initialize has the final say.
            // DisplayFloorInViz therefore ends up false even though its initializer says true.
            // Unlike the JToken constructor, this path writes no Info log.
            Initialize();
        }

        /// <summary>
        /// Initialize the Values to Default
        /// </summary>
        public void Initialize()
        {
            // If anything in the block throws, such as a PointColor constructor, every property
            // after that point keeps its previous or initializer value, and the error is only
            // logged.
            try
            {
                this.UseDifferentColorForPC = false;
                this.TrueColorForPointCloudsSettings = true;
                // Default color map for point clouds; JSON input may replace it with any member
                // name of PCColorMapTypes.
                this.PointCloudColorMapOptions = PCColorMapTypes.PCColorMapTypes_RG;
                // Min and max form a symmetric default range around zero. Both are stored as
                // given, and nothing here checks that Min stays below Max.
                this.CADInspectionColorMapMin = -0.1;
                this.CADInspectionColorMapMax = 0.1;
                this.DisableAutoFitViewWhileScanningSettings = false;
                // Each call creates new PointColor instances, so resetting one settings object
                // never shares color objects with a previous reset.
                this.VizBackgroundColor1 = new PointColor(74, 74, 74, ColorFormat.EightBitImage);
                this.VizBackgroundColor2 = new PointColor(190, 190, 190, ColorFormat.EightBitImage);
                this.VizBackgroundGradientColor = true;
                // Repeats the property initializer values, so an object reset with Initialize
                // matches a freshly constructed one.
                this.PointCloudNormalsColor = new PointColor(64, 63, 63, ColorFormat.EightBitImage);
                this.PointCloudSelectedHighlightColor = new PointColor(204, 102, 0, ColorFormat.EightBitImage);
                this.AnnotationStyle = AnnotationDisplaySettings.Basic;
                this.AnnotationSize = AnnotationSizeSettings.Small;
                this.WireFrameVisible = false;
                // WireFrameVisible and NormalLinesDisplaySettings both start in their off states
                // here.
                this.NormalLinesDisplaySettings = NormalLinesDisplaySettings.None;
                this.NormalLinesVizLength = 0.5f;
                this.PointCloudDefaultColor = new PointColor(255, 204, 0, ColorFormat.EightBitImage);
                this.DisplayInstrumentLaserLineInViz = false;
                // Overrides the initializer value of true; after any constructor or Initialize
                // call, the floor starts hidden until JSON sets DisplayFloorInViz.
                this.DisplayFloorInViz = false;
                // Same value as the property initializer, so this line changes nothing after
                // construction but restores the value when Initialize is called again later.
                this.CADTessellationChordLength = 100;
                this.SaveVisualizerCameraLocationWithProject = false;
                this.DisableAutoFitViewEntirelySettings = false;
                this.GeometryControlsVisible = false;
            }
            catch (System.Exception exc)
            {
                // Message and stack trace are logged as two separate error entries, the pattern
                // every catch block in this class follows.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Parse Jason object to intialize Visualize Settings
        /// </summary>
        /// <param name="val">J Token</param>
        public VisualizeSettings(JToken val)
        {

            // One try covers the whole parse, so the first key that fails ends it. For example, if
            // "DisplayFloorInViz" holds text that Value<bool> cannot convert, the keys read before
            // it keep their parsed values. DisplayFloorInViz and every later key keep their
            // defaults, and the Info log is skipped.
            try
            {
                // Defaults must be set before any key is read; that is what lets a partial or
                // older JSON object load with sensible values for the keys it lacks.
                Initialize();
                // A null token leaves every property at its default, and the resulting values are
                // still logged.
                if (val != null)
                {
                    // On a JObject, the indexer returns null for a missing key, so each check
                    // skips absent entries. On a token that is not an object, the indexer throws,
                    // and the catch below handles it.
                    if(val["UseDifferentColorForPC"] != null)
                    {
                        this.UseDifferentColorForPC = val["UseDifferentColorForPC"].Value<bool>();
                    }
                    if (val["TrueColorForPointCloudsSettings"] != null)
                    {
                        this.TrueColorForPointCloudsSettings = val["TrueColorForPointCloudsSettings"].Value<bool>();
                    }
                    if (val["PointCloudColorMapOptions"] != null)
                    {
                        // Two decoding steps happen here. Value<string> takes the raw text, then
                        // DeserializeObject parses it as JSON. GetJObject writes the enum as the
                        // text "PCColorMapTypes_RG" including its quote characters, and parsing
                        // that quoted name yields the enum member again.
                        this.PointCloudColorMapOptions = JsonConvert.DeserializeObject<PCColorMapTypes>(val["PointCloudColorMapOptions"].Value<string>());
                    }
                    if (val["CADInspectionColorMapMin"] != null)
                    {
                        this.CADInspectionColorMapMin = val["CADInspectionColorMapMin"].Value<double>();
                    }
                    if (val["CADInspectionColorMapMax"] != null)
                    {
                        this.CADInspectionColorMapMax = val["CADInspectionColorMapMax"].Value<double>();
                    }
                    if (val["DisableAutoFitViewWhileScanningSettings"] != null)
                    {
                        this.DisableAutoFitViewWhileScanningSettings = val["DisableAutoFitViewWhileScanningSettings"].Value<bool>();
                    }
                    if (val["VizBackgroundColor1"] != null)
                    {
                        // The key must hold a string token whose content is PointColor JSON text,
                        // as GetJObject produces. An inline JSON object here fails Value<string>
                        // and ends parsing through the catch.
                        this.VizBackgroundColor1 = JsonConvert.DeserializeObject<PointColor>(val["VizBackgroundColor1"].Value<string>());
                    }
                    if (val["VizBackgroundColor2"] != null)
                    {
                        this.VizBackgroundColor2 = JsonConvert.DeserializeObject<PointColor>(val["VizBackgroundColor2"].Value<string>());
                    }
                    if (val["VizBackgroundGradientColor"] != null)
                    {
                        this.VizBackgroundGradientColor = val["VizBackgroundGradientColor"].Value<bool>();
                    }
                    if (val["PointCloudNormalsColor"] != null)
                    {
                        // Normals and highlight colors follow the same text-in-a-string encoding
                        // as the background colors, so any file written by GetJObject reads back
                        // unchanged.
                        this.PointCloudNormalsColor = JsonConvert.DeserializeObject<PointColor>(val["PointCloudNormalsColor"].Value<string>());
                    }
                    if (val["PointCloudSelectedHighlightColor"] != null)
                    {
                        this.PointCloudSelectedHighlightColor = JsonConvert.DeserializeObject<PointColor>(val["PointCloudSelectedHighlightColor"].Value<string>());
                    }
                    
                    if (val["AnnotationStyle"] != null)
                    {
                        // Annotation style and size accept the quoted enum name written by
                        // GetJObject. An unknown name throws and stops the remaining keys from
                        // being read.
                        this.AnnotationStyle = JsonConvert.DeserializeObject<AnnotationDisplaySettings>(val["AnnotationStyle"].Value<string>());
                    }
                    if (val["AnnotationSize"] != null)
                    {
                        this.AnnotationSize = JsonConvert.DeserializeObject<AnnotationSizeSettings>(val["AnnotationSize"].Value<string>());
                    }

                    if (val["NormalLinesDisplaySettings"] != null)
                    {
                        // Property and enum type share the name NormalLinesDisplaySettings. Inside
                        // the generic argument, the name resolves to the enum type.
                        this.NormalLinesDisplaySettings = JsonConvert.DeserializeObject<NormalLinesDisplaySettings>(val["NormalLinesDisplaySettings"].Value<string>());
                    }
                    if (val["NormalLinesVizLength"] != null)
                    {
                        // Stored as a native JSON number, so Value<float> converts it directly; a
                        // double in the file is narrowed to float.
                        this.NormalLinesVizLength = val["NormalLinesVizLength"].Value<float>();
                    }
                    if (val["PointCloudDefaultColor"] != null)
                    {
                        this.PointCloudDefaultColor = JsonConvert.DeserializeObject<PointColor>(val["PointCloudDefaultColor"].Value<string>());
                    }
                    if (val["DisplayInstrumentLaserLineInViz"] != null)
                    {
                        this.DisplayInstrumentLaserLineInViz = val["DisplayInstrumentLaserLineInViz"].Value<bool>();
                    }
                    if (val["DisplayFloorInViz"] != null)
                    {
                        // Only this key can turn the floor on, because both constructors leave
                        // DisplayFloorInViz false.
                        this.DisplayFloorInViz = val["DisplayFloorInViz"].Value<bool>();
                    }
                    if (val["CADTessellationChordLength"] != null)
                    {
                        // Values are stored as read, with no range check on the chord length.
                        this.CADTessellationChordLength = val["CADTessellationChordLength"].Value<double>();
                    }
                    if (val["SaveVisualizerCameraLocationWithProject"] != null)
                    {
                        this.SaveVisualizerCameraLocationWithProject = val["SaveVisualizerCameraLocationWithProject"].Value<bool>();
                    }
                    if (val["DisableAutoFitViewEntirelySettings"] != null)
                    {
                        this.DisableAutoFitViewEntirelySettings = val["DisableAutoFitViewEntirelySettings"].Value<bool>();
                    }
                    if (val["GeometryControlsVisible"] != null)
                    {
                        // Last key read. GeometryControlsVisible is restored only when this point
                        // is reached without an earlier failure.
                        this.GeometryControlsVisible = val["GeometryControlsVisible"].Value<bool>();
                    }
                }
                // Records the final state after parsing at Info level. It runs only when every
                // present key parsed successfully.
                LogError.logger.Info(this.ToString());
            }
            catch (System.Exception exc)
            {
                // Any failure lands here, leaving the object partly parsed rather than throwing
                // out of the constructor.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Return JObject from Current Visualize Settings
        /// </summary>
        /// <returns>JObject</returns>
        public JObject GetJObject()
        {
            // A new JObject is built on each call, so callers can modify the result without
            // affecting these settings.
            JObject jo = new JObject();
            // Booleans and numbers are added as native JSON values, and the token constructor
            // reads them back with Value<T>.
            jo.Add("UseDifferentColorForPC", this.UseDifferentColorForPC);
            jo.Add("TrueColorForPointCloudsSettings", this.TrueColorForPointCloudsSettings);
            // The enum is first turned into JSON text by name, then stored as a string value. For
            // PCColorMapTypes_RG, the stored string is the member name wrapped in quote
            // characters, which is the form the token constructor expects.
            jo.Add("PointCloudColorMapOptions", JsonConvert.SerializeObject(this.PointCloudColorMapOptions, new StringEnumConverter()));
            jo.Add("CADInspectionColorMapMin", this.CADInspectionColorMapMin);
            jo.Add("CADInspectionColorMapMax", this.CADInspectionColorMapMax);
            jo.Add("DisableAutoFitViewWhileScanningSettings", this.DisableAutoFitViewWhileScanningSettings);
            // The whole PointColor becomes JSON text inside a string value. StringEnumConverter
            // writes any enum-typed value inside it by name instead of by number.
            jo.Add("VizBackgroundColor1", JsonConvert.SerializeObject(this.VizBackgroundColor1, new StringEnumConverter()));
            jo.Add("VizBackgroundColor2", JsonConvert.SerializeObject(this.VizBackgroundColor2, new StringEnumConverter()));
            jo.Add("VizBackgroundGradientColor", this.VizBackgroundGradientColor);

            jo.Add("PointCloudNormalsColor", JsonConvert.SerializeObject(this.PointCloudNormalsColor, new StringEnumConverter()));
            jo.Add("PointCloudSelectedHighlightColor", JsonConvert.SerializeObject(this.PointCloudSelectedHighlightColor, new StringEnumConverter()));
            // Annotation style and size use the same quoted-name encoding as the color map option.
            jo.Add("AnnotationStyle", JsonConvert.SerializeObject(this.AnnotationStyle, new StringEnumConverter()));
            jo.Add("AnnotationSize", JsonConvert.SerializeObject(this.AnnotationSize, new StringEnumConverter()));
            jo.Add("NormalLinesDisplaySettings", JsonConvert.SerializeObject(this.NormalLinesDisplaySettings, new StringEnumConverter()));
            // The float is added as a JSON number, which the constructor reads back with
            // Value<float>.
            jo.Add("NormalLinesVizLength", this.NormalLinesVizLength);
            // PointCloudDefaultColor uses the same text-in-a-string encoding as the other colors,
            // so it round-trips through the token constructor.
            jo.Add("PointCloudDefaultColor", JsonConvert.SerializeObject(this.PointCloudDefaultColor, new StringEnumConverter()));
            jo.Add("DisplayInstrumentLaserLineInViz", this.DisplayInstrumentLaserLineInViz);
            jo.Add("DisplayFloorInViz", this.DisplayFloorInViz);
            jo.Add("CADTessellationChordLength", this.CADTessellationChordLength);
            jo.Add("SaveVisualizerCameraLocationWithProject", this.SaveVisualizerCameraLocationWithProject);
            jo.Add("DisableAutoFitViewEntirelySettings", this.DisableAutoFitViewEntirelySettings);
            // Key order matches the order of reads in the token constructor, but reading does not
            // depend on that order.
            jo.Add("GeometryControlsVisible", this.GeometryControlsVisible);
            // The result has no error handling; an exception from JsonConvert propagates to the
            // caller, unlike in the other methods.
            return jo;
        }

        /// <summary>
        /// Debug string to hold the values of the Visualize Settings
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Starting from the empty string means a formatting failure returns empty text instead
            // of a partial string.
            string settingsString = string.Empty;
            try
            {
                // The format uses placeholders {0} through {22}, matched one-to-one with the 23
                // arguments below. Adding a setting needs both a new placeholder and a new
                // argument at the same position, or String.Format throws. PointColor values appear
                // through their own ToString.
                settingsString = String.Format("VisualizeSettings:- UseDifferentColorForPC: {0}," +
                "TrueColorForPointCloudsSettings: {1}," +
                                               "PointCloudColorMapOptions: {2}," +
                                               "DisableAutoFitViewWhileScanningSettings: {3}," +
                                                "VizBackgroundColor1: {4},\n" +
                                               "VizBackgroundColor2: {5}," +
                                               "VizBackgroundGradientColor: {6}," +
                                                "PointCloudNormalsColor: {7}," +
                                                "PointCloudSelectedHighlightColor: {8}," +
                                                "WireFrameVisible: {9},\n" +
                                                "NormalLinesDisplaySettings: {10}," +
                                                "NormalLinesVizLength: {11}," +
                                                "AnnotationStyle: {12}, " +
                                                 "AnnotationSize: {13}," +
                                                 "CADInspectionColorMapMin: {14},\n" +
                                                "CADInspectionColorMap: {15}, " +
                                                "PointCloudDefaultColor: {16}," +
                "DisplayInstrumentLaserLineInViz: {17}, " +
                "DisplayFloorInViz: {18}, " +
                "CADTessellationChordLength: {19}, \n" +
                "SaveVisualizerCameraLocationWithProject: {20}, " +
                "DisableAutoFitViewEntirelySettings{21}, " +
                "GeometryControlsVisible: {22}",
                this.UseDifferentColorForPC,
                this.TrueColorForPointCloudsSettings,
                this.PointCloudColorMapOptions.ToString(),
                this.DisableAutoFitViewWhileScanningSettings,
                this.VizBackgroundColor1,
                this.VizBackgroundColor2,
                this.VizBackgroundGradientColor,
                this.PointCloudNormalsColor,
                this.PointCloudSelectedHighlightColor,
                this.WireFrameVisible,
                this.NormalLinesDisplaySettings.ToString(),
                this.NormalLinesVizLength,
                this.AnnotationStyle,
                this.AnnotationSize,
                this.CADInspectionColorMapMin,
                this.CADInspectionColorMapMax,
                this.PointCloudDefaultColor,
                this.DisplayInstrumentLaserLineInViz,
                this.DisplayFloorInViz,
                this.CADTessellationChordLength,
                this.SaveVisualizerCameraLocationWithProject,
                this.DisableAutoFitViewEntirelySettings,
                this.GeometryControlsVisible);
            }
            catch (System.Exception exc)
            {
                // A formatting exception is logged and swallowed, so the callers that log ToString
                // still receive a string.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Returns the formatted dump, or the empty string when formatting failed.
            return settingsString;
        }
    }
}
