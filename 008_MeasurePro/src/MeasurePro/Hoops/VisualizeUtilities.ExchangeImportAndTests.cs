/*
 * Provides HOOPS Visualize helpers for test scenarios: exporting a tessellated shell to a stream
 * file, importing a CAD file through HOOPS Exchange and showing it, and moving a sensor segment
 * under a fixture bracket by rewriting its translation. Most methods reach the shared canvas or
 * root segment through Views.ToolGrid, and finish with RefreshHoopsView or FitView so the window
 * redraws. Both Exchange import paths call Wait on the import notifier before reading the CAD
 * model, so the model is only read after the import finishes. Failures are mostly written to
 * LogError.logger and swallowed, while ImportExchangeFile shows a message box built by
 * GetErrorString.
 */
using API.Globals;
using Globals = API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using HPS;

using Exception = System.Exception;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        /// <summary>
        /// Holds sizing values for annotation layout; the two width columns can be changed and
        /// later restored by Reset, while rowHeight, colorColumnWidth and textShift are get-only
        /// and keep the values set in the constructor.
        /// </summary>
        public class AnnotationFormatSettings
        {
            public float controlsColumnWidth { get; set; }
            public float columnWidth { get; set; }
            public float rowHeight { get; }
            public float colorColumnWidth { get; }
            public float textShift { get; }
            /// <summary>
            /// sizeScale and currentScale both start at 0.012, and Reset does not touch either of
            /// them.
            /// </summary>
            public float sizeScale { get; set; }
            public float currentScale { get; set; }

            public AnnotationFormatSettings()
            {
                controlsColumnWidth = 21;
                columnWidth = 21;
                colorColumnWidth = 5;
                rowHeight = 5;
                textShift = 2;
                sizeScale = 0.012f;
                currentScale = 0.012f;
            }

            /// <summary>
            /// Restores only controlsColumnWidth and columnWidth to 21, so any scale changes made
            /// since construction survive a reset.
            /// </summary>
            public void Reset()
            {
                controlsColumnWidth = 21;
                columnWidth = 21;
            }
        }

        /// <summary>
        /// Builds one shell from the point list and face list, inserts it into a new segment and
        /// exports that segment to strFileName as an HPS stream file.
        /// </summary>
        public static void SaveHoopsTest(string strFileName, List<Globals.Point3D> CADTessalationPoints, List<int> CADTessalationFaceLists)
        {
            try
            {
                // Without the HOOPS control nothing is exported and the caller gets no signal; the
                // method just returns.
                if (Views.ToolGrid.HoopsSprocketControl == null)
                    return;

                try
                {
                    SegmentKey key = new SegmentKey();

                    ShellKit shell = new ShellKit();

                    // The face list indexes into the point array built below, so the order of
                    // CADTessalationPoints must match the indices it uses; for example 3,0,1,2
                    // describes one triangle over the first three points.
                    shell.SetFacelist(CADTessalationFaceLists.ToArray());

                    List<HPS.Point> points = new List<HPS.Point>(CADTessalationPoints.Count);

                    // Points are converted in the same order they arrive, which keeps each index
                    // in the face list pointing at the same vertex.
                    foreach (var pt in CADTessalationPoints)
                    {
                        points.Add(pt.ToHPSPoints);
                    }

                    shell.SetPoints(points.ToArray());


                    key.InsertShell(shell);


                    HPS.Stream.ExportOptionsKit options = new HPS.Stream.ExportOptionsKit();
                    HPS.Stream.ExportNotifier       writer = HPS.Stream.File.Export(strFileName, key, options);
                    // Wait blocks until the export finishes, so the call behaves synchronously for
                    // the caller.
                    writer.Wait();

                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    // The rethrow lands in the outer catch, so an HPS IOException is logged twice,
                    // once with its own messages and once as a generic exception, and then
                    // swallowed.
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here after logging; nothing propagates to the caller.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Imports a CAD file with Exchange, replaces the canvas front view with the model's
        /// default capture, writes the component tree to a text file, then places a marker, selects
        /// at the marker's point and highlights the component that is hit.
        /// </summary>
        public static void Exchange_Component_Interaction(string file_in)
        {
            try
            {                
                file_in = @"D:\Data\CAD\API_ScanPart_2.step";
                // Unlike SaveHoopsTest there is no null check on the control here, so it must
                // exist before this method is called.
                Canvas canvas = Views.ToolGrid.HoopsSprocketControl.Canvas;
                WindowKey windowKey = canvas.GetWindowKey();
                View hoopsView = canvas.GetFrontView();

                SegmentKey instanceSegmentKey = null;

                // The same text kit is used both for the import-failure message and for the later
                // info text, so its size, region and background apply to both.
                TextKit textKit = new TextKit();

                textKit.SetSize(0.02f, HPS.Text.SizeUnits.ObjectSpace);
                // These three points at z = 10 form the region outline that SetRegion uses to
                // place and fit the text.
                Point[] outline = 
                {
                    new Point(-0.95f, -0.7f, 10.0f),
                    new Point( 0.95f, -0.7f, 10.0f),
                    new Point( 0.00f, -1.0f, 10.0f),
                };
                textKit.SetPosition(new Point(0.0f, 0.0f, 0.0f));
                textKit.SetRegion(outline, HPS.Text.RegionAlignment.RegionCenter, HPS.Text.RegionFitting.Left, false, false, true);
                textKit.SetBackground(true, "rounded box");
                textKit.SetAlignment(HPS.Text.Alignment.BottomLeft);

                MaterialMappingKit materialMappingKit = new MaterialMappingKit();
                materialMappingKit.SetFaceColor(new RGBAColor(1, 1, 1));
                materialMappingKit.SetEdgeColor(new RGBAColor(0, 0, 0));


                // Writes a given component to the given stream's writer, spaced according to component depth
                Action<Component, int, StreamWriter> traverseComponents = null;
                // Declared as null first so the lambda body can call itself recursively through
                // the variable.
                traverseComponents = (component, depth, writer) =>
                {
                    // Write a component...
                    string str = "";

                    // ...by building a string of the component type, spaced by how deeply nested it is
                    for (int i = 0; i < depth; i++)
                    {
                        // Each level adds two spaces; a component at depth 2 is written with four
                        // leading spaces.
                        str += "  ";
                    }

                    str += component.GetComponentType().ToString();

                    // If the component has a name attached, include that in the writing
                    StringMetadata name = new StringMetadata(component.GetMetadata("Name"));
                    // When the component has no Name metadata, the line still ends in a name
                    // field, written as N/A.
                    if (name.Type() != HPS.Type.None)
                    {
                        str += " - Name: " + name.GetValue();
                    }
                    else
                    {
                        str += " - Name: N/A";
                    }

                    // Then write the string with the writer
                    writer.WriteLine(str);

                    // Recursively write each subcomponent with an increased indentation depth
                    Component[] subcomponents = component.GetSubcomponents();
                    if (subcomponents.Length == 0)
                    {
                        return;
                    }

                    // Depth is raised once before the loop, so all children of one component share
                    // the same indentation.
                    depth++;

                    for (int i = 0, count = subcomponents.Length; i < count; i++)
                    {
                        traverseComponents(subcomponents[i], depth, writer);
                    }
                };

                HPS.Exchange.ImportNotifier importNotifier = new HPS.Exchange.ImportNotifier();

                CADModel originalCADModel = new CADModel();

                try
                {
                    HPS.Exchange.ImportOptionsKit exchangeImportOptions = new HPS.Exchange.ImportOptionsKit();
                    exchangeImportOptions.SetBRepMode(HPS.Exchange.BRepMode.BRepAndTessellation);

                    importNotifier = HPS.Exchange.File.Import(file_in, exchangeImportOptions);
                    importNotifier.Wait();
                    originalCADModel = importNotifier.GetCADModel();
                    // The existing front view is deleted before the default capture's view
                    // replaces it on the canvas.
                    hoopsView.Delete();

                    // ActivateDefaultCapture returns a view that already has the imported model
                    // attached, which the next line attaches to the canvas as the layout.
                    hoopsView = originalCADModel.ActivateDefaultCapture();
                    canvas.AttachViewAsLayout(hoopsView);

                    // The attached model's segment becomes the parent for the light, the camera
                    // subsegment, the marker and the info text added below.
                    instanceSegmentKey = hoopsView.GetAttachedModel().GetSegmentKey();
                    instanceSegmentKey.InsertDistantLight(new Vector(1, 1, 0));

                    FitView();
                }
                catch (HPS.IOException)
                {
                    string importFailedText = "Exchange Import Unsuccessful";
                    textKit.SetText(importFailedText);
                    // On import failure the message text is added to the current view's segment
                    // and the method returns, so none of the later steps run.
                    instanceSegmentKey = hoopsView.GetSegmentKey();
                    instanceSegmentKey.InsertText(textKit);
                    instanceSegmentKey.SetMaterialMapping(materialMappingKit);
                    FitView();
                    return;
                }

                // Get the CAD Model's components and write them to a text file...
                HPS.Component[] components = originalCADModel.GetSubcomponents();
               // The relative name means the file is created in the process's current working
               // directory.
               string textOutputFileName = "exchange_component_interaction.txt";
                // File.Create replaces any existing file of this name, and the using block flushes
                // and closes the writer before the scene work continues.
                using (StreamWriter writer = new StreamWriter(System.IO.File.Create(textOutputFileName)))
                {
                    traverseComponents(components[0], 0, writer);
                }

                SegmentKey subSegmentKey = instanceSegmentKey.Subsegment();

                // This subsegment gets its own orthographic camera with a 2 by 2 field, so the
                // marker at (-0.05, -0.1) and the texts at y 0.7 and 0.8 all fall inside its view.
                subSegmentKey.GetCameraControl()
                       .SetPosition(new Point(0, 0, 0))
                       .SetTarget(new Point(0.2f, -0.1f, 0))
                       .SetUpVector(new Vector(0, 1, 0))
                       .SetField(2, 2)
                       .SetProjection(HPS.Camera.Projection.Orthographic);

                // A subsegment that shows edges and holds the information text
                SegmentKey instanceSubSegmentKey = subSegmentKey.Subsegment();

                instanceSubSegmentKey.GetVisibilityControl()
                                     .SetEdges(true);
                instanceSubSegmentKey.SetMaterialMapping(materialMappingKit);

                // Create some text to show the component information text, and its location
                string infoText = "A file describing the component structure of this model has been saved here:\n   ";
                infoText += textOutputFileName;

                hoopsView.GetSegmentKey()
                         .GetCameraControl()
                         .SetTarget(new Point(0.0f, 0.0f, 0.0f));

                textKit.SetText(infoText);
                instanceSubSegmentKey.InsertText(textKit);

                // The glyph is defined in the model segment's top portfolio so that the marker
                // segment, a descendant of it, can refer to the glyph by the name myGlyph.
                instanceSegmentKey.GetPortfolioControl()
                                  .ShowTop(out PortfolioKey extensionPortfolio);

                // Define a glyph for markers
                extensionPortfolio.DefineGlyph("myGlyph", GlyphKit.GetDefault(HPS.Glyph.Default.Plus));

                // The view segment's portfolio holds the named style used by the highlight options
                // below, which look it up by the name orangeHighlight.
                hoopsView.GetSegmentKey().GetPortfolioControl().ShowTop(out PortfolioKey viewPortfolio);

                // Create a style of orange lines/faces to be used
                SegmentKey orangeStyle = hoopsView.GetSegmentKey().Subsegment();

                orangeStyle.GetMaterialMappingControl()
                           .SetFaceColor(new RGBAColor(1.0f, 0.5f, 0.0f, 1.0f))
                           .SetEdgeColor(new RGBAColor(1.0f, 0.5f, 0.0f, 1.0f));

                viewPortfolio.DefineNamedStyle("orangeHighlight", orangeStyle);

                // Create a marker that we will use to display where to click
                MarkerKit marker = new MarkerKit();
                // This point must match the point converted for selection below; if they differ,
                // the selection no longer lands under the red cross.
                marker.SetPoint(new Point(-0.05f, -0.1f, 0 ));

                SegmentKey markerSubSegmentKey = subSegmentKey.Subsegment();
                
                markerSubSegmentKey.GetMarkerAttributeControl().SetSymbol("myGlyph").SetSize(3.0f);
                markerSubSegmentKey.InsertMarker(marker);

                // Set the marker to draw on top of everything else, and make them visible
                markerSubSegmentKey.GetDrawingAttributeControl().SetDepthRange(0.1f, 0.2f);
                markerSubSegmentKey.GetVisibilityControl().SetMarkers(true);
                markerSubSegmentKey.GetMaterialMappingControl().SetMarkerColor(new RGBAColor(1.0f, 0.0f, 0.0f, 1.0f));

                // Making the marker unselectable lets the point selection at its location hit the
                // model geometry underneath instead of the marker itself.
                markerSubSegmentKey.GetSelectabilityControl()
                                   .SetEverything(HPS.Selectability.Value.Off);

                // Create the selection parameter kit
                SelectionOptionsKit selectionOptions = new SelectionOptionsKit();

                // Entity-level selection returns individual geometry keys, which the loop below
                // maps back to their owning components.
                selectionOptions.SetLevel(HPS.Selection.Level.Entity)
                                .SetRelatedLimit(0)
                                .SetSorting(HPS.Selection.Sorting.Default);

                // Update the window
                RefreshHoopsView();

                // Create a key path for the selection point
                KeyPath keyPath = new KeyPath();
                // The key path runs from the marker segment up to the window, leaf first, through
                // the model, view and layout include links, so coordinate conversion uses the same
                // chain of cameras and transforms the marker is drawn through.
                Key[] keys = {
                    markerSubSegmentKey,
                    subSegmentKey,
                    instanceSegmentKey,
                    hoopsView.GetAttachedModelIncludeLink(),
                    hoopsView.GetSegmentKey(),
                    canvas.GetAttachedLayout().GetAttachedViewIncludeLink(),
                    canvas.GetAttachedLayout().GetSegmentKey(),
                    canvas.GetAttachedLayoutIncludeLink(),
                    windowKey
                };
                keyPath.SetKeys(keys);

                // Select at the marker
                keyPath.ConvertCoordinate(
                    HPS.Coordinate.Space.World,
                    new Point(-0.05f, -0.1f, 0),
                    HPS.Coordinate.Space.Normalized,
                    out Point convertedPoint
                );
                // The world point is converted to normalized window space first, because
                // SelectByPoint on the window key takes a window-level position.
                windowKey.GetSelectionControl().SelectByPoint(convertedPoint, selectionOptions, out SelectionResults results);

                // Highlight the component of each selected item
                SelectionResultsIterator resultsIterator = results.GetIterator();
                HighlightOptionsKit highlightOptions = new HighlightOptionsKit();
                highlightOptions.SetStyleName("orangeHighlight");
                // Each selected item's key is mapped back to its Exchange component, and the first
                // key path of that component is highlighted with the orange style.
                while (resultsIterator.IsValid())
                {
                    Key resultKey;
                    resultsIterator.GetItem().ShowSelectedItem(
                        out resultKey
                    );

                    KeyPath[] selectionKeyPaths = HPS.Component.GetKeyPath(originalCADModel.GetComponentFromKey(resultKey));
                    windowKey.GetHighlightControl().Highlight(selectionKeyPaths[0], highlightOptions);
                    resultsIterator.Next();
                }

                // Display text telling the user what to do
                SegmentKey infoSegment = subSegmentKey.Subsegment();

                infoSegment.GetTextAttributeControl()
                           .SetAlignment(HPS.Text.Alignment.Center);

                infoSegment.InsertText(new Point(0.0f, 0.8f, 0.0f), "The component under the red cross");
                infoSegment.InsertText(new Point(0.0f, 0.7f, 0.0f), "is selected and highlighted in orange.");

                // A Complete update redraws everything, including the highlight and the newly
                // added text.
                RefreshHoopsView(HPS.Window.UpdateType.Complete);
            }
            catch (HPS.IOException )
            {
            }
        }

        // Called when the import button is clicked
        public static void ImportExchangeFile(string file_name)
        {
           // result is assigned on both the success path and the IOException path, so it is set
           // when it is checked after the try block.
           IOResult result;
            string error_string = "";
            try
            {
                // Create a new exchange import opts kit
                HPS.Exchange.ImportOptionsKit exchangeImportOptions = new HPS.Exchange.ImportOptionsKit();

                // Set some import options
                exchangeImportOptions.SetBRepMode(HPS.Exchange.BRepMode.BRepAndTessellation);

                // CATIA V4 files can hold several configurations; when no configuration is set on
                // the options, the file's available configurations are queried.
                if (HPS.Exchange.File.GetFormat(file_name) == HPS.Exchange.File.Format.CATIAV4)
                {
                    if (!exchangeImportOptions.ShowConfiguration(out string[] configurations))
                    {
                        string[] validConfigurations = HPS.Exchange.File.GetConfigurations(file_name);
                    }
                }

                HPS.Exchange.ImportNotifier importNotifier = HPS.Exchange.File.Import(file_name, exchangeImportOptions);
                importNotifier.Wait();

                float progress;
                // The status is read after Wait, so it reflects the finished import and is
                // compared against Success below.
                result = importNotifier.Status(out progress);

                HPS.Exchange.CADModel resultingCADModel = importNotifier.GetCADModel();

                // This takes the component three levels deep on the first branch. A shallower model
                // has no such component, so none is made.
                if (resultingCADModel.GetSubcomponents().FirstOrDefault()?.GetSubcomponents().FirstOrDefault()?.GetSubcomponents().Length > 0)
                {
                    HPS.Exchange.Component component = new HPS.Exchange.Component(resultingCADModel.GetSubcomponents()[0]
                                                                            .GetSubcomponents()[0]
                                                                            .GetSubcomponents()[0]);
                }

                // The model's segment is set to static-model attribute mode, a performance setting
                // for geometry that is not expected to change.
                Model instanceModel = resultingCADModel.GetModel();
                instanceModel.GetSegmentKey().Name();
                instanceModel.GetSegmentKey().GetPerformanceControl().SetStaticModel(HPS.Performance.StaticModel.Attribute);
            }
            catch (HPS.IOException ex)
            {
                error_string = ex.Message;
                result = ex.result;
            }
            // Only an HPS IOException reaches this check through the catch; other exceptions leave
            // the method before any message is shown.
            if (result != IOResult.Success)
            {
                // GetErrorString builds the text from the result code, the file name and any
                // exception message.
                System.Windows.MessageBox.Show(GetErrorString(result, file_name, error_string));
            }
        }

        /// <summary>
        /// Test to do a link and then transform the LD sensor to the VC part.
        /// </summary>
        public static void TestLinkVLFixtureLD(string ldSegmentName, string lrSegmentName, out float[] matrix)
        {
            // The out matrix starts as identity, so callers get identity whenever the method fails
            // before assigning the computed matrix.
            matrix = new float[] { 1, 0, 0, 0,
                                      0, 1, 0, 0,
                                      0, 0, 1, 0,
                                      0, 0, 0, 1 };
            try
            {
                // The segment path is fixed by name; Subsegment creates a missing level by
                // default, so the bracket path exists after this call.
                SegmentKey temp = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString())
                                                                .Subsegment("Linear Rail")
                                                                .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                                                .Subsegment("VL")
                                                                .Subsegment("VLBracket");

                // Move the LD from its original key to the new key

                Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString())
                                              .Subsegment("LADAR")
                                              .MoveTo(temp);


                // Reads the bracket's modelling matrix elements so its Z translation can be used
                // to place the moved segment.
                temp.GetModellingMatrixControl().ShowElements(out float[] matrixVL);

                temp.Subsegment("LADAR").GetModellingMatrixControl().ShowElements(out float[] matrixLD);
                temp.Subsegment("LADAR").ShowModellingMatrix(out MatrixKit matrixKit);

                // A segment without a modelling matrix yields no elements, so identity is used in
                // its place.
                if(matrixLD == null || matrixLD.Length < 1)
                {
                    matrixLD = new float[] { 1, 0, 0, 0,
                                      0, 1, 0, 0,
                                      0, 0, 1, 0,
                                      0, 0, 0, 1 };
                }
                // Element 14 is the Z translation in the 16-element matrix; with a bracket Z of
                // 100 the moved segment is placed at Z 450, that is 350 above the bracket.
                matrixLD[14] = matrixVL[14] + 50.0f + 300;

                matrixKit.SetElements(matrixLD);
                temp.Subsegment("LADAR").SetModellingMatrix(matrixKit);

                // The caller receives the same array that was applied to the segment.
                matrix = matrixLD;
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called when the "link LD to VL" button is pressed.
        /// </summary>
        public static (string, SegmentKey) TestMoveLDtoVLFixture(string ldSegmentName, string lrSegmentName, out float[] matrix)
        {
            // Identity is the fallback result returned through the out parameter when any step
            // throws.
            matrix = new float[] { 1, 0, 0, 0,
                                      0, 1, 0, 0,
                                      0, 0, 1, 0,
                                      0, 0, 0, 1 };
            try
            {
                // Unlike TestLinkVLFixtureLD, the rail segment name comes from lrSegmentName here,
                // and the instrument segment comes from ldSegmentName under INSTRUMENTS.
                SegmentKey temp = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS.ToString())
                                                                .Subsegment(lrSegmentName)
                                                                .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                                                .Subsegment("VL")
                                                                .Subsegment("VLBracket");

                var LD = Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString())
                                               .Subsegment(ldSegmentName);

                temp.ShowModellingMatrix(out MatrixKit matrixKitVLFixture);

                matrixKitVLFixture.ShowElements(out float[] matrixVL);

                LD.ShowModellingMatrix(out MatrixKit matrixKitLD);
                matrixKitLD.ShowElements(out float[] matrixLD);

                // A segment with no modelling matrix yields no elements, so identity stands in for
                // it and the translation copy below still has values to read.
                if (matrixVL == null || matrixVL.Length < 1)
                {
                    matrixVL = new float[] { 1, 0, 0, 0,
                                      0, 1, 0, 0,
                                      0, 0, 1, 0,
                                      0, 0, 0, 1 };
                }

                if (matrixLD == null || matrixLD.Length < 1)
                {
                    matrixLD = new float[] { 1, 0, 0, 0,
                                      0, 1, 0, 0,
                                      0, 0, 1, 0,
                                      0, 0, 0, 1 };
                }

                // Elements 12 and 13 are the X and Y translation, so the instrument is placed
                // directly over the bracket in X and Y.
                matrixLD[12] = matrixVL[12];
                matrixLD[13] = matrixVL[13];
                // Z is offset by a further 350 from the bracket; a bracket Z of 20 puts the
                // instrument at Z 370.
                matrixLD[14] = matrixVL[14] + 50.0f + 300;

                matrixKitLD.SetElements(matrixLD);
                LD.SetModellingMatrix(matrixKitLD);
                matrix = matrixLD;
                RefreshHoopsView();
                // On success the caller gets the instrument's name and segment key, plus the
                // applied matrix through the out parameter.
                return (ldSegmentName, LD);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // After a logged failure the caller gets an empty name, a null key and the identity
            // matrix.
            return ("" , null);
        }

        /// <summary>
        /// Creates or finds a faceNormals subsegment under the CAD segment and refreshes the view,
        /// returning early when no HOOPS control exists.
        /// </summary>
        private static void AddAndDisplayCADFaceNormals(SegmentKey cadSegKey, Vector[] faceNormals)
        {
            try
            {
                if (Views.ToolGrid.HoopsSprocketControl == null)
                    return;

                // Passing true creates the faceNormals subsegment when it is not already present.
                cadSegKey.Subsegment("faceNormals", true);

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
