/*
 * Builds and updates scene content in the HPS view: a dashed floor grid, one laser line per
 * instrument with its reflector and head models, exported segment files, moved CAD models,
 * triangle meshes and a shell made from a circle. Segments are found by name under RootSegmentKey
 * or under the front view's attached model, using HoopsSegmentKeyIdentifier values as path parts.
 * AddLaserLineDisplay must run for an instrument before UpdateLaserLineDisplay can move its line,
 * since the line keys are shared through InstrumentLaserLineKeyDict. Every method except the
 * distance helper catches and logs exceptions instead of throwing, and many end with
 * RefreshHoopsView.
 */
using HPS;
using static HPS.Stream;
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using static MeasurePro.Views.ToolGrid;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        #region Public Fn
        /// <summary>
        /// Puts the FLOOR segment under the model attached to the front view, not under
        /// RootSegmentKey, inserts a 100 by 100 quadrilateral grid in the z = 0 plane and styles it
        /// as dashed grey lines; ShowOrHideFloor later finds the same segment by name.
        /// </summary>
        public static bool AddFloor()
        {
            bool success = false;
            try
            {
                var front_view = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var rootSegKey = front_view.GetAttachedModel().GetSegmentKey();
                // The true flag lets Subsegment create FLOOR when it is absent, so a second call
                // reuses the segment and inserts another grid into it.
                HPS.SegmentKey floorSegmentKey = rootSegKey.Subsegment(HoopsSegmentKeyIdentifier.FLOOR.ToString(), true);

                GridKit gridKit = new GridKit();
                gridKit.SetFirstCount(100);
                gridKit.SetSecondCount(100);
                // The two points set the grid's two directions along +X and +Y from the origin at
                // (0, 0, 0), so the floor spreads over the positive XY quadrant.
                gridKit.SetFirstPoint(new HPS.Point(100.5f, 0.0f, 0.0f));
                gridKit.SetSecondPoint(new HPS.Point(0.0f, 100.5f, 0.0f));
                gridKit.SetOrigin(new HPS.Point(0.0f, 0.0f, 0.0f));
                gridKit.SetType(Grid.Type.Quadrilateral);
                floorSegmentKey.InsertGrid(gridKit);

                // The dashed pattern is registered under the name "myPattern", and the line and
                // edge controls below refer to it only by that string, so the names must stay
                // equal.
                HPS.LinePatternKit pattern = LinePatternKit.GetDefault(LinePattern.Default.Dashed);
                pattern.SetJoin(HPS.LinePattern.Join.Bevel);
                Database.CreatePortfolio().DefineLinePattern("myPattern", pattern);
                floorSegmentKey.GetLineAttributeControl().SetPattern("myPattern");
                floorSegmentKey.GetEdgeAttributeControl().SetPattern("myPattern").SetWeight(2, HPS.Edge.SizeUnits.Pixels);

                floorSegmentKey.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(0.4f, 0.4f, 0.4f));
                floorSegmentKey.GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(0f, 0f, 0f));

                // Faces stay off while edges and lines follow DisplayFloorInViz, so the floor is
                // drawn only as a wireframe grid; ShowOrHideFloor toggles exactly these two
                // settings.
                floorSegmentKey.GetVisibilityControl().SetEdges(MPSettings.VisualizeSettings.DisplayFloorInViz);
                floorSegmentKey.GetVisibilityControl().SetFaces(false);
                floorSegmentKey.GetVisibilityControl().SetLines(MPSettings.VisualizeSettings.DisplayFloorInViz);
                success = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
            // The result is true only when the floor was added without an error.
            return success;
        }

        /// <summary>
        /// Looks up the FLOOR segment that AddFloor made, passing false as the create flag, and
        /// switches its edges and lines together before redrawing; the stored DisplayFloorInViz
        /// setting is not changed here.
        /// </summary>
        public static void ShowOrHideFloor(bool showOrHide)
        {
            try
            {
                var front_view = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var rootSegKey = front_view.GetAttachedModel().GetSegmentKey();
                HPS.SegmentKey floorSegmentKey = rootSegKey.Subsegment(HoopsSegmentKeyIdentifier.FLOOR.ToString(), false);
                floorSegmentKey.GetVisibilityControl().SetEdges(showOrHide);
                floorSegmentKey.GetVisibilityControl().SetLines(showOrHide);

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Straight-line distance in 3D: squares the difference of each coordinate, sums them and
        /// takes the root. For (0, 0, 0) and (3, 4, 0) this gives sqrt(9 + 16 + 0) = 5.
        /// </summary>
        public static double DistanceBetween2HPSPoints(HPS.Point firstPoint, HPS.Point secondPoint)
        {
            return Math.Sqrt(Math.Pow(firstPoint.x - secondPoint.x, 2) + Math.Pow(firstPoint.y - secondPoint.y, 2) + Math.Pow(firstPoint.z - secondPoint.z, 2));
        }

        /// <summary>
        /// Draws a line from the instrument's position to that position plus a fixed home offset,
        /// inside an INSTRUMENTS_LASER_LINE subsegment of the instrument segment, and stores the
        /// line key under instrumentSegmentName for UpdateLaserLineDisplay. When no translation can
        /// be read from the matrix, nothing is inserted or stored.
        /// </summary>
        public static void AddLaserLineDisplay(HPS.SegmentKey instrumentSegmentKey, string instrumentSegmentName, InstrumentType instrumentType, HPS.MatrixKit instrumentMatrix)
        {
            try
            {
                // Read translation from the instrument matrix
                // Insert line from translate point to default simulated home
                HPS.SegmentKey LSegKey = instrumentSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_LASER_LINE.ToString(), true);
                // This start value is overwritten through the out parameter; only the call's true
                // result lets the position be used.
                HPS.Point instrumentTxTyTz = new HPS.Point(0f, 0f, 0f);
                if (GetTranslationFromHoopsMatrix(instrumentMatrix, out instrumentTxTyTz))
                {
                    // For an instrument type other than LADAR or LaserTracker no line is inserted,
                    // so null is what gets stored under the name below.
                    HPS.LineKey laserLineHome = null;

                    if (instrumentType == InstrumentType.LADAR)
                    {
                        // The end point is the translation plus the LADAR home offset; for a
                        // translation of (1, 2, 3) and an offset of (10, 0, 0) the line runs from
                        // (1, 2, 3) to (11, 2, 3).
                        laserLineHome = LSegKey.InsertLine(instrumentTxTyTz, new HPS.Point(
                                                            (instrumentTxTyTz.x + (float)Constants.LDSimulatedHome.X),
                                                            (instrumentTxTyTz.y + (float)Constants.LDSimulatedHome.Y),
                                                            (instrumentTxTyTz.z + (float)Constants.LDSimulatedHome.Z)));

                        // Only the LADAR branch also turns the head model to its simulated home; x
                        // carries the azimuth and y the elevation, and z is not read by
                        // SimulateInstrumentAzElDisplay.
                        SimulateInstrumentAzElDisplay(instrumentSegmentName, new HPS.Vector((float)Constants.LDSimulatedHomeSpherical.X, (float)Constants.LDSimulatedHomeSpherical.Y, 0f));
                    }
                    else if (instrumentType == InstrumentType.LaserTracker)
                    {
                        laserLineHome = LSegKey.InsertLine(instrumentTxTyTz, new HPS.Point(
                                                            (instrumentTxTyTz.x + (float)Constants.LTSimulatedHome.X),
                                                            (instrumentTxTyTz.y + (float)Constants.LTSimulatedHome.Y),
                                                            (instrumentTxTyTz.z + (float)Constants.LTSimulatedHome.Z)));
                    }

                    // The dictionary is created on first use here; UpdateLaserLineDisplay reads it
                    // without this check.
                    if (InstrumentLaserLineKeyDict == null)
                        InstrumentLaserLineKeyDict = new Dictionary<string, HPS.LineKey>();

                    // Adding the same instrument again replaces the stored key, so later updates
                    // move the newest line.
                    if (InstrumentLaserLineKeyDict.ContainsKey(instrumentSegmentName))
                        InstrumentLaserLineKeyDict[instrumentSegmentName] = laserLineHome;
                    else
                        InstrumentLaserLineKeyDict.Add(instrumentSegmentName, laserLineHome);

                    // Colour, weight and visibility are set on the segment, so they apply to every
                    // line inside it: red, weight 5, shown only when
                    // DisplayInstrumentLaserLineInViz is on.
                    LSegKey.GetMaterialMappingControl().SetLineColor(new RGBAColor(1f, 0f, 0f));
                    LSegKey.GetLineAttributeControl().SetWeight(5f);
                    LSegKey.GetVisibilityControl().SetLines(MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz);
                    LogError.logger.Info("Added Laser Line");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves the far end of an instrument's stored laser line to newEndPoint and moves its SMR
        /// accessory model to the same point. It does nothing for a name that AddLaserLineDisplay
        /// never stored or while DisplayInstrumentLaserLineInViz is off; with distanceValid false
        /// it hides that instrument's line instead of moving it.
        /// </summary>
        public static void UpdateLaserLineDisplay(string instrumentSegmentName, HPS.Point newEndPoint, bool distanceValid = true)
        {
            try
            {
                // If AddLaserLineDisplay has never run the dictionary is null, and the exception
                // from this lookup is caught and logged by the outer handler.
                if (!InstrumentLaserLineKeyDict.ContainsKey(instrumentSegmentName))
                    return;

                if (MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz)
                {

                    HPS.LineKey laserLineHome = InstrumentLaserLineKeyDict[instrumentSegmentName];
                    if (distanceValid)
                    {
                        laserLineHome.ShowPoints(out HPS.Point[] pts);
                        // Replacing point index 1 moves only the end; the start stays at the
                        // instrument. A line from (1, 2, 3) to (11, 2, 3) with newEndPoint (5, 5,
                        // 5) becomes (1, 2, 3) to (5, 5, 5).
                        laserLineHome.EditPointsByReplacement(1, new HPS.Point[] { newEndPoint });
                        // Lines are switched back on for the owning segment because an earlier
                        // call with distanceValid false may have hidden them.
                        laserLineHome.Owner().GetVisibilityControl().SetLines(true);
                        laserLineHome.ShowPoints(out HPS.Point[] pts2);

                        // Cad display Update
                        try
                        {
                            // The SMR model lives at INSTRUMENTS / instrument name /
                            // INSTRUMENTS_ACCESSORY / INSTRUMENTS_ACCESSORY_SMR; only the first
                            // two lookups pass false as the create flag.
                            HPS.SegmentKey smrSegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                                                         .Subsegment(instrumentSegmentName, false)
                                                                         .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY.ToString())
                            .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY_SMR.ToString());

                            if (smrSegmentKey != null && smrSegmentKey.Type() != HPS.Type.None)
                            {
                                HPS.MatrixKit cad_mat = new MatrixKit();
                                float[] cad_mat_arr;
                                // Elements 12, 13 and 14 of the 16-float matrix are its
                                // translation, so writing the end point there moves the SMR onto
                                // the beam's end while keeping its rotation and scale. If the
                                // segment has no modelling matrix to read, the SMR is left where
                                // it is.
                                if (smrSegmentKey.ShowModellingMatrix(out cad_mat))
                                {
                                    if (cad_mat.ShowElements(out cad_mat_arr))
                                    {
                                        cad_mat_arr[12] = newEndPoint.x;
                                        cad_mat_arr[13] = newEndPoint.y;
                                        cad_mat_arr[14] = newEndPoint.z;
                                        cad_mat.SetElements(cad_mat_arr);
                                        smrSegmentKey.SetModellingMatrix(cad_mat);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {


                            // This inner catch keeps a failed SMR move from skipping the view
                            // refresh that follows.
                            LogError.logger.Error("Exception Moving SMR CAD Message: " + ex.Message);
                            LogError.logger.Error("Exception Moving SMR CAD Stack Trace: " + ex.StackTrace);
                        }



                        // The view is refreshed only when no scanning timer exists or it is
                        // stopped, so a running scan does not trigger a redraw on every update.
                        if (TimerForViewUpdateWhileScanning == null || !TimerForViewUpdateWhileScanning.Enabled)
                        {
                            RefreshHoopsView();
                        }

                    }
                    else
                    {
                        // Only this instrument's laser line is hidden; the stored line key is
                        // kept, so a later valid distance shows it again.
                        ShowOrHideLaserLineDisplay(false, instrumentSegmentName);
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
        /// Turns the instrument head model to the given angles: the "LD15-AZ" part gets a rotation
        /// about Z by azElAngle.x, and the "LD15-EL" part gets a rotation about X by azElAngle.y
        /// followed by one about Z by azElAngle.x. Nothing happens while
        /// DisplayInstrumentLaserLineInViz is off or when the CAD_MODEL subsegment is not found.
        /// </summary>
        public static void SimulateInstrumentAzElDisplay(string instrumentSegmentName, HPS.Vector azElAngle)
        {
            try
            {
                if (MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz)
                {
                    HPS.SegmentKey cadSegKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                                             .Subsegment(instrumentSegmentName, false)
                                                             .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);

                    if (cadSegKey != null && cadSegKey.Type() != HPS.Type.None)
                    {
                        HPS.MatrixKit cad_azimuthMatKit = new MatrixKit();
                        HPS.MatrixKit cad_elevationMatKit = new MatrixKit();

                        HPS.SegmentKey azSegmentKey = cadSegKey.Subsegment("LD15-AZ", false);
                        if (azSegmentKey != null && azSegmentKey.Type() != HPS.Type.None)
                        {
                            cad_azimuthMatKit.RotateOffAxis(new HPS.Vector(0f, 0f, 1f), azElAngle.x);
                            cad_azimuthMatKit.ShowElements(out float[] cad_matKit_arr);

                            // The new matrix is written only when the part already has a modelling
                            // matrix that can be read; its values are not used.
                            if (azSegmentKey.ShowModellingMatrix(out HPS.MatrixKit curr_matKit))
                            {
                                if (curr_matKit.ShowElements(out float[] curr_matKit_arr))
                                {
                                    HPS.MatrixKit new_matKit = cad_azimuthMatKit.Multiply(cad_elevationMatKit);
                                    // The result replaces the part's matrix instead of being
                                    // combined with it, so each call sets an absolute pose and
                                    // repeated calls with the same angles give the same pose.
                                    azSegmentKey.SetModellingMatrix(new_matKit);
                                }
                            }
                        }



                        HPS.SegmentKey elSegmentKey = cadSegKey.Subsegment("LD15-EL", false);
                        if (elSegmentKey != null && elSegmentKey.Type() != HPS.Type.None)
                        {
                            // The kit is reset and rebuilt, so the azimuth-only rotation from
                            // above does not carry over. The elevation part tilts about X first
                            // and then turns with the azimuth, so for azimuth 90 and elevation 30
                            // it ends tilted 30 and swung 90 about Z.
                            cad_azimuthMatKit.Reset();
                            cad_azimuthMatKit.RotateOffAxis(new HPS.Vector(1f, 0f, 0f), azElAngle.y);
                            cad_azimuthMatKit.RotateOffAxis(new HPS.Vector(0f, 0f, 1f), azElAngle.x);
                            cad_azimuthMatKit.ShowElements(out float[] cad_matKit_arr);

                            if (elSegmentKey.ShowModellingMatrix(out HPS.MatrixKit curr_matKit))
                            {
                                if (curr_matKit.ShowElements(out float[] curr_matKit_arr))
                                {
                                    HPS.MatrixKit new_matKit = cad_azimuthMatKit.Multiply(cad_elevationMatKit);
                                    elSegmentKey.SetModellingMatrix(new_matKit);
                                }
                            }
                        }
                    }

                    // Same refresh rule as in UpdateLaserLineDisplay: skipped while the scanning
                    // timer is enabled.
                    if (TimerForViewUpdateWhileScanning == null || !TimerForViewUpdateWhileScanning.Enabled)
                    {
                        RefreshHoopsView();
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
        /// With an empty or null name it switches the laser line segment of every instrument under
        /// INSTRUMENTS; with a name it switches only that instrument's line. The view is refreshed
        /// in both cases.
        /// </summary>
        public static void ShowOrHideLaserLineDisplay(bool showOrHide, string segmentKeyName = "")
        {
            try
            {
                if (String.IsNullOrEmpty(segmentKeyName))
                {
                    HPS.SegmentKey[] mySegKeyArray;
                    HPS.SegmentKey instrumentSegKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false);
                    instrumentSegKey.ShowSubsegments(out mySegKeyArray);

                    foreach (HPS.SegmentKey measures in mySegKeyArray)
                    {
                        // Instruments that have no laser line subsegment are passed over by the
                        // Type check rather than raising an error.
                        if (measures != null && measures.Type() != HPS.Type.None)
                        {
                            HPS.SegmentKey LSegment = measures.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_LASER_LINE.ToString(), false);

                            if (LSegment != null && LSegment.Type() != HPS.Type.None)
                            {
                                LSegment.GetVisibilityControl().SetLines(showOrHide);
                            }
                        }
                    }
                }
                else
                {
                    HPS.SegmentKey instrumentSegKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                                                    .Subsegment(segmentKeyName, false)
                                                                    .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_LASER_LINE.ToString(), false);

                    if (instrumentSegKey != null && instrumentSegKey.Type() != HPS.Type.None)
                    {
                        instrumentSegKey.GetVisibilityControl().SetLines(showOrHide);
                    }
                }

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the given segment to filename and blocks until the export finishes; the export
        /// status is not checked, so a failed export shows up only if it raises an exception, which
        /// is logged.
        /// </summary>
        private static void ExportSegmentToAFile(string filename, HPS.SegmentKey mySegmentKey)
        {
            try
            {
                HPS.Stream.ExportOptionsKit export_kit = new ExportOptionsKit();
                export_kit.SetColorCompression(true, 16); // color_compression_threshold between 8 and 23bit
                IONotifier ion_hps_output = HPS.Stream.File.Export(filename, mySegmentKey, export_kit);
                ion_hps_output.Wait();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Exports RootSegmentKey / identifier / segmentKey to a file named after the segment plus
        /// ".hsf", a relative path. For segmentKey "Scan1" the file is "Scan1.hsf". The parameter
        /// shares its name with the enum type, so HoopsSegmentKeyIdentifier.ToString() here reads
        /// the argument.
        /// </summary>
        public static MPError.ErrorCode ExportSegmentToAFile(string segmentKey, HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier)
        {
            MPError.ErrorCode returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                HPS.Stream.ExportOptionsKit export_kit = new ExportOptionsKit();
                export_kit.SetColorCompression(true, 16); // color_compression_threshold between 8 and 23bit
                HPS.SegmentKey mySegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(segmentKey, false);
                IONotifier ion_hps_output = HPS.Stream.File.Export(segmentKey + ".hsf", mySegmentKey, export_kit);
                // Success is reported only when the finished export reports IOResult.Success; any
                // other status leaves MP_TASK_FAILED.
                if(ion_hps_output.Wait().Status() == IOResult.Success)
                {
                    returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }
        
        /// <summary>
        /// Exports each name in sNames from FEATURES / iTypes[i] / sNames[i], pairing the lists by
        /// position. iTypes must be at least as long as sNames, or the index error is logged,
        /// MP_TASK_FAILED is returned and files for earlier names stay written. Export statuses are
        /// not inspected; an empty sNames returns success without writing a file.
        /// </summary>
        public static MPError.ErrorCode ExportFeatureSegmentToAFile(List<HoopsSegmentKeyIdentifier> iTypes, List<string> sNames)
        {
            MPError.ErrorCode returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                int itype_index = 0;
                foreach (var key in sNames)
                {
                    HPS.Stream.ExportOptionsKit export_kit = new ExportOptionsKit();
                    export_kit.SetColorCompression(true, 16); // color_compression_threshold between 8 and 23bit;
                    HPS.SegmentKey mySegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(iTypes[itype_index].ToString(), false).Subsegment(key, false);
                    IONotifier ion_hps_output = HPS.Stream.File.Export(key + ".hsf", mySegmentKey, export_kit);
                    ion_hps_output.Wait();
                    itype_index++;
                }
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Concatenates curr_matrix onto the named CAD segment's modelling matrix, passes the
        /// row-major form of the same move to the CAD object so its features and tessellation
        /// follow, and keeps the total move in CurrentTransformationMatrixColumnMajor. With a null
        /// cad or CADModel only the segment moves.
        /// </summary>
        public static MPError.ErrorCode MoveCAD(HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier, string cadName, HPS.MatrixKit curr_matrix, API.Globals.CAD cad)
        {
            MPError.ErrorCode returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                HPS.SegmentKey mySegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(cadName, false);
                // The move's elements are read once here and used both for the feature update and
                // as the first stored total when none exists yet.
                curr_matrix.ShowElements(out float[] matElements);
                mySegmentKey.GetModellingMatrixControl().Concatenate(curr_matrix);
                if (cad != null && cad.CADModel != null)
                {
                    var modelKey = cad.CADModel.GetModel().GetSegmentKey();
                    cad.UpdateFeaturesAndTessalationAfterCADMove(MeasureProUtilities.GetRowMajorFromColumnMajor(matElements));
                    // The stored matrix combines every move so far, so what is saved holds the
                    // accumulated pose.
                    if (cad.CurrentTransformationMatrixColumnMajor != null)
                    {
                        var prevKit = new MatrixKit();
                        prevKit.SetElements(cad.CurrentTransformationMatrixColumnMajor.ToArray());
                        prevKit.Multiply(curr_matrix).ShowElements(out float[] totalElements);
                        cad.CurrentTransformationMatrixColumnMajor = totalElements.ToList();
                    }
                    else
                        cad.CurrentTransformationMatrixColumnMajor = matElements.ToList();
                }
                RefreshHoopsView();
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Applies the saved total move to the CAD segment under CAD_MODEL after a project load and
        /// updates the CAD features with its row-major form. It concatenates, so it must run on a
        /// segment that is still at its loaded pose, or the saved move is applied on top of an
        /// earlier one.
        /// </summary>
        public static MPError.ErrorCode MoveCADAfterProjectLoad(string cadName, API.Globals.CAD cad)
        {
            MPError.ErrorCode returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                HPS.SegmentKey mySegmentKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(cadName, false);
                var mat = new MatrixKit();
                if (cad.CurrentTransformationMatrixColumnMajor != null)
                {
                    var elements = cad.CurrentTransformationMatrixColumnMajor;
                    mat.SetElements(elements.ToArray());

                    mySegmentKey.GetModellingMatrixControl().Concatenate(mat);
                    // CurrentTransformationMatrixColumnMajor is left unchanged, so a later MoveCAD
                    // keeps accumulating onto the loaded total.
                    cad.UpdateFeaturesAndTessalationAfterCADMove(MeasureProUtilities.GetRowMajorFromColumnMajor(elements.ToArray()));
                    returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // Without a saved matrix nothing is moved and the failure code is returned.
                    LogError.logger.Warn("CAD Doesnt contain transformation matrix. Likely project was created before v4.4.1.0");
                    returnValue = MPError.ErrorCode.MP_TASK_FAILED;
                }
               
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Logs the names of all segments below RootSegmentKey, in depth-first order, as one
        /// comma-separated line; the root's own name is not included.
        /// </summary>
        public static void DumpAllTheSegmentsInTheViz()
        {
            try
            {
                string segmentNames = String.Empty;
                // segmentNames is a captured local, so changes made through ref inside the task
                // are visible here once Wait returns; Wait also makes the whole call block until
                // the walk ends.
                System.Threading.Tasks.Task testTask = new System.Threading.Tasks.Task(() =>
                {
                    DumpAllTheSegmentsInTheVizTh(ref segmentNames, RootSegmentKey);
                });
                testTask.Start();
                testTask.Wait();

                LogError.logger.Info("All Segment Names: " + segmentNames);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the overload above but starting from a given segment whose own name comes first.
        /// For A with children B and C, where B has child D, the log reads "A, B, D, C, ".
        /// </summary>
        public static void DumpAllTheSegmentsInTheViz(HPS.SegmentKey segmentKey)
        {
            try
            {
                string segmentNames = String.Empty;
                if (segmentKey != null && segmentKey.Type() != HPS.Type.None)
                {
                    segmentNames = segmentNames + segmentKey.Name() + ", ";
                    System.Threading.Tasks.Task testTask = new System.Threading.Tasks.Task(() =>
                    {
                        DumpAllTheSegmentsInTheVizTh(ref segmentNames, segmentKey);
                    });
                    testTask.Start();
                    testTask.Wait();

                    LogError.logger.Info("All Segment Names: " + segmentNames);
                }
                else
                {
                    LogError.logger.Info("Input SegmentKey is null");
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends each child's name and then recurses into that child before the next sibling,
        /// giving pre-order depth-first order. The catch inside the loop lets the walk continue
        /// with the remaining siblings after one child fails.
        /// </summary>
        public static void DumpAllTheSegmentsInTheVizTh(ref string segmentNames, HPS.SegmentKey segment)
        {
            try
            {
                if (segment == null)
                    return;

                HPS.SegmentKey[] mySegKeyArray;
                segment.ShowSubsegments(out mySegKeyArray);
                foreach (var key in mySegKeyArray)
                {
                    try
                    {
                        segmentNames = segmentNames + key.Name() + ", ";
                        DumpAllTheSegmentsInTheVizTh(ref segmentNames, key);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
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
        /// Turns meshData into a shell in MESH / segmentName: vertices become points, triangle
        /// indices become an HPS face list, and face and vertex normals are attached when face
        /// normals exist. It then sets a front colour, a back-face colour and visibility, and
        /// refreshes the view.
        /// </summary>
        public static void AddMesh(string segmentName, API.Globals.MeshData meshData, float pointSize = 0.1f)
        {
            try
            {
                LogError.logger.Info("Entered. Vertices Count " + meshData.DataInMesh.Vertices.Count + ". Triangles count: " + meshData.DataInMesh.MeshTriangles + "Face Normals Count: " + meshData.DataInMesh.FaceNormals.Count);

                var front_view = Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var rootSegKey = RootSegmentKey;
                // The MESH step passes no create flag and the named step passes true, so repeated
                // calls with the same name add shells to one segment.
                HPS.SegmentKey cadSegKey = rootSegKey.Subsegment(HoopsSegmentKeyIdentifier.MESH.ToString()).Subsegment(segmentName, true);

                HPS.Point[] pts = new HPS.Point[meshData.DataInMesh.Vertices.Count];
                List<HPS.Vector> Normals = new List<HPS.Vector>();
                List<HPS.Vector> vertexNormals = new List<HPS.Vector>();
                // Each triangle takes four ints in the face list: the count 3 and then its three
                // vertex indices. For MeshTriangles [0, 1, 2, 2, 1, 3] there are 6 / 3 = 2
                // triangles and the list is [3, 0, 1, 2, 3, 2, 1, 3]; integer division drops one
                // or two trailing indices.
                int[] fArr = new int[meshData.DataInMesh.MeshTriangles.Count / 3 * 4];

                int i = 0;
                foreach (var p in meshData.DataInMesh.Vertices)
                {
                    if (p != null)
                        pts[i++] = p.ToHPSPoints;
                }
                foreach (var n in meshData.DataInMesh.FaceNormals)
                {
                    if (n == null)
                    {
                        continue;
                    }
                    else
                        Normals.Add(n.ToHPSVector);
                }
                foreach (var n in meshData.DataInMesh.VertexNormals)
                {
                    if (n == null)
                    {
                        continue;
                    }
                    else
                        vertexNormals.Add(n.ToHPSVector);
                }

                for (int index = 0; index < (meshData.DataInMesh.MeshTriangles.Count / 3); index++)
                {
                    try
                    {
                        fArr[index * 4 + 0] = 3;
                        fArr[index * 4 + 1] = meshData.DataInMesh.MeshTriangles[index * 3];
                        fArr[index * 4 + 2] = meshData.DataInMesh.MeshTriangles[index * 3 + 1];
                        fArr[index * 4 + 3] = meshData.DataInMesh.MeshTriangles[index * 3 + 2];
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Adding Index Message: " + ex.Message);
                        LogError.logger.Error("Exception Adding Index Stack Trace: " + ex.StackTrace);
                    }
                }

                LogError.logger.Debug("Normals count " + Normals.Count);
                // When face normals exist the shell is built through a ShellKit so both normal
                // arrays can be set from index 0; otherwise only points and face list are inserted
                // and no normals are given.
                if (Normals.Count > 0)
                {
                    HPS.ShellKit myHPSShellObj = new HPS.ShellKit();
                    myHPSShellObj.SetPoints(pts);
                    myHPSShellObj.SetFacelist(fArr);
                    myHPSShellObj.SetVertexNormalsByRange(0, vertexNormals.ToArray());
                    myHPSShellObj.SetFaceNormalsByRange(0, Normals.ToArray());
                    cadSegKey.InsertShell(myHPSShellObj);
                    LogError.logger.Debug("Added Normals");
                }
                else
                    cadSegKey.InsertShell(pts, fArr);

                // A random colour is used only when meshData has no DisplayColor, and it is then
                // stored back on meshData, so the same mesh keeps that colour afterwards.
                RGBAColor displayColor = new RGBAColor(GetRandRGBValue(), GetRandRGBValue(), GetRandRGBValue());
                if (meshData.DisplayColor != null)
                    displayColor = meshData.DisplayColor.GetColorAsHoopsColorRGBAStruct();
                else
                    meshData.DisplayColor = new API.Globals.PointColor(displayColor.red, displayColor.green, displayColor.blue, API.Globals.ColorFormat.NormalizedValues);

                // Back faces get PointCloudNormalsColor, and back-face culling is turned off
                // below, so faces seen from behind show in that colour and reveal which way the
                // normals point; ShowOrHideMeshNormals switches that culling later.
                cadSegKey.GetMaterialMappingControl().SetFrontFaceColor(displayColor).
                                                        SetBackFaceColor(MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBAStruct());

                cadSegKey.GetVisibilityControl().SetFaces(true).SetText(true);
                cadSegKey.GetCullingControl().SetBackFace(false);
                cadSegKey.GetDrawingAttributeControl().SetPolygonHandedness(HPS.Drawing.Handedness.Left);

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// For each named mesh under MESH, resets the back-face colour to the current
        /// PointCloudNormalsColor and turns back-face culling off when showOrHide is true, so back
        /// faces show in that colour, or on when false, so they are hidden. A null
        /// HoopsSprocketControl is only logged and the method goes on.
        /// </summary>
        public static void ShowOrHideMeshNormals(bool showOrHide, List<string> sNames)
        {
            try
            {
                if (Views.ToolGrid.HoopsSprocketControl == null)
                {
                    LogError.logger.Warn("ToolGrid.ctrl is null.");
                }

                HPS.SegmentKey segKey = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.MESH.ToString(), false);
                foreach (var key in sNames)
                {
                    HPS.SegmentKey mySegKey = segKey.Down(key);
                    // Names with no matching mesh segment are passed over by the Type check.
                    if (mySegKey != null && mySegKey.Type() != HPS.Type.None)
                    {
                        mySegKey.GetMaterialMappingControl().
                              SetBackFaceColor(MPSettings.VisualizeSettings.PointCloudNormalsColor.GetColorAsHoopsColorRGBAStruct());
                        mySegKey.GetCullingControl().SetBackFace(!showOrHide);
                    }
                }
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + sNames.ToString2<String>(","));

                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// For a Circle3d, builds a circle with radius circle.Radius + radius and turns it into a
        /// shell in the "Selection/test1" segment, returning that shell and segment. Any other
        /// feature type returns (null, null); after an exception whatever was assigned before it is
        /// returned.
        /// </summary>
        public static (ShellKey, HPS.SegmentKey) GetShellKeyFromFeature(API.Globals.APIFeatureBase aPIFeature, double radius = 0)
        {
            ShellKey shellHoopsKey = null;
            HPS.SegmentKey mySegmentKey = null;
            try
            {
                HPS.SegmentKey segKey = RootSegmentKey.Subsegment("Selection");

                if (aPIFeature is API.Globals.Circle3d)
                {
                    API.Globals.Circle3d circle = aPIFeature as API.Globals.Circle3d;

                    var circle_kit = new CircleKit();
                    circle_kit.SetCenter(circle.Center.ToHPSPoints);
                    // The extra radius enlarges the circle: a radius of 5 with radius 0.5 gives
                    // 5.5, cast to float.
                    circle_kit.SetRadius((float)(circle.Radius + radius));
                    if (circle.Normal != null)
                    {
                        circle_kit.SetNormal(circle.Normal.ToHPSVector);
                    }
                    else
                        circle_kit.SetNormal(new HPS.Vector(0.0f, 0.0f, 1.0f));

                    // The circle itself is inserted into a newly created root segment, apart from
                    // RootSegmentKey, and only the shell made from it goes under Selection; each
                    // call creates another such root segment.
                    CircleKey curCircle = Database.CreateRootSegment().InsertCircle(circle_kit);
                    mySegmentKey = segKey.Subsegment("test1");
                    shellHoopsKey = mySegmentKey.InsertShellFromGeometry(curCircle);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return (shellHoopsKey, mySegmentKey);
        }
        #endregion
    }
}
