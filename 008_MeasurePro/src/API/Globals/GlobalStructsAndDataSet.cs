/*
 * Holds the settings and data objects that carry scanner configuration, report user details, graph
 * options, rail and rotary positions and live tracker readings between device wrapper structures,
 * JSON and the UI. RapidScanSettingsParametersSDK copies values to and from the wrapper's
 * ConfigurationParameters. ScatterPlotSettings and ReportGraphSettings convert to and from
 * JObject: defaults are set first, so any key missing from the JSON keeps its default.
 * RadianRealTimeDataForDisplay turns a REALTIME_INFO snapshot into display fields, either through
 * a constructor or through UpdateData on an existing instance. Many members catch exceptions and
 * only log them through LogError.logger, so a failure leaves the object partly filled or returns
 * an empty string or null.
 */
using LadarInterfaceCSharpWrapper;
using laser_tracker_driver_wrapper;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace API.Globals
{
	/// <summary>
	/// Flat copy of the RapidScan configuration under display-friendly names. The int fields such
	/// as BoundaryDetection, SaveImages and EnableAOI carry the wrapper's int values unchanged.
	/// </summary>
	[Serializable]
	public class RapidScanSettingsParametersSDK
	{
		public int BoundaryDetection { get; set; }
		public int BoundaryDetectionThreshold { get; set; }
		public int SaveImages { get; set; }
		public int EnableAOI { get; set; }
		public int AOIStartRow { get; set; }
		public int AOIEndRow { get; set; }
		public float PointCloudResolution { get; set; }
		public float LineIntensityThreshold { get; set; }
		public int MinimumLineLength { get; set; }
		public float CameraExposure { get; set; }
		/// <summary>
		/// Maps each wrapper field to its property one to one. For example, subpixel goes to
		/// BoundaryDetection and manual_aoi goes to EnableAOI. No exception handling is done here.
		/// </summary>
		public RapidScanSettingsParametersSDK(RapidScanInterfaceCSharpWrapper.ConfigurationParameters ConfigurationParameters)
		{
			BoundaryDetection = ConfigurationParameters.subpixel;
			BoundaryDetectionThreshold = ConfigurationParameters.edge_detection_threshold;
			SaveImages = ConfigurationParameters.save_images;
			EnableAOI = ConfigurationParameters.manual_aoi;
			AOIStartRow = ConfigurationParameters.aoi_start_row;
			AOIEndRow = ConfigurationParameters.aoi_end_row;
			PointCloudResolution = ConfigurationParameters.point_clouds_resolution;
			LineIntensityThreshold = ConfigurationParameters.line_profile_filter_threshold;
			MinimumLineLength = ConfigurationParameters.min_line_length;
			// The only scaled value: led_exposure is divided by 1000, so 5000 becomes 5.0. The
			// float literal keeps the division from being integer division.
			CameraExposure = ConfigurationParameters.led_exposure / 1000f;
		}

		/// <summary>
		/// pcResolution and intensityThreshold arrive as ints and are widened into the float
		/// properties. cameraExposure is stored as given, with no division by 1000.
		/// </summary>
		public RapidScanSettingsParametersSDK(int boundaryDetection, int detectionThreshold, int saveImages, int AOI, int AOIStart, int AOIEnd,
			int pcResolution, int intensityThreshold, int minLength, int cameraExposure)
		{
			BoundaryDetection = boundaryDetection;
			BoundaryDetectionThreshold = detectionThreshold;
			SaveImages = saveImages;
			EnableAOI = AOI;
			AOIStartRow = AOIStart;
			AOIEndRow = AOIEnd;
			PointCloudResolution = pcResolution;
			LineIntensityThreshold = intensityThreshold;
			MinimumLineLength = minLength;
			CameraExposure = cameraExposure;
		}
		/// <summary>
		/// Writes nine of the ten properties back. CameraExposure is not written, so led_exposure
		/// in the caller's structure keeps whatever it held. Passing by ref makes the assignments
		/// reach the caller's variable even when it is a value type.
		/// </summary>
		public void PopulateValuesToRSSDK(ref RapidScanInterfaceCSharpWrapper.ConfigurationParameters ConfigurationParameters)
		{
			ConfigurationParameters.subpixel = BoundaryDetection;
			ConfigurationParameters.edge_detection_threshold = BoundaryDetectionThreshold;
			ConfigurationParameters.save_images = SaveImages;
			ConfigurationParameters.manual_aoi = EnableAOI;
			ConfigurationParameters.aoi_start_row = AOIStartRow;
			ConfigurationParameters.aoi_end_row = AOIEndRow;
			ConfigurationParameters.point_clouds_resolution = PointCloudResolution;
			ConfigurationParameters.line_profile_filter_threshold = LineIntensityThreshold;
			ConfigurationParameters.min_line_length = MinimumLineLength;
		}

		/// <summary>
		/// Produces the ten values comma-separated, in declaration order. The float values are
		/// formatted with the current culture, so their decimal separator depends on the machine's
		/// regional settings.
		/// </summary>
		public override string ToString()
		{
			try
			{
				return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", BoundaryDetection, BoundaryDetectionThreshold,
					SaveImages, EnableAOI, AOIStartRow, AOIEndRow, PointCloudResolution, LineIntensityThreshold, MinimumLineLength, CameraExposure);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("CommunicationException Message: " + ex.Message);
				LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
			}
			// Reached only when formatting threw, after the error was logged.
			return string.Empty;
		}
	}

	/// <summary>
	/// Report header fields. Every string starts as empty rather than null, so ToString and
	/// IsDataValid see empty text until something assigns a value.
	/// </summary>
	[Serializable]
	public class ReportUserDetails
	{
		public string OperatorName { get; set; } = string.Empty;
		public string OrganizationName { get; set; } = string.Empty;
		public string Email { get; set; } = string.Empty;

		public string PartNumber { get; set; } = string.Empty;

		public string PartName { get; set; } = string.Empty;
		public string OrganizationLogoPath { get; set; } = string.Empty;
		public ReportUserDetails() { }

		/// <summary>
		/// Plain assignments; null arguments are stored as null.
		/// </summary>
		public ReportUserDetails(string operatorName, string orgName, string emailID, string partNum,string partName,string logoPath)
		{
			try
			{
				OperatorName = operatorName;
				OrganizationName = orgName;
				Email = emailID;
				PartNumber = partNum;
				PartName = partName;
				OrganizationLogoPath = logoPath;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

			}
			
		}
        /// <summary>
        /// The argument order differs from the declaration order: the logo path comes before the
        /// part name and the part number. The result ends with a newline.
        /// </summary>
        public override string ToString()
        {
			string userDetails = "";
            try
            {
				userDetails = string.Format("ReportUserDetails:- OperatorName: {0}, OrganizationName:  {1}, EmailID: {2}, " +
				"OrganizationLogoPath: {3}, Part Name: {4}, Part Number: {5}\n",OperatorName, OrganizationName, Email, OrganizationLogoPath, PartName, PartNumber);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

			}
			return userDetails;
        }

        /// <summary>
        /// Returns false only when all six fields are null or empty. A single filled field is
        /// enough for true; for example, only Email set gives true.
        /// </summary>
        public bool IsDataValid()
        {
            try
            {
				if ( string.IsNullOrEmpty(OperatorName) && string.IsNullOrEmpty(OrganizationName) &&
					string.IsNullOrEmpty(Email) && string.IsNullOrEmpty(OrganizationLogoPath)  && string.IsNullOrEmpty(PartNumber) &&
					string.IsNullOrEmpty(PartName) )
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return false;
        }
    }

	/// <summary>
	/// Scatter plot options for reports. The two axis types have public setters. The other options
	/// can only be set by the constructors or Initialize.
	/// </summary>
	[Serializable]
	public class ScatterPlotSettings
	{
		public ScatterXAxisType FeatureXAxisType { get; set; }
		public ScatterXAxisType OtherXAxisType { get; set; }
		public bool IncludeLines { get; private set; }
		public bool IncludeDots { get; private set; }
		public bool IncludeItemLabels { get; private set; }
		public bool PlotLimitLines { get; private set; }
		public bool PlotLimitLinesDev { get; private set; }
		public bool CombineDeviationPlots { get; private set; }
		public ScottPlot.Alignment PlotLegendLocation { get; private set; }
		/// <summary>
		/// Uses the defaults from Initialize.
		/// </summary>
		public ScatterPlotSettings()
		{
			Initialize();
		}
		public ScatterPlotSettings(ScatterXAxisType featXAxisType, ScatterXAxisType otherXAxisType, bool lines, bool dots, bool itemLabels,
			bool limitLines, bool limitLinesDev, bool combineDev, ScottPlot.Alignment align)
		{
			FeatureXAxisType = featXAxisType;
			OtherXAxisType = otherXAxisType;
			IncludeLines = lines;
			IncludeDots = dots;
			IncludeItemLabels = itemLabels;
			PlotLimitLines = limitLines;
			PlotLimitLinesDev = limitLinesDev;
			CombineDeviationPlots = combineDev;
			PlotLegendLocation = align;
		}

		/// <summary>
		/// Calls Initialize first, so a null token or any missing key leaves that option at its
		/// default. Keys are read one at a time. If a conversion throws, the options read before it
		/// keep their parsed values and the later ones keep their defaults.
		/// </summary>
		public ScatterPlotSettings(JToken val)
		{
			try
			{
				Initialize();
				if (val == null)
				{
					return;
				}
				if (val["FeatureXAxisType"] != null)
				{
					// The axis types are stored as enum names. GetJObject writes them the same
					// way, so the two methods round-trip.
					FeatureXAxisType = MeasureProUtilities.ToEnumByName<ScatterXAxisType>(val["FeatureXAxisType"].Value<string>());
				}
				if (val["OtherXAxisType"] != null)
				{
					OtherXAxisType = MeasureProUtilities.ToEnumByName<ScatterXAxisType>(val["OtherXAxisType"].Value<string>());
				}
				if (val["IncludeLines"] != null)
				{
					IncludeLines = val["IncludeLines"].Value<bool>();
				}
				if (val["IncludeDots"] != null)
				{
					IncludeDots = val["IncludeDots"].Value<bool>();
				}
				if (val["IncludeItemLabels"] != null)
				{
					IncludeItemLabels = val["IncludeItemLabels"].Value<bool>();
				}
				if (val["PlotLimitLines"] != null)
				{
					PlotLimitLines = val["PlotLimitLines"].Value<bool>();
				}
				if (val["PlotLimitLinesDev"] != null)
				{
					PlotLimitLinesDev = val["PlotLimitLinesDev"].Value<bool>();
				}
				if (val["CombineDeviationPlots"] != null)
				{
					CombineDeviationPlots = val["CombineDeviationPlots"].Value<bool>();
				}
				if (val["PlotLegendLocation"] != null)
				{
					PlotLegendLocation = MeasureProUtilities.ToEnumByName<ScottPlot.Alignment>(val["PlotLegendLocation"].Value<string>());
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Defaults: both x axes use ItemNumber; lines, dots, item labels and both limit-line
		/// options are on; deviation plots are not combined; the legend sits at LowerCenter.
		/// </summary>
		private void Initialize()
		{
			FeatureXAxisType = ScatterXAxisType.ItemNumber;
			OtherXAxisType = ScatterXAxisType.ItemNumber;
			IncludeLines = true;
			IncludeDots = true;
			IncludeItemLabels = true;
			PlotLimitLines = true;
			PlotLimitLinesDev = true;
			CombineDeviationPlots = false;
			PlotLegendLocation = ScottPlot.Alignment.LowerCenter;
		}
		/// <summary>
		/// Writes the same keys that the JToken constructor reads. Enums are written by name
		/// through Enum.GetName, which gives null for a value that has no named member. Returns
		/// null if building the object throws.
		/// </summary>
		public JObject GetJObject()
		{
			try
			{
				return new JObject
				{
					{ "FeatureXAxisType", Enum.GetName(typeof(ScatterXAxisType), FeatureXAxisType)},
					{ "OtherXAxisType", Enum.GetName(typeof(ScatterXAxisType), OtherXAxisType)},
					{ "IncludeLines", IncludeLines},
					{ "IncludeDots", IncludeDots},
					{ "IncludeItemLabels", IncludeItemLabels},
					{ "PlotLimitLines", PlotLimitLines},
					{ "PlotLimitLinesDev", PlotLimitLinesDev},
					{ "CombineDeviationPlots", CombineDeviationPlots},
					{ "PlotLegendLocation", Enum.GetName(typeof(ScottPlot.Alignment), PlotLegendLocation)},
				};
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return null;
		}
	}

	/// <summary>
	/// Container for report graph options; it currently holds only the scatter settings.
	/// </summary>
	[Serializable]
	public class ReportGraphSettings
	{
		public ScatterPlotSettings ScatterSettings { get; private set; }
		public ReportGraphSettings() {
			ScatterSettings = new ScatterPlotSettings();
		}
		/// <summary>
		/// Stores the given reference as it is. If it is null, GetJObject fails inside its try
		/// block, logs the error and returns null.
		/// </summary>
		public ReportGraphSettings(ScatterPlotSettings scatter){
			ScatterSettings = scatter;
		}
		/// <summary>
		/// A null token keeps the defaults from Initialize. A token without a ScatterSettings key
		/// passes null on, and the nested constructor then also uses its defaults.
		/// </summary>
		public ReportGraphSettings(JToken val)
		{
			try
			{
				Initialize();
				if (val == null)
				{
					return;
				}
				ScatterSettings = new ScatterPlotSettings(val["ScatterSettings"]);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		private void Initialize()
		{
			try
			{
				ScatterSettings = new ScatterPlotSettings();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Nests the scatter JObject under ScatterSettings, the key the JToken constructor reads
		/// back.
		/// </summary>
		public JObject GetJObject()
		{
			try
			{
				return new JObject
				{
					{ "ScatterSettings", ScatterSettings.GetJObject()},
				};
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return null;
		}
	}

	/// <summary>
	/// Rail positions as three lists that start empty. Nothing here keeps their lengths in step;
	/// that is left to whoever fills them.
	/// </summary>
	[Serializable]
	public class LinearPositionInformation
	{
		public List<LinearRailAxes> Axes { get; set; }
		public List<double> Values { get; set; }
		public List<double> PrevValues { get; set; }
		public LinearPositionInformation()
		{
			try
			{
				Axes = new List<LinearRailAxes>();
				Values = new List<double>();
				PrevValues = new List<double>();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
	}
	/// <summary>
	/// Rotary counterpart of LinearPositionInformation, with the same three empty lists.
	/// </summary>
	public class RotaryPositionInformation
	{
		public List<RotaryTableAxes> Axes { get; set; }
		public List<double> Values { get; set; }
		public List<double> PrevValues { get; set; }

		public RotaryPositionInformation()
		{
			try
			{
				Axes = new List<RotaryTableAxes>();
				Values = new List<double>();
				PrevValues = new List<double>();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
	}

	///<summary>
	///
	///This structure is responsible for pass the Radian realtime data to UI application in proper format
	/// Each and every variable details are mentioned in the radian documentation
	///</summary>
	[Serializable]
	public class RadianRealTimeDataForDisplay
	{
		///<summary>
		///Conatins the operation mode of tracker
		///</summary>
		public enum OPERATION_MODE : ushort
		{
			/// <summary>
			/// The implicit values run Idle 0, Position 1, Track 2 and TIdle 3. After that,
			/// explicit values jump to 5, 7 and 9.
			/// </summary>
			[EnumMember(Value = "Idle")]
			OP_Idle,
			[EnumMember(Value = "Position")]
			OP_Position,
			[EnumMember(Value = "Track")]
			OP_Track,
			[EnumMember(Value = "TIdle")]
			OP_TIdle,
			/// <summary>
			/// Values 4, 6 and 8 have no member. A device code of 4 cast to this enum keeps the
			/// number 4 but has no name and no EnumMember text.
			/// </summary>
			[EnumMember(Value = "Index Search")]
			OP_IndexSearch = 5,
			[EnumMember(Value = "Spiral Search")]
			OP_SpiralSearch = 7,
			[EnumMember(Value = "Camera Search")]
			OP_CameraSearch = 9,
		}
		///<summary>
		///Contains the locked accessory information
		///</summary>
		public enum LockedAccessory : ushort
		{
			/// <summary>
			/// The values run 0 to 3 in order, starting from None.
			/// </summary>
			[EnumMember(Value = "None")]
			ACCESSORY_NONE = 0,
			[EnumMember(Value = "vProbe")]
			ACCESSORY_VPROBE,
			[EnumMember(Value = "iScan3D")]
			ACCESSORY_ISCAN3D,
			[EnumMember(Value = "STS")]
			ACCESSORY_STS,
		}
		///<summary>
		///To valdiate whether device is warm up time is over or not
		///</summary>
		public bool Warm_Up_Time;

		///<summary>
		///To ger the axis informaion  of probe in array
		///</summary>
		public double[] Probe_Attitude;
		///<summary>
		///To get distance at which the tracker is been pointed
		///</summary>
		public double ADM_Distance;
		///<summary>
		///To get intensity of light reflected ny e unit's laser beam off the retro reflecting sphere of the adaptor probe
		///</summary>
		public double ADM_Intensity;
		///<summary>
		///To get current position of tracker in Z axis
		///</summary>
		public double Current_Position_Z;
		///<summary>
		///To get current position of tracker in Y axis
		///</summary>
		public double Current_Position_Y;
		///<summary>
		///To get current position of tracker in X axis
		///</summary>
		public double Current_Position_X;
		///<summary>
		///To get the current body tempreature
		///</summary>
		public double Body_Temperature;
		///<summary>
		///Returns the current air humidity in %
		///i.e. 60% humidity means 0.6 will be return
		///</summary>
		public double Air_Humidity;
		///<summary>
		///Returns current air pressure on bar
		///</summary>
		public double Air_Pressure;
		///<summary>
		///Returns current air temperature in celsius(Centigrade)
		///</summary>
		public double Air_Temperature;
		///<summary>
		/// Each index represent the specific surface plate probe
		/// Based on mounted good probes sensor provides value 
		/// Size=3
		///</summary>
		public double[] Material_Temperature;
		///<summary>
		///To get current position of tracker in elevetion degree
		///</summary>
		public double Current_Position_EL;
		///<summary>
		///To get current position of tracker in azimuth degree
		///</summary>
		public double Current_Position_AZ;
		///<summary>
		///To get distance at which the tracker is been pointed
		///</summary>
		public double Laser_Distance;
		///<summary>
		///To get intensity of light reflected ny e unit's laser beam off the retro reflecting sphere of the adaptor probe
		///</summary>
		public double Laser_Intensity;

		///<summary>
		///Contains system's time stamp in ms(Millisecond)
		///</summary>
		public uint Time_Stamp;

		///<summary>
		///To get current operation mode running by tracker
		///</summary>
		public OPERATION_MODE Operation_Mode;

		///<summary>
		///To get whether laser distance meter error occurs or not in Track or Position mode only
		///</summary>
		public bool Laser_Dist_Error;

		///<summary>
		///To get 3 axis calculated X, Y, and Z position of the locked target in IP coordinates
		///Size=3
		///0 index = x axis
		///1 index = y axis
		///2 index = z axis
		///</summary>
		public double[] IP_RTTip;

		///<summary>
		///To get whether laser beam is locked on target or not
		///</summary>
		public bool Is_Laser_Lock_on;
		///<summary>
		/// Radian Stylus tip length In mm
		/// Length of current tip may be new or previous one
		///</summary>
		public float StylusTipLength;
		///<summary>
		/// Radian Stylus tip diameter In mm
		/// Diameter of current tip may be new or previous one
		///</summary>
		public float StylusTipDiameter;
		///<summary>
		/// Stylus Tip position attached to Radian Ganty Hardware. Range [0...36]
		/// Index position of the current tip may be new or previous one
		///</summary>
		public uint StylusTipPosition;
		///<summary>
		/// Shows true if beam is locked on probe else false
		///</summary>
		public bool IsBeamLockedOnAcc;
		///<summary>
		/// Contains the accessory very which the tracker beam is locked on
		///</summary>
		public LockedAccessory BeamLockedOnWhichAcc;

		/// <summary>
		/// Starts from a neutral state: the three arrays get three zeros each, numbers are zero,
		/// flags are false, the mode is Idle and the accessory is None.
		/// </summary>
		public RadianRealTimeDataForDisplay()
		{
			try
			{
				Warm_Up_Time = false;
				Probe_Attitude = new double[3];
				ADM_Distance = 0.0;
				ADM_Intensity = 0.0;
				Current_Position_Z = 0.0;
				Current_Position_Y = 0.0;
				Current_Position_X = 0.0;
				Body_Temperature = 0.0;
				Air_Humidity = 0.0;
				Air_Pressure = 0.0;
				Air_Temperature = 0.0;
				Material_Temperature = new double[3];
				Current_Position_EL = 0.0;
				Current_Position_AZ = 0.0;
				Laser_Distance = 0.0;
				Laser_Intensity = 0.0;
				Time_Stamp = 0;
				Operation_Mode = OPERATION_MODE.OP_Idle;
				Laser_Dist_Error = false;
				IP_RTTip = new double[3];
				Is_Laser_Lock_on = false;
				StylusTipLength = 0.0f;
				StylusTipDiameter = 0.0f;
				StylusTipPosition = 0;
				IsBeamLockedOnAcc = false;
				BeamLockedOnWhichAcc = LockedAccessory.ACCESSORY_NONE;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Builds the display object from a tracker snapshot. The stylus fields are zeroed because
		/// this snapshot does not carry them.
		/// </summary>
		public RadianRealTimeDataForDisplay(REALTIME_INFO TrackerData)
		{
			try
			{
                Warm_Up_Time = TrackerData.Warm_Up_Time;
                // Probe_Attitude is assigned directly. Material_Temperature and IP_RTTip are
                // instead copied element by element into new arrays.
                Probe_Attitude = TrackerData.Probe_Attitude;
                ADM_Distance = TrackerData.ADM_Distance;
                ADM_Intensity = TrackerData.ADM_Intensity;
                Current_Position_Z = TrackerData.Current_Position_Z;
                Current_Position_Y = TrackerData.Current_Position_Y;
                Current_Position_X = TrackerData.Current_Position_X;
                Body_Temperature = TrackerData.Body_Temperature;
                Air_Humidity = TrackerData.Air_Humidity;
                Air_Pressure = TrackerData.Air_Pressure;
                Air_Temperature = TrackerData.Air_Temperature;
                // When the source array is null, the field is not assigned and stays null in this
                // constructor. The three-element array is created only by the parameterless
                // constructor.
                if (TrackerData.Material_Temperature != null)
                {
                    Material_Temperature = new double[TrackerData.Material_Temperature.Length];
                    for (int i = 0; i < TrackerData.Material_Temperature.Length; i++)
                    {
                        Material_Temperature[i] = TrackerData.Material_Temperature[i];
                    }
                }
                Current_Position_EL = TrackerData.Current_Position_EL;
                Current_Position_AZ = TrackerData.Current_Position_AZ;
                Laser_Distance = TrackerData.Laser_Distance;
                Laser_Intensity = TrackerData.Laser_Intensity;
                Time_Stamp = TrackerData.Time_Stamp;
                // The casts do not check the range. A mode or accessory code with no named member
                // is kept as its bare number.
                Operation_Mode = (OPERATION_MODE)TrackerData.Operation_Mode;
                Laser_Dist_Error = TrackerData.Laser_Dist_Error;
                // There is no null check on IP_RTTip. A null source array throws here; the
                // exception is caught and logged. Is_Laser_Lock_on and the accessory then stay at
                // their default values, and the stylus fields, already zero, are left unassigned.
                IP_RTTip = new double[TrackerData.IP_RTTip.Length];
                for (int i = 0; i < TrackerData.IP_RTTip.Length; i++)
                {
                    IP_RTTip[i] = TrackerData.IP_RTTip[i];
                }
                Is_Laser_Lock_on = TrackerData.Is_Laser_Lock_on;
                StylusTipLength = 0.0f;
                StylusTipDiameter = 0.0f;
                StylusTipPosition = 0;
                IsBeamLockedOnAcc = false;
                BeamLockedOnWhichAcc = (LockedAccessory)TrackerData.Beam_Locked_On_Accessory;
            }
            catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Same mapping as the one-argument constructor, except that the stylus tip length,
		/// diameter, position and beam-lock flag come from the caller. The extra inner braces only
		/// open a nested scope.
		/// </summary>
		public RadianRealTimeDataForDisplay(REALTIME_INFO TrackerData, float length, float diameter, uint position, bool isBeamLockedOnAcc)
		{
			try
			{
				{
					Warm_Up_Time = TrackerData.Warm_Up_Time;
					Probe_Attitude = TrackerData.Probe_Attitude;
					ADM_Distance = TrackerData.ADM_Distance;
					ADM_Intensity = TrackerData.ADM_Intensity;
					Current_Position_Z = TrackerData.Current_Position_Z;
					Current_Position_Y = TrackerData.Current_Position_Y;
					Current_Position_X = TrackerData.Current_Position_X;
					Body_Temperature = TrackerData.Body_Temperature;
					Air_Humidity = TrackerData.Air_Humidity;
					Air_Pressure = TrackerData.Air_Pressure;
					Air_Temperature = TrackerData.Air_Temperature;
					if (TrackerData.Material_Temperature != null)
					{
						Material_Temperature = new double[TrackerData.Material_Temperature.Length];
						for (int i = 0; i < TrackerData.Material_Temperature.Length; i++)
						{
							Material_Temperature[i] = TrackerData.Material_Temperature[i];
						}
					}
					Current_Position_EL = TrackerData.Current_Position_EL;
					Current_Position_AZ = TrackerData.Current_Position_AZ;
					Laser_Distance = TrackerData.Laser_Distance;
					Laser_Intensity = TrackerData.Laser_Intensity;
					Time_Stamp = TrackerData.Time_Stamp;
					Operation_Mode = (OPERATION_MODE)TrackerData.Operation_Mode;
					Laser_Dist_Error = TrackerData.Laser_Dist_Error;
					IP_RTTip = new double[TrackerData.IP_RTTip.Length];
					for (int i = 0; i < TrackerData.IP_RTTip.Length; i++)
					{
						IP_RTTip[i] = TrackerData.IP_RTTip[i];
					}
					Is_Laser_Lock_on = TrackerData.Is_Laser_Lock_on;
					// The stylus values are stored as given. No range check is applied to
					// position.
					StylusTipLength = length;
					StylusTipDiameter = diameter;
					StylusTipPosition = position;
					IsBeamLockedOnAcc = isBeamLockedOnAcc;
					BeamLockedOnWhichAcc = (LockedAccessory)TrackerData.Beam_Locked_On_Accessory;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error($"Exception Message: {ex.Message}");
				LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
			}
		}

		/// <summary>
		/// Overwrites this instance's fields from a new snapshot instead of creating an object. The
		/// two copied arrays are still reallocated on every call.
		/// </summary>
		public void UpdateData(REALTIME_INFO TrackerData, float length, float diameter, uint position, bool isBeamLockedOnAcc)
		{
			try
			{

				Warm_Up_Time = TrackerData.Warm_Up_Time;
				Probe_Attitude = TrackerData.Probe_Attitude;
				ADM_Distance = TrackerData.ADM_Distance;
				ADM_Intensity = TrackerData.ADM_Intensity;
				Current_Position_Z = TrackerData.Current_Position_Z;
				Current_Position_Y = TrackerData.Current_Position_Y;
				Current_Position_X = TrackerData.Current_Position_X;
				Body_Temperature = TrackerData.Body_Temperature;
				Air_Humidity = TrackerData.Air_Humidity;
				Air_Pressure = TrackerData.Air_Pressure;
				Air_Temperature = TrackerData.Air_Temperature;
				// A null source array leaves the previous Material_Temperature array in place. As
				// a result, readings from an earlier snapshot can remain visible.
				if (TrackerData.Material_Temperature != null)
				{
					Material_Temperature = new double[TrackerData.Material_Temperature.Length];
					for (int i = 0; i < TrackerData.Material_Temperature.Length; i++)
					{
						Material_Temperature[i] = TrackerData.Material_Temperature[i];
					}
				}
				Current_Position_EL = TrackerData.Current_Position_EL;
				Current_Position_AZ = TrackerData.Current_Position_AZ;
				Laser_Distance = TrackerData.Laser_Distance;
				Laser_Intensity = TrackerData.Laser_Intensity;
				Time_Stamp = TrackerData.Time_Stamp;
				Operation_Mode = (OPERATION_MODE)TrackerData.Operation_Mode;
				Laser_Dist_Error = TrackerData.Laser_Dist_Error;
				// A null IP_RTTip throws here and is logged. The fields after it keep their values
				// from the previous update.
				IP_RTTip = new double[TrackerData.IP_RTTip.Length];
				for (int i = 0; i < TrackerData.IP_RTTip.Length; i++)
				{
					IP_RTTip[i] = TrackerData.IP_RTTip[i];
				}
				Is_Laser_Lock_on = TrackerData.Is_Laser_Lock_on;
				StylusTipLength = length;
				StylusTipDiameter = diameter;
				StylusTipPosition = position;
				IsBeamLockedOnAcc = isBeamLockedOnAcc;
				BeamLockedOnWhichAcc = (LockedAccessory)TrackerData.Beam_Locked_On_Accessory;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Refreshes from a snapshot without stylus data. Calling it after the five-argument
		/// overload discards the stylus details set there.
		/// </summary>
		public void UpdateData(REALTIME_INFO TrackerData)
		{
			try
			{
				Warm_Up_Time = TrackerData.Warm_Up_Time;
				Probe_Attitude = TrackerData.Probe_Attitude;
				ADM_Distance = TrackerData.ADM_Distance;
				ADM_Intensity = TrackerData.ADM_Intensity;
				Current_Position_Z = TrackerData.Current_Position_Z;
				Current_Position_Y = TrackerData.Current_Position_Y;
				Current_Position_X = TrackerData.Current_Position_X;
				Body_Temperature = TrackerData.Body_Temperature;
				Air_Humidity = TrackerData.Air_Humidity;
				Air_Pressure = TrackerData.Air_Pressure;
				Air_Temperature = TrackerData.Air_Temperature;
				if (TrackerData.Material_Temperature != null)
				{
					Material_Temperature = new double[TrackerData.Material_Temperature.Length];
					for (int i = 0; i < TrackerData.Material_Temperature.Length; i++)
					{
						Material_Temperature[i] = TrackerData.Material_Temperature[i];
					}
				}
				Current_Position_EL = TrackerData.Current_Position_EL;
				Current_Position_AZ = TrackerData.Current_Position_AZ;
				Laser_Distance = TrackerData.Laser_Distance;
				Laser_Intensity = TrackerData.Laser_Intensity;
				Time_Stamp = TrackerData.Time_Stamp;
				Operation_Mode = (OPERATION_MODE)TrackerData.Operation_Mode;
				Laser_Dist_Error = TrackerData.Laser_Dist_Error;
				IP_RTTip = new double[TrackerData.IP_RTTip.Length];
				for (int i = 0; i < TrackerData.IP_RTTip.Length; i++)
				{
					IP_RTTip[i] = TrackerData.IP_RTTip[i];
				}
				Is_Laser_Lock_on = TrackerData.Is_Laser_Lock_on;
				// The stylus fields and the beam-lock flag are reset to zero and false rather than
				// kept from the previous update.
				StylusTipLength = 0.0f;
				StylusTipDiameter = 0.0f;
				StylusTipPosition = 0;
				IsBeamLockedOnAcc = false;
				BeamLockedOnWhichAcc = (LockedAccessory)TrackerData.Beam_Locked_On_Accessory;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

			}
		}
	}
}
