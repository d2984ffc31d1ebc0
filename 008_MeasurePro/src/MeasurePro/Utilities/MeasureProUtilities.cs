using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using API.Globals;
using Newtonsoft.Json;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics;
using MeasurePro.Models;
using System.Management;
using System.ComponentModel;
using MeasurePro.Utilities.ErrorHandle;
using System.IO.Compression;

namespace MeasurePro.Utilities
{
    /// <summary>
    /// Utilities.
    /// </summary>
    static class MeasureProUtilities
    {

        #region Event

        public static event UpdateBottomMessageDelegate UpdateBottomMessageEvent;

        #endregion

        #region Properties
        /// <summary>
        /// Determines if the error message dialogs etc will be 
        /// Displayed or suppressed
        /// </summary>
        public static bool HidePopups { get; set; } = false;

        /// <summary>
        /// Gets or sets the transformation matrix used for stitching point clouds
        /// each item in the dictionary is a transformation matrix of 
        /// the corresponding laser tracker
        /// </summary>
        public static Dictionary<string, double[]> StitchTransformationMatrix { get; set; } = new Dictionary<string, double[]>();

        /// <summary>
        /// Gets or sets the transformation matrix used for stitching point clouds
        /// each item in the dictionary is a inverse transformation matrix of 
        /// the corresponding laser tracker
        /// </summary>
        public static Dictionary<string, double[]> StitchTransformationMatrixInverse { get; set; } = new Dictionary<string, double[]>();
        #endregion

        #region To String Override And To Enum Override

