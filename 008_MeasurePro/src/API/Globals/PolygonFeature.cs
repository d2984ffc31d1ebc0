/*
 * Holds a flat four-cornered feature (corner points, per-edge values, centre, normal, axis, width
 * and length) and turns it into report rows, 3D annotations, display text and geometry-control
 * values. Geometry enters in one of three ways: constructors that copy given corner and edge
 * lists; a constructor from a wrapper rectangle that derives centre, width, length and average
 * edge length through CalculatedCentroid; or UpdateFeature, which either takes every value as
 * given or rebuilds the corners from centre, axis, normal and sizes through CalculateVertices. The
 * output methods format a copy converted to TreeModel.ActiveCoordinateFrame, while ConvertToFrame,
 * ConvertToCoord and ApplyPlanarOffset change the stored points in place. Most methods catch every
 * exception, log message and stack trace through LogError.logger, and return a default such as an
 * empty list, an empty string, null or -1 instead of throwing.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Properties = MeasurePro.Properties;
using ViewModels = MeasurePro.ViewModels;

namespace API.Globals
{
    /// <summary>
    /// Four-cornered planar feature whose Width is kept as the smaller and Length as the larger of
    /// two adjacent side lengths when they are derived from corners; Center, Normal and Axis can be
    /// null until set, so readers must check them.
    /// </summary>
    [Serializable]
    public class PolygonFeature : APIFeatureBase, IPlanarObject, IHasWidth, IHasLength
    {
        /// <summary>
        /// Mean of Length and Width, written only by CalculateAvergeEdgeLength, which only
        /// CalculatedCentroid calls, and that runs only in the wrapper-rectangle constructor;
        /// features built any other way keep 0 here, and DistanceTo(Point3D) then reduces to the
        /// plain distance to Center.
        /// </summary>
        private double AverageEdgeLength;

        /// <summary>
        /// List of corners that creates rectangle
        /// </summary>
        public List<Point3D> Vertices { get; private set; }

        /// <summary>
        /// List of edges that corresponds to the vertices
        /// </summary>
        public List<double> Edges { get; private set; }

        /// <summary>
        /// Center of the rectangle
        /// </summary>
        public Point3D Center { get; private set; }

        /// <summary>
        /// Width of Rectangle, Closest distance between two vertices
        /// </summary>
        public double Width { get; private set; }

        /// <summary>
        /// Length of Rectangle, longer of the two edges.
        /// </summary>
        public double Length { get; private set; }

        public bool RounderCorners { get; private set; }

        #region Constructor
        /// <summary>
        /// Starts with empty Vertices and Edges and null Center and Normal; any failure in
        /// Initialize is logged and the half-built object is still returned.
        /// </summary>
        public PolygonFeature() : base()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same empty start as the parameterless constructor, but the base class receives the given
        /// feature details.
        /// </summary>
        public PolygonFeature(FeatureDetails featureDetails) : base(featureDetails)
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize runs first so that, if copying fails (for example a null list makes the List
        /// copy constructor throw), Vertices and Edges stay as valid empty lists rather than null.
        /// </summary>
        public PolygonFeature(List<Point3D> vertices, List<double> edges) : base()
        {
            try
            {
                Initialize();

                // The new list holds the same Point3D objects as the caller's list (Point3D is a
                // class, since its fields are assigned inside foreach), so later in-place changes
                // by ConvertToFrame or ApplyPlanarOffset are seen through the caller's list too.
                Vertices = new List<Point3D>(vertices);
                Edges = new List<double>(edges);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the list-copying constructor above, with feature details passed to the base
        /// class; Center, Width and Length are not derived from the given corners here.
        /// </summary>
        public PolygonFeature(FeatureDetails featureDetails, List<Point3D> vertices, List<double> edges) : base(featureDetails)
        {
            try
            {
                Initialize();

                Vertices = new List<Point3D>(vertices);
                Edges = new List<double>(edges);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gives every corner the same edge value, so Edges ends with one entry per vertex; for
        /// example 4 vertices and edges 2.5 give [2.5, 2.5, 2.5, 2.5], and an empty vertex list
        /// gives an empty Edges.
        /// </summary>
        public PolygonFeature(List<Point3D> vertices, double edges) : base()
        {
            try
            {
                Initialize();

                Vertices = new List<Point3D>(vertices);
                // Capacity only; the list is still empty until the loop below fills it.
                Edges = new List<double>(Vertices.Count);
                for (int i = 0; i < Vertices.Count; i++)
                {
                    Edges.Add(edges);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same single-edge-value form as above, with the feature details passed to the base class.
        /// </summary>
        public PolygonFeature(FeatureDetails featureDetails, List<Point3D> vertices, double edges) : base(featureDetails)
        {
            try
            {
                Initialize();

                Vertices = new List<Point3D>(vertices);
                Edges = new List<double>(Vertices.Count);
                for (int i = 0; i < Vertices.Count; i++)
                {
                    Edges.Add(edges);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Builds the feature from a wrapper rectangle, copying its corners and normal into new
        /// objects and then deriving centre, width, length and average edge length.
        /// </summary>
        public PolygonFeature(FeatureDetails featureDetails, MeasurePro.Wrappers.Rectangle rectangle) : base(featureDetails)
        {
            try
            {
                // When the wrapper has no vertices, Initialize is skipped entirely, so Vertices
                // and Edges keep their default null and Center stays unset; code that reads them
                // must allow for that.
                if (rectangle.vertices != null)
                {
                    Initialize();

                    Vertices = new List<Point3D>(rectangle.vertices.Length);
                    foreach (var v in rectangle.vertices)
                    {
                        // Each wrapper vertex is turned into a fresh Point3D, so this feature does
                        // not share point objects with the wrapper.
                        Vertices.Add(new Point3D(v.x, v.y, v.z));
                    }

                    Normal = new SpatialVector3d(new Point3D(rectangle.normal.x, rectangle.normal.y, rectangle.normal.z));

                    // Must run after Vertices is filled; a wrapper with other than 4 vertices
                    // makes CalculatedCentroid log an error and leave Center null and Width,
                    // Length and AverageEdgeLength at 0.
                    CalculatedCentroid();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// initialize fields of class.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Fresh empty lists give every constructor and CalculateVertices a known empty
                // starting state; CalculateVertices only builds corners when Vertices is empty.
                Vertices = new List<Point3D>();
                Edges = new List<double>();
                Center = null;
                Normal = null;
                // Also prepares the annotation switches that AllToAnnotationString reads.
                InitializeAnnotationFields();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes every value as given: Length and Width are stored as passed and are not measured
        /// from the corners, and AverageEdgeLength is left unchanged.
        /// </summary>
        public void UpdateFeature(List<Point3D> vertices, Point3D center, SpatialVector3d normal, Vector3D axis, double length, double width)
        {
            try
            {
                // A new list is built, but it holds the caller's Point3D objects themselves, while
                // Center, Normal and Axis get copies.
                Vertices = new List<Point3D>();
                foreach (var vert in vertices)
                {
                    Vertices.Add(vert);
                }
                // Vertices are already replaced at this point, so a null center (or a null normal
                // or axis below) leaves the new corners in place with the earlier centre and logs
                // the error.
                Center = center.Copy();
                Normal = normal.Copy();
                Axis = axis.Copy();
                Length = length;
                Width = width;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// This clears Vertices, so CalculateVertices rebuilds the corners from the new values.
        /// </summary>
        public void UpdateFeature(Point3D center, SpatialVector3d normal, Vector3D axis, double length, double width)
        {
            try
            {
                // Values are stored before Vertices is emptied and CalculateVertices runs, because
                // the corner construction reads Center, Axis, Normal, Length and Width.
                Center = center.Copy();
                Normal = normal.Copy();
                Axis = axis.Copy();
                Length = length;
                Width = width;
                Vertices = new List<Point3D>();
                CalculateVertices();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Calculates centroid, width, length and average edge length of the rectangle.
        /// </summary>
        /// <returns>Returns false</returns>
        private bool CalculatedCentroid()
        {
            // isSquare is never changed, so the result carries no information; the useful outputs
            // are the fields this method sets.
            bool isSquare = false;
            try
            {
                // Thrown and caught just below, so a wrong count only logs the message and leaves
                // Center and the sizes unchanged.
                if (Vertices.Count != 4)
                    throw new ArgumentException("Input array must contain exactly 4 vertices");
                double x = 0;
                double y = 0;
                double z = 0;
                // Centre is the plain mean of the four corners; for example corners (0,0,0),
                // (4,0,0), (4,2,0) and (0,2,0) give (2,1,0).
                for (int i = 0; i < Vertices.Count; i++)
                {
                    x += Vertices[i].X;
                    y += Vertices[i].Y;
                    z += Vertices[i].Z;
                }
                x = x / Vertices.Count;
                y = y / Vertices.Count;
                z = z / Vertices.Count;
                Center = new Point3D(x, y, z);
                // Order matters: width and length must be set before the average edge length,
                // which is computed from them.
                CalculateWidthAndHeight();
                CalculateAvergeEdgeLength();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return isSquare;
        }

        /// <summary>
        /// Calculates the average length of edges
        /// </summary>
        private void CalculateAvergeEdgeLength()
        {
            try
            {
                // For example Length 5 and Width 3 give an AverageEdgeLength of 4.
                AverageEdgeLength = (Length + Width) / 2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Calculated Width and Height using distances between Vertices.
        /// </summary>
        private void CalculateWidthAndHeight()
        {
            try
            {
                // Needs at least corners 0, 1 and 2; with fewer, Width and Length keep their
                // earlier values.
                if (Vertices.Count > 3)
                {
                    // Calculate distance between vertex 0 and 1
                    Width = Math.Sqrt(Math.Pow(Vertices[1].X - Vertices[0].X, 2) + Math.Pow(Vertices[1].Y - Vertices[0].Y, 2) + Math.Pow(Vertices[1].Z - Vertices[0].Z, 2));
                    // Calculate distance between vertex 1 and 2
                    Length = Math.Sqrt(Math.Pow(Vertices[2].X - Vertices[1].X, 2) + Math.Pow(Vertices[2].Y - Vertices[1].Y, 2) + Math.Pow(Vertices[2].Z - Vertices[1].Z, 2));

                    // Keeps Width as the shorter side; for example corners (0,0,0), (5,0,0),
                    // (5,3,0) first give Width 5 and Length 3, which are swapped to Width 3 and
                    // Length 5.
                    if (Width > Length)
                    {
                        double temp = Width;
                        Width = Length;
                        Length = temp;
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
        /// Rebuilds the four corners from Center, Axis, Normal, Length and Width, in an order where
        /// each corner shares a side with the next.
        /// </summary>
        private void CalculateVertices()
        {
            try
            {
                // Corners are added only to an empty list, so callers must clear Vertices first; a
                // zero or negative size, or a null Center, leaves Vertices empty.
                if (Center != null && Vertices.Count == 0 && Width > 0 && Length > 0)
                {
                    // Moves half the length along Axis each way to reach the midpoints of the two
                    // short sides, p1 and p2.
                    Vector3D lAxisOffset = (Length / 2) * Axis;
                    Vector3D p1 = Center.ToMathVector + lAxisOffset;
                    Vector3D p2 = Center.ToMathVector - lAxisOffset;
                    // The width direction comes from Axis crossed with the normal; a null Axis or
                    // Normal throws here, before any corner is added, so Vertices stays empty.
                    Vector3D wAxisOffetDir = Axis.Cross(Normal.ToMathVector());
                    Vector3D wAxisOffset = (Width / 2) * wAxisOffetDir;
                    // Example: Center at the origin, Length 4, Width 2, Axis (1,0,0) and a width
                    // offset of (0,1,0) give corners (2,1,0), (2,-1,0), (-2,-1,0), (-2,1,0), so
                    // consecutive corners share a side.
                    Vertices.Add((p1 + wAxisOffset).ToPoint);
                    Vertices.Add((p1 - wAxisOffset).ToPoint);
                    Vertices.Add((p2 - wAxisOffset).ToPoint);
                    Vertices.Add((p2 + wAxisOffset).ToPoint);

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks if rectangle is oriented.
        /// </summary>
        public bool IsOriented
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Plane3d ToPlane
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Builds report rows of (item name, property, label, value in the fourth slot, compared
        /// value in the fifth slot), including only the properties switched on in the Rectangle
        /// report template.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            List<(string, ReportItemProperty, string, string, string)> reportInfoToString = new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>();

            // Format string for unitless direction components; a DisplayPrecision of 3 gives "F3",
            // so 0.70710678 prints as "0.707".
            var digitDisplay = "F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
            try
            {
                var reportTemplate = ViewModels.ReportSettingsViewModel.ReportTemplates[ReportItemType.Rectangle];
                if (reportTemplate != null)
                {
                    // With no matched counterpart, each row fills only the fourth slot and leaves
                    // the fifth null.
                    if (CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        if (reportTemplate.ContainsKey(ReportItemProperty.Center) && reportTemplate[ReportItemProperty.Center])
                        {
                            reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Properties.Resources.Center + " X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Properties.Resources.Center + " Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Properties.Resources.Center + " Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), null),
                            });
                        }
                        if (reportTemplate.ContainsKey(ReportItemProperty.Normal) && reportTemplate[ReportItemProperty.Normal])
                        {
                            reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Properties.Resources.Normal + " I", Normal.X.ToString(digitDisplay), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Properties.Resources.Normal + " J", Normal.Y.ToString(digitDisplay), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Properties.Resources.Normal + " K", Normal.Z.ToString(digitDisplay), null),
                            });
                        }
                        if (reportTemplate.ContainsKey(ReportItemProperty.Axis) && reportTemplate[ReportItemProperty.Axis])
                        {
                            reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Properties.Resources.Axis + " I", Axis.x.ToString(digitDisplay), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Properties.Resources.Axis + " J", Axis.y.ToString(digitDisplay), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Properties.Resources.Axis + " K", Axis.z.ToString(digitDisplay), null),
                            });
                        }
                        if (reportTemplate.ContainsKey(ReportItemProperty.Length) && reportTemplate[ReportItemProperty.Length])
                        {
                            reportInfoToString.Add((FeatureDetails.FeatureName, ReportItemProperty.Length, Properties.Resources.Length, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Length), null));
                        }
                        if (reportTemplate.ContainsKey(ReportItemProperty.Width) && reportTemplate[ReportItemProperty.Width])
                        {
                            reportInfoToString.Add((FeatureDetails.FeatureName, ReportItemProperty.Width, Properties.Resources.Width, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Width), null));
                        }
                        // Appends the shared trailing rows built from this feature itself.
                        reportInfoToString.AddRange(GenerateLastReportDetails(this));
                    }
                    else
                    {
                        // One block of rows per counterpart; the cast throws for a counterpart of
                        // another feature type, and the catch then returns an empty list.
                        foreach (PolygonFeature item in CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            // Rows are named "this name ; counterpart name" so that each pairing
                            // can be told apart in the report.
                            string itemName = FeatureDetails.FeatureName + " ; " + item.FeatureDetails.FeatureName;
                            if (reportTemplate.ContainsKey(ReportItemProperty.Center) && reportTemplate[ReportItemProperty.Center])
                            {
                                reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                                {
                                    (itemName, ReportItemProperty.Center, Properties.Resources.Center + " X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), UnitsConverter.ConvertToSelectedLengthUnitAndToString(item.Center.X)),
                                    (itemName, ReportItemProperty.Center, Properties.Resources.Center + " Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), UnitsConverter.ConvertToSelectedLengthUnitAndToString(item.Center.Y)),
                                    (itemName, ReportItemProperty.Center, Properties.Resources.Center + " Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), UnitsConverter.ConvertToSelectedLengthUnitAndToString(item.Center.Z)),
                                });
                            }
                            if (reportTemplate.ContainsKey(ReportItemProperty.Normal) && reportTemplate[ReportItemProperty.Normal])
                            {
                                reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                                {
                                    (itemName, ReportItemProperty.Normal, Properties.Resources.Normal + " I", Normal.X.ToString(digitDisplay), item.Normal.X.ToString(digitDisplay)),
                                    (itemName, ReportItemProperty.Normal, Properties.Resources.Normal + " J", Normal.Y.ToString(digitDisplay), item.Normal.Y.ToString(digitDisplay)),
                                    (itemName, ReportItemProperty.Normal, Properties.Resources.Normal + " K", Normal.Z.ToString(digitDisplay), item.Normal.Z.ToString(digitDisplay)),
                                });
                            }
                            if (reportTemplate.ContainsKey(ReportItemProperty.Axis) && reportTemplate[ReportItemProperty.Axis])
                            {
                                reportInfoToString.AddRange(new List<(string ItemName, ReportItemProperty ReportItemProperty, string UnitOfComparison, string NominalValueToString, string MeasuredValueToString)>()
                                {
                                    (itemName, ReportItemProperty.Axis, Properties.Resources.Axis + " I", Axis.x.ToString(digitDisplay), item.Axis.x.ToString(digitDisplay)),
                                    (itemName, ReportItemProperty.Axis, Properties.Resources.Axis + " J", Axis.y.ToString(digitDisplay), item.Axis.y.ToString(digitDisplay)),
                                    (itemName, ReportItemProperty.Axis, Properties.Resources.Axis + " K", Axis.z.ToString(digitDisplay), item.Axis.z.ToString(digitDisplay)),
                                });
                            }
                            if (reportTemplate.ContainsKey(ReportItemProperty.Length) && reportTemplate[ReportItemProperty.Length])
                            {
                                reportInfoToString.Add((itemName, ReportItemProperty.Length, Properties.Resources.Length, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Length), UnitsConverter.ConvertToSelectedLengthUnitAndToString(item.Length)));
                            }
                            if (reportTemplate.ContainsKey(ReportItemProperty.Width) && reportTemplate[ReportItemProperty.Width])
                            {
                                reportInfoToString.Add((itemName, ReportItemProperty.Width, Properties.Resources.Width, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Width), UnitsConverter.ConvertToSelectedLengthUnitAndToString(item.Width)));
                            }
                            // Trailing rows here are built from the counterpart, not from this
                            // feature.
                            reportInfoToString.AddRange(GenerateLastReportDetails(item));

                        }
                    }
                    // Passed by ref so the helper can reorder or replace the list once all rows
                    // are in.
                    ReverseReportDetailsIfMeasured(ref reportInfoToString);

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any failure discards rows already collected, so callers get either the full
                // report or an empty list, never a partial one.
                reportInfoToString = new List<(string, ReportItemProperty, string, string, string)>();
            }

            return reportInfoToString;
        }
        /// <summary>
        /// Returns raw values in current units for geometry control: three numbers each for Center,
        /// Normal and Axis, and one each for Length, Width and RMS; a null Center, Normal or Axis
        /// ends in the catch and a null result.
        /// </summary>
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            try
            {
                return new Dictionary<ReportItemProperty, List<double>>
                {
                    {ReportItemProperty.Center, new List<double>(3){ Center.X, Center.Y, Center.Z } },
                    {ReportItemProperty.Normal, new List<double>(3){ Normal.X, Normal.Y, Normal.Z } },
                    {ReportItemProperty.Axis, new List<double>(3){ Axis.x, Axis.y, Axis.z } },
                    {ReportItemProperty.Length, new List<double>(1){Length} },
                    {ReportItemProperty.Width, new List<double>(1){Width} },
                    {ReportItemProperty.RMS, new List<double>(1){FeatureDetails.RMS } }
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;

        }


        /// <summary>
        /// Writes one delimited line in the active coordinate frame: name, centre X Y Z, normal I J
        /// K, axis I J K, length, width, for 12 fields in all; a missing normal or axis is written
        /// as three zeros so the column count does not change.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            string toString = string.Empty;
            try
            {
                // Works on a converted copy from ConvertToCoordNew, so formatting for the active
                // frame does not move this feature's own points.
                var newCoord = (PolygonFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                string axis = "";
                if (Axis != null)
                {
                    axis = delimiter + newCoord.Axis.x.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString())
                            + delimiter + newCoord.Axis.y.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString())
                            + delimiter + newCoord.Axis.z.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                }
                else
                {
                    axis = delimiter + "0" + delimiter + "0" + delimiter + "0";
                }

                string normal = "";
                if (Normal != null)
                {
                    normal = delimiter + newCoord.Normal.X.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString())
                            + delimiter + newCoord.Normal.Y.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString())
                            + delimiter + newCoord.Normal.Z.ToString("F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                }
                else
                {
                    normal = delimiter + "0" + delimiter + "0" + delimiter + "0";
                }

                toString = FeatureDetails.FeatureName + delimiter
                    + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.X) + delimiter
                    + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.Y) + delimiter
                    + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.Z) + normal
                    + axis + delimiter
                    + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Length) + delimiter
                    + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Width);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Empty string when anything above failed, including a null Center.
            return toString;
        }
        /// <summary>
        /// Collects (property, label, value, compared value) entries for the switched-on annotation
        /// fields and hands them to VisualizeUtilities to place under the given HPS segment key.
        /// </summary>
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                // AnnotationFields may not exist yet, for example after deserialization, so it is
                // created before any lookup.
                if (AnnotationFields == null)
                {
                    InitializeAnnotationFields();
                }

                List<(ReportItemProperty, string, double, double)> annotations = new List<(ReportItemProperty, string, double, double)>();
                var newCoord = (PolygonFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                // Only the first counterpart is compared, converted to the same active frame; with
                // none, every compared value below is 0.
                PolygonFeature newComparingCoord = CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (PolygonFeature)CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) : null;

                if (AnnotationFields.ContainsKey(ReportItemProperty.Center) && AnnotationFields[ReportItemProperty.Center])
                {
                    annotations.AddRange(new List<(ReportItemProperty, string, double, double)>()
                    {
                        (ReportItemProperty.Center, "X", newCoord.Center.X, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.GetCenter().X : 0),
                        (ReportItemProperty.Center, "Y", newCoord.Center.Y, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.GetCenter().Y : 0),
                        (ReportItemProperty.Center, "Z", newCoord.Center.Z, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.GetCenter().Z : 0)
                    });
                }

                if (AnnotationFields.ContainsKey(ReportItemProperty.Normal) && AnnotationFields[ReportItemProperty.Normal])
                {
                    annotations.AddRange(new List<(ReportItemProperty, string, double, double)>()
                    {
                        (ReportItemProperty.Center, Properties.Resources.Normal + " I", newCoord.Normal.X, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Normal.X : 0),
                        (ReportItemProperty.Center, Properties.Resources.Normal + " J", newCoord.Normal.Y, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Normal.Y : 0),
                        (ReportItemProperty.Center, Properties.Resources.Normal + " K", newCoord.Normal.Z, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Normal.Z : 0)
                    });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Axis) && AnnotationFields[ReportItemProperty.Axis])
                {
                    annotations.AddRange(new List<(ReportItemProperty, string, double, double)>()
                    {
                        (ReportItemProperty.Center, Properties.Resources.Axis + " I", newCoord.Axis.x, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Axis.x : 0),
                        (ReportItemProperty.Center, Properties.Resources.Axis + " J", newCoord.Axis.y, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Axis.y : 0),
                        (ReportItemProperty.Center, Properties.Resources.Axis + " K", newCoord.Axis.z, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Axis.z : 0)

                    });
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Length) && AnnotationFields[ReportItemProperty.Length])
                {
                    annotations.Add((ReportItemProperty.Length, Properties.Resources.Length, newCoord.Length, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Length : 0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.Width) && AnnotationFields[ReportItemProperty.Width])
                {
                    annotations.Add((ReportItemProperty.Width, Properties.Resources.Width, newCoord.Width, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.Width : 0));
                }
                if (AnnotationFields.ContainsKey(ReportItemProperty.RMS) && AnnotationFields[ReportItemProperty.RMS])
                {
                    annotations.Add((ReportItemProperty.RMS, Properties.Resources.ReportRMS, newCoord.FeatureDetails.RMS, CorrespondingNominalOrMeasuredFeatures.Count > 0 ? newComparingCoord.FeatureDetails.RMS : 0));

                }

                // updateLocation is passed through unchanged, so the caller decides whether an
                // existing annotation is moved.
                VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, annotations, updateLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Display lines for a property panel, in the active coordinate frame; a feature without a
        /// Center yields an empty collection.
        /// </summary>
        public override ObservableCollection<string> AllToStringCollection()
        {
            var toString = new ObservableCollection<string>();
            try
            {
                if (Center == null)
                {
                    return toString;
                }

                var newCoord = (PolygonFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                toString.Add(Properties.Resources.Center + " X" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.X));
                toString.Add(Properties.Resources.Center + " Y" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.Y));
                toString.Add(Properties.Resources.Center + " Z" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Center.Z));
                if (Normal != null)
                {
                    var digitDisplay = "F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    toString.Add(Properties.Resources.Normal + " I" + ": " + newCoord.Normal.X.ToString(digitDisplay));
                    toString.Add(Properties.Resources.Normal + " J" + ": " + newCoord.Normal.Y.ToString(digitDisplay));
                    toString.Add(Properties.Resources.Normal + " K" + ": " + newCoord.Normal.Z.ToString(digitDisplay));
                }
                if (Axis != null)
                {
                    var digitDisplay = "F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    toString.Add(Properties.Resources.Axis + " I" + ": " + newCoord.Axis.x.ToString(digitDisplay));
                    toString.Add(Properties.Resources.Axis + " J" + ": " + newCoord.Axis.y.ToString(digitDisplay));
                    toString.Add(Properties.Resources.Axis + " K" + ": " + newCoord.Axis.z.ToString(digitDisplay));
                }

                toString.Add(Properties.Resources.Length + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Length));
                // Width is shown under the ReportHeight resource label.
                toString.Add(Properties.Resources.ReportHeight + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(newCoord.Width));

                // RMS only means something for a measured feature, so nominal features do not list
                // it.
                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    toString.Add(Properties.Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureDetails.RMS));
                }

                // Each GD&T entry attached to the feature adds one more display line.
                foreach (var item in FeatureDetails.GDTList)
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
        /// Lists the environment readings of the first weather record only, then the creation time;
        /// with no weather data only the time line is present.
        /// </summary>
        public override ObservableCollection<string> CollectionInfoToString()
        {
            var toString = new ObservableCollection<string>();
            try
            {
                if (WeatherData.Count != 0)
                {
                    var digitDisplay = "F" + MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                    toString.Add(Properties.Resources.BodyTemperature + ": " + WeatherData[0].BodyTemperature.ToString(digitDisplay));
                    toString.Add(Properties.Resources.AirTemperature + ": " + WeatherData[0].AirTemperature.ToString(digitDisplay));
                    toString.Add(Properties.Resources.DialogueAirPressure + ": " + WeatherData[0].AirPressure.ToString(digitDisplay));
                    toString.Add(Properties.Resources.AirHumidity + ": " + WeatherData[0].AirHumdity.ToString(digitDisplay));
                }
                // Formats the creation time with the current UI culture, so the date layout
                // follows the user's language settings.
                var cultureInfo = new CultureInfo(CultureInfo.CurrentCulture.IetfLanguageTag);
                toString.Add(Properties.Resources.ReportCreationTime + ": " + CreationTime.ToString(cultureInfo));

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toString;
        }

        /// <summary>
        /// A zero radial offset yields an empty collection, so an unset offset shows nothing rather
        /// than "0".
        /// </summary>
        public override ObservableCollection<string> RadialOffsetInfoToString()
        {
            var toString = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset != 0)
                {
                    toString.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
                }
                return toString;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toString;
        }
        /// <summary>
        /// A zero planar offset yields an empty collection, in the same way as the radial offset
        /// above.
        /// </summary>
        public override ObservableCollection<string> PlanarOffsetInfoToString()
        {
            var toString = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.PlanarOffset != 0)
                {
                    toString.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.PlanarOffset));
                }

                return toString;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return toString;
        }

        /// <summary>
        /// Moves the stored points themselves into the alignment frame; Normal and Axis are only
        /// rotated, since directions are not translated.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            bool success = false;
            try
            {
                if (Center != null)
                {
                    Center.ConvertToFrame(alignmentFrame);
                }

                if (Vertices != null)
                {
                    // Each vertex object is changed in place, so lists sharing these Point3D
                    // objects (see the list-copying constructors) change with it.
                    foreach (var vert in Vertices)
                    {
                        vert.ConvertToFrame(alignmentFrame);
                    }
                }

                if (Normal != null)
                {
                    Normal.RotateToThisFrame(alignmentFrame);
                }
                if (Axis != null)
                {
                    Axis.RotateToThisFrame(alignmentFrame);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Rewrites the feature's own centre, corners, normal and axis into the given coordinate
        /// frame and records that frame's display name first.
        /// </summary>
        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                CoordinateFrameName = coordinateFrame.DisplayName;

                if (Center != null)
                {
                    Center.ConvertToCoord(coordinateFrame);
                }
                if (Vertices != null)
                {
                    foreach (var v in Vertices)
                    {
                        v.ConvertToCoord(coordinateFrame);
                    }
                }
                if (Normal != null)
                {
                    Normal.ConvertToCoord(coordinateFrame);
                }
                if (Axis != null)
                {
                    Axis.ConvertToCoord(coordinateFrame);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns a new Point3D built from Center; a null Center makes this throw, since this
        /// getter has no catch.
        /// </summary>
        public override Point3D GetCenter()
        {
            return new Point3D(Center);
        }
        public override SpatialVector3d GetNormal()
        {
            return Normal.Copy();
        }

        public override Vector3D GetAxis()
        {
            return Axis.Copy();
        }

        /// <summary>
        /// Stores the caller's object itself, so later changes the caller makes to p also move this
        /// feature's centre.
        /// </summary>
        public override void SetCenter(Point3D p)
        {
            try
            {
                Center = p;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public override void SetAxis(Vector3D a)
        {
            try
            {
                Axis = a;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public override void SetNormal(SpatialVector3d n)
        {
            try
            {
                Normal = n;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 unless the feature was built from a wrapper rectangle (see AverageEdgeLength).
        /// </summary>
        public double GetAverageEdgeLength()
        {
            return AverageEdgeLength;
        }

        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            throw new NotImplementedException();
        }

        internal override int _PointLocation(Point3D p)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Distance from the point to Center minus half the average edge length; for example Center
        /// (0,0,0), p (3,4,0) and AverageEdgeLength 4 give 5 - 2 = 3, so points inside that
        /// half-size give negative values.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            double distance = -1;
            try
            {
                return Math.Sqrt((Center.X - p.X) * (Center.X - p.X) + (Center.Y - p.Y) * (Center.Y - p.Y) + (Center.Z - p.Z) * (Center.Z - p.Z)) - AverageEdgeLength / 2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Returned only when the calculation throws, for example with a null Center or point.
            return distance;
        }

        /// <summary>
        /// Returns one value per input point, in input order; if a step throws, the list holds only
        /// the values finished before it.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points)
        {
            List<double> distance = new List<double>();

            try
            {
                foreach (var p in points)
                {
                    Point3D projection = new Point3D();

                    // First shifts the point along the normal by the planar offset, against the
                    // normal when PlanarDirection is true and along it otherwise.
                    if (FeatureProperties.Offsets.PlanarDirection)
                    {
                        projection = (p.ToMathVector - Normal.ToMathVector() * FeatureProperties.Offsets.PlanarOffset).ToPoint;
                    }
                    else
                    {
                        projection = (p.ToMathVector + Normal.ToMathVector() * FeatureProperties.Offsets.PlanarOffset).ToPoint;
                    }
                    Vector3D vectorFromPointToCenter = new Vector3D(projection.X - Center.X, projection.Y - Center.Y, projection.Z - Center.Z);
                    // Absolute projection of the centre-to-point vector onto the normal, which for
                    // a unit normal is the shifted point's distance from the plane through Center.
                    double length = Math.Abs(vectorFromPointToCenter.Dot(Normal.ToMathVector()));
                    // Steps back by that amount along the normal, so the distance r below equals
                    // length times the normal's magnitude; for example Center (0,0,0), normal
                    // (0,0,1), no offset and p (3,4,2) give length 2, intercept (3,4,0) and r 2.
                    Vector3D planeIntercept = new Vector3D(projection.X - length * Normal.X, projection.Y - length * Normal.Y, projection.Z - length * Normal.Z);

                    double r = planeIntercept.Distance(projection.ToMathVector);
                    // The radial offset is then taken off each result.
                    distance.Add(Math.Abs(r) - FeatureProperties.Offsets.RadialOffset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return distance;
        }

        public override double GetRadius()
        {
            return 0;
        }

        /// <summary>
        /// Offset direction is returned as given for this feature type; neither flag is flipped.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            return direction;
        }
        public override bool ReversePlanarOffset(bool direction)
        {
            return direction;
        }

        /// <summary>
        /// Only records the new radial offset when UpdateOffset is true; no point of the feature is
        /// moved.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            try
            {
                if (UpdateOffset)
                {
                    FeatureProperties.UpdateRadialOffset(offset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shifts Center and every corner along the normal by offset times the normal's length,
        /// against the normal when reverse is true; for example normal (0,0,1), offset 0.5 and
        /// reverse false move a centre at z 1 to z 1.5.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            try
            {
                if (reverse)
                {
                    // Center becomes a new point, while the corners below are changed in place so
                    // that any list sharing those Point3D objects moves with them.
                    Center = (Center.ToMathVector - Normal.ToMathVector() * offset).ToPoint;
                    foreach (var v in Vertices)
                    {
                        Point3D curPoint = (v.ToMathVector - Normal.ToMathVector() * offset).ToPoint;
                        v.X = curPoint.X;
                        v.Y = curPoint.Y;
                        v.Z = curPoint.Z;
                    }

                }
                else
                {
                    Center = (Center.ToMathVector + Normal.ToMathVector() * offset).ToPoint;
                    foreach (var v in Vertices)
                    {
                        Point3D curPoint = (v.ToMathVector + Normal.ToMathVector() * offset).ToPoint;
                        v.X = curPoint.X;
                        v.Y = curPoint.Y;
                        v.Z = curPoint.Z;
                    }
                }
                // With UpdateOffset false the geometry still moves but the stored offset is kept,
                // letting callers shift without changing the recorded value.
                if (UpdateOffset)
                {
                    FeatureProperties.UpdatePlanarOffset(offset);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Feature-to-feature distance is not offered for this type: distance is set to 0 and the
        /// not-supported code is returned.
        /// </summary>
        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
            distance = 0.0;
            return errorCode;
        }

        /// <summary>
        /// Mirroring is rejected with the same not-supported code, and nothing is changed.
        /// </summary>
        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            return MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
        }

    }
}
