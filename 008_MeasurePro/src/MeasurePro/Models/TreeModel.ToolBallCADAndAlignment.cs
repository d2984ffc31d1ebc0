/*
 * Extracts measured features from nearby point clouds, adds tool-ball CAD objects and links them
 * to the linear rail simulation, and computes point-to-point and point-cloud-to-CAD alignments.
 * FindFeatureConstraintPoints works out a search radius from the feature's geometry, picks the
 * point clouds to search, and hands the selection to the feature view model for fitting. The
 * tool-ball methods read the HOOPS modelling matrix of each new CAD segment and store it in the
 * rail's LinkedSegments in row-major form, then save CAD, instrument and tree details. The
 * alignment methods fit nominal to measured points with BestFitTransformPoints2Points, apply
 * matrices to CAD and point cloud segments, or start 3-2-1 alignments on background threads.
 */
using System;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using HPS;
using RobotInterface;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.ResourceConverters;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using static MeasurePro.Views.ToolGrid;
using MeasurePro.Wrappers.PointCloudProcessor;
using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

using System.Management;
using System.Windows;
using System.Text;
using Exception = System.Exception;
using Frame3d = API.Globals.Frame3d;
using Point3D = API.Globals.Point3D;
using Vector3D = API.Globals.Vector3D;
using AlignmentInfo = API.Globals.AlignmentInfo;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using API.Globals;
using MeasurePro.Properties;
using MeasurePro.Communication;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Media.TextFormatting;

