/*
 * Colours the faces of loaded CAD shells by whether each face is angled within a limit toward a
 * viewpoint (a coordinate frame, an alignment frame or an instrument's position), clears that
 * colouring again, and draws coordinate-frame axes with rotation arrows into the scene. The
 * drawing and shading routines reach the scene through the shared root segment key on ToolGrid,
 * find geometry by segment name (CAD_MODEL/<name>[/Part<i>], SIMULATION/<segment>/<frame>,
 * INSTRUMENTS/<name>), and end with a manual redraw through RefreshHoopsView. For each shell they
 * read the points and the triangle face list, form each triangle's centroid and normal, take the
 * angle between that normal and the direction to the viewpoint, and split face indices into two
 * lists that are coloured in two batch calls. The instrument overload moves this work onto a
 * background task and brackets it with the loading animation. Most exceptions are logged and
 * turned into a false, null or no-op result instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using API.Globals;
using HPS;
using MeasurePro.Utilities.ErrorHandle;
using Point3D = API.Globals.Point3D;

namespace MeasurePro.Hoops
{

    public partial class VisualizeUtilities
    {

        /// <summary>
        /// Draws a frame as three coloured axes (X red, Y green, Z blue) under
        /// SIMULATION/segment_name/frame_name. Each axis is a shaft of length 0.6·fSize and radius
        /// 0.025·fSize plus a cone from 0.6 to 0.7·fSize, and when bShowRot is set a tapered arc is
        /// added about each axis. Points are origin + scale·axis, so the axes are used as given and
        /// not normalised: with fSize = 100 and AxisX = (1,0,0) the X shaft ends at origin +
        /// (60,0,0) and the cone tip at origin + (70,0,0). Returns false when the viewer control is
        /// missing or on any exception.
        /// </summary>
        public static bool AddCADTransformFrame(string segment_name, string frame_name, API.Globals.CoordinateFrame coord, float fSize, bool bShowRot = true)
        {
            try
            {
                // Without the viewer control there is no scene to draw into, so the method stops
                // before touching any segment.
                if (MeasurePro.Views.ToolGrid.HoopsSprocketControl == null)
                {
                    return false;
                }

                View view = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();


                // The segment_name and frame_name levels are requested with true, so they are
                // created when absent and a frame can be drawn under a new name without prior
                // setup.
                HPS.SegmentKey segKey = MeasurePro.Views.ToolGrid.RootSegmentKey
                    .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.SIMULATION.ToString())
                    .Subsegment(segment_name, true)
                    .Subsegment(frame_name, true);

                //让安装在坐标系上的cad更新到坐标系的最新位置
                segKey.Flush();

                Point3D origin = new Point3D(coord.Origin.X, coord.Origin.Y, coord.Origin.Z);

                // These three arrays serve all three arrowheads: points is rebuilt per axis, while
                // radius and vertices are set once for X and reused for Y and Z.
                Point[] points;
                float[] radius;
                ulong[] vertices;


                // Each axis keeps its shaft and cone together in its own child segment (XDir,
                // YDir, ZDir), apart from the rotation arcs (XRot, YRot, ZRot).
                HPS.SegmentKey segKey1 = segKey.Subsegment("XDir", true);


                // SetVertexRGBColorsByRange(0, 2, ...) colours both end vertices of the shaft, so
                // the whole shaft is one solid colour.
                segKey1.InsertCylinder(new Point((float)origin.X, (float)origin.Y, (float)origin.Z),
                 new Point((0.6f * fSize * (float)coord.AxisX.x) + (float)origin.X, (0.6f * fSize * (float)coord.AxisX.y) + (float)origin.Y, (0.6f * fSize * (float)coord.AxisX.z) + (float)origin.Z),
                 (0.025f * fSize), Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(1, 0, 0));

                //画箭头
                points = new Point[]
                {
                    new Point((0.6f*fSize * (float)coord.AxisX.x) + (float)origin.X,(0.6f*fSize * (float)coord.AxisX.y) + (float)origin.Y,(0.6f*fSize * (float)coord.AxisX.z) + (float)origin.Z),
                    new Point((0.7f*fSize * (float)coord.AxisX.x) + (float)origin.X,(0.7f*fSize * (float)coord.AxisX.y) + (float)origin.Y,(0.7f*fSize * (float)coord.AxisX.z) + (float)origin.Z),

                };
                // A radius of 0.035·fSize at the base and 0 at the tip turns the two-point
                // cylinder into a cone slightly wider than the shaft, e.g. 3.5 against 2.5 when
                // fSize = 100.
                radius = new float[] { 0.035f * fSize, 0 };
                // Indices of the two cone vertices that receive the axis colour.
                vertices = new ulong[] { 0, 1 };
                CylinderKit cylinderkit = new CylinderKit();
                cylinderkit.SetPoints(points);
                cylinderkit.SetRadii(radius);
                cylinderkit.SetCaps(Cylinder.Capping.Both);
                cylinderkit.SetVertexRGBColorsByList(vertices, new HPS.RGBColor(1, 0, 0));
                segKey1.InsertCylinder(cylinderkit);

                // Nine radii for the nine arc points: the first seven match the shaft thickness,
                // then 0.013·fSize and 0, so the arc narrows to a pointed tip.
                float[] rotRadius = new float[] { 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.025f * fSize, 0.013f * fSize, 0 };
                ulong[] rotVertices = new ulong[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

                //画旋转线
                if (bShowRot)
                {
                    HPS.SegmentKey XRotKey = segKey.Subsegment("XRot", true);
                    // Arc points lie in the plane of the other two axes (Y and Z for the X arc) on
                    // a circle of radius about 0.7·fSize. Point 0 at (0.665, 0.224)·fSize has
                    // length ≈0.702·fSize, and point i at ((10−i), √(100−(10−i)²))/14.286·fSize
                    // has length 10/14.286 ≈ 0.7·fSize.
                    Point[] rotPoints = new Point[9];
                    rotPoints[0].x = (float)(coord.Origin.X + fSize * coord.AxisY.x * 0.665 + fSize * coord.AxisZ.x * 0.224);
                    rotPoints[0].y = (float)(coord.Origin.Y + fSize * coord.AxisY.y * 0.665 + fSize * coord.AxisZ.y * 0.224);
                    rotPoints[0].z = (float)(coord.Origin.Z + fSize * coord.AxisY.z * 0.665 + fSize * coord.AxisZ.z * 0.224);
                    // i = 1 gives about (0.630, 0.305)·fSize and i = 8 about (0.140, 0.686)·fSize,
                    // so the arc sweeps from roughly 19° to 79° away from the first in-plane axis
                    // toward the second, ending at the tapered tip.
                    for (int i = 1; i < 9; i++)
                    {
                        rotPoints[i].x = (float)(coord.Origin.X + fSize * coord.AxisY.x * (10 - i) / 14.286 + fSize * coord.AxisZ.x * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].y = (float)(coord.Origin.Y + fSize * coord.AxisY.y * (10 - i) / 14.286 + fSize * coord.AxisZ.y * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].z = (float)(coord.Origin.Z + fSize * coord.AxisY.z * (10 - i) / 14.286 + fSize * coord.AxisZ.z * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                    }
                    CylinderKit XRot = new CylinderKit();
                    XRot.SetPoints(rotPoints);
                    XRot.SetRadii(rotRadius);
                    XRot.SetCaps(Cylinder.Capping.Both);
                    XRot.SetVertexRGBColorsByList(rotVertices, new HPS.RGBColor(1, 0, 0));
                    XRotKey.InsertCylinder(XRot);
                }


                // The Y axis repeats the X construction in green and reuses the radius and
                // vertices arrays from the X arrowhead.
                HPS.SegmentKey segKey2 = segKey.Subsegment("YDir", true);
                segKey2.InsertCylinder(new Point((float)origin.X, (float)origin.Y, (float)origin.Z),
                 new Point((0.6f * fSize * (float)coord.AxisY.x) + (float)origin.X, (0.6f * fSize * (float)coord.AxisY.y) + (float)origin.Y, (0.6f * fSize * (float)coord.AxisY.z) + (float)origin.Z),
                 (0.025f * fSize), Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0, 1, 0));
                //画箭头
                points = new Point[]
                {
                    new Point((0.6f*fSize * (float)coord.AxisY.x) + (float)origin.X,(0.6f*fSize * (float)coord.AxisY.y) + (float)origin.Y,(0.6f*fSize * (float)coord.AxisY.z) + (float)origin.Z),
                    new Point((0.7f*fSize * (float)coord.AxisY.x) + (float)origin.X, (0.7f*fSize * (float)coord.AxisY.y) + (float)origin.Y,(0.7f*fSize * (float)coord.AxisY.z) + (float)origin.Z),

                };

                CylinderKit cylinderkit2 = new CylinderKit();
                cylinderkit2.SetPoints(points);
                cylinderkit2.SetRadii(radius);
                cylinderkit2.SetCaps(Cylinder.Capping.Both);
                cylinderkit2.SetVertexRGBColorsByList(vertices, new HPS.RGBColor(0, 1, 0));
                segKey2.InsertCylinder(cylinderkit2);
                if (bShowRot)
                {
                    // Same arc construction with Z as the first in-plane axis and X as the second,
                    // following the cyclic order also used for X (Y then Z) and Z (X then Y).
                    HPS.SegmentKey YRotKey = segKey.Subsegment("YRot", true);
                    Point[] rotPoints = new Point[9];
                    rotPoints[0].x = (float)(coord.Origin.X + fSize * coord.AxisZ.x * 0.665 + fSize * coord.AxisX.x * 0.224);
                    rotPoints[0].y = (float)(coord.Origin.Y + fSize * coord.AxisZ.y * 0.665 + fSize * coord.AxisX.y * 0.224);
                    rotPoints[0].z = (float)(coord.Origin.Z + fSize * coord.AxisZ.z * 0.665 + fSize * coord.AxisX.z * 0.224);
                    for (int i = 1; i < 9; i++)
                    {
                        rotPoints[i].x = (float)(coord.Origin.X + fSize * coord.AxisZ.x * (10 - i) / 14.286 + fSize * coord.AxisX.x * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].y = (float)(coord.Origin.Y + fSize * coord.AxisZ.y * (10 - i) / 14.286 + fSize * coord.AxisX.y * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].z = (float)(coord.Origin.Z + fSize * coord.AxisZ.z * (10 - i) / 14.286 + fSize * coord.AxisX.z * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                    }
                    CylinderKit YRot = new CylinderKit();
                    YRot.SetPoints(rotPoints);
                    YRot.SetRadii(rotRadius);
                    YRot.SetCaps(Cylinder.Capping.Both);
                    YRot.SetVertexRGBColorsByList(rotVertices, new HPS.RGBColor(0, 1, 0));
                    YRotKey.InsertCylinder(YRot);
                }

                // The Z axis repeats the same construction in blue.
                HPS.SegmentKey segKey3 = segKey.Subsegment("ZDir", true);
                segKey3.InsertCylinder(new Point((float)origin.X, (float)origin.Y, (float)origin.Z),
                 new Point((0.6f * fSize * (float)coord.AxisZ.x) + (float)origin.X, (0.6f * fSize * (float)coord.AxisZ.y) + (float)origin.Y, (0.6f * fSize * (float)coord.AxisZ.z) + (float)origin.Z),
                 (0.025f * fSize), Cylinder.Capping.Both).SetVertexRGBColorsByRange(0, 2, new HPS.RGBColor(0, 0, 1));
                //画箭头
                points = new Point[]
                {
                    new Point((0.6f*fSize * (float)coord.AxisZ.x) + (float)origin.X,(0.6f*fSize * (float)coord.AxisZ.y) + (float)origin.Y,(0.6f*fSize * (float)coord.AxisZ.z) + (float)origin.Z),
                    new Point((0.7f*fSize * (float)coord.AxisZ.x) + (float)origin.X,(0.7f*fSize * (float)coord.AxisZ.y) + (float)origin.Y,(0.7f*fSize * (float)coord.AxisZ.z) + (float)origin.Z),

                };

                CylinderKit cylinderkit3 = new CylinderKit();
                cylinderkit3.SetPoints(points);
                cylinderkit3.SetRadii(radius);
                cylinderkit3.SetCaps(Cylinder.Capping.Both);
                cylinderkit3.SetVertexRGBColorsByList(vertices, new HPS.RGBColor(0, 0, 1));
                segKey3.InsertCylinder(cylinderkit3);
                if (bShowRot)
                {
                    // The Z arc lies in the X–Y plane, starting near X and ending near Y.
                    HPS.SegmentKey ZRotKey = segKey.Subsegment("ZRot", true);
                    Point[] rotPoints = new Point[9];
                    rotPoints[0].x = (float)(coord.Origin.X + fSize * coord.AxisX.x * 0.665 + fSize * coord.AxisY.x * 0.224);
                    rotPoints[0].y = (float)(coord.Origin.Y + fSize * coord.AxisX.y * 0.665 + fSize * coord.AxisY.y * 0.224);
                    rotPoints[0].z = (float)(coord.Origin.Z + fSize * coord.AxisX.z * 0.665 + fSize * coord.AxisY.z * 0.224);
                    for (int i = 1; i < 9; i++)
                    {
                        rotPoints[i].x = (float)(coord.Origin.X + fSize * coord.AxisX.x * (10 - i) / 14.286 + fSize * coord.AxisY.x * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].y = (float)(coord.Origin.Y + fSize * coord.AxisX.y * (10 - i) / 14.286 + fSize * coord.AxisY.y * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                        rotPoints[i].z = (float)(coord.Origin.Z + fSize * coord.AxisX.z * (10 - i) / 14.286 + fSize * coord.AxisY.z * Math.Sqrt(100 - Math.Pow(10 - i, 2)) / 14.286);
                    }
                    CylinderKit ZRot = new CylinderKit();
                    ZRot.SetPoints(rotPoints);
                    ZRot.SetRadii(rotRadius);
                    ZRot.SetCaps(Cylinder.Capping.Both);
                    ZRot.SetVertexRGBColorsByList(rotVertices, new HPS.RGBColor(0, 0, 1));
                    ZRotKey.InsertCylinder(ZRot);
                }

                // A single manual refresh is made after all segments are built.
                RefreshHoopsView(HPS.Window.UpdateType.Manual);
                return true;
            }
            catch (Exception ex)
            {
                // A failure partway through leaves whatever was already inserted in the scene and
                // reports false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Returns null when filename does not exist (logged as a warning) or on an exception, and
        /// otherwise an empty list, so callers must tell null apart from an empty result. As a side
        /// effect, the CAD_MODEL segment is created under the root if it is absent.
        /// </summary>
        public static List<APIFeatureBase> ExtractFeaturesFromCAD(string filename, ExtractFeaturesEnum extract_feature_type, string sSegName,
            bool extract_feature = false, CoordinateFrame active_frame = null)
        {

            try
            {
                if (!File.Exists(filename))
                {
                    LogError.logger.Warn("Input File Not Found. File: " + filename);
                    return null;
                }
                List<APIFeatureBase> temp_model_features = new List<APIFeatureBase>();

                View View = MeasurePro.Views.ToolGrid.HoopsSprocketControl.Canvas.GetFrontView();


                HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), true);

                return temp_model_features;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: File Name: " + filename);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// Reads ptIndex as an HPS face list with a stride of four (a vertex count, then three
        /// point indices), so every face is assumed to be a triangle and face i uses ptIndex[4i+1]
        /// to ptIndex[4i+3]. It outputs one centroid and one unit normal per face; for example, 8
        /// entries give 2 faces.
        /// </summary>
        private static void CalculateCadFaceNormal(HPS.Point[] points, int[] ptIndex, out HPS.Point[] faceCenters, out HPS.Vector[] faceNormals)
        {
            int nFaceCounts = ptIndex.Length / 4;
            faceCenters = new HPS.Point[nFaceCounts];
            faceNormals = new HPS.Vector[nFaceCounts];
            // The output arrays are allocated before the try, so if an index fails the caller
            // still gets arrays of full length, filled only up to the failing face.
            try
            {
                for (int i = 0; i < nFaceCounts; i++)
                {
                    int ind1 = ptIndex[4 * i + 1];
                    int ind2 = ptIndex[4 * i + 2];
                    int ind3 = ptIndex[4 * i + 3];
                    // points[ind2] - points[ind3] * -1 is p2 + p3 as a vector, so the whole
                    // expression is (p1 + p2 + p3) / 3, the centroid; for (0,0,0), (3,0,0),
                    // (0,3,0) it gives (1,1,0).
                    faceCenters[i] = (points[ind1] + (points[ind2] - points[ind3] * -1)) / 3;
                    faceNormals[i] = GetPlaneNormalFrom3Points(points[ind1], points[ind2], points[ind3]);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Cross product (p2 − p1) × (p3 − p1), normalised, so winding order sets the direction:
        /// (0,0,0), (1,0,0), (0,1,0) gives (0,0,1), and swapping the last two points gives
        /// (0,0,−1). On an exception the default vector is returned.
        /// </summary>
        private static Vector GetPlaneNormalFrom3Points(HPS.Point point1, HPS.Point point2, HPS.Point point3)
        {
            HPS.Vector normalToPlane;
            try
            {
                Vector v1 = point2 - point1;
                normalToPlane = v1.Cross(point3 - point1);
                normalToPlane = normalToPlane.Normalize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                normalToPlane = default(HPS.Vector);
            }
            return normalToPlane;
        }


        /// <summary>
        /// With ShowOrHide set, colours every face of each shell held directly in
        /// CAD_MODEL/&lt;DisplayName&gt;/Part&lt;i&gt; (for i below NumberOfPartAssemble) by its
        /// incidence angle toward active_frame's origin, using a fixed 45° limit; otherwise it
        /// paints every face of those shells a uniform light grey. Points are used in the shell's
        /// own coordinates, with no modelling matrix applied.
        /// </summary>
        public static void ShowScanablePathOnCAD(List<CAD> cads, bool ShowOrHide, CoordinateFrame active_frame)
        {
            // Shared by all shells of all CADs through the ref arguments to ShowFaceNormals below.
            HPS.Vector[] faceNormals = default;
            bool[] faceNormalsAvailable = default;
            try
            {
                // This only warns and does not return, so an empty list falls through, nothing is
                // coloured, and the view is still refreshed.
                if (cads == null || cads.Count < 1)
                {
                    LogError.logger.Warn("Input CADs is null.");
                }

                if (ShowOrHide)
                {
                    foreach (CAD cad in cads)
                    {
                        for (int i = 0; i < cad.NumberOfPartAssemble; i++)
                        {
                            // Each part is looked up as its own Part<i> child of the CAD's
                            // display-name segment.
                            HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                                .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                .Subsegment(cad.DisplayName)
                                .Subsegment("Part" + i.ToString());


                            HPS.SearchResults searchresult = null;
                            // SegmentOnly restricts the search to shells inserted directly in the
                            // part segment, not in its children.
                            model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out searchresult);
                            HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();
                            while (searchresultsiterator.IsValid())
                            {
                                Key aKey = searchresultsiterator.GetItem();
                                // Only shell keys are processed; Next is still called for any
                                // other key so the iteration always advances.
                                if (aKey.Type() == HPS.Type.ShellKey)
                                {
                                    ShellKey shellkey = new ShellKey(aKey);
                                    Point[] points;
                                    shellkey.ShowPoints(out points);
                                    int[] ptIndex;
                                    shellkey.ShowFacelist(out ptIndex);
                                    // Face normals are read per face, so faceNormals[k] below
                                    // lines up with face k of the face list.
                                    shellkey.ShowFaceNormals(ref faceNormalsAvailable, ref faceNormals);

                                    //按照面矢量颜色展示
                                    float incidentAngle = 45f;
                                    List<ulong> facesProperlyIncident = new List<ulong>();
                                    List<ulong> facesNotProperlyIncident = new List<ulong>();
                                    // k counts triangles (face-list length / 4); a face whose
                                    // angle is above 45° goes to the out-of-range list, and
                                    // exactly 45° counts as in range.
                                    for (int k = 0; k < ptIndex.Length / 4; k++)
                                    {
                                        int ind1 = ptIndex[4 * k + 1];
                                        int ind2 = ptIndex[4 * k + 2];
                                        int ind3 = ptIndex[4 * k + 3];
                                        //计算理论法兰相对于光源的入射角
                                        HPS.Point faceCenter = (points[ind1] + (points[ind2] - points[ind3] * -1)) / 3;
                                        // A centre that coincides with the frame origin returns
                                        // 180, which exceeds 45 and puts the face in the
                                        // out-of-range list.
                                        float faceIncidentAngle = CalculateCadFaceIncidentAngle(faceCenter, faceNormals[k], active_frame);
                                        if (faceIncidentAngle > incidentAngle)
                                        {
                                            facesNotProperlyIncident.Add((ulong)k);
                                            continue;
                                        }

                                        facesProperlyIncident.Add((ulong)k);
                                    }
                                    // Two batch calls colour the in-range faces pale green and all
                                    // others pale red; each face index appears in exactly one of
                                    // the two lists.
                                    shellkey.SetFaceRGBColorsByList(facesProperlyIncident.ToArray(), new HPS.RGBColor(0.8000001f, 1f, 0.6f));
                                    shellkey.SetFaceRGBColorsByList(facesNotProperlyIncident.ToArray(), new HPS.RGBColor(1f, 0.6f, 0.6f));
                                }
                                searchresultsiterator.Next();
                            }
                        }
                    }
                }
                else
                {
                    foreach (CAD cad in cads)
                    {
                        for (int i = 0; i < cad.NumberOfPartAssemble; i++)
                        {
                            HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                                .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                                .Subsegment(cad.DisplayName)
                                .Subsegment("Part" + i.ToString());

                            HPS.SearchResults searchresult = null;
                            model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SegmentOnly, out searchresult);
                            HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();

                            while (searchresultsiterator.IsValid())
                            {
                                Key aKey = searchresultsiterator.GetItem();
                                if (aKey.Type() == HPS.Type.ShellKey)
                                {
                                    ShellKey shellkey = new ShellKey(aKey);
                                    // Colouring the full range 0 to the face count overwrites the
                                    // incidence colours with one grey rather than removing them.
                                    ulong nFaceCount = shellkey.GetFaceCount();
                                    shellkey.SetFaceRGBColorsByRange(0, nFaceCount, new HPS.RGBColor(0.75294125f, 0.75294125f, 0.75294125f));
                                }

                                searchresultsiterator.Next();
                            }
                        }
                    }
                }
                RefreshHoopsView(HPS.Window.UpdateType.Manual);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Angle in degrees between outNormal and the unit vector from faceCenter to activeFrame's
        /// origin, found as the acos of their dot product clamped to [−1, 1] so rounding just past
        /// ±1 cannot give NaN. With origin (0,0,10) and centre (0,0,0), normal (0,0,1) gives 0°,
        /// (0,1,0) gives 90°, and (0,0,−1) gives 180°. The result is a true angle only when
        /// outNormal has unit length.
        /// </summary>
        private static float CalculateCadFaceIncidentAngle(HPS.Point faceCenter, HPS.Vector outNormal, CoordinateFrame activeFrame)
        {
            try
            {
                Point3D point = activeFrame.Origin;
                double len = Math.Sqrt((faceCenter.x - point.X) * (faceCenter.x - point.X) + (faceCenter.y - point.Y) * (faceCenter.y - point.Y) + (faceCenter.z - point.Z) * (faceCenter.z - point.Z));
                // A zero distance leaves no direction, so the code falls through to 180, as it
                // does after any exception; 180 is the largest possible angle and fails any
                // threshold below it.
                if (len != 0)
                {
                    double cos1 = (point.X - faceCenter.x) / len;
                    double cos2 = (point.Y - faceCenter.y) / len;
                    double cos3 = (point.Z - faceCenter.z) / len;

                    return (float)(Math.Acos(MathUtil.Clamp(cos1 * outNormal.x + cos2 * outNormal.y + cos3 * outNormal.z, -1d, 1d)) * (180.0 / Math.PI));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return 180;
        }

        /// <summary>
        /// Variant driven by an alignment frame and path settings. It clears the previously
        /// highlighted face, skips CADs hidden in the visualiser, finds shells in each CAD segment
        /// and beneath it, transforms their points and vertex normals by the CAD segment's
        /// modelling matrix, and colours faces with the configured colours against
        /// LDIncidenceAngle. Hiding removes the face colours instead of painting grey, so the
        /// shells fall back to the colour they inherit.
        /// </summary>
        public static void ShowScanablePathOnCAD(List<CAD> cads, bool ShowOrHide, AlignmentFrame active_frame, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                if (LastHighligthedScanableFace != null)
                {

                    // Any failure while clearing the earlier highlight is swallowed without
                    // logging, so it cannot stop the recolouring below.
                    try
                    {
                        LastHighligthedScanableFace.UnsetFaceColors();
                    }
                    catch (Exception)
                    {
                    }
                }

                if (cads == null || cads.Count < 1)
                {
                    LogError.logger.Warn("Input CADs is null.");
                }

                if (ShowOrHide)
                {
                    // 0.003921569 is 1/255, which scales 0–255 colour channels to the 0–1 range of
                    // HPS.RGBColor; 255 gives ≈1.0 and 128 gives ≈0.502.
                    HPS.RGBColor pointColorScannableInRange = new HPS.RGBColor(Constants.PointColorScannableInRange.R * 0.003921569f, Constants.PointColorScannableInRange.G * 0.003921569f, Constants.PointColorScannableInRange.B * 0.003921569f);
                    HPS.RGBColor pointColorScannableOutRange = new HPS.RGBColor(Constants.PointColorScannableOutRange.R * 0.003921569f, Constants.PointColorScannableOutRange.G * 0.003921569f, Constants.PointColorScannableOutRange.B * 0.003921569f);
                    foreach (CAD cad in cads)
                    {
                        // Hidden CADs are skipped with a warning and keep their current face
                        // colours.
                        if (!cad.IsVisible)
                        {
                            LogError.logger.Warn(cad.DisplayName + " is hidden in visualizer. ");
                            continue;
                        }

                        HPS.SearchResults searchresult = null;
                        HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                            .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                            .Subsegment(cad.DisplayName);

                        HPS.MatrixKit matrix_controller;
                        // The CAD segment's modelling matrix is read once per CAD and applied to
                        // every shell found under it.
                        HPS.MatrixControl cad_matrixControl = model_segment.GetModellingMatrixControl();
                        cad_matrixControl.Show(out matrix_controller);
                        float[] matrix_element;
                        matrix_controller.ShowElements(out matrix_element);



                        // SubsegmentsAndIncludes also finds shells in child and included segments,
                        // unlike the SegmentOnly search of the coordinate-frame overload.
                        model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SubsegmentsAndIncludes, out searchresult);
                        HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();

                        ////目标位姿下的扫描及法兰数据
                        List<PointInPointCloud> ProperlyScanablePoint = new List<PointInPointCloud>();
                        while (searchresultsiterator.IsValid())
                        {
                            Key aKey = searchresultsiterator.GetItem();
                            aKey.Type();

                            if (aKey.Type() == HPS.Type.ShellKey)
                            {
                                ShellKey shellkey = new ShellKey(aKey);
                                Point[] points;
                                shellkey.ShowPoints(out points);
                                int[] ptIndex;
                                shellkey.ShowFacelist(out ptIndex);
                                Vector[] faceNormals;
                                bool[] faceNormalsAvailable;
                                // Vertex normals are indexed by point index (ind1 to ind3), not by
                                // face, so each face's normal is built from its three vertices
                                // below.
                                shellkey.ShowVertexNormals(out faceNormalsAvailable, out faceNormals);

                                List<ulong> facesProperlyIncident = new List<ulong>();
                                List<ulong> facesNotProperlyIncident = new List<ulong>();

                                // Points and normals are transformed before use, so centroids and
                                // normals are computed where the CAD is placed rather than in its
                                // local coordinates.
                                points = matrix_controller.Transform(points);
                                faceNormals = matrix_controller.Transform(faceNormals);

                                for (int k = 0; k < ptIndex.Length / 4; k++)
                                {

                                    int ind1 = ptIndex[4 * k + 1];
                                    int ind2 = ptIndex[4 * k + 2];
                                    int ind3 = ptIndex[4 * k + 3];
                                    HPS.Point faceCenter = (points[ind1] + (points[ind2] - points[ind3] * -1)) / 3;
                                    // The face normal is the mean of its three vertex normals,
                                    // combined the same way as the centroid.
                                    HPS.Vector faceNormal = (faceNormals[ind1] + (faceNormals[ind2] - faceNormals[ind3] * -1)) / 3;

                                    // The settings overload of the angle function does the test
                                    // here; a face is out of range only when its angle exceeds
                                    // LDIncidenceAngle, so equality counts as in range.
                                    float faceIncidentAngle = (float)CalculateCadFaceIncidentAngle(faceCenter, faceNormal, active_frame, ldCADContourPathSettings);
                                    if (faceIncidentAngle > ldCADContourPathSettings.LDIncidenceAngle)
                                    {
                                        facesNotProperlyIncident.Add((ulong)k);
                                        continue;
                                    }

                                    facesProperlyIncident.Add((ulong)k);
                                }

                                shellkey.SetFaceRGBColorsByList(facesProperlyIncident.ToArray(), pointColorScannableInRange);
                                shellkey.SetFaceRGBColorsByList(facesNotProperlyIncident.ToArray(), pointColorScannableOutRange);
                            }
                            searchresultsiterator.Next();
                        }
                    }
                }
                else
                {
                    foreach (CAD cad in cads)
                    {
                        int nPart = 0;
                        // Hiding clears colours on every CAD in the list, hidden ones included.
                        HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                            .Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                            .Subsegment(cad.DisplayName);

                        HPS.SearchResults searchresult = null;
                        model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SubsegmentsAndIncludes, out searchresult);
                        HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();

                        while (searchresultsiterator.IsValid())
                        {
                            Key aKey = searchresultsiterator.GetItem();
                            aKey.Type();
                            if (aKey.Type() == HPS.Type.ShellKey)
                            {
                                ShellKey shellkey = new ShellKey(aKey);
                                ulong nFaceCount = shellkey.GetFaceCount();
                                // UnsetFaceColors removes the per-face colours set by the show
                                // branch, so the faces take their inherited colour again.
                                shellkey.UnsetFaceColors();
                            }
                            searchresultsiterator.Next();
                        }
                        nPart++;
                    }
                }
                RefreshHoopsView(HPS.Window.UpdateType.Manual);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Shows the loading animation, starts the instrument-based recolouring on a background
        /// Task, and returns at once. The worker hides the animation at its end; this method hides
        /// it only if starting the task throws. Exceptions inside the worker are caught and logged
        /// there and do not reach this method.
        /// </summary>
        public static void ShowScanablePathOnCAD(bool ShowOrHide, string instrumentName, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                MeasurePro.Views.LoadingAnimationModel.Instance.ShowAnimation(false, false);
                new Task(() =>
                {
                    ShowScanablePathOnCADTh(ShowOrHide, instrumentName, ldCADContourPathSettings);
                }).Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        /// <summary>
        /// Worker for the instrument overload. It collects the names of the CAD_MODEL child
        /// segments, reads the instrument's position from its modelling matrix, then colours or
        /// clears every shell under each CAD in the same way as the alignment-frame overload, using
        /// the instrument position as the viewpoint. It has no visibility check, since it knows the
        /// CADs only by segment name.
        /// </summary>
        private static void ShowScanablePathOnCADTh(bool ShowOrHide, string instrumentName, LDCADContourPathSettings ldCADContourPathSettings)
        {
            try
            {
                if (LastHighligthedScanableFace != null)
                {

                    try
                    {
                        LastHighligthedScanableFace.UnsetFaceColors();
                    }
                    catch (Exception)
                    {
                    }
                }


                //获取装置CAD
                HPS.SegmentKey RootSegment = MeasurePro.Views.ToolGrid.RootSegmentKey;
                HPS.SegmentKey[] CADSegments;
                // The false argument asks for the existing CAD_MODEL segment without creating one.
                RootSegment.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).ShowSubsegments(out CADSegments);
                List<string> cads = new List<string>();
                foreach (HPS.SegmentKey CADSegment in CADSegments)
                {
                    // Null entries are skipped; the names kept here are used below to find each
                    // CAD segment again.
                    if (CADSegment != null)
                    {
                        cads.Add(CADSegment.Name());
                    }
                }

                // With no CAD segments there is nothing to colour, so the method returns before it
                // reads the instrument pose.
                if (cads == null || cads.Count < 1)
                {
                    LogError.logger.Warn("Input CADs is null.");
                    return;
                }

                //获取测量装置当前位姿
                HPS.SegmentKey instrumentKey = MeasurePro.Views.ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false)
                    .Subsegment(instrumentName, false);

                // If the instrument segment is not found, the origin keeps the Point3D default
                // value and is used as the viewpoint as it stands.
                Point3D ntInstrumentOrigin = new Point3D();
                if (instrumentKey != null)
                {
                    HPS.MatrixKit matrix_controller;
                    instrumentKey.ShowModellingMatrix(out matrix_controller);
                    float[] matrix_element;
                    matrix_controller.ShowElements(out matrix_element);

                    // Elements 12 to 14 of the 16-element modelling matrix hold its translation,
                    // so the instrument origin is the point its segment is moved to; the rotation
                    // part is not used.
                    ntInstrumentOrigin = new Point3D(matrix_element[12], matrix_element[13], matrix_element[14]);
                }

                if (ShowOrHide)
                {
                    HPS.RGBColor pointColorScannableInRange = new HPS.RGBColor(Constants.PointColorScannableInRange.R * 0.003921569f, Constants.PointColorScannableInRange.G * 0.003921569f, Constants.PointColorScannableInRange.B * 0.003921569f);
                    HPS.RGBColor pointColorScannableOutRange = new HPS.RGBColor(Constants.PointColorScannableOutRange.R * 0.003921569f, Constants.PointColorScannableOutRange.G * 0.003921569f, Constants.PointColorScannableOutRange.B * 0.003921569f);
                    foreach (string cad in cads)
                    {
                        HPS.SearchResults searchresult = null;
                        HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                    .Subsegment(cad);

                        // Each CAD segment's own modelling matrix is applied to its shells, as in
                        // the alignment-frame overload.
                        HPS.MatrixKit matrix_controller;
                        HPS.MatrixControl cad_matrixControl = model_segment.GetModellingMatrixControl();
                        cad_matrixControl.Show(out matrix_controller);
                        float[] matrix_element;
                        matrix_controller.ShowElements(out matrix_element);



                        model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SubsegmentsAndIncludes, out searchresult);
                        HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();

                        while (searchresultsiterator.IsValid())
                        {
                            Key aKey = searchresultsiterator.GetItem();
                            aKey.Type();

                            if (aKey.Type() == HPS.Type.ShellKey)
                            {
                                ShellKey shellkey = new ShellKey(aKey);
                                Point[] points;
                                shellkey.ShowPoints(out points);
                                int[] ptIndex;
                                shellkey.ShowFacelist(out ptIndex);
                                Vector[] faceNormals;
                                bool[] faceNormalsAvailable;
                                shellkey.ShowVertexNormals(out faceNormalsAvailable, out faceNormals);

                                List<ulong> facesProperlyIncident = new List<ulong>();
                                List<ulong> facesNotProperlyIncident = new List<ulong>();

                                points = matrix_controller.Transform(points);
                                faceNormals = matrix_controller.Transform(faceNormals);

                                for (int k = 0; k < ptIndex.Length / 4; k++)
                                {

                                    int ind1 = ptIndex[4 * k + 1];
                                    int ind2 = ptIndex[4 * k + 2];
                                    int ind3 = ptIndex[4 * k + 3];
                                    HPS.Point faceCenter = (points[ind1] + (points[ind2] - points[ind3] * -1)) / 3;
                                    HPS.Vector faceNormal = (faceNormals[ind1] + (faceNormals[ind2] - faceNormals[ind3] * -1)) / 3;

                                    // Same face test as the alignment-frame overload, but here the
                                    // viewpoint is the instrument origin read above.
                                    float faceIncidentAngle = (float)CalculateCadFaceIncidentAngle(faceCenter, faceNormal, ntInstrumentOrigin, ldCADContourPathSettings);
                                    if (faceIncidentAngle > ldCADContourPathSettings.LDIncidenceAngle)
                                    {
                                        facesNotProperlyIncident.Add((ulong)k);
                                        continue;
                                    }

                                    facesProperlyIncident.Add((ulong)k);
                                }

                                shellkey.SetFaceRGBColorsByList(facesProperlyIncident.ToArray(), pointColorScannableInRange);
                                shellkey.SetFaceRGBColorsByList(facesNotProperlyIncident.ToArray(), pointColorScannableOutRange);
                            }
                            searchresultsiterator.Next();
                        }
                    }
                }
                else
                {
                    foreach (string cad in cads)
                    {
                        int nPart = 0;
                        HPS.SegmentKey model_segment = MeasurePro.Views.ToolGrid.RootSegmentKey
                    .Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString())
                    .Subsegment(cad);

                        HPS.SearchResults searchresult = null;
                        model_segment.Find(HPS.Search.Type.Shell, HPS.Search.Space.SubsegmentsAndIncludes, out searchresult);
                        HPS.SearchResultsIterator searchresultsiterator = searchresult.GetIterator();

                        while (searchresultsiterator.IsValid())
                        {
                            Key aKey = searchresultsiterator.GetItem();
                            aKey.Type();
                            if (aKey.Type() == HPS.Type.ShellKey)
                            {
                                ShellKey shellkey = new ShellKey(aKey);
                                ulong nFaceCount = shellkey.GetFaceCount();
                                // Clearing the face colours returns each shell to its inherited
                                // colour.
                                shellkey.UnsetFaceColors();
                            }
                            searchresultsiterator.Next();
                        }
                        nPart++;
                    }
                }
                RefreshHoopsView(HPS.Window.UpdateType.Manual);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs after either branch and after a logged exception, ending the animation started
            // by the public overload.
            MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
        }
    }
}
