/*
 * Loads CAD files into the HPS scene graph behind the measurement view. STL and HSF files are
 * imported straight into a named segment under the CAD model branch. Every other format goes
 * through HPS Exchange, which can also extract features, scale the model to millimetres from its
 * unit metadata and copy its tessellated shells into the API CAD object. A second routine does a
 * lighter Exchange import of an instrument model under that instrument's own segment. Both
 * routines check the file first, block on the import notifier until it finishes, then place the
 * result, fit the view and set visibility, logging errors and reporting import failures through
 * GetErrorString in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;

using MeasurePro.Utilities.ErrorHandle;

using MeasurePro.Utilities;
using MeasurePro.ResourceConverters;

using System.Windows.Media.Media3D;
using System.Windows;

using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using System.IO;
using System.Windows.Documents;
using System.Windows.Threading;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        #region Setup CAD

        /// <summary>
        /// Imports one CAD file under Root/CAD_MODEL/segmentName and returns false when the file is
        /// missing, when an exception reaches one of the handlers that return false, or when the
        /// user cancels the progress dialog. The format is upper-cased and compared to STL and HSF;
        /// any other value goes to the Exchange path, and a null format throws inside the try,
        /// which yields false. An import status other than Success, with no exception, still lets
        /// the method return true. cad is read and written only on the Exchange path.
        /// </summary>
        public static bool ImportCadFromFile(string filename, string cadFormat, string segmentName, API.Globals.CAD cad, API.Globals.CoordinateFrame cadFrame, bool showPopup = true)
        {
            // Declared outside the branches so the Exchange lambdas, the cancel checks and the
            // catch blocks all share one dialog reference; it stays null when showPopup is false.
            ExchangeImportDialog dlg;
            try
            {
                // The file is checked before any segment is created, so a bad path returns false
                // without touching the scene.
                if (!File.Exists(filename))
                {
                    LogError.logger.Warn(string.Format(@"Input File Not Found. File: {0}", filename));
                    return false;
                }

                LogError.logger.Info(string.Format(@"filename : {0}, cadFormat: {1}", filename, cadFormat));
                Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // Starts as a failure value so that a path which never sets a status is not taken
                // for success.
                HPS.IOResult statusResult = HPS.IOResult.UnknownFileError;

                HPS.SegmentKey rootKey = Views.ToolGrid.RootSegmentKey;
                string s1 = rootKey.Name();
                // Passing true creates CAD_MODEL and segmentName when they are absent, so cadkey
                // always names a real segment for the importers to target.
                HPS.SegmentKey cadkey = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true).Subsegment(segmentName, true);

                try
                {
                    ///////////////////////////////////////////////
                    ////STL
                    ////////////////////////////////////
                    if (cadFormat.ToUpper() == "STL")
                    {
                        // The STL importer is pointed at cadkey so the geometry lands in the
                        // segment named by the caller.
                        HPS.STL.ImportOptionsKit Stloptions = new HPS.STL.ImportOptionsKit();
                        Stloptions.SetSegment(cadkey);

                        // Wait blocks this thread until the import ends, so Status reads the final
                        // result and not one still in progress.
                        HPS.STL.ImportNotifier Stlnotifier = HPS.STL.File.Import(filename, Stloptions);
                        Stlnotifier.Wait();
                        statusResult = Stlnotifier.Status();
                        if (statusResult == HPS.IOResult.Success)
                        {

                            // cadkey is replaced by the segment the importer actually filled, so
                            // the frame transform and FitView act on the imported geometry.
                            Stlnotifier.GetResults().ShowSegment(out cadkey);
                            string s = cadkey.Name();

                            // Without a coordinate frame the segment keeps whatever modelling
                            // matrix the importer left on it.
                            if (cadFrame != null)
                            {
                                // The frame's transposed 4x4 matrix arrives as doubles and is
                                // copied element by element into the float array MatrixKit takes,
                                // so each value is narrowed to float precision.
                                double[] d = cadFrame.GetTransformationMatrixTranspose();
                                int index = 0;
                                float[] m = new float[16];
                                foreach (double item in d)
                                {
                                    m[index] = (float)d[index];
                                    index += 1;
                                }
                                HPS.MatrixKit mat = new HPS.MatrixKit(m);
                                // The current modelling matrix is shown, inverted and
                                // concatenated, which brings the segment back to identity before
                                // the frame is concatenated. The result is exactly the frame
                                // matrix and not the frame stacked on an earlier one. For example,
                                // an existing X translation of 10 is cancelled before a frame with
                                // X translation 5 is applied, which gives 5 and not 15.
                                cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp);
                                temp = temp.Invert();
                                cadkey.GetModellingMatrixControl().Concatenate(temp);
                                cadkey.GetModellingMatrixControl().Concatenate(mat);
                                cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp2);
                            }

                            // The camera is fitted to the imported segment before it is styled.
                            FitView(cadkey);

                            // The lookup passes false so nothing is created, and it reaches
                            // segmentName through Down; when nothing is found, Type is Unknown and
                            // the styling is skipped.
                            HPS.SegmentKey cadsubSegment = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Down(segmentName);
                            if (cadsubSegment.Type() != HPS.Type.Unknown)
                            {
                                // Faces, lines and text are shown with shadows and face lighting,
                                // while lights and edges are hidden.
                                cadsubSegment.GetVisibilityControl()
                                          .SetFaces(true)
                                          .SetLines(true)
                                          .SetText(true)
                                          .SetLights(false)
                                          .SetShadows(true)
                                          .SetFaceLights(true)
                                          .SetEdges(false);
                                cadsubSegment.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);

                                // The wireframe setting is applied last so it overrides the
                                // SetFaces(true) above, leaving lines only.
                                if (MeasureProSetting.MPSettings.VisualizeSettings.WireFrameVisible)
                                {
                                    cadsubSegment.GetVisibilityControl().SetFaces(false);
                                }
                            }
                        }
                    }
                    ///////////////////////////////////////////////
                    ////HSF
                    ////////////////////////////////////
                    else if (cadFormat.ToUpper() == "HSF")
                    {
                        // HSF goes through the HPS stream importer with the same segment, wait,
                        // frame reset, fit and styling steps as STL; the two branches share no
                        // code, so a change to one is not picked up by the other.
                        HPS.Stream.ImportOptionsKit HSFoptions = new HPS.Stream.ImportOptionsKit();
                        HSFoptions.SetSegment(cadkey);

                        HPS.Stream.ImportNotifier HSFnotifier = HPS.Stream.File.Import(filename, HSFoptions);
                        HSFnotifier.Wait();

                        statusResult = HSFnotifier.Status();
                        if (statusResult == HPS.IOResult.Success)
                        {
                            HSFnotifier.GetResults().ShowSegment(out cadkey);
                            string s = cadkey.Name();

                            if (cadFrame != null)
                            {
                                double[] d = cadFrame.GetTransformationMatrixTranspose();
                                int index = 0;
                                float[] m = new float[16];
                                foreach (double item in d)
                                {
                                    m[index] = (float)d[index];
                                    index += 1;
                                }
                                HPS.MatrixKit mat = new HPS.MatrixKit(m);
                                cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp);
                                temp = temp.Invert();
                                cadkey.GetModellingMatrixControl().Concatenate(temp);
                                cadkey.GetModellingMatrixControl().Concatenate(mat);
                                cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp2);
                            }

                            FitView(cadkey);

                            HPS.SegmentKey cadsubSegment = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Down(segmentName);
                            if (cadsubSegment.Type() != HPS.Type.Unknown)
                            {
                                cadsubSegment.GetVisibilityControl()
                                          .SetFaces(true)
                                          .SetLines(true)
                                          .SetText(true)
                                          .SetLights(false)
                                          .SetShadows(true)
                                          .SetFaceLights(true)
                                          .SetEdges(false);
                                cadsubSegment.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);

                                if (MeasureProSetting.MPSettings.VisualizeSettings.WireFrameVisible)
                                {
                                    cadsubSegment.GetVisibilityControl().SetFaces(false);
                                }
                            }

                        }
                    }
                    else
                    {
                        ///////////////////////////////////////////////
                        ////EXCHANGE
                        ////////////////////////////////////
                        HPS.Exchange.ImportNotifier notifier = null;
                        // error carries the IOException text to the message box after the try; it
                        // stays empty when only the status shows a failure.
                        string error = "";
                        dlg = null;

                        try
                        {
                            // A fresh CADImportSettings supplies the defaults unless the
                            // application runs in API internal or engineering production mode,
                            // where the stored MeasurePro settings replace it.
                            API.Globals.CADImportSettings importSetting = new API.Globals.CADImportSettings();
                            if (MainWindow.APIInternalMode || MainWindow.APIEngineeringProductionMode)
                                importSetting = MeasureProSetting.MPSettings.CADImportSettings;

                            if (showPopup)
                            {
                                // The dialog is created and shown inside InvokeUIAction so that it
                                // is built on the UI thread; it is assigned to the captured dlg,
                                // which later steps check for null.
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    dlg = new ExchangeImportDialog(MainWindow.Instance);
                                    dlg.Owner = MainWindow.Instance;
                                    if (showPopup)
                                    {
                                        dlg.keep_dialog_open = showPopup;
                                        dlg.Show();
                                    }
                                });
                            }

                            // The stopwatch first times feature extraction, then is restarted, so
                            // the later Visualize entry measures only the Exchange import.
                            Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
                            if (importSetting.AutoExtractFeatures)
                            {
                                // Feature extraction runs before the visual import, with the same
                                // file, segment name and cad object; the chord length it returns
                                // is not used here.
                                ExtractFeaturesFromCADExchangeParser(filename, segmentName, cad, out double tessalationChordLength2);

                                if (showPopup)
                                {
                                    if (dlg != null)
                                    {
                                        // Cancellation is checked only here and after the visual
                                        // import, not during either step, so this check returns
                                        // false before the Exchange import is started.
                                        if (dlg.Cancelled)
                                        {
                                            LogError.logger.Info(string.Format(@"User Cancelled CAD Loading During Feature Extraction."));
                                            if (dlg != null)
                                            {
                                                MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                                                dlg = null;
                                            }
                                            return false;
                                        }
                                    }
                                }

                                stopWatch.Stop();
                                LogError.logger.Info(string.Format(@"Exchange took: {0} ms", stopWatch.ElapsedMilliseconds));
                                stopWatch = System.Diagnostics.Stopwatch.StartNew();
                            }
                            else
                            {
                                LogError.logger.Info(string.Format(@"AutoExtractFeatures is false"));
                            }
                            HPS.Exchange.ImportOptionsKit optionsX = new HPS.Exchange.ImportOptionsKit();
                            // Files that carry no unit of their own are read as inches; the Units
                            // metadata read after the import then decides the final scale.
                            optionsX.SetDefaultUnits(HPS.Exchange.Units.Inches);

                            if (importSetting.ExtractTessellation)
                            {
                                // With tessellation extraction on, the B-rep is kept hidden and
                                // shells are tessellated at the ExtraHigh level with a fixed
                                // accuracy tied to the chord length from the settings.
                                optionsX.SetBRepMode(HPS.Exchange.BRepMode.Hidden);
                                optionsX.SetTessellationLevel(HPS.Exchange.Tessellation.Level.ExtraHigh);

                                double tesslationChorLength = importSetting.TessellationChordLength;

                                // cad.CADLenghthUnit is read here, before this import sets it from
                                // the file's metadata below, so the conversion follows the unit
                                // already held by cad, whether from its creation or from an
                                // earlier import.
                                if (cad.CADLenghthUnit == API.Globals.LengthUnitType.LengthUnit_Inch)
                                {
                                    //mm to inches
                                    tesslationChorLength = UnitsConverter.ConvertLengthUnit(importSetting.TessellationChordLength, API.Globals.LengthUnitType.LengthUnit_Inch);
                                }
                                // The same chord length serves both as the maximum edge length and
                                // as the fixed accuracy value, and UV points are kept on the
                                // tessellation.
                                optionsX.SetTessellationMaximumEdgeLength(tesslationChorLength);
                                optionsX.SetTessellationAccuracy(HPS.Exchange.Tessellation.Accuracy.Fixed, true, true, tesslationChorLength);
                                LogError.logger.Info(string.Format(@"tesslationChorLength : {0}, cad.CADLenghthUnit: {1}", tesslationChorLength, cad.CADLenghthUnit));
                                optionsX.SetTessellationPreservesUVPoints(true);
                            }

                            // Colour, drawing and PMI options are set on every Exchange import
                            // whatever the tessellation setting is; PMI without a colour of its
                            // own is drawn black.
                            optionsX.SetTrueColorMode(true);
                            optionsX.SetSTEPFirstColorPreference(true);
                            optionsX.SetDrawings(true);
                            optionsX.SetPMI(true);
                           
                            optionsX.SetAnnotationCaptureFitting(HPS.Exchange.AnnotationCaptureFitting.Fit);
                            optionsX.SetProESubpartPMI(true);
                            optionsX.SetPMIDefaultColor(new HPS.RGBColor(0, 0, 0));

                            HPS.Exchange.File.GetFormat(filename);

                            // GetFormat's result just above is discarded, and Import returns the
                            // notifier that the dialog, the status reads and Wait all work from.
                            notifier = HPS.Exchange.File.Import(filename, optionsX);

                            // The notifier is handed to the dialog before Wait, so the dialog can
                            // follow this import while this thread is blocked.
                            if (showPopup)
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    if (dlg != null)
                                        dlg.Initialize(notifier);
                                });
                            }

                            // This status is read before Wait and is only logged; statusResult
                            // takes the value read after Wait.
                            HPS.IOResult importStatus = notifier.Status();
                            LogError.logger.Info(string.Format(@"importStatus: {0}", importStatus));

                            notifier.Wait();
                            statusResult = notifier.Status();
                            stopWatch.Stop();
                            LogError.logger.Info(string.Format(@"Visualize took: {0} ms", stopWatch.ElapsedMilliseconds));

                            if (showPopup)
                            {
                                if (dlg != null)
                                {
                                    // A cancel made during the import is acted on only after Wait
                                    // returns, so the file has been fully imported. Returning
                                    // false here leaves the model unscaled, not moved into cadkey
                                    // and not stored on cad.
                                    if (dlg.Cancelled)
                                    {
                                        LogError.logger.Info(string.Format(@"User Cancelled CAD Loading After Feature Extraction."));
                                        if (dlg != null)
                                        {
                                            MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                                            dlg = null;
                                        }
                                        return false;
                                    }
                                }
                            }

                            if (statusResult == HPS.IOResult.Success)
                            {
                                HPS.Exchange.CADModel cadModel = notifier.GetCADModel();
                                double scale = 1.0;
                                HPS.SegmentKey[] segs;
                                cadModel.GetModel().GetSegmentKey().ShowSubsegments(out segs);

                                // The model's Units metadata decides the millimetre scale and the
                                // unit recorded on cad.
                                HPS.Metadata md = cadModel.GetMetadata("Units");

                                string cadUnit = string.Empty;
                                if (md.Type() == HPS.Type.Metadata_String)
                                {
                                    HPS.StringMetadata mds = new HPS.StringMetadata(md);
                                    cadUnit = mds.GetValue();

                                    // Each case maps the unit to millimetres per unit and records
                                    // it on cad. For example, Foot gives 304.8, so an edge 2 units
                                    // long becomes 609.6. Any other string, or metadata that is
                                    // not a string, leaves scale at 1 and CADLenghthUnit
                                    // unchanged, so coordinates keep their imported values.
                                    switch (cadUnit)
                                    {
                                        case "Inch":
                                            scale = 25.4;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Inch;
                                            break;
                                        case "Centimeter":
                                            scale = 10.0;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Centimeter;
                                            break;
                                        case "Pica":
                                            scale = 4.23333; //1 pica = 4.23333 mm
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Pica;
                                            break;
                                        case "Foot":
                                            scale = 304.8;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Foot;
                                            break;
                                        case "Yard":
                                            scale = 914.4;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Yard;
                                            break;
                                        case "Meter":
                                            scale = 1000;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Meter;
                                            break;
                                        case "Kilometer":
                                            scale = 1000000;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Kilometer;
                                            break;
                                        case "Mile":
                                            scale = 1.609 * 1000000;
                                            cad.CADLenghthUnit = API.Globals.LengthUnitType.LengthUnit_Mile;
                                            break;
                                    }
                                }
                                // Only the first key of the first subcomponent receives the unit
                                // scale; an empty subcomponent list throws, which the general
                                // catch below turns into false.
                                HPS.SegmentKey subSeg = new HPS.SegmentKey(cadModel.GetSubcomponents()[0].GetKeys()[0]);

                                LogError.logger.Info(string.Format(@"scale: {0}, cadUnit: {1}", scale, cadUnit));

                                // The scale sits on this inner segment while the frame transform
                                // goes on cadkey, the outer parent after MoveTo, so the frame acts
                                // on millimetre coordinates.
                                subSeg.GetModellingMatrixControl().Scale((float)scale, (float)scale, (float)scale);

                                if (cadFrame != null)
                                {
                                    double[] d = cadFrame.GetTransformationMatrixTranspose();
                                    int index = 0;
                                    float[] m = new float[16];
                                    foreach (double item in d)
                                    {
                                        m[index] = (float)d[index];
                                        index += 1;
                                    }
                                    HPS.MatrixKit mat = new HPS.MatrixKit(m);
                                    // This repeats the STL branch's reset-then-apply sequence,
                                    // here on cadkey, the parent the model is moved into next.
                                    cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp);
                                    temp = temp.Invert();
                                    cadkey.GetModellingMatrixControl().Concatenate(temp);
                                    cadkey.GetModellingMatrixControl().Concatenate(mat);
                                    cadkey.GetModellingMatrixControl().Show(out HPS.MatrixKit temp2);
                                }

                                // The Exchange model segment is renamed to segmentName, marked as
                                // a static model and moved under cadkey, which gives
                                // CAD_MODEL/segmentName/segmentName; the Down lookup below finds
                                // the outer segment.
                                cadModel.GetModel().GetSegmentKey().SetName(segmentName);
                                cadModel.GetModel().GetSegmentKey().GetPerformanceControl().SetStaticModel(HPS.Performance.StaticModel.Attribute);

                                cadModel.GetModel().GetSegmentKey().MoveTo(cadkey);

                                // cad keeps a new CADModel built from the import result, and all
                                // of its PMI is then shown on the canvas.
                                cad.CADModel = new HPS.Exchange.CADModel(cadModel);
                                cad.CADModel.ShowAllPMI(Views.ToolGrid.HoopsSprocketControl.Canvas);

                                FitView(cadkey);

                                List<HPS.ShellKey> shellKeyList = new List<HPS.ShellKey>();
                                // This lookup passes false, so it creates nothing; it is used both
                                // for the shell search and for the styling further down.
                                HPS.SegmentKey cadsubSegment = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Down(segmentName);
                                if (importSetting.ExtractTessellation)
                                {
                                    try
                                    {
                                        stopWatch = System.Diagnostics.Stopwatch.StartNew();
                                        HPS.SearchResults resultss = null;

                                        // Shells are searched through every subsegment and include
                                        // under the CAD segment, so nested assembly parts are
                                        // covered; a count of 0 skips the copy and only logs it.
                                        ulong searchNum = cadsubSegment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SubsegmentsAndIncludes, out resultss);
                                        if (searchNum > 0)
                                        {
                                            HPS.SearchResultsIterator iter = resultss.GetIterator();
                                            while (iter.IsValid())
                                            {
                                                HPS.Key key = iter.GetItem();
                                                HPS.Type keyType = key.Type();
                                                // Items that are not ShellKeys are skipped, and Next
                                                // runs for every item, so the loop always advances
                                                // to its end.
                                                if (key != null && key.Type() == HPS.Type.ShellKey)
                                                {
                                                    HPS.ShellKey shellK = new HPS.ShellKey(key);
                                                    shellK.ShowPoints(out HPS.Point[] points);
                                                    shellK.ShowFacelist(out int[] faceLists);
                                                    // Points, face list and vertex normals are read
                                                    // together, so each shell passes matching arrays to
                                                    // AppendTessalationData.
                                                    shellK.ShowVertexNormals(out bool[] hasNormal, out HPS.Vector[] normalList);

                                                    shellKeyList.Add(shellK);

                                                    // Shells with no points are still added to
                                                    // shellKeyList but add nothing to cad.
                                                    if (points.Length>0)
                                                    {
                                                        cad.AppendTessalationData(points, normalList, faceLists);
                                                    }
                                                }
                                                iter.Next();
                                            }
                                            stopWatch.Stop();
                                            LogError.logger.Info(string.Format(@"Extracting tessalation took: {0} ms", stopWatch.ElapsedMilliseconds));
                                            // The count logging has its own try, so a failure
                                            // while reading the counts is logged and does not
                                            // discard the tessellation already appended.
                                            try
                                            {
                                                LogError.logger.Info(string.Format(@"cad.CADTessalationFaceLists.Count: {0}, cad.CADTessalationPoints.Count: {1},  cad.CADTessalationPointsNormals.Count: {2}", cad.CADTessalationFaceLists.Count, cad.CADTessalationPoints.Count, cad.CADTessalationPointsNormals.Count));
                                            }
                                            catch (Exception ex)
                                            {
                                                LogError.logger.Error(string.Format(@"Exception While Getting Tesslation and Logging Message: {0}", ex.Message));
                                                LogError.logger.Error(string.Format(@"Exception While Getting Tesslation and Logging Stack Trace: {0}", ex.StackTrace));
                                            }
                                        }
                                        else
                                        {
                                            LogError.logger.Info(string.Format(@"Extracting Unsuccessfull. Shellnum: {0}", searchNum));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure during extraction is logged and not rethrown,
                                        // so the model stays loaded and styling goes on; cad may
                                        // then hold data from the shells read before the failure.
                                        LogError.logger.Error(string.Format(@"Exception While Getting Tesslation Message: {0}", ex.Message));
                                        LogError.logger.Error(string.Format(@"Exception While Getting Tesslation Stack Trace: {0}", ex.StackTrace));
                                    }
                                }
                                else
                                {
                                    LogError.logger.Info(string.Format(@"ExtractTessellation is false"));
                                }

                                if (cadsubSegment.Type() != HPS.Type.Unknown)
                                {
                                    // This is the same styling and wireframe override as the STL
                                    // and HSF branches, applied after the tessellation copy.
                                    cadsubSegment.GetVisibilityControl()
                                              .SetFaces(true)
                                              .SetLines(true)
                                              .SetText(true)
                                              .SetLights(false)
                                              .SetShadows(true)
                                              .SetFaceLights(true)
                                              .SetEdges(false);
                                    cadsubSegment.GetVisualEffectsControl().SetEyeDomeLightingEnabled(false);

                                    if (MeasureProSetting.MPSettings.VisualizeSettings.WireFrameVisible)
                                    {
                                        cadsubSegment.GetVisibilityControl().SetFaces(false);
                                    }
                                }
                                if (showPopup)
                                {
                                    if (dlg != null)
                                    {
                                        // On success the dialog is closed on the UI thread and the
                                        // shared reference is cleared.
                                        MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                                        dlg = null;
                                    }
                                }
                            }
                        }
                        catch (HPS.IOException ioexception)
                        {
                            // An Exchange IOException keeps its message and result for the message
                            // box below, and the method goes on instead of returning false.
                            error = ioexception.Message;
                            statusResult = ioexception.result;

                            if (showPopup)
                            {
                                if (dlg != null)
                                {
                                    MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                                    dlg = null;
                                }
                            }
                        }
                        catch (Exception except)
                        {
                            // Any other exception on the Exchange path is logged with the call's
                            // inputs, closes the dialog and returns false without a message box.
                            LogError.logger.Error(string.Format(@"Exception Input Details: File Name: {0}, Cad Format: {1}, Segment Name: {2}", filename, cadFormat, segmentName));
                            LogError.logger.Error(string.Format(@"Exception Message: {0}", except.Message));
                            LogError.logger.Error(string.Format(@"Exception Stack Trace: {0}", except.StackTrace));

                            if (showPopup)
                            {
                                if (dlg != null)
                                {
                                    MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                                    dlg = null;
                                }
                            }
                            return false;
                        }

                        // The message box appears both for a status other than Success and for a
                        // caught IOException, and error is empty in the first case.
                        if (statusResult != HPS.IOResult.Success)
                            MessageBox.Show(GetErrorString(statusResult, filename, error));
                    }
                }
                catch (HPS.IOException ioexception)
                {
                    // This handler catches IOExceptions from the STL and HSF importers, which have
                    // no handler of their own, and returns false without a message box.
                    LogError.logger.Error(string.Format(@"IOException Message: {0}", ioexception.Message));
                    LogError.logger.Error(string.Format(@"IOException Stack Trace: {0}", ioexception.StackTrace));

                    return false;
                }

                return true;
            }
            catch (Exception except)
            {
                // This is the last handler for anything thrown outside the inner ones, such as a
                // null format or a failure in the STL or HSF steps; it logs the inputs and returns
                // false.
                LogError.logger.Error(string.Format(@"Exception Input Details: File Name: {0}, Cad Format: {1}, Segment Name: {2}", filename, cadFormat, segmentName));
                LogError.logger.Error(string.Format(@"Exception Message: {0}", except.Message));
                LogError.logger.Error(string.Format(@"Exception Stack Trace: {0}", except.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Imports an instrument's CAD file through Exchange into
        /// Root/INSTRUMENTS/instrumentName/CAD_MODEL, with no progress dialog, no feature
        /// extraction and no tessellation copy. It returns false for a missing file or an
        /// unexpected exception, and true otherwise, including after an import failure that was
        /// reported in a message box.
        /// </summary>
        public static bool ImportCadForInstrumentSTEP(string filename, string instrumentName)
        {
            try
            {
                if (!File.Exists(filename))
                {
                    LogError.logger.Warn(string.Format(@"Input File Not Found. File: {0}", filename));
                    return false;
                }

                Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();

                // All levels are created when they are missing, so rootKey here is the
                // instrument's CAD container and not the scene root.
                HPS.SegmentKey rootKey = Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), true).Subsegment(instrumentName, true).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true);

                try
                {
                    HPS.Exchange.ImportNotifier notifier = null;
                    HPS.IOResult statusResult = HPS.IOResult.UnknownFileError;
                    string error = "";
                    var dlg = (ExchangeImportDialog)null;

                    try
                    {
                        HPS.Exchange.ImportOptionsKit options = new HPS.Exchange.ImportOptionsKit();
                        options.SetTrueColorMode(true);
                        options.SetSTEPFirstColorPreference(true);
                        // This is a lighter import than the CAD path: ExtraLow tessellation, and
                        // no feature trees, attributes, external product occurrences, surfaces or
                        // wireframes.
                        options.SetTessellationLevel(HPS.Exchange.Tessellation.Level.ExtraLow);
                        options.SetFeatureTrees(false);
                        options.SetAttributes(false);
                        options.SetExternalProductOccurrence(false);
                        options.SetSurfaces(false);
                        options.SetWireframes(false);
                        HPS.Exchange.File.GetFormat(filename);

                        notifier = HPS.Exchange.File.Import(filename, options);
                        // Wait blocks until the import ends, so Status reads the final result.
                        notifier.Wait();

                        statusResult = notifier.Status();
                        if (statusResult == HPS.IOResult.Success)
                        {
                            HPS.Exchange.CADModel cadModel = notifier.GetCADModel();
                            double scale = 1;
                            HPS.SegmentKey[] segs;
                            cadModel.GetModel().GetSegmentKey().ShowSubsegments(out segs);

                            HPS.Metadata md = cadModel.GetMetadata("Units");
                            // Only Inch is recognised and gives 25.4; every other unit, such as
                            // Meter or Foot, keeps scale 1, unlike the full table in
                            // ImportCadFromFile.
                            if (md.Type() == HPS.Type.Metadata_String)
                            {
                                HPS.StringMetadata mds = new HPS.StringMetadata(md);
                                if (mds.GetValue() == "Inch")
                                    scale = 25.4;
                            }

                            HPS.SegmentKey subSeg = new HPS.SegmentKey(cadModel.GetSubcomponents()[0].GetKeys()[0]);
                            HPS.MatrixKit scaleMatrix = new HPS.MatrixKit();
                            scaleMatrix.Scale((float)scale, (float)scale, (float)scale);
                            HPS.MatrixKit modellingMatrix;
                            subSeg.GetModellingMatrixControl().Show(out modellingMatrix);
                            // As in ImportCadFromFile, the unit scale goes on the first
                            // subcomponent's first segment; scaleMatrix and modellingMatrix are
                            // not applied, and instruments get no coordinate frame.
                            subSeg.GetModellingMatrixControl().Scale((float)scale, (float)scale, (float)scale);
                            

                            cadModel.GetModel().GetSegmentKey().SetName(instrumentName);
                            // The instrument model is set to StaticModel None, while the CAD
                            // import uses Attribute.
                            cadModel.GetModel().GetSegmentKey().GetPerformanceControl().SetStaticModel(HPS.Performance.StaticModel.None);
                            // The renamed model moves under the instrument's CAD_MODEL container,
                            // and the view is then fitted to the model segment itself.
                            cadModel.GetModel().GetSegmentKey().MoveTo(rootKey);

                            FitView(cadModel.GetModel().GetSegmentKey());

                            if (rootKey.Type() != HPS.Type.Unknown)
                            {
                                // Only faces and lines are switched on here; other visibility
                                // settings keep whatever the segment already had.
                                rootKey.GetVisibilityControl().SetFaces(true).SetLines(true);
                            }
                        }
                        
                    }
                    catch (HPS.IOException ioexception)
                    {
                        // The IOException's text and result feed the message box below, after
                        // which the method still returns true.
                        error = ioexception.Message;
                        statusResult = ioexception.result;
                    }
                    catch (Exception except)
                    {
                        // An unexpected exception is logged with the inputs and returns false,
                        // skipping the message box.
                        LogError.logger.Error(string.Format(@"Exception Input Details: File Name: {0}, Segment Name: {1}", filename, instrumentName));
                        LogError.logger.Error(string.Format(@"Exception Message: {0}", except.Message));
                        LogError.logger.Error(string.Format(@"Exception Stack Trace: {0}", except.StackTrace));
                        if (dlg != null)
                        {
                            MeasureProUtilities.InvokeUIAction(() => { dlg.Close(); });
                            dlg = null;
                        }

                        return false;
                    }
                    if (statusResult != HPS.IOResult.Success)
                        MessageBox.Show(GetErrorString(statusResult, filename, error));
                }
                catch (HPS.IOException ioexception)
                {
                    // IOExceptions raised outside the inner import block are logged and return
                    // false.
                    LogError.logger.Error(string.Format(@"IOException Message: {0}", ioexception.Message));
                    LogError.logger.Error(string.Format(@"IOException Stack Trace: {0}", ioexception.StackTrace));
                    return false;
                }

                return true;
            }
            catch (Exception except)
            {
                // This is the final handler for anything thrown outside the inner blocks; it logs
                // the inputs and returns false.
                LogError.logger.Error(string.Format(@"Exception Input Details: File Name: {0}, Segment Name: {1}", filename, instrumentName));
                LogError.logger.Error(string.Format(@"Exception Message: {0}", except.Message));
                LogError.logger.Error(string.Format(@"Exception Stack Trace: {0}", except.StackTrace));
                return false;
            }
        }

        #endregion

    }
}
