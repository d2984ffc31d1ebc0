/*
 * Builds and reads HOOPS Visualize (HPS) scene content in the front view's segment tree, and keeps
 * the static settings and handles the rest of this partial class uses. Robot simulation geometry
 * goes under a SIMULATION subsegment, one child per robot: the imported part shells are named
 * "Part" plus an index, and the axis and rotation glyphs go in named frame segments. Point-cloud
 * shells are read back from a POINT_CLOUD subsegment by name. The camera is fitted or refreshed
 * through the fit methods, which take a lock on MutexForViewUpdate around each front-view fit or
 * update. The import and rotate methods reach the canvas directly. The frame, point-cloud and fit
 * methods return early when ToolGrid.HoopsSprocketControl is null.
 */
using API;
using MeasurePro.DialoguesModels;
using MeasurePro.MpRobotSimulation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Hoops
{
    public partial class VisualizeUtilities
    {


        #region VIZ UTIL DECLERATIONS

        /// <summary>
        /// Shared scan counter, public and settable from anywhere; nothing in these methods reads
        /// or changes it.
        /// </summary>
        public static int TotalScanCount { get; set; } = 0;
        /// <summary>
        /// Starts as the point-cloud default color from the visualize settings. ImportDefinedModel
        /// overwrites it for each part it draws, so after an import it holds the last part's color.
        /// </summary>
        public static HPS.RGBAColor ColorRand { get; set; } = MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.PointCloudDefaultColor.GetColorAsHoopsColorRGBAStruct();
        /// <summary>
        /// Assigned once in the static constructor. Maps a resampling enum value to its integer
        /// factor, and any unlisted value maps to 8.
        /// </summary>
        private static Func<API.Globals.ResamplingCrtiteria, int> GetResamplingMultiplier;
        /// <summary>
        /// Starts at the origin (0,0,0).
        /// </summary>
        private static HPS.Point PreviousSMRCentre_ { get; set; } = new HPS.Point(0.0f, 0.0f, 0.0f);
        private static HPS.SegmentKey SMRKey { get; set; }
        private static List<HPS.ShellKey> LineKeys { get; set; } = new List<HPS.ShellKey>();
        private static HPS.SphereKit SMRKit { get; set; }
        /// <summary>
        /// Both timers start null and are not created by any method here.
        /// </summary>
        private static System.Timers.Timer TimerForViewUpdateWhileScanning { get; set; } = null;
        private static System.Timers.Timer TimerForHoopsMemoryRelease { get; set; } = null;
        /// <summary>
        /// MutexForViewUpdate is used only as the object of C# lock statements (Monitor), not
        /// through the Mutex wait API. Every fit and update on the front view here goes through
        /// that lock.
        /// </summary>
        private static Mutex MutexForHoopsExchange { get; set; } = new Mutex();
        private static Mutex MutexForViewUpdate { get; set; } = new Mutex();
        private static HPS.SegmentKey CurrentScanningSegement { get; set; } = null;
        private static Random Random { get; set; } = new Random();
        private static MeasurePro.Wrappers.CadModelProcessor.ExchangeModelProcessor ExchangeModelProcessor { get; set; } = null;
        /// <summary>
        /// Seven RGB colors in a fixed order; the fourth entry is (0,0,0).
        /// </summary>
        private static List<HPS.RGBColor> VIBGYOR_List { get; set; } = new List<HPS.RGBColor> { new HPS.RGBColor(0.58f, 0, 0.827f), new HPS.RGBColor(0.294f, 0f, 0.509f), new HPS.RGBColor(0f, 0f, 1f), new HPS.RGBColor(0f, 0f, 0f), new HPS.RGBColor(1f, 1f, 0f), new HPS.RGBColor(1f, 0.498f, 0f), new HPS.RGBColor(1f, 0f, 0f) };
        private static int testCounter;
        /// <summary>
        /// Public scanning downsample value, defaulting to 10.
        /// </summary>
        public static int DownsampleValueWhileScanning { get; set; } = 10;
        public static ulong TotalNumberOfPointCloudsInMemory { get; set; } = 0;
        /// <summary>
        /// Point-count threshold of 20,000,000, paired with TotalNumberOfPointCloudsInMemory above.
        /// </summary>
        private static ulong TotalPointCloudCountToReleaseHoopsMemory { get; set; } = 20000000;
        public static bool EnableHoopsViewUpdate { get; set; } = true;
        /// <summary>
        /// When false, or when the DisableAutoFitViewEntirelySettings setting is true, both FitView
        /// overloads skip FitWorld and only call Update on the front view.
        /// </summary>
        public static bool EnableFitView { get; set; } = true;
        private static HPS.ShellKey LastHighligthedScanableFace { get; set; } = null;
        /// <summary>
        /// Default frame size of 30, a value of the same kind as the fSize argument of
        /// AddRobotFrame.
        /// </summary>
        public static float FrameDisplaySize { get; set; } = 30f;
        /// <summary>
        /// Null until InitializeMPRootSegmentKey succeeds.
        /// </summary>
        private static HPS.SegmentKey MPRootSegmentKey { get; set; } = null;
        private static Dictionary<string, HPS.LineKey> InstrumentLaserLineKeyDict { get; set; } = null;
        public static int[] CustomColors { get; set; }
        public static int Red { get; set; }
        public static int Green { get; set; }
        public static int Blue { get; set; }
        public static MeasurePro.Hoops.VisualizeUtilities.AnnotationFormatSettings AnnotationFormat = new MeasurePro.Hoops.VisualizeUtilities.AnnotationFormatSettings();
        /// <summary>
        /// Fixed scale factor, read-only after type initialization.
        /// </summary>
        public static readonly float GeometryControlsScale = 1.35f;
        private static HPS.SegmentKey CADInspectionKey { get; set; }

        #endregion

        #region [HOPPS EXCHANGE CODE]

        /// <summary>
        /// Core function to initiate the HOPPS mpRootSegmentKey.
        /// </summary>
        public static void InitializeMPRootSegmentKey()
        {
            // Any exception, including a null root segment key, is logged rather than rethrown, so
            // MPRootSegmentKey can stay null after this call.
            try
            {
                // The second argument asks HPS to create "MPRootSegment" if it is not already
                // present. Repeated calls return the same child of the root rather than adding new
                // ones.
                MPRootSegmentKey = MeasurePro.Views.ToolGrid.RootSegmentKey.Subsegment($"MPRootSegment", true);
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member of the class, so
        /// GetResamplingMultiplier is always set before other code can call it.
        /// </summary>
        static VisualizeUtilities()
        {
            // For example, Resampling_16 yields 16 and Resampling_64 yields 64. A value outside
            // the six listed cases falls through to the default arm and yields 8.
            GetResamplingMultiplier = (API.Globals.ResamplingCrtiteria resampling_rate) =>
                resampling_rate switch
                {
                    API.Globals.ResamplingCrtiteria.Resampling_2 => 2,
                    API.Globals.ResamplingCrtiteria.Resampling_4 => 4,
                    API.Globals.ResamplingCrtiteria.Resampling_8 => 8,
                    API.Globals.ResamplingCrtiteria.Resampling_16 => 16,
                    API.Globals.ResamplingCrtiteria.Resampling_32 => 32,
                    API.Globals.ResamplingCrtiteria.Resampling_64 => 64,
                    _ => 8,
                };
            testCounter = 1;
        }
        #endregion
        #region [DISPLAY UTILITIES]
        /// <summary>
        /// Draws a defined model for the Robot Simulation 
        /// </summary>
        /// <param name="rbtNum">The name of the robot segment</param>
        /// <param name="robotModel">The robot model holding the part geometry and colors</param>
        public static void ImportDefinedModel(string rbtNum, MeasurePro.MpRobotSimulation.MpRobotModel robotModel)
        {
            // Resolves or creates the segment path front view → SIMULATION → rbtNum. Each robot
            // therefore gets its own branch, and every part is added beneath it.
            HPS.SegmentKey simKey = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().Subsegment(API.Globals.HoopsSegmentKeyIdentifier.SIMULATION.ToString(), true).Subsegment(rbtNum, true);
            char[] delimiters = { ',', ';', ' ', '\t' };
            // Walks every coordinate list in the model. Only indices that also have an entry in
            // modelPro are drawn; the others are skipped silently.
            for (int i = 0; i < robotModel.robotCoord.Count<List<float>>(); i++)
            {
                if (robotModel.modelPro.ContainsKey(i))
                {
                    // robotCoord[i] is a flat x,y,z float list, so the point count is Count / 3 by
                    // integer division. For example, 9 floats give 3 points, and 10 or 11 floats
                    // still give 3, with the extra values ignored.
                    HPS.Point[] pt = new HPS.Point[robotModel.robotCoord[i].Count / 3];
                    int[] ia = new int[robotModel.robotCoordIdx[i].Count];

                    // Point j takes floats 3j, 3j+1 and 3j+2. For j = 2 these are indices 6, 7 and
                    // 8.
                    for (int j = 0; j < robotModel.robotCoord[i].Count / 3; j++)
                    {
                        pt[j] = new HPS.Point(robotModel.robotCoord[i][3 * j], robotModel.robotCoord[i][3 * j + 1], robotModel.robotCoord[i][3 * j + 2]);
                    }
                    // Replaces the array allocated above with a copy of robotCoordIdx[i]. The
                    // shell is built from this list exactly as stored in the model.
                    ia = robotModel.robotCoordIdx[i].ToArray();
                    DefinedModelProperties pro = new DefinedModelProperties();
                    // The ContainsKey check above means this lookup always finds an entry here, so
                    // pro is the part's stored properties.
                    robotModel.modelPro.TryGetValue(i, out pro);
                    ColorRand = new HPS.RGBAColor(pro.colorR, pro.colorG, pro.colorB);

                    // Parts are named "Part" followed by the coordinate index, and
                    // RotateDefinedModel looks them up by the same name. The segment is not
                    // flushed, so importing the same rbtNum again adds a further shell next to any
                    // earlier one.
                    HPS.SegmentKey partSegKey = simKey.Subsegment("Part" + i, true);

                    partSegKey.InsertShell(pt, ia);

                    HPS.MaterialMappingControl mmc = partSegKey.GetMaterialMappingControl();
                    // The face color is set on the part segment, so it applies to the shell
                    // inserted above.
                    mmc.SetFaceColor(ColorRand);

                }
            }

            // Two distant lights shine along (1,1,1) and its opposite (-1,-1,-1), so faces
            // pointing either way along that diagonal receive direct light.
            HPS.Vector v = new HPS.Vector(1.0f, 1.0f, 1.0f);
            HPS.Vector r = new HPS.Vector(-1.0f, -1.0f, -1.0f);
            simKey.InsertDistantLight(v);
            simKey.InsertDistantLight(r);


            HPS.VisibilityControl vis = simKey.GetVisibilityControl();
            // Turns faces on for the whole simulation branch, which the part segments inherit
            // unless they override it.
            vis.SetFaces(true);
            // Goes through the segment overload of FitView, so nothing is refitted when fitting is
            // disabled by EnableFitView or the settings flag.
            VisualizeUtilities.FitView(simKey);
        }

        public static void RotateDefinedModel(string sName, int part, double[] homeMatrix, double[] curMatrix)
        {
            // The last Subsegment call passes no create flag, unlike the others. The name must
            // match the "Part" + index naming used by ImportDefinedModel.
            HPS.SegmentKey simKey = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().Subsegment(API.Globals.HoopsSegmentKeyIdentifier.SIMULATION.ToString(), true).Subsegment(sName, true).Subsegment("Part" + part.ToString());

            // Only the first homeMatrix.Length slots are filled. A shorter array leaves the
            // remaining entries at 0, and an array longer than 16 throws IndexOutOfRangeException.
            float[] ho = new float[16];
            for (int i = 0; i < homeMatrix.Length; i++)
            {
                ho[i] = (float)homeMatrix[i];
            }
            float[] cur = new float[16];
            for (int i = 0; i < curMatrix.Length; i++)
            {
                cur[i] = (float)curMatrix[i];
            }

            // Both kits are built from the 16 floats in the order the caller's arrays supply them.
            HPS.MatrixKit mcur = new HPS.MatrixKit(cur);
            HPS.MatrixKit mhome = new HPS.MatrixKit(ho);
            // Inverting the home pose first lets the net change be home⁻¹ combined with current.
            // When curMatrix equals homeMatrix, the two cancel to the identity and the part does
            // not move.
            mhome = mhome.Invert();

            HPS.ModellingMatrixControl mmc = simKey.GetModellingMatrixControl();
            // Concatenate multiplies onto the segment's existing modelling matrix instead of
            // replacing it, so each call composes with the transforms already there.
            mmc.Concatenate(mhome).Concatenate(mcur);
        }

        public static void AddRobotFrame(string robotName, string sFrameName, MeasurePro.MpRobotSimulation.MpRobotSimFrame frame, float fSize, bool bShowRot = true)
        {
            // Returns without drawing when no HOOPS control exists yet.
            if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
            {
                return;
            }
            // Resolves the path SIMULATION → robotName → sFrameName under the front view.
            HPS.SegmentKey toolKey = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey().Subsegment(API.Globals.HoopsSegmentKeyIdentifier.SIMULATION.ToString()).Subsegment(robotName, true).Subsegment(sFrameName, true);
            // Flush clears the frame segment's previous geometry and subsegments. Calling the
            // method again for the same frame therefore redraws it instead of stacking glyphs.
            toolKey.Flush();
            // Each axis is drawn from three pieces: a shaft, a cone tip and, optionally, a curved
            // rotation arrow. X is red, Y is green and Z is blue.
            HPS.SegmentKey keyX = toolKey.Subsegment("XDir", true);
            // The shaft runs from fCenter to fCenter + 0.6·fSize·fX with radius 0.025·fSize. With
            // fSize 30 and a unit fX, it is 18 units long with radius 0.75.
            keyX.InsertCylinder(new HPS.Point((float)frame.fCenter[0], (float)frame.fCenter[1], (float)frame.fCenter[2]), new HPS.Point(0.6f * fSize * (float)frame.fX[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fX[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fX[2] + (float)frame.fCenter[2]), 0.025f * fSize, HPS.Cylinder.Capping.Both)
                .SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(1f, 0f, 0f));
            // The arrowhead spans 0.6·fSize to 0.7·fSize along the axis. With fSize 30, that is
            // from 18 to 21 units out from the center.
            HPS.Point[] pt = { new HPS.Point(0.6f * fSize * (float)frame.fX[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fX[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fX[2] + (float)frame.fCenter[2]), new HPS.Point(0.7f * fSize * (float)frame.fX[0] + (float)frame.fCenter[0], 0.7f * fSize * (float)frame.fX[1] + (float)frame.fCenter[1], 0.7f * fSize * (float)frame.fX[2] + (float)frame.fCenter[2]) };
            // The radius goes from 0.035·fSize down to 0, making a cone with a point at its far
            // end (base radius 1.05 when fSize is 30).
            float[] ra = { 0.035f * fSize, 0f };
            ulong[] vi = { 0, 1 };
            HPS.CylinderKit pattern = new HPS.CylinderKit();
            pattern.SetPoints(pt);
            pattern.SetRadii(ra);
            pattern.SetCaps(HPS.Cylinder.Capping.Both);
            pattern.SetVertexRGBColorsByList(vi, new HPS.RGBColor(1f, 0f, 0f));
            keyX.InsertCylinder(pattern);
            // Nine radii for the nine-point rotation arc: a constant 0.025·fSize tube, narrowing
            // to 0.013·fSize at point 7 and to 0 at point 8, which forms the arrow tip.
            float[] rax = { 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.013f * fSize, 0 };
            ulong[] vix = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            if (bShowRot)
            {
                HPS.SegmentKey xrotKey = toolKey.Subsegment("XRot", true);
                HPS.Point[] xrotPoint = new HPS.Point[9];
                // Point 0 lies at 0.665 along fY and 0.224 along fZ, scaled by fSize. Its distance
                // from the center is about 0.70·fSize, the same radius as the arc points computed
                // next.
                xrotPoint[0].x = (float)(frame.fCenter[0] + fSize * frame.fY[0] * 0.665 + fSize * frame.fZ[0] * 0.224);
                xrotPoint[0].y = (float)(frame.fCenter[1] + fSize * frame.fY[1] * 0.665 + fSize * frame.fZ[1] * 0.224);
                xrotPoint[0].z = (float)(frame.fCenter[2] + fSize * frame.fY[2] * 0.665 + fSize * frame.fZ[2] * 0.224);

                for (int x1 = 1; x1 < 9; x1++)
                {
                    // For x1 = 1..8, the offsets are (10−x1)/14.286 along fY and
                    // √(100−(10−x1)²)/14.286 along fZ, a circle of radius 10/14.286 ≈ 0.7 in units
                    // of fSize. For example, x1 = 1 gives about (0.63, 0.31) and x1 = 8 gives
                    // about (0.14, 0.69), so the arc curves from near the Y axis toward the Z axis
                    // around X.
                    xrotPoint[x1].x = (float)(frame.fCenter[0] + fSize * frame.fY[0] * (10 - x1) / 14.286 + fSize * frame.fZ[0] * Math.Sqrt(100 - Math.Pow((10 - x1), 2)) / 14.286);
                    xrotPoint[x1].y = (float)(frame.fCenter[1] + fSize * frame.fY[1] * (10 - x1) / 14.286 + fSize * frame.fZ[1] * Math.Sqrt(100 - Math.Pow((10 - x1), 2)) / 14.286);
                    xrotPoint[x1].z = (float)(frame.fCenter[2] + fSize * frame.fY[2] * (10 - x1) / 14.286 + fSize * frame.fZ[2] * Math.Sqrt(100 - Math.Pow((10 - x1), 2)) / 14.286);
                }
                HPS.CylinderKit patternx = new HPS.CylinderKit();
                // The nine points form one polyline cylinder, with the radii from rax applied
                // vertex by vertex.
                patternx.SetPoints(xrotPoint);
                patternx.SetRadii(rax);
                patternx.SetCaps(HPS.Cylinder.Capping.Both);
                patternx.SetVertexRGBColorsByList(vix, new HPS.RGBColor(1f, 0f, 0f));
                xrotKey.InsertCylinder(patternx);
            }
            HPS.SegmentKey keyY = toolKey.Subsegment("YDir", true);
            keyY.InsertCylinder(new HPS.Point((float)frame.fCenter[0], (float)frame.fCenter[1], (float)frame.fCenter[2]), new HPS.Point(0.6f * fSize * (float)frame.fY[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fY[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fY[2] + (float)frame.fCenter[2]), 0.025f * fSize, HPS.Cylinder.Capping.Both)
                .SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0f, 1f, 0f));
            HPS.Point[] ptY = { new HPS.Point(0.6f * fSize * (float)frame.fY[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fY[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fY[2] + (float)frame.fCenter[2]), new HPS.Point(0.7f * fSize * (float)frame.fY[0] + (float)frame.fCenter[0], 0.7f * fSize * (float)frame.fY[1] + (float)frame.fCenter[1], 0.7f * fSize * (float)frame.fY[2] + (float)frame.fCenter[2]) };
            HPS.CylinderKit patternY = new HPS.CylinderKit();
            patternY.SetPoints(ptY);
            patternY.SetRadii(ra);
            patternY.SetCaps(HPS.Cylinder.Capping.Both);
            patternY.SetVertexRGBColorsByList(vi, new HPS.RGBColor(0f, 1f, 0f));
            keyY.InsertCylinder(patternY);
            if (bShowRot)
            {
                HPS.SegmentKey yrotKey = toolKey.Subsegment("YRot", true);
                HPS.Point[] yrotPoint = new HPS.Point[9];
                // The same arc layout as the X rotation arrow, with the roles moved on by one
                // axis: it starts near fZ and bends toward fX, around the Y axis.
                yrotPoint[0].x = (float)(frame.fCenter[0] + fSize * frame.fZ[0] * 0.665 + fSize * frame.fX[0] * 0.224);
                yrotPoint[0].y = (float)(frame.fCenter[1] + fSize * frame.fZ[1] * 0.665 + fSize * frame.fX[1] * 0.224);
                yrotPoint[0].z = (float)(frame.fCenter[2] + fSize * frame.fZ[2] * 0.665 + fSize * frame.fX[2] * 0.224);

                for (int y1 = 1; y1 < 9; y1++)
                {
                    yrotPoint[y1].x = (float)(frame.fCenter[0] + fSize * frame.fZ[0] * (10 - y1) / 14.286 + fSize * frame.fX[0] * Math.Sqrt(100 - Math.Pow((10 - y1), 2)) / 14.286);
                    yrotPoint[y1].y = (float)(frame.fCenter[1] + fSize * frame.fZ[1] * (10 - y1) / 14.286 + fSize * frame.fX[1] * Math.Sqrt(100 - Math.Pow((10 - y1), 2)) / 14.286);
                    yrotPoint[y1].z = (float)(frame.fCenter[2] + fSize * frame.fZ[2] * (10 - y1) / 14.286 + fSize * frame.fX[2] * Math.Sqrt(100 - Math.Pow((10 - y1), 2)) / 14.286);
                }
                HPS.CylinderKit patternyrot = new HPS.CylinderKit();
                patternyrot.SetPoints(yrotPoint);
                patternyrot.SetRadii(rax);
                patternyrot.SetCaps(HPS.Cylinder.Capping.Both);
                patternyrot.SetVertexRGBColorsByList(vix, new HPS.RGBColor(0f, 1f, 0f));
                yrotKey.InsertCylinder(patternyrot);
            }
            HPS.SegmentKey keyZ = toolKey.Subsegment("ZDir", true);
            keyZ.InsertCylinder(new HPS.Point((float)frame.fCenter[0], (float)frame.fCenter[1], (float)frame.fCenter[2]), new HPS.Point(0.6f * fSize * (float)frame.fZ[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fZ[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fZ[2] + (float)frame.fCenter[2]), 0.025f * fSize, HPS.Cylinder.Capping.Both)
                .SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0f, 0f, 1f));
            HPS.Point[] ptZ = { new HPS.Point(0.6f * fSize * (float)frame.fZ[0] + (float)frame.fCenter[0], 0.6f * fSize * (float)frame.fZ[1] + (float)frame.fCenter[1], 0.6f * fSize * (float)frame.fZ[2] + (float)frame.fCenter[2]), new HPS.Point(0.7f * fSize * (float)frame.fZ[0] + (float)frame.fCenter[0], 0.7f * fSize * (float)frame.fZ[1] + (float)frame.fCenter[1], 0.7f * fSize * (float)frame.fZ[2] + (float)frame.fCenter[2]) };
            HPS.CylinderKit patternZ = new HPS.CylinderKit();
            patternZ.SetPoints(ptZ);
            patternZ.SetRadii(ra);
            patternZ.SetCaps(HPS.Cylinder.Capping.Both);
            patternZ.SetVertexRGBColorsByList(vi, new HPS.RGBColor(0f, 0f, 1f));
            keyZ.InsertCylinder(patternZ);
            if (bShowRot)
            {
                HPS.SegmentKey zrotKey = toolKey.Subsegment("ZRot", true);
                HPS.Point[] zrotPoint = new HPS.Point[9];
                // Arc in the X–Y plane, starting near fX and bending toward fY, drawn around the Z
                // axis.
                zrotPoint[0].x = (float)(frame.fCenter[0] + fSize * frame.fX[0] * 0.665 + fSize * frame.fY[0] * 0.224);
                zrotPoint[0].y = (float)(frame.fCenter[1] + fSize * frame.fX[1] * 0.665 + fSize * frame.fY[1] * 0.224);
                zrotPoint[0].z = (float)(frame.fCenter[2] + fSize * frame.fX[2] * 0.665 + fSize * frame.fY[2] * 0.224);

                for (int z1 = 1; z1 < 9; z1++)
                {
                    zrotPoint[z1].x = (float)(frame.fCenter[0] + fSize * frame.fX[0] * (10 - z1) / 14.286 + fSize * frame.fY[0] * Math.Sqrt(100 - Math.Pow((10 - z1), 2)) / 14.286);
                    zrotPoint[z1].y = (float)(frame.fCenter[1] + fSize * frame.fX[1] * (10 - z1) / 14.286 + fSize * frame.fY[1] * Math.Sqrt(100 - Math.Pow((10 - z1), 2)) / 14.286);
                    zrotPoint[z1].z = (float)(frame.fCenter[2] + fSize * frame.fX[2] * (10 - z1) / 14.286 + fSize * frame.fY[2] * Math.Sqrt(100 - Math.Pow((10 - z1), 2)) / 14.286);
                }
                HPS.CylinderKit patternzrot = new HPS.CylinderKit();
                patternzrot.SetPoints(zrotPoint);
                patternzrot.SetRadii(rax);
                patternzrot.SetCaps(HPS.Cylinder.Capping.Both);
                patternzrot.SetVertexRGBColorsByList(vix, new HPS.RGBColor(0f, 0f, 1f));
                zrotKey.InsertCylinder(patternzrot);
            }

            // Refreshes the view once after all axis pieces are inserted, rather than after each
            // one.
            VisualizeUtilities.RefreshHoopsView();
        }

        //Get Points from Hoops
        /// <summary>
        /// This function takes a name as an input, and finds the shell key corresponding to that name. 
        /// The vertices (Points) of that shell key are extracted and returned.
        /// </summary>
        /// <param name="sName">Name of the shell key</param>
        /// <returns>List of Points</returns>
        public static List<HPS.Point> GetPointCloud(string sName, out HPS.ShellKey firstPointsKey, bool includeInvisible)
        {
            // The method separates two cases: null means there is no HOOPS control or no name was
            // given. An empty list means the segment was found but nothing was collected.
            List<HPS.Point> retResults = new List<HPS.Point>();
            firstPointsKey = null;
            if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
            {
                return null;
            }
            HPS.SegmentKey rootKey = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();
            if (sName != null)
            {
                // Looks up the front view → POINT_CLOUD → sName segment.
                HPS.SegmentKey segKey1 = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(sName);
                HPS.VisibilityControl vc = segKey1.GetVisibilityControl();
                bool bVertex = false;
                // Reads whether vertices are shown on this segment. When they are hidden and
                // includeInvisible is false, the method returns an empty list.
                vc.ShowVertices(out bVertex);
                if (includeInvisible || bVertex)
                { 
                    HPS.Point[] ptArray = null;

                    HPS.SearchResults res = null;
                    // SegmentOnly limits the search to shells directly in this segment; shells in
                    // its subsegments are not included.
                    segKey1.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out res);
                    HPS.SearchResultsIterator sit = res.GetIterator();
                    while (sit.IsValid())
                    {
                        HPS.Key k1 = sit.GetItem();
                        if (k1.Type() == HPS.Type.ShellKey)
                        {
                            HPS.ShellKey pcKey = new HPS.ShellKey(k1);
                            // Overwritten for every shell found, so the out key ends up holding
                            // the last shell the iterator returned, not the first.
                            firstPointsKey = pcKey;
                            pcKey.ShowPoints(out ptArray);
                            // Points from all shells in the segment are appended into a single
                            // list in iteration order.
                            retResults.AddRange(ptArray);
                        }
                        sit.Next();
                    }
                    
                }
                return retResults;
            }
            return null;
        }

        /// <summary>
        /// Follows the same lookup and visibility rule as GetPointCloud, but returns as soon as the
        /// first shell is found. It returns null when there is no control, the name is null,
        /// vertices are hidden (unless includeInvisible is true), or no shell exists.
        /// </summary>
        public static HPS.ShellKey GetPointKey(string sName, bool includeInvisible = false)
        {
            if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
            {
                return null;
            }
            HPS.SegmentKey rootKey = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();
            if (sName != null)
            {
                HPS.SegmentKey segKey1 = rootKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(sName);
                HPS.VisibilityControl vc = segKey1.GetVisibilityControl();
                bool bVertex = false;
                vc.ShowVertices(out bVertex);
                if (includeInvisible || bVertex)
                {
                    HPS.SearchResults res = null;
                    segKey1.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out res);
                    HPS.SearchResultsIterator sit = res.GetIterator();
                    while (sit.IsValid())
                    {
                        HPS.Key k1 = sit.GetItem();
                        if (k1.Type() == HPS.Type.ShellKey)
                        {
                            return new HPS.ShellKey(k1);
                        }
                        sit.Next();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Always includes hidden clouds and throws away the shell key, returning only the points.
        /// </summary>
        public static List<HPS.Point> GetPointCloud(string sName)
        {
            HPS.ShellKey result1;
            return VisualizeUtilities.GetPointCloud(sName, out result1, true);
        }
        #endregion

        #region [OLD HOPPS VIEW FUNCTIONS USED]

        /// <summary>
        /// Fits the camera view to the model.
        /// </summary>
        public static void FitView()
        {
            try
            {
                if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                // Logs the calling method's name by reading stack frame 1, which builds a full
                // stack trace on every call.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug($"{"Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name}");
               
                // Fitting needs both the EnableFitView flag and the settings flag to allow it;
                // otherwise the else branch only calls Update.
                if (EnableFitView && !MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewEntirelySettings)
                {
                    lock (MutexForViewUpdate)
                    {
                        try
                        {
                            // The canvas and front view are checked inside the lock, so FitWorld
                            // is skipped quietly if either is missing.
                            if(MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas != null && MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView() != null)
                            {
                                MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().FitWorld();
                                // The 5 ms sleep is held inside the lock, and the 50 ms sleep
                                // below happens after it is released. Each fitting call therefore
                                // blocks its thread for at least about 55 ms.
                                System.Threading.Thread.Sleep(5);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Inner failures are logged and swallowed, so the "Fit View
                            // Completed!" debug line is still written afterwards.
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                        }
                    }
                    System.Threading.Thread.Sleep(50);
                }
                else
                {
                    if (MeasurePro.Views.ToolGrid.HoopsSprocketControl != null)
                    {
                        try
                        {
                            lock (MutexForViewUpdate)
                            {
                                // No null check on Canvas here; a missing canvas throws inside the
                                // try and is logged.
                                MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().Update();
                            }
                        }
                        catch (Exception ex)
                        {
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                        }
                    }
                }
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("Fit View Completed!");
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Ignores EnableFitView and the settings flag, so the fit is applied every time a HOOPS
        /// control exists. It fits and updates in one chained call.
        /// </summary>
        public static void FitViewFromVizShortcut()
        {
            try
            {
                if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                lock (MutexForViewUpdate)
                {
                    try
                    {
                        MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().FitWorld().Update();
                        System.Threading.Thread.Sleep(5);
                    }
                    catch (Exception ex)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function fits the view to the provided segmentkey and matrixkit
        /// </summary>
        /// <param name="segmentKey"> Input HOOPS SegmentKey </param>
        /// <param name="matrixKit"> Input HOOPS matrixkit </param>
        public static void FitView(HPS.SegmentKey segmentKey, HPS.MatrixKit matrixKit = null)
        {
            // With fitting enabled and segmentKey either null or of type None, nothing is done at
            // all, not even an Update.
            try
            {
                if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug($"{"Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name}");

                // Uses the same enable rule as the parameterless FitView, so callers such as
                // ImportDefinedModel get no fit while fitting is disabled.
                if (EnableFitView && !MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewEntirelySettings)
                {
                    if (matrixKit == null)
                    {
                        if (segmentKey != null && segmentKey.Type() != HPS.Type.None)
                        {
                            try
                            {
                                lock (MutexForViewUpdate)
                                {
                                    // FitWorld is given the segment, so the camera framing is
                                    // computed for that segment rather than for the whole scene,
                                    // and the view is updated under the lock.
                                    MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().FitWorld(segmentKey).Update();
                                    System.Threading.Thread.Sleep(5);
                                }
                            }
                            catch (Exception ex)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Without matrixKit Message: " + ex.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Without matrixKit Stack Trace: " + ex.StackTrace);
                            }
                        }
                    }
                    else
                    {
                        if (segmentKey != null && segmentKey.Type() != HPS.Type.None)
                        {
                            try
                            {
                                lock (MutexForViewUpdate)
                                {
                                    // Same fit, but the matrixKit is passed to FitWorld together
                                    // with the segment.
                                    MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().FitWorld(segmentKey, matrixKit).Update();
                                    System.Threading.Thread.Sleep(5);
                                }
                            }
                            catch (Exception ex)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                            }
                        }
                    }
                }
                else
                {
                    if (MeasurePro.Views.ToolGrid.HoopsSprocketControl != null)
                    {
                        try
                        {
                            lock (MutexForViewUpdate)
                            {
                                // Fitting is disabled here, so the existing camera is kept and the
                                // view is only redrawn.
                                MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().Update();
                            }
                        }
                        catch (Exception ex)
                        {
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Message: " + ex.Message);
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception inside MutexForViewUpdate Stack Trace: " + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public static void FitViewOrientation(float[] upvector)
        {
            try
            {
                if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
                {
                    return;
                }
                // Reads and writes the camera on the front view's own segment.
                HPS.SegmentKey key = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();
                // Fits first under the usual enable rules, so the camera read below already
                // reflects the fitted framing when fitting is allowed.
                VisualizeUtilities.FitView(key, null);
                HPS.CameraKit thecamera = new HPS.CameraKit();
                key.ShowCamera(out thecamera);
                HPS.Point position = new HPS.Point(0.0f, 0.0f, 0.0f);
                HPS.Point target = new HPS.Point(0.0f, 0.0f, 0.0f);
                HPS.Vector upVec = new HPS.Vector(0.0f, 0.0f, 0.0f);
                // Position, target and field are read into locals but left unchanged; only the up
                // vector is replaced.
                thecamera.ShowPosition(out position);
                thecamera.ShowTarget(out target);
                thecamera.ShowUpVector(out upVec);
                float width, height;
                thecamera.ShowField(out width, out height);
                // upvector must have at least three elements. A shorter array throws
                // IndexOutOfRangeException, which is caught and logged, and the camera is left
                // unchanged.
                upVec.x = upvector[0];
                upVec.y = upvector[1];
                upVec.z = upvector[2];
                thecamera.SetUpVector(upVec);
                // The camera is written back to the segment with the new up vector. No Update is
                // issued in this method after the change.
                key.SetCamera(thecamera);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

    }
}
