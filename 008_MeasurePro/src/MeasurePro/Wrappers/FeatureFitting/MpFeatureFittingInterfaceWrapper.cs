/*
 * Connects managed measurement features and point clouds to a native fitting library: it declares
 * that library's entry points and flattens inputs into x, y, z triples before each call. The
 * constructor adds an API\Others folder beside the entry executable to the Windows DLL search
 * path, and every native call is made from instance methods, so that path is set before any call
 * binds. MpFeatureFittingInterface picks a path by feature type code: a plain native fit, a native
 * fit whose result is then recomputed here, or a best-fit plane followed by a managed circle fit
 * through FitFeatureCircle, CircleTubinFit2D and CircleRms. Edge following takes a point count
 * from one native call and then copies the tracked points out with a second call. The remaining
 * methods turn native byte flags and FeatureDetails values into bools, Point3D lists or updates on
 * an EdgeFeature.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using API.Globals;
using HPS;
using MeasurePro.Hoops;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Wrappers.FeatureFitting
{
    public class MpFeatureFittingInterfaceWrapper
    {
        /// <summary>
        /// Library file name that all the DllImport declarations below also spell out as literals,
        /// so a rename has to change them as well.
        /// </summary>
        private const string mputilities = "libmputilities.dll";

        /// <summary>
        /// Win32 call that adds a folder to the DLL search path used when a native library is
        /// loaded later; with SetLastError, the failure code can be read from
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// The managed name FitFeature binds to the native CommonFitFeature export, not to the
        /// native export called FitFeature; keep this mapping in mind when reading the two
        /// declarations together.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll", EntryPoint = "CommonFitFeature")]
        private static extern FeatureDetails FitFeature(double[] points, int pSize, int feaType, int fitType, int iIteration, double fOutlier, double spherFitConstraint = -1.0);
        /// <summary>
        /// The managed name MpFitFeature binds to the native FitFeature export; the In/Out byte
        /// array is copied back after the call, so flags the native side writes reach the caller's
        /// buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll", EntryPoint = "FitFeature")]
        private static extern FeatureDetails MpFitFeature(double[] points, int pSize, int feaType, int fitType, int iIteration, double fOutlier, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.Out] byte[] project_points);
        [System.Runtime.InteropServices.DllImport("libmputilities.dll", EntryPoint = "FitFeature_CircleWithPlaneConstraint")]
        private static extern FeatureDetails MpFitFeature_CircleWithPlaneConstraint(double[] points, int pSize, int fitType, int iIteration, double fOutlier, double[] planeCenter, double[] planeNormal);
        /// <summary>
        /// The bool result is marshalled as a single byte (I1) rather than the default four-byte
        /// Win32 BOOL; pointdest is In/Out so the projected coordinates come back to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        private static extern bool ProjectFeature_PointsToPlane(double[] pointsrc, int psize, double[] planecentre, double[] planenormal, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.Out] double[] pointdest);

        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern FeatureDetails FitFeature_BevelEdgeWithPlaneConstraint(double[] points, int pSize, double fOutlier,
                                                                                     double[] planeCenter, double[] planeNormal);

        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern FeatureDetails ProjectFeature(int featureToProjectType, FeatureDetails featureToProjectDetails,
                                                            int referenceFeatureType, FeatureDetails referenceFeatureDetails);

        /// <summary>
        /// Returns how many points the native outer-edge tracker produced; the points themselves
        /// are fetched afterwards with GetFollowOuterEdgePoints.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int FollowOuterEdge(FeatureDetails point1, FeatureDetails point2, float[] points, int pSize, FollowOuterEdgeParams param);

        /// <summary>
        /// Copies up to pSize tracked points into points_out as x, y, z doubles and returns the
        /// count it wrote; the wrapper treats any count other than the one it asked for as a
        /// failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int GetFollowOuterEdgePoints(double[] points_out, int pSize);

        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern FeatureDetails IntersectFeature(
            int feature1Type, FeatureDetails feature1Details, int feature2Type, FeatureDetails feature2Details, int[] featureOutType);

        /// <summary>
        /// Writes one byte per input point into point_in_output_out, which the wrapper reads as
        /// nonzero meaning inside the representation.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern void FilterAlternateRepresentation(
            int featureType, double[] pts, byte[] point_in_output_out, int num_pts);

        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int AlternateRepresentationForFittingType(int featureType);

        /// <summary>
        /// Takes the same flat x, y, z layout as FilterAlternateRepresentation; the wrapper ignores
        /// the returned int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int CreateIndexForAlternateRepresentation(
            int alternate_representation_type, double[] pts, int num_pts);

        /// <summary>
        /// Takes point indices rather than coordinates and writes one byte flag per index.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int SearchAlternateRepresentationIndex(
            int alternate_representation_type, int[] search_idxs, byte[] point_in_output_out, int num_pts);


        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int FollowInnerEdge(FeatureDetails point1, FeatureDetails point2, float[] points, int pSize, FollowInnerEdgeParams param);

        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        private static extern int GetFollowInnerEdgePoints(double[] points_out, int pSize);

        /// <summary>
        /// Like ProjectFeature_PointsToPlane, the bool comes back as one byte; featureDetails is
        /// passed by ref so the native side can fill the fitted result into the caller's struct.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libmputilities.dll")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        private static extern bool FitEdges(float[] points, int pSize, int edgeType, int fitType, float fOutlier, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.Out] byte[] project_points, ref FeatureDetails featureDetails);

        /// <summary>
        /// Works out the folder of the entry executable by cutting its Location at the last
        /// backslash, then appends API\Others; for example, C:\App\Mp.exe gives C:\App\API\Others.
        /// </summary>
        public MpFeatureFittingInterfaceWrapper()
        {
            // This has to run before the first P/Invoke into libmputilities.dll, because the
            // library is loaded when it is first called and the search path is read only at that
            // moment.
            try
            {
                // Changed to actual executed folder path
                SetDllDirectory(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + @"\API\Others");
            }
            catch (Exception exe)
            {
                throw exe;
            }
        }

        private void SetDllDirectoryFunc(string lpPathName)
        {
            try
            {
                SetDllDirectory(lpPathName);
            }
            catch (Exception exe1)
            {
                throw exe1;
            }
        }

        /// <summary>
        /// Chooses a fitting path by feature type code; points holds pSize x, y, z triples.
        /// sphereFitRadiusConstraint is forwarded only in the final catch-all branch, and
        /// points_on_the_edge_based only in the MpFitFeature branches.
        /// </summary>
        public FeatureDetails MpFeatureFittingInterface(double[] points, int pSize, int feaType, int fitType, int iIteration, double fOutlier, double sphereFitRadiusConstraint = -1.0, byte[] points_on_the_edge_based = null)
        {
            // Type 0 with zero iterations goes straight to the native fit, and the native side
            // fills the edge flag buffer; any other iteration count for type 0 takes the managed
            // plane-then-circle path below.
            if (feaType == 0 && iIteration == 0)
            {
                return MpFitFeature(points, pSize, feaType, fitType, iIteration, fOutlier, points_on_the_edge_based);
            }
            else if (feaType == 0) // circle - fitting to a best-fit plane
            {
                // The plane is always fitted as best-fit with zero iterations and zero outlier
                // rejection, whatever the caller passed; iIteration and fOutlier are therefore
                // ignored on this path.
                FeatureDetails planeDetails = FitFeature(points, pSize, (int)MeasurePro.Hoops.FittingFeatureType.Plane, (int)FittingType.BestFit, 0, 0.0, -1.0);

                HPS.Point orig = new HPS.Point(planeDetails.centerX, planeDetails.centerY, planeDetails.centerZ);
                HPS.Vector normal = new HPS.Vector(planeDetails.directX, planeDetails.directY, planeDetails.directZ);

                // The normal is normalised because FitFeatureCircle projects points onto the plane
                // with a dot product, which gives true distances only for a unit normal.
                normal = VisualizeGeometry.UnitVector(normal);

                return FitFeatureCircle(points, pSize, orig, normal, planeDetails, fitType);
            }
            else if (feaType == 4) // bevel edge
            {
                return MpFitFeature(points, pSize, feaType, fitType, iIteration, fOutlier, points_on_the_edge_based);
            }
            else if (feaType == 2) // cylinder
                                   // fix up center, height, direction and RMS .. since the size of the cylinder is not right, expect RMS to be higher
            {
                // The native cylinder result is post-processed: its center and direction fields
                // are read as the two axis end points and replaced with a midpoint, a unit axis, a
                // height and a recomputed RMS.
                FeatureDetails cylinderDetails = MpFitFeature(points, pSize, feaType, fitType, iIteration, fOutlier, points_on_the_edge_based);
                ProcessCylinderInfo(ref cylinderDetails, points, pSize);
                return cylinderDetails;
            }
            else if (feaType == 1) // cone
            {
                // After the native fit, ProcessConeInfo takes the height from the length of the
                // native direction vector and then normalises that vector.
                FeatureDetails coneDetails = MpFitFeature(points, pSize, feaType, fitType, iIteration, fOutlier, points_on_the_edge_based);  // normal cone fitting
                ProcessConeInfo(ref coneDetails, points, pSize);
                return coneDetails;
            }
            else
            {
                // Every other type code, including spheres when a radius constraint is given, goes
                // to the CommonFitFeature export together with the constraint (-1.0 by default).
                return FitFeature(points, pSize, feaType, fitType, iIteration, fOutlier, sphereFitRadiusConstraint);
            }
        }
        public FeatureDetails MpFeatureFittingInterface(double[] points, int pSize, APIFeatureBase feature, ref byte[] points_on_the_edge_based)
        {
            return new FeatureDetails();
        }

        /// <summary>
        /// Returns null when the native copy-out reports a different count than the tracker
        /// returned; otherwise it returns exactly that many points, so a count of zero gives an
        /// empty list.
        /// </summary>
        public List<Point3D> MpFeatureFittingInterface_FollowOuterEdge(APIFeatureBase point1, APIFeatureBase point2, float[] points, FollowOuterEdgeParams param)
        {
            FeatureDetails point1WrapperFormat = FeatureToFeatureDetails(point1);
            FeatureDetails point2WrapperFormat = FeatureToFeatureDetails(point2);

            // The point count passed is points.Count() / 3 using integer division, so any trailing
            // one or two floats are not counted.
            int iCountOfTrackedPoints = FollowOuterEdge(point1WrapperFormat, point2WrapperFormat, points, points.Count() / 3, param);

            // The count from the tracking call sizes the buffer that the copy-out call fills, so
            // the two calls must run in this order.
            var trackedPointArrayFromDll = new double[iCountOfTrackedPoints * 3];

            if (GetFollowOuterEdgePoints(trackedPointArrayFromDll, iCountOfTrackedPoints) != iCountOfTrackedPoints)
            {
                return null;
            }

            List<Point3D> trackedPoints = new List<Point3D>(iCountOfTrackedPoints);
            // Unpacks the flat buffer one triple at a time; point i is at indices 3i, 3i+1 and
            // 3i+2.
            for (int i = 0; i < iCountOfTrackedPoints; i++)
            {
                trackedPoints.Add(new Point3D(trackedPointArrayFromDll[3 * i], trackedPointArrayFromDll[3 * i + 1], trackedPointArrayFromDll[3 * i + 2]));
            }
            return trackedPoints;
        }

        /// <summary>
        /// Mirrors the outer-edge method with the inner-edge tracker: it returns null when the
        /// copy-out count differs, and otherwise returns one Point3D per tracked triple.
        /// </summary>
        public List<Point3D> MpFeatureFittingInterface_FollowInnerEdge(APIFeatureBase point1, APIFeatureBase point2, float[] points, FollowInnerEdgeParams param)
        {
            FeatureDetails point1WrapperFormat = FeatureToFeatureDetails(point1);
            FeatureDetails point2WrapperFormat = FeatureToFeatureDetails(point2);

            // Integer division again turns the float array length into a point count, dropping any
            // incomplete trailing triple.
            int iCountOfTrackedPoints = FollowInnerEdge(point1WrapperFormat, point2WrapperFormat, points, points.Count() / 3, param);

            var trackedPointArrayFromDll = new double[iCountOfTrackedPoints * 3];

            if (GetFollowInnerEdgePoints(trackedPointArrayFromDll, iCountOfTrackedPoints) != iCountOfTrackedPoints)
            {
                return null;
            }

            List<Point3D> trackedPoints = new List<Point3D>(iCountOfTrackedPoints);
            for (int i = 0; i < iCountOfTrackedPoints; i++)
            {
                trackedPoints.Add(new Point3D(trackedPointArrayFromDll[3 * i], trackedPointArrayFromDll[3 * i + 1], trackedPointArrayFromDll[3 * i + 2]));
            }
            return trackedPoints;
        }

        /// <summary>
        /// point_in_representation_out must have at least as many entries as there are points;
        /// entry i receives the flag for the i-th point.
        /// </summary>
        public void FilterAlternateRepresentationPoints(AlternateRepresentationType ar,
                                       IEnumerable<HPS.Point> points,
                                       bool[] point_in_representation_out)
        {
            // Coordinates are laid out as x, y, z per point, so point i occupies indices 3i to
            // 3i+2 in the array sent to the native call.
            double[] points_dbl = new double[points.Count() * 3];
            byte[] pt_in_out = new byte[points.Count()];
            for (int i = 0; i < points.Count(); ++i)
            {
                points_dbl[i * 3 + 0] = points.ElementAt(i).x;
                points_dbl[i * 3 + 1] = points.ElementAt(i).y;
                points_dbl[i * 3 + 2] = points.ElementAt(i).z;
            }
            FilterAlternateRepresentation((int)ar, points_dbl, pt_in_out, points.Count());
            for (int i = 0; i < points.Count(); ++i)
            {
                // Any nonzero byte the native side wrote becomes true; a zero byte becomes false.
                point_in_representation_out[i] = pt_in_out[i] != 0;
            }
        }

        /// <summary>
        /// Sends the points in the same flat x, y, z layout the filter uses; the native result code
        /// is discarded, so this method reports no failure.
        /// </summary>
        public void CreateAlternateRepresentationIndex(AlternateRepresentationType ar,
                                                       IEnumerable<HPS.Point> points)
        {
            double[] points_dbl = new double[points.Count() * 3];
            for (int i = 0; i < points.Count(); ++i)
            {
                points_dbl[i * 3 + 0] = points.ElementAt(i).x;
                points_dbl[i * 3 + 1] = points.ElementAt(i).y;
                points_dbl[i * 3 + 2] = points.ElementAt(i).z;
            }
            CreateIndexForAlternateRepresentation((int)ar, points_dbl, points.Count());
        }

        /// <summary>
        /// point_in_representation_out needs at least as many entries as point_idxs has items;
        /// entry i is the flag for the i-th index given.
        /// </summary>
        public void SearchAlternateRepresentation(AlternateRepresentationType ar,
                                                  IEnumerable<int> point_idxs,
                                                  bool[] point_in_representation_out)
        {
            byte[] pt_in_out = new byte[point_idxs.Count()];
            // The indices are copied into an array once, and the byte buffer holds one flag per
            // index for the native side to fill.
            SearchAlternateRepresentationIndex((int)ar, point_idxs.ToArray(), pt_in_out, point_idxs.Count());
            for (int i = 0; i < point_idxs.Count(); ++i)
            {
                point_in_representation_out[i] = pt_in_out[i] != 0;
            }
        }

        /// <summary>
        /// Narrows center, normal, radius and stats to float for the native struct and stores the
        /// diameter as twice the radius; fields not set here, such as height, keep their default
        /// values.
        /// </summary>
        private static FeatureDetails FeatureToFeatureDetails(API.Globals.APIFeatureBase f)
        {
            FeatureDetails wrapperCell = new FeatureDetails()
            {
                centerX = (float)f.GetCenter().X,
                centerY = (float)f.GetCenter().Y,
                centerZ = (float)f.GetCenter().Z,
                directX = (float)f.GetNormal().X,
                directY = (float)f.GetNormal().Y,
                directZ = (float)f.GetNormal().Z,
                diameter = (float)f.GetRadius() * 2,
                rms = (float)f.FeatureDetails.RMS,
                maxDeviation = (float)f.FeatureDetails.MaximumDeviation
            };

            return wrapperCell;
        }

        /// <summary>
        /// Fits a circle inside the supplied plane: it builds a 2D frame on the plane, projects
        /// each point into it, fits a 2D circle and maps the center back to 3D. planeNormal must be
        /// unit length for the projection and the frame to hold.
        /// </summary>
        private FeatureDetails FitFeatureCircle(double[] points, int pSize, HPS.Point planeOrig, HPS.Vector planeNormal, FeatureDetails planeDetails, int fitType)
        {
            // planeOrig will be provided as the best-fit plane
            // planeNormal will be provided as the best-fit plane normal

            // fitting circle to plane

            FeatureDetails outputCircle = new FeatureDetails();
            // The circle normal is the plane normal, set up front so that it is present even on
            // the early return for non-best-fit types.
            outputCircle.directX = planeNormal.x;
            outputCircle.directY = planeNormal.y;
            outputCircle.directZ = planeNormal.z;

            // find appropriate x and y axes for the plane
            HPS.Vector yaxis, xaxis;
            // Builds two unit axes lying in the plane. With nz == 0 the formula below would divide
            // by zero, so the in-plane perpendicular (-ny, nx, 0) and the world Z axis are used
            // instead.
            if (planeNormal.z == 0)
            {
                xaxis = new HPS.Vector(-planeNormal.y, planeNormal.x, 0);
                yaxis = new HPS.Vector(0, 0, 1);
            }
            else
            {
                // (1, 0, -nx/nz) has a zero dot product with the normal (nx - nx), so it lies in
                // the plane. For the normal (0, 0, 1) this gives x = (1, 0, 0), and the cross
                // product below gives y = (0, 1, 0).
                xaxis = new HPS.Vector(1, 0, -planeNormal.x / planeNormal.z);
                xaxis = VisualizeGeometry.UnitVector(xaxis);
                // Cross product normal × xaxis, which is perpendicular to both and therefore a
                // second in-plane axis orthogonal to the first.
                yaxis = new HPS.Vector(planeNormal.y * xaxis.z - planeNormal.z * xaxis.y,
                                       planeNormal.z * xaxis.x - planeNormal.x * xaxis.z,
                                       planeNormal.x * xaxis.y - planeNormal.y * xaxis.x);
                yaxis = VisualizeGeometry.UnitVector(yaxis);
            }

            List<HPS.Point> ptOn3DPlane = new List<HPS.Point>();
            List<HPS.Point2D> ptIn2Dplane = new List<HPS.Point2D>();
            List<HPS.Vector> pt3dtoPlaneVector = new List<HPS.Vector>();

            double circleR, circleX, circleY;
            int circleIteration;

            // Points are narrowed to float as they are copied, so precision is lost before the
            // fit.
            for (int i = 0; i < pSize; i++)
            {
                ptOn3DPlane.Add(new HPS.Point((float)points[i * 3], (float)points[i * 3 + 1], (float)points[i * 3 + 2]));
            }

            for (int i = 0; i < ptOn3DPlane.Count; i++)
            {
                // calculating the information for points
                HPS.Vector tempDist = new HPS.Vector((ptOn3DPlane[i].x - planeOrig.x), (ptOn3DPlane[i].y - planeOrig.y),
                                                                        (ptOn3DPlane[i].z - planeOrig.z));

                // The signed distance of the point from the plane along the unit normal;
                // subtracting projDist times the normal leaves the in-plane offset pinp.
                float projDist = VisualizeGeometry.dot(tempDist, planeNormal);

                HPS.Vector projVec = new HPS.Vector(planeNormal.x * projDist, planeNormal.y * projDist, planeNormal.z * projDist);

                // calculation of new point in plane
                HPS.Vector pinp = tempDist - projVec;
                HPS.Point ptOnPlane = new HPS.Point(pinp.x + planeOrig.x, pinp.y + planeOrig.y, pinp.z + planeOrig.z);

                // The 2D coordinates are the dot products of the in-plane offset with each axis,
                // measured from planeOrig as the origin.
                HPS.Point2D pt2dPlane = new HPS.Point2D((pinp.x * xaxis.x) + (pinp.y * xaxis.y) + (pinp.z * xaxis.z), (pinp.x * yaxis.x) + (pinp.y * yaxis.y) + (pinp.z * yaxis.z));

                ptIn2Dplane.Add(pt2dPlane);

                // The out-of-plane offset vector is kept for each point so that CircleRms can
                // include each point's distance from the plane.
                pt3dtoPlaneVector.Add(projVec);
            }

            // fitting 2D circle points
            if (fitType == (int)FittingType.BestFit)
            {
                // fitting using Chernov's code
                CircleTubinFit2D(ptIn2Dplane, out circleR, out circleX, out circleY, out circleIteration);
            }
            else
            {
                // Any fit type other than best-fit returns a circle with only its normal set;
                // center, diameter and RMS keep their default values.
                return outputCircle;
            }

            outputCircle.diameter = (float)circleR * 2;
            // Maps the 2D center back to 3D as planeOrig + circleX·xaxis + circleY·yaxis, the
            // inverse of the projection above.
            outputCircle.centerX = planeOrig.x + (xaxis.x * (float)circleX) + (yaxis.x * (float)circleY);
            outputCircle.centerY = planeOrig.y + (xaxis.y * (float)circleX) + (yaxis.y * (float)circleY);
            outputCircle.centerZ = planeOrig.z + (xaxis.z * (float)circleX) + (yaxis.z * (float)circleY);
            // The RMS is measured in the 2D frame, combined with each point's own out-of-plane
            // offset.
            outputCircle.rms = (float)CircleRms(ptIn2Dplane, new HPS.Point2D((float)circleX, (float)circleY), circleR, pt3dtoPlaneVector);

            return outputCircle;
        }

        /// <summary>
        /// Algebraic circle fit: centre the points, build moments, find a root of a cubic
        /// characteristic polynomial by Newton's method, then solve for the center offset. Example:
        /// (1,0), (-1,0), (0,1), (0,-1) give A0 = 0, so Newton stops at once with x = 0, det =
        /// 0.25, center (0,0), radius 1 and iteration count 0. An empty list makes every mean 0/0 =
        /// NaN, and all outputs become NaN.
        /// </summary>
        private void CircleTubinFit2D(List<HPS.Point2D> allPts2, out double circleR, out double circleX, out double circleY, out int circleIteration)
        {
            // Chernov's code - least squares fitting for a circle
            int i;
            // Upper bound on Newton steps; the loop also stops earlier, as described below.
            int IterMax = 99;
            double Mx = 0.0, My = 0.0;
            // computing means
            foreach (HPS.Point2D pt2d in allPts2)
            {
                Mx += pt2d.x;
                My += pt2d.y;
            }
            // Moments are taken about the centroid so that the sums stay small, which keeps
            // rounding error down before they are squared.
            Mx /= allPts2.Count;
            My /= allPts2.Count;
            // double-precision here because poor accuracy might be due to coordinates that are in small numbers
            double Mz, Mxy, Mxx, Myy, Mxz, Myz, Mzz, xi, yi, Zi;
            Mxx = Myy = Mxy = Mxz = Myz = Mzz = 0.0;
            // Zi is the squared distance of each centred point from the centroid; the moments mix
            // it with x and y for the polynomial coefficients.
            for (i = 0; i < allPts2.Count; i++)
            {
                xi = allPts2[i].x - Mx;
                yi = allPts2[i].y - My;
                Zi = (xi) * (xi) + (yi) * (yi);

                Mxy += xi * yi;
                Mxx += xi * xi;
                Myy += yi * yi;
                Mxz += xi * Zi;
                Myz += yi * Zi;
                Mzz += Zi * Zi;
            }
            Mxx /= allPts2.Count;
            Myy /= allPts2.Count;
            Mxy /= allPts2.Count;
            Mxz /= allPts2.Count;
            Myz /= allPts2.Count;
            Mzz /= allPts2.Count;
            // computing coefficients of the characteristic polynomial

            Mz = Mxx + Myy;
            double Cov_xy, Var_z, A3, A2, A1, A0,
            A22, A33;
            // Cov_xy is the determinant of the 2×2 covariance and Var_z the variance of Zi; they
            // feed the cubic A3·x³ + A2·x² + A1·x + A0.
            Cov_xy = Mxx * Myy - Mxy * Mxy;
            Var_z = Mzz - Mz * Mz;
            A3 = 4 * Mz;
            A2 = -3 * Mz * Mz - Mzz;
            A1 = Var_z * Mz + 4 * Cov_xy * Mz - Mxz * Mxz - Myz * Myz;
            A0 = Mxz * (Mxz * Myy - Myz * Mxy) + Myz * (Myz * Mxx - Mxz * Mxy) - Var_z * Cov_xy;
            A22 = A2 + A2;
            A33 = A3 + A3 + A3;


            // finding the root of the characteristic polynomial
            // using Newton's method starting at x=0

            // (should theoretically always converge, and it does
            // unless the rounding error is too big, e.g., when x is too close to 0)

            double x = 0.0;
            // y starts as the polynomial's value at x = 0, which is A0; A22 and A33 are 2·A2 and
            // 3·A3, so yprime is the derivative.
            double y = A0, yprime;
            for (i = 0; i < IterMax; i++)
            {
                yprime = A1 + x * (A22 + A33 * x);
                double xnew = x - y / yprime;
                // Stops when the step no longer changes x, or when dividing by a zero derivative
                // gives infinity or NaN; x then keeps its last good value.
                if ((xnew == x) || double.IsInfinity(xnew) || double.IsNaN(xnew))
                    break;
                double ynew = A0 + xnew * (A1 + xnew * (A2 + xnew * A3));
                // Stops if the step does not reduce |y|, so the accepted root never moves away
                // from a smaller residual.
                if (Math.Abs(ynew) >= Math.Abs(y))
                    break;
                x = xnew; y = ynew;
            }
            // computing paramters of the fitting circle
            double det = x * x - x * Mz + Cov_xy;

            // Solves the 2×2 linear system for the center offset from the centroid; det is 0 when
            // the points are collinear, and the division then gives infinity or NaN.
            double Cx = (Mxz * (Myy - x) - Myz * Mxy) / det / 2.0;
            double Cy = (Myz * (Mxx - x) - Mxz * Mxy) / det / 2.0;

            // assembling the output
            circleX = Cx + Mx;
            circleY = Cy + My;
            // The radius comes from the offset and Mz, which is the mean squared distance from the
            // centroid; the offset is added back to the centroid for the center.
            circleR = Math.Sqrt(Cx * Cx + Cy * Cy + Mz);
            // Reports how many Newton steps were taken, which is 0 when the first step was
            // rejected or made no change.
            circleIteration = i;
        }

        /// <summary>
        /// RMS over all points of the 3D deviation. Each term combines the in-plane radial error
        /// with that point's distance from the plane, so toPlaneVector must line up index by index
        /// with allPts2.
        /// </summary>
        private double CircleRms(List<HPS.Point2D> allPts2, HPS.Point2D center2D, double circleR, List<HPS.Vector> toPlaneVector)
        {
            // calculate the root mean square of the circle
            double RSS = 0, RMS;
            double Xa, Ya;
            for (int i = 0; i < allPts2.Count; i++)
            {
                // In-plane radial error, which is negative for points inside the circle; squaring
                // below makes its sign irrelevant.
                Xa = (float)(Math.Sqrt(((allPts2[i].x - center2D.x) * (allPts2[i].x - center2D.x)) + ((allPts2[i].y - center2D.y) * (allPts2[i].y - center2D.y))) - circleR);
                // Combines the radial error with the length of the out-of-plane vector. For
                // example, a radial error of 3 and an offset of length 4 give 5.
                Ya = Convert.ToSingle(Math.Sqrt((Xa * Xa) + (toPlaneVector[i].x * toPlaneVector[i].x) + (toPlaneVector[i].y * toPlaneVector[i].y) + (toPlaneVector[i].z * toPlaneVector[i].z)));
                RSS += (Ya * Ya);
            }
            // Divides by the point count, so an empty list gives 0/0 = NaN.
            RMS = Math.Sqrt(RSS / allPts2.Count);

            return RMS;
        }
        private double MpInterfaceCircleRms(double[] points, int pSize, FeatureDetails fittedCircle)
        {
            List<HPS.Point> originalPoints = new List<HPS.Point>();
            List<double> distances = new List<double>();
            for (int i = 0; i < pSize; i++)
            {
                originalPoints.Add(new HPS.Point((float)points[i * 3], (float)points[i * 3 + 1], (float)points[i * 3 + 2]));
            }

            foreach (Point p in originalPoints)
            {
                Vector new_vec = new Vector((float)(p.x - fittedCircle.centerX), (float)(p.y - fittedCircle.centerY), (float)(p.z - fittedCircle.centerZ));

                // first calculate the distance of this point from the plane
                float dst1 = VisualizeGeometry.CalDistanceToPlane(fittedCircle, p);
                // calculate the vector in the direction of the plane normal
                Vector vec1 = new Vector((float)(dst1 * fittedCircle.directX), (float)(dst1 * fittedCircle.directY), (float)(dst1 * fittedCircle.directZ));

                // subtract planenormalvector from Ci to get the remaining vector
                Vector vec2 = new Vector(vec1.x - new_vec.x, vec1.y - new_vec.y, vec1.z - new_vec.z);
                // length of this vector is deviation from circle in that plane
                double dst2 = vec2.Length();
                // ^2 of both will be the deviation from circle feature
                distances.Add(Math.Sqrt((dst1 * dst1) + (Math.Pow(dst2 - ((fittedCircle.diameter) / 2), 2))));
            }

            // root mean square of the sum
            double rms = 0;
            foreach (double d in distances)
            {
                rms += Math.Pow(d, 2);
            }
            rms = Math.Sqrt(rms / (distances.Count()));

            return (float)rms;
        }

        /// <summary>
        /// Reads the native center and direction fields as the two end points of the cylinder axis.
        /// For Ci = (0,0,0) and Di = (0,0,10), the result is height 10, center (0,0,5) and axis
        /// (0,0,1).
        /// </summary>
        private void ProcessCylinderInfo(ref FeatureDetails cylinderInfo, double[] points, int pSize)
        {
            // finding cylinder axis - from hoops - process data into coordinate information
            // Ci -> Xi, Di -> Xj
            List<HPS.Point> originalPoints = new List<HPS.Point>();
            List<double> distances = new List<double>();
            for (int i = 0; i < pSize; i++)
            {
                originalPoints.Add(new HPS.Point((float)points[i * 3], (float)points[i * 3 + 1], (float)points[i * 3 + 2]));
            }

            // Di is built from the direction fields as a point rather than as a vector, because
            // those fields hold the second axis end point here.
            HPS.Point Ci = new HPS.Point(cylinderInfo.centerX, cylinderInfo.centerY, cylinderInfo.centerZ);
            HPS.Point Di = new HPS.Point(cylinderInfo.directX, cylinderInfo.directY, cylinderInfo.directZ);

            // height of cylcinder = between two points X(s_i, s_j) and D(s_i, s_j)
            cylinderInfo.height = VisualizeGeometry.CalPointDistance(Ci, Di);

            // cylinder coordinates update
            cylinderInfo.centerX = (Ci.x + Di.x) / 2;
            cylinderInfo.centerY = (Ci.y + Di.y) / 2;
            cylinderInfo.centerZ = (Ci.z + Di.z) / 2;

            // cylinder axis - storing unit vectors only
            HPS.Vector va = VisualizeGeometry.UnitVector((new HPS.Vector(Di.x - Ci.x, Di.y - Ci.y, Di.z - Ci.z)));
            // The stored direction becomes the unit vector from Ci to Di, which replaces the end
            // point held there before.
            cylinderInfo.directX = va.x;
            cylinderInfo.directY = va.y;
            cylinderInfo.directZ = va.z;

            // calculate RMS = distance - circle radius [in the orthogonal plane of centerline to center]
            // d = |(x1 - x0) - ((x1 - x0) . ((x2 - x1) / |x2 - x1|))((x2 - x1) / |x2 - x1|)|
            // where Co = x0 [center of sphere], x1 = Ci, x2 = Di

            // all points p1, p2, p3 .... pn
            //For every point find distance from center of cylinder to the point and subtract from diameter - square of it is RMS cylinder value
            foreach (HPS.Point p in originalPoints)
            {
                // Offset of the point from the new center. Its dot product with the unit axis
                // gives the part along the axis.
                HPS.Vector va1 = new HPS.Vector((float)(p.x - cylinderInfo.centerX), (float)(p.y - cylinderInfo.centerY), (float)(p.z - cylinderInfo.centerZ));
                // This is the projection length along the axis, so |offset|² minus its square is
                // the squared distance from the axis, by Pythagoras.
                double magnitude = va1.x * cylinderInfo.directX + va1.y * cylinderInfo.directY + va1.z * cylinderInfo.directZ;
                // The per-point error is |radius - distance to axis|. With diameter 4, a point at
                // (3,0,5) on the example axis lies 3 from the axis, which gives an error of 1.
                distances.Add(Math.Abs((cylinderInfo.diameter / 2) -
                          Math.Sqrt(Math.Pow(va1.x, 2) + Math.Pow(va1.y, 2) + Math.Pow(va1.z, 2) - Math.Pow(magnitude, 2))
                          ));
            }
            // root mean square of the sum
            double rms = 0;
            foreach (double d in distances)
            {
                rms += Math.Pow(d, 2);
            }
            // Divides by the number of points, so an empty input gives NaN for the RMS.
            rms = Math.Sqrt(rms / (distances.Count()));

            cylinderInfo.rms = (float)rms;
        }
        /// <summary>
        /// Reads the native direction fields as a vector from the center; its length becomes the
        /// height and it is then normalised. For example, direction (0,0,4) gives height 4 and
        /// direction (0,0,1).
        /// </summary>
        private void ProcessConeInfo(ref FeatureDetails coneInfo, double[] points, int pSize)
        {
            // finding cone axis - from hoops - process data into coordinate information
            // Ci -> Xi, Di -> Xj
            List<HPS.Point> originalPoints = new List<HPS.Point>();
            List<float> distances = new List<float>();
            for (int i = 0; i < pSize; i++)
            {
                originalPoints.Add(new HPS.Point((float)points[i * 3], (float)points[i * 3 + 1], (float)points[i * 3 + 2]));
            }

            HPS.Point Ci = new HPS.Point(coneInfo.centerX, coneInfo.centerY, coneInfo.centerZ);
            // Di is the center moved by the direction vector, so the distance from Ci to Di equals
            // the length of that vector.
            HPS.Point Di = new HPS.Point(coneInfo.directX + coneInfo.centerX, coneInfo.directY + coneInfo.centerY, coneInfo.directZ + coneInfo.centerZ);

            // height of cone = between two points X(s_i, s_j) and D(s_i, s_j)
            coneInfo.height = VisualizeGeometry.CalPointDistance(Ci, Di);

            // cone axis
            HPS.Vector va = VisualizeGeometry.UnitVector((new HPS.Vector(coneInfo.directX, coneInfo.directY, coneInfo.directZ)));
            // Stores a unit axis; the center is left as the native fit returned it.
            coneInfo.directX = va.x;
            coneInfo.directY = va.y;
            coneInfo.directZ = va.z;
        }

        public bool ProjectFeature_PointsToPlaneFunc(double[] pointsrc, int psize, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.Out] double[] pointdest)
        {
            double[] norm_vec = new double[3] { 0, 0, 0 };
            double[] cent_vec = new double[3] { 0, 0, 0 };

            return ProjectFeature_PointsToPlane(pointsrc, psize, cent_vec, norm_vec, pointdest);
        }

        /// <summary>
        /// Fits only features whose type is Edge; for any other type it returns false without
        /// calling the native side.
        /// </summary>
        public bool FitEdgesOldFittingCode(float[] points, int pSize, EdgeFeature feature)
        {
            bool bStatus = false;
            // One byte per point for the native side to flag points; the flags are not read after
            // the call.
            byte[] points_on_the_edge_based = new byte[pSize];
            try
            {
                if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Edge)
                {
                    FeatureDetails featureDetails = new FeatureDetails();
                    // The native call fills featureDetails through ref; only the bool it returns
                    // decides whether the feature is updated.
                    bStatus = FitEdges(points, pSize, (int)feature.EdgeFeatureType, (int)feature.FeatureDetails.FeatureFittingType, (float)feature.FeatureProperties.OutlierRejection, points_on_the_edge_based, ref featureDetails);
                    if (bStatus)
                    {
                        // Writes the fitted center, direction, height and width back onto the
                        // feature.
                        feature.UpdateFeature(new Point3D(featureDetails.centerX, featureDetails.centerY, featureDetails.centerZ),
                                              new SpatialVector3d(featureDetails.directX, featureDetails.directY, featureDetails.directZ),
                                              featureDetails.height, featureDetails.width);
                        // Stores RMS and maximum deviation, with 0 passed as the middle statistic.
                        feature.UpdateFeatureStats(featureDetails.rms, 0, featureDetails.maxDeviation);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown; the return value is whatever bStatus
                // held when the exception occurred, so it can be true if the update after a
                // successful native fit threw.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return bStatus;
        }
    }
}
