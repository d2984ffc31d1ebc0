/*
 * Builds and edits HOOPS scene content under RootSegmentKey, finding each segment by walking
 * subsegments named after HoopsSegmentKeyIdentifier values and caller-supplied names. Where the
 * second argument of Subsegment is true or omitted, a missing segment is created. Where it is
 * false, the key is checked with Type() != HPS.Type.None before use. The operational methods
 * import and merge CAD segments, place a tool ball, read its centre back, and draw or toggle a
 * feature's normal arrow. The test helpers insert markers, circles, spheres, cylinders, lines and
 * text labels. Exceptions are logged through LogError and swallowed, so callers learn of failure
 * only from a false return, an error code or missing geometry.
 */
using HPS;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static MeasurePro.Views.ToolGrid;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using static System.Net.Mime.MediaTypeNames;
using API.Globals;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {
        #region [ static method ]

        /// <summary>
        ///  Method is used for exporting sprocket file to .hsf format.
        /// </summary>
        public static bool ImportCadAndMergeAndExportAsHSF(List<string> filenames)
        {
            // Two catch levels: HPS.IOException raised during import or export is caught inside,
            // anything else (for example from building the LADAR key) is caught here, and both
            // paths return false.
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                // The target is CAD_MODEL/LADAR, created if absent, so every imported file ends up
                // under one LADAR parent that is exported as a single unit.
                HPS.SegmentKey partKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true).Subsegment("LADAR", true);

                try
                {
                    foreach (string file in filenames)
                    {
                        HPS.Stream.ImportOptionsKit options = new HPS.Stream.ImportOptionsKit();
                        // Each file gets a subsegment named after its file name without extension,
                        // so two paths with the same base name (for example a/part.hsf and
                        // b/part.hsf) import into the same subsegment.
                        string segment_name = System.IO.Path.GetFileNameWithoutExtension(file);
                        HPS.SegmentKey segment_key = partKey.Subsegment(segment_name, true);
                        options.SetSegment(segment_key);
                        HPS.Stream.ImportNotifier import_notifier = HPS.Stream.File.Import(file, options);
                        // Wait blocks until this import finishes, so the next file and the export
                        // below always see fully loaded geometry.
                        import_notifier.Wait();
                        HPS.ReturnValue import_status = import_notifier.Status();
                    }

                    // Runs only after the whole list has imported. An empty list still reaches
                    // this export and returns true.
                    ExportSegmentToAFile("LADAR", API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL);
                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Copies the named existing CAD segments into the CAD_MODEL/segmentName segment, creating
        /// it if needed. Returns true if at least one source was copied. An empty list, or one
        /// where no name is found, returns false.
        /// </summary>
        public static bool MergeCADsToSingleCAD(string segmentName, List<string> existingCadNames)
        {
            bool status = false;
            try
            {
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey cad_model_parent_segment = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true).Subsegment(segmentName, true);
                // Looked up without creating it, because this key is only a source for existing
                // CAD segments.
                HPS.SegmentKey windowExistingCADSegmentKey = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false);

                try
                {
                    foreach (string cad_name in existingCadNames)
                    {
                        // Sources are also looked up without creating them, so a name that is not
                        // present gives a key whose type is None and is skipped by the check
                        // below.
                        HPS.SegmentKey existing_cad_model_segment = new HPS.SegmentKey(windowExistingCADSegmentKey.Subsegment(cad_name, false));
                        if (existing_cad_model_segment != null && existing_cad_model_segment.Type() != HPS.Type.None)
                        {
                            existing_cad_model_segment.CopyTo(cad_model_parent_segment);
                            // Set on any successful copy and never reset, so one found name among
                            // several missing ones still yields true.
                            status = true;
                        }
                    }
                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    return false;
                }


                return status;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Positions the CAD_MODEL/segmentName segment at origin and draws a holder cylinder with a
        /// sphere of the given diameter above it, in local coordinates. Returns false if an
        /// exception is raised.
        /// </summary>
        public static bool AddToolBallViz(string segmentName , Point3D origin , double toolBallDiameter= 38.1)
        {
            bool status = false;
            try
            {
                // Created if absent, so a tool ball can be placed under a new name without
                // preparing the segment first.
                HPS.SegmentKey cad_model_parent_segment = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true).Subsegment(segmentName, true);
                try
                {
                    //Translate before  Rotation 
                    HPS.MatrixKit translationMatrix = new HPS.MatrixKit();
                    translationMatrix.Translate((float)origin.X, (float)origin.Y, (float)origin.Z);

                    // Never modified, so it stays an identity matrix and the product below is just
                    // the translation.
                    HPS.MatrixKit multiplyMatrix = new HPS.MatrixKit();

                    // When the segment already has a modelling matrix, only its translation is
                    // replaced, which keeps any rotation already applied to the tool ball.
                    if (cad_model_parent_segment.ShowModellingMatrix(out HPS.MatrixKit existingMatrix))
                    {
                        float[] existingElements;
                        if (existingMatrix.ShowElements(out existingElements))
                        {
                            // In this 16-element layout the translation sits at indices 12, 13 and
                            // 14, the same slots Translate fills, so elements 0 to 11 (rotation
                            // and scale) are left untouched.
                            existingElements[12] = (float)origin.X;
                            existingElements[13] = (float)origin.Y;
                            existingElements[14] = (float)origin.Z;

                            existingMatrix.SetElements(existingElements);

                          cad_model_parent_segment.SetModellingMatrix(existingMatrix);
                        }
                    }
                    else
                    {
                        //if matrix isnt present already then set translation and rotation matrix both
                        HPS.MatrixKit matrixop;
                        cad_model_parent_segment.GetModellingMatrixControl().Show(out matrixop);
                        // Translation times identity, so a segment without a matrix gets a pure
                        // translation to origin.
                        HPS.MatrixKit currentMatrix = translationMatrix.Multiply(multiplyMatrix);
                        cad_model_parent_segment.SetModellingMatrix(currentMatrix);
                    }

                  
                    // Geometry is inserted at the local origin; the modelling matrix set above
                    // moves it to origin in the scene.
                    CreatePrimitiveVizBlocks.CreateACylinder(new Point3D(0, 0, 0), "ToolBallHolder", cad_model_parent_segment, new HPS.RGBAColor(0.5f, 0f, 0f), false, new double[] { 10f, 0f, 10 });
                    // The sphere centre is at z = 10 + radius, so it sits 10 units above the
                    // holder's base. With the default 38.1 the radius is 19.05 and the centre is
                    // at z = 29.05.
                    CreatePrimitiveVizBlocks.CreateASphere(new Point3D(0, 0, 10 + toolBallDiameter / 2), "ToolBallSphere", cad_model_parent_segment, new HPS.RGBAColor(0.5f, 0.5f, 0.5f), false, new double[] { toolBallDiameter / 2 });
                    RefreshHoopsView(HPS.Window.UpdateType.Default);

                    // Reached only if every step above succeeded. The outer catch leaves status
                    // false.
                    status = true;
                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return status;
        }


        /// <summary>
        /// Writes the HOOPS database's allocated and used byte counts to the info log. Failures are
        /// only logged.
        /// </summary>
        public static void DumpMemoryUsuageDetailsOfHoops()
        {
            try
            {
                ulong allocated;
                ulong used;

                Database.ShowMemoryUsage(out allocated, out used);
                LogError.logger.Info("Hoops Memory Before Relinquish. Allocated: " + allocated.ToString() + ", used: " + used.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a red arrow along the feature normal, starting at the feature centre: a thin
        /// cylinder shaft plus a cone head, both in the FEATURE_NORMAL_VECTOR child of
        /// parentSegementKey. The child is created if missing, so calling this twice adds a second
        /// arrow; UpdateNormalVectorViz deletes the old one first.
        /// </summary>
        public static void AddNormalVectorViz(APIFeatureBase feature, HPS.SegmentKey parentSegementKey , bool invert = false, float fSize =25)
        {
            try
            {
                // The arrow is shown only when both the global setting and the feature's own flag
                // are true. A false global setting hides it whatever the feature says.
                bool display_property_from_setting = MPSettings.FeatureProperties.DisplayNormalVectorViz;

                if (MPSettings.FeatureProperties.DisplayNormalVectorViz)
                {
                    display_property_from_setting = feature.FeatureProperties.DisplayNormalVectorViz;
                }

                API.Globals.Point3D feature_center = feature.GetCenter();
                API.Globals.SpatialVector3d normal = feature.Normal;

                HPS.Point vectorOriginPoint = new HPS.Point(((float)feature_center.X / (float)1), ((float)feature_center.Y / (float)1), ((float)feature_center.Z / (float)1));
                // These lengths are multiplied by fSize and by the normal, so with a unit normal
                // and fSize 25 the shaft ends 3.75 from the centre and the tip is at 4.5. A longer
                // normal stretches the arrow proportionally.
                float cylinderConeLength = 0.15f;
                // The shaft radius of 0.01 is not multiplied by fSize, so a larger fSize gives a
                // longer but not thicker shaft.
                float radius = 0.01f;
                float coneAdditionalHeight = 0.03f;
                // The cone narrows from radius 0.1 at the joining point to 0 at the tip. Like the
                // shaft radius, it does not scale with fSize.
                float[] vertexRadiusForCylinderCone = { 0.1f, 0.0f };
                ulong[] edgesToResetRadiusForCylinderCone = { 0, 1 };

                Vector3D vectorPointPoint = normal.ToMathVector() * cylinderConeLength * fSize;

                // Shaft end = centre + normal * 0.15 * fSize. Example: centre (0,0,0), normal
                // (0,0,1), fSize 25 gives (0,0,3.75).
                HPS.Point cylinderConeJoiningPoint = new HPS.Point(vectorOriginPoint.x + (float)vectorPointPoint.x, vectorOriginPoint.y + (float)vectorPointPoint.y, vectorOriginPoint.z + (float)vectorPointPoint.z);

                // Tip = centre + normal * 0.18 * fSize. With the same example it is (0,0,4.5).
                vectorPointPoint = normal.ToMathVector() * (cylinderConeLength + coneAdditionalHeight) * fSize;
                HPS.Point conePointPoint = new HPS.Point(vectorOriginPoint.x + (float)vectorPointPoint.x, vectorOriginPoint.y + (float)vectorPointPoint.y, vectorOriginPoint.z + (float)vectorPointPoint.z);

                // When invert is set, the joining point and the tip are mirrored through the
                // feature centre, so the whole arrow points along the reversed normal.
                if (invert)
                {
                    // Mirroring p to 2c - p: with centre (0,0,0) the example points become
                    // (0,0,-3.75) and (0,0,-4.5), while the shaft still starts at the centre.
                    cylinderConeJoiningPoint.x = 2 * vectorOriginPoint.x - cylinderConeJoiningPoint.x;
                    cylinderConeJoiningPoint.y = 2 * vectorOriginPoint.y - cylinderConeJoiningPoint.y;
                    cylinderConeJoiningPoint.z = 2 * vectorOriginPoint.z - cylinderConeJoiningPoint.z;
                    conePointPoint.x = 2 * vectorOriginPoint.x - conePointPoint.x;
                    conePointPoint.y = 2 * vectorOriginPoint.y - conePointPoint.y;
                    conePointPoint.z = 2 * vectorOriginPoint.z - conePointPoint.z;
                }


                HPS.SegmentKey features_normal_segment = parentSegementKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), true);

                //Use HooPS cone for the arrow head
                features_normal_segment.InsertCylinder(vectorOriginPoint, cylinderConeJoiningPoint, radius, HPS.Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(1.0f, 0.0f, 0.0f));

                // The cone runs from the shaft end to the tip, so its base joins the shaft.
                HPS.Point[] cylinderPoints = { cylinderConeJoiningPoint, conePointPoint };

                CylinderKit cylinderKit = new CylinderKit();
                cylinderKit.SetPoints(cylinderPoints);
                cylinderKit.SetRadii(vertexRadiusForCylinderCone);
                cylinderKit.SetCaps(HPS.Cylinder.Capping.Both);
                // Colours both cone vertices, index 0 and 1, red to match the shaft.
                cylinderKit.SetVertexRGBColorsByList(edgesToResetRadiusForCylinderCone, new HPS.RGBColor(1.0f, 0.0f, 0.0f));

                //make cone
                features_normal_segment.InsertCylinder(cylinderKit);
                // Only faces are switched on, which is why the show and hide methods below toggle
                // faces alone.
                features_normal_segment.GetVisibilityControl().SetFaces(display_property_from_setting).SetLines(false).SetEdges(false).SetVertices(false);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Rebuilds a feature's arrow: removes any FEATURE_NORMAL_VECTOR segment under
        /// FEATURES/&lt;identifier&gt;/&lt;feature name&gt; and draws a new one, always inverted.
        /// </summary>
        public static void UpdateNormalVectorViz(APIFeatureBase feature ,float fSize =25)
        {
            try
            {

                // Each level is looked up without creating it, so this works only on a feature
                // segment that is already in the scene.
                HPS.SegmentKey features_segment_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(feature.FeatureDetails.HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(feature.FeatureDetails.FeatureName, false);
                HPS.SegmentKey normalSegmentKey = features_segment_key.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                if (normalSegmentKey != null && normalSegmentKey.Type() != HPS.Type.None)
                {
                    // Deleting first keeps AddNormalVectorViz from adding a second arrow into the
                    // same segment.
                    normalSegmentKey.Delete();
                }
                else
                {
                    // A missing arrow is only logged. A new one is still drawn below.
                    LogError.logger.Info("No Normal Vector found in Viz for : " + feature.DisplayName);
                }

                AddNormalVectorViz(feature, features_segment_key,true,fSize);//To show the normal correctly and Hoops when rendering it does weird base on the plane rotation .we have to have this 
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets face visibility of an existing feature arrow. The path is looked up without
        /// creating anything, so a feature with no arrow is silently left alone and the view is not
        /// refreshed.
        /// </summary>
        public static void ShowOrhideFeatureNormalVectorViz(APIFeatureBase feature, bool showOrHide)
        {
            try
            {
                HPS.SegmentKey normal_segment_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString(), false).Subsegment(feature.FeatureDetails.HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(feature.FeatureDetails.FeatureName, false).Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_NORMAL_VECTOR.ToString(), false);
                if (normal_segment_key != null && normal_segment_key.Type() != HPS.Type.None)
                {
                    normal_segment_key.GetVisibilityControl().SetFaces(showOrHide);
                    RefreshHoopsView(HPS.Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Method is used for getting tool ball center point in hoops viz as a 3D point.
        /// </summary>
        /// <param name="segmentName"></param>
        /// <param name="sphereCenter"></param>
        /// <returns></returns>
        public static bool GetToolBallCenterFromViz(string segmentName, out Point3D sphereCenter)
        {
            // Never set to true. The only true result is the early return when a sphere is found,
            // so an empty search ends with false.
            bool status = false;

            sphereCenter = new Point3D();
            HPS.SegmentKey cad_model = null;
            HPS.SearchResults sp = null;
            ulong search_results_length;
            MatrixKit matrixToReturn ;
            HPS.SearchResultsIterator it;
            Key target;
            HPS.Point sphere_center_hoops = default(HPS.Point);
            try
            {
                // Looked up without creating it, so an unknown segmentName does not add an empty
                // segment.
                cad_model = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(segmentName, false);
              
                try
                {
                    sp = null;
                    // SegmentOnly limits the search to spheres inserted directly in this segment,
                    // not in its subsegments.
                    search_results_length = cad_model.Find(HPS.Search.Type.Sphere, HPS.Search.Space.SegmentOnly , out sp);

            
                    // The matrix is read before the loop so each found centre can be mapped from
                    // local coordinates into the segment's placement.
                    cad_model.ShowModellingMatrix(out matrixToReturn);

                    it = sp.GetIterator();
                    if (search_results_length > 0)
                    {
                        while (it.IsValid())
                        {
                            target = it.GetItem();
                            HPS.Type targetType = target.Type();
                            // Only the first sphere met by the iterator is used; any others are
                            // ignored.
                            if (targetType == HPS.Type.SphereKey)
                            {
                                SphereKey viz_sphere = new SphereKey(target);
                                viz_sphere.ShowCenter(ref sphere_center_hoops);
                                // Applies the segment's modelling matrix, so a ball placed by
                                // AddToolBallViz reports its centre after that placement, not its
                                // local position.
                                sphere_center_hoops = matrixToReturn.Transform(sphere_center_hoops);
                                sphereCenter = new Point3D((double)sphere_center_hoops.x ,(double)sphere_center_hoops.y,(double)sphere_center_hoops.z);

                                return true;
                            }

                            it.Next();
                        }
                    }

                }
                catch (HPS.IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    return false;
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("IOException Message: " + ex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                return false;
            }


            return status;
        }

        /// <summary>
        /// Same face toggle as the feature overload, for a caller that already holds the arrow's
        /// segment key. Null or typeless keys are ignored without a refresh.
        /// </summary>
        public static void ShowOrhideFeatureNormalVectorViz(HPS.SegmentKey vectorVizKey, bool showOrHide)
        {
            try
            {
                if (vectorVizKey != null && vectorVizKey.Type() != HPS.Type.None)
                {
                    vectorVizKey.GetVisibilityControl().SetFaces(showOrHide);
                    RefreshHoopsView(HPS.Window.UpdateType.Default);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion // static methods

        #region [ old Tests ]

        /// <summary>
        /// Returns the modelling matrix of INSTRUMENTS/instrumentName as a 16-element row-major
        /// array, with MP_TASK_SUCCESS only if no exception occurred.
        /// </summary>
        public static MPError.ErrorCode GetInstrumentCADLocationInHoopsInRowMajor(string instrumentName, out double[] matrix)
        {
            // Pre-filled with identity so a failing call still leaves the caller a usable 4x4
            // matrix.
            matrix = new double[] { 1, 0, 0, 0,
                                    0, 1, 0, 0,
                                    0, 0, 1, 0,
                                    0, 0, 0, 1};
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Looked up without creating it, so an unknown instrument name does not add a
                // segment.
                HPS.SegmentKey instrument_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false).Subsegment(instrumentName, false);

                instrument_key.GetModellingMatrixControl().Show(out HPS.MatrixKit mat);
                mat.ShowElements(out float[] elements);

                // HPS stores the elements column-major; GetRowMajorFromColumnMajor turns them into
                // the row-major order the method name promises.
                matrix = MeasureProUtilities.GetRowMajorFromColumnMajor(elements);
                status = MPError.ErrorCode.MP_TASK_SUCCESS;
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }
        

        /// <summary>
        /// Adds a red marker under MARKERS/points[0]. points must hold a name followed by X, Y and
        /// Z strings.
        /// </summary>
        public static void AddMarkerTest(string[] points)
        {
            try
            {
                // No-op without a canvas, since GetFrontView below is called through this control.
                if(HoopsSprocketControl == null)
                {
                    return;
                }

                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey part_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MARKERS.ToString()).Subsegment(points[0], true);

                part_key.GetMarkerAttributeControl().SetSymbol("myMarkerName");
                part_key.GetMarkerAttributeControl().SetSize(10).SetDrawingPreference(HPS.Marker.DrawingPreference.Nicest);
                // float.Parse uses the current culture; a value it cannot parse throws and is only
                // logged, after the segment and marker settings above were already applied.
                part_key.InsertMarker(new HPS.Point(float.Parse(points[1]), float.Parse(points[2]), float.Parse(points[3])));
                part_key.GetMaterialMappingControl().SetMarkerColor(new HPS.RGBAColor(1.0f, 0.0f, 0.0f));

                part_key.GetVisibilityControl().SetMarkers(true);

                RefreshHoopsView();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws a bull's eye under FEATURE_POINT/points[0]: a marker of size 1 in world units,
        /// with random green and blue components, plus concentric circles. points needs a name and
        /// X, Y, Z strings.
        /// </summary>
        public static void AddBullEyeTest(string[] points)
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey part_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(points[0], true);

                part_key.InsertMarker(new HPS.Point(float.Parse(points[1]), float.Parse(points[2]), float.Parse(points[3])));
                part_key.GetMarkerAttributeControl().SetSize(1, HPS.Marker.SizeUnits.WorldSpace);
                part_key.GetVisibilityControl().SetMarkers(true);
                part_key.GetMaterialMappingControl().SetMarkerColor(new HPS.RGBAColor(1, GetRandRGBValue(), GetRandRGBValue()));
                // Priority 5 orders this segment relative to siblings at a different priority when
                // drawing.
                part_key.SetPriority(5);

                int ix = 0;
                float sphereRadius = 10;
                // i takes 1, 3, 5, 7 and 9, giving five circles of radius 0.5, 1.5, 2.5, 3.5 and
                // 4.5, each in its own subsegment named points[0] followed by 0 to 4.
                for (float i = 1; i < sphereRadius; i += 2)
                {
                    HPS.SegmentKey sketchcircle = part_key.Subsegment(points[0] + ix, true);

                    HPS.CircleKit circle = new HPS.CircleKit();
                    circle.SetCenter(new HPS.Point(float.Parse(points[1]), float.Parse(points[2]), float.Parse(points[3])));
                    // The circles always lie in a plane parallel to XY, whatever the point's
                    // position.
                    circle.SetNormal(new HPS.Vector(0.0f, 0.0f, 1f));
                    circle.SetRadius(i / 2);
                    sketchcircle.InsertCircle(circle);
                    sketchcircle.GetVisibilityControl().SetFaces(true).SetEdges(true).SetVertices(true);
                    sketchcircle.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1, 0f, 0f));
                    sketchcircle.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1, 0f, 0f));
                    // Faces are white and edges red, so alternating rings show as red outlines on
                    // white discs.
                    sketchcircle.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(1f, 1, 1));

                    ix++;
                }

                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same bull's eye as the string overload, but with a typed point and an added wireframe
        /// sphere. sName names the segments; display_name is not read here.
        /// </summary>
        public static void AddBullEyeTest(Point3D point , string sName, string display_name)
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey part_key = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()).Subsegment(sName, true);

                part_key.InsertMarker(new HPS.Point((float)point.X, (float)point.Y, (float)point.Z));
                part_key.GetMarkerAttributeControl().SetSize(1, HPS.Marker.SizeUnits.WorldSpace);
                part_key.GetVisibilityControl().SetMarkers(true);
                part_key.GetMaterialMappingControl().SetMarkerColor(new HPS.RGBAColor(1, GetRandRGBValue(), GetRandRGBValue()));
                part_key.SetPriority(5);

                int ix = 0;
                float sphereRadius = 10;
                for (float i = 1; i < sphereRadius; i += 2)
                {
                    // Subsegments are named sName0 to sName4, so calling again with the same sName
                    // adds circles to the same segments.
                    HPS.SegmentKey sketchcircle = part_key.Subsegment(sName + ix, true);

                    //make sketch of a circle
                    HPS.CircleKit circle = new HPS.CircleKit();
                    circle.SetCenter(new HPS.Point((float)point.X, (float)point.Y, (float)point.Z));
                    circle.SetNormal(new HPS.Vector(0.0f, 0.0f, 1f));
                    circle.SetRadius(i / 2);
                    sketchcircle.InsertCircle(circle);
                    sketchcircle.GetVisibilityControl().SetFaces(true).SetEdges(true).SetVertices(true);
                    sketchcircle.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1, 0f, 0f));
                    sketchcircle.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1, 0f, 0f));
                    sketchcircle.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(1f, 1, 1));

                    ix++;
                }
                // The sphere's radius is sphereRadius / 2 = 5, so it encloses the outermost circle
                // of radius 4.5.
                HPS.SegmentKey sketchsphere = part_key.Subsegment(sName + "sphere1", true);
                HPS.SphereKit sphereKit = new HPS.SphereKit();
                sphereKit.SetCenter(new HPS.Point((float)point.X, (float)point.Y, (float)point.Z));
                sphereKit.SetRadius(sphereRadius / 2);
                sphereKit.SetBasis(new HPS.Vector(0.0f, 0f, 1f), new HPS.Vector(1.0f, 0f, 0f));
                sketchsphere.InsertSphere(sphereKit);
                // High tessellation keeps the sphere smooth because only its edges and lines are
                // drawn, with faces off.
                sketchsphere.GetSphereAttributeControl().SetTessellation(100);
                sketchsphere.GetVisibilityControl().SetVertices(false).SetEdges(true).SetFaces(false).SetLines(true);
                // Alpha 0.6 makes the green wireframe partly see-through.
                sketchsphere.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(0f, 1, 0, 0.6f));
                sketchsphere.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(0f, 1, 0, 0.6f));
                sketchsphere.GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(0f, 1, 0, 0.6f));
                RefreshHoopsView();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places a pixel-sized marker and a text label points[0] at the point in points[1] to
        /// points[3], under FEATURES/TestPointN/TestPointN. name is not read here.
        /// </summary>
        public static void AddPointText(string[] points, string name)
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                HoopsSprocketControl.Canvas.GetFrontView();

                HPS.SegmentKey root_seg = RootSegmentKey;
                // testCounter is not changed in this method, so repeated calls reuse the same
                // segment unless it is updated between them.
                string uniqStr = "TestPoint" + testCounter.ToString();
                HPS.SegmentKey features_key = root_seg.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.FEATURES.ToString()).Subsegment(uniqStr, true).Subsegment(uniqStr,true);

                //insert point as marker
                features_key.InsertMarker(new HPS.Point(float.Parse(points[1]), float.Parse(points[2]), float.Parse(points[3])));
                // Pixel sizing keeps the marker 10 pixels wide at any zoom, unlike the world-space
                // markers in the bull's-eye helpers.
                features_key.GetMarkerAttributeControl().SetSize(10, HPS.Marker.SizeUnits.Pixels);
                features_key.GetVisibilityControl().SetMarkers(true);
                features_key.GetMaterialMappingControl().SetMarkerColor(new HPS.RGBAColor(1, GetRandRGBValue(), GetRandRGBValue()));
                // The label reuses the same parsed coordinates as the marker, so it sits exactly
                // on the point.
                InsertText(features_key, new HPS.Point(float.Parse(points[1]), float.Parse(points[2]), float.Parse(points[3])), points[0]);
                features_key.SetPriority(5);
                RefreshHoopsView();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inserts a cylinder into CAD_MODEL/&lt;sName plus testCounter&gt;/MODEL. Colours and
        /// visibility are set on the parent segment so the MODEL child inherits them. points must
        /// have at least two entries and radii at least one.
        /// </summary>
        public static void AddCylinderTest(string sName, HPS.Point[] points, float[] radii , string parent_segment_key = "")
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }

                sName = sName + testCounter.ToString();
                HoopsSprocketControl.Canvas.GetFrontView();
                // Subsegment without a flag uses its default, so the CAD_MODEL segment is created
                // if absent.
                HPS.SegmentKey root_seg = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString());
                HPS.SegmentKey part_key = root_seg.Subsegment(sName, true);
                HPS.SegmentKey model_key = part_key.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                HPS.CylinderKit cylinderKit = new HPS.CylinderKit();
                cylinderKit.SetPoints(points);
                cylinderKit.SetCaps(HPS.Cylinder.Capping.Both);
                cylinderKit.SetRadii(radii);
                model_key.InsertCylinder(cylinderKit);
                part_key.GetVisibilityControl().SetFaces(true).SetText(true);
                // Faces use alpha 0.3 so the cylinder is see-through; edges, vertices and lines
                // use 0.6.
                part_key.GetMaterialMappingControl().SetFaceColor(new HPS.RGBAColor(1, 0f, 0f,0.3f));
                part_key.GetMaterialMappingControl().SetVertexColor(new HPS.RGBAColor(1, 0f, 0f, 0.6f));
                part_key.GetMaterialMappingControl().SetEdgeColor(new HPS.RGBAColor(1, 0f, 0f, 0.6f));
                part_key.GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(1, 0f, 0f, 0.6f));
                // The label shows the first radius at the second point, the end of the cylinder's
                // first segment.
                InsertText(part_key, points[1], radii[0].ToString());
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inserts a circle with the given centre, radius and normal into CAD_MODEL/&lt;sName plus
        /// testCounter&gt;/MODEL, labelled with its radius at the centre.
        /// </summary>
        public static void AddCircleTest(string sName, HPS.Point points, HPS.Vector normal, float radius, string parent_segment_key = "")
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }

                sName = sName + testCounter.ToString();
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey root_seg = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString());
                HPS.SegmentKey part_key = root_seg.Subsegment(sName, true);
                HPS.SegmentKey model_key = part_key.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                HPS.CircleKit circle = new HPS.CircleKit();
                circle.SetCenter(points);
                circle.SetRadius(radius);
                circle.SetNormal(normal);
                model_key.InsertCircle(circle);

                // Faces are off, so only the circle's outline is drawn, not a filled disc.
                part_key.GetVisibilityControl().SetFaces(false).SetVertices(true).SetEdges(true).SetText(true);
                InsertText(model_key, points, radius.ToString());
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inserts a sphere into CAD_MODEL/&lt;sName plus testCounter&gt;/MODEL, labelled with its
        /// radius at the centre.
        /// </summary>
        public static void AddSphereTest(string sName, HPS.Point points, float radius, string parent_segment_key = "")
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }

                sName = sName + testCounter.ToString();
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey root_seg = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString());
                HPS.SegmentKey part_key = root_seg.Subsegment(sName, true);
                HPS.SegmentKey model_key = part_key.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                HPS.SphereKit sphere = new SphereKit();
                sphere.SetCenter(points);
                sphere.SetRadius(radius);
                model_key.InsertSphere(sphere);

                // With faces off the sphere shows only as vertices and edges, a wireframe.
                part_key.GetVisibilityControl().SetFaces(false).SetVertices(true).SetEdges(true).SetText(true);
                InsertText(model_key, points, radius.ToString());
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Draws one line between the two points under CAD_MODEL/sName/MODEL, labelled with sName
        /// at the first point. The counter is not appended here, so repeated calls with one name
        /// add lines to the same segment.
        /// </summary>
        public static void AddLineTest(string sName, HPS.Point points1, HPS.Point points2)
        {
            try
            {
                if (HoopsSprocketControl == null)
                {
                    return;
                }
                HoopsSprocketControl.Canvas.GetFrontView();
                HPS.SegmentKey root_seg = RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString());
                HPS.SegmentKey part_key = root_seg.Subsegment(sName, true);
                HPS.SegmentKey points1_key = part_key.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.MODEL.ToString(), true);

                HPS.Point[] cylinderPoints = { points1, points2 };
                points1_key.InsertLine(cylinderPoints);
                // Weight is set on the parent so the line in the MODEL child inherits it.
                part_key.GetLineAttributeControl().SetWeight(2);
                part_key.GetVisibilityControl().SetFaces(true).SetVertices(true).SetEdges(true).SetText(true).SetLines(true);
                InsertText(points1_key, points1, sName);
                RefreshHoopsView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion // Classs

    }
}
