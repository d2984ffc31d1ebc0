/*
 * Loads instrument and accessory CAD files into the HOOPS segment tree under the root segment,
 * places them with the instrument's alignment and coordinate frames, moves a CAD segment from one
 * frame to another, and pulls nominal geometric features out of a CAD file through the native
 * Exchange processor. The instrument import creates the INSTRUMENTS/<instrument>/CAD_MODEL path
 * and waits for the asynchronous import. It then applies transforms to the instrument segment,
 * sets display defaults, attaches a hidden laser line display and, for a laser tracker, loads the
 * SMR accessory beneath the same instrument segment. Feature extraction shares one processor
 * object and one mutex with the rest of the class. The mutex is held from processor start through
 * feature and plane-vertex retrieval, then released before the managed features are stored on the
 * CAD object and drawn. Failures are logged and reported through the bool result rather than
 * thrown.
 */
using System;
using System.IO;
#pragma warning disable CS8002 // Referenced assembly does not have a strong name
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
#pragma warning restore CS8002
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using HPS;
using static HPS.Stream;
using MeasurePro.Utilities;
using MeasurePro.Wrappers.CadModelProcessor;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Exception = System.Exception;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Returns false when the file is missing or the import throws. A finished import whose
        /// status is not Success also ends in true, so true does not prove the model is shown.
        /// Passing both frames applies alignment and coordinate together through
        /// ApplyAlignmentAndCoordToInstrument. Passing only one applies just that matrix. Passing
        /// neither leaves the model where the file put it.
        /// </summary>
        public static bool ImportCadForInstrumentHSF(string filename, string instrumentName, InstrumentType instrumentType, AlignmentFrame instrumentAlignmentFrame = null, CoordinateFrame instrumentCoord = null)
        {
            try
            {
                if (!System.IO.File.Exists(filename))
                {
                    LogError.logger.Warn("Input File Not Found. File: " + filename);
                    return false;
                }

                // check and create sub-segment to load model
                var lstSegKeys = ToolGrid.RootSegmentKey;
                // Each Subsegment call with true creates the segment if it is absent, so the first
                // import for an instrument builds the whole INSTRUMENTS/<instrumentName>/CAD_MODEL
                // chain. The model goes into CAD_MODEL, while the transforms and the laser line
                // display go on its parent, the instrument segment, so both are placed by the same
                // matrices.
                var subSegKeys = lstSegKeys
                             .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), true)
                             .Subsegment(instrumentName, true)
                             .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true);

                // Construct and fill-in the import options kit.
                try
                {
                    ImportOptionsKit optionsKit = new ImportOptionsKit();
                    // Points the import at the CAD_MODEL segment built above, so the file's
                    // geometry lands inside the instrument's own branch.
                    optionsKit.SetSegment(subSegKeys);
                    // Import the file, retriving the result as an ImportNotifier.
                    ImportNotifier notifier = HPS.Stream.File.Import(filename, optionsKit);

                    // HPSquit default is to import asynchronously (without blocking). Must wait for import to be completed before trying to use the notifier results.
                    notifier.Wait();

                    // Only the Success branch does any placement or display set-up. Any other
                    // status skips all of it, and the method still reaches return true.
                    if (notifier.Status() == IOResult.Success)
                    {
                        // Query information from the import:
                        var results = notifier.GetResults();

                        // Timelines - and thus async imports - are 'flattened'. Assume an async timeline import and retrieve the concatenated segment key.
                        results.ShowSegment(out subSegKeys);

                        // get the name
                        var name = subSegKeys.Name();

                        // apply transformation only if not 0
                        if (instrumentCoord != null && instrumentAlignmentFrame != null)
                            ApplyAlignmentAndCoordToInstrument(instrumentName, instrumentAlignmentFrame.GetTransformationMatrixTranspose(), instrumentCoord.GetTransformationMatrixTranspose(), fitVizThisSegment: false);
                        else if (instrumentCoord != null)
                            ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS, instrumentName, instrumentCoord.GetTransformationMatrixTranspose(), move_all_: false, fitVizToThisSegment: false);
                        else if (instrumentAlignmentFrame != null)
                            ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS, instrumentName, instrumentAlignmentFrame.GetTransformationMatrixTranspose(), move_all_: false, fitVizToThisSegment: false);

                        // hide edges by default
                        if (subSegKeys != null && subSegKeys.Type() != HPS.Type.None)
                        {
                            // Faces stay on while lines and edges are switched off and eye-dome
                            // lighting is disabled. The same line, edge and lighting switches are
                            // repeated on each child returned by ShowSubsegments, so a child
                            // carrying its own setting is overridden too. Children keep whatever
                            // face setting they had.
                            subSegKeys.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false);
                            subSegKeys.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                            // setting for the child segments
                            subSegKeys.ShowSubsegments(out var childclass);
                            foreach (var child in childclass)
                            {
                                // Child keys whose type is None are skipped, so an empty key does
                                // not throw in the middle of the loop.
                                if (child != null && child.Type() != HPS.Type.None)
                                {
                                    child.GetVisibilityControl().SetLines(false).SetEdges(false);
                                    child.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                                }
                            }
                        }

                        // The matrix comes from the imported segment itself, not from the
                        // instrument segment the transforms were applied to, and it is passed to
                        // AddLaserLineDisplay.
                        subSegKeys.ShowModellingMatrix(out MatrixKit matrix);

                        // These lookups pass false because the INSTRUMENTS and instrument segments
                        // were already created above. The display is added under the instrument
                        // segment and hidden straight away, so a fresh import never shows the
                        // laser line until something shows it again.
                        AddLaserLineDisplay(ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                         .Subsegment(instrumentName, false), instrumentName, instrumentType, matrix);
                        ShowOrHideLaserLineDisplay(false, instrumentName);

                        // Only laser trackers get the SMR accessory, loaded from the executable's
                        // folder. The accessory import's own true or false result is not checked
                        // here and does not change this method's result.
                        if (instrumentType == InstrumentType.LaserTracker)
                            ImportCadForInstrumentAccessoryHSF(Constants.ExeLocation + Constants.SMR_CAD, instrumentName, HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY_SMR);
                    }
                }
                catch (HPS.IOException e)
                {
                    // An notifier error - an error attributed to 'File Import' - 'Unable to open file for reading' - a file read error.
                    LogError.logger.Error("HPS IOException Message: " + e.Message);
                    LogError.logger.Error("HPS IOException Stack Trace: " + e.StackTrace);
                    return false;
                }
                catch (System.Exception e)
                {

                    // Any non-IO failure during the import or the set-up after it lands here and
                    // returns false after logging. The outer catch only sees errors raised outside
                    // this try, such as while building the segment chain.
                    LogError.logger.Error("HPS Exception Message: " + e.Message);
                    LogError.logger.Error("HPS Exception Stack Trace: " + e.StackTrace);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: File Name: " + filename + ", Segment Name: " + instrumentName);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Re-imports an instrument model from scratch. The instrument segment is flushed first,
        /// clearing what an earlier import placed under it, so the new model does not sit beside
        /// the old model, its transforms or its laser line display. ImportCadForInstrumentHSF then
        /// rebuilds everything, and its result is returned.
        /// </summary>
        public static bool UpdateRadianCADAfterConnection(string filename, string instrumentName, InstrumentType instrumentType, AlignmentFrame activeFrame = null, CoordinateFrame instrumentCoord = null)
        {
            try
            {
                // delete and create again
                try
                {
                    // delete the seg if exists
                    var instrumentSegmentKey = ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                                     .Subsegment(instrumentName, false);

                    // if exists then remove it
                    if (instrumentSegmentKey != null && instrumentSegmentKey.Type() != HPS.Type.None)
                    {
                        // Flush empties the segment but keeps the instrument segment key, so the
                        // import's Subsegment calls find it again and recreate what lies beneath.
                        instrumentSegmentKey.Flush();
                    }
                }
                catch (Exception e)
                {
                    // A failed flush is only logged. The import below still runs, so old content
                    // can remain alongside the new model.
                    LogError.logger.Error("Exception While Deleting Plus Message: " + e.Message);
                    LogError.logger.Error("Exception While Deleting Plus Stack Trace: " + e.StackTrace);
                }

                return ImportCadForInstrumentHSF(filename, instrumentName, instrumentType, activeFrame, instrumentCoord);

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: File Name: " + filename + ", Segment Name: " + instrumentName);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Imports an accessory model into
        /// INSTRUMENTS/&lt;instrumentName&gt;/INSTRUMENTS_ACCESSORY/&lt;accessory type&gt; and
        /// places it with a fixed rotation and translation. The first two lookups pass false, so
        /// the instrument segment is expected to exist already, as it does when this is called from
        /// ImportCadForInstrumentHSF. Only the two accessory levels are created on demand. Returns
        /// false for a missing file, an HPS.IOException or any other exception, and true otherwise,
        /// including when the import status is not Success.
        /// </summary>
        public static bool ImportCadForInstrumentAccessoryHSF(string filename, string instrumentName, HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifierAccesoryType)
        {
            try
            {
                if (!System.IO.File.Exists(filename))
                {
                    LogError.logger.Warn("Input File Not Found. File: " + filename);
                    return false;
                }

                // check and create sub-segment to load model
                var lstSegKeys = ToolGrid.RootSegmentKey;
                var subSegKeys = lstSegKeys.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                                      .Subsegment(instrumentName, false)
                                      .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS_ACCESSORY.ToString(), true)
                                      .Subsegment(HoopsSegmentKeyIdentifierAccesoryType.ToString(), true);

                // Construct and fill-in the import options kit.
                try
                {
                    ImportOptionsKit optionsKit = new ImportOptionsKit();
                    optionsKit.SetSegment(subSegKeys);
                    // Import the file, retriving the result as an ImportNotifier.
                    ImportNotifier notifier = HPS.Stream.File.Import(filename, optionsKit);

                    // HPSquit default is to import asynchronously (without blocking). Must wait for import to be completed before trying to use the notifier results.
                    notifier.Wait();

                    if (notifier.Status() == IOResult.Success)
                    {
                        // Query information from the import:
                        var results = notifier.GetResults();

                        // Timelines - and thus async imports - are 'flattened'. Assume an async timeline import and retrieve the concatenated segment key.
                        results.ShowSegment(out subSegKeys);

                        // get the name
                        var name = subSegKeys.Name();

                        //apply on smr cad for probe3D
                        var modellingMatrixControl = subSegKeys.GetModellingMatrixControl();
                        // Rotate and then Translate act on the same modelling matrix control and
                        // accumulate in this order, so swapping them moves the accessory somewhere
                        // else. The values are fixed and are applied whatever accessory type is
                        // passed in. Because this segment sits inside the instrument segment, the
                        // instrument's own transform is applied on top.
                        modellingMatrixControl.Rotate(75.0f, 0.0f, 0.0f);
                        modellingMatrixControl.Translate(0.1f, 103.4f, -120.1f);

                        // Unlike the instrument import, only this segment's visibility is set. Its
                        // subsegments are left as imported.
                        if (subSegKeys != null && subSegKeys.Type() != HPS.Type.None)
                        {
                            subSegKeys.GetVisibilityControl().SetFaces(true).SetLines(false).SetEdges(false);
                            subSegKeys.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);
                        }

                    }

                }
                catch (HPS.IOException e)
                {
                    // An notifier error - an error attributed to 'File Import' - 'Unable to open file for reading' - a file read error.
                    LogError.logger.Error("IOException Message: " + e.Message);
                    // Only HPS.IOException is caught at this level. Any other exception reaches
                    // the outer catch, which also returns false.
                    LogError.logger.Error("IOException Stack Trace: " + e.StackTrace);
                    return false;

                }
                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: File Name: " + filename + ", Segment Name: " + instrumentName);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Moves a segment under sEGMENT_KEY_NAME from the placement given by currentCadFrame to
        /// that placement combined with transformToMove. It concatenates the inverse of the current
        /// frame's matrix, then the new matrix, onto the segment's existing modelling matrix. This
        /// cancels the old placement only if that modelling matrix really holds currentCadFrame;
        /// otherwise the leftover difference stays in the result. Always returns true, and a
        /// missing segment is only logged.
        /// </summary>
        public static bool MoveCadGeometry(string segmentName, CoordinateFrame currentCadFrame, Frame3d transformToMove, HoopsSegmentKeyIdentifier sEGMENT_KEY_NAME = HoopsSegmentKeyIdentifier.INSTRUMENTS)
        {
            ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
            var lstSegKeys = ToolGrid.RootSegmentKey;

            // This matrix is used twice: inverted, to take the current placement off, and as the
            // left factor of the target placement.
            var cadtoWorld = currentCadFrame.Frame.ToMatrix4d();

            // The product order matters: cadtoWorld is on the left and transformToMove on the
            // right. Swapping them gives a different placement whenever the two matrices do not
            // commute.
            var cadtoNominalMatrix = (Matrix<double>)cadtoWorld * (Matrix<double>)transformToMove.ToMatrix4d();

            float[] transformation = new float[16];
            float[] modellingmatrix = new float[16];
            // The loops write m[j,i] to index i*4+j, so each float array holds the transpose of
            // its MathNet matrix laid out row by row. For example, row 0, column 3 of cadtoWorld
            // lands at index 3*4+0 = 12, and row 2, column 1 lands at index 1*4+2 = 6. Both arrays
            // use the same layout, so the inverse and the target stay consistent.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    transformation[(i * 4) + j] = (float)cadtoWorld[j, i];
                    modellingmatrix[(i * 4) + j] = (float)cadtoNominalMatrix[j, i];
                }
            }

            // Only the current-frame matrix is inverted, because it is the part being taken off
            // before the target is applied.
            var transformationmatrix = new MatrixKit(transformation).Invert();
            var shouldbeMatrix = new MatrixKit(modellingmatrix);

            try
            {
                //removeing Current CAD from  world
                ModellingMatrixControl instrumentSegmentKey = lstSegKeys.Subsegment(sEGMENT_KEY_NAME.ToString(), false)
                                         .Subsegment(segmentName, false).GetModellingMatrixControl();
                var test = lstSegKeys.Subsegment(sEGMENT_KEY_NAME.ToString(), false).Subsegment(segmentName, false).Name();

                //concatenating the instrument.
                instrumentSegmentKey.Concatenate(transformationmatrix).Concatenate(shouldbeMatrix);
                RefreshHoopsView();
            }
            catch (Exception e)
            {
                // Any exception, including a missing segment, is logged as the instrument not
                // being found. The method still returns true below.
                LogError.logger.Warn("No Instrument: " + segmentName + " Found.");
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// Walks every subcomponent of cad's model that is an Exchange product occurrence or
        /// representation item. For each one it reads the type of every metadata entry and, for
        /// each key, the name of the segment obtained through Up(). Exceptions are caught without
        /// logging.
        /// </summary>
        public static void TraverseExchangeCADComponents(CAD cad)
        {
            try
            {
                // The two component-type flags are OR-ed, so a single GetAllSubcomponents call
                // returns both kinds.
                var allSubComponents = cad.CADModel.GetAllSubcomponents(HPS.Component.ComponentType.ExchangeProductOccurrence | HPS.Component.ComponentType.ExchangeRepresentationItemMask);
                foreach (var component in allSubComponents)
                {
                    var metaDatas = component.GetAllMetadata();
                    foreach (var data in metaDatas)
                    {
                        var type = data.Type();
                    }

                    foreach (var key in component.GetKeys())
                    {
                        var mKey = key.Up();
                        var name = mKey.Name();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Runs the native Exchange processor on filename and collects the counted features and
        /// plane outlines while holding the shared mutex. It then rebuilds the CAD object's
        /// extracted-feature dictionaries and draws each feature, leaving them hidden. cadScale is
        /// set to 1.0 first so it is assigned on every return, and the processor may overwrite it
        /// on a successful start. Returns false for a missing file, a failed start, a failed
        /// feature or plane-size retrieval, or a cone-building error. Exceptions inside the
        /// retrieve-and-draw block are logged, and the method still returns true.
        /// </summary>
        public static bool ExtractFeaturesFromCADExchangeParser(string filename, string sSegName, CAD cad, out double cadScale)
        {
            cadScale = 1.0;
            int[] sizeArray;
            MeasurePro.Wrappers.Sphere[] extractedSpheres;
            Circle[] extractedCircles;
            Cylinder2Centers[] extractedCylinders;
            Cone2Centers[] extractedCones;
            MeasurePro.Wrappers.Rectangle[] extractedRectangles;
            Slot[] extractedSlots;
            MeasurePro.Wrappers.Plane[] extractedPlanes;
            // Records whether this call currently holds MutexForHoopsExchange, so the catch blocks
            // release it only when it was taken and not yet released. It is cleared right after
            // the normal release at the end of native retrieval.
            bool exchangeLocked = false;

            try
            {
                if (!System.IO.File.Exists(filename))
                {
                    LogError.logger.Warn("Input File Not Found. File: " + filename);
                    return false;
                }

                ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();
                var lstSegKeys = ToolGrid.RootSegmentKey;

                var instrumentSegmentKey = lstSegKeys.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false)
                                                 .Subsegment(sSegName, false);


                // Serialises use of the shared ExchangeModelProcessor. Every exit between here and
                // the normal release must call ReleaseMutex, as each early return below does, or
                // later callers block forever on WaitOne.
                MutexForHoopsExchange.WaitOne();
                exchangeLocked = true;

                // StartProcessFunc fills eight counts. Indices 0 to 5 size the sphere, circle,
                // cylinder, cone, rectangle and slot arrays, and index 7 sizes the plane array.
                sizeArray = new int[8];

                try
                {


                    // The processor is created once and kept in the shared field for later calls.
                    // Creation happens after WaitOne, so callers that take the mutex never create
                    // two.
                    if (ExchangeModelProcessor == null)
                    {
                        ExchangeModelProcessor = new ExchangeModelProcessor();
                    }

                    if (ExchangeModelProcessor == null)
                    {
                        return false;
                    }

                    // All orientation and facet flags are passed as false, and the unit starts as
                    // millimetres. StartProcessFunc can overwrite lengthUnit, cadScale and
                    // numPathsToSave through ref.
                    var gcsIsYUP = false;
                    var cadIsYUP = false;
                    var cadIsZUP = false;
                    var useSmallestFacet = false;
                    int numPathsToSave = 0;
                    LengthUnitType lengthUnit = LengthUnitType.LengthUnit_MM;

                    if (!ExchangeModelProcessor.StartProcessFunc(AppDomain.CurrentDomain.BaseDirectory, filename, sSegName,
                        sizeArray, ref numPathsToSave, ref lengthUnit, ref cadScale, useSmallestFacet, gcsIsYUP, cadIsYUP, cadIsZUP))
                    {
                        LogError.logger.Warn("Could not Load Hoops Exchange");
                        MutexForHoopsExchange.ReleaseMutex();
                        return false;
                    }

                    // Assembly paths are collected only when more than one path is reported, so a
                    // single-file model adds nothing to AssembleFilesPathToCopy. Each native entry
                    // carries a buffer and a length, and Substring(0, size) keeps just the first
                    // size characters; for example, size 14 keeps 14 characters. Paths are
                    // appended, not replaced, so repeated calls on the same CAD object accumulate
                    // entries.
                    if (numPathsToSave > 1)
                    {
                        AssembleFilePath[] assembleFilePath;
                        assembleFilePath = new AssembleFilePath[numPathsToSave];
                        ExchangeModelProcessor.GetAssemblePathsLoadedFunc(assembleFilePath);

                        //update the cad so it can copy files
                        if (cad.AssembleFilesPathToCopy == null)
                        {
                            cad.AssembleFilesPathToCopy = new System.Collections.Generic.List<string>();
                        }

                        foreach (AssembleFilePath pathToSave in assembleFilePath)
                        {
                            cad.AssembleFilesPathToCopy.Add(pathToSave.path.Substring(0, pathToSave.size));
                        }
                    }

                    // Holds the unit the processor reported, or millimetres if it left the value
                    // unchanged.
                    cad.CADLenghthUnit = lengthUnit;
                }
                catch (System.DllNotFoundException e)
                {
                    // A missing native DLL produces a message box as well as the log entries. Both
                    // catch blocks call ReleaseFunc before ReleaseMutex, so the processor is
                    // released while this call still holds the lock.
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Required CAD Processing Dlls or its dependencies not found. Please contact API Support.", MeasurePro.Properties.Resources.PopUpMeasureProHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, false, "ExtractFeaturesFromCADExchangeParser", true);
                    LogError.logger.Error("DllNotFoundException Message: " + e.Message);
                    LogError.logger.Error("DllNotFoundException Stack Trace: " + e.StackTrace);

                    ExchangeModelProcessor.ReleaseFunc();
                    MutexForHoopsExchange.ReleaseMutex();
                    return false;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

                    ExchangeModelProcessor.ReleaseFunc();
                    MutexForHoopsExchange.ReleaseMutex();
                    return false;
                }

                // Arrays are sized from the counts StartProcessFunc wrote. A zero count gives an
                // empty array, which later leaves that kind's feature dictionary untouched.
                extractedSpheres = new MeasurePro.Wrappers.Sphere[sizeArray[0]];
                extractedCircles = new Circle[sizeArray[1]];
                extractedCylinders = new Cylinder2Centers[sizeArray[2]];
                extractedCones = new Cone2Centers[sizeArray[3]];
                extractedRectangles = new MeasurePro.Wrappers.Rectangle[sizeArray[4]];
                extractedSlots = new Slot[sizeArray[5]];
                extractedPlanes = new MeasurePro.Wrappers.Plane[sizeArray[7]];

                LogError.logger.Info("Extracted " + sizeArray[0] + " Spheres, " + sizeArray[1] + " Circles, " +
                    sizeArray[2] + " Cylinders, " + sizeArray[3] + " Cones," + sizeArray[4] + " Rectangles," +
                    sizeArray[5] + " Slots.");

                try
                {
                    //tessaltion points.

                    try
                    {
                        // Tessellation points are optional. They are requested only when more than
                        // one is reported, and stored on the CAD object only when the number
                        // actually copied equals the reported count. Any exception here is logged
                        // without stopping feature extraction.
                        var numTtessalationPoints = ExchangeModelProcessor.GetNumberOfTessalationPointsFunc();

                        if (numTtessalationPoints > 1)
                        {
                            var tessaltionPoint = new CADTessalationPoint[numTtessalationPoints];

                            var actualNumberOfPointsExtracted = ExchangeModelProcessor.GetTessalationPointsFunc(tessaltionPoint);

                            if (actualNumberOfPointsExtracted == numTtessalationPoints)
                            {
                                cad.AddTessalationData(tessaltionPoint);
                                LogError.logger.Info("Tessaltion Data for : " + sSegName + " has size: " + numTtessalationPoints);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message During tessalation: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    // Fills the seven arrays in place. On false, the processor and mutex are
                    // released and false is returned before any dictionary is touched.
                    if (!ExchangeModelProcessor.GetAllExtractedFeaturesFunc(extractedSpheres, extractedCircles,
                            extractedCylinders, extractedCones, extractedRectangles, extractedSlots, extractedPlanes))
                    {
                        LogError.logger.Error("GetAllExtractedFeaturesFunc in exchangeparser returned false");
                        ExchangeModelProcessor.ReleaseFunc();
                        MutexForHoopsExchange.ReleaseMutex();
                        return false;
                    }


                    // Plane outlines take two passes: first one vertex count per plane, then one
                    // buffer per plane sized from that count and filled by plane index. The count
                    // array has sizeArray[7] entries, the same length as extractedPlanes, so one
                    // index serves both arrays.
                    var planeVertecies = new int[sizeArray[7]];
                    if (!ExchangeModelProcessor.GetAllPlaneVerticeSizes(planeVertecies))
                    {
                        LogError.logger.Error("GetAllVerticeSizes in exchangeparser returned false");
                        ExchangeModelProcessor.ReleaseFunc();
                        MutexForHoopsExchange.ReleaseMutex();
                        return false;
                    }

                    // With counts {4, 6}, plane 0 gets a 4-point buffer filled by
                    // GetAllPlaneVertices(0, …) and plane 1 gets a 6-point buffer filled by
                    // GetAllPlaneVertices(1, …).
                    var count = 0;
                    foreach (var vertex in planeVertecies)
                    {
                        var vBuffer = new Point3[vertex];
                        ExchangeModelProcessor.GetAllPlaneVertices(count, vBuffer);
                        extractedPlanes[count].vertices = vBuffer;
                        count++;
                    }

                    // Native work ends here and only managed data is used from now on, so the
                    // processor and lock are released and exchangeLocked is cleared before the
                    // dictionaries are built and drawn.
                    ExchangeModelProcessor.ReleaseFunc();
                    MutexForHoopsExchange.ReleaseMutex();
                    exchangeLocked = false;

                    // making all dictionaries
                    cad.ToggleExtractedFeaturesVisibility(false, ExtractFeaturesEnum.All);
                    // View updates are switched off while features are added one by one, then
                    // switched back on before the single refresh at the end. The cone catch also
                    // switches them back on because it returns early.
                    EnableHoopsViewUpdate = false;
                    const bool defaultDisplayColor = true;

                    // dictionaries for visualization
                    try
                    {
                        if (cad.ExtractedCirclesFeature == null)
                        {
                            cad.ExtractedCirclesFeature = new Dictionary<string, Circle3d>();
                        }

                        // Every feature block follows the same pattern: create the dictionary if
                        // it is missing, clear it only when this extraction found at least one of
                        // that kind, then add. A run that finds no circles keeps the circles from
                        // an earlier run, while a run that finds any replaces all of them.
                        if (extractedCircles.Length != 0 && cad.ExtractedCirclesFeature.Count > 0)
                        {
                            cad.ExtractedCirclesFeature.Clear();
                        }

                        foreach (var circle in extractedCircles)
                        {
                            // Circles with a diameter of zero or less are skipped and are never
                            // stored or drawn.
                            if (circle.diameter > 0)
                            {
                                var cir = new Circle3d(new FeatureDetails("NominalCircle_", FeatureType.Circle, FeatureNominalType.Nominal), circle);
                                // AddExtractedCircle takes the prefix and returns the key the
                                // circle was stored under. That key, not the prefix, is used both
                                // to read the dictionary and to name the drawn circle.
                                var circleName = cad.AddExtractedCircle("NominalCircle_", cir);
                                AddCircle(cad.ExtractedCirclesFeature[circleName], circleName, true, defaultDisplayColor);

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    try
                    {
                        if (cad.ExtractedSpheresFeature == null)
                        {
                            cad.ExtractedSpheresFeature = new Dictionary<string, API.Globals.Sphere>();
                        }

                        if (extractedSpheres.Length != 0 && cad.ExtractedSpheresFeature.Count > 0)
                        {
                            cad.ExtractedSpheresFeature.Clear();
                        }

                        foreach (var sphere in extractedSpheres)
                        {
                            // Spheres follow the same rule: only positive diameters are stored and
                            // drawn.
                            if (sphere.diameter > 0)
                            {
                                var sph = new API.Globals.Sphere(new FeatureDetails("NominalSphere_", FeatureType.Sphere, FeatureNominalType.Nominal), sphere);
                                var sphereName = cad.AddExtractedSphere("NominalSphere_", sph);
                                AddSphere(cad.ExtractedSpheresFeature[sphereName], sphereName, true, defaultDisplayColor);

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    try
                    {
                        if (cad.ExtractedCylindersFeature == null)
                        {
                            cad.ExtractedCylindersFeature = new Dictionary<string, CylinderFeature>();
                        }

                        if (extractedCylinders.Length != 0 && cad.ExtractedCylindersFeature.Count > 0)
                        {
                            cad.ExtractedCylindersFeature.Clear();
                        }

                        foreach (var cylinder in extractedCylinders)
                        {
                            // Only cylinders with a positive diameter are stored and drawn.
                            if (cylinder.diameter > 0)
                            {
                                var cyl = new CylinderFeature(new FeatureDetails("NominalCylinder_", FeatureType.Cylinder, FeatureNominalType.Nominal), cylinder);
                                var cylinderName = cad.AddExtractedCylinder("NominalCylinder_", cyl);
                                AddCylinder(cad.ExtractedCylindersFeature[cylinderName], cylinderName, true, defaultDisplayColor);

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    try
                    {
                        if (cad.ExtractedConesFeature == null)
                        {
                            cad.ExtractedConesFeature = new Dictionary<string, ConeFeature>();
                        }

                        if (extractedCones.Length != 0 && cad.ExtractedConesFeature.Count > 0)
                        {
                            cad.ExtractedConesFeature.Clear();
                        }

                        foreach (var cone in extractedCones)
                        {
                            // A cone is kept when either end diameter is positive. For example,
                            // diameters 0 and 12 pass, while 0 and 0 are skipped.
                            if (cone.diameter1 > 0 || cone.diameter2 > 0)
                            {
                                var co = new ConeFeature(new FeatureDetails("NominalCone_", FeatureType.Cone, FeatureNominalType.Nominal), cone);
                                var coneName = cad.AddExtractedCone("NominalCone_", co);
                                AddCone(cad.ExtractedConesFeature[coneName], coneName, true, defaultDisplayColor);

                            }
                        }


                    }
                    catch (Exception e)
                    {
                        // Unlike the other feature blocks, a failure while building cones aborts
                        // the method. View updates are restored and false is returned, so the
                        // rectangles, slots and planes of this run are never added.
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        EnableHoopsViewUpdate = true;
                        return false;
                    }

                    try
                    {

                        if (cad.ExtractedPolygonFeature == null)
                        {
                            cad.ExtractedPolygonFeature = new Dictionary<string, PolygonFeature>();
                        }

                        if (extractedRectangles.Length != 0 && cad.ExtractedPolygonFeature.Count > 0)
                        {
                            cad.ExtractedPolygonFeature.Clear();
                        }



                        // Rectangles, slots and planes have no size filter, so every extracted
                        // entry is stored and drawn.
                        foreach (var rect in extractedRectangles)
                        {
                            var rec = new PolygonFeature(new FeatureDetails("NominalRectangle_", FeatureType.Rectangle, FeatureNominalType.Nominal), rect);
                            var rectName = cad.AddExtractedPolygon("NominalRectangle_", rec);
                            AddPolygon(cad.ExtractedPolygonFeature[rectName], rectName, true, defaultDisplayColor);

                        }



                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    try
                    {

                        if (cad.ExtractedSlotsFeature == null)
                        {
                            cad.ExtractedSlotsFeature = new Dictionary<string, SlotFeature>();
                        }

                        if (extractedSlots.Length != 0 && cad.ExtractedSlotsFeature.Count > 0)
                        {
                            cad.ExtractedSlotsFeature.Clear();
                        }

                        foreach (var slot in extractedSlots)
                        {
                            var sl = new SlotFeature(new FeatureDetails("NominalSlot_", FeatureType.Slot, FeatureNominalType.Nominal), slot);
                            var slotName = cad.AddExtractedSlot("NominalSlot_", sl);
                            AddSlot(cad.ExtractedSlotsFeature[slotName], slotName, true, defaultDisplayColor);

                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }

                    try
                    {

                        if (cad.ExtractedPlanesFeature == null)
                        {
                            cad.ExtractedPlanesFeature = new Dictionary<string, Plane3d>();
                        }

                        if (extractedPlanes.Length != 0 && cad.ExtractedPlanesFeature.Count > 0)
                        {
                            cad.ExtractedPlanesFeature.Clear();
                        }

                        foreach (var plane in extractedPlanes)
                        {
                            var pln = new Plane3d(new FeatureDetails("NominalPlane_", FeatureType.Plane, FeatureNominalType.Nominal), plane);
                            var planeName = cad.AddExtractedPlane("NominalPlane_", pln);
                            AddPlane(cad.ExtractedPlanesFeature[planeName], planeName, inDeviceFrame: defaultDisplayColor);

                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }



                    // All extracted features for this segment are hidden after being drawn, so
                    // extraction itself never leaves them visible.
                    ShowOrHideAutoCADExtractedFeatures(sSegName, false, ExtractFeaturesEnum.All);

                    EnableHoopsViewUpdate = true;
                    RefreshHoopsView();
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    // Reached for exceptions from native retrieval onward. The processor and lock
                    // are released only if that has not already happened. This catch does not
                    // return, so execution continues to return true.
                    if (exchangeLocked)
                    {
                        ExchangeModelProcessor.ReleaseFunc();
                        MutexForHoopsExchange.ReleaseMutex();
                        exchangeLocked = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: File Name: " + filename);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Only the mutex is released here, and only if this call took it.
                if (exchangeLocked)
                    MutexForHoopsExchange.ReleaseMutex();

                return false;
            }
            return true;
        }
    }
}
