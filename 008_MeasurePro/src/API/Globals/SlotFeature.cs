/*
 * Models a flat slot as two arc centres, their midpoint, an axis, a normal, and length and width
 * values. It supplies that geometry to text reports, annotations and point-deviation checks.
 * Constructors and UpdateFeature overloads that take geometry accept either the midpoint or the
 * two arc centres, and derive the other through CalculateCircleCenters or CalculateSlotCenter.
 * Radial and planar offsets change the geometry in place and record the amount in
 * FeatureProperties; the Reverse methods replay twice the recorded amount. Most methods catch and
 * log exceptions instead of throwing, so failures show up as default, partial, null or empty
 * results.
 */
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Wrappers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

// Slot accepts two parallel lines intersecting two parallel circles from above, with a length & width dimensions
// The axes of the two circles are the same as the axes of the two lines
// The side view of the slot is a stadium shape
// The two centerlines **do not** intersect
namespace API.Globals
{
    /// <summary>
    /// Stadium-shaped slot feature. ApexLength is set to Length + Width wherever both are set
    /// together. The text outputs label ApexLength, not Length, as the slot length, while the
    /// geometry-control dictionary and the annotations use Length.
    /// </summary>
    [Serializable]
    public class SlotFeature : APIFeatureBase, IPlanarObject, IHasWidth, IHasLength
    {
        #region Slot parameters

        /// <summary>
        /// Null until set directly or derived from Center. The drawing helpers return early while
        /// either arc centre is null.
        /// </summary>
        public Point3D CircleCenter1 { get; private set; } // Center of top edge arc
        public Point3D CircleCenter2 { get; private set; } // Center of bottom edge arc
        /// <summary>
        /// Midpoint of the two arc centres when derived by CalculateSlotCenter. When it is given
        /// directly, the arc centres are placed symmetrically about it. Planar offsets and frame
        /// conversions act on it together with the arc centres.
        /// </summary>
        public Point3D Center { get; private set; }

