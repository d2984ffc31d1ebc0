/*
 * Builds a simple block model of a linear-rail supporting instrument under
 * root/SUPPORTING_INSTRUMENTS/<instrument name>/CAD_MODEL and animates it as axis values change.
 * CreateInstrument has to run first, because Simulate looks the parts up by the same path without
 * creating it and reports failure when they are absent. A Z move slides the VL bracket, and an X
 * move turns the TT top about the vertical axis. Each frame also carries the matching
 * LinkedSegments along. Frames are drawn on the calling thread with short sleeps, so a Simulate
 * call blocks until the whole motion has played.
 */
using API.Globals;
using HPS;
using System;
using System.Collections.Generic;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System.Linq;
using System.Threading;

namespace MeasurePro.Simulation
{
    /// <summary>
    /// Of the members shown, only LinkedSegments is written when an instance is serialized; every
    /// other member is marked NonSerialized and is not restored from serialized data.
    /// </summary>
    [Serializable]
    public class CreateSimulationInstrument
    {
        /// <summary>
        /// Used as a segment name in the instrument's path, so it must be the same when
        /// CreateInstrument and Simulate run or the parts will not be found.
        /// </summary>
        [field: NonSerialized]
        public string SupportingInstrumentName { get; set; } = string.Empty;

        [field: NonSerialized]
        public string SupportingInstrumentType { get; set; } = string.Empty;

        [field: NonSerialized]
        public string InstrumentModelCreationFilePath { get; set; } = string.Empty;