namespace MeasurePro.Models
{
    /// <summary>
    /// Model class for configuring the logical interface to the MeasureProCore API for tree nodes
    /// </summary>
    public partial class TreeModel
    {
        /// <summary>
        /// Extracts measured points for a feature: builds a search radius from its shape, picks
        /// point clouds by the two selection types, selects points within radius plus constraint
        /// around the feature centre, and fits them. Returns MP_TASK_FAILED unless
        /// FindFeaturePointcloud reports success; failures show a message box and finish the
        /// "Extracted Measured" command as unsuccessful.
        /// </summary>
        public MPError.ErrorCode FindFeatureConstraintPoints(APIFeatureBase feature, AutoFeatureExtractPCSelectionType type, double constraint, AutoFeatureExtractPCSelectionType localType)
        {
            // Stays MP_TASK_FAILED when the radius is not positive or the selection finds nothing,
            // which sends the method into the error branch below.
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //calculate search radius
                double vicinity_radius = feature.GetRadius();
                // Feature types not listed here keep GetRadius() as the radius; a slot uses its
                // Length instead.
                if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                    vicinity_radius = ((SlotFeature)feature).Length;
                else if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                {
                    CylinderFeature cylinder = feature as CylinderFeature;
                    // Height plus radius reaches the far rim from the centre, e.g. Height 20 and
                    // Radius 5 give 25.
                    vicinity_radius = cylinder.Height + cylinder.Radius;
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                {
                    ConeFeature cone = feature as ConeFeature;
                    var r = cone.Radius1;
                    if (cone.Radius1 < cone.Radius2)
                        r = cone.Radius2;
                    // The larger end radius is used, e.g. Radius1 3, Radius2 8 and Height 10 give
                    // 8 + 10 = 18.
                    vicinity_radius = cone.Height + r;
                }
                else if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                    vicinity_radius = ((PolygonFeature)feature).Length + 2;
                else if (feature.FeatureDetails.Featuretype == FeatureType.Plane)
                {
                    //use the largest distance of the plane vertices from the first vertex
                    Plane3d planeP = (Plane3d)feature;
                    // Starts at 1 so a plane whose vertices all lie within 1 unit of vertex 0
                    // still gets a positive radius and passes the check before selection.
                    vicinity_radius = 1;
                    // Loop starts at 1 because every distance is measured from vertex 0; e.g.
                    // vertices at distances 4 and 9 from it give a radius of 9.
                    for (int view_index = 1; view_index < planeP.Vertices.Count; view_index++)//vertex [0] is carat..
                    {
                        double distance = planeP.Vertices[view_index].DistanceTo(planeP.Vertices[0]);
                        if (distance > vicinity_radius)
                            vicinity_radius = distance;
                    }
                }
                //end calculate search radius
                List<string> selected_pc_names = new List<string>();
                // Any selection type not matched below leaves the list empty, which ends the
                // method in the "no point clouds" branch.
                if (type == AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                {
                    selected_pc_names = GetAllPCName();
                }
                else if (type == AutoFeatureExtractPCSelectionType.SpecificPC)
                    selected_pc_names = feature.FeatureProperties.AutoFeatureExtractPCSelectedNames;
                else if (type == AutoFeatureExtractPCSelectionType.SurfacePoints)
                    selected_pc_names = GetAllPCName(PointCloudType.PointCloudType_Surface);
                else if (type == AutoFeatureExtractPCSelectionType.BoundaryPoints)
                    selected_pc_names = GetAllPCName(PointCloudType.PointCloudType_Boundary);
                // Stored as a deep copy so that adding the local-plane names to selected_pc_names
                // below does not change the names saved on the feature, even for SpecificPC where
                // both started as the same list.
                feature.FeatureProperties.AutoFeatureExtractPCSelectedNames = DeepCopyAClass.DeepClone<List<string>>(selected_pc_names);

                // A localType not matched here keeps the feature's existing
                // LocalPlanePCSelectedNames.
                if (localType == AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName();
                else if (localType == AutoFeatureExtractPCSelectionType.SurfacePoints)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(PointCloudType.PointCloudType_Surface);
                else if (localType == AutoFeatureExtractPCSelectionType.BoundaryPoints)
                    feature.FeatureProperties.LocalPlanePCSelectedNames = GetAllPCName(PointCloudType.PointCloudType_Boundary);

                // Merges the local-plane clouds into the search set without duplicates, e.g. {A,
                // B} plus {B, C} gives {A, B, C}.
                foreach (var item in feature.FeatureProperties.LocalPlanePCSelectedNames)
                {
                    if (!selected_pc_names.Contains(item))
                        selected_pc_names.Add(item);
                }

                //if somehow the pointclouds still not present then return..
                if (selected_pc_names.Count < 1)
                {
                    // Reached when neither selection type produced any cloud name; the loading
                    // animation is hidden before the blocking message box.
                    LogError.logger.Info("Could not determine AutoFeatureExtractPCSelectionType ");
                    LoadingAnimationModel.Instance.HideAnimation();
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCouldNotFindPointCloudsToAutoExtractAFeature +" "+ Properties.Resources.PopUpCheckPCSelectionTypeInFeatureProperties, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("Extracted Measured", false);
                    return err;
                }

                // The search radius adds the caller's constraint margin, e.g. radius 25 with
                // constraint 2 searches 27 around the feature centre.
                if (vicinity_radius > 0 && VisualizeSelection.SelectPointCloudsFromFeatureDetails(feature.GetCenter(), vicinity_radius + constraint, selected_pc_names, feature))
                {
                    // Only after points were selected does err take the fitting result; otherwise
                    // it keeps MP_TASK_FAILED.
                    err = FeaturesViewModel.FindFeaturePointcloud(feature);
                    MeasureProCommandManager.CommandFinished("Extracted Measured", new[] { feature.FeatureDetails.FeatureName }, true);
                }
                // Hidden on both the success and failure paths before any message box is shown.
                LoadingAnimationModel.Instance.HideAnimation();
                // If no points are returned then display a error message
                if (err != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCouldNotFindPointCloudsToAutoExtractAFeature, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("Extracted Measured", false);
                    return err;
                }
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); MeasureProCommandManager.CommandFinished("Extracted Measured",false); }

            // Exceptions are logged and the command finished as failed, then this returns the
            // value err held when the exception occurred.
            return err;
        }

        /// <summary>
        /// Add MP tool ball cad
        /// </summary>
        public MPError.ErrorCode AddMPToolBallCad(string segmentName, double x, double y, double z, double diameter = 38.1)
        {
            // Returns MP_TASK_FAILED unless every step through raising CADAddedEvent completes
            // without an exception.
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Filled inside the UI action below; the name the tree view returns is the key
                // used for the container, the HOOPS segment and the rail link.
                string internalName = string.Empty;
                // The container is created on first use so a tool ball can be added before any
                // other CAD exists.
                if (CadContainer == null)
                    CadContainer = new DataContainer<CAD>();
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // AddCAD touches the tree view, so it runs through InvokeUIAction.
                    internalName = TreeViewModel.AddCAD(segmentName);
                });

