using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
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
    /// these helpers turn that list into every output. The frame changes and offsets the four
    /// share are here too.
    /// </summary>
    internal static class GeometryFeatureText
    {
        /// <summary>
        /// Centre X, Y, Z (lengths), then the rest in order.
        /// </summary>
        internal static List<(ReportItemProperty, string, double, bool)> Values(Point3D center, params (ReportItemProperty, string, double, bool)[] rest)
        {
            var values = new List<(ReportItemProperty, string, double, bool)>
            {
                (ReportItemProperty.Center, Properties.Resources.Center + " X", center.X, true),
                (ReportItemProperty.Center, Properties.Resources.Center + " Y", center.Y, true),
                (ReportItemProperty.Center, Properties.Resources.Center + " Z", center.Z, true),
            };
            values.AddRange(rest);
            return values;
        }

        /// <summary>
        /// Centre X, Y, Z, then the direction I, J, K (plain numbers) under its item and label, then the rest.
        /// </summary>
        internal static List<(ReportItemProperty, string, double, bool)> Values(Point3D center, ReportItemProperty item, string label, double i, double j, double k, params (ReportItemProperty, string, double, bool)[] rest)
        {
            return Values(center, new[] { (item, label + " I", i, false), (item, label + " J", j, false), (item, label + " K", k, false) }.Concat(rest).ToArray());
        }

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
                    toString.Add(Properties.Resources.BodyTemperature + ": " + feature.WeatherData[0].BodyTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    toString.Add(Properties.Resources.AirTemperature + ": " + feature.WeatherData[0].AirTemperature.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    toString.Add(Properties.Resources.DialogueAirPressure + ": " + feature.WeatherData[0].AirPressure.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
                    toString.Add(Properties.Resources.AirHumidity + ": " + feature.WeatherData[0].AirHumdity.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString()));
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
        /// Runs the change of frame; false, with the error logged, when it fails.
        /// </summary>
        internal static bool ConvertToFrame(Action convert)
        {
            try
            {
                convert();
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Records the frame name and re-expresses the points, axis and normal in it; parts not set are skipped.
        /// </summary>
        internal static void ConvertToCoord(APIFeatureBase feature, CoordinateFrame coordinateFrame, SpatialVector3d normal, Vector3D axis, params Point3D[] points)
        {
            feature.CoordinateFrameName = coordinateFrame.DisplayName;
            foreach (var p in points)
            {
                p?.ConvertToCoord(coordinateFrame);
            }
            axis?.ConvertToCoord(coordinateFrame);
            normal?.ConvertToCoord(coordinateFrame);
        }

        /// <summary>
        /// Deviation of every point (outside positive), each shrunk towards zero by the radial offset.
        /// </summary>
        internal static List<double> PointCloudDistance(APIFeatureBase feature, List<Point3D> points, Func<Point3D, double> deviation)
        {
            var result = new List<double>();
            foreach (var p in points)
            {
                double d = deviation(p);
                result.Add(d >= 0 ? d - feature.FeatureProperties.Offsets.RadialOffset : d + feature.FeatureProperties.Offsets.RadialOffset);
            }
            return result;
        }

        /// <summary>
        /// The radius grown by the offset, or shrunk when reverse is set; a radius that would turn
        /// negative is refused with a message and kept.
        /// </summary>
        internal static double ApplyRadialOffset(APIFeatureBase feature, double radius, double offset, bool reverse, bool UpdateOffset)
        {
            if (reverse && radius - offset < 0)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.WarningCannotApplyOffset,
                    Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ApplyRadialOffset", true);
                return radius;
            }
            if (UpdateOffset) feature.FeatureProperties.UpdateRadialOffset(offset);
            return radius + (reverse ? -offset : offset);
        }

        internal static bool ReverseRadialOffset(APIFeatureBase feature, bool direction)
        {
            feature.ApplyRadialOffset(feature.FeatureProperties.Offsets.RadialOffset * 2, direction, false);
            feature.FeatureProperties.UpdateRadialOffsetDirection(direction);
            return direction;
        }

        internal static bool ReversePlanarOffset(APIFeatureBase feature, bool direction)
        {
            feature.ApplyPlanarOffset(feature.FeatureProperties.Offsets.PlanarOffset * 2, direction, false);
            feature.FeatureProperties.UpdatePlanarOffsetDirection(direction);
            return direction;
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