        /// <summary>
        /// The step count is set to 100 here as well as by its initializer; no geometry exists
        /// until CreateInstrument is called.
        /// </summary>
        public CreateSimulationInstrument(MainWindowM _mainWindow, string instrumentName, string instrumentModelCreationFilePath)
        {
            try
            {
                SupportingInstrumentName = instrumentName;
                InstrumentModelCreationFilePath = instrumentModelCreationFilePath;
                MainWindowM = _mainWindow;

                FluidMotionStepsForSimulation = 100;
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        /// <summary>
        /// Read only after a successful Simulate, to decide whether the scanable path has to be
        /// redrawn.
        /// </summary>
        [field: NonSerialized]
        MainWindowM MainWindowM { get; set; }

        [field: NonSerialized]
        Dictionary<string, SegmentKey> MovableParts { get; set; } = new Dictionary<string, SegmentKey>();

        /// <summary>
        /// Each entry's LinearRailOrRotaryTable decides which move carries it: Linear_Rail entries
        /// follow Z moves, Rotary_Table entries follow X moves.
        /// </summary>
        public Dictionary<string, LinkedObjects> LinkedSegments { get; set; } = new Dictionary<string, LinkedObjects>();
        
        /// <summary>
        /// Number of frames a Z move is split into; X moves use a fixed 30 instead.
        /// </summary>
        [NonSerialized]
        double FluidMotionStepsForSimulation = 100;


        /// <summary>
        /// Only LinearRail builds anything; any other type returns without creating segments.
        /// </summary>
        public void CreateInstrument(API.Globals.SupportingInstrumentType instrumentType)
        {
            try
            {
                if (instrumentType == API.Globals.SupportingInstrumentType.LinearRail)
                {
                    CreateVLandTT();
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        /// <summary>
        /// Any simulationType that is not a LinearRailAxes value leaves the result at
        /// MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode Simulate(object simulationType, double currentValue, double prevValue)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (simulationType is LinearRailAxes)
                {
                    LinearRailAxes linearRailAxes = (LinearRailAxes)simulationType;
                    errorCode = Simulate(linearRailAxes, currentValue, prevValue);
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
            return errorCode;
        }

        private void CreateVLandTT()
        {
            try
            {
                // Passing true creates each missing level, so this path exists afterwards;
                // Simulate walks the same names with false and never creates them.
                SegmentKey supportingInstrumentCADSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString(), true)
                                                                                        .Subsegment(SupportingInstrumentName, true)
                                                                                            .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true);

                CreateVL(supportingInstrumentCADSegmentKey);
                CreateTT(supportingInstrumentCADSegmentKey);
                // Fitting runs after both parts are inserted, so the view frames the whole
                // instrument.
                VisualizeUtilities.FitView(supportingInstrumentCADSegmentKey);
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        /// <summary>
        /// The body is a 400 × 500 box on the origin, as tall as the API rail's maximum lift plus
        /// 200, so it spans y = −250 to 250. The bracket's segment is shifted +350 in Y, so its
        /// 200-wide box spans y = 250 to 450 and sits against the body's face.
        /// </summary>
        private void CreateVL(SegmentKey instrumentSegmentKey, string modelFilePath = "")
        {
            try
            {
                SegmentKey segment_VL = instrumentSegmentKey.Subsegment("VL");

                // Vertical Lift Body
                CreatePrimitiveVizBlocks.CreateACuboid(new Point3D(0, 0, 0),
                                                       "VLBody",
                                                       segment_VL.Subsegment("VLBody"),
                                                       new RGBAColor(0.5f, 0.5f, 0.5f),
                                                       data: new double[] { 400, 500, MeasureProSetting.LinearRailSettingsDict[LinearRailType.API].MaximumVerticalLiftHeight + 200 });

                // The bracket gets its own subsegment so that a modelling matrix can move it
                // without moving the body.
                SegmentKey segment_VLBracket = segment_VL.Subsegment("VLBracket");
                MatrixKit matrixKit = new MatrixKit();
                matrixKit.Translate(0, 350, 0);
                matrixKit.ShowElements(out float[] _);
                segment_VLBracket.SetModellingMatrix(matrixKit);

                // Vertical Lift Bracket
                CreatePrimitiveVizBlocks.CreateACuboid(new Point3D(0, 0, 0),
                                                       "VLBracket",
                                                       segment_VLBracket,
                                                       new RGBAColor(1, 1, 1),
                                                       isMovable: true,
                                                       data: new double[] { 200, 200, 50 });
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        private void CreateTT(SegmentKey instrumentSegmentKey, string modelFilePath = "")
        {
            try
            {
                SegmentKey segment_TT = instrumentSegmentKey.Subsegment("TT");

                MatrixKit matrixKit = new MatrixKit();
                // The whole TT segment is shifted 3000 in Y, away from the lift; the X simulation
                // reads this translation back as the table's center.
                matrixKit.Translate(0, 3000, 0);
                matrixKit.ShowElements(out float[] _);
                segment_TT.SetModellingMatrix(matrixKit);

                CreatePrimitiveVizBlocks.CreateACuboid(new Point3D(0, 0, 0),
                                                       "TTBase",
                                                       segment_TT,
                                                       new RGBAColor(0.5f, 0.5f, 0.5f),
                                                       data: new double[] { 200, 200, 200 });

                // The radius-500 cylinder runs from z = 200 to 300, on top of the 200-high base,
                // in its own subsegment so it can turn while the base stays put.
                CreatePrimitiveVizBlocks.CreateACylinder(new Point3D(0, 0, 0),
                                                         "TTFull",
                                                         segment_TT.Subsegment("TTFull"),
                                                         new RGBAColor(0.2f, 0.2f, 0.2f),
                                                         isMovable: true,
                                                         data: new double[] { 500, 200, 100 });
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        /// <summary>
        /// Z slides the VL bracket and X turns TTFull; any other axis skips both branches and
        /// returns MP_TASK_FAILED. The result only becomes success once a frame finds its segment,
        /// so a model that was never built yields failure.
        /// </summary>
        private MPError.ErrorCode Simulate(LinearRailAxes linearRailAxes, double currentVal, double prevValue)
        {
            MPError.ErrorCode returnCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (linearRailAxes == LinearRailAxes.Z)
                {
                    // No move: returns success at once, without the final redraw further down.
                    if (currentVal == prevValue)
                    {
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    MatrixKit matrixKit = new MatrixKit();
                    MatrixKit prevMatrixKit = new MatrixKit();
                    // The move is split into equal steps ending at currentVal: prev 0 and current
                    // 500 with 100 steps give a step of 5 and positions 5, 10, … 500.
                    double stepForFluidMovement = (currentVal - prevValue) / FluidMotionStepsForSimulation;
                    double currentPosition = prevValue;
                    // With false, missing levels are not created; a missing part gives a key whose
                    // Type() is None, which the check below skips.
                    SegmentKey segmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString(), false)
                                                                   .Subsegment(SupportingInstrumentName, false)
                                                                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false)
                                                                   .Subsegment("VL", false)
                                                                   .Subsegment("VLBracket", false);
                    for (int i = 0; i < FluidMotionStepsForSimulation; i++)
                    {
                        currentPosition += stepForFluidMovement;
                        Console.WriteLine("Current RotationValue: " + currentPosition + ", stepForFluidMovement: " + stepForFluidMovement);
                        if (segmentKey != null && segmentKey.Type() != HPS.Type.None)
                        {
                            matrixKit.Translate(0, 0, Convert.ToSingle(currentPosition));
                            matrixKit.ShowElements(out float[] _);
                            float[] elements = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                            elements[14] = Convert.ToSingle(currentPosition);
                            // The bracket normally has a matrix from CreateVL (the +350 Y shift),
                            // so only its Z translation, element 14, is overwritten with the
                            // absolute position and the other entries are kept.
                            if (segmentKey.ShowModellingMatrix(out MatrixKit modellingMatrix))
                            {
                                if (modellingMatrix.ShowElements(out float[] modellingElements))
                                {
                                    modellingElements[14] = Convert.ToSingle(currentPosition);
                                    modellingMatrix.SetElements(modellingElements);
                                    segmentKey.SetModellingMatrix(modellingMatrix);
                                    returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                                }
                            }
                            else
                            {
                                // Used when the bracket has no local matrix: the translations
                                // accumulated in matrixKit so far are set as its matrix, since
                                // prevMatrixKit is still the identity.
                                segmentKey.GetModellingMatrixControl().Show(out MatrixKit segmentKeyPrevMatrix);
                                MatrixKit finalMatrix = matrixKit.Multiply(prevMatrixKit);
                                segmentKey.SetModellingMatrix(finalMatrix);
                                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                            }

                            // Each linked rail item is translated one step from its own current
                            // matrix, a relative move, while the bracket gets the absolute
                            // position; the result is applied by CADName under INSTRUMENTS.
                            foreach (var item in LinkedSegments.Where(x => x.Value.LinearRailOrRotaryTable == LinearRailOrRotaryTable.Linear_Rail))
                            {
                                item.Value.SegmentKey.ShowModellingMatrix(out MatrixKit linearRailPrevMatrix);
                                linearRailPrevMatrix.Translate(0, 0, Convert.ToSingle(stepForFluidMovement));
                                linearRailPrevMatrix.ShowElements(out float[] linearRailPrevelements);
                                elements[14] = Convert.ToSingle(stepForFluidMovement);
                                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS, item.Value.CADName, MeasureProUtilities.ConvertFloatArrayToDoubleArray(linearRailPrevelements));
                            }
                        }

                        // Redraws on even frames only, sleeping 25 ms each time: 100 frames give
                        // 50 redraws and about 1.25 s of sleep on the calling thread.
                        if (returnCode == MPError.ErrorCode.MP_TASK_SUCCESS && i % 2 == 0)
                        {
                            VisualizeUtilities.RefreshHoopsView();
                            System.Threading.Thread.Sleep(25);
                        }
                    }
                }
                else if (linearRailAxes == LinearRailAxes.X)
                {
                    if (currentVal == prevValue)
                    {
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }

                    MatrixKit matrixKit = new MatrixKit();
                    MatrixKit prevMatrixKit = new MatrixKit();
                    // X values are angles in degrees split over 30 frames: prev 0 and current 90
                    // give 3 degrees per frame.
                    double stepForFluidMovement = (currentVal - prevValue) / 30;
                    double currentPosition = prevValue;
                    SegmentKey TTFullsegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString(), false)
                                                                   .Subsegment(SupportingInstrumentName, false)
                                                                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false)
                                                                   .Subsegment("TT", false)
                                                                   .Subsegment("TTFull", false);
                    SegmentKey TTsegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString(), false)
                                                   .Subsegment(SupportingInstrumentName, false)
                                                   .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false)
                                                   .Subsegment("TT", false);
                    Point point = new Point();
                    for (int i = 0; i < 30; i++)
                    {
                        currentPosition += stepForFluidMovement;
                        Console.WriteLine("Current RotationValue: " + currentPosition + ", stepForFluidMovement: " + stepForFluidMovement);
                        // The table center is read every frame from TT's translation, elements 12
                        // to 14, which CreateTT set to (0, 3000, 0); if TT is missing, point stays
                        // at the origin.
                        if (TTsegmentKey != null && TTsegmentKey.Type() != HPS.Type.None)
                        {
                            MatrixKit modellingMatrix = new MatrixKit();
                            if (!TTsegmentKey.ShowModellingMatrix(out modellingMatrix))
                            {

                                TTsegmentKey.GetModellingMatrixControl().Show(out modellingMatrix);
                            }
                            modellingMatrix.ShowElements(out float[] modellingElements);
                            point = new Point(modellingElements[12], modellingElements[13], modellingElements[14]);
                        }

                        if (TTFullsegmentKey != null && TTFullsegmentKey.Type() != HPS.Type.None)
                        {
                            // The kit is rebuilt each iteration with the absolute angle, and the
                            // result is written over the cylinder's matrix.
                            matrixKit = new MatrixKit();
                            matrixKit.RotateOffAxis(new Vector(0, 0, 1), Convert.ToSingle(currentPosition));
                            matrixKit.ShowElements(out float[] rotationElements);
                            if (TTFullsegmentKey.ShowModellingMatrix(out MatrixKit modellingMatrix))
                            {
                                modellingMatrix.ShowElements(out float[] modellingElements);
                                MatrixKit finalMatrix = matrixKit.Multiply(prevMatrixKit);
                                TTFullsegmentKey.SetModellingMatrix(finalMatrix);
                                finalMatrix.ShowElements(out modellingElements);
                                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                            }
                            else
                            {
                                // TTFull has no local matrix until one is first set here, so the
                                // very first frame takes this branch and combines the rotation
                                // with what the control reports; later frames take the branch
                                // above.
                                TTFullsegmentKey.GetModellingMatrixControl().Show(out MatrixKit segmentKeyPrevMatrix);
                                segmentKeyPrevMatrix.ShowElements(out float[] segmentKeyPrevMatrixElemets);
                                MatrixKit finalMatrix = matrixKit.Multiply(segmentKeyPrevMatrix);
                                TTFullsegmentKey.SetModellingMatrix(finalMatrix);
                                finalMatrix.ShowElements(out segmentKeyPrevMatrixElemets);
                                returnCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                            }

                            // Rotary items turn one step per frame about the table center. Their
                            // position is moved by RotateObjectOnRotaryTable, their orientation by
                            // a Z rotation of the same step, and the computed position then
                            // replaces the translation that rotation produced. An item at (100,
                            // 3000, 50) with a 3° step moves to about (99.86, 3005.23, 50).
                            foreach (var item in LinkedSegments.Where(x => x.Value.LinearRailOrRotaryTable == LinearRailOrRotaryTable.Rotary_Table))
                            {
                                item.Value.SegmentKey.ShowModellingMatrix(out MatrixKit itemMatrix);
                                itemMatrix.ShowElements(out float[] elements);
                                (double X, double Y, double Z) = RotateObjectOnRotaryTable(elements[12], elements[13], elements[14], point.x, point.y, point.z, stepForFluidMovement);
                                itemMatrix.RotateOffAxis(new Vector(0, 0, 1), Convert.ToSingle(stepForFluidMovement));
                                itemMatrix.ShowElements(out elements);
                                elements[12] = (float)X;
                                elements[13] = (float)Y;
                                elements[14] = (float)Z;

                                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.CAD_MODEL, item.Value.CADName, MeasureProUtilities.ConvertFloatArrayToDoubleArray(elements));
                            }
                            // Sits inside the TTFull check, so nothing is drawn while TTFull is
                            // missing; 30 frames give 15 redraws with 30 ms sleeps.
                            if (returnCode == MPError.ErrorCode.MP_TASK_SUCCESS && i % 2 == 0)
                            {
                                VisualizeUtilities.RefreshHoopsView();
                                System.Threading.Thread.Sleep(30);
                            }
                        }
                    }
                }

                // After a successful move, the scanable path is redrawn for the active LADAR
                // instrument when the main window shows it, so it follows the moved parts.
                if (returnCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (MainWindowM.IsCADScanablePathShow)
                    {
                        string ladarInstrumentName = MainWindowM.TreeModel.GetActiveInstrument(InstrumentType.LADAR).DisplayName;
                        VisualizeUtilities.ShowScanablePathOnCAD(true, ladarInstrumentName, new LDCADContourPathSettings());
                    }
                    VisualizeUtilities.RefreshHoopsView();
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
            return returnCode;
        }
        /// <summary>
        /// Rotates an object on a rotary table around a specified center point.
        /// </summary>
        /// <param name="objectX">The X-coordinate of the object before rotation.</param>
        /// <param name="objectY">The Y-coordinate of the object before rotation.</param>
        /// <param name="objectZ">The Z-coordinate of the object before rotation.</param>
        /// <param name="tableCenterX">The X-coordinate of the rotary table's center.</param>
        /// <param name="tableCenterY">The Y-coordinate of the rotary table's center.</param>
        /// <param name="tableCenterZ">The Z-coordinate of the rotary table's center (z-axis unchanged but included for completeness).</param>
        /// <param name="rotationAngleInDegrees">The angle to rotate the object in degrees.</param>
        /// <returns>A tuple containing the new X, Y, and Z coordinates of the object after rotation.</returns>
        public static (double X, double Y, double Z) RotateObjectOnRotaryTable(double objectX, double objectY, double objectZ, 
                                                                               double tableCenterX, double tableCenterY, double tableCenterZ, 
                                                                               double rotationAngleInDegrees)
        {
            try
            {
                // Translate the object coordinates so that the rotary table center is the new origin
                double translatedX = objectX - tableCenterX;
                double translatedY = objectY - tableCenterY;
                double translatedZ = objectZ - tableCenterZ; // Z coordinate is not affected by rotation around Z-axis

                // Convert the rotation angle from degrees to radians
                double rotationAngleInRadians = rotationAngleInDegrees * Math.PI / 180;

                // Calculate the cosine and sine of the angle
                double cosTheta = Math.Cos(rotationAngleInRadians);
                double sinTheta = Math.Sin(rotationAngleInRadians);

                // Perform the rotation
                double rotatedX = translatedX * cosTheta - translatedY * sinTheta;
                double rotatedY = translatedX * sinTheta + translatedY * cosTheta;
                double rotatedZ = translatedZ; // Z-coordinate is not changed when rotating around the Z-axis

                // Translate the rotated object coordinates back to the original space
                double finalX = rotatedX + tableCenterX;
                double finalY = rotatedY + tableCenterY;
                double finalZ = rotatedZ + tableCenterZ;

                // Positive angles turn counterclockwise seen from +Z: (10, 0, 5) about the origin
                // by 90° becomes (0, 10, 5).
                return (finalX, finalY, finalZ);
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
         
            // Reached only after a caught exception; the object is then reported as not moved.
            return (objectX, objectY, objectZ);
        }
    }
}