                GetActiveFrame();
                // The entry uses the internal name for both names, no path, and the ".apicad"
                // extension.
                CadContainer.Add(internalName, new CAD(internalName, internalName, "", ".apicad"));

                // The tool ball is placed at the given coordinates with the given diameter.
                Point3D point3d = new Point3D(x, y, z);
                VisualizeUtilities.AddToolBallViz(internalName, point3d, diameter);
                // Reads the modelling matrix of the segment just created under CAD_MODEL so the
                // stored transform matches what HOOPS shows.
                HPS.SegmentKey key = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(internalName);
                HPS.MatrixKit matrixK;
                key.ShowModellingMatrix(out matrixK);
                float[] elements;
                matrixK.ShowElements(out elements);

                // Clears any earlier matrix list before it is replaced with the fresh elements.
                if (CadContainer.GetData(internalName).CurrentTransformationMatrixColumnMajor != null)
                {
                    CadContainer.GetData(internalName).CurrentTransformationMatrixColumnMajor.Clear();
                    CadContainer.GetData(internalName).CurrentTransformationMatrixColumnMajor = new List<float>();
                }
                // Stored in the column-major order HOOPS returns; it is converted to row-major
                // only for the rail's AlignmentFrame.
                CadContainer.GetData(internalName).CurrentTransformationMatrixColumnMajor = elements.Select(a => a).ToList();


