/*
 * Static helpers that drive the HOOPS Visualize scene held by ToolGrid: they add, move and clear
 * segments under ToolGrid.RootSegmentKey, draw a coordinate-frame glyph, restyle the background,
 * export a PNG snapshot and hand point clouds to ExchangeModelProcessor. Segments are found by
 * walking down from the root through names taken from HoopsSegmentKeyIdentifier values, then an
 * item name, and for features and relationships a MODEL child. The matrix methods take 16 doubles,
 * narrow them to floats, and then either replace a segment's modelling matrix or concatenate onto
 * it; most then fit or refresh the view. Most methods catch exceptions, log message and stack
 * trace through LogError.logger, and report failure as false, null or a silent return.
 */
using HPS;
using API.Globals;
using Cylinder = HPS.Cylinder;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using Point = HPS.Point;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Turns an HPS IOResult into a one-line message. FileNotFound and UnableToOpenFile use
        /// only filename, the option, segment, library, version and initialization cases use only
        /// exceptionMessage, and Failure shares the default branch, so any status not listed also
        /// yields the 'Error loading file' text with both filename and message.
        /// </summary>
        private static string GetErrorString(IOResult status, string filename, string exceptionMessage)
        {
            string returnMessage = "";
            switch (status)
            {
                case IOResult.FileNotFound:
                    returnMessage = "Could not locate file " + filename;
                    break;
                case IOResult.UnableToOpenFile:
                    returnMessage = "Unable to open file " + filename;
                    break;
                case IOResult.InvalidOptions:
                    returnMessage = "Invalid options: " + exceptionMessage;
                    break;
                case IOResult.InvalidSegment:
                    returnMessage = "Invalid segment: " + exceptionMessage;
                    break;
                case IOResult.UnableToLoadLibraries:
                    returnMessage = "Unable to load libraries: " + exceptionMessage;
                    break;
                case IOResult.VersionIncompatibility:
                    returnMessage = "Version incompatability: " + exceptionMessage;
                    break;
                case IOResult.InitializationFailed:
                    returnMessage = "Initialization failed: " + exceptionMessage;
                    break;
                case IOResult.UnsupportedFormat:
                    returnMessage = "Unsupported format.";
                    break;
                case IOResult.Canceled:
                    returnMessage = "IO canceled.";
                    break;
                case IOResult.Failure:
                default:
                    returnMessage = "Error loading file " + filename + ":\n\t" + exceptionMessage;
                    break;
            }
            return returnMessage;
        }

        /// <summary>
        /// Inserts one fixed quadrilateral into ROOT/CAD_MODEL/parent_segment_key/sName, turns on
        /// visibility for the listed geometry kinds there, then redraws. The parent level is looked
        /// up with the HPS create-if-not-present flag false, while the sName level passes true and
        /// so is created on demand.
        /// </summary>
        public static void AddPolygon(string sName, string parent_segment_key = "")
        {
            try
            {
                // Without the Sprocket control there is no canvas to draw into, so the call does
                // nothing and logs nothing.
                if (ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                HPS.View view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey graphSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(parent_segment_key, false).Subsegment(sName, true);
                HPS.Point[] points = null;

                // All four corners share y = 1.1811024, x runs from -6.062992 to -5.7480316 and z
                // from -0.31496063 to 0, listed in order around the edge, so the polygon is an
                // axis-aligned rectangle of about 0.315 by 0.315 in a plane of constant y.
                points = new HPS.Point[] { new HPS.Point(-6.062992f, 1.1811024f, -0.31496063f), new HPS.Point(-5.7480316f, 1.1811024f, -0.31496063f), new HPS.Point(-5.7480316f, 1.1811024f, 0.0f), new HPS.Point(-6.062992f, 1.1811024f, 0.0f) };

                HPS.PolygonKit polyKit = new HPS.PolygonKit();
                polyKit.SetPoints(points);

                // Each call inserts another polygon; earlier ones in the same segment stay, so
                // repeated calls stack identical geometry.
                graphSegmentKey.InsertPolygon(polyKit);

                // Visibility is set on this segment itself, so these categories are switched on
                // here for the polygon and anything else under sName.
                graphSegmentKey.GetVisibilityControl()
                               .SetVertices(true)
                               .SetEdges(true)
                               .SetFaces(true)
                               .SetText(true)
                               .SetLines(true)
                               .SetCutFaces(true);
                RefreshHoopsView();
            }
            catch (Exception ee)
            {
                // Failures are only logged; the caller cannot tell whether the polygon was added.
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
        /// <summary>
        /// Restyles the front view's window from the visualize settings: with the gradient flag on,
        /// a right-to-left gradient uses VizBackgroundColor2 as the window color and
        /// VizBackgroundColor1 as the contrast color; otherwise a solid VizBackgroundColor1 is
        /// used. Any exception, including one from a null HoopsSprocketControl, is logged and
        /// swallowed.
        /// </summary>
        public static void ChangeHoopsBackgroundColor()
        {
            try
            {
                if (MPSettings.VisualizeSettings.VizBackgroundGradientColor)
                {
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().GetSubwindowControl().SetBackground(Subwindow.Background.GradientRightToLeft);
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().GetMaterialMappingControl().SetWindowColor(MPSettings.VisualizeSettings.VizBackgroundColor2.GetColorAsHoopsColorRGBAStruct()).SetWindowContrastColor(MPSettings.VisualizeSettings.VizBackgroundColor1.GetColorAsHoopsColorRGBAStruct());
                }
                else
                {
                    // Solid mode uses VizBackgroundColor1 alone, so VizBackgroundColor2 matters
                    // only while the gradient flag is on.
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().GetSubwindowControl().SetBackground(Subwindow.Background.SolidColor);
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().GetMaterialMappingControl().SetWindowColor(MPSettings.VisualizeSettings.VizBackgroundColor1.GetColorAsHoopsColorRGBAStruct());
                }
                RefreshHoopsView();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
        /// <summary>
        /// Fits the camera, captures the window into an image kit and writes it to
        /// fileNameWithPath. The fit changes the live view and is not undone after the capture.
        /// </summary>
        public static void SaveVizualizeScreenshot(string fileNameWithPath, HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.NONE, string segmentKey = "")
        {
            try
            {
                // The parameter shares its name with the enum type, which is why NONE is written
                // out as API.Globals.HoopsSegmentKeyIdentifier.NONE. Both a non-empty segmentKey
                // and an identifier other than NONE are needed to fit to
                // ROOT/identifier/segmentKey; if either is absent, the whole root is fitted
                // instead.
                if (!string.IsNullOrEmpty(segmentKey) && HoopsSegmentKeyIdentifier != API.Globals.HoopsSegmentKeyIdentifier.NONE)
                {
                    FitView(ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString()).Subsegment(segmentKey));
                }
                else
                {
                    FitView(ToolGrid.RootSegmentKey);
                }
                HPS.ImageKit snapshot = new HPS.ImageKit();
                ToolGrid.HoopsSprocketControl.Canvas.GetWindowKey().ShowSnapshot(ref snapshot);
                // The kit is converted to Png before export, independent of the extension in
                // fileNameWithPath.
                snapshot.Convert(snapshot, HPS.Image.Format.Png);
                HPS.Image.File.Export(fileNameWithPath, snapshot);
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
        /// <summary>
        /// Makes dMatrix the modelling matrix of ROOT/iType/sName, or of ROOT/iType itself when
        /// move_all_ is true, then optionally fits the view. It returns false only for a missing
        /// control, a matrix whose length is not 16, or an exception; a segment that cannot be
        /// found is logged as an error but still returns true.
        /// </summary>
        public static bool ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double[] dMatrix, bool move_all_ = false, bool fitVizToThisSegment = true)
        {
            try
            {
                // A null dMatrix throws here, and the catch turns that into false.
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                // GetFrame(1) is this method's direct caller, so the log shows which routine asked
                // for the move.
                LogError.logger.Debug("sName: " + sName + ", iType: " + iType.ToString() + " Calling Function name: " + new StackTrace().GetFrame(1).GetMethod().Name);

                HPS.SegmentKey key;
                // With move_all_, everything under the iType segment moves together, and sName
                // appears only in the log lines.
                if (move_all_)
                {
                    key = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false);
                }
                else
                {
                    key = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false).Subsegment(sName, false);
                }
                // A null key or one whose Type() is 0 counts as not found; the lookups pass false
                // as the create flag, so nothing is created here.
                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    // Elements are copied by position, so element k of dMatrix becomes element k
                    // of the float array that MatrixKit receives; doubles beyond float range
                    // become infinity.
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }
                    var relative_matrix = new HPS.MatrixKit(matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix.ShowElements(out float[] curr_matE);

                    if (iType == HoopsSegmentKeyIdentifier.POINT_CLOUD)
                    {
                        key.Subsegment(HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false).GetModellingMatrixControl().Show(out HPS.MatrixKit matrix2);
                    }
                    // Concatenating the inverse first brings the segment's matrix back to
                    // identity, so after the next call the result is dMatrix itself, not dMatrix
                    // composed with the old placement. Example: a segment translated by (5,0,0)
                    // gets the inverse (-5,0,0), the product is identity, and concatenating a
                    // (0,2,0) translation leaves it at (0,2,0), up to float rounding.
                    curr_matrix = curr_matrix.Invert();
                    key.GetModellingMatrixControl().Concatenate(curr_matrix);
                    key.GetModellingMatrixControl().Concatenate(relative_matrix);
                    // Blocks the calling thread for 10 ms on every successful lookup, before any
                    // fit.
                    System.Threading.Thread.Sleep(10);

                    if (fitVizToThisSegment)
                    {
                        FitView(key, relative_matrix);
                    }
                }
                else
                {
                    LogError.logger.Error("Segment not found: " + sName);
                }
                LogError.logger.Info("sName  " + sName);
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Reports success only if both steps return true; if the placement call returns false, the
        /// alignment is not attempted. Because ApplyMatrixToItem returns true for a segment it
        /// cannot find, the second call still runs then and logs its own not-found error. With the
        /// flag on, the view can be fitted twice, once per step.
        /// </summary>
        public static bool ApplyAlignmentAndCoordToInstrument(string sName, double[] alignMatrix, double[] coordMatrix, bool fitVizThisSegment = true)
        {
            try
            {
                // Order matters: the coordinate matrix is set first as an absolute placement, then
                // the alignment is concatenated onto it. Swapping the calls would let the absolute
                // set wipe the alignment. Only the named instrument is moved, and the
                // fitVizThisSegment flag controls whether the view is fitted to it.
                if (ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS, sName, coordMatrix, false, fitVizThisSegment))
                {
                    return ApplyAdditionalMatrixToInstrument(sName, alignMatrix, fitVizThisSegment);
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Composes dMatrix onto the current modelling matrix of ROOT/INSTRUMENTS/sName instead of
        /// replacing it, so calls accumulate: two calls with a (1,0,0) translation move the
        /// instrument (2,0,0) beyond its placement. Guards and return values match
        /// ApplyMatrixToItem, including true for a segment that is not found.
        /// </summary>
        public static bool ApplyAdditionalMatrixToInstrument(string sName, double[] dMatrix, bool fitVizToThisSegment = true)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }

                LogError.logger.Debug("sName  " + sName);

                HPS.SegmentKey key = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false).Subsegment(sName, false);

                if (key != null && key.Type() != 0)
                {
                    var matrix = new float[16];
                    // The length check above guarantees exactly 16 elements, so this fixed loop
                    // stays in range.
                    for (int i = 0; i < 16; i++)
                    {
                        matrix[i] = (float)dMatrix[i];
                    }

                    var relative_matrix = new HPS.MatrixKit(matrix);
                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    // Concatenate multiplies onto whatever matrix the segment already holds. If
                    // this ran before ApplyMatrixToItem's placement, the placement's inverse step
                    // would discard it.
                    key.GetModellingMatrixControl().Concatenate(relative_matrix);
                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);
                    System.Threading.Thread.Sleep(10);

                    if (fitVizToThisSegment)
                    {
                        FitView(key, relative_matrix);
                    }
                }
                else
                {
                    LogError.logger.Error("Segment not found: " + sName);
                }
                LogError.logger.Info("sName  " + sName);
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Makes dMatrix the modelling matrix of a feature's MODEL child segment and refreshes the
        /// feature's annotation. For a measured feature, it also refreshes the annotation of the
        /// first paired feature. Returns false only for a missing control, a wrong matrix length or
        /// an exception.
        /// </summary>
        public static bool ApplyMatrixToFeatureItem(APIFeatureBase feature, double[] dMatrix, bool move_all_ = false, bool fitVizToThisSegment = true)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                // A null feature or FeatureDetails throws here and yields false.
                LogError.logger.Debug("sName  " + feature.FeatureDetails.FeatureName);

                HPS.SegmentKey key = ToolGrid.RootSegmentKey;

                // PointFeature segments sit at ROOT/<identifier>/<name>/MODEL; every other feature
                // sits under ROOT/FEATURES/<identifier>/<name>/MODEL.
                if (!(feature is PointFeature))
                {
                    key = key.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false);
                }
                key = key.Subsegment(feature.FeatureDetails.HoopsSegmentKeyIdentifier.ToString(), false).
                          Down(feature.FeatureDetails.FeatureName, false).
                          Down(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                // If the segment is not found, nothing changes and, unlike the item methods, no
                // error is logged; true is still returned.
                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }
                    var relative_matrix = new HPS.MatrixKit(matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix.ShowElements(out float[] curr_matE);
                    // The inverse is concatenated and then dMatrix, as in ApplyMatrixToItem, so
                    // the previous matrix is discarded rather than composed with the new one.
                    curr_matrix = curr_matrix.Invert();

                    curr_matrix.ShowElements(out float[] curr_matE2);

                    key.GetModellingMatrixControl().Concatenate(curr_matrix);
                    key.GetModellingMatrixControl().Concatenate(relative_matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);
                    curr_matrix2.ShowElements(out float[] curr_matE3);
                    // The annotation refresh is called only after the new matrix is in place.
                    UpdateNewAnnotation(feature);

                    // Only the first entry of CorrespondingNominalOrMeasuredFeatures is refreshed,
                    // and only for measured features. The Count test keeps First() from throwing
                    // on an empty collection.
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured
                        && feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        UpdateNewAnnotation(feature.CorrespondingNominalOrMeasuredFeatures.First().Value);
                    }
                    if (fitVizToThisSegment)
                    {
                        FitView(key, relative_matrix);
                    }
                }

                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Overwrites the modelling matrix of ROOT/iType/sName, or of ROOT/iType with move_all_, in
        /// one SetElements call instead of ApplyMatrixToItem's inverse-then-concatenate sequence.
        /// The matrix is logged before and after, and the view is refreshed, not fitted. A segment
        /// that is not found is skipped silently and true is returned.
        /// </summary>
        public static bool SetMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double[] dMatrix, bool move_all_ = false)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                HPS.View view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey key;
                if (move_all_)
                {
                    key = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false);
                }
                else
                {
                    key = ToolGrid.RootSegmentKey.Subsegment(iType.ToString(), false).Subsegment(sName, false);
                }
                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix.ShowElements(out float[] curr_matE);
                    string c_m = "";
                    // Each element is written with three decimals and a trailing comma, using the
                    // current culture's decimal separator; an identity matrix logs as
                    // 1.000,0.000,…,1.000, with a final comma.
                    foreach (float kk in curr_matE.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("sName  " + sName);
                    LogError.logger.Debug("curr_matrix  " + c_m);
                    // This is the only step that changes the scene; the reads around it feed the
                    // debug log.
                    key.GetModellingMatrixControl().SetElements(matrix);
                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);
                    curr_matrix2.ShowElements(out float[] curr_matE1);
                    c_m = "";
                    foreach (float kk in curr_matE1.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("sName  " + sName);
                    LogError.logger.Debug("curr_matrix  " + c_m);

                    RefreshHoopsView();
                }
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Overwrites the modelling matrix of ROOT/FEATURES/iType/sName with SetElements and logs
        /// it before and after. This is the feature's own segment, not the MODEL child used by
        /// ApplyMatrixToFeatureItem, so the two matrices are separate, and since HPS combines
        /// modelling matrices down the segment tree, both apply to the geometry under MODEL. Point
        /// features, which ApplyMatrixToFeatureItem finds outside FEATURES, are not reached by this
        /// path.
        /// </summary>
        public static bool SetMatrixToFeatureItem(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double[] dMatrix, bool move_all_ = false)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                HPS.View view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey key = ToolGrid.RootSegmentKey.
                                              Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).
                                              Subsegment(iType.ToString(), false).
                                              Down(sName, false);

                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix.ShowElements(out float[] curr_matE);
                    string c_m = "";
                    foreach (float kk in curr_matE.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("sName  " + sName);
                    LogError.logger.Debug("curr_matrix  " + c_m);
                    key.GetModellingMatrixControl().SetElements(matrix);
                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);
                    curr_matrix2.ShowElements(out float[] curr_matE1);
                    c_m = "";
                    foreach (float kk in curr_matE1.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("sName  " + sName);
                    LogError.logger.Debug("curr_matrix  " + c_m);

                    RefreshHoopsView();
                }
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Makes dMatrix the modelling matrix of ROOT/RELATIONSHIPS/iType/sName/MODEL by the same
        /// inverse-then-concatenate sequence, logs each stage, and refreshes rather than fits the
        /// view. A segment that is not found is skipped without a log entry, and true is returned.
        /// </summary>
        public static bool ApplyMatrixToRelationshipItem(API.Globals.HoopsSegmentKeyIdentifier iType, string sName, double[] dMatrix, bool move_all_ = false)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                HPS.View view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey key = ToolGrid.RootSegmentKey.
                                             Subsegment(API.Globals.HoopsSegmentKeyIdentifier.RELATIONSHIPS.ToString(), false).
                                             Subsegment(iType.ToString(), false).
                                             Down(sName, false).Down(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), false);

                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }
                    var relative_matrix = new HPS.MatrixKit(matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix.ShowElements(out float[] curr_matE);
                    string c_m = "";
                    foreach (float kk in curr_matE.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("sName  " + sName);
                    LogError.logger.Debug("curr_matrix  " + c_m);
                    curr_matrix = curr_matrix.Invert();

                    curr_matrix.ShowElements(out float[] curr_matE2);
                    c_m = "";
                    foreach (float kk in curr_matE2.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("curr_matrix Inverse  " + c_m);


                    key.GetModellingMatrixControl().Concatenate(curr_matrix);
                    // The values logged under 'Concatenate inverse' come from the inverted kit
                    // itself; the segment's own matrix is read back only after the second
                    // concatenate.
                    curr_matrix.ShowElements(out float[] curr_matE3);
                    c_m = "";
                    foreach (float kk in curr_matE3.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("curr_matrix Concatenate inverse " + c_m);
                    key.GetModellingMatrixControl().Concatenate(relative_matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);
                    curr_matrix2.ShowElements(out float[] curr_matE4);
                    c_m = "";
                    foreach (float kk in curr_matE4.ToList())
                    {
                        c_m += kk.ToString("F3") + ",";
                    }
                    LogError.logger.Debug("curr_matrix Concatenate transfer " + c_m);


                    RefreshHoopsView();
                }
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Makes dMatrix the modelling matrix of the NORMAL_LINES segment under
        /// ROOT/POINT_CLOUD/pcName, replacing rather than composing, and always fits the view to
        /// it. That segment is a child of the point cloud segment that ApplyMatrixToItem moves, and
        /// HPS combines the parent's matrix with this one, so passing the cloud's own matrix here
        /// as well would apply it twice.
        /// </summary>
        public static bool ApplyMatrixToItemPointCloudNormals(string pcName, double[] dMatrix)
        {
            try
            {
                if (ToolGrid.HoopsSprocketControl == null || dMatrix.Length != 16)
                {
                    return false;
                }
                LogError.logger.Debug("sName  " + pcName);
                HPS.View view = ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey key = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false)
                    .Subsegment(pcName, false)
                    .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.NORMAL_LINES.ToString(), false);

                if (key != null && key.Type() != 0)
                {
                    int i = 0;
                    var matrix = new float[16];
                    foreach (var v in dMatrix)
                    {
                        matrix[i] = (float)dMatrix[i];
                        i++;
                    }
                    var relative_matrix = new HPS.MatrixKit(matrix);

                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix);
                    curr_matrix = curr_matrix.Invert();
                    key.GetModellingMatrixControl().Concatenate(curr_matrix);
                    key.GetModellingMatrixControl().Concatenate(relative_matrix);
                    key.GetModellingMatrixControl().Show(out HPS.MatrixKit curr_matrix2);

                    FitView(key, relative_matrix);
                }
                else
                {
                    LogError.logger.Error("Segment not found: " + pcName);
                }
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Draws an XYZ axis glyph at the frame origin into ROOT/INSTRUMENTS/instrumentName/FRAME:
        /// each axis gets a thin cylinder from the origin plus a tapered cylinder on its end,
        /// coloured red, green and blue for X, Y and Z. A null frame falls back to
        /// CoordinateFrame.GlobalCS(). There is no try/catch, so HPS errors reach the caller, and
        /// FRAME is not flushed first, so a second call for the same instrument adds a second
        /// glyph.
        /// </summary>
        public static void AddFrameForInstrument(CoordinateFrame frame, string frameName,string instrumentName = "", float fSize = 30.0f)
        {
            if (frame == null)
            {
                frame = CoordinateFrame.GlobalCS();
            }

            var v = frame.Origin;
            // Dividing by 1.0f leaves each value unchanged; only the casts to float take effect.
            var frame_origin = new HPS.Point((float)v.X/1.0f, (float)v.Y/1.0f, (float)v.Z/1.0f);
            // All sizes scale with fSize. At the default of 30, each shaft runs 0.4*30 = 12 times
            // its axis vector, the shaft radius is 0.02*30 = 0.6, and each head spans from 12 to
            // (0.4+0.15)*30 = 16.5, so 4.5 long; these are true lengths only for unit axis
            // vectors.
            float const_extra_length = 0.4f;
            float frame_radii = 0.02f * fSize * 1.0f;
            float cylinder_radii = 0.15f;
            // One radius per head point: 0.05*fSize (1.5 at the default) at the shaft end and 0 at
            // the tip, which tapers the cylinder to a point.
            float[] cylinder_radius = new float[] { 0.05f * fSize * 1.0f, 0f };
            // Both head vertex indices are listed, so SetVertexRGBColorsByList colours the whole
            // head.
            var cylinder_indices = new ulong[] { 0, 1 };



            // Add X axis
            Vector3D axisX = frame.AxisX * const_extra_length * fSize;
            Vector3D axisY = frame.AxisY * const_extra_length * fSize;
            Vector3D axisZ = frame.AxisZ * const_extra_length * fSize;
            HPS.Point point1XAxis = new HPS.Point(frame_origin.x + (float)axisX.x, frame_origin.y + (float)axisX.y, frame_origin.z + (float)axisX.z);
            HPS.Point point1YAxis = new HPS.Point(frame_origin.x + (float)axisY.x, frame_origin.y + (float)axisY.y, frame_origin.z + (float)axisY.z);
            HPS.Point point1ZAxis = new HPS.Point(frame_origin.x + (float)axisZ.x, frame_origin.y + (float)axisZ.y, frame_origin.z + (float)axisZ.z);
            //text positions
            axisX = frame.AxisX * (const_extra_length + cylinder_radii) * fSize;
            axisY = frame.AxisY * (const_extra_length + cylinder_radii) * fSize;
            axisZ = frame.AxisZ * (const_extra_length + cylinder_radii) * fSize;
            // These second points serve as the tips of the heads; no text is inserted by this
            // method.
            HPS.Point point2XAxis = new HPS.Point(frame_origin.x + (float)axisX.x, frame_origin.y + (float)axisX.y, frame_origin.z + (float)axisX.z);
            HPS.Point point2YAxis = new HPS.Point(frame_origin.x + (float)axisY.x, frame_origin.y + (float)axisY.y, frame_origin.z + (float)axisY.z);
            HPS.Point point2ZAxis = new HPS.Point(frame_origin.x + (float)axisZ.x, frame_origin.y + (float)axisZ.y, frame_origin.z + (float)axisZ.z);

            // The instrumentName and FRAME levels pass true as the create flag, so they are
            // created when absent.
            var segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString()).Subsegment(instrumentName, true).Subsegment(HoopsSegmentKeyIdentifier.FRAME.ToString(), true);
            // The shaft runs from the origin to point1XAxis, and SetVertexRGBColorsByRange(0, 2,
            // …) colours both of its vertices red.
            segmentKey.InsertCylinder(frame_origin, point1XAxis, frame_radii, Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(1.0f, 0, 0));
            var cylinder_points = new HPS.Point[] { point1XAxis, point2XAxis };
            var cyllinderKit = new HPS.CylinderKit();
            cyllinderKit.SetPoints(cylinder_points);
            cyllinderKit.SetRadii(cylinder_radius);
            cyllinderKit.SetCaps(Cylinder.Capping.Both);
            cyllinderKit.SetVertexRGBColorsByList(cylinder_indices, new HPS.RGBColor(1.0f, 0, 0));
            segmentKey.InsertCylinder(cyllinderKit);
            {
                // Add Y axis
                segmentKey.InsertCylinder(frame_origin, point1YAxis, frame_radii, Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0.0f, 1, 0));
                var cylinder_pointsY = new HPS.Point[] { point1YAxis, point2YAxis };
                {
                    var cyllinderKitY = new HPS.CylinderKit();
                    cyllinderKitY.SetPoints(cylinder_pointsY);
                    cyllinderKitY.SetRadii(cylinder_radius);
                    cyllinderKitY.SetCaps(Cylinder.Capping.Both);
                    cyllinderKitY.SetVertexRGBColorsByList(cylinder_indices, new HPS.RGBColor(0.0f, 1, 0));
                    segmentKey.InsertCylinder(cyllinderKitY);
                }
            }
            {
                segmentKey.InsertCylinder(frame_origin, point1ZAxis, frame_radii, Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0.0f, 0, 1.0f));
                var cylinder_pointsZ = new HPS.Point[] { point1ZAxis, point2ZAxis };
                var cyllinderKitZ = new HPS.CylinderKit();
                cyllinderKitZ.SetPoints(cylinder_pointsZ);
                cyllinderKitZ.SetRadii(cylinder_radius);
                cyllinderKitZ.SetCaps(Cylinder.Capping.Both);
                cyllinderKitZ.SetVertexRGBColorsByList(cylinder_indices, new HPS.RGBColor(0.0f, 0, 1.0f));
                segmentKey.InsertCylinder(cyllinderKitZ);
            }

            segmentKey.GetMarkerAttributeControl().SetSize(50, HPS.Marker.SizeUnits.Pixels);
            segmentKey.GetTransformMaskControl().SetCameraPerspectiveScale(false);
            RefreshHoopsView();


        }
        /// <summary>
        /// Flushes each direct child of the root whose name exactly matches a
        /// HoopsSegmentKeyIdentifier member name and logs how many were flushed; root children with
        /// other names are left alone. Returns false only when an exception occurs.
        /// </summary>
        public static bool ClearAllSegments()
        {
            try
            {
                int count = 0;
                ToolGrid.RootSegmentKey.ShowSubsegments(out HPS.SegmentKey[] base_segs);
                foreach (var seg in base_segs)
                {
                    var segName = seg.Name();
                    // The match is case-sensitive string equality against the enum member names as
                    // written.
                    if (Enum.GetNames(typeof(API.Globals.HoopsSegmentKeyIdentifier)).Contains(segName))
                    {
                        seg.Flush();
                        count++;
                    }
                }
                LogError.logger.Info("Clear All Segments Cleared: " + count.ToString());
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Works one level deeper than ClearAllSegments: the identifier segments themselves
        /// survive, and only their direct children are tested against retainedDataNames by exact,
        /// case-sensitive name, so a retained name protects a segment of that name under every
        /// identifier. A null list throws at the first data segment tested, before anything is
        /// flushed, and false is returned.
        /// </summary>
        public static bool ClearSegments(List<string> retainedDataNames)
        {
            try
            {
                // Under each identifier-named segment, every data segment whose name is not in
                // retainedDataNames is flushed; the retained ones keep their contents.
                ToolGrid.RootSegmentKey.ShowSubsegments(out HPS.SegmentKey[] base_segs);
                foreach (var seg in base_segs)
                {
                    var segName = seg.Name();
                    if (Enum.GetNames(typeof(API.Globals.HoopsSegmentKeyIdentifier)).Contains(segName))
                    {
                        seg.ShowSubsegments(out HPS.SegmentKey[] data_segs);
                        foreach (var dataSeg in data_segs)
                        {
                            if (!retainedDataNames.Contains(dataSeg.Name()))
                                dataSeg.Flush();
                        }

                    }
                }
                return true;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Copies the HPS points into a CADTessalationPoint array, passes them with cad_name and
        /// the count to GetProjectedPointCloudFunc, and returns the ProjectedPoint array of the
        /// same length that the call receives. Null is returned when ExchangeModelProcessor is null
        /// or when anything throws, such as with a null pcPoints; an empty list gives an empty
        /// array.
        /// </summary>
        public static ProjectedPoint[] GetProjectedPointCloud(string cad_name, IList<HPS.Point> pcPoints)
        {
            try
            {
                if (ExchangeModelProcessor == null)
                {
                    return null;
                }
                CADTessalationPoint[] points = new CADTessalationPoint[pcPoints.Count];
                int i = 0;
                // Both arrays are sized from pcPoints.Count, so the copy relies on enumeration
                // yielding exactly Count points.
                foreach (var p in pcPoints)
                {
                    points[i].x_ = p.x;
                    points[i].y_ = p.y;
                    points[i].z_ = p.z;
                    i++;
                }
                // The output array is allocated here with one slot per input point and passed in
                // for GetProjectedPointCloudFunc to write into; the same array is returned.
                var return_points = new ProjectedPoint[pcPoints.Count];
                ExchangeModelProcessor.GetProjectedPointCloudFunc(cad_name, points, pcPoints.Count, return_points);
                return return_points;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            return null;
        }

    }
}