        /// <summary>
        /// Length and Width are stored exactly as given, and ApexLength is derived from them.
        /// ApplyRadialOffset changes each by twice the offset.
        /// </summary>
        public double Length { get; private set; }
        public double Width { get; private set; }
        /// <summary>
        /// Length plus Width, e.g. 10 + 4 = 14. Recomputed by the geometry constructors,
        /// UpdateFeature and ApplyRadialOffset, but not by SetLength or SetWidth.
        /// </summary>
        public double ApexLength { get; private set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every geometry member null or zero, to be filled later through UpdateFeature or
        /// the setters.
        /// </summary>
        public SlotFeature()
        {
            try
            {
                // Resetting first gives every constructor the same null-and-zero baseline and
                // builds the annotation field map before any geometry is assigned.
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same baseline as the parameterless form, with the feature details handed to the base
        /// class.
        /// </summary>
        public SlotFeature(FeatureDetails featureDetails) : base(featureDetails)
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
        /// Builds the slot from its midpoint. The arc centres are derived at the end, so Center,
        /// Axis, Length and Width must all be assigned before CalculateCircleCenters runs. Each
        /// point or vector input goes through Copy() before it is stored.
        /// </summary>
        public SlotFeature(FeatureDetails featureDetails, Point3D center, Vector3D axis, SpatialVector3d normal, double length, double width) : base(featureDetails)
        {
            try
            {
                // A null argument throws at its Copy call. The handler logs it and leaves that
                // member and every later one at the Initialize defaults, so the object exists but
                // is incomplete.
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Length = length;
                // Example: length 10 and width 4 give ApexLength 14.
                ApexLength = length + width;
                Width = width;
                Normal = normal.Copy();
                // Must stay last because it reads Center, Axis, Length and Width. It returns
                // without touching the arc centres if Center is still null.
                CalculateCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the overload that takes feature details, this one sets no feature details. The arc
        /// centres are derived from Center, Axis, Length and Width.
        /// </summary>
        public SlotFeature(Point3D center, Vector3D axis, SpatialVector3d normal, double length, double width)
        {
            try
            {
                Initialize();
                Center = center.Copy();
                Axis = axis.Copy();
                Length = length;
                ApexLength = length + width;
                Width = width;
                Normal = normal.Copy();
                // Same derivation order as the overload above. A null Axis throws inside
                // CalculateCircleCenters, which logs it there and leaves both arc centres null.
                CalculateCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the slot from the two arc centres, and Center becomes their midpoint. Length and
        /// Width are stored as given and are not compared with the distance between the centres.
        /// </summary>
        public SlotFeature(FeatureDetails featureDetails, Point3D center1, Point3D center2, Vector3D axis, SpatialVector3d normal, double length, double width) : base(featureDetails)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Length = length;
                ApexLength = length + width;
                Width = width;
                Axis = axis.Copy();
                Normal = normal.Copy();
                // Runs after both arc centres are assigned. If either is null, Center stays null.
                CalculateSlotCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the previous overload, without feature details for the base class.
        /// </summary>
        public SlotFeature(Point3D center1, Point3D center2, Vector3D axis, SpatialVector3d normal, double length, double width)
        {
            try
            {
                Initialize();
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Length = length;
                ApexLength = length + width;
                Width = width;
                Axis = axis.Copy();
                Normal = normal.Copy();
                CalculateSlotCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies a Slot value's coordinate fields one by one into this model's point and vector
        /// types, then derives Center from the two arc centres. A null Slot throws on the first
        /// read and leaves every member at its Initialize default.
        /// </summary>
        public SlotFeature(FeatureDetails featureDetails, Slot Slot) : base(featureDetails)
        {
            try
            {
                Initialize();

                CircleCenter1 = new Point3D(Slot.center1.x, Slot.center1.y, Slot.center1.z);
                CircleCenter2 = new Point3D(Slot.center2.x, Slot.center2.y, Slot.center2.z);
                Length = Slot.length;
                ApexLength = Slot.length + Slot.width;
                Width = Slot.width;
                Axis = new Vector3D(Slot.axis.x, Slot.axis.y, Slot.axis.z);
                // The normal's components are first wrapped in a Point3D, which then builds the
                // SpatialVector3d.
                Normal = new SpatialVector3d(new Point3D(Slot.normal.x, Slot.normal.y, Slot.normal.z));
                CalculateSlotCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same conversion as the previous constructor, followed by the fit statistics.
        /// </summary>
        public SlotFeature(FeatureDetails featureDetails, Slot Slot, FeatureStatistics stats) : base(featureDetails)
        {
            try
            {
                Initialize();

                CircleCenter1 = new Point3D(Slot.center1.x, Slot.center1.y, Slot.center1.z);
                CircleCenter2 = new Point3D(Slot.center2.x, Slot.center2.y, Slot.center2.z);
                Length = Slot.length;
                ApexLength = Slot.length + Slot.width;
                Width = Slot.width;
                Axis = new Vector3D(Slot.axis.x, Slot.axis.y, Slot.axis.z);
                Normal = new SpatialVector3d(new Point3D(Slot.normal.x, Slot.normal.y, Slot.normal.z));
                CalculateSlotCenter();
                // Runs last, so if reading the slot geometry throws, the statistics are never
                // applied.
                UpdateFeatureStats(stats.rmsError, stats.minDeviation, stats.maxDeviation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Resets all geometry to null or zero and rebuilds the annotation field map. Every
        /// constructor calls it first, so each one starts from the same state.
        /// </summary>
        private void Initialize()
        {
            try
            {
                CircleCenter1 = null;
                CircleCenter2 = null;
                Center = null;

                Length = 0;
                ApexLength = 0;
                Width = 0;
                Axis = null;
                Normal = null;
                InitializeAnnotationFields();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Update Slot information with ICenter, IAxis, INormal, IWidth and ILength instances
        /// </summary>
        public void UpdateFeature(Point3D center, Vector3D axis, SpatialVector3d normal, double length, double width)
        {
            try
            {
                // Center keeps the caller's Point3D object itself, with no Copy, unlike Axis and
                // Normal, so the caller and this slot share it.
                Center = center;
                Length = length;
                ApexLength = length + width;
                Width = width;
                Axis = axis.Copy();
                Normal = normal.Copy();
                // The old arc centres are not cleared first. If Center is null they keep their
                // previous values and may no longer match the rest of the geometry.
                CalculateCircleCenters();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Arc-centre form of the update. Center is recomputed as their midpoint at the end.
        /// </summary>
        public void UpdateFeature(Point3D center1, Point3D center2, Vector3D axis, SpatialVector3d normal, double length, double width)
        {
            try
            {
                CircleCenter1 = center1.Copy();
                CircleCenter2 = center2.Copy();
                Length = length;
                ApexLength = length + width;
                Width = width;
                Axis = axis.Copy();
                Normal = normal.Copy();
                CalculateSlotCenter();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Changes both Width and Length by twice the offset, i.e. by the offset on each side;
        /// reverse shrinks instead of grows. Example: Width 4, Length 10 and offset 0.5 give 5 and
        /// 11, and ApexLength 16. Center and the arc centres do not move. Passing updateOffset
        /// false lets the Reverse method apply a correction without overwriting the recorded
        /// offset.
        /// </summary>
        public override void ApplyRadialOffset(double offset, bool reverse, bool updateOffset = true) // In this case, radialOffset means the increaser in two directions
        {
            try
            {
                if (reverse)
                {
                    Width -= 2.0 * offset;
                    Length -= 2.0 * offset;
                }
                else
                {
                    Width += 2.0 * offset;
                    Length += 2.0 * offset;
                }
                // Recomputed so that ApexLength still equals Length + Width after the change.
                ApexLength = Length + Width;
                if (updateOffset)
                    FeatureProperties.UpdateRadialOffset(offset);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Translates Center and both arc centres by offset times Normal, toward -Normal when
        /// reverse is set; Length, Width and Axis are untouched. Example: with Normal (0,0,1) and
        /// offset 2, a centre at z = 5 moves to z = 7. A throw partway, e.g. on a null arc centre,
        /// leaves the earlier points moved and the offset unrecorded.
        /// </summary>
        public override void ApplyPlanarOffset(double offset, bool reverse, bool UpdateOffset = true)
        {
            try
            {
                if (reverse)
                {
                    Center = (Center.ToMathVector - Normal.ToMathVector() * offset).ToPoint;
                    CircleCenter1 = (CircleCenter1.ToMathVector - Normal.ToMathVector() * offset).ToPoint;
                    CircleCenter2 = (CircleCenter2.ToMathVector - Normal.ToMathVector() * offset).ToPoint;
                }
                else
                {
                    Center = (Center.ToMathVector + Normal.ToMathVector() * offset).ToPoint;
                    CircleCenter1 = (CircleCenter1.ToMathVector + Normal.ToMathVector() * offset).ToPoint;
                    CircleCenter2 = (CircleCenter2.ToMathVector + Normal.ToMathVector() * offset).ToPoint;
                }
                if (UpdateOffset)
                    FeatureProperties.UpdatePlanarOffset(offset);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Component-wise midpoint, e.g. arc centres (0,0,0) and (6,0,0) give (3,0,0). Center is
        /// left unchanged while either arc centre is null.
        /// </summary>
        private void CalculateSlotCenter()
        {
            try
            {
                if (CircleCenter1 == null || CircleCenter2 == null)
                    return;
                Center = new Point3D((CircleCenter1.X + CircleCenter2.X) / 2.0, (CircleCenter1.Y + CircleCenter2.Y) / 2.0, (CircleCenter1.Z + CircleCenter2.Z) / 2.0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places the arc centres symmetrically about Center along Axis. Axis is divided by its own
        /// magnitude first, so only its direction counts. Each centre sits (Length - Width) / 2
        /// from Center: Length 10, Width 4 and Axis (2,0,0) give magnitude 2, vector 1.5 * (2,0,0)
        /// = (3,0,0), so CircleCenter1 = Center - (3,0,0) and CircleCenter2 = Center + (3,0,0). A
        /// zero Axis makes the coordinates non-finite rather than throwing.
        /// </summary>
        private void CalculateCircleCenters()
        {
            try
            {
                if (Center == null)
                    return;

                var vector = (Length - Width) / 2.0 / Math.Sqrt(Math.Pow(Axis.x, 2.0) + Math.Pow(Axis.y, 2.0) + Math.Pow(Axis.z, 2.0)) * Axis;
                var point = new Point3D(vector.x, vector.y, vector.z);
                // CircleCenter1 is always on the -Axis side of Center and CircleCenter2 on the
                // +Axis side.
                CircleCenter1 = Center - point;
                CircleCenter2 = Center + point;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Returns six outline points for drawing, three per arc: the two side points along
        /// ±(Normal × Axis) and one end point along Axis. Arc 1's end point is toward -Axis and arc
        /// 2's toward +Axis. Each offset vector is scaled by Width / 2 + radiusOffset. The order is
        /// arc 1 sides then its end, then arc 2 sides then its end. Returns null, not an empty
        /// list, while either arc centre is null or if building the list throws.
        /// </summary>
        public List<Point3D> CalculatePointOnTheSlotToGenerateViz(double radiusOffset = 0)
        {
            List<Point3D> slotPoints = null;
            try
            {
                if (CircleCenter1 == null || CircleCenter2 == null)
                    return slotPoints;

                // pn is perpendicular to both Normal and Axis, so it points across the slot's
                // width.
                var pn = Normal.Cross(Axis);

                slotPoints = new List<Point3D> {
                        // Arcs
                        new Point3D(CircleCenter1.X + pn.X * (Width / 2 + radiusOffset),CircleCenter1.Y + pn.Y * (Width / 2 + radiusOffset),CircleCenter1.Z + pn.Z * (Width / 2 + radiusOffset)),
                        new Point3D(CircleCenter1.X - pn.X * (Width / 2 + radiusOffset),CircleCenter1.Y - pn.Y * (Width / 2 + radiusOffset),CircleCenter1.Z - pn.Z * (Width / 2 + radiusOffset)),
                        new Point3D(CircleCenter1.X - Axis.x * (Width / 2 + radiusOffset), CircleCenter1.Y - Axis.y * (Width / 2 + radiusOffset), CircleCenter1.Z - Axis.z * (Width / 2 + radiusOffset)),

                        new Point3D(CircleCenter2.X + pn.X * (Width / 2 + radiusOffset),CircleCenter2.Y + pn.Y * (Width / 2 + radiusOffset),CircleCenter2.Z + pn.Z * (Width / 2 + radiusOffset)),
                        new Point3D(CircleCenter2.X - pn.X * (Width / 2 + radiusOffset),CircleCenter2.Y - pn.Y * (Width / 2 + radiusOffset),CircleCenter2.Z - pn.Z * (Width / 2 + radiusOffset)),
                        new Point3D(CircleCenter2.X + Axis.x * (Width / 2 + radiusOffset), CircleCenter2.Y + Axis.y * (Width / 2 + radiusOffset), CircleCenter2.Z + Axis.z * (Width / 2 + radiusOffset)),
                    };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return slotPoints;
        }

        /// <summary>
        /// Samples numPoints points evenly around center in X and Y, with angleStep = 2π /
        /// numPoints. Example: 4 points of radius 2 around X = 1, Y = 1 land at about (3,1), (1,3),
        /// (-1,1) and (1,-1). A numPoints of zero or less runs no iterations and returns an empty
        /// list.
        /// </summary>
        public List<Point3D> CalculateCirclePoints(Point3D center, double radius, int numPoints)
        {
            List<Point3D> circlePoints = new List<Point3D>();
            try
            {
                double angleStep = (2 * Math.PI) / numPoints;

                for (int i = 0; i < numPoints; i++)
                {
                    double angle = i * angleStep;
                    double x = center.X + radius * Math.Cos(angle);
                    double y = center.Y + radius * Math.Sin(angle);

                    // center is added and then subtracted again, so Z is the dot product of (x, y,
                    // 0) with Normal. With Normal (0,0,1) it comes out as 0 for every point.
                    var planeZ = Vector3D.Dot(center.ToMathVector + new Vector3D(x, y, 0) - center.ToMathVector, Normal.ToMathVector());



                    circlePoints.Add(new Point3D { X = x, Y = y, Z = planeZ });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return circlePoints;
        }

        /// <summary>
        /// Returns one point per arc. Each is offset from its arc centre across the width, +pn for
        /// arc 1 and -pn for arc 2, by Width / 2 + radiusOffset, and along +Axis by Length / 2 +
        /// radiusOffset. Unlike the drawing helper above, it returns an empty list rather than null
        /// when either arc centre is null, and also when building the points throws.
        /// </summary>
        public List<Point3D> CalculateSlotsBoundaryPoints(double radiusOffset = 0)
        {
            List<Point3D> boundPoints = new List<Point3D>();
            try
            {
                if (CircleCenter1 == null || CircleCenter2 == null)
                    return boundPoints;

                var pn = Normal.Cross(Axis);
                boundPoints = new List<Point3D> {
                        // Arcs
                        new Point3D(CircleCenter1.X + pn.X * (Width / 2 + radiusOffset) + Axis.x * (Length / 2 + radiusOffset),CircleCenter1.Y + pn.Y * (Width / 2 + radiusOffset) + Axis.y * (Length / 2 + radiusOffset),CircleCenter1.Z + pn.Z * (Width / 2 + radiusOffset)+ Axis.z * (Length / 2 + radiusOffset)),
                        new Point3D(CircleCenter2.X - pn.X * (Width / 2 + radiusOffset) + Axis.x * (Length / 2 + radiusOffset),CircleCenter2.Y - pn.Y * (Width / 2 + radiusOffset) + Axis.y * (Length / 2 + radiusOffset),CircleCenter2.Z - pn.Z * (Width / 2 + radiusOffset) + Axis.z * (Length / 2 + radiusOffset)),
                    };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return boundPoints;
        }

        /// <summary>
        /// Builds one delimited line: feature name, centre X/Y/Z in the selected length unit,
        /// normal, axis, ApexLength, then width. Values are read from the object ConvertToCoordNew
        /// returns for the active coordinate frame. Normal and axis components are written in
        /// fixed-point with the display precision and without unit conversion, or as three zeros
        /// when absent. Any exception, such as a null Center, makes this return an empty string.
        /// </summary>
        public override string AllToString(string delimiter)
        {
            string headerLine = string.Empty;
            try
            {
                var Slot_ = (SlotFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                string axisStr = "";
                if (Axis != null)
                    axisStr = delimiter + Slot_.Axis.x.ToString("F" + MPSettings.DisplayPrecision.ToString()) + delimiter + Slot_.Axis.y.ToString("F" + MPSettings.DisplayPrecision.ToString()) + delimiter + Slot_.Axis.z.ToString("F" + MPSettings.DisplayPrecision.ToString());
                else axisStr = delimiter + "0" + delimiter + "0" + delimiter + "0";
                string normalStr = "";
                if (Normal != null)
                    normalStr = delimiter + Slot_.Normal.X.ToString("F" + MPSettings.DisplayPrecision.ToString()) + delimiter + Slot_.Normal.Y.ToString("F" + MPSettings.DisplayPrecision.ToString()) + delimiter + Slot_.Normal.Z.ToString("F" + MPSettings.DisplayPrecision.ToString());
                else normalStr = delimiter + "0" + delimiter + "0" + delimiter + "0";
                headerLine = FeatureDetails.FeatureName +
                             delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.X) +
                             delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.Y) +
                             delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.Z) +
                             delimiter + normalStr + delimiter + axisStr +
                             delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.ApexLength) +
                             delimiter + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Width);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return headerLine;
        }

        /// <summary>
        /// Lists the frame-converted values one per line: centre, then normal and axis as I/J/K
        /// when present, ApexLength labelled as the length, width, and RMS only for measured
        /// features. A null Center returns the empty collection before any conversion. A throw
        /// partway returns the lines added so far.
        /// </summary>
        public override ObservableCollection<string> AllToStringCollection()
        {
            ObservableCollection<string> collection = new ObservableCollection<string>();
            try
            {
                if (Center == null)
                    return collection;
                var Slot_ = (SlotFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                collection.Add(Resources.Center + " " + "X" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.X));
                collection.Add(Resources.Center + " " + "Y" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.Y));
                collection.Add(Resources.Center + " " + "Z" + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Center.Z));
                // Fixed-point format with DisplayPrecision decimals. Example: precision 3 gives
                // "F3", so 0.5 prints as 0.500 with the current culture's decimal separator.
                string format = "F" + MPSettings.DisplayPrecision.ToString();
                if (Normal != null)
                {
                    collection.Add(Resources.Normal + " " + "I" + ": " + Slot_.Normal.X.ToString(format));
                    collection.Add(Resources.Normal + " " + "J" + ": " + Slot_.Normal.Y.ToString(format));
                    collection.Add(Resources.Normal + " " + "K" + ": " + Slot_.Normal.Z.ToString(format));
                }
                if (Axis != null)
                {
                    collection.Add(Resources.Axis + " " + "I" + ": " + Slot_.Axis.x.ToString(format));
                    collection.Add(Resources.Axis + " " + "J" + ": " + Slot_.Axis.y.ToString(format));
                    collection.Add(Resources.Axis + " " + "K" + ": " + Slot_.Axis.z.ToString(format));
                }
                collection.Add(Resources.Length + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.ApexLength));
                collection.Add(Resources.Width + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(Slot_.Width));

                if (FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    collection.Add(Resources.ReportRMS + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureDetails.RMS));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return collection;
        }

        /// <summary>
        /// With no weather entries, only the creation time is listed.
        /// </summary>
        public override ObservableCollection<string> CollectionInfoToString()
        {
            ObservableCollection<string> collection = new ObservableCollection<string>();
            try
            {
                // 1. weather
                if (WeatherData.Count != 0)
                {
                    // Only the first weather entry is listed. The values are not lengths, so
                    // they are shown unconverted.
                    string format = "F" + MPSettings.DisplayPrecision.ToString();
                    collection.Add($"{Resources.BodyTemperature}: {WeatherData[0].BodyTemperature.ToString(format)}");
                    collection.Add($"{Resources.AirTemperature}: {WeatherData[0].AirTemperature.ToString(format)}");
                    collection.Add($"{Resources.DialogueAirPressure}: {WeatherData[0].AirPressure.ToString(format)}");
                    collection.Add($"{Resources.AirHumidity}: {WeatherData[0].AirHumdity.ToString(format)}");
                }

                // 4. Time stamp
                var cultureInfo = new CultureInfo(CultureInfo.CurrentCulture.IetfLanguageTag);
                collection.Add(Resources.ReportCreationTime + ": " + CreationTime.ToString(cultureInfo));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return collection;
        }

        /// <summary>
        /// Returns the recorded radial offset as one converted string, or an empty collection when
        /// the offset is exactly zero. An empty result therefore means no radial offset.
        /// </summary>
        public override ObservableCollection<string> RadialOffsetInfoToString()
        {
            ObservableCollection<string> radialOffsetStrings = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.RadialOffset != 0)
                    radialOffsetStrings.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.RadialOffset));
                return radialOffsetStrings;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return radialOffsetStrings;
        }

        /// <summary>
        /// Same pattern for the planar offset, with an empty collection meaning it is exactly zero.
        /// </summary>
        public override ObservableCollection<string> PlanarOffsetInfoToString()
        {
            ObservableCollection<string> planeOffsetStrings = new ObservableCollection<string>();
            try
            {
                if (FeatureProperties.Offsets.PlanarOffset != 0)
                    planeOffsetStrings.Add(UnitsConverter.ConvertToSelectedLengthUnitAndToString(FeatureProperties.Offsets.PlanarOffset));
                return planeOffsetStrings;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return planeOffsetStrings;
        }

        /// <summary>
        /// Builds report rows as (feature name, property, label, this value, other value) tuples,
        /// one block per property that the Slot report template switches on. These values are this
        /// slot's own members, not converted to the active frame, and ApexLength fills the Length
        /// row.
        /// </summary>
        public override List<(string, ReportItemProperty, string, string, string)> GenerateReportDetails()
        {
            List<(string, ReportItemProperty, string, string, string)> stringDataList = new List<(string, ReportItemProperty, string, string, string)>();
            try
            {
                // 1. Get report fields
                var reportFields = ReportSettingsViewModel.ReportTemplates[ReportItemType.Slot];
                string format = "F" + MPSettings.DisplayPrecision.ToString();
                // 2. Get selected fields
                if (reportFields != null)
                {
                    // Nominal versus measured is decided only by whether any corresponding
                    // features exist. In the nominal case the last tuple column is left null.
                    if (CorrespondingNominalOrMeasuredFeatures.Count == 0)
                    {
                        // If feature is nominal
                        // Generate report items

                        if (reportFields.ContainsKey(ReportItemProperty.Center) && reportFields[ReportItemProperty.Center])
                        {
                            stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Resources.Center + " X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Resources.Center + " Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Center, Resources.Center + " Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), null),
                            });
                        }

                        if (reportFields.ContainsKey(ReportItemProperty.Normal) && reportFields[ReportItemProperty.Normal])
                        {
                            stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Resources.Normal + " I", Normal.X.ToString(format), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Resources.Normal + " J", Normal.Y.ToString(format), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Normal, Resources.Normal + " K", Normal.Z.ToString(format), null),
                            });
                        }

                        if (reportFields.ContainsKey(ReportItemProperty.Axis) && reportFields[ReportItemProperty.Axis])
                        {
                            stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " I", Axis.x.ToString(format), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " J", Axis.y.ToString(format), null),
                                (FeatureDetails.FeatureName, ReportItemProperty.Axis, Resources.Axis + " K", Axis.z.ToString(format), null),
                            });
                        }

                        if (reportFields.ContainsKey(ReportItemProperty.Length) && reportFields[ReportItemProperty.Length])
                        {
                            stringDataList.Add((FeatureDetails.FeatureName, ReportItemProperty.Length, Resources.Length, UnitsConverter.ConvertToSelectedLengthUnitAndToString(ApexLength), null));
                        }

                        if (reportFields.ContainsKey(ReportItemProperty.Width) && reportFields[ReportItemProperty.Width])
                        {
                            stringDataList.Add((FeatureDetails.FeatureName, ReportItemProperty.Width, Resources.Width, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Width), null));
                        }

                        // Generate frontal items
                        stringDataList.AddRange(GenerateLastReportDetails(this));
                    }
                    else
                    {
                        // If feature is measured
                        // Generate comparison items
                        foreach (SlotFeature featureBase in CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            // Combine two feature names
                            string featureName = FeatureDetails.FeatureName + " ; " + featureBase.FeatureDetails.FeatureName;

                            // Add fields in the order in the viewModel
                            if (reportFields.ContainsKey(ReportItemProperty.Center) && reportFields[ReportItemProperty.Center])
                            {
                                // One block per corresponding feature, named "this ; other", with
                                // the other feature's value in the last column. The loop casts
                                // each feature to SlotFeature, so a feature of any other type
                                // throws and the whole report comes back empty.
                                stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (featureName, ReportItemProperty.Center, Resources.Center + " X", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.X), UnitsConverter.ConvertToSelectedLengthUnitAndToString(featureBase.Center.X)),
                                (featureName, ReportItemProperty.Center, Resources.Center + " Y", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Y), UnitsConverter.ConvertToSelectedLengthUnitAndToString(featureBase.Center.Y)),
                                (featureName, ReportItemProperty.Center, Resources.Center + " Z", UnitsConverter.ConvertToSelectedLengthUnitAndToString(Center.Z), UnitsConverter.ConvertToSelectedLengthUnitAndToString(featureBase.Center.Z)),
                            });
                            }

                            if (reportFields.ContainsKey(ReportItemProperty.Normal) && reportFields[ReportItemProperty.Normal])
                            {
                                stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (featureName, ReportItemProperty.Normal, Resources.Normal + " I", Normal.X.ToString(format), featureBase.Normal.X.ToString(format)),
                                (featureName, ReportItemProperty.Normal, Resources.Normal + " J", Normal.Y.ToString(format), featureBase.Normal.Y.ToString(format)),
                                (featureName, ReportItemProperty.Normal, Resources.Normal + " K", Normal.Z.ToString(format), featureBase.Normal.Z.ToString(format)),
                            });
                            }

                            if (reportFields.ContainsKey(ReportItemProperty.Axis) && reportFields[ReportItemProperty.Axis])
                            {
                                stringDataList.AddRange(new List<(string, ReportItemProperty, string, string, string)>
                            {
                                (featureName, ReportItemProperty.Axis, Resources.Axis + " I", Axis.x.ToString(format), featureBase.Axis.x.ToString(format)),
                                (featureName, ReportItemProperty.Axis, Resources.Axis + " J", Axis.y.ToString(format), featureBase.Axis.y.ToString(format)),
                                (featureName, ReportItemProperty.Axis, Resources.Axis + " K", Axis.z.ToString(format), featureBase.Axis.z.ToString(format)),
                            });
                            }

                            if (reportFields.ContainsKey(ReportItemProperty.Length) && reportFields[ReportItemProperty.Length])
                            {
                                // Both columns use ApexLength, so the comparison uses the same
                                // length definition as the nominal branch.
                                stringDataList.Add((featureName, ReportItemProperty.Length, Resources.Length, UnitsConverter.ConvertToSelectedLengthUnitAndToString(ApexLength), UnitsConverter.ConvertToSelectedLengthUnitAndToString(featureBase.ApexLength)));
                            }

                            if (reportFields.ContainsKey(ReportItemProperty.Width) && reportFields[ReportItemProperty.Width])
                            {
                                stringDataList.Add((featureName, ReportItemProperty.Width, Resources.Width, UnitsConverter.ConvertToSelectedLengthUnitAndToString(Width), UnitsConverter.ConvertToSelectedLengthUnitAndToString(featureBase.Width)));
                            }

                            // Generate frontal items
                            stringDataList.AddRange(GenerateLastReportDetails(featureBase));
                        }
                    }
                    // Swap two columns if feature is measured
                    ReverseReportDetailsIfMeasured(ref stringDataList);

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Replacing the list means any failure yields an empty report rather than a
                // truncated one.
                stringDataList = new List<(string, ReportItemProperty, string, string, string)>();
            }
            return stringDataList;
        }

        /// <summary>
        /// Raw numeric values for geometry checks, keyed by property: three components for centre,
        /// normal and axis, and one value each for Length, Width and RMS. The Length entry is the
        /// stored Length, not ApexLength. Returns null when reading any member throws, e.g. a null
        /// Center.
        /// </summary>
        public override Dictionary<ReportItemProperty, List<double>> GenerateGeometryControlProperties()
        {
            try
            {
                return new Dictionary<ReportItemProperty, List<double>>
                {
                    { ReportItemProperty.Center, new List<double>(3){Center.X, Center.Y, Center.Z} },
                    { ReportItemProperty.Normal, new List<double>(3){Normal.X, Normal.Y, Normal.Z} },
                    { ReportItemProperty.Axis, new List<double>(3){Axis.x, Axis.y, Axis.z} },
                    { ReportItemProperty.Length, new List<double>(1){Length} },
                    { ReportItemProperty.Width, new List<double>(1){Width} },
                    { ReportItemProperty.RMS, new List<double>(1){FeatureDetails.RMS} },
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
        /// Collects (property, label, value, comparison value) entries for the annotation fields
        /// that are switched on and passes them to SetFeatureAnnotation at keyToInsert. Values come
        /// from this slot converted to the active frame. Comparison values come from the first
        /// corresponding feature, converted the same way, or are 0 when there is none. Length and
        /// Width here are the converted Length and Width, not ApexLength.
        /// </summary>
        public override void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true)
        {
            try
            {
                // Rebuilt when null so the ContainsKey checks below cannot throw on a missing map.
                if (AnnotationFields == null)
                    InitializeAnnotationFields();

                // Fill annotation content according to the defined keys
                List<(ReportItemProperty, string, double, double)> nameAndValue = new List<(ReportItemProperty, string, double, double)>();
                // Convert current feature to current coord
                var slotInfo = (SlotFeature)ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);

                // If feature is measured
                var slotCorr = CorrespondingNominalOrMeasuredFeatures.Count > 0 ? (SlotFeature)CorrespondingNominalOrMeasuredFeatures.First().Value.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) : null;

                // Add fields in the order in the viewModel
                if (AnnotationFields.ContainsKey(ReportItemProperty.Center) && AnnotationFields[ReportItemProperty.Center])
                {
                    // The centre comparison calls GetCenter on the converted match, i.e. its
                    // arc-centre midpoint, not its Center member. Only the first corresponding
                    // feature is ever compared.
                    nameAndValue.AddRange(new List<(ReportItemProperty, string, double, double)>
                        {
                            (ReportItemProperty.Center, "X", slotInfo.Center.X, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.GetCenter().X : 0)),
                            (ReportItemProperty.Center, "Y", slotInfo.Center.Y, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.GetCenter().Y : 0)),
                            (ReportItemProperty.Center, "Z", slotInfo.Center.Z, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.GetCenter().Z : 0)),
                        });
                }

                if (AnnotationFields.ContainsKey(ReportItemProperty.Normal) && AnnotationFields[ReportItemProperty.Normal])
                {
                    nameAndValue.AddRange(new List<(ReportItemProperty, string, double, double)>
                        {
                          (ReportItemProperty.Center, Resources.Normal + " I", slotInfo.Normal.X, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Normal.X : 0)),
                          (ReportItemProperty.Center, Resources.Normal + " J", slotInfo.Normal.Y, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Normal.Y : 0)),
                          (ReportItemProperty.Center, Resources.Normal + " K", slotInfo.Normal.Z, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Normal.Z : 0)),
                        });
                }

                if (AnnotationFields.ContainsKey(ReportItemProperty.Axis) && AnnotationFields[ReportItemProperty.Axis])
                {
                    nameAndValue.AddRange(new List<(ReportItemProperty, string, double, double)>
                        {
                            (ReportItemProperty.Center, Resources.Axis + " I", slotInfo.Axis.x, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Axis.x : 0)),
                            (ReportItemProperty.Center, Resources.Axis + " J", slotInfo.Axis.y, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Axis.y : 0)),
                            (ReportItemProperty.Center, Resources.Axis + " K", slotInfo.Axis.z, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Axis.z : 0)),
                        });
                }

                if (AnnotationFields.ContainsKey(ReportItemProperty.Length) && AnnotationFields[ReportItemProperty.Length])
                    nameAndValue.Add((ReportItemProperty.Length, Resources.Length, slotInfo.Length, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Length : 0)));

                if (AnnotationFields.ContainsKey(ReportItemProperty.Width) && AnnotationFields[ReportItemProperty.Width])
                    nameAndValue.Add((ReportItemProperty.Width, Resources.Width, slotInfo.Width, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.Width : 0)));

                if (AnnotationFields.ContainsKey(ReportItemProperty.RMS) && AnnotationFields[ReportItemProperty.RMS])
                    nameAndValue.Add((ReportItemProperty.RMS, Resources.ReportRMS, slotInfo.FeatureDetails.RMS, (CorrespondingNominalOrMeasuredFeatures.Count > 0 ? slotCorr.FeatureDetails.RMS : 0)));

                // Receives this slot itself, not the converted object, along with the collected
                // entries and the updateLocation flag.
                VisualizeUtilities.SetFeatureAnnotation(keyToInsert, this, nameAndValue, updateLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Recomputes the midpoint of the arc centres on every call instead of returning Center.
        /// The two can differ after SetCenter, which does not move the arc centres. There is no try
        /// block, so a null arc centre throws to the caller.
        /// </summary>
        public override Point3D GetCenter()
        {
            return new Point3D((CircleCenter1.X + CircleCenter2.X) / 2.0, (CircleCenter1.Y + CircleCenter2.Y) / 2.0, (CircleCenter1.Z + CircleCenter2.Z) / 2.0);
        }

        /// <summary>
        /// Returns the result of Copy(). A null Normal throws to the caller because there is no try
        /// block.
        /// </summary>
        public override SpatialVector3d GetNormal()
        {
            return Normal.Copy();
        }

        /// <summary>
        /// Returns the result of Copy(). A null Axis throws to the caller because there is no try
        /// block.
        /// </summary>
        public override Vector3D GetAxis()
        {
            return Axis.Copy();
        }

        /// <summary>
        /// Plane through Center with Normal, built anew on each read. Null members go straight to
        /// the Plane3d constructor.
        /// </summary>
        public Plane3d ToPlane => new Plane3d(Center, Normal);

        /// <summary>
        /// Mirroring is reported as unsupported, and the slot is left unchanged.
        /// </summary>
        public override MPError.ErrorCode MirrorFeature(Plane3d plane)
        {
            return MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
        }
        /// <summary>
        /// Set the length of the slot
        /// </summary>
        /// <param name="length"></param>
        public void SetLength(float length)
        {
            try
            {
                // Only Length changes. ApexLength and the arc centres keep their old values, so
                // ApexLength no longer equals Length + Width until UpdateFeature or
                // ApplyRadialOffset runs. The float widens to double without loss.
                Length = length;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Set the width of the slot
        /// </summary>
        /// <param name="width"></param>
        public void SetWidth(float width)
        {
            try
            {
                // Only Width changes. ApexLength and the arc centres keep their old values, as
                // with SetLength.
                Width = width;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public override void SetCenter(Point3D p)
        {
            try
            {
                // Stores p itself, with no Copy, and leaves the arc centres where they were.
                // GetCenter, which uses the arc centres, may then disagree with Center.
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
                // Stores a itself, with no Copy. The arc centres are not re-derived from the new
                // axis.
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
                // Stores n itself, with no Copy. Nothing derived from the normal is recomputed.
                Normal = n;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Calls each non-null point's and direction's own conversion for alignmentFrame. Returns
        /// true only when no step threw; a throw partway leaves the earlier members converted and
        /// the later ones not.
        /// </summary>
        public override bool ConvertToFrame(AlignmentFrame alignmentFrame)
        {
            bool flag = false;
            try
            {
                CircleCenter1?.ConvertToFrame(alignmentFrame);
                CircleCenter2?.ConvertToFrame(alignmentFrame);
                Center?.ConvertToFrame(alignmentFrame);
                Normal?.RotateToThisFrame(alignmentFrame);
                Axis?.RotateToThisFrame(alignmentFrame);
                flag = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return flag;
        }

        public override void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                // The frame name is recorded before any conversion, so it changes even if a later
                // member conversion throws.
                CoordinateFrameName = coordinateFrame.DisplayName;
                CircleCenter1?.ConvertToCoord(coordinateFrame);
                CircleCenter2?.ConvertToCoord(coordinateFrame);
                Center?.ConvertToCoord(coordinateFrame);
                Normal?.ConvertToCoord(coordinateFrame);
                Axis?.ConvertToCoord(coordinateFrame);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Distance from Center to p minus the smaller of Length and Width. Example: Center
        /// (0,0,0), p (3,4,0), Length 10 and Width 4 give 5 - 4 = 1. There is no try block, so a
        /// null Center or p throws to the caller.
        /// </summary>
        public override double DistanceTo(Point3D p)
        {
            return Math.Sqrt((Center.X - p.X) * (Center.X - p.X) + (Center.Y - p.Y) * (Center.Y - p.Y) + (Center.Z - p.Z) * (Center.Z - p.Z)) - Math.Min(Length, Width);
        }

        /// <summary>
        /// Returns one deviation per input point, in input order, after taking out the recorded
        /// planar and radial offsets. Points beyond either arc centre along the centre line are
        /// measured to the nearer arc edge. Points between the centres are measured to the slot's
        /// straight side. A throw partway returns the entries computed so far.
        /// </summary>
        public List<double> PointCloudDistance(List<Point3D> points)
        {
            List<double> dists = new List<double>();
            try
            {
                foreach (Point3D q in points)
                {
                    // Apply inverse planar offset to q
                    Point3D p = new Point3D();
                    if (FeatureProperties.Offsets.PlanarDirection)
                    {
                        p = (q.ToMathVector - (Normal.ToMathVector() * FeatureProperties.Offsets.PlanarOffset)).ToPoint;
                    }
                    else
                    {
                        p = (q.ToMathVector + (Normal.ToMathVector() * FeatureProperties.Offsets.PlanarOffset)).ToPoint;
                    }

                    Vector3D CenToPoint = new Vector3D(p.X - Center.X, p.Y - Center.Y, p.Z - Center.Z);
                    double normalComp = Math.Abs(CenToPoint.Dot(Normal.ToMathVector()));

                    Vector3D ProjPoint = new Vector3D(p.X - normalComp * Normal.X, p.Y - normalComp * Normal.Y, p.Z - normalComp * Normal.Z);
                    // Distance to each arc edge: the distance to that arc's centre minus the arc
                    // radius Width / 2, negative inside the arc.
                    double PointDistToCircle1 = ProjPoint.Distance(CircleCenter1.ToMathVector) - Width / 2.0;
                    double PointDistToCircle2 = ProjPoint.Distance(CircleCenter2.ToMathVector) - Width / 2.0;

                    // Unit vector from CircleCenter2 to CircleCenter1. Coincident arc centres
                    // divide by zero here and make it non-finite.
                    Vector3D LineAxis = (CircleCenter1.ToMathVector - CircleCenter2.ToMathVector) / CircleCenter2.ToMathVector.Distance(CircleCenter1.ToMathVector);
                    Vector3D vectorFromCenter = new Vector3D(p.X - CircleCenter2.X, p.Y - CircleCenter2.Y, p.Z - CircleCenter2.Z);

                    Vector3D c1to = p.ToMathVector - CircleCenter2.ToMathVector;
                    Vector3D c1c2 = CircleCenter1.ToMathVector - CircleCenter2.ToMathVector;
                    // comp is the projection of p - CircleCenter2 onto the centre line, so
                    // CircleCenter2 + comp is the foot of the perpendicular. The side distance is
                    // the gap from that foot to ProjPoint minus the half-width, taken as absolute,
                    // then minus RadialOffset. Example: centres (0,0,0) and (6,0,0), Width 4,
                    // Normal (0,0,1), p (3,5,0), no offsets: foot (3,0,0), so 5 - 2 = 3.
                    Vector3D comp = (c1to.Dot(c1c2) / c1c2.Dot(c1c2) * c1c2);
                    double distance = Math.Abs((CircleCenter2.ToMathVector + comp).ToPoint.DistanceTo(ProjPoint.ToPoint) - Width / 2.0) - FeatureProperties.Offsets.RadialOffset;


                    Vector3D v2 = new Vector3D(ProjPoint.x - CircleCenter1.X, ProjPoint.y - CircleCenter1.Y, ProjPoint.z - CircleCenter1.Z);
                    // End-zone test: an angle over 90° between LineAxis and p - CircleCenter2
                    // places p beyond arc 2, and an angle under 90° between LineAxis and ProjPoint
                    // - CircleCenter1 places it beyond arc 1. In either case the smaller arc
                    // distance replaces the side distance. Example with the same slot: p (9,0,0)
                    // lies beyond arc 1 with arc distances 1 and 7, so the result is 1.
                    double projected_distance = (LineAxis.AngleD(vectorFromCenter) > 90) || (LineAxis.AngleD(v2) < 90) ? Math.Abs(Math.Min(PointDistToCircle1, PointDistToCircle2)) - FeatureProperties.Offsets.RadialOffset : distance;
                    dists.Add(projected_distance);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return dists;
        }

        /// <summary>
        /// Flips a recorded radial offset by applying twice its amount in the given direction,
        /// without overwriting the stored amount. Example: an offset of 0.5 applied forward widened
        /// Width by 1; reversing applies 1.0, which removes 2, so Width ends 1 below its unoffset
        /// value. Returns direction as passed, even when the call fails.
        /// </summary>
        public override bool ReverseRadialOffset(bool direction)
        {
            try
            {
                ApplyRadialOffset(FeatureProperties.Offsets.RadialOffset * 2, direction, false);
                FeatureProperties.UpdateRadialOffsetDirection(direction);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return direction;
        }

        /// <summary>
        /// Same for the planar offset: twice the recorded amount moves the points from one side of
        /// their unoffset position to the other. The stored amount is kept, and only its direction
        /// is updated.
        /// </summary>
        public override bool ReversePlanarOffset(bool direction)
        {
            try
            {
                ApplyPlanarOffset(FeatureProperties.Offsets.PlanarOffset * 2, direction, false);
                FeatureProperties.UpdatePlanarOffsetDirection(direction);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return direction;
        }

        public override MPError.ErrorCode DistanceTo(APIFeatureBase p, out double distance)
        {
            // Feature-to-feature distance is not supported, and distance is set to 0 before the
            // error code is returned.
            distance = 0.0;
            return MPError.ErrorCode.MP_OPERATION_NOT_SUPPORTED_ON_THIS_ITEM;
        }

        /// <summary>
        /// A slot always reports itself as not oriented.
        /// </summary>
        public bool IsOriented { get => false; }

        /// <summary>
        /// The radius of the slot's end arcs (half its width) minus the other feature's radius.
        /// </summary>
        public override double RadiusDifference(APIFeatureBase featureBase)
        {
            // Example: Width 4 against a feature of radius 1.5 gives 2 - 1.5 = 0.5.
            return Width / 2 - featureBase.GetRadius();
        }

        /// <summary>
        /// Side of the surface the point lies on, from the sign of DistanceTo: -1 inside, 0 on it (within 1e-6), 1 outside.
        /// </summary>
        internal override int _PointLocation(Point3D p)
        {
            // With the DistanceTo example above (result 1) this returns 1. A result of 5e-7 counts
            // as on the surface and returns 0.
            double d = DistanceTo(p);
            return Math.Abs(d) < 1e-6 ? 0 : Math.Sign(d);
        }
    }
}
