using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using Properties = MeasurePro.Properties;

namespace API.Globals
{
    /// <summary>
    /// The text, report rows and annotations of Plane3d, Circle3d, Sphere and Segment3d, built the
    /// same way as the other features do: each of them lists its values once (report item, label,
    /// value, and whether the value is a length shown in the chosen unit or a plain number), and
    /// these helpers turn that list into every output.
    /// </summary>
    internal static class GeometryFeatureText
    {
        internal static string Format((ReportItemProperty Property, string Label, double Value, bool IsLength) v)
        {
            return v.IsLength ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(v.Value) : v.Value.ToString("F" + MPSettings.DisplayPrecision.ToString());
        }

        /// <summary>
        /// One delimited line in the active coordinate frame: the name, then every value in order.
        /// </summary>
        internal static string AllToString(APIFeatureBase feature, Func<APIFeatureBase, List<(ReportItemProperty, string, double, bool)>> values, string delimiter)
        {
            try
            {
                var converted = feature.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                return feature.FeatureDetails.FeatureName + string.Concat(values(converted).Select(v => delimiter + Format(v)));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        internal static ObservableCollection<string> AllToStringCollection(APIFeatureBase feature, Func<APIFeatureBase, List<(ReportItemProperty, string, double, bool)>> values)
        {
            var toString = new ObservableCollection<string>();
            try
            {
                var converted = feature.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                foreach (var v in values(converted))
                {
                    toString.Add(v.Item2 + ": " + Format(v));
                }
                if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    toString.Add(Properties.Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.FeatureDetails.RMS));
                }
                foreach (var item in feature.FeatureDetails.GDTList)
                {
                    toString.Add(item.ToStringCollection());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toString;
        }

        /// <summary>
        /// The first weather record and the creation time.
        /// </summary>
        internal static ObservableCollection<string> CollectionInfoToString(APIFeatureBase feature)
        {
            var toString = new ObservableCollection<string>();
            try
            {
                if (feature.WeatherData != null && feature.WeatherData.Count != 0)
                {
                    toString.Add(Properties.Resources.BodyTemperature + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.WeatherData[0].BodyTemperature));
                    toString.Add(Properties.Resources.AirTemperature + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.WeatherData[0].AirTemperature));
                    toString.Add(Properties.Resources.DialogueAirPressure + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.WeatherData[0].AirPressure));
                    toString.Add(Properties.Resources.AirHumidity + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.WeatherData[0].AirHumdity));
                }
                toString.Add(Properties.Resources.ReportCreationTime + ": " + feature.CreationTime.ToString(new CultureInfo(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toString;
        }

        /// <summary>
        /// The offset in the chosen unit, or nothing when it is zero.
        /// </summary>
        internal static ObservableCollection<string> OffsetToString(double offset)
        {
            var toString = new ObservableCollection<string>();
            if (offset != 0)
            {
                toString.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(offset));
            }
            return toString;
        }

        /// <summary>
        /// Report rows (name, item, label, value, compared value) for the items the report template
        /// of this feature type selects; one group per corresponding nominal or measured feature.
        /// </summary>
        internal static List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails(APIFeatureBase feature, ReportItemType reportItemType, Func<APIFeatureBase, List<(ReportItemProperty, string, double, bool)>> values)
        {
            var reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            try
            {
                Dictionary<ReportItemProperty, bool> template = ReportSettingsViewModel.ReportTemplates[reportItemType];
                bool selected(ReportItemProperty p) => template.ContainsKey(p) && template[p];
                var own = values(feature);
                if (feature.CorrespondingNominalOrMeasuredFeatures.Count == 0)
                {
                    reportDetails.AddRange(own.Where(v => selected(v.Item1)).Select(v => (feature.FeatureDetails.FeatureName, v.Item1, v.Item2, Format(v), (string)null)));
                    reportDetails.AddRange(APIFeatureBase.GenerateLastReportDetails(feature));
                }
                else
                {
                    foreach (var other in feature.CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        string compareName = feature.FeatureDetails.FeatureName + " ; " + other.FeatureDetails.FeatureName;
                        var others = values(other);
                        for (int i = 0; i < own.Count; i++)
                        {
                            if (selected(own[i].Item1))
                            {
                                reportDetails.Add((compareName, own[i].Item1, own[i].Item2, Format(own[i]), Format(others[i])));
                            }
                        }
                        reportDetails.Add((compareName, ReportItemProperty.Distance, Properties.Resources.Distance, null, UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.GetCenter().DistanceTo(other.GetCenter()))));
                        reportDetails.AddRange(APIFeatureBase.GenerateLastReportDetails(other));
                    }
                }
                feature.ReverseReportDetailsIfMeasured(ref reportDetails);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                reportDetails = new List<(string, ReportItemProperty, string, string, string)>();
            }
            return reportDetails;
        }