                //Add IK matrix sim element
                LinearRail rail = GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail;
                // Replacing an existing key keeps a single link per CAD name instead of throwing
                // on a duplicate Add.
                if (rail.CreateSimulationInstrument.LinkedSegments.ContainsKey(internalName))
                    rail.CreateSimulationInstrument.LinkedSegments[internalName] = new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, internalName, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements)));
                else
                    rail.CreateSimulationInstrument.LinkedSegments.Add(internalName, new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, internalName, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements))));

                // Persists the CAD, the rail and the tree in that order, then notifies listeners
                // with the internal name.
                SaveCADDetails(internalName);
                SaveInstrumentDetails(rail.DisplayName);
                SaveTreeDetails(ProjectDirectory);
                CADddedEventArgs args = new CADddedEventArgs(internalName);
                CADAddedEvent?.Invoke(this, args);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }

            return err;
        }

        /// <summary>
        /// Rebuilds a tool ball loaded from a saved project: keys the copy by its DisplayName,
        /// places the ball from the stored matrix, and re-links it to the linear rail.
        /// </summary>
        public MPError.ErrorCode AddMPToolBallCadFromProject(CAD cadValue, double diameter = 38.1)
        {
            // Returns MP_TASK_FAILED if any step throws, e.g. when the stored matrix has fewer
            // than 15 elements.
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var nameCAD = cadValue.DisplayName;
                if (CadContainer == null)
                    CadContainer = new DataContainer<CAD>();
                // Adds a copy made by the CAD constructor rather than the passed object.
                CadContainer.Add(nameCAD, new CAD (cadValue));
                // Elements 12 to 14 of a column-major 4x4 matrix are the translation, e.g.
                // [12]=100, [13]=0, [14]=50 place the ball at (100, 0, 50).
                Point3D point3d = new Point3D((double)cadValue.CurrentTransformationMatrixColumnMajor[12], (double)cadValue.CurrentTransformationMatrixColumnMajor[13], (double)cadValue.CurrentTransformationMatrixColumnMajor[14]);
                VisualizeUtilities.AddToolBallViz(nameCAD,point3d,diameter);
                // The matrix is read back from the HOOPS segment instead of reusing the stored
                // list, and unlike AddMPToolBallCad it is not written back to the CAD entry.
                HPS.SegmentKey key = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(nameCAD);
                HPS.MatrixKit matrixK;
                key.ShowModellingMatrix(out matrixK);
                float[] elements;
                matrixK.ShowElements(out elements);

                //Add IK matrix sim element
                LinearRail rail = GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail;
                // Same replace-or-add link as in AddMPToolBallCad, keyed by the display name.
                if (rail.CreateSimulationInstrument.LinkedSegments.ContainsKey(nameCAD))
                    rail.CreateSimulationInstrument.LinkedSegments[nameCAD] = new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, nameCAD, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements)));
                else
                    rail.CreateSimulationInstrument.LinkedSegments.Add(nameCAD, new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, nameCAD, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements))));

                // Saves CAD, rail and tree, then raises CADAddedEvent with the display name.
                SaveCADDetails(nameCAD);
                SaveInstrumentDetails(rail.DisplayName);
                SaveTreeDetails(ProjectDirectory);
                CADddedEventArgs args = new CADddedEventArgs(nameCAD);
                CADAddedEvent?.Invoke(this, args);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }

            return err;
        }
        /// <summary>
        /// Links an existing CAD segment to the linear rail's simulation instrument using the
        /// segment's current HOOPS modelling matrix.
        /// </summary>
        public MPError.ErrorCode LinkCADToAnInstrument(string cadName,string instrumentName)
        {
            // MP_TASK_FAILED is returned if the segment lookup, the matrix read or the link
            // throws.
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The CAD name must be the HOOPS subsegment name under CAD_MODEL.
                HPS.SegmentKey key = RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString()).Subsegment(cadName);
                HPS.MatrixKit matrixK;
                key.ShowModellingMatrix(out matrixK);
                float[] elements;
                matrixK.ShowElements(out elements);

                //Add IK matrix sim element
                LinearRail rail = GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail;
                // Overwrites an existing link for the same CAD name so repeated calls leave one
                // entry.
                if (rail.CreateSimulationInstrument.LinkedSegments.ContainsKey(cadName))
                    rail.CreateSimulationInstrument.LinkedSegments[cadName] = new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, cadName, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements)));
                else
                    rail.CreateSimulationInstrument.LinkedSegments.Add(cadName, new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, cadName, key, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(elements))));
                // Only the rail's details are saved; the CAD and tree files are not rewritten
                // here.
                SaveInstrumentDetails(((GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail).DisplayName));
                // The success code is set only after the rail details are saved.
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }

            return err;
        }

        /// <summary>
        /// Align nominal and point cloud objects
        /// </summary>
        /// <param name="nominalFeatures"></param>
        /// <param name="measuredFeatures"></param>
        /// <param name="transformation_matrix"></param>
        /// <returns></returns>
        public int AlignObjects(List<string> nominalFeatures, List<string> measuredFeatures, double[] transformation_matrix)
        {
            // Applies one transformation matrix to every named nominal CAD segment and measured
            // point cloud segment; returns 0 on completion and -1 on any exception.
            try
            {
                // Logs the inputs before any matrix is applied.
                LogError.logger.Info("Input Details: nominalFeatures: " + nominalFeatures.ToString2(",") + ", measuredFeatures: " + measuredFeatures.ToString2(",") + ", transformation_matrix: " + transformation_matrix);
                // A null or empty list is skipped, so either group can be left out.
                if (nominalFeatures != null && nominalFeatures.Count > 0)
                {
                    foreach (var feature in nominalFeatures)
                    {
                        // Each name is mapped to its HOOPS segment name before the matrix is
                        // applied under CAD_MODEL.
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.CAD_MODEL, GetCADSegmentName(feature), transformation_matrix, false, true);
                    }
                }
                // Measured entries are looked up among point cloud segments instead of CAD
                // segments.
                if (measuredFeatures != null && measuredFeatures.Count > 0)
                {
                    foreach (var feature in measuredFeatures)
                    {
                        // The same matrix is applied under POINT_CLOUD, so both groups move
                        // together.
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.POINT_CLOUD, GetPCSSegmentName(feature), transformation_matrix, false, true);
                    }
                }
                // Returns 0 once every listed segment has had the matrix applied.
                return 0;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); return -1; }
        }

        /// <summary>
        /// Best fit points from locator file
        /// </summary>
        /// <param name="nominal_points"></param>
        /// <param name="measured_points"></param>
        /// <param name="new_frame"></param>
        /// <returns></returns>
        public int FitPoints(List<Point3D> nominal_points, List<Point3D> measured_points, out Frame3d new_frame)
        {
            // Set before the try so the out parameter always has a value, including on exceptions.
            new_frame = new Frame3d();
            try
            {
                // Points are paired by index up to the shorter list, e.g. 5 nominal and 4 measured
                // points give 4 pairs and the fifth nominal point is ignored.
                int count = Math.Min(nominal_points.Count, measured_points.Count);
                // Fresh Point3D copies are built for the fit from the X, Y and Z of each input
                // point.
                List<Point3D> globalP = new List<Point3D>();
                List<Point3D> referenceP = new List<Point3D>();
                for (int points_index = 0; points_index < count; points_index++)
                {
                    globalP.Add(new Point3D(nominal_points[points_index].X, nominal_points[points_index].Y, nominal_points[points_index].Z));
                    referenceP.Add(new Point3D(measured_points[points_index].X, measured_points[points_index].Y, measured_points[points_index].Z));
                }

                // Nominal points are passed as the first set and measured points as the second.
                BestFitTransformPoints2Points b = new BestFitTransformPoints2Points(globalP, referenceP);
                // Filled by Fit with the residuals, which are logged and added to the report.
                ResidualStatistics tmp_stats;
                
                // When the fit fails, the method returns -1 and new_frame stays the default
                // Frame3d.
                if (b.Fit(out tmp_stats, false))
                {
                    // The fitted translation and rotation become the returned frame.
                    Frame3d fitted_frame = new Frame3d(b.GetTranslation(), b.GetRotation());
                    // Collects the residual text for the log in the selected length unit at the
                    // residual display precision.
                    var stringresults = new StringBuilder();
                    string newline = Environment.NewLine;
                    // RMS error is written per axis as x, y, z.
                    stringresults.Append("RMS Error: "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.RMSError.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                        + ", "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.RMSError.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                        + ", "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.RMSError.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                        + newline);
                    // Standard deviation follows per axis, with a blank line after it.
                    stringresults.Append("StdDev Error: "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.StdDeviation.x, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                        + ", "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.StdDeviation.y, API.Globals.Constants.ResidualErrorValueDisplayPrecision)
                        + ", "
                        + UnitsConverter.ConvertToSelectedLengthUnitAndToString(tmp_stats.StdDeviation.z, API.Globals.Constants.ResidualErrorValueDisplayPrecision) + newline + newline);
                    // The residual text goes to the info log only.
                    LogError.logger.Info(stringresults);

                    // The 4x4 matrix is needed only to log the final transform.
                    var tmat = fitted_frame.ToMatrix4d();

                    // new_frame is assigned only on a successful fit.
                    new_frame = fitted_frame;
                    // Converts the double matrix to a float Matrix4x4 entry by entry, row by row,
                    // so its ToString can be logged.
                    System.Numerics.Matrix4x4 matrix4x4 = new System.Numerics.Matrix4x4((float)tmat[0, 0], (float)tmat[0, 1], (float)tmat[0, 2], (float)tmat[0, 3], (float)tmat[1, 0], (float)tmat[1, 1], (float)tmat[1, 2], (float)tmat[1, 3], (float)tmat[2, 0], (float)tmat[2, 1], (float)tmat[2, 2], (float)tmat[2, 3], (float)tmat[3, 0], (float)tmat[3, 1], (float)tmat[3, 2], (float)tmat[3, 3]);
                    // The final matrix is logged at warn level.
                    LogError.logger.Warn("Final Matrix: " + matrix4x4.ToString());
                    // The residual statistics are added to the report as an IReportable.
                    AddItemsToReport(new List<IReportable>() { tmp_stats });
                }
                else
                    return -1;
                // Returns 0 only after a successful fit.
                return 0;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); return -1; }
        }

        /// <summary>
        /// Fits CAD points to point cloud points, writes the result into the caller's 16-element
        /// row-major array, then passes that array with the cloud and CAD tessellation data to
        /// AlignPCandCADFunc.
        /// </summary>
        public int AlignPCandCADTh(string pc_name, string CAD_name, double[] transformation_matrix_row_major, List<Point3D> pointsInPointClouds, List<Point3D> cadPoints)
        {
            // Returns -1 only when the fitted matrix contains NaN or infinity; otherwise it
            // returns 0, including after a failed refinement or an exception.
            try
            {
                // The whole point cloud is sent to AlignPCandCADFunc, not only the picked points.
                List<PointInPointCloud> data = PointCloudContainer.GetData(pc_name).GetAllData();

                // CAD points are the first set and point cloud points the second, matching how the
                // row-major matrix is filled below.
                BestFitTransformPoints2Points b = new BestFitTransformPoints2Points(cadPoints, pointsInPointClouds);
                // Receives the residuals from Fit; they are not logged or reported here.
                ResidualStatistics tmp_stats;
                
                // When the fit fails, the array keeps whatever the caller passed in and is still
                // handed to AlignPCandCADFunc.
                if (b.Fit(out tmp_stats, false))
                {
                    // Rotation fills the upper 3x3 and translation the last column of each row:
                    // indices 3, 7 and 11.
                    Matrix3d r = b.GetRotation();
                    Vector3D t = b.GetTranslation();
                    transformation_matrix_row_major[0] = r[0, 0]; transformation_matrix_row_major[1] = r[0, 1]; transformation_matrix_row_major[2] = r[0, 2]; transformation_matrix_row_major[3] = t[0];
                    transformation_matrix_row_major[4] = r[1, 0]; transformation_matrix_row_major[5] = r[1, 1]; transformation_matrix_row_major[6] = r[1, 2]; transformation_matrix_row_major[7] = t[1];
                    transformation_matrix_row_major[8] = r[2, 0]; transformation_matrix_row_major[9] = r[2, 1]; transformation_matrix_row_major[10] = r[2, 2]; transformation_matrix_row_major[11] = t[2];
                    // The bottom row is set to 0, 0, 0, 1.
                    transformation_matrix_row_major[12] = 0; transformation_matrix_row_major[13] = 0; transformation_matrix_row_major[14] = 0; transformation_matrix_row_major[15] = 1;
                    // A NaN or infinite entry stops the method with -1 before AlignPCandCADFunc is
                    // called.
                    if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix_row_major))
                        return -1;
                }

                // Passes the CAD tessellation points and normals, the matrix array and both picked
                // point lists, with a final flag of true.
                if (pointcloud_processing_.AlignPCandCADFunc(data, CadContainer.GetData(CAD_name).CADTessalationPoints, CadContainer.GetData(CAD_name).CADTessalationPointsNormals, transformation_matrix_row_major,pointsInPointClouds,cadPoints, true) != (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // A failed AlignPCandCADFunc shows a message box; the method still returns 0.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentProcedureFailed, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand); }

            // 0 is returned after a completed run, a failed AlignPCandCADFunc or a caught
            // exception.
            return 0;
        }

        /// <summary>
        /// Returns every point of the named cloud, or an empty list when the data is null or the
        /// lookup throws, so callers never get null.
        /// </summary>
        public List<PointInPointCloud> GetPCPointsBestFit(string pc_name)
        {
            // A failed lookup, such as an unknown cloud name, ends in the catch below.
            try
            {
                // The list comes straight from the container's GetAllData.
                List<PointInPointCloud> data = PointCloudContainer.GetData(pc_name).GetAllData();
                // A null list is replaced by an empty one.
                if (data != null)
                    return data;
                else
                    return new List<PointInPointCloud>();
            }
            catch (Exception) { return new List<PointInPointCloud>(); }
        }

        /// <summary>
        /// Starts a 3-2-1 alignment on a new thread and returns at once.
        /// </summary>
        public void Align321(List<PointFeature> measured_points, List<PointFeature> reference_points, AlignmentInfo alignmentInfo)
        {
            // Only a failure to start the thread reaches the catch below.
            try
            {
                // The thread runs Align321Th with a null final argument; its outcome is not
                // reported back through this method.
                new Thread(() =>
                {
                    // The point lists are passed as given; unlike the name-based overload, no
                    // count check is made here.
                    Align321Th(measured_points, reference_points, alignmentInfo, null);
                }).Start();
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); MeasureProCommandManager.CommandFinished("3-2-1 Alignment", false); }

        }
        /// <summary>
        /// Resolves point feature names, checks that both lists match in length, then starts the
        /// same threaded 3-2-1 alignment and returns MP_TASK_STARTED rather than the alignment
        /// result.
        /// </summary>
        public MPError.ErrorCode Align321(List<string> measured_points_names, List<string> reference_points_names, AlignmentInfo alignmentInfo)
        {
            // Stays MP_TASK_FAILED only if an exception is thrown before the thread starts.
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                
                // The input names are logged before any lookup.
                LogError.logger.Info("Input Details: measured_points_names: " + measured_points_names.ToString2(",") + ", reference_points_names: " + reference_points_names.ToString2(","));
                // Collects the resolved measured point features in input order.
                List<PointFeature> measured_points = new List<PointFeature>();
                // Collects the resolved reference point features in input order.
                List<PointFeature> reference_points = new List<PointFeature>();
                // Each name is resolved in order, so the lists stay paired by index.
                foreach (var item in measured_points_names)
                {
                    // GetPointFeature returns null for a name it cannot resolve.
                    var point = GetPointFeature(item);
                    // Any unknown name rejects the whole request before a thread is started.
                    if (point == null)
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    // Only resolved features are added to the list.
                    measured_points.Add(point);
                }
                // Reference names are resolved the same way.
                foreach (var item in reference_points_names)
                {
                    // Resolves each reference name.
                    var point = GetPointFeature(item);
                    // An unknown reference name also rejects the request.
                    if (point == null)
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    // Added in the same order as the names.
                    reference_points.Add(point);
                }
                // Points are paired by index, so lists of different lengths are rejected, e.g. 3
                // measured and 4 reference names.
                if (measured_points.Count != reference_points.Count)
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;

                // The work runs off the calling thread, so this method returns before the
                // alignment finishes.
                new Thread(() =>
                {
                    // Runs Align321Th with the resolved lists and a null final argument.
                    Align321Th(measured_points, reference_points, alignmentInfo, null);
                }).Start();


                // MP_TASK_STARTED means the thread was started, not that the alignment succeeded.
                err = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); MeasureProCommandManager.CommandFinished("3-2-1 Alignment", false); }
            // Returns the started code, or MP_TASK_FAILED after an exception.
            return err;
        }
        /// <summary>
        /// Looks up the named point cloud data and CAD tessellation points; a failed lookup is
        /// logged and shown in a message box, and 0 is returned either way.
        /// </summary>
        public int GetPCandCADBestFit(string pc_name, string CAD_name, double[] transformation_matrix)
        {
            // The lookups are inside the try so a missing name ends in the catch.
            try
            {
                // Reads all points of the named cloud.
                var pointCloudData = PointCloudContainer.GetData(pc_name).GetAllData();
                // Reads the named CAD's tessellation points.
                var cadData = CadContainer.GetData(CAD_name).CADTessalationPoints;
            }
            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); 
                // Shows the exception message in a blocking box with the general MeasurePro
                // caption.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Procedure failed with exception: " + ex.Message, Properties.Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand); }
            // 0 is returned whether or not a lookup threw.
            return 0;
        }

    }
}