        /// <summary>
        /// This Method Override the ToString Method.
        /// This method is used to convert the input Object(List or Item) to a string.
        /// It checks if the Value is a Type of List and then it converts to a representable string. 
        /// </summary>
        /// <param name="Value"> The super set object used to take in any value as input </param>
        /// <returns>A string which shows the value of the given object.</returns>
        public static string ToStringOverride(Object Value)
        {

            try
            {
                string ret = string.Empty;
                // The check uses the exact type, so only List<string> and List<int> are joined.
                // For example, [1, 2, 3] gives "1, 2, 3". An empty list gives "".
                if (Value.GetType() == typeof(List<String>))
                {
                    foreach (var item in (List<String>)Value)
                    {
                        // The first item is detected by ret still being empty, so an empty first
                        // string makes the next item start without a separator.
                        if (string.IsNullOrEmpty(ret))
                        {
                            ret += item.ToString();
                        }
                        else
                        {
                            ret += string.Format(", {0}", item);
                        }
                    }
                }
                else if (Value.GetType() == typeof(List<int>))
                {
                    foreach (var item in (List<int>)Value)
                    {
                        if (string.IsNullOrEmpty(ret))
                        {
                            ret += item.ToString();
                        }
                        else
                        {
                            ret += string.Format(", {0}", item);
                        }
                    }
                }
                else
                {
                    ret = Value.ToString();
                }

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Converts the a given object(Class or Enums) to a string.
        /// it serializes the input object to a XML String 
        /// This method is used in converting settings to strings etc
        /// </summary>
        /// <typeparam name="T">Any Type is provided as add. Supports any input provided for serialization.</typeparam>
        /// <param name="value">The object to be converted using Xml serialization. The Object must be tagged with serializable attribute to be used here.</param>
        /// <returns>Returns an Xml format string which represents the input value.</returns>
        public static string SerializeThis<T>(this T value)
        {
            try
            {

                // A null input returns "" without creating a serializer.
                if (value == null)
                {
                    return string.Empty;
                }
                try
                {
                    var xmlserializer = new XmlSerializer(typeof(T));
                    var stringWriter = new StringWriter();
                    using (var writer = System.Xml.XmlWriter.Create(stringWriter))
                    {
                        xmlserializer.Serialize(writer, value);
                        return stringWriter.ToString();
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    // The inner exception is rethrown and then caught by the outer block, so the
                    // caller gets "" either way.
                    throw new Exception("An error occurred", ex);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Serializes the specified value to an XML string representation.
        /// </summary>
        /// <typeparam name="T">The type of the value to be serialized.</typeparam>
        /// <param name="value">The value to be serialized.</param>
        /// <returns>
        /// An XML string representation of the serialized value. 
        /// If the value is null or an exception occurs during serialization, an empty string is returned.
        /// </returns>
        /// <remarks>
        /// This method uses <see cref="XmlSerializer"/> to serialize the specified value to an XML string representation.
        /// The argument types of the script item are passed to the serializer as extra types.
        /// </remarks>
        public static string Serialize<T>(T value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            try
            {
                // The extra types let the serializer write arguments whose runtime type differs
                // from the declared one.
                var xmlSerializer = new XmlSerializer(value.GetType(),
                        (value as SerializableScriptItem).ArgumentTypes.ToArray());

                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.NewLineOnAttributes = false;
                var stringWriter = new StringWriter();
                using (var writer = System.Xml.XmlWriter.Create(stringWriter, settings))
                {
                    xmlSerializer.Serialize(writer, value);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }


        /// <summary>
        /// This method is used to get the string for the input enum type
        /// </summary>
        /// <typeparam name="T">The type must be an Enum</typeparam>
        /// <param name="type">The input Enum</param>
        /// <returns>returns a string representing the input enum</returns>
        public static string ToEnumString<T>(this T type)
        {
            var enumType = typeof(T);
            var name = Enum.GetName(enumType, type);
            // Single throws unless the enum field carries exactly one EnumMember attribute. This
            // method has no catch, so that exception reaches the caller.
            var enumMemberAttribute = ((EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(EnumMemberAttribute), true)).Single();
            return enumMemberAttribute.Value;
        }


        /// <summary>
        /// Converts the input string to a specific enum
        /// </summary>
        /// <typeparam name="T">Type of the Enum</typeparam>
        /// <param name="str">A string value representing the string</param>
        /// <returns>Return the Enum of the coorisponding string values</returns>
        public static T ToEnum<T>(this string str)

        {
            try
            {
                var enumType = typeof(T);
                foreach (var name in Enum.GetNames(enumType))
                {
                    // Every field must carry exactly one EnumMember attribute. Otherwise Single
                    // throws, the scan stops, and default(T) is returned.
                    var enumMemberAttribute = ((EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(EnumMemberAttribute), true)).Single();
                    if (enumMemberAttribute.Value == str)
                    {
                        return (T)Enum.Parse(enumType, name);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "str: " + str);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // If no member's EnumMember value equals str, the enum's default (zero) value is
            // returned.
            return default(T);
        }

        /// <summary>
        /// Converts the input string to a specific enum
        /// </summary>
        /// <typeparam name="T">Type of the Enum</typeparam>
        /// <param name="str">A string value representing the string</param>
        /// <returns>Return the Enum of the coorisponding string values</returns>
        public static T ToEnumByName<T>(this string str)

        {
            var enumType = typeof(T);
            try
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings. Failure
                // gives default(T).
                return (T)Enum.Parse(enumType, str);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "str: " + str);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return default(T);
        }

        /// <summary>
        /// Converts the input Object to a specific enum
        /// </summary>
        /// <typeparam name="T">Type of the Enum</typeparam>
        /// <param name="o">A object value representing the enum</param>
        /// <returns>Return the Enum of the coorisponding object</returns>
        public static T ToEnumFromObject<T>(this Object o)

        {
            // This has no catch, so a null or unknown value throws to the caller.
            return (T)Enum.Parse(typeof(T), o.ToString());
        }

        /// <summary>
        /// Converts our enum of features to a string for display.
        /// </summary>
        /// <param name="type">A feature type enum.</param>
        /// <returns>The string of the feature type enum.</returns>
        public static string FeatureTypeToString(API.Globals.FeatureType type)
        {
            try
            {
                if (type == API.Globals.FeatureType.None)
                {
                    // None has no feature name and is given its own resource text.
                    return MeasurePro.Properties.Resources.None;
                }
                return FeatureTypeToString(Enum.GetName(typeof(API.Globals.FeatureType), type));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Converts our enum of 
        /// </summary>
        /// <param name="type">A Fitting type enum.</param>
        /// <returns>The string of the Fitting type enum.</returns>
        public static String FittingTypeToString(API.Globals.FittingType type)
        {
            try
            {
                switch (type)
                {
                    case API.Globals.FittingType.Min:
                        return MeasurePro.Properties.Resources.Min;
                    case API.Globals.FittingType.BestFit:
                        return MeasurePro.Properties.Resources.BestFit;
                    case API.Globals.FittingType.Max:
                        return MeasurePro.Properties.Resources.Max;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Converts our enum of 
        /// </summary>
        /// <param name="type">A Report Item type enum.</param>
        /// <returns>The string of the Report Item type enum.</returns>
        public static String ReportItemTypeToString(this API.Globals.ReportItemType type)
        {
            try
            {
                // A ReportItemType whose name also exists in FeatureType or RelationshipType is
                // displayed through that enum's text.
                if (Enum.GetNames(typeof(API.Globals.FeatureType)).Contains(type.ToString()))
                {
                    return FeatureTypeToString(type.ToString());
                }
                else if (Enum.GetNames(typeof(API.Globals.RelationshipType)).Contains(type.ToString()))
                {
                    return RelationshipTypeToString(type.ToString());
                }
                switch (type)
                {
                    case API.Globals.ReportItemType.AlignmentFrame:
                        return MeasurePro.Properties.Resources.AlignmentFrame;
                    case API.Globals.ReportItemType.CoordinateFrame:
                        return MeasurePro.Properties.Resources.ReportCoordinateFrame;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Converts our enum of 
        /// </summary>
        /// <param name="type">A Report Item property type enum.</param>
        /// <returns>The string of the Report Item type enum.</returns>
        public static String ReportItemPropertyToString(this API.Globals.ReportItemProperty prop)
        {
            try
            {

                switch (prop)
                {
                    case API.Globals.ReportItemProperty.Center:
                        return MeasurePro.Properties.Resources.Center;
                    case API.Globals.ReportItemProperty.Apex:
                        return MeasurePro.Properties.Resources.Apex;
                    case API.Globals.ReportItemProperty.Normal:
                        return MeasurePro.Properties.Resources.Normal;
                    case API.Globals.ReportItemProperty.Axis:
                        return MeasurePro.Properties.Resources.Axis;
                    case API.Globals.ReportItemProperty.Diameter:
                        return MeasurePro.Properties.Resources.ReportDiameter;
                    case API.Globals.ReportItemProperty.Height:
                        return MeasurePro.Properties.Resources.ReportHeight;
                    case API.Globals.ReportItemProperty.Length:
                        return MeasurePro.Properties.Resources.Length;
                    case API.Globals.ReportItemProperty.Width:
                        return MeasurePro.Properties.Resources.Width;
                    case API.Globals.ReportItemProperty.Distance:
                        return MeasurePro.Properties.Resources.Distance;
                    case API.Globals.ReportItemProperty.Angle:
                        return MeasurePro.Properties.Resources.Angle;
                    case API.Globals.ReportItemProperty.DistanceToApex:
                        return MeasurePro.Properties.Resources.ReportDistanceToApex;
                    case API.Globals.ReportItemProperty.ApexAngle:
                        return MeasurePro.Properties.Resources.ReportApexAngle;
                    case API.Globals.ReportItemProperty.TransformationMatrix:
                        return MeasurePro.Properties.Resources.ReportTransformationMatrix;
                    case API.Globals.ReportItemProperty.XDistance:
                        return MeasurePro.Properties.Resources.ReportXDistance;
                    case API.Globals.ReportItemProperty.YDistance:
                        return MeasurePro.Properties.Resources.ReportYDistance;
                    case API.Globals.ReportItemProperty.ZDistance:
                        return MeasurePro.Properties.Resources.ReportZDistance;
                    case API.Globals.ReportItemProperty.XYAngle:
                        return MeasurePro.Properties.Resources.ReportXYAngle;
                    case API.Globals.ReportItemProperty.XZAngle:
                        return MeasurePro.Properties.Resources.ReportXZAngle;
                    case API.Globals.ReportItemProperty.YZAngle:
                        return MeasurePro.Properties.Resources.ReportYZAngle;
                    case API.Globals.ReportItemProperty.RMS:
                        return MeasurePro.Properties.Resources.ReportRMS;
                    case API.Globals.ReportItemProperty.CreationTime:
                        return MeasurePro.Properties.Resources.ReportCreationTime;
                    case API.Globals.ReportItemProperty.DevicePosition:
                        return MeasurePro.Properties.Resources.DevicePosition;
                    case API.Globals.ReportItemProperty.CoordinateFrame:
                        return MeasurePro.Properties.Resources.ReportCoordinateFrame;
                    case API.Globals.ReportItemProperty.DistanceA:
                        return MeasurePro.Properties.Resources.DialogueDistanceA;
                    case API.Globals.ReportItemProperty.DistanceB:
                        return MeasurePro.Properties.Resources.DialogueDistanceB;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        public static String ReportItemPropertyToFullString(this API.Globals.ReportItemProperty prop)
        {
            try
            {

                switch (prop)
                {
                    case API.Globals.ReportItemProperty.Center:
                        return MeasurePro.Properties.Resources.Center + " (XYZ)";
                    case API.Globals.ReportItemProperty.Apex:
                        return MeasurePro.Properties.Resources.Apex + " (XYZ)";
                    case API.Globals.ReportItemProperty.Normal:
                        return MeasurePro.Properties.Resources.Normal + " (IJK)";
                    case API.Globals.ReportItemProperty.Axis:
                        return MeasurePro.Properties.Resources.Axis + " (IJK)";
                    default:
                        return ReportItemPropertyToString(prop);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        /// <summary>
        /// Converts our enum of 
        /// </summary>
        /// <param name="type">A Report Item type enum.</param>
        /// <returns>The string of the Report Item type enum.</returns>
        public static API.Globals.ReportItemProperty ToReportItemPropertyFromString(this String str)
        {
            try
            {
                if (str == MeasurePro.Properties.Resources.Center)
                {
                    return API.Globals.ReportItemProperty.Center;
                }
                else if (str == MeasurePro.Properties.Resources.Apex)
                {
                    return API.Globals.ReportItemProperty.Apex;
                }
                else if (str == MeasurePro.Properties.Resources.Normal)
                {
                    return API.Globals.ReportItemProperty.Normal;
                }
                else if (str == MeasurePro.Properties.Resources.Axis)
                {
                    return API.Globals.ReportItemProperty.Axis;
                }
                else if (str == MeasurePro.Properties.Resources.ReportDiameter)
                {
                    return API.Globals.ReportItemProperty.Diameter;
                }
                else if (str == MeasurePro.Properties.Resources.ReportHeight)
                {
                    return API.Globals.ReportItemProperty.Height;
                }
                else if (str == MeasurePro.Properties.Resources.Length)
                {
                    return API.Globals.ReportItemProperty.Length;
                }
                else if (str == MeasurePro.Properties.Resources.Width)
                {
                    return API.Globals.ReportItemProperty.Width;
                }
                else if (str == MeasurePro.Properties.Resources.Distance)
                {
                    return API.Globals.ReportItemProperty.Distance;
                }
                else if (str == MeasurePro.Properties.Resources.Angle)
                {
                    return API.Globals.ReportItemProperty.Angle;
                }
                else if (str == MeasurePro.Properties.Resources.ReportDistanceToApex)
                {
                    return API.Globals.ReportItemProperty.DistanceToApex;
                }
                else if (str == MeasurePro.Properties.Resources.ReportApexAngle)
                {
                    return API.Globals.ReportItemProperty.ApexAngle;
                }
                else if (str == MeasurePro.Properties.Resources.ReportTransformationMatrix)
                {
                    return API.Globals.ReportItemProperty.TransformationMatrix;
                }
                else if (str == MeasurePro.Properties.Resources.ReportXDistance)
                {
                    return API.Globals.ReportItemProperty.XDistance;
                }
                else if (str == MeasurePro.Properties.Resources.ReportYDistance)
                {
                    return API.Globals.ReportItemProperty.YDistance;
                }
                else if (str == MeasurePro.Properties.Resources.ReportZDistance)
                {
                    return API.Globals.ReportItemProperty.ZDistance;
                }
                else if (str == MeasurePro.Properties.Resources.ReportXYAngle)
                {
                    return API.Globals.ReportItemProperty.XYAngle;
                }
                else if (str == MeasurePro.Properties.Resources.ReportXZAngle)
                {
                    return API.Globals.ReportItemProperty.XZAngle;
                }
                else if (str == MeasurePro.Properties.Resources.ReportYZAngle)
                {
                    return API.Globals.ReportItemProperty.YZAngle;
                }
                else if (str == MeasurePro.Properties.Resources.ReportRMS)
                {
                    return API.Globals.ReportItemProperty.RMS;
                }
                else if (str == MeasurePro.Properties.Resources.ReportCreationTime)
                {
                    return API.Globals.ReportItemProperty.CreationTime;
                }
                else if (str == MeasurePro.Properties.Resources.DevicePosition)
                {
                    return API.Globals.ReportItemProperty.DevicePosition;
                }
                else if (str == MeasurePro.Properties.Resources.ReportCoordinateFrame)
                {
                    return API.Globals.ReportItemProperty.CoordinateFrame;
                }
                else if (str == MeasurePro.Properties.Resources.DialogueDistanceA)
                {
                    return API.Globals.ReportItemProperty.DistanceA;
                }
                else if (str == MeasurePro.Properties.Resources.DialogueDistanceB)
                {
                    return API.Globals.ReportItemProperty.DistanceB;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Strings that match no resource fall back to Center.
            return API.Globals.ReportItemProperty.Center;
        }

        /// <summary>
        /// Convert a statistic type to a string.
        /// </summary>
        /// <param name="statType">The statistic type to convert into a string.</param>
        /// <returns>A string of the type passed into the function, based on the StatisticsType enum.</returns>
        public static String StatisticsTypeToString(API.Globals.StatisticsType statType)
        {
            try
            {
                switch (statType)
                {
                    case API.Globals.StatisticsType.NumItems:
                        return MeasurePro.Properties.Resources.ReportNumberOfItems;
                    case API.Globals.StatisticsType.PerOutTol:
                        return MeasurePro.Properties.Resources.ReportPerOutTol;
                    case API.Globals.StatisticsType.PerInTol:
                        return MeasurePro.Properties.Resources.ReportPerWithinTol;
                    case API.Globals.StatisticsType.Mean:
                        return MeasurePro.Properties.Resources.Mean;
                    case API.Globals.StatisticsType.Min:
                        return MeasurePro.Properties.Resources.Min;
                    case API.Globals.StatisticsType.Max:
                        return MeasurePro.Properties.Resources.Max;
                    case API.Globals.StatisticsType.Range:
                        return MeasurePro.Properties.Resources.Range;
                    case API.Globals.StatisticsType.StdDev:
                        return MeasurePro.Properties.Resources.StdDev;
                    case API.Globals.StatisticsType.Cp:
                        return MeasurePro.Properties.Resources.ReportCp;
                    case API.Globals.StatisticsType.Cpk:
                        return MeasurePro.Properties.Resources.ReportCpk;
                    case API.Globals.StatisticsType.Pp:
                        return MeasurePro.Properties.Resources.ReportPp;
                    case API.Globals.StatisticsType.Ppk:
                        return MeasurePro.Properties.Resources.ReportPpk;
                    case API.Globals.StatisticsType.Cm:
                        return MeasurePro.Properties.Resources.ReportCm;
                    case API.Globals.StatisticsType.Cmk:
                        return MeasurePro.Properties.Resources.ReportCmk;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Convert the extract features enum to a string.
        /// </summary>
        /// <param name="type">The ExtractFeaturesEnum to convert.</param>
        /// <returns>String of teh ExtractFeaturesEnum</returns>
        public static String ExtractFeaturesEnumToString(API.Globals.ExtractFeaturesEnum type)
        {
            try
            {
                if (type == API.Globals.ExtractFeaturesEnum.All)
                {
                    return MeasurePro.Properties.Resources.All;
                }
                else if (type == API.Globals.ExtractFeaturesEnum.None)
                {
                    return MeasurePro.Properties.Resources.None;
                }
                else
                {
                    // Every other member must share its name with a feature type for this lookup
                    // to return text.
                    return FeatureTypeToString(Enum.GetName(typeof(API.Globals.ExtractFeaturesEnum), type));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        /// <summary>
        /// Converts our enum of relationships to a string for display.
        /// </summary>
        /// <param name="type">A relationship type enum.</param>
        /// <returns>The string of the relationship type enum.</returns>
        public static string RelationshipTypeToString(API.Globals.RelationshipType type)
        {
            return RelationshipTypeToString(type.ToString());
        }

        /// <summary>
        /// Converts our string of relationships to a string for display.
        /// </summary>
        /// <param name="type">A relationship type string</param>
        /// <returns>The string of the relationship type enum.</returns>
        public static string RelationshipTypeToString(string type)
        {
            try
            {
                switch (type.ToLower())
                {
                    case "distance":
                        return MeasurePro.Properties.Resources.Distance;
                    case "angle":
                        return MeasurePro.Properties.Resources.Angle;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Converts our weird feature type strings to english.
        /// </summary>
        /// <param name="type">The string exactly as it is in the RTD</param>
        /// <returns>Human readable feature string</returns>
        public static string FeatureTypeToString(string type)
        {
            try
            {
                // The comparison ignores case, so "Circle" and "CIRCLE" both match. Unknown names
                // give null.
                switch (type.ToLower())
                {
                    case "circle":
                        return MeasurePro.Properties.Resources.Circle;
                    case "cylinder":
                        return MeasurePro.Properties.Resources.Cylinder;
                    case "cone":
                        return MeasurePro.Properties.Resources.Cone;
                    case "edge":
                        return MeasurePro.Properties.Resources.Edge;
                    case "line":
                        return MeasurePro.Properties.Resources.Line;
                    case "point":
                        return MeasurePro.Properties.Resources.Point;
                    case "plane":
                        return MeasurePro.Properties.Resources.Plane;
                    case "sphere":
                        return MeasurePro.Properties.Resources.Sphere;
                    case "slot":
                        return MeasurePro.Properties.Resources.Slot;
                    case "rectangle":
                        return MeasurePro.Properties.Resources.Rectangle;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Converts our string of feature types to an enum.
        /// </summary>
        /// <param name="str">Name of the feature type to get</param>
        /// <returns>Feature type enum</returns>
        public static API.Globals.FeatureType ToFeatureTypeFromString(String str)
        {
            try
            {
                if (str == MeasurePro.Properties.Resources.Circle)
                {
                    return API.Globals.FeatureType.Circle;
                }
                else if (str == MeasurePro.Properties.Resources.Cone)
                {
                    return API.Globals.FeatureType.Cone;
                }
                else if (str == MeasurePro.Properties.Resources.Cylinder)
                {
                    return API.Globals.FeatureType.Cylinder;
                }
                else if (str == MeasurePro.Properties.Resources.Edge)
                {
                    return API.Globals.FeatureType.Edge;
                }
                else if (str == MeasurePro.Properties.Resources.Line)
                {
                    return API.Globals.FeatureType.Line;
                }
                else if (str == MeasurePro.Properties.Resources.Point)
                {
                    return API.Globals.FeatureType.Point;
                }
                else if (str == MeasurePro.Properties.Resources.Plane)
                {
                    return API.Globals.FeatureType.Plane;
                }
                else if (str == MeasurePro.Properties.Resources.Sphere)
                {
                    return API.Globals.FeatureType.Sphere;
                }
                else if (str == MeasurePro.Properties.Resources.Slot)
                {
                    return API.Globals.FeatureType.Slot;
                }
                else if (str == MeasurePro.Properties.Resources.Rectangle)
                {
                    return API.Globals.FeatureType.Rectangle;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Unrecognised display text maps to None.
            return API.Globals.FeatureType.None;
        }

        #endregion

        #region Conversion Utilities

        /// <summary>
        /// Converts a float array to a byte array.
        /// </summary>
        /// <param name="floatArray">A float array.</param>
        /// <returns>A byte array.</returns>
        public static byte[] ConvertFloatArrayToByteArray(float[] floatArray)
        {
            // Each float takes 4 bytes in the machine's byte order. For example, 3 floats become
            // 12 bytes.
            byte[] byteArray = new byte[floatArray.Length * 4];
            Buffer.BlockCopy(floatArray, 0, byteArray, 0, byteArray.Length);
            return byteArray;
        }

        /// <summary>
        /// Converts a byte array to a float array.
        /// </summary>
        /// <param name="byteArray">A byte array.</param>
        /// <returns>A float array.</returns>
        public static float[] ConvertByteArrayToFloatArray(byte[] byteArray)
        {
            // Integer division drops any trailing bytes that do not make up a whole float. For
            // example, 10 bytes give 2 floats.
            float[] floatArray = new float[byteArray.Length/4];
            Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
            return floatArray;
        }

        /// <summary>
        /// Converts a int array to a byte array.
        /// </summary>
        /// <param name="intArray">A int array.</param>
        /// <returns>A byte array.</returns>
        public static byte[] ConvertIntArrayToByteArray(int[] intArray)
        {
            byte[] byteArray = new byte[intArray.Length * 4];
            Buffer.BlockCopy(intArray, 0, byteArray, 0, byteArray.Length);
            return byteArray;
        }

        /// <summary>
        /// Converts a int array to a byte array.
        /// </summary>
        /// <param name="intArray">A int array.</param>
        /// <returns>A byte array.</returns>
        public static byte[] ConvertIntArrayToByteArray(uint[] intArray)
        {
            // A uint also takes 4 bytes, so the same size rule applies.
            byte[] byteArray = new byte[intArray.Length * 4];
            Buffer.BlockCopy(intArray, 0, byteArray, 0, byteArray.Length);
            return byteArray;
        }

        /// <summary>
        /// Converts a float array to a double array.
        /// </summary>
        /// <param name="floatArray">A float array.</param>
        /// <returns>A double array.</returns>
        public static double[] ConvertFloatArrayToDoubleArray(float[] floatArray)
        {
            double[] s = new double[floatArray.Length];
            for (int i=0; i< floatArray.Length; i++)
            {
                s[i] = floatArray[i];
            }
            return s;
        }
        #endregion

        #region XML Utilities

        /// <summary>
        /// This method is used to de-serialize an XML string to an object of the given type. 
        /// </summary>
        /// <param name="objectData">The string serialized data to be de-serialized</param>
        /// <param name="type">The type of the serialized data original class before serialization</param>
        /// <returns>Returns the object de-serialized from the string, or an empty string on failure</returns>
        public static object XmlDeserializeFromString(string objectData, Type type)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                object result;

                using (TextReader reader = new StringReader(objectData))
                {
                    result = serializer.Deserialize(reader);
                }

                return result;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                // On failure this returns an empty string, not null, so callers must check the
                // type of the result.
                return string.Empty;
            }
        }

        #endregion

        #region Directories and File handling

        /// <summary>
        /// Creates a copy of the directory containing the current data
        /// </summary>
        /// <param name="directory_path">Path of the directory to be backed-up</param>
        /// <param name="compress_and_delete">Determines weather to compress and to delete the backup directory after backup</param>
        /// <param name="back_up_extension">Directory Path extension</param>
        /// <returns></returns>
        public static string CreateBackUpOfWholeDirectory(string directory_path, bool compress_and_delete = false, string back_up_extension = "_old_project_bckup")
        {
            string back_up_dir_path = string.Empty;
            try
            {
                if (Directory.Exists(directory_path))
                {
                    string destDir = directory_path + back_up_extension;
                    if (Directory.Exists(destDir))
                    {
                        int counter = 0;
                        // The first free suffix is picked. For example, if "P_old_project_bckup"
                        // and "..._1" both exist, the backup becomes "..._2".
                        while (Directory.Exists(destDir))
                        {
                            destDir = directory_path + back_up_extension + "_" + (++counter).ToString();
                        }
                    }

                    // The backup path is reported only if the copy returned 0. If compression also
                    // runs, the returned path is the folder name, and by then it has been replaced
                    // by a .zip file of the same stem.
                    if (DirectoryCopy(directory_path, destDir, true) == 0)
                    {
                        if (compress_and_delete)
                        {
                            CompressAndDeleteDirectory(destDir);
                        }
                        back_up_dir_path = destDir;
                    }
                }
                return back_up_dir_path;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + 
                    "directory_path: " + directory_path + ", compress_and_delete: " + compress_and_delete.ToString() + ", back_up_extension: " + back_up_extension);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return back_up_dir_path;
            }
        }

        /// <summary>
        /// Copies a whole directory path to given dest path
        /// </summary>
        /// <param name="sourceDirName">Path of the directory to be copied from</param>
        /// <param name="destDirName">Path of the directory to be copied to</param>
        /// <param name="copySubDirs">Boolean to check weather to copy the sub-directory as well</param>
        /// <returns>Returns the integar value indicating if the process completed for not</returns>
        public static int DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                Stopwatch stopwatch = Stopwatch.StartNew();

                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);

                if (!dir.Exists)
                {
                    LogError.logger.Warn("Source directory does not exist or could not be found. " +
                        "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                    return -1;
                }

                DirectoryInfo[] dirs = dir.GetDirectories();

                // CreateDirectory does nothing if the folder already exists, and files are
                // overwritten below.
                Directory.CreateDirectory(destDirName);

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    // This file is never copied into a backup.
                    if (file.Name == "det_bckup.apimptd")
                    {
                        continue;
                    }
                    string temppath = System.IO.Path.Combine(destDirName, file.Name);
                    file.CopyTo(temppath, true);
                }

                // Copy subdirectories 
                // sub-directories.
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        // A failed subfolder copy makes the whole copy return -1.
                        try
                        {
                            string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                            if (DirectoryCopy(subdir.FullName, temppath, copySubDirs) != 0)
                            {
                                return -1;
                            }
                        }
                        catch (IOException ex)
                        {
                            DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Error, waitForCompletion:true);
                            LogError.logger.Error("Exception Input Details: " +
                                "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }
                }
                stopwatch.Stop();
                LogError.logger.Debug("Copy Directory Took: " + stopwatch.ElapsedMilliseconds.ToString() + " ms. " +
                    "Input Details: " + "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                    "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }

        }

        /// <summary>
        /// Copies a whole directory path to given dest path copies the file which have been modified only
        /// Overwrites the original file if required
        /// </summary>
        /// <param name="sourceDirName">Path of the directory to be copied from</param>
        /// <param name="destDirName">Path of the directory to be copied to</param>
        /// <param name="copySubDirs">Boolean to check weather to copy the sub-directory as well</param>
        /// <param name="lastSave">Mostdatetime the copy was made</param>
        /// <returns>Returns the integar value indicating if the process completed for not</returns>
        public static int DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, DateTime lastSave)
        {
            try
            {
                LogError.logger.Debug("sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                // Get the subdirectories for the specified directory.
                DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDirName);

                if (!sourceDirInfo.Exists)
                {
                    LogError.logger.Warn("Source directory does not exist or could not be found. " +
                        "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                    return -1;
                }

                // ToDictionary keys on the name. Name clashes are impossible within one folder
                // because names there are unique.
                Dictionary<string, DirectoryInfo> sourceDirsDictionary = sourceDirInfo.GetDirectories().ToDictionary(item => item.Name);

                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                DirectoryInfo destDirInfo = new DirectoryInfo(destDirName);
                Dictionary<string, DirectoryInfo> destDirsDictionary = destDirInfo.GetDirectories().ToDictionary(item => item.Name);


                // Copy subdirectories 
                // sub-directories.
                if (copySubDirs)
                {
                    foreach (KeyValuePair<string, DirectoryInfo> subdir in sourceDirsDictionary)
                    {
                        //check if directory is present in destination, if yes copy otherwise create
                        if (destDirsDictionary.ContainsKey(subdir.Key))
                        {
                            try
                            {
                                // An IOException in a subfolder stops this copy. The return value
                                // is 2 if the user chose Yes (retry) and -2 if the user chose No.
                                int subResult = DirectoryCopy(subdir.Value.FullName, destDirsDictionary[subdir.Key].FullName, true, lastSave);
                                if (subResult != 0)
                                {
                                    return subResult;
                                }
                            }
                            catch (IOException ex)
                            {
                                MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                                LogError.logger.Error("Exception Input Details: " +
                                    "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                if (result == MessageBoxResult.Yes)
                                {
                                    //keep trying
                                    return 2;
                                }
                                else
                                {
                                    return -2;
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                string temppath = System.IO.Path.Combine(destDirName, subdir.Key);
                                int subResult = DirectoryCopy(subdir.Value.FullName, temppath, true, lastSave);
                                if (subResult != 0)
                                {
                                    return subResult;
                                }
                            }
                            catch (IOException ex)
                            {
                                MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                                LogError.logger.Error("Exception Input Details: " +
                                    "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                if (result == MessageBoxResult.Yes)
                                {
                                    //keep trying
                                    return 2;
                                }
                                else
                                {
                                    return -2;
                                }
                            }
                        }
                    }
                    //delete directories from destination
                    foreach (var dest in destDirsDictionary)
                    {
                        if (!sourceDirsDictionary.ContainsKey(dest.Key))
                        {
                            System.IO.Directory.Delete(dest.Value.FullName, true);
                        }
                    }
                }

                Dictionary<string, FileInfo> sourceFiles = sourceDirInfo.GetFiles().ToDictionary(item => item.Name);
                Dictionary<string, FileInfo> destFiles = destDirInfo.GetFiles().ToDictionary(item => item.Name);
                // Get the files in the directory and copy them to the new location.
                int filesCopied = 0;
                foreach (KeyValuePair<string, FileInfo> file in sourceFiles)
                {
                    if (destFiles.ContainsKey(file.Key))
                    {
                        // The last access time of the source file is compared with lastSave. A
                        // file last touched at or before the previous save is left as it is in the
                        // destination.
                        if (File.GetLastAccessTime(file.Value.FullName) > lastSave)
                        {
                            try
                            {
                                file.Value.CopyTo(destFiles[file.Key].FullName, true);
                                filesCopied++;
                            }
                            catch (IOException ex)
                            {
                                MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                                LogError.logger.Error("Exception Input Details: " +
                                    "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                if (result == MessageBoxResult.Yes)
                                {
                                    //keep trying
                                    return 2;
                                }
                                else
                                {
                                    return -2;
                                }
                            }
                        }
                        else
                        {
                            LogError.logger.Debug("File not copied because it has not been access. destFiles[file.Key].FullName : " + destFiles[file.Key].FullName + 
                                ". GetLastAccessTime(destFiles): " + File.GetLastAccessTime(destFiles[file.Key].FullName).ToString() +
                                ". file.Value.FullName: " + file.Value.FullName + ". File.GetLastAccessTime(file.Value.FullName): " + File.GetLastAccessTime(file.Value.FullName).ToString() +
                                ", lastSave: " + lastSave.ToString());
                        }
                    }
                    else
                    {
                        try
                        {
                            string temppath = System.IO.Path.Combine(destDirName, file.Key);
                            file.Value.CopyTo(temppath, true);
                        }
                        catch (IOException ex)
                        {
                            MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                            LogError.logger.Error("Exception Input Details: " +
                                "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            if (result == MessageBoxResult.Yes)
                            {
                                //keep trying
                                return 2;
                            }
                            else
                            {
                                return -2;
                            }
                        }
                    }
                }
                // Destination files with no match in the source are deleted. This keeps the
                // destination an exact copy of the source folder.
                foreach (var file in destFiles)
                {
                    if (!sourceFiles.ContainsKey(file.Key))
                    {
                        File.Delete(file.Value.FullName);
                    }
                }
                LogError.logger.Info("Copied " + sourceDirName + " to " + destDirName + " and copied " + filesCopied.ToString() + " files.");
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                    "sourceDirName: " + sourceDirName + ", destDirName: " + destDirName + ", copySubDirs: " + copySubDirs.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }

        }



        /// <summary>
        /// Description for CopyFile.
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        public static int CopyFile(string sourceDir, string targetDir)
        {
            try
            {
                string dirName = System.IO.Path.GetDirectoryName(targetDir);

                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }
                // File.Copy without overwrite fails when the target exists. In that case the
                // method returns -1.
                File.Copy(sourceDir, targetDir);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                    "sourceDir: " + sourceDir + ", targetDir: " + targetDir);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Copy all the files within the input directory at the given directory without overwriting
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        public static int CopyAllFiles(string sourceDir, string targetDir)
        {
            try
            {
                Directory.CreateDirectory(targetDir);

                foreach (string file in Directory.GetFiles(sourceDir))
                    File.Copy(file, System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(file)));
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                    "sourceDir: " + sourceDir + ", targetDir: " + targetDir);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Copy all the files and the sub-directory within the input directory at the given directory
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        public static int CopyAllFilesAndSubDirectories(string sourceDir, string targetDir)
        { 
            try
            {
                //This creates the directory if it does not exist. 
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                //copy all the files within the input dir
                foreach (string file in Directory.GetFiles(sourceDir))
                    File.Copy(file, System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(file)));

                //copy the files of each first level sub-directory
                foreach (string subDir in Directory.GetDirectories(sourceDir))
                    CopyAllFiles(subDir, System.IO.Path.Combine(targetDir, System.IO.Path.GetFileName(subDir)));
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                    "sourceDir: " + sourceDir + ", targetDir: " + targetDir);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }


        /// <summary>
        /// Get the count of all the files and the sub-directories
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static int GetCountOfAllFilesAndSubDirectories(string path)
        {
            int count = 0;
            try
            {
                //Directly get the count of all the files 
                count += Directory.GetFiles(path).Length;

                //Add the count of the files in each first level sub-directory
                foreach (string subDir in Directory.GetDirectories(path))
                    count += Directory.GetFiles(subDir).Length;
                return count;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return count;
            }
        }

        /// <summary>
        /// Returns Count of all Sub-Directories within a parent directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static int GetCountOfAllDirectories(string path)
        {
            int count = 0;
            try
            {
                count = Directory.GetDirectories(path).Length;
                return count;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return count;
            }
        }

        /// <summary>
        /// This method is used to take the input directory and compress it in a zip file. 
        /// The zip file overwrites the original directory and the old directory gets deleted. 
        /// Note that this will result in the directory containing zip but the zip will have the name of prrevious directory 
        /// </summary>
        /// <param name="directory_path">The input path of the directory to be compressed</param>
        /// <returns>Returns integer value indicating if the method worked as expected</returns>
        public static int CompressAndDeleteDirectory(string directory_path)
        {
            try
            {
                string zip_file_name = directory_path + ".zip";
                // An existing archive is replaced only after the user confirms. Choosing No leaves
                // both the archive and the folder untouched.
                if (File.Exists(zip_file_name))
                {
                    MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, zip_file_name + " " + Properties.Resources.PopUpAlreadyExistsDoYouWishToOverwriteThisFile, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                    if (result == MessageBoxResult.No)
                    {
                        return -1;
                    }
                    File.Delete(zip_file_name);
                } 
               
                //need to set the zip file of the node to be the directory path as zip automatically gets created with name of the source directory 
                ZipFile.CreateFromDirectory(directory_path, zip_file_name);

                // Check if the directory exists
                if (Directory.Exists(directory_path))
                {
                    //delete the directory
                    Directory.Delete(directory_path, true);
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                   "directory_path: " + directory_path);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }


        /// <summary>
        /// This method is used to take the input directory and compress it in a support file. 
        /// The support file overwrites the original directory and the old directory gets deleted. 
        /// Note that this will result in the directory containing zip but the zip will have the name of prrevious directory 
        /// </summary>
        /// <param name="directory_path">The input path of the directory to be compressed</param>
        /// <returns>Returns the path of the created support file, or an empty string on failure</returns>
        public static string GenerateMPSupportFileAndDeleteDirectory(string directory_path)
        {
            try
            {
                // The .apisp file is a zip archive with a different extension.
                string zip_file_name = directory_path + ".apisp";
                if (File.Exists(zip_file_name))
                {
                    MessageBoxResult result = DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, zip_file_name + " " + Properties.Resources.PopUpAlreadyExistsDoYouWishToOverwriteThisFile, Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.YesNo, MessageBoxImage.Error, waitForCompletion:true);
                    if (result == MessageBoxResult.No)
                    {
                        return "";
                    }
                    File.Delete(zip_file_name);
                }

                //need to set the zip file of the node to be the directory path as zip automatically gets created with name of the source directory 
                ZipFile.CreateFromDirectory(directory_path, zip_file_name);

                // Check if the directory exists
                if (Directory.Exists(directory_path))
                {
                    //delete the directory
                    Directory.Delete(directory_path, true);
                }
                return zip_file_name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                   "directory_path: " + directory_path);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// This method is used to compress a file and return the compressed zip file path. 
        /// </summary>
        /// <param name="filePath">Full path of the file to be compressed</param>
        /// <returns>Zip File path</returns>
        public static string CompressFile(string filePath)
        {
            try
            {
                // Specify the path where you want to save the compressed archive
                string zipFile = Path.ChangeExtension(filePath, ".zip");

                // Create a new zip archive and add the file to it
                using (ZipArchive archive = System.IO.Compression.ZipFile.Open(zipFile, ZipArchiveMode.Create))
                {
                    archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));
                }

                return zipFile;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// This method is used to check if an input path is a directory or not
        /// </summary>
        /// <param name="path">The path to be checked is a directory</param>
        /// <returns>Returns true if the input path is a directory else returns false</returns>
        public static bool CheckIfPathIsDirectoryOrNot (string path)
        {
            try
            {
                FileAttributes attr = System.IO.File.GetAttributes(path);
                return attr.HasFlag(FileAttributes.Directory);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " +
                  "path: " + path);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// This method is used to get path of directory where input file is located.
        /// Recursively searches the sub-directory 
        /// </summary>
        /// <param name="path">The path of the directory to be searched into</param>
        /// <param name="fileType">The file type extension to be searched for</param>
        /// <returns></returns>
        public static string GetDirectoryPathWhereInputFileIsLocated(string path, string fileType = ".apimp")
        {
            string mp_file_name_if_found = "";
            try
            {
                List<string> dirs = Directory.GetDirectories(path).ToList();
                // A folder without subfolders returns "" straight away, even if the file sits
                // directly inside it.
                if (dirs.Count < 1)
                {
                    return mp_file_name_if_found;
                }
                //Also add the current directory to the subdirectories collection.
                dirs.Add(path);

                //Check all the projectfolders for if they have the mp project file
                //If found assign the project path to the project folder location.

                foreach (var d in dirs)
                {
                    // If the file path (d)  is a directory
                    if (CheckIfPathIsDirectoryOrNot(d))
                    {
                        // Array.Exists stops at the first match. Later folders in dirs can still
                        // overwrite the result, so the last folder with a match wins.
                        Array.Exists(Directory.EnumerateFileSystemEntries(d, "*"+ fileType, SearchOption.AllDirectories).ToArray(),
                        val =>
                        {
                            // If file found return 
                            if (Path.HasExtension(val) && string.Compare(Path.GetExtension(val), fileType, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                mp_file_name_if_found = val;
                                LogError.logger.Debug("MP Project File Found " + val);
                                return true;
                            }
                            else
                            {
                                LogError.logger.Warn(fileType + " Not Found");
                                return false;
                            }
                        });
                    }
                    else
                    {
                        return mp_file_name_if_found;
                    }
                } 
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "path: " + path);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return mp_file_name_if_found;
        }

        #endregion

        #region Pop Message Or Bottom Status Bar Utilities

        /// <summary>
        /// Displays a Message box in the MeasurePro Instance
        /// if processes from the background thread it will 
        /// asynchronously change the window parent to MainWindow before displaying the message box
        /// </summary>
        /// <param name="content"></param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <param name="OverrideDisablePopUp"></param>
        /// <returns></returns>
        public static MessageBoxResult DisplayMessageBox(
            string function_name,
            string content,
            string title = "MeasurePro Error",
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.Information,
            bool OverrideDisablePopUp = false,
            [System.Runtime.CompilerServices.CallerMemberName] string functionName = "",
            bool waitForCompletion = true)
        {
            MessageBoxResult ret = MessageBoxResult.None;
            try
            {
                // When popups are hidden and not overridden, no dialog is shown. The message goes
                // to the status bar and OK is returned, so callers that prompt with Yes/No take
                // the non-Yes branch.
                if (HidePopups && !OverrideDisablePopUp)
                {
                    ret = MessageBoxResult.OK;
                    LogError.logger.Info("HidePopups : " + HidePopups.ToString() + ", OverrideDisablePopUp: " + OverrideDisablePopUp.ToString());
                    SendMessageToMainWindowBottomStatusBar(content, StatusBarMessage.Information, 10000, functionName);
                }
                else
                {
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString());
                    if (MainWindow.Instance != null)
                    {
                        MessageBoxOptions messageBoxOptions = MessageBoxOptions.None;
                        // OverrideDisablePopUp also shows the box as a service notification, which
                        // is displayed on the active desktop.
                        if (OverrideDisablePopUp)
                        {
                            messageBoxOptions = MessageBoxOptions.ServiceNotification;
                        }
                        bool exceptionThrown = false;
                        // MessageBox.Show with an owner must run on the UI thread, so it is
                        // marshalled through the dispatcher. With waitForCompletion false, ret is
                        // still None when it is read here.
                        InvokeUIAction(() =>
                        {
                            try
                            {
                                ret = MessageBox.Show(MainWindow.Instance, content,
                                                       title, button, image,
                                                       MessageBoxResult.None, messageBoxOptions);
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                exceptionThrown = true;
                            }
                        }, waitForCompletion: waitForCompletion);

                        // If showing the box against the main window failed, it is shown again
                        // without an owner.
                        if (exceptionThrown)
                        {
                            try
                            {
                                ret = MessageBox.Show(content, title, button, image, MessageBoxResult.None, OverrideDisablePopUp ? MessageBoxOptions.ServiceNotification : MessageBoxOptions.None);
                                LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString()
                                    + ". User Clicked: " + ret.ToString());
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception 1 Message: " + ex.Message);
                                LogError.logger.Error("Exception 1 Stack Trace: " + ex.StackTrace);
                            }
                        }
                    }
                    else
                    {
                        // Before the main window exists, the box is shown without an owner on the
                        // calling thread.
                        LogError.logger.Info("MainWindow.Instance is null");
                        ret = MessageBox.Show(content, title, button, image, MessageBoxResult.None, OverrideDisablePopUp ? MessageBoxOptions.ServiceNotification : MessageBoxOptions.None);
                    }
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString()
                        + ". User Clicked: " + ret.ToString());
                }

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // An unexpected failure returns OK rather than a user choice.
            return MessageBoxResult.OK;
        }


        /// <summary>
        /// Displays a Message box in the MeasurePro Instance
        /// if processes from the background thread it will 
        /// asynchronously change the window parent to MainWindow before displaying the message box
        /// </summary>
        /// <param name="content"></param>
        /// <param name="title"></param>
        /// <param name="button"></param>
        /// <param name="image"></param>
        /// <param name="OverrideDisablePopUp"></param>
        /// <returns></returns>
        public static MessageBoxResult DisplayMessageBox(Window ownerWindow, string function_name,
            string content,
            string title = "MeasurePro Error",
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage image = MessageBoxImage.Information,
            bool OverrideDisablePopUp = false,[System.Runtime.CompilerServices.CallerMemberName] string functionName = "", bool waitForCompletion = true)
        {
            MessageBoxResult ret = MessageBoxResult.None;
            try
            {
                if (HidePopups && !OverrideDisablePopUp)
                {
                    ret = MessageBoxResult.OK;
                    SendMessageToMainWindowBottomStatusBar(content, StatusBarMessage.Information, 10000, functionName);
                }
                else if (ownerWindow != null)
                {
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString());
                    MessageBoxOptions messageBoxOptions = MessageBoxOptions.None;
                    if (OverrideDisablePopUp)
                    {
                        messageBoxOptions = MessageBoxOptions.ServiceNotification;
                    }
                    bool exceptionThrown = false;

                    // This follows the same dispatcher rule as the other overload, but uses the
                    // window passed in as the owner.
                    InvokeUIAction(() =>
                    {
                        try
                        {
                            ret = MessageBox.Show(ownerWindow, content,
                                                   title, button, image,
                                                   MessageBoxResult.None, messageBoxOptions);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            exceptionThrown = true;
                        }
                    }, waitForCompletion: waitForCompletion);
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString()
                        + ". User Clicked: " + ret.ToString());

                    if (exceptionThrown)
                    {
                        try
                        {
                            ret = MessageBox.Show(content, title, button, image, MessageBoxResult.None, OverrideDisablePopUp ? MessageBoxOptions.ServiceNotification : MessageBoxOptions.None);
                            LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString()
                                + ". User Clicked: " + ret.ToString());
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception 1 Message: " + ex.Message);
                            LogError.logger.Error("Exception 1 Stack Trace: " + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString());
                    ret = MessageBox.Show(content, title, button, image, MessageBoxResult.None, OverrideDisablePopUp ? MessageBoxOptions.ServiceNotification : MessageBoxOptions.None);
                    LogError.logger.Info("Pop Up Caller: " + functionName + ". Message: " + content + ", Buttons Displayed: " + button.ToString()
                        + ". User Clicked: " + ret.ToString());
                }


                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MessageBoxResult.OK;

      
        }


        /// <summary>
        /// Convenience method to send a message to 
        /// the main window's bottom status bar
        /// </summary>
        /// <param name="message"></param>
        /// <param name="statusBarMessage"></param>
        /// <param name="clearTime"></param>
        /// 
        public static void SendMessageToMainWindowBottomStatusBar(string message, StatusBarMessage statusBarMessage = StatusBarMessage.Information,
            int clearTime = 10000, [System.Runtime.CompilerServices.CallerMemberName] string functionName = "")
        {
            try
            {
                ChangeBottomMessageArgs changeBottomMessageArgs = new ChangeBottomMessageArgs(message, statusBarMessage, clearTime);
                // The event is raised with the utility type as the sender, because this class is
                // static and has no instance to pass. The null-conditional call does nothing when
                // there are no subscribers.
                UpdateBottomMessageEvent?.Invoke(typeof(MeasureProUtilities), changeBottomMessageArgs);
                LogError.logger.Info("Caller: " + functionName + ". message: " + message + ", statusBarMessage: " + statusBarMessage.ToString() + ", clearTime: " + clearTime.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region IP validation methods

        /// <summary>
        /// Validate Method used to test that the input string is a valid IP
        /// </summary>
        /// <param name="value">input string.</param>
        /// <returns></returns>
        public static bool IsStringValidIP(string value)
        {
            try
            {
                string[] splitValues = value.Split('.');
                // Exactly four dot-separated parts are required, so "1.2.3" and "1.2.3.4.5" both
                // fail.
                if (splitValues.Length != 4)
                {
                    return false;
                }
                foreach (var item in splitValues)
                {
                    if (Int32.TryParse(item, out int number))
                    {
                        // This rejects leading zeros and signs by comparing lengths. For example,
                        // "01" parses to 1 but has length 2, so it is rejected; "+5" is rejected
                        // the same way.
                        if (number.ToString().Length.Equals(item.Length) && number >= 0 && number <= 255)
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region Point Cloud Stitching Methods

        /// <summary>
        /// Stitch apipointclouds.
        /// </summary>
        /// <param name="pointClouds"></param>
        /// <param name="LDInstrumentName"></param>
        public static void StitchPointClouds(APIPointClouds pointClouds, string LDInstrumentName)
        {
            try
            {
                // T is a row-major 4x4 matrix. T[3], T[7] and T[11] hold the translation. The
                // default is the identity, which leaves points unchanged.
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                // If the instrument has no entry, or its entry is null or does not have 16 values,
                // the identity is used. In that case the points are left unchanged.
                if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(LDInstrumentName))
                {
                    T = MeasureProUtilities.StitchTransformationMatrix[LDInstrumentName];
                    if (T == null || T.Length != 16)
                    {
                        T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    }
                }

                // This works on the cloud's own point list, so the transform changes the caller's
                // data in place.
                List<PointInPointCloud> pointsCorrrectedPoints = pointClouds.Points;
                bool isNormalAvailable = pointClouds.IsNormalCalculated;

                int totalPoints = pointsCorrrectedPoints.Count;
                for (int i = 0; i < totalPoints; i++)
                {
                    //rotating the coordinate point
                    double[] cp = new double[6];
                    // All three results are computed into cp before any coordinate is written
                    // back. Writing X first would corrupt the Y and Z results.
                    cp[0] = pointsCorrrectedPoints[i].CoordinatePoint.X * T[0] + pointsCorrrectedPoints[i].CoordinatePoint.Y * T[1] + pointsCorrrectedPoints[i].CoordinatePoint.Z * T[2] + T[3];
                    cp[1] = pointsCorrrectedPoints[i].CoordinatePoint.X * T[4] + pointsCorrrectedPoints[i].CoordinatePoint.Y * T[5] + pointsCorrrectedPoints[i].CoordinatePoint.Z * T[6] + T[7];
                    cp[2] = pointsCorrrectedPoints[i].CoordinatePoint.X * T[8] + pointsCorrrectedPoints[i].CoordinatePoint.Y * T[9] + pointsCorrrectedPoints[i].CoordinatePoint.Z * T[10] + T[11];
                    pointsCorrrectedPoints[i].CoordinatePoint.X = cp[0];
                    pointsCorrrectedPoints[i].CoordinatePoint.Y = cp[1];
                    pointsCorrrectedPoints[i].CoordinatePoint.Z = cp[2];

                    // Normals are directions, so only the 3x3 rotation part is applied and the
                    // translation terms are left out.
                    if (isNormalAvailable)
                    {
                        //rotating the normals
                        cp[3] = pointsCorrrectedPoints[i].NormalVector.I * T[0] + pointsCorrrectedPoints[i].NormalVector.J * T[1] + pointsCorrrectedPoints[i].NormalVector.K * T[2];
                        cp[4] = pointsCorrrectedPoints[i].NormalVector.I * T[4] + pointsCorrrectedPoints[i].NormalVector.J * T[5] + pointsCorrrectedPoints[i].NormalVector.K * T[6];
                        cp[5] = pointsCorrrectedPoints[i].NormalVector.I * T[8] + pointsCorrrectedPoints[i].NormalVector.J * T[9] + pointsCorrrectedPoints[i].NormalVector.K * T[10];
                        pointsCorrrectedPoints[i].NormalVector.I = cp[3];
                        pointsCorrrectedPoints[i].NormalVector.J = cp[4];
                        pointsCorrrectedPoints[i].NormalVector.K = cp[5];
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method which stitches input point
        /// </summary>
        /// <param name="point"></param>
        /// <param name="LDInstrumentName"></param>
        public static void StitchPoint(API.Globals.Point3D point, string LDInstrumentName)
        {
            try
            {
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(LDInstrumentName))
                {
                    T = MeasureProUtilities.StitchTransformationMatrix[LDInstrumentName];
                    if (T == null || T.Length != 16)
                    {
                        T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    }
                }

                double[] cp = new double[3];
                //rotating the coordinate point
                cp[0] = point.X * T[0] + point.Y * T[1] + point.Z * T[2] + T[3];
                cp[1] = point.X * T[4] + point.Y * T[5] + point.Z * T[6] + T[7];
                cp[2] = point.X * T[8] + point.Y * T[9] + point.Z * T[10] + T[11];
                point.X = cp[0];
                point.Y = cp[1];
                point.Z = cp[2];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stitch the input APIBasic3DPoint 
        /// </summary>
        /// <param name="point"></param>
        /// <param name="point_out"></param>
        /// <param name="LDInstrumentName"></param>
        public static void StitchPoint(API.Globals.Point3D point, out API.Globals.Point3D point_out, string LDInstrumentName)
        {
            // point_out is created before the try block, so the caller always gets a non-null
            // point. It stays at the default point if the transform fails.
            point_out = new API.Globals.Point3D();
            try
            {
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(LDInstrumentName))
                {
                    T = MeasureProUtilities.StitchTransformationMatrix[LDInstrumentName];
                    if (T == null || T.Length != 16)
                    {
                        T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    }
                }

                //rotating the coordinate point
                point_out.X = point.X * T[0] + point.Y * T[1] + point.Z * T[2] + T[3];
                point_out.Y = point.X * T[4] + point.Y * T[5] + point.Z * T[6] + T[7];
                point_out.Z = point.X * T[8] + point.Y * T[9] + point.Z * T[10] + T[11];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stitch the input point (X,Y,Z)
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        /// <param name="LDInstrumentName"></param>
        public static void StitchPoint(ref double X, ref double Y, ref double Z, string LDInstrumentName)
        {
            try
            {
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(LDInstrumentName))
                {
                    T = MeasureProUtilities.StitchTransformationMatrix[LDInstrumentName];
                    if (T == null || T.Length != 16)
                    {
                        T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    }
                }

                double[] cp = new double[3];
                //rotating the coordinate point
                cp[0] = X * T[0] + Y * T[1] + Z * T[2] + T[3];
                cp[1] = X * T[4] + Y * T[5] + Z * T[6] + T[7];
                cp[2] = X * T[8] + Y * T[9] + Z * T[10] + T[11];
                X = cp[0];
                Y = cp[1];
                Z = cp[2];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public static bool InversePoint(API.Globals.Point3D point, out API.Globals.Point3D point_out, string LDInstrumentName, double[] inverse_matrix = null)
        {
            point_out = new API.Globals.Point3D();
            try
            {
                //rotating the coordinate point
                if (inverse_matrix == null || inverse_matrix.Length != 16)
                {
                    double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    if (MeasureProUtilities.StitchTransformationMatrixInverse.ContainsKey(LDInstrumentName))
                    {
                        T = MeasureProUtilities.StitchTransformationMatrixInverse[LDInstrumentName];
                        if (T == null || T.Length != 16)
                        {
                            T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                        }
                    }

                    //rotating the coordinate point
                    point_out.X = point.X * T[0] + point.Y * T[1] + point.Z * T[2] + T[3];
                    point_out.Y = point.X * T[4] + point.Y * T[5] + point.Z * T[6] + T[7];
                    point_out.Z = point.X * T[8] + point.Y * T[9] + point.Z * T[10] + T[11];
                }
                else
                {
                    point_out.X = point.X * inverse_matrix[0] + point.Y * inverse_matrix[1] + point.Z * inverse_matrix[2] + inverse_matrix[3];
                    point_out.Y = point.X * inverse_matrix[4] + point.Y * inverse_matrix[5] + point.Z * inverse_matrix[6] + inverse_matrix[7];
                    point_out.Z = point.X * inverse_matrix[8] + point.Y * inverse_matrix[9] + point.Z * inverse_matrix[10] + inverse_matrix[11];
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        public static void RotateNormals(API.Globals.Vector3D normal, string LDInstrumentName)
        {
            try
            {
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                if (MeasureProUtilities.StitchTransformationMatrix.ContainsKey(LDInstrumentName))
                {
                    T = MeasureProUtilities.StitchTransformationMatrix[LDInstrumentName];
                    if (T == null || T.Length != 16)
                    {
                        T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    }
                }

                // This uses a temporary array for the same reason as in StitchPoint: each output
                // reads all three original components.
                double[] cp = new double[3];

                //rotating the normals
                cp[0] = normal.I * T[0] + normal.J * T[1] + normal.K * T[2];
                cp[1] = normal.I * T[4] + normal.J * T[5] + normal.K * T[6];
                cp[2] = normal.I * T[8] + normal.J * T[9] + normal.K * T[10];
                normal.I = cp[0];
                normal.J = cp[1];
                normal.K = cp[2];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public static bool InverseRotateNormals(API.Globals.Vector3D inNormal, out API.Globals.Vector3D ourRotatedNormal, string LDInstrumentName, double[] inverse_matrix = null)
        {
            ourRotatedNormal = new API.Globals.Vector3D();
            try
            {
                // This is the same rule as InversePoint, but only the rotation part is applied
                // because the input is a direction.
                double[] T = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                //rotating the normals
                if (inverse_matrix == null || inverse_matrix.Length != 16)
                {
                    if (MeasureProUtilities.StitchTransformationMatrixInverse.ContainsKey(LDInstrumentName))
                    {
                        T = MeasureProUtilities.StitchTransformationMatrixInverse[LDInstrumentName];
                        if (T == null || T.Length != 16)
                        {
                            T = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                        }
                    }
                    ourRotatedNormal.I = inNormal.I * T[0] + inNormal.J * T[1] + inNormal.K * T[2];
                    ourRotatedNormal.J = inNormal.I * T[4] + inNormal.J * T[5] + inNormal.K * T[6];
                    ourRotatedNormal.K = inNormal.I * T[8] + inNormal.J * T[9] + inNormal.K * T[10];
                }
                else
                {
                    ourRotatedNormal.I = inNormal.I * inverse_matrix[0] + inNormal.J * inverse_matrix[1] + inNormal.K * inverse_matrix[2];
                    ourRotatedNormal.J = inNormal.I * inverse_matrix[4] + inNormal.J * inverse_matrix[5] + inNormal.K * inverse_matrix[6];
                    ourRotatedNormal.K = inNormal.I * inverse_matrix[8] + inNormal.J * inverse_matrix[9] + inNormal.K * inverse_matrix[10];
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        #endregion

        #region Match Feature Methods

        /// <summary>
        /// Method which match the input features
        /// </summary>
        /// <param name="src_feature"></param>
        /// <param name="desti_feature"></param>
        /// <param name="srcArray"></param>
        /// <param name="dstArray"></param>
        /// <returns></returns>
        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MatchInputFeatures(List<APIFeatureBase> src_feature, List<APIFeatureBase> desti_feature, out List<API.Globals.Point3D> srcArray, out List<API.Globals.Point3D> dstArray)
        {
            Utilities.ErrorHandle.MPError.ErrorCode errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            srcArray = new List<API.Globals.Point3D>();
            dstArray = new List<API.Globals.Point3D>();
            try
            {
                float DISTANCETHRESHOLDDUPLICATE = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureMatchingDuplicateThreshold;
                float DISTANCETHRESHOLD = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureMatchingThreshold;
                List<List<double>> srcdist = new List<List<double>>();
                List<List<double>> dstdist = new List<List<double>>();
                try
                {


                    foreach (var s in src_feature)
                    {
                        List<double> sortsrcdist = new List<double>();
                        foreach (var d in src_feature)
                        {
                            // Distances at or below the duplicate threshold, including a feature's
                            // distance to itself, are left out. Only the distances to other
                            // features form that feature's signature.
                            double dist = DistanceOfAlignmentFeature(s, d);
                            if (dist > DISTANCETHRESHOLDDUPLICATE)
                            {
                                sortsrcdist.Add(dist);
                            }
                        }
                        sortsrcdist.Sort();
                        srcdist.Add(sortsrcdist);
                    }

                    foreach (var d in desti_feature)
                    {
                        List<double> sortdstdist = new List<double>();
                        foreach (var s in desti_feature)
                        {
                            double dist = DistanceOfAlignmentFeature(d, s);
                            if (dist > DISTANCETHRESHOLDDUPLICATE)
                            {
                                sortdstdist.Add(dist);
                            }
                        }
                        sortdstdist.Sort();
                        dstdist.Add(sortdstdist);
                    }

                    int i = 0;
                    List<int> dismin = new List<int>();
                    // ToList takes a copy of the outer list, so the enumeration works on a
                    // snapshot.
                    foreach (var item in srcdist.ToList())
                    {
                        int j = 0;
                        foreach (var item2 in dstdist.ToList())
                        {
                            int count = 0;
                            int k = 0;
                            int l = 0;

                            // This is a two-pointer walk over two ascending lists of distances. It
                            // counts how many source distances have a destination distance within
                            // DISTANCETHRESHOLD. Each destination entry is used at most once,
                            // except the last one.
                            while (l < item.Count)
                            {
                                // This skips destination distances that are too small to pair with
                                // item[l]. k stops at the last index so item2[k] stays in range.
                                while (item[l] - item2[k] > DISTANCETHRESHOLD)
                                {
                                    if (k < item2.Count - 1)
                                    {
                                        k++;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                // This is a strict comparison, so a difference exactly equal to
                                // the threshold does not count as a match.
                                if (Math.Abs(item[l] - item2[k]) < DISTANCETHRESHOLD)
                                {

                                    if (k < item2.Count - 1)
                                    {
                                        k++;
                                    }
                                    count++;

                                }
                                l++;
                            }

                            // A source feature is paired with the first destination feature that
                            // shares at least (feature count - 1) distances and has not been
                            // paired yet. For example, with 4 features each, 3 of the 3 neighbour
                            // distances must agree.
                            if (count >= (Math.Min(srcdist.Count, desti_feature.Count) - 1) && !dismin.Contains(j))
                            {
                                srcArray.Add(src_feature[i].GetCenter());
                                dstArray.Add(desti_feature[j].GetCenter());
                                dismin.Add(j);
                                break;
                            }
                            j++;
                        }
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
                // At least 3 pairs are required before this counts as success.
                if (srcArray.Count >= 3 && dstArray.Count >= 3)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_ALIGNMENT_FEATURES_MATCH_NOT_FOUND;
                    LogError.logger.Error("Nominal And Measured Features are not a match!. srcArray.Count: " + srcArray.Count.ToString() + ", dstArray.Count" + dstArray.Count.ToString());
                    return errorCode;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return errorCode;
            }
        }

        /// <summary>
        /// Method which matches input features
        /// </summary>
        /// <param name="src_feature"></param>
        /// <param name="desti_feature"></param>
        /// <param name="srcArray"></param>
        /// <param name="dstArray"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        public static bool MatchInputFeatures(List<API.Globals.Point3D> src_feature, List<API.Globals.Point3D> desti_feature, out List<API.Globals.Point3D> srcArray, out List<API.Globals.Point3D> dstArray, bool match)
        {
            srcArray = new List<API.Globals.Point3D>();
            dstArray = new List<API.Globals.Point3D>();
            try
            {
                float DISTANCETHRESHOLDDUPLICATE = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureMatchingDuplicateThreshold;
                float DISTANCETHRESHOLD = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.FeatureMatchingThreshold;
                List<List<double>> srcdist = new List<List<double>>();
                List<List<double>> dstdist = new List<List<double>>();
                try
                {
                    foreach (var s in src_feature)
                    {
                        List<double> sortsrcdist = new List<double>();
                        foreach (var d in src_feature)
                        {
                            double dist = s.DistanceTo(d);
                            if (dist > DISTANCETHRESHOLDDUPLICATE)
                            {
                                sortsrcdist.Add(dist);
                            }
                        }
                        sortsrcdist.Sort();
                        srcdist.Add(sortsrcdist);
                    }
                    foreach (var d in desti_feature)
                    {
                        List<double> sortdstdist = new List<double>();
                        foreach (var s in desti_feature)
                        {
                            double dist = d.DistanceTo(s);
                            if (dist > DISTANCETHRESHOLDDUPLICATE)
                            {
                                sortdstdist.Add(dist);
                            }
                        }
                        sortdstdist.Sort();
                        dstdist.Add(sortdstdist);
                    }
                    int i = 0;
                    List<int> dismin = new List<int>();
                    foreach (var item in srcdist.ToList())
                    {
                        int j = 0;
                        foreach (var item2 in dstdist.ToList())
                        {
                            int count = 0;
                            int k = 0;
                            int l = 0;
                            while (l < item.Count)
                            {
                                while (item[l] - item2[k] > DISTANCETHRESHOLD)
                                {
                                    if (k < item2.Count - 1)
                                    {
                                        k++;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                if (Math.Abs(item[l] - item2[k]) < DISTANCETHRESHOLD)
                                {
                                    if (k < item2.Count - 1)
                                    {
                                        k++;
                                    }
                                    count++; ;
                                }
                                l++;
                            }

                            // This uses the same acceptance rule as the feature overload: all but
                            // one neighbour distance must match, and each destination is used
                            // once.
                            if (count >= (Math.Min(srcdist.Count, desti_feature.Count) - 1) && !dismin.Contains(j))
                            {
                                srcArray.Add(new API.Globals.Point3D(src_feature[i]));
                                dstArray.Add(new API.Globals.Point3D(desti_feature[j]));
                                dismin.Add(j);
                                break;
                            }
                            j++;
                        }
                        i++;
                    }

                    // When match is set, the pairs are reordered to follow the order of
                    // src_feature. The reordered pairs replace the originals only if every pair
                    // was found again exactly once.
                    if (match)
                    {
                        if (srcArray.Count >= 3 && dstArray.Count >= 3)
                        {
                            List<API.Globals.Point3D> matchedsrc = new List<API.Globals.Point3D>();
                            List<API.Globals.Point3D> matcheddst = new List<API.Globals.Point3D>();

                            foreach (var item in src_feature)
                            {
                                int ii = 0;
                                foreach (var item2 in srcArray)
                                {
                                    // A source point counts as the same point when it lies within
                                    // the duplicate threshold.
                                    if (item.DistanceTo(item2) < DISTANCETHRESHOLDDUPLICATE)
                                    {
                                        matchedsrc.Add(item2);
                                        matcheddst.Add(dstArray[ii]);
                                    }
                                    ii++;
                                }
                            }

                            if (matchedsrc.Count == srcArray.Count && matcheddst.Count == dstArray.Count)
                            {
                                srcArray = new List<API.Globals.Point3D>();
                                dstArray = new List<API.Globals.Point3D>();
                                srcArray = matchedsrc.Select(pt => new API.Globals.Point3D(pt)).ToList();
                                dstArray = matcheddst.Select(pt => new API.Globals.Point3D(pt)).ToList();
                            }
                        }
                        else
                        {
                            LogError.logger.Warn("srcArray.Count >= 3 && dstArray.Count >= 3 Not Satisfied. Could not match the sequence");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                if (srcArray.Count >= 3 && dstArray.Count >= 3)
                {
                    return true;
                }
                else
                {
                    LogError.logger.Warn("srcArray.Count >= 3 && dstArray.Count >= 3 Not Satisfied. srcArray.Count: " + srcArray.Count.ToString() + ", dstArray.Count: " + dstArray.Count.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Method to compute distance between input features centers
        /// </summary>
        /// <param name="feature1"></param>
        /// <param name="feature2"></param>
        /// <returns></returns>
        public static double DistanceOfAlignmentFeature(APIFeatureBase feature1, APIFeatureBase feature2)
        {
            try
            {
                return (feature1.GetCenter().DistanceTo(feature2.GetCenter()));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // A failure here ends the whole matching pass. The caller's inner catch then logs
                // it, and the method returns whatever pairs were found so far.
                throw new Exception();
            }
        }

        #endregion

        #region Data Serialization

        /// <summary>
        /// Convert input float array to string
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string ConvertFloatArrayToString(float[] val)
        {
            try
            {
                // "R" with the invariant culture gives text that parses back to the same value. It
                // always uses '.' as the decimal separator, so ',' is safe to use as the list
                // separator.
                return string.Join(",", val.Select(item => item.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo)));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Convert input double array to string
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string ConvertDoubleArrayToString(double[] val)
        {
            try
            {
                return string.Join(",", val.Select(item => item.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo)));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }
        #endregion

        #region HardwareHandle
        /// <summary>
        /// Pinging device to check device do not have ip conflfict.
        /// </summary>
        /// <param name="nameOrAddress"></param>
        /// <returns></returns>
        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode PingHost(string nameOrAddress)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode errorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The address is validated before any network call. Host names fail
                // IPAddress.TryParse, so only literal addresses are pinged.
                if (IsIPAddressValid(nameOrAddress) != Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }
                Ping pingSender = null;
                try
                {
                    pingSender = new Ping();
                    PingReply reply = pingSender.Send(nameOrAddress);
                    if (reply.Status == IPStatus.Success)
                        errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                    else
                        errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_CANNOT_PING;
                }
                catch (PingException ex)
                {
                    LogError.logger.Error("PingException Message: " + ex.Message);
                    LogError.logger.Error("PingException Stack Trace: " + ex.StackTrace);
                    return errorCode;
                }
                finally
                {
                    // The Ping object is disposed on every path, including a PingException.
                    if (pingSender != null)
                        pingSender.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Check if input IP address is valid or not
        /// </summary>
        /// <param name="nameOrAddress"></param>
        /// <returns></returns>
        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode IsIPAddressValid(string nameOrAddress)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode errorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                IPAddress ipAddress;
                if (!IPAddress.TryParse(nameOrAddress, out ipAddress))
                {
                    errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }
                else if (string.Compare(ipAddress.ToString(), nameOrAddress) < 0)
                {
                    errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }
                else
                {
                    errorCode = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (PingException ex)
            {
                LogError.logger.Error("PingException Message: " + ex.Message);
                LogError.logger.Error("PingException Stack Trace: " + ex.StackTrace);
                return errorCode;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// This method is used to replace the last octet of the input IP with the new octet inputted
        /// </summary>
        /// <param name="originalIpString">The originalIpString whose last octet needs to be changed</param>
        /// <param name="newLastOctet">The new input last octet value</param>
        /// <param name="newIPString">The output IP in string value</param>
        /// <returns>Returns Enum indicating if the method completed as expected</returns>
        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode ReplaceLastOctetOfIP(string originalIpString, byte newLastOctet, out string newIPString)
        {
            // newIPString holds the input unchanged unless the replacement succeeds.
            newIPString = originalIpString; // Default in case of error

            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode errorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (string.IsNullOrWhiteSpace(originalIpString))
                {
                    LogError.logger.Warn("Error: Original IP string cannot be null or empty.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }

                LogError.logger.Info(string.Format("originalIpString: '{0}' newLastOctet: '{1}' ", originalIpString, newLastOctet));
                if (!IPAddress.TryParse(originalIpString, out IPAddress originalIp))
                {
                    LogError.logger.Warn($"Error: '{originalIpString}' is not a valid IP address.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }

                // Check if it's an IPv4 address
                if (originalIp.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    LogError.logger.Warn($"Error: '{originalIpString}' is not an IPv4 address. This method only supports IPv4.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_IP_NOT_VALID;
                }

                // Get the byte array representation of the IPv4 address
                byte[] ipBytes = originalIp.GetAddressBytes();

                // Replace the last octet
                if (ipBytes.Length == 4)
                {
                    ipBytes[3] = newLastOctet;
                    newIPString = new IPAddress(ipBytes).ToString();
                    LogError.logger.Info(string.Format("originalIpString: '{0}', newLastOctet: '{1}', newIPString: '{2}' ", originalIpString, newLastOctet, newIPString));
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Warn("Error: Could not process IPv4 bytes correctly.");
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }
        #endregion

        #region UnitConverter
        
       public static object ConvertToMM(object val, API.Globals.LengthUnitType lengthUnitType)
        {
            return null;
        }
        #endregion

        #region a Member of the collection of memory management methods and properties.

        /// <summary>
        /// This method is used to force the garbage collector to collect at once
        /// </summary>
        public static void ForceGarbageCollector()
        {
            try
            {
               LogError.logger.Debug( "Forcing GC");

                // Compact LOH.
                System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;

                // This method guarantees the release of all memory that used to be
                // allocated from the CLR heaps. Only finalizable objects will be resurrected 
                // by this method for cleanup by later calls to WaitForPendingFinalizers(). 
                // Perform this at application shutdown when all your data structures are 
                // reachable by CLR, or from within AppDomain.DomainUnload event handler
               // when no native pointers to CLR objects are left.

                System.GC.Collect();
                // Waiting for pending finalizers lets objects with finalizers release their
                // resources before this returns.
                System.GC.WaitForPendingFinalizers();

               LogError.logger.Info( "Forcing GC complete");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        #endregion

        #region Email and other data
        public static void EmailFile(string filePath, string emailId)
        {
            try
            {
                // Email file based on input email id
                System.Diagnostics.Process.Start("mailto:" + emailId + "?attachment=" + filePath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This method is used to get the relative uri to access the system sound player for each type of sound played through the application
        /// The sound files are usually stored in the application instance directory under API_Sound
        /// </summary>
        /// <param name="PlaySound">The PlaySound Enum Type</param>
        /// <returns>Returns the Relative "API_Sound/" + Sound File Name" location URI of the corresponding sound file</returns>
        public static Uri GetUriSoundBasedOnOperation(PlaySound playSound)
        {
            // Sounds without their own case use the success sound.
            Uri _soundFileLocation = new Uri("API_Sound/Tada.wav", UriKind.RelativeOrAbsolute);
            try
            {
                switch (playSound)
                {
                    case PlaySound.HomingSuccess:
                        _soundFileLocation = new Uri("API_Sound/Tada.wav", UriKind.RelativeOrAbsolute);
                        break;
                    case PlaySound.HomingFailed:
                    case PlaySound.DataCollectionFailed:
                    case PlaySound.TaskFailure:
                        _soundFileLocation = new Uri("API_Sound/Failure.wav", UriKind.RelativeOrAbsolute);
                        break;
                    case PlaySound.DataCollectionSuccess:
                        _soundFileLocation = new Uri("API_Sound/MeasureDone.wav", UriKind.RelativeOrAbsolute);
                        break;
                    case PlaySound.Scanning:
                        _soundFileLocation = new Uri("API_Sound/Scanning.wav", UriKind.RelativeOrAbsolute);
                        break;
                    case PlaySound.BeamBreak:
                        _soundFileLocation = new Uri("API_Sound/BeamBreak.wav", UriKind.RelativeOrAbsolute);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return _soundFileLocation;
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// Local Methods
        /// </summary>
        /// <param name="transformationMatrix"></param>
        /// <returns></returns>
        public static string SummarizeFitInfo(double[] transformationMatrix, List<API.Globals.Vector3D> _residualErrors)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                // The residual statistics are formatted in the selected length unit, with a fixed
                // precision.
                ResidualStatistics residualStats = new ResidualStatistics(_residualErrors);
                Frame3d frame = new Frame3d(transformationMatrix);
                Matrix3d rotation = frame.RotationMatrix;
                Vector3D translation = frame.Origin;


                string LINE_ENDING = System.Environment.NewLine;
                builder.Append(LINE_ENDING);
                builder.Append("Max Error: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.MaxDeviation.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.MaxDeviation.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.MaxDeviation.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + LINE_ENDING);
                builder.Append("RMS Error: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.RMSError.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.RMSError.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.RMSError.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + LINE_ENDING);
                builder.Append("StdDev Error: " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.StdDeviation.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                    + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.StdDeviation.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + ", " + MeasurePro.ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(residualStats.StdDeviation.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + LINE_ENDING + LINE_ENDING);
                builder.Append("Rotation:" + LINE_ENDING);
                builder.Append(rotation.ToString() + LINE_ENDING);

                builder.Append("Translation:" + LINE_ENDING);
                builder.Append(translation.ToString() + LINE_ENDING + LINE_ENDING);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return builder.ToString();

        }


        /// <summary>
        /// Local Methods
        /// </summary>
        /// <param name="transformationMatrix"></param>
        /// <returns></returns>
        public static string SummarizeFitInfo(double[] transformationMatrix)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                Frame3d frame = new Frame3d(transformationMatrix);
                Matrix3d rotation = frame.RotationMatrix;
                Vector3D translation = frame.Origin;


                string LINE_ENDING = System.Environment.NewLine;
                builder.Append(LINE_ENDING);
                builder.Append("Rotation:" + LINE_ENDING);
                builder.Append(rotation.ToString() + LINE_ENDING);

                builder.Append("Translation:" + LINE_ENDING);
                builder.Append(translation.ToString() + LINE_ENDING + LINE_ENDING);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return builder.ToString();

        }

        /// <summary>
        /// Checks if a double value is infinity or NaN.
        /// </summary>
        /// <param name="value">The double value.</param>
        /// <returns>True if value is NaN or Infinity, false otherwise.</returns>
        public static bool IsNanOrInfinity(this double value)
        {
            // NaN and both infinities count.
            return (double.IsNaN(value) || double.IsInfinity(value));
        }

        /// <summary>
        /// Returns true if the transformation matrix has unexpected values
        /// </summary>
        /// <param name="transformationMatrix"></param>
        /// <returns></returns>
        public static bool IsNanOrInfinity(this double[] transformationMatrix)
        {
            // One bad element is enough to reject the whole matrix.
            foreach (var item in transformationMatrix)
            {
                if (double.IsNaN(item) || double.IsInfinity(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert the HoopsSegmentKeyIdentifier to Features
        /// </summary>
        /// <param name="hoopsSegmentKeyIdentifier"></param>
        /// <returns></returns>
        public static FeatureType ConvertHoopsSegmentKeyIdentifierToFeatureType(HoopsSegmentKeyIdentifier hoopsSegmentKeyIdentifier)
        {
            // Relationships, polygons and line types map to None, as does any value that is not
            // listed.
            FeatureType featureType = FeatureType.None;
            try
            {
                switch (hoopsSegmentKeyIdentifier)
                {
                    case HoopsSegmentKeyIdentifier.FEATURE_CYLINDER:
                        featureType = FeatureType.Cylinder;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_PLANE:
                        featureType = FeatureType.Plane;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_SPHERE:
                        featureType = FeatureType.Sphere;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_CIRCLE:
                        featureType = FeatureType.Circle;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_LINE:
                        featureType = FeatureType.Line;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_CONE:
                        featureType = FeatureType.Cone;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_NURBS_LINE:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_POLY_LINE:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_SLOT:
                        featureType = FeatureType.Slot;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_EDGE:
                        featureType = FeatureType.Edge;
                        break;
                    case HoopsSegmentKeyIdentifier.FEATURE_RECTANGLE:
                        featureType = FeatureType.Rectangle;
                        break;
                    case HoopsSegmentKeyIdentifier.RELATIONSHIPS:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.RELATIONSHIPS_DISTANCE:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.RELATIONSHIPS_ANGLE:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.POLYGON:
                        featureType = FeatureType.None;
                        break;
                    case HoopsSegmentKeyIdentifier.MODEL:
                        break;
                    case HoopsSegmentKeyIdentifier.ANNOTATIONS:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return featureType;
        }

        /// <summary>
        /// This method is used to check if PolyWorks or other process is running
        /// </summary>
        /// <returns></returns>
        public static bool CheckIfPolyWorksProcessIsRunning(string processName)
        {
            try
            {
                // Process names are given without the ".exe" extension.
                if (System.Diagnostics.Process.GetProcessesByName(processName).Length > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;

        }

        /// <summary>
        /// This method is used to check if the input process has been started
        /// </summary>
        /// <param name="process">The psecific input process instance</param>
        /// <returns>Returns the process if it has been started</returns>
        public static Process CheckIfProcessStarted(System.Diagnostics.Process process)
        {
            try
            {
                // Get a process by its id.
                return System.Diagnostics.Process.GetProcessById(process.Id);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        public static void InvokeUIAction(Action action, bool waitForCompletion = true, System.Windows.Threading.DispatcherPriority dispatcherPriority = System.Windows.Threading.DispatcherPriority.Normal, bool showWaitCursor = false, bool throwException = false)
        {
            try
            {
                // With showWaitCursor the wait cursor is shown while the action runs on the UI thread.
                Action uiAction = action;
                if (showWaitCursor)
                    action = () => { System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait; try { uiAction(); } finally { System.Windows.Input.Mouse.OverrideCursor = null; } };
                // During shutdown, or outside WPF, there is no dispatcher. The action is then
                // dropped rather than run on the wrong thread.
                if (Application.Current == null)
                {
                    LogError.logger.Error("System.Windows.Application.Current is null");
                    return;
                }
                // If the caller is already on the UI thread, the action runs directly. Calling
                // Invoke from there would queue it behind the current work.
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    action();
                }
                else if (waitForCompletion)
                {
                    // Invoke blocks until the action has run. BeginInvoke returns at once.
                    Application.Current.Dispatcher.Invoke(dispatcherPriority, (Action)(() => { action(); }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(dispatcherPriority, (Action)(() => { action(); }));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // With throwException the caller's own catch sees the failure.
                if (throwException)
                    throw;
            }
        }


        /// <summary>
        /// This method is used to open the input python process
        /// </summary>
        /// <param name="pythonFileLocation"></param>
        /// <param name="agumentsList"></param>
        /// <param name="createWindow"></param>
        /// <returns></returns>
        public static Process StartPythonProcess(string pythonFileLocation, List<string> agumentsList, bool createWindow = false)
        {
            Process process = null;
            try
            {
                if (string.IsNullOrEmpty(pythonFileLocation))
                {
                    LogError.logger.Warn("Python File Not Provided: " + pythonFileLocation);
                    return process;
                }

                process = new Process();
                string pythonInstallationDirectory = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.PythonEXEDirectorySettings;
                MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode er;
                if ((er = MeasureProUtilities.GetPythonInstalledPath(ref pythonInstallationDirectory)) != Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return process;
                }
                if (!File.Exists(pythonFileLocation))
                {
                    LogError.logger.Warn("Python File Not Found: " + pythonFileLocation);
                    return process;
                }

                // After a successful lookup, FileName is the python.exe path, and the script path
                // is expected in agumentsList.
                process.StartInfo.FileName = pythonInstallationDirectory;


                if (process.StartInfo.FileName == string.Empty)
                {
                    DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseCheckIfPythonIsInstalledOnYourComputerAndTryAgain, "MeasurePro  Other Process Handle", MessageBoxButton.OK, MessageBoxImage.Error, waitForCompletion:true);
                }

                //Set arguments to the process
                if (agumentsList != null)
                {
                    // Arguments are joined with nothing between them, so callers must include
                    // their own spaces and quoting.
                    string args = string.Empty;
                    foreach (var item in agumentsList)
                    {
                        args += item;
                    }
                    process.StartInfo.Arguments = args;
                    LogError.logger.Info("Arguments: " + process.StartInfo.Arguments);
                }
                else
                {
                    LogError.logger.Info("No Arguments provided to start python process");
                }


                //Check working direction
                process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(pythonFileLocation);
                // Redirecting standard output needs UseShellExecute false. BeginOutputReadLine
                // starts reading asynchronously, so the child does not block on a full pipe.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.EnableRaisingEvents = true;
                //Setting the process window style to hidden

                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = createWindow;
                process.Start(); // Start the process
                process.BeginOutputReadLine();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return process;
        }

        /// <summary>
        /// Method to start input OtherProcess
        /// </summary>
        /// <param name="fileLocation"></param>
        /// <param name="agumentsList"></param>
        /// <param name="createWindow"></param>
        /// <returns></returns>
        public static Process StartOtherProcess(string fileLocation, List<string> agumentsList, bool createWindow = false)
        {
            Process process = null;
            try
            {
                if (string.IsNullOrEmpty(fileLocation))
                {
                    LogError.logger.Warn("File Not Provided: " + fileLocation);
                    return process;
                }

                process = new Process();
                process.StartInfo.FileName = fileLocation;


                if (process.StartInfo.FileName == string.Empty)
                {
                    DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseCheckIfOtherApplicationPathIsCorrectTryAgainProvideFile + " " + fileLocation, "MeasurePro Other Process Handle", MessageBoxButton.OK, MessageBoxImage.Error, waitForCompletion:true);
                    return null;
                }

                //Set arguments to the process
                if (agumentsList != null)
                {
                    string args = string.Empty;
                    foreach (var item in agumentsList)
                    {
                        args += item;
                    }
                    process.StartInfo.Arguments = args;
                    LogError.logger.Info("Arguments: " + process.StartInfo.Arguments);
                }
                else
                {
                    LogError.logger.Info("No Arguments provided to start python process");
                }


                //Check working direction
                process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(fileLocation);
                // This uses the same redirection rules as StartPythonProcess.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.EnableRaisingEvents = true;
                //Setting the process window style to hidden

                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = createWindow;
                process.Start(); // Start the process
                process.BeginOutputReadLine();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return process;
        }

        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode GetPythonInstalledPath(ref string pythonPath)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode error = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_PYTHON_INSTALLED_PATH_NOT_FOUND;
            try
            {
                string pathval = string.Empty;
                // The configured folder is tried first and then each PATH entry. pythonPath is
                // replaced with the full path to python.exe when one is found.
                pathval = Path.Combine(pythonPath, @"python.exe");
                
                if(File.Exists(pathval))
                {
                    pythonPath = pathval;
                    return MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                var pathvar = System.Environment.GetEnvironmentVariable("PATH");
                var paths = pathvar.Split(';');
                foreach (var path in paths)
                {
                    pathval = Path.Combine(path, @"python.exe");
                    if (File.Exists(pathval))
                    {
                        pythonPath = pathval;
                        break;
                    }
                }
                if (File.Exists(pythonPath))
                {
                    error = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Warn("Could not find installed python path");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }

        /// <summary>
        /// This method is used to convert the input array from the column major to row major
        /// Given the input column array is in the format such as {0, 3, 6, 1, 4, 7, 2, 5, 8}
        /// The method wlll output the value in row major such that {0, 1, 2, 3, 4, 5, 6, 7, 8}
        /// </summary>
        /// <param name="columnMajorTransforamation">The input column major array</param>
        /// <returns>Returns the Row major of the input column major</returns>
        public static double[] GetRowMajorFromColumnMajor(double[] columnMajorTransforamation)
        {
            // The output starts as the identity, so the bottom row stays 0 0 0 1. Only the 3x4
            // upper part is filled from a 16-element column-major input. Input elements 3, 7, 11
            // and 15 are never read.
            double[] rowMajorTransforamation = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

            try
            {
                //First column as row
                rowMajorTransforamation[0] = columnMajorTransforamation[0];
                rowMajorTransforamation[1] = columnMajorTransforamation[4];
                rowMajorTransforamation[2] = columnMajorTransforamation[8];
                rowMajorTransforamation[3] = columnMajorTransforamation[12];

                //Second column as row
                rowMajorTransforamation[4] = columnMajorTransforamation[1];
                rowMajorTransforamation[5] = columnMajorTransforamation[5];
                rowMajorTransforamation[6] = columnMajorTransforamation[9];
                rowMajorTransforamation[7] = columnMajorTransforamation[13];

                //Third column as row
                rowMajorTransforamation[8] = columnMajorTransforamation[2];
                rowMajorTransforamation[9] = columnMajorTransforamation[6];
                rowMajorTransforamation[10] = columnMajorTransforamation[10];
                rowMajorTransforamation[11] = columnMajorTransforamation[14];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return rowMajorTransforamation;
        }

        /// <summary>
        /// This method is used to convert the input array from the column major to row major
        /// Given the input column array is in the format such as {0, 3, 6, 1, 4, 7, 2, 5, 8}
        /// The method wlll output the value in row major such that {0, 1, 2, 3, 4, 5, 6, 7, 8}
        /// </summary>
        /// <param name="columnMajorTransforamation">The input column major array</param>
        /// <returns>Returns the Row major of the input column major</returns>
        public static double[] GetRowMajorFromColumnMajor(float[] columnMajorTransforamation)
        {
            double[] rowMajorTransforamation = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

            try
            {
                //First column as row
                rowMajorTransforamation[0] = columnMajorTransforamation[0];
                rowMajorTransforamation[1] = columnMajorTransforamation[4];
                rowMajorTransforamation[2] = columnMajorTransforamation[8];
                rowMajorTransforamation[3] = columnMajorTransforamation[12];

                //Second column as row
                rowMajorTransforamation[4] = columnMajorTransforamation[1];
                rowMajorTransforamation[5] = columnMajorTransforamation[5];
                rowMajorTransforamation[6] = columnMajorTransforamation[9];
                rowMajorTransforamation[7] = columnMajorTransforamation[13];

                //Third column as row
                rowMajorTransforamation[8] = columnMajorTransforamation[2];
                rowMajorTransforamation[9] = columnMajorTransforamation[6];
                rowMajorTransforamation[10] = columnMajorTransforamation[10];
                rowMajorTransforamation[11] = columnMajorTransforamation[14];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return rowMajorTransforamation;
        }

        /// <summary>
        /// This method is used to convert the input array from the row major to column major
        /// Given the input column array is in the format such as {0, 1, 2, 3, 4, 5, 6, 7, 8}
        /// The method wlll output the value in column major such that {0, 3, 6, 1, 4, 7, 2, 5, 8}
        /// </summary>
        /// <param name="columnMajorTransforamation">The input row major array</param>
        /// <returns>Returns the Colum major of the input row major</returns>
        public static double[] GetCoulmnMajorFromRowMajor(double[] rowMajorTransforamation)
        {
            // This is the inverse of GetRowMajorFromColumnMajor. The translation at row-major 3, 7
            // and 11 moves to 12, 13 and 14.
            double[] columnMajorTransforamation = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

            try
            {
                //First row as column
                columnMajorTransforamation[0] = rowMajorTransforamation[0];
                columnMajorTransforamation[4] = rowMajorTransforamation[1];
                columnMajorTransforamation[8] = rowMajorTransforamation[2];
                columnMajorTransforamation[12] = rowMajorTransforamation[3];

                //Second column as row
                columnMajorTransforamation[1] = rowMajorTransforamation[4];
                columnMajorTransforamation[5] = rowMajorTransforamation[5];
                columnMajorTransforamation[9] = rowMajorTransforamation[6];
                columnMajorTransforamation[13] = rowMajorTransforamation[7];

                //Third column as row
                columnMajorTransforamation[2] = rowMajorTransforamation[8];
                columnMajorTransforamation[6] = rowMajorTransforamation[9];
                columnMajorTransforamation[10] = rowMajorTransforamation[10];
                columnMajorTransforamation[14] = rowMajorTransforamation[11];
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return columnMajorTransforamation;
        }

        #endregion

        #region Table Utilities

        /// <summary>
        /// Makes a new label with the set contents, appropriate fonts, and a border.
        /// </summary>
        /// <returns>The new label</returns>
        /// <param name="labelContent">The string for label contents.</param>
        /// <param name="border">The string for the label contents.</param>
        /// <param name="bold">Determines weather the font should be bold.</param>
        /// <param name="horizontalAlignment">The Horizontal Alignment of content within the label.</param>
        /// <param name="backgroundColor">The font back ground.</param>
        /// <returns></returns>
        public static Label MakeLabel(string labelContent, Thickness border, bool bold = false,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center, Brush backgroundColor = null)
        {
            try
            {

                Label myLabel = new Label
                {
                    Content = labelContent,
                    BorderThickness = border,
                    BorderBrush = System.Windows.Media.Brushes.Black,
                    HorizontalContentAlignment = horizontalAlignment,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    FontWeight = bold ? FontWeights.Bold : FontWeights.Regular,
                };
                if (backgroundColor != null)
                {
                    myLabel.Background = backgroundColor;
                }
                return myLabel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Adds a label to a grid at a specific place.
        /// </summary>
        /// <param name="table">Reference to a grid.</param>
        /// <param name="labelContent">String for the label contents to be added.</param>
        /// <param name="row">Row to place grid at.</param>
        /// <param name="column">Column to place grid at</param>
        /// <param name="addBorder">boolean to dictate whether the added label should have a border</param>
        /// <param name="bold">Boolean to dictate whether the font should be in bold type or not </param>
        /// <param name="backgroundColor">Background color to determine color of background around entry</param>
        /// <returns></returns>
        public static Grid AddLabelToGrid(this Grid table, string labelContent, int row, int column, bool addBorder = true, bool bold = false, Brush backgroundColor = null)
        {
            try
            {
                Thickness border = new Thickness(0.0);
                if (addBorder)
                {
                    border = new Thickness(0.0, 0.0, 1.0, 1.0);
                    // Each cell draws only its right and bottom edge, so neighbouring cells do not
                    // double up. The first row and first column add the top and left edges to
                    // close the outline.
                    if (row == 0)
                    {
                        border.Top = 1;
                    }
                    if (column == 0)
                    {
                        border.Left = 1;
                    }
                }
                Label label = MakeLabel(labelContent, border, bold, HorizontalAlignment.Center, backgroundColor);
                AddItemToGrid(table, label, row, column);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return table;
        }

        /// <summary>
        /// Adds a label to a grid at a specific place.
        /// </summary>
        /// <param name="table">Reference to a grid.</param>
        /// <param name="labelContent">String for the label contents to be added.</param>
        /// <param name="row">Row to place grid at.</param>
        /// <param name="column">Column to place grid at</param>
        /// <param name="addBorder">boolean to dictate whether the added label should have a border</param>
        /// <param name="bold">Boolean to dictate whether the font should be in bold type or not </param>
        /// <param name="backgroundColor">Background color to determine color of font</param>
        /// <returns></returns>
        public static Grid AddLabelToGrid(this Grid table, double labelVal, int row, int column, bool addBorder = true, bool bold = false, Brush backgroundColor = null, bool isAngle = false)
        {
            try
            {
                if (isAngle)
                {
                    // The number of decimals comes from the current settings. For example, with a
                    // precision of 3, 1.23456 shows as "1.235".
                    return AddLabelToGrid(table, labelVal.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecisionAngle.ToString()), row, column, addBorder, bold, backgroundColor);
                }
                else
                {
                    return AddLabelToGrid(table, labelVal.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()), row, column, addBorder, bold, backgroundColor);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        /// <summary>
        /// Adds a label to a grid at a specific place after converting the input object to a unit in the MeasurePro Settings.
        /// </summary>
        /// <param name="table">Reference to a grid.</param>
        /// <param name="labelContent">String for the label contents to be added.</param>
        /// <param name="row">Row to place grid at.</param>
        /// <param name="column">Column to place grid at</param>
        /// <param name="addBorder">boolean to dictate whether the added label should have a border</param>
        /// <param name="bold">Boolean to dictate whether the font should be in bold type or not </param>
        /// <param name="backgroundColor">Background color to determine color of font</param>
        /// <returns></returns>
        public static Grid AddAndConvertLabelToGrid(Grid table, double labelVal, int row, int column, bool addBorder = true, bool bold = false, Brush backgroundColor = null, bool isAngle = false)
        {
            try
            {
                if (isAngle)
                {
                    return AddLabelToGrid(table, ResourceConverters.UnitsConverter.ConvertToSelectedAngleUnitAndToString(labelVal), row, column, addBorder, bold, backgroundColor);
                }
                else
                {
                    return AddLabelToGrid(table, ResourceConverters.UnitsConverter.ConvertToSelectedLengthUnitAndToString(labelVal), row, column, addBorder, bold, backgroundColor);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }



        /// <summary>
        /// Adds any UIElement to a grid at a specific location
        /// </summary>
        /// <param name="table">Reference to a grid</param>
        /// <param name="item">An element to be inserted into the grid</param>
        /// <param name="row">Row to place grid at.</param>
        /// <param name="column">Column to place grid at</param>
        /// <returns></returns>
        public static Grid AddItemToGrid(Grid table, UIElement item, int row, int column, int rowSpan = 1, int columnSpan = 1)
        {
            try
            {
                // The element must not already have a parent, or Add throws. That exception is
                // logged and the grid is returned unchanged.
                table.Children.Add(item);
                Grid.SetRow(item, row);
                Grid.SetColumn(item, column);
                Grid.SetRowSpan(item, rowSpan);
                Grid.SetColumnSpan(item, columnSpan);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return table;
        }
        #endregion

        #region MeshNoramls

        /// <summary>
        /// This method is used to export mesh data as STL file
        /// </summary>
        /// <param name="meshData">The mesh data as serialized from attached reference scene </param>
        /// <param name="filePath">The file path to be exported to</param>
        /// <param name="sTLExportForamt">The enum indicating ASCII or Binary</param>
        /// <returns></returns>
        public static MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode ExportMeshDataToSTL(MeshData meshData, string filePath, API.Globals.STLExportFormat sTLExportForamt)
        {
            MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode error = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            // The writer is opened before the try block, so a bad path throws to the caller
            // instead of being logged.
            System.IO.StreamWriter file = new System.IO.StreamWriter(filePath);

            try
            {
                List<API.Globals.Point3D>   vertices     = meshData.DataInMesh.Vertices;
                List<int>                   triangles    = meshData.DataInMesh.MeshTriangles;
                List<API.Globals.Vector3D>  faceNormals  = meshData.DataInMesh.FaceNormals;

                int faceInd = 0;


                LogError.logger.Info("Input Details: Name: " + meshData.DisplayName +
                        ", vertices " + vertices.Count.ToString() +
                        ", triangles " + triangles.Count.ToString() +
                        ", faceNormals " + faceNormals.Count.ToString()
                        + ", filePath " + filePath);
                if (sTLExportForamt == API.Globals.STLExportFormat.ASCII)
                {

                   file.WriteLine("solid " + meshData.DisplayName);
                    // i advances by 3 inside the body, once per vertex, and faceInd advances once
                    // per facet.
                    for (int i = 0; i < triangles.Count; faceInd++) //Face normals and triangles have a 1 to 1 correspondence
                    {
                       // Vertices are passed through the length display conversion; normals
                       // have no length unit and are written as stored.
                       file.WriteLine("facet normal " + faceNormals[faceInd].x.ToString()
                            + " " + faceNormals[faceInd].y.ToString() + " " + faceNormals[faceInd].z.ToString());
                       file.WriteLine("outer loop");
                       file.WriteLine("vertex " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z).ToString());
                        i++;
                       file.WriteLine("vertex " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z).ToString());
                        i++;
                       file.WriteLine("vertex " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y).ToString() + " " + ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z).ToString());
                        i++;
                       file.WriteLine("endloop");
                       file.WriteLine("endfacet");
                    }
                   file.WriteLine("endsolid " + meshData.DisplayName);
                   file.Close();
                   error = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else if(sTLExportForamt == API.Globals.STLExportFormat.Binary)
                {
                    LogError.logger.Info("IsLittleEndian : " + System.BitConverter.IsLittleEndian);
                    // The STL binary header is 80 bytes. The name is copied into the front of it,
                    // and the rest stays zero.
                    byte[] name = new byte[80];     // 80 byte header in the STL file format is ignored. This initializes the header to all 0's
                    byte[] nameBytes = System.Text.Encoding.ASCII.GetBytes(meshData.DisplayName); // Encode stlPartName in header
                    for (int i = 0; i < nameBytes.Length; i++)
                    {
                        name[i] = nameBytes[i];
                    }
                    // The triangle count is a 4-byte little-endian uint. It is taken from the
                    // number of face normals, so triangles must hold exactly 3 indices per normal.
                    byte[] numTris = System.BitConverter.GetBytes((uint)meshData.DataInMesh.FaceNormals.Count);


                    file.BaseStream.Write(name, 0 , 80);   // Write 80 byte header
                    file.BaseStream.Write(numTris, 0, numTris.Length);        // Write the number of triangles

                    // Each record is 12 normal bytes, 36 vertex bytes and a 2-byte attribute,
                    // which makes 50 bytes per triangle.
                    float[] vertex = new float[9];  // 3 vertices per tri, and 3 coordinate values per vertex
                    float[] normal = new float[3];  // 1 normal per tri, and 3 coordinate values per normal
                    // The 2-byte attribute count is always zero.
                    byte[] uint16 = new byte[2];    // Necessary to specify 2 "use attribute" bytes at the end of each tri

                    //Data is written to file per triangle
                    for (int i = 0; i < triangles.Count; faceInd++) //Face normals and triangles have a 1 to 1 correspondence
                    {
                        //Normals
                        normal[0] = (float)faceNormals[faceInd].x;
                        normal[1] = (float)faceNormals[faceInd].y;
                        normal[2] = (float)faceNormals[faceInd].z;

                        //Vertices for the triangle
                        vertex[0] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X);
                        vertex[1] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y);
                        vertex[2] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z);
                        i++;
                        vertex[3] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X);
                        vertex[4] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y);
                        vertex[5] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z);
                        i++;
                        vertex[6] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].X);
                        vertex[7] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Y);
                        vertex[8] = (float)ResourceConverters.UnitsConverter.ConvertLengthToDisplay(vertices[triangles[i]].Z);
                        i++;

                        // Convert the normals and vertices to bytes and write them to the file
                        byte[] normalBytes = ConvertFloatArrayToByteArray(normal);
                        byte[] vertexBytes = ConvertFloatArrayToByteArray(vertex);
                        file.BaseStream.Write(normalBytes, 0, normalBytes.Length);
                        file.BaseStream.Write(vertexBytes, 0, vertexBytes.Length);
                        file.BaseStream.Write(uint16, 0, uint16.Length);
                    }
                    file.Close();
                    error = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                // Close the file if it has been created
                file.Close();
            }
            return error;
        }

        #endregion


        /// <summary>
        /// This method is used to convert spherical co-ordinates to cartesian
        /// </summary>
        /// <param name="az">Azimuth</param>
        /// <param name="el">Elevation</param>
        /// <param name="distance">Distance of the point to be converted from origin</param>
        /// <returns>Corresponding X, Y, Z in Cartesian</returns>
        public static (double, double, double) SphericalToCartesian(double az, double el, double distance)
        {
            // x0 is pi/2. Adding it to the azimuth turns an azimuth of 0 into the +Y direction.
            // For example, az = 0, el = 0 and distance = 1 gives (0, 1, 0).
            double x0 = 1.570796326795;
            double sinVal = Math.Sin(az+x0);
            double cosVal = Math.Cos(az + x0);
            double cosElevation = Math.Cos(el);
            double sinElevation = Math.Sin(el);

            // Elevation is measured up from the XY plane, so cos(el) scales the horizontal part
            // and sin(el) gives Z.
            double cx =  distance* cosElevation * cosVal;
            double cy =  distance * cosElevation * sinVal;
            double cz = distance * (sinElevation);

            return (cx, cy, cz);
        }


        /// <summary>
        /// This method is used to convert cartesian co-ordinates to spherical
        /// </summary>
        /// <param name="cx">Cartesian X</param>
        /// <param name="cy">Cartesian Y</param>
        /// <param name="cz">Cartesian Z</param>
        /// <param name="rt_az">The Laser tracker az measure</param>
        /// <param name="rt_el">The laser tracker el measure</param>
        /// <returns>Returns the values of Az Measure in degrees, picking the possibility closest to the given inputted tracker measure,</returns>
        /// <returns> Elevation in degrees</returns>
        /// <returns>Distance from origin</returns>
        public static (double, double, double) CartesianToSpherical(
            double cx, double cy, double cz, bool rt_dat_available = false, double rt_az = 0, double rt_el = 0)
        {
            // This is the same pi/2 offset that SphericalToCartesian adds. It is used here to keep
            // the azimuth range continuous.
            double x0 = 1.570796326795;
            // xy, zx and yz are reused: they first hold X, Y and Z, and then hold azimuth,
            // elevation and the radial distance.
            double xy = cx;
            double zx = cy;
            double yz = cz;

            // First convert to (newx, newy, newz) where:
            // Y points toward the azimuth (0), measured half-way between 
            //		counter-clockwise from +X.
            // Z points toward the normal (+180 elevation).
            // X is derived such that (X, Y, Z) is a right-handed system.
            double angleX = Math.Atan2(zx, xy);
            // tmp is the length of the point projected onto the XY plane, measured along the
            // direction at angleX.
            double tmp = Math.Cos(angleX) * xy + Math.Sin(angleX) * zx;	    // tmp is X-Z plane projection
            // This shifts angleX from (-pi, pi] into [-pi/2, 3pi/2). After the 90 degree
            // subtraction below, the azimuth falls in [-180, 180).
            xy  =  angleX < - x0 ? angleX + 2 * Math.PI : angleX;			// put X in -Pi/2 to 3*Pi/2 range


            // angleY is measured from +Z, so it is the complement of the elevation.
            double angleY = Math.Atan2(tmp, yz);                             // angleY is elevation from NewY, NewX plane
            // After this rotation yz holds the distance from the origin.
            yz = Math.Sin(angleY) * tmp + Math.Cos(angleY) * yz;    // yz is now NewZ


            // For example, the point (0, 1, 0) gives angleX = pi/2, so the azimuth is 90 - 90 = 0
            // and the elevation is 90 - 90 = 0. This matches SphericalToCartesian.
            xy = MeasurePro.ResourceConverters.UnitsConverter.ConvertRadianToDegrees(xy) - 90;
            zx = 90 - MeasurePro.ResourceConverters.UnitsConverter.ConvertRadianToDegrees(angleY);
            // The same point can be reached as (az, el) or as (az ± 180, 180 - el). When a tracker
            // reading is given, the pair nearest to that reading is chosen so the angles do not
            // jump between the two forms.
            if (rt_dat_available)
            {
                //Picking between az and el type combinations from az = az and el = el, az = az + 180, el = 180 - el and 
                //az = az - 180 and el = 180 - el by picking az-el closer to traking az-el (rt_az and rt_el)

                // Testing/converting to first combination and picking az closest to tracker position (rt_az)
                double diff_el_1 = Math.Abs(rt_el - zx);
                double diff_el_2 = Math.Abs(rt_el - (180 - zx));
                //Checks and sets against different elevation possibility set.
                if (diff_el_1 >= diff_el_2)
                {
                    //Sets the new elevation. 
                    zx = 180 - zx;
                    // Check against either azimuth possibility
                    double diff_az_pos = Math.Abs(rt_az - (180 + xy));
                    double diff_az_neg = Math.Abs(rt_az - (-180 + xy));

                    //Checks against different azimuth possibilities and sets appropriately to what makes sense.
                    if (diff_az_pos < diff_az_neg)
                    {
                        xy = 180 + xy;
                    }
                    else
                    {
                        xy = -180 + xy;
                    }
                }
                else
                {
                    //Since the first combination of positions worked as expected, find best possibility from its az. 
                    double diff_az_0 = Math.Abs(rt_az - xy);
                    double diff_az_360 = Math.Abs(rt_az - (xy + 360));
                    double diff_az_neg_360 = Math.Abs(rt_az - (xy - 360));

                    if (diff_az_0 < diff_az_360)
                    {
                        if (diff_az_neg_360 < diff_az_0)
                        {

                            xy = -360 + xy;
                        }
                    }
                    else
                    {
                        if (diff_az_360 < diff_az_neg_360)
                        {
                            xy = 360 + xy;
                        }
                        else
                        {
                            xy = -360 + xy;
                        }
                    }
                }
            }
            return ((xy, zx, yz));
        }

        /// <summary>
        /// This method is used to get the number of digits in a given input integer value. 
        /// </summary>
        /// <param name="value">The inputted integer value to be computed for</param>
        /// <returns>The value of the number of digits in a given integer value</returns>
        public static int NumberOfDigitsInIntger(int value)
        {
            try
            {
                // For example, 345 gives floor(2.54) + 1 = 3, and -7 gives 1. Math.Abs throws for
                // int.MinValue, so that input returns 0.
                return value == 0 ? 1 : (int)Math.Floor(Math.Log10(Math.Abs(value)) + 1);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 0;
            }
        }
    }
}