        /// <summary>
        /// The raw values grouped by report item, in the stored frame and unit, plus the RMS.
        /// </summary>
        internal static Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties(APIFeatureBase feature, List<(ReportItemProperty, string, double, bool)> values)
        {
            var properties = new Dictionary<ReportItemProperty, List<double>>();
            foreach (var v in values)
            {
                if (!properties.ContainsKey(v.Item1))
                {
                    properties[v.Item1] = new List<double>();
                }
                properties[v.Item1].Add(v.Item3);
            }
            properties[ReportItemProperty.RMS] = new List<double> { feature.FeatureDetails.RMS };
            return properties;
        }

        /// <summary>
        /// Annotation values in the active frame for the items switched on for this feature,
        /// compared with the first corresponding feature (0 when there is none).
        /// </summary>
        internal static void AllToAnnotationString(APIFeatureBase feature, HPS.SegmentKey keyToInsert, bool updateLocation, Func<APIFeatureBase, List<(ReportItemProperty, string, double, bool)>> values)
        {
            try
            {
                if (feature.AnnotationFields == null)
                {
                    feature.InitializeAnnotationFields();
                }
                var own = values(feature.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame));
                var others = feature.CorrespondingNominalOrMeasuredFeatures.Count > 0 ? values(feature.CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame)) : null;
                var annotations = new List<(ReportItemProperty, string, double, double)>();
                for (int i = 0; i < own.Count; i++)
                {
                    if (feature.AnnotationFields.ContainsKey(own[i].Item1) && feature.AnnotationFields[own[i].Item1])
                    {
                        annotations.Add((own[i].Item1, own[i].Item2, own[i].Item3, others != null ? others[i].Item3 : 0.0));
                    }
                }
                if (feature.AnnotationFields.ContainsKey(ReportItemProperty.RMS) && feature.AnnotationFields[ReportItemProperty.RMS])
                {
                    annotations.Add((ReportItemProperty.RMS, Properties.Resources.ReportRMS, feature.FeatureDetails.RMS, others != null ? feature.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.RMS : 0.0));
                }
                VisualizeUtilities.SetFeatureAnnotation(keyToInsert, feature, annotations, updateLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the point indices to the list of filtered fitting points, grouped by point-cloud name.
        /// </summary>
        internal static void AddFilteredPoint(APIFeatureBase feature, MeasurePro.Wrappers.Point3 point)
        {
            if (!feature.PointsUsedForFittingFiltered.ContainsKey(point.Name))
            {
                feature.PointsUsedForFittingFiltered.Add(point.Name, new List<ulong>());
            }
            feature.PointsUsedForFittingFiltered[point.Name].Add(point.Index);
        }

        /// <summary>
        /// Two unit vectors u, v spanning the plane with normal n, u as close to the world X axis
        /// as the plane allows (world Y when the plane faces X).
        /// </summary>
        internal static (Vector3D U, Vector3D V) PlaneBasis(Vector3D normal)
        {
            Vector3D n = normal.Normalized;
            Vector3D a = Math.Abs(n.x) > 0.9 ? Vector3D.AxisY : Vector3D.AxisX;
            Vector3D u = (a - a.Dot(n) * n).Normalized;
            return (u, n.Cross(u));
        }
    }
}
