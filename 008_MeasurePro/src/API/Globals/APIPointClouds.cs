/*
 * Keeps a point cloud as a list of PointInPointCloud objects and exposes it in the shapes that the
 * rest of the program consumes: 2D arrays, Point3 arrays or lists, and filter value lists. Several
 * constructors and the Append/Update methods fill Points, and each of them clears
 * IsPointCloudUpdated. That flag marks the min/max ranges cached in PointCloudDetails as stale, so
 * the next GetMinValue, GetMaxValue or GetDataByFilter call rebuilds them in
 * UpdatePointCloudDetails through a converted copy of the cloud. Export methods use
 * IsNormalCalculated to decide whether normal columns are filled. The frame methods move the
 * points in place, and MirrorPointClouds keeps its state in Mirrored and MirroredPlane. Nearly
 * every method catches and logs its own exceptions and then returns a neutral value such as -1,
 * null, 0 or an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using System.Windows.Controls;
using System.Windows;
using MeasurePro.Hoops;
using CapVector3D = MeasurePro.Wrappers.Vector3;
using MeasurePro.Models;
namespace API.Globals
{
    /// <summary>
    /// The class is marked Serializable, but the backing fields of Points and PointsLineCounts are
    /// excluded. After binary deserialization both are null until a method or caller assigns them,
    /// while the flags, colors and names are restored.
    /// </summary>
    [Serializable]
    public class APIPointClouds : IDisposable, IAPIDataType, IReportable
    {
        /// <summary>
        /// Holds the live point list. Most methods read it without a null check, so any code path
        /// that leaves it null (the parameterless constructor, Dispose, deserialization) makes
        /// those methods fail into their catch blocks. Append, Size and CheckIfPointCloudHasNormals
        /// test for null first.
        /// </summary>
        [field: NonSerialized]
        public List<PointInPointCloud> Points { get; set; }
        /// <summary>
        /// Each Append call adds either one entry equal to the number of appended points or the
        /// caller's own list of counts. The constructors and the copy constructor start it empty.
        /// </summary>
        [field: NonSerialized]
        public List<int> PointsLineCounts { get; set; } //Used to find out which point is new if new portion of point cloud is streamed
        /// <summary>
        /// Controls whether GetPosition, the Point3 exporters and
        /// GetPositionAndDirectionVectorInPoint3List write normal columns. When it is false those
        /// columns stay at their zero or default values.
        /// </summary>
        public bool IsNormalCalculated { get; private set; }
        public bool IsNormalShownInViz { get; set; }
        /// <summary>
        /// True only after UpdatePointCloudDetails has filled PointCloudDetails for the current
        /// points. Every mutator sets it back to false, so the next range query recomputes the
        /// ranges.
        /// </summary>
        public bool IsPointCloudUpdated { get; private set; }
        /// <summary>
        /// Set only by UpdateIncidentAngles, after angles have been written into each point's
        /// PointFilterDetails.
        /// </summary>
        public bool IsIncidentAnglesCalculated { get; private set; }
        /// <summary>
        /// AppendPointClouds and both UpdatePointClouds overloads reset this to None after
        /// replacing data. Append does not reset it.
        /// </summary>
        public FilterDataType HeatMapFilter { get; set; }
        public bool ColorEnabled { get; set; }
        public PointColor DisplayColor { get; set; }
        /// <summary>
        /// Reference color for the Color filter. GetDataByFilter measures each point's
        /// ColorDistance against it, and GetMaxValue derives the upper bound of that filter from
        /// its channels.
        /// </summary>
        public PointColor FilterReferenceColor { get; set; }
        public PointCloudType pointCloudType { get; set; }
        /// <summary>
        /// Read by GetPositionAndDirectionVectorInPoint3List to choose between exporting stored
        /// coordinates and exporting them through InversePoint and InverseRotateNormals for
        /// InstrumentName.
        /// </summary>
        public bool InLaserTrackerFrame { get; set; }
        public bool IsNormalDirectionVectorsAvailable { get; set; }
        public NormalLinesDisplaySettings NormalLinesDisplaySettings { get; set; }

        public InstrumentType InstrumentType { get; set; }
        public PointCloudGeneratedInstrument PointCloudGeneratedInstrument { get; set; }
        /// <summary>
        /// MirrorPointClouds stores the last plane here and flips Mirrored on each in-place mirror.
        /// A call with a null plane reuses this stored plane.
        /// </summary>
        public Plane3d MirroredPlane { get; set; }
        public bool Mirrored { get; set; }
        public bool WasEdited { get; set; }
        public bool IsSavedInProject { get; set; }



        /// <summary>
        /// The property initializers run before any constructor body, so these strings are empty
        /// and PointCloudDetails exists even when a constructor fails early in its try block.
        /// </summary>
        public string DevicePositionName { get; set; } = string.Empty;
        public string AlignmentFrameName { get; set; } = string.Empty;
        /// <summary>
        /// Caches per-axis, intensity, distance and incident angle minima and maxima, plus a
        /// DirectionVector. The ranges are valid only while IsPointCloudUpdated is true.
        /// </summary>
        public PointCloudDetails PointCloudDetails { get; set; } = new PointCloudDetails();
        public FeatureNominalType FeatureNominalType { get; set; } = FeatureNominalType.Nominal;
        public string InstrumentName { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public bool IsVisible { get; set; } = true;


        /* Copy Constructor */
        public APIPointClouds(APIPointClouds rhs)
        {
            // Deep copy of another cloud. Each point goes through the PointInPointCloud copy
            // constructor, so converting or editing the copy's points does not alter rhs.Points.
            // UpdatePointCloudDetails relies on this. If rhs.Points is null the copy's Points also
            // stays null. The copy gets a new empty PointsLineCounts instead of rhs's count
            // history.
            try
            {
                //Copy existing point
                if (rhs.Points != null)
                {
                    Points = rhs.Points.Select(pt => new PointInPointCloud(pt)).ToList();
                }

                //Copy Line Counts
                PointsLineCounts = new List<int>();

                //Copy all the data members
                DisplayName = rhs.DisplayName;
                // IsPointCloudUpdated is carried over, but PointCloudDetails is a new instance
                // that receives only DirectionVector below. Its min/max fields therefore keep the
                // defaults of a new PointCloudDetails.
                IsNormalCalculated = rhs.IsNormalCalculated;
                IsNormalShownInViz = rhs.IsNormalShownInViz;
                IsPointCloudUpdated = rhs.IsPointCloudUpdated;
                IsIncidentAnglesCalculated = rhs.IsIncidentAnglesCalculated;
                HeatMapFilter = rhs.HeatMapFilter;
                ColorEnabled = rhs.ColorEnabled;
                DisplayColor = rhs.DisplayColor;
                FilterReferenceColor = rhs.FilterReferenceColor;
                pointCloudType = rhs.pointCloudType;
                InLaserTrackerFrame = rhs.InLaserTrackerFrame;
                DevicePositionName = rhs.DevicePositionName;
                AlignmentFrameName = rhs.AlignmentFrameName;
                // Only the direction vector is taken from rhs.PointCloudDetails, and it is
                // assigned as is rather than through a Vector3D copy.
                PointCloudDetails.DirectionVector = rhs.PointCloudDetails.DirectionVector;
                DisplayName = rhs.DisplayName;
                IsVisible = rhs.IsVisible;
                WasEdited = rhs.WasEdited;
                IsSavedInProject = rhs.IsSavedInProject;
                DevicePositionName = rhs.DevicePositionName;
                AlignmentFrameName = rhs.AlignmentFrameName;
                this.FeatureNominalType = rhs.FeatureNominalType;
                // Display settings for normal lines come from the global visualize settings, not
                // from rhs, so a copy follows the current application setting.
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
                this.IsNormalDirectionVectorsAvailable = rhs.IsNormalDirectionVectorsAvailable;
                // The plane is duplicated through the Plane3d constructor only when one exists.
                // Otherwise MirroredPlane stays null, which is what MirrorPointClouds tests for.
                if (rhs.MirroredPlane != null)
                    this.MirroredPlane = new Plane3d(rhs.MirroredPlane);
                this.Mirrored = rhs.Mirrored;
                this.InstrumentName = rhs.InstrumentName;
                this.PointCloudGeneratedInstrument = rhs.PointCloudGeneratedInstrument;
                // A null InstrumentName on rhs becomes an empty string, so later string use such
                // as logging and the InstrumentName-based utility calls receives a non-null value.
                if (string.IsNullOrEmpty(rhs.InstrumentName))
                    this.InstrumentName = string.Empty;
                else
                    this.InstrumentName = rhs.InstrumentName;
            }
            catch (Exception e)
            {
                // A failure part way through leaves the remaining members at their initializer or
                // default values. The object is still returned to the caller and only the log
                // shows the failure.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        // Default constructor - creates an empty point cloud

        public APIPointClouds()
        {
            // Creates a cloud with Points set to null, not an empty list. Until a caller assigns a
            // list, Append and both Append overloads return -1, Size returns 0 and most other
            // methods fail into their catch blocks.
            try
            {
                Points = null;
                //Initialize line count
                PointsLineCounts = new List<int>();

                DisplayName = "";
                IsNormalCalculated = false;
                IsPointCloudUpdated = false;
                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);
                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public APIPointClouds(List<PointInPointCloud> points)
        {
            try
            {
                // The empty list is the result for a null argument. A non-null argument replaces
                // it with per-point copies, so later edits to the caller's list or points do not
                // affect this cloud.
                Points = new List<PointInPointCloud>();

                if (points != null)
                {
                    Points = points.Select(pt => new PointInPointCloud(pt)).ToList();
                }

                //Initialize line count
                PointsLineCounts = new List<int>();

                IsNormalCalculated = false;
                IsPointCloudUpdated = false;
                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);
                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public APIPointClouds(List<PointInPointCloud> points, string name)
        {
            try
            {
                Points = new List<PointInPointCloud>();
                // Unlike the other list constructors, this one copies only the list and does not
                // call the PointInPointCloud copy constructor for each point. A null points
                // argument throws inside the try, so PointsLineCounts and the remaining members
                // are never assigned.
                Points = points.ToList();
                //Initialize line count
                PointsLineCounts = new List<int>();


                DisplayName = name;
                IsNormalCalculated = false;
                IsPointCloudUpdated = false;
                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);
                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Accepts either a List&lt;PointInPointCloud&gt;, whose points are copied, or a Point3
        /// array, whose points are converted. Any other runtime type, and null, leave Points as an
        /// empty list. isnormalpresent becomes IsNormalCalculated directly and is not checked
        /// against the data.
        /// </summary>
        public APIPointClouds(object points, string name, bool isnormalpresent)
        {
            try
            {
                Points = new List<PointInPointCloud>();
                if (points != null)
                {
                    // The type tests run in this order. A List is matched before the array case,
                    // and an object of any other type falls through both without an error.
                    if (points is List<PointInPointCloud>)
                    {
                        List<PointInPointCloud> ptsTemp = (List<PointInPointCloud>)points;
                        Points = ptsTemp.Select(pt => new PointInPointCloud(pt)).ToList();
                    }
                    else if (points is MeasurePro.Wrappers.Point3[])
                    {
                        MeasurePro.Wrappers.Point3[] pts = (MeasurePro.Wrappers.Point3[])points;

                        // The lock uses the list instance that was just created, which no other
                        // code can hold yet. The conversion is still done under the same lock
                        // pattern used by Append.
                        lock (Points)
                        {
                            foreach (MeasurePro.Wrappers.Point3 pt in pts)
                            {
                                Points.Add(new PointInPointCloud(pt));
                            }
                        }
                    }
                }

                //Initialize line count
                PointsLineCounts = new List<int>();

                DisplayName = name;
                // The caller asserts whether the points already carry normals. The exporters then
                // trust this flag when deciding whether to read NormalVector.
                IsNormalCalculated = isnormalpresent;
                IsPointCloudUpdated = false;

                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);
                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public APIPointClouds(List<PointInPointCloud> points, string name, bool isnormalpresent)
        {
            try
            {
                Points = new List<PointInPointCloud>();
                if (points != null)
                {
                    Points = points.Select(pt => new PointInPointCloud(pt)).ToList();
                }
                //Initialize line count
                PointsLineCounts = new List<int>();

                DisplayName = name;
                IsNormalCalculated = isnormalpresent;
                IsPointCloudUpdated = false;
                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);
                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds one PointInPointCloud per Point3 in array order. A null array throws in the
        /// foreach, and the catch leaves PointsLineCounts null and the other members unset.
        /// </summary>
        public APIPointClouds(MeasurePro.Wrappers.Point3[] points, string name, bool isnormalpresent)
        {
            try
            {
                Points = new List<PointInPointCloud>();
                lock (Points)
                {
                    // Array order becomes list order. The index-based methods such as
                    // GetPointByIndex and DeletePointsByIndex therefore use the same positions as
                    // the source array.
                    foreach (MeasurePro.Wrappers.Point3 pt in points)
                    {
                        Points.Add(new PointInPointCloud(pt));
                    }
                }

                //Initialize line count
                PointsLineCounts = new List<int>();

                DisplayName = name;
                IsNormalCalculated = isnormalpresent;
                IsPointCloudUpdated = false;
                DevicePositionName = "";
                AlignmentFrameName = "";
                ColorEnabled = false;
                HeatMapFilter = FilterDataType.None;
                FilterReferenceColor = new PointColor(0, 0, 0);
                PointCloudDetails.DirectionVector = new Vector3D(0, 0, 0);

                this.FeatureNominalType = FeatureNominalType.Nominal;
                NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // Appending new points to pointcloud
        public int AppendPointClouds(List<PointInPointCloud> points, bool isNormalCalculated = false)
        {
            // Adds the given point objects themselves, not copies, so the caller's instances
            // become part of this cloud. PointsLineCounts is not updated here, unlike Append, and
            // there is no null check on Points or points. Returns 0 on success and -1 after a
            // logged exception.
            try
            {
                lock (Points)
                {
                    Points.AddRange(points);
                }

                IsNormalCalculated = isNormalCalculated;
                // Clearing the flag makes the next GetMinValue, GetMaxValue or GetDataByFilter
                // call rebuild the ranges so they include the appended points.
                IsPointCloudUpdated = false;

                // The heat map filter is reset so that no filter stays active on ranges computed
                // for the old data.
                HeatMapFilter = FilterDataType.None;
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return -1;
        }

        // Update the existing point cloud
        public int UpdatePointClouds(List<PointInPointCloud> points, bool isNormalCalculated = false)
        {
            // Replaces the whole cloud with copies of points. The current list is emptied first. A
            // null points argument leaves the cloud empty rather than unchanged. Returns 0, or -1
            // after a logged exception.
            try
            {
                Points.Clear();

                lock (Points)
                {
                    if (points != null)
                    {
                        // Points now refers to a new list of copied points, so a reference to the
                        // old list obtained earlier (for example through GetAllData) sees an empty
                        // list afterwards.
                        Points = points.Select(pt => new PointInPointCloud(pt)).ToList();
                    }
                }

                IsNormalCalculated = isNormalCalculated;
                IsPointCloudUpdated = false;

                HeatMapFilter = FilterDataType.None;
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// Same replacement for Point3 input, but here the existing list object is reused and
        /// refilled in array order. A null array throws after the clear, so the cloud is left empty
        /// and -1 is returned.
        /// </summary>
        public int UpdatePointClouds(MeasurePro.Wrappers.Point3[] points, bool isNormalCalculated = false)
        {
            try
            {
                Points.Clear();


                lock (Points)
                {
                    foreach (MeasurePro.Wrappers.Point3 pt in points)
                    {
                        Points.Add(new PointInPointCloud(pt));
                    }
                }

                IsNormalCalculated = isNormalCalculated;
                IsPointCloudUpdated = false;

                HeatMapFilter = FilterDataType.None;
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// Recomputes each point's distance and incident angle in the active coordinate frame and
        /// then refreshes the cached ranges. It does nothing when IsPointCloudUpdated is false,
        /// because in that case the next range query calls UpdatePointCloudDetails itself.
        /// </summary>
        public void ReupdatePointCloudDetailsIfUpdated()
        {
            try
            {
                // Only a cloud whose ranges were already computed needs a refresh, for example
                // after the active coordinate frame has changed.
                if (!IsPointCloudUpdated)
                {
                    return;
                }

                Points.ForEach(val =>
                {
                    PointInPointCloud val_copied = new PointInPointCloud(val);
                    // The conversion must come before CalculateDistance and CalculateIncidentAngle
                    // so that both values come from coordinates in the active frame. It runs on a
                    // copy, so val keeps its stored coordinates and only its PointFilterDetails is
                    // replaced.
                    val_copied.ConvertToCoord(TreeModel.ActiveCoordinateFrame);
                    val_copied.CalculateDistance();
                    val_copied.CalculateIncidentAngle();
                    val.PointFilterDetails = new PointFilterDetails(val_copied.PointFilterDetails);
                });
                // The filter details now exist on the first point, so UpdatePointCloudDetails
                // skips its own recalculation and only rebuilds the min/max values from them.
                UpdatePointCloudDetails();
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // This method forces the update of various filter details related to incident angle, point coordinates, intensity, etc
        private void UpdatePointCloudDetails()
        {
            // Rebuilds every range in PointCloudDetails and then sets IsPointCloudUpdated. The
            // coordinate ranges come from a deep copy moved to the active coordinate frame.
            // Intensity, distance and angle ranges come from the stored points. If an exception
            // occurs the flag keeps its previous value, so the rebuild is attempted again on the
            // next query.
            try
            {
                //Copy into new point cloud and update it to coordinate frame. Doing this beacuse we directly copy original point cloud and update it to coordinate frame it will cause issuses.
                if (Points.Count < 1)
                {
                    // Min and Max would throw on an empty sequence, so an empty cloud returns
                    // early and its ranges keep their old values with the flag false.
                    IsPointCloudUpdated = false;
                    return;
                }

                // The copy constructor gives pt its own point objects, so UpdatePointCloudsToCoord
                // below converts those and not this.Points.
                APIPointClouds pt = new APIPointClouds(this);
                
                pt.UpdatePointCloudsToCoord(TreeModel.ActiveCoordinateFrame);

                // Example: three points whose converted X values are 4, -2 and 7 give x_min_ = -2
                // and x_max_ = 7. The values are in the active coordinate frame, not in the stored
                // frame.
                PointCloudDetails.x_min_ = pt.Points.Min(val => val.CoordinatePoint.X);
                PointCloudDetails.x_max_ = pt.Points.Max(val => val.CoordinatePoint.X);

                PointCloudDetails.y_min_ = pt.Points.Min(val => val.CoordinatePoint.Y);
                PointCloudDetails.y_max_ = pt.Points.Max(val => val.CoordinatePoint.Y);

                PointCloudDetails.z_min_ = pt.Points.Min(val => val.CoordinatePoint.Z);
                PointCloudDetails.z_max_ = pt.Points.Max(val => val.CoordinatePoint.Z);

                // Only the first point is checked. The intensity range is computed only when that
                // point has PointExtraDetails, and the code then expects every point to have them.
                if (Points[0].PointExtraDetails != null)
                {
                    PointCloudDetails.intensity_min_ = Points.Min(val => val.PointExtraDetails.Intensity);
                    PointCloudDetails.intensity_max_ = Points.Max(val => val.PointExtraDetails.Intensity);
                }

                //Check if we have the distance and incident angle details in the points. It will not be present in case of streaming mode.
                if (Points[0].PointFilterDetails == null)
                {
                    //Calculate Distance and anddle for all the point and put it in pointfilter
                    Points.ForEach(val =>
                    {
                        PointInPointCloud val_copied =  new PointInPointCloud(val);

                        // First calculate distance
                        val_copied.CalculateDistance();

                        // Second calculate angle
                        val_copied.CalculateIncidentAngle();

                        // Put it back in pointfilter
                        val.PointFilterDetails = new PointFilterDetails(val_copied.PointFilterDetails);
                    });
                }
                // By this point the first point's PointFilterDetails is non-null, either given or
                // computed above. The Min and Max calls then read Distance and IncidentAngle from
                // every point.
                PointCloudDetails.distance_min_ = Convert.ToDouble(Points.Min(val => val.PointFilterDetails.Distance));
                PointCloudDetails.distance_max_ = Convert.ToDouble(Points.Max(val => val.PointFilterDetails.Distance));
                PointCloudDetails.incidentAngle_min_ = Convert.ToDouble(Points.Min(val => val.PointFilterDetails.IncidentAngle));
                PointCloudDetails.incidentAngle_max_ = Convert.ToDouble(Points.Max(val => val.PointFilterDetails.IncidentAngle));


                // Set last, so a failure in any range calculation above leaves the cloud marked as
                // not updated.
                IsPointCloudUpdated = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// Returns one value per point for the chosen filter. The ranges are refreshed first when
        /// stale. Intensity, Distance and IncidenceAngle skip points that lack the needed details,
        /// so their lists can be shorter than Points and the indices no longer match point indices.
        /// An unknown filter gives an empty list, and an exception gives null.
        /// </summary>
        public List<double> GetDataByFilter(FilterDataType filterType)
        {
            try
            {
                // Besides refreshing the cache, this call fills each point's PointFilterDetails
                // when the first point lacks them, which the Distance and IncidenceAngle cases
                // below read.
                if (!IsPointCloudUpdated)
                {
                    UpdatePointCloudDetails();
                }

                // The capacity is set to Points.Count because most filters add one value per
                // point.
                List<double> retValue = new List<double>(Points.Count);

                switch (filterType)
                {
                    case FilterDataType.X:
                        {
                            Points.ForEach(val =>
                            {
                                // Each coordinate is converted to the active coordinate frame for
                                // its value, so X/Y/Z values match the frame used for the x/y/z
                                // ranges in PointCloudDetails.
                                retValue.Add(val.CoordinatePoint.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame).X);
                            });
                        }
                        break;
                    case FilterDataType.Y:
                        {
                            Points.ForEach(val =>
                            {
                                retValue.Add(val.CoordinatePoint.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame).Y);
                            });
                        }
                        break;
                    case FilterDataType.Z:
                        {
                            Points.ForEach(val =>
                            {
                                retValue.Add(val.CoordinatePoint.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame).Z);
                            });
                        }
                        break;
                    case FilterDataType.Intensity:
                        {
                            Points.ForEach(val =>
                            {
                                // Points without PointExtraDetails are skipped rather than given a
                                // placeholder value.
                                if (val.PointExtraDetails != null)
                                    retValue.Add(val.PointExtraDetails.Intensity);
                            });
                        }
                        break;
                    case FilterDataType.Distance:
                        {
                            Points.ForEach(val =>
                            {
                                if (val.PointFilterDetails != null)
                                    retValue.Add(val.PointFilterDetails.Distance);
                            });
                        }
                        break;
                    case FilterDataType.IncidenceAngle:
                        {
                            Points.ForEach(val =>
                            {
                                if (val.PointFilterDetails != null)
                                    retValue.Add(val.PointFilterDetails.IncidentAngle);
                            });
                        }
                        break;
                    case FilterDataType.Color:
                        {
                            Points.ForEach(val =>
                            {
                                // ColorDistance measures each point against FilterReferenceColor,
                                // and its result is converted to double through
                                // Convert.ChangeType.
                                retValue.Add((double)Convert.ChangeType(val.ColorDistance(FilterReferenceColor), typeof(double)));
                            });
                        }
                        break;
                    // Unlisted filter types, including None, add nothing, and the caller gets an
                    // empty list.
                    default:
                        {
                        }
                        break;
                }
                return retValue;

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + DisplayName + "Filtertype : " + filterType);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Null means the attempt failed with a logged exception. This is distinct from an
            // empty list, which means no matching data.
            return null;
        }

        /// <summary>
        /// Array form of GetDataByFilter with the same order and the same skipping of points
        /// without details.
        /// </summary>
        public double[] GetDataByArray(FilterDataType filter_type)
        {
            return GetDataByFilter(filter_type).ToArray();
        }

        /// <summary>
        /// Returns the live cached details object and does not refresh it. Callers that need
        /// current ranges should call GetMinValue or GetMaxValue first.
        /// </summary>
        public PointCloudDetails GetPointCloudDetails()
        {
            return PointCloudDetails;
        }

        //Get last range number of points
        public List<PointInPointCloud> GetRangeValues(int range)
        {
            // Returns the last range points under the lock, in their stored order. Example: with
            // 10 points and range 3 the result holds indices 7, 8 and 9. With range 12 it holds
            // all 10. A negative range makes GetRange throw, and the method then returns null.
            try
            {
                lock (Points)
                {

                    List<PointInPointCloud> retValue = new List<PointInPointCloud>();
                    // A request larger than the cloud returns a copy of the whole list rather than
                    // failing. This differs from the frame-based overloads, which return an empty
                    // list in that case.
                    if (Points.Count < range)
                    {
                        retValue = Points.ToList();
                        return retValue;
                    }
                    else
                    {
                        if (range > Points.Count)
                            return retValue;

                        // GetRange gives the tail of the list. ToList turns it into a separate
                        // list, so later appends do not change the returned list.
                        retValue = Points.GetRange(Points.Count - range, range).ToList();
                    }
                    return retValue;

                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + DisplayName + "range : " + range);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Takes the last range points, converts copies of their coordinates to alignmentFrame, and
        /// returns new points that carry only X, Y and Z. Normals and other details are not carried
        /// over. When range exceeds the point count the result is empty.
        /// </summary>
        public List<PointInPointCloud> GetRangeValues(int range, AlignmentFrame alignmentFrame)
        {
            List<PointInPointCloud> retValue = new List<PointInPointCloud>();
            try
            {
                // A range larger than the cloud returns an empty list here, while
                // GetRangeValues(int) returns the whole cloud for the same input.
                if (range > Points.Count)
                    return retValue;
                
                foreach (PointInPointCloud p in Points.GetRange(Points.Count - range, range).ToList())
                {
                    Point3D pnt = p.CoordinatePoint.Copy();
                    pnt.ConvertToFrame(alignmentFrame);
                    // The original point is untouched because the conversion ran on the result of
                    // Copy.
                    retValue.Add(new PointInPointCloud(pnt.X, pnt.Y, pnt.Z));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LogError.logger.Error("Exception Input Details: range: " + range + ", Available Points Count: " + Points.Count);
            }
            return retValue;
        }

        /// <summary>
        /// Like the single-frame overload, but each copied coordinate is converted to
        /// coordinateFrame first and then to alignmentFrame. Swapping the two conversions would
        /// give different coordinates.
        /// </summary>
        public List<PointInPointCloud> GetRangeValues(int range, AlignmentFrame alignmentFrame, CoordinateFrame coordinateFrame)
        {
            List<PointInPointCloud> retValue = new List<PointInPointCloud>();
            try
            {
                if (range > Points.Count)
                    return retValue;

                foreach (PointInPointCloud p in Points.GetRange(Points.Count - range, range).ToList())
                {
                    Point3D pnt = p.CoordinatePoint.Copy();
                    // This order, coordinate frame first and alignment frame second, produces the
                    // coordinates that are returned.
                    pnt.ConvertToCoord(coordinateFrame);
                    pnt.ConvertToFrame(alignmentFrame);
                    retValue.Add(new PointInPointCloud(pnt.X, pnt.Y, pnt.Z));
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LogError.logger.Error("Exception Input Details: range: " + range + ", Available Points Count: " + Points.Count);
            }
            return retValue;
        }

        /* Append new point cloud with the already available one */
        public int Append(List<PointInPointCloud> val, bool isNormalPresent = false, List<int> LineCount = null)
        {
            // Appends the given point objects themselves, not copies. It records how many points
            // arrived in PointsLineCounts. Returns -1 when the cloud has no list or val is null or
            // empty. A logged exception still returns 0.
            try
            {
                if (Points == null)
                {
                    return -1;
                }
                if (val == null)
                {
                    LogError.logger.Debug("Val is null");
                    return -1;
                }

                if (val.Count < 1)
                {
                    LogError.logger.Debug("Val is count: " + val.Count);
                    return -1;
                }


                lock (Points)
                {
                    // Points is locked on its own, and PointsLineCounts is locked afterwards under
                    // a separate lock. A reader of both may see the new points before the new
                    // count.
                    Points.AddRange(val);
                }

                lock (PointsLineCounts)
                {
                    // Without LineCount one entry equal to val.Count is recorded. For example,
                    // appending 500 points adds 500. With LineCount the caller's counts are added
                    // as they are and are not checked against val.Count.
                    if (LineCount == null)
                    {
                        PointsLineCounts.Add(val.Count);
                    }
                    else
                    {
                        PointsLineCounts.AddRange(LineCount);
                    }
                }

                // IsNormalCalculated is replaced by this call's argument, so the flag reflects
                // only the last appended batch.
                IsNormalCalculated = isNormalPresent;
                IsPointCloudUpdated = false;

                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LogError.logger.Error("Exception Input Details: Size : " + val.Count);
            }
            return 0;
        }

        /// <summary>
        /// Point3 version of Append. Each Point3 is converted to a new PointInPointCloud, and one
        /// count equal to val.Length is always recorded. The return values match the list overload:
        /// -1 for a missing list or null or empty input, otherwise 0.
        /// </summary>
        public int Append(MeasurePro.Wrappers.Point3[] val, bool isNormalPresent = false)
        {
            try
            {
                if (Points == null)
                {
                    return -1;
                }
                if (val == null)
                {
                    LogError.logger.Debug("Val is null");
                    return -1;
                }

                if (val.Length < 1)
                {
                    LogError.logger.Debug("Val is count: " + val.Length);
                    return -1;
                }

                lock (Points)
                {
                    foreach (MeasurePro.Wrappers.Point3 pt in val)
                    {
                        Points.Add(new PointInPointCloud(pt));
                    }
                }
                lock (PointsLineCounts)
                {
                    PointsLineCounts.Add(val.Length);
                }
                IsNormalCalculated = isNormalPresent;
                IsPointCloudUpdated = false;

                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LogError.logger.Error("Exception Input Details: Size : " + val.Length);
            }
            return 0;
        }

        /// <summary>
        /// Returns the Points list itself, not a copy, so callers that add or remove through it
        /// change this cloud without clearing IsPointCloudUpdated. Returns null if Points is null.
        /// </summary>
        public List<PointInPointCloud> GetAllData()
        {
            List<PointInPointCloud> retValue = new List<PointInPointCloud>();
            try
            {
                // This is a reference assignment, so the empty list created above is returned only
                // if this assignment throws.
                retValue = Points;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Returns 0 for a cloud whose Points is null, for example after Dispose or when the
        /// parameterless constructor was used.
        /// </summary>
        public int Size()
        {
            int retValue = 0;
            try
            {
                if (Points != null)
                    retValue = Points.Count;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Returns the cached minimum for the filter and rebuilds the cache first when
        /// IsPointCloudUpdated is false. Color always gives 0, and an unknown filter or an
        /// exception gives 0.
        /// </summary>
        public double GetMinValue(FilterDataType filter_type)
        {
            try
            {
                if (!IsPointCloudUpdated)
                {
                    UpdatePointCloudDetails();
                }

                switch (filter_type)
                {
                    case FilterDataType.X:
                        {
                            return PointCloudDetails.x_min_;
                        }
                    case FilterDataType.Y:
                        {
                            return PointCloudDetails.y_min_;
                        }
                    case FilterDataType.Z:
                        {
                            return PointCloudDetails.z_min_;
                        }
                    case FilterDataType.Intensity:
                        {
                            return PointCloudDetails.intensity_min_;
                        }
                    case FilterDataType.Distance:
                        {
                            return PointCloudDetails.distance_min_;
                        }
                    // This case runs UpdatePointCloudDetails even when the cache is already
                    // current, so the angle range is rebuilt on each request.
                    case FilterDataType.IncidenceAngle:
                        {
                            //This will not be calculated earlier because it is not needed by any and HAS to be calculated when requested
                            UpdatePointCloudDetails();
                            return PointCloudDetails.incidentAngle_min_;
                        }
                    case FilterDataType.Color:
                        {
                            // The Color filter's minimum is fixed at 0.
                            return (double)Convert.ChangeType(0, typeof(double));
                        }
                    default:
                        {
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return 0;
        }
        /// <summary>
        /// Returns the cached maximum for the filter, rebuilding it when stale. The IncidenceAngle
        /// case rebuilds again. Color computes a bound from FilterReferenceColor instead of reading
        /// the cache. Unknown filters and exceptions return 0.
        /// </summary>
        public double GetMaxValue(FilterDataType filterType)
        {
            try
            {
                if (!IsPointCloudUpdated)
                {
                    UpdatePointCloudDetails();
                }
                switch (filterType)
                {
                    case FilterDataType.X:
                        {
                            return PointCloudDetails.x_max_;
                        }
                    case FilterDataType.Y:
                        {
                            return PointCloudDetails.y_max_;
                        }
                    case FilterDataType.Z:
                        {
                            return PointCloudDetails.z_max_;
                        }
                    case FilterDataType.Intensity:
                        {
                            return PointCloudDetails.intensity_max_;
                        }
                    case FilterDataType.Distance:
                        {
                            return PointCloudDetails.distance_max_;
                        }
                    case FilterDataType.IncidenceAngle:
                        {
                            //This will not be calculated earlier because it is not needed by any and HAS to be calculated when requested
                            UpdatePointCloudDetails();
                            return PointCloudDetails.incidentAngle_max_;
                        }
                    case FilterDataType.Color:
                        {
                            // Each channel takes the larger of its value and one minus its value.
                            // Example: reference R=0.2, G=0.5, B=1 gives r=0.8, g=0.5, b=1, sum
                            // 0.64+0.25+1=1.89, and 1.89 raised to 0.25 is about 1.1725.
                            float r = Math.Max(FilterReferenceColor.R, 1 - FilterReferenceColor.R);
                            float g = Math.Max(FilterReferenceColor.G, 1 - FilterReferenceColor.G);
                            float b = Math.Max(FilterReferenceColor.B, 1 - FilterReferenceColor.B);

                            // Square of max possible difference is squared to avoid the sqrt operation
                            return (double)Convert.ChangeType(Math.Pow((r * r) + (g * g) + (b * b), 0.25), typeof(double));
                        }
                    default:
                        {
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return 0;
        }

        // Additional functions

        public int DeletePointsByIndex(UInt64[] removal_index)
        {
            // Removes the points whose positions appear in removal_index. The HashSet ignores
            // duplicate indices and gives constant-time lookups. Indices beyond the last point
            // match nothing. Normals and ranges are marked invalid afterwards. PointsLineCounts is
            // left unchanged.
            try
            {
                UInt64 index = 0;
                HashSet<UInt64> indices_set = new HashSet<UInt64>(removal_index);
                // RemoveAll calls the predicate once per element in list order, so index counts
                // original positions. Example: indices {1, 3} on five points remove the second and
                // fourth and leave the first, third and fifth.
                Points.RemoveAll(_ => indices_set.Contains(index++));

                IsNormalCalculated = false;
                IsPointCloudUpdated = false;

                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Returns the point objects themselves (not copies) at the requested positions, in cloud
        /// order and not in the order of selection_index. Duplicates and out-of-range indices add
        /// nothing extra.
        /// </summary>
        public List<PointInPointCloud> GetAllPointDetailsByIndex(ulong[] selection_index)
        {
            List<PointInPointCloud> ret_list_value = new List<PointInPointCloud>();
            try
            {
                UInt64 index = 0;
                HashSet<UInt64> indices_set = new HashSet<UInt64>(selection_index);

                Points.ForEach(val =>
                {
                    if (indices_set.Contains(index++))
                        ret_list_value.Add(val);
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret_list_value;
        }

        /// <summary>
        /// Same selection as GetAllPointDetailsByIndex, but keyed by original index, so callers can
        /// tell which position each returned point came from.
        /// </summary>
        public Dictionary<ulong, PointInPointCloud> GetAllPointsByIndex(ulong[] selection_index)
        {
            Dictionary<ulong, PointInPointCloud> ret_list_value = new Dictionary<ulong, PointInPointCloud>();
            try
            {
                UInt64 index = 0;
                HashSet<UInt64> indices_set = new HashSet<UInt64>(selection_index);

                foreach (var item in Points)
                {
                    // Each index is checked once, and the HashSet has already removed duplicate
                    // requests, so Add cannot meet a duplicate key here.
                    if (indices_set.Contains(index))
                        ret_list_value.Add(index, item);
                    index++;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret_list_value;
        }

        /// <summary>
        /// Selects the same positions as GetAllPointDetailsByIndex but adds the result of
        /// GetPositionInFrame for each point in place of the stored point.
        /// </summary>
        public List<PointInPointCloud> GetAllPointDetailsByIndex(ulong[] selection_index, AlignmentFrame alignmentFrame)
        {
            List<PointInPointCloud> ret_list_value = new List<PointInPointCloud>();
            try
            {
                UInt64 index = 0;
                HashSet<UInt64> indices_set = new HashSet<UInt64>(selection_index);

                Points.ForEach(val =>
                {
                    if (indices_set.Contains(index++))
                        ret_list_value.Add(val.GetPositionInFrame(alignmentFrame));
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret_list_value;
        }

        /// <summary>
        /// Returns the CoordinatePoint objects of the selected points as they are, in cloud order.
        /// GetPoint3DByIndex instead wraps the point in a new Point3D.
        /// </summary>
        public List<Point3D> GetPoints3DByIndex(ulong[] selection_index)
        {
            List<Point3D> ret_list_value = new List<Point3D>();
            try
            {
                UInt64 index = 0;
                HashSet<UInt64> indices_set = new HashSet<UInt64>(selection_index);

                Points.ForEach(val =>
                {
                    if (indices_set.Contains(index++))
                        ret_list_value.Add(val.CoordinatePoint);
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret_list_value;
        }

        /// <summary>
        /// Returns a new Point3D built from the point at selection_index, or null when the index is
        /// not below the point count. The ulong index is cast to int before the comparison and
        /// before indexing.
        /// </summary>
        public Point3D GetPoint3DByIndex(ulong selection_index)
        {
            try
            {
                if (Points.Count > (int)selection_index)
                {
                    return new Point3D(Points[(int)selection_index].CoordinatePoint);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns a copy made by the PointInPointCloud copy constructor, so edits to the result do
        /// not reach the cloud. Returns null for an index at or past the end.
        /// </summary>
        public PointInPointCloud GetPointByIndex(ulong selection_index)
        {
            try
            {
                if (Points.Count > (int)selection_index)
                {
                    return new PointInPointCloud(Points[(int)selection_index]);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Builds an N×6 array in point order. Columns 0 to 2 hold the stored coordinates. Columns
        /// 3 to 5 hold, when IsNormalCalculated is true, the normal, else the direction vector,
        /// else zeros. UpdateNormalVector(double[,]) reads the same columns back by row.
        /// </summary>
        public double[,] GetPosition()
        {
            // The array is sized before the try block, so a null Points throws out of the method
            // instead of being logged.
            double[,] retValue = new double[Points.Count, 6];
            try
            {
                Int32 counter = 0;

                // When normals are not marked as calculated, columns 3 to 5 keep the zeros of the
                // new array and NormalVector is not read.
                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        retValue[counter, 0] = val.CoordinatePoint.X;
                        retValue[counter, 1] = val.CoordinatePoint.Y;
                        retValue[counter, 2] = val.CoordinatePoint.Z;
                        counter++;
                    }
                }
                else
                {
                    foreach (var val in Points.ToList())
                    {
                        retValue[counter, 0] = val.CoordinatePoint.X;
                        retValue[counter, 1] = val.CoordinatePoint.Y;
                        retValue[counter, 2] = val.CoordinatePoint.Z;
                        // Fallback order: the per-point normal comes first, then the point's
                        // PointCloudDirectionVector, and a zero vector when neither exists.
                        if (val.NormalVector != null)
                        {
                            retValue[counter, 3] = val.NormalVector.I;
                            retValue[counter, 4] = val.NormalVector.J;
                            retValue[counter, 5] = val.NormalVector.K;
                        }
                        else if(val.PointCloudDirectionVector != null)
                        {
                            retValue[counter, 3] = val.PointCloudDirectionVector.I;
                            retValue[counter, 4] = val.PointCloudDirectionVector.J;
                            retValue[counter, 5] = val.PointCloudDirectionVector.K;
                        }
                        else
                        {
                            retValue[counter, 3] = 0;
                            retValue[counter, 4] = 0;
                            retValue[counter, 5] = 0;
                        }
                        counter++;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Same layout as GetPosition(), but positions come from copies converted to
        /// alignmentFrame. The normal or direction columns are written as stored and are not
        /// rotated into that frame.
        /// </summary>
        public double[,] GetPosition(AlignmentFrame alignmentFrame)
        {
            double[,] retValue = new double[Points.Count, 6];
            try
            {
                Int32 counter = 0;

                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        // Copy keeps the stored coordinates unchanged while the converted copy
                        // fills the row.
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        retValue[counter, 0] = point.X;
                        retValue[counter, 1] = point.Y;
                        retValue[counter, 2] = point.Z;
                        counter++;
                    }
                }
                else
                {
                    foreach (var val in Points.ToList())
                    {
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        retValue[counter, 0] = point.X;
                        retValue[counter, 1] = point.Y;
                        retValue[counter, 2] = point.Z;
                        if (val.NormalVector != null)
                        {
                            retValue[counter, 3] = val.NormalVector.I;
                            retValue[counter, 4] = val.NormalVector.J;
                            retValue[counter, 5] = val.NormalVector.K;
                        }
                        else if (val.PointCloudDirectionVector != null)
                        {
                            retValue[counter, 3] = val.PointCloudDirectionVector.I;
                            retValue[counter, 4] = val.PointCloudDirectionVector.J;
                            retValue[counter, 5] = val.PointCloudDirectionVector.K;
                        }
                        else
                        {
                            retValue[counter, 3] = 0;
                            retValue[counter, 4] = 0;
                            retValue[counter, 5] = 0;
                        }
                        counter++;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Point3 form of GetPosition(). Coordinates and the normal, direction vector or zero
        /// fallback are written into the fields of each array element in point order.
        /// </summary>
        public MeasurePro.Wrappers.Point3[] GetPositionInPoint3()
        {
            MeasurePro.Wrappers.Point3[] retValue = new MeasurePro.Wrappers.Point3[Points.Count];
            try
            {
                Int32 counter = 0;

                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        // Fields are written on the array elements in place, and the normal fields
                        // are written only in the IsNormalCalculated branch.
                        retValue[counter].x = val.CoordinatePoint.X;
                        retValue[counter].y = val.CoordinatePoint.Y;
                        retValue[counter].z = val.CoordinatePoint.Z;
                        counter++;
                    }
                }
                else
                {
                    foreach (var val in Points.ToList())
                    {
                        retValue[counter].x = val.CoordinatePoint.X;
                        retValue[counter].y = val.CoordinatePoint.Y;
                        retValue[counter].z = val.CoordinatePoint.Z;
                        if (val.NormalVector != null)
                        {
                            retValue[counter].normal.x = val.NormalVector.I;
                            retValue[counter].normal.y = val.NormalVector.J;
                            retValue[counter].normal.z = val.NormalVector.K;
                        }
                        else if(val.PointCloudDirectionVector != null)
                        {
                            retValue[counter].normal.x = val.PointCloudDirectionVector.I;
                            retValue[counter].normal.y = val.PointCloudDirectionVector.J;
                            retValue[counter].normal.z = val.PointCloudDirectionVector.K;
                        }
                        else
                        {
                            retValue[counter].normal.x = 0;
                            retValue[counter].normal.y = 0;
                            retValue[counter].normal.z = 0;
                        }
                        counter++;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// List form of GetPositionInPoint3(), built with the three-argument Point3 constructor
        /// when normals are not marked as calculated and with the six-argument one otherwise.
        /// </summary>
        public List<MeasurePro.Wrappers.Point3> GetPositionInPoint3List()
        {
            List<MeasurePro.Wrappers.Point3> retValue = new List<MeasurePro.Wrappers.Point3>(Points.Count);
            try
            {
                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        retValue.Add(new MeasurePro.Wrappers.Point3(val.CoordinatePoint.X, val.CoordinatePoint.Y, val.CoordinatePoint.Z));
                    }
                }
                else
                {
                    // i, j and k are reset for every point so that a point without a normal or
                    // direction vector gets zeros and not the previous point's values.
                    double i = 0, j = 0, k = 0;
                    foreach (var val in Points.ToList())
                    {
                        i = 0; j = 0; k = 0;
                        if (val.NormalVector != null)
                        {
                            i = val.NormalVector.I;
                            j = val.NormalVector.J;
                            k = val.NormalVector.K;
                        }
                        else if (val.PointCloudDirectionVector != null)
                        {
                            i = val.PointCloudDirectionVector.I;
                            j = val.PointCloudDirectionVector.J;
                            k = val.PointCloudDirectionVector.K;
                        }

                        retValue.Add(new MeasurePro.Wrappers.Point3(val.CoordinatePoint.X,val.CoordinatePoint.Y,val.CoordinatePoint.Z, i, j, k));
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Array form of GetPositionInPoint3 with positions converted to alignmentFrame. The normal
        /// and direction values are copied unrotated, as in GetPosition(AlignmentFrame).
        /// </summary>
        public MeasurePro.Wrappers.Point3[] GetPositionInPoint3(AlignmentFrame alignmentFrame)
        {
            MeasurePro.Wrappers.Point3[] retValue = new MeasurePro.Wrappers.Point3[Points.Count];
            try
            {
                Int32 counter = 0;

                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        retValue[counter].x = point.X;
                        retValue[counter].y = point.Y;
                        retValue[counter].z = point.Z;
                        counter++;
                    }
                }
                else
                {
                    foreach (var val in Points.ToList())
                    {
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        retValue[counter].x = point.X;
                        retValue[counter].y = point.Y;
                        retValue[counter].z = point.Z;
                        if (val.NormalVector != null)
                        {
                            retValue[counter].normal.x = val.NormalVector.I;
                            retValue[counter].normal.y = val.NormalVector.J;
                            retValue[counter].normal.z = val.NormalVector.K;
                        }
                        else if (val.PointCloudDirectionVector != null)
                        {
                            retValue[counter].normal.x = val.PointCloudDirectionVector.I;
                            retValue[counter].normal.y = val.PointCloudDirectionVector.J;
                            retValue[counter].normal.z = val.PointCloudDirectionVector.K;
                        }
                        else
                        {
                            retValue[counter].normal.x = 0;
                            retValue[counter].normal.y = 0;
                            retValue[counter].normal.z = 0;
                        }
                        counter++;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Converts positions to alignmentFrame. Unlike the array overload, it rotates each normal
        /// into the same frame on a copy and has no direction-vector fallback. Points without a
        /// normal keep whatever normal the three-argument Point3 constructor sets.
        /// </summary>
        public List<MeasurePro.Wrappers.Point3> GetPositionInPoint3List(AlignmentFrame alignmentFrame)
        {
            List<MeasurePro.Wrappers.Point3> retValue = new List<MeasurePro.Wrappers.Point3>(Points.Count);
            try
            {
                Int32 counter = 0;

                if (!IsNormalCalculated)
                {
                    foreach (var val in Points.ToList())
                    {
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        retValue.Add(new MeasurePro.Wrappers.Point3(point.X, point.Y, point.Z));
                        counter++;
                    }
                }
                else
                {
                    foreach (var val in Points.ToList())
                    {
                        Point3D point = val.CoordinatePoint.Copy();
                        point.ConvertToFrame(alignmentFrame);
                        MeasurePro.Wrappers.Point3 wrapperPoint = new MeasurePro.Wrappers.Point3(point.X, point.Y, point.Z);
                        // Only NormalVector is used here, and PointCloudDirectionVector is not
                        // consulted, so direction-only points export no direction.
                        if (val.NormalVector != null)
                        {
                            Vector3D clonedNormal = val.NormalVector.Copy();
                            clonedNormal.RotateToThisFrame(alignmentFrame);
                            wrapperPoint.normal.x = clonedNormal.x;
                            wrapperPoint.normal.y = clonedNormal.y;
                            wrapperPoint.normal.z = clonedNormal.z;
                        }
                        retValue.Add(wrapperPoint);
                        counter++;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Builds an N×7 array: coordinates, normal in columns 3 to 5, and incident angle in column
        /// 6. Every point must have a NormalVector and PointFilterDetails. On the first point
        /// without them the catch stops filling, and later rows stay zero. UpdateIncidentAngles
        /// reads column 6 back by row.
        /// </summary>
        public double[,] GetPositionAndIncident()
        {
            double[,] retValue = new double[Points.Count, 7];
            try
            {
                Int32 counter = 0;

                foreach (var val in Points.ToList())
                {
                    retValue[counter, 0] = val.CoordinatePoint.X;
                    retValue[counter, 1] = val.CoordinatePoint.Y;
                    retValue[counter, 2] = val.CoordinatePoint.Z;
                    // NormalVector is read without the null checks used by the other exporters,
                    // which is why the normals must exist before this call.
                    retValue[counter, 3] = val.NormalVector.I;
                    retValue[counter, 4] = val.NormalVector.J;
                    retValue[counter, 5] = val.NormalVector.K;
                    retValue[counter, 6] = val.PointFilterDetails.IncidentAngle;
                    counter++;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retValue;
        }

        /// <summary>
        /// Writes normals from columns 3 to 5 of each row into the point with the same index,
        /// reusing an existing Vector3D where there is one. Rows and points are matched only by
        /// position, so Points must keep its order and count between building the array and calling
        /// this. IsNormalCalculated is set only if every point gets a row.
        /// </summary>
        public void UpdateNormalVector(double[,] pointWithNormalVector)
        {
            try
            {
                int counter = 0;
                Points.ForEach(val =>
                {
                    if (val.NormalVector == null)
                    {
                        // A point without a normal gets a new vector. Otherwise its existing
                        // vector is updated in place, so other holders of that Vector3D see the
                        // change.
                        val.NormalVector = new Vector3D(pointWithNormalVector[counter, 3], pointWithNormalVector[counter, 4], pointWithNormalVector[counter, 5]);
                    }
                    else
                    {
                        val.NormalVector.I = pointWithNormalVector[counter, 3];
                        val.NormalVector.J = pointWithNormalVector[counter, 4];
                        val.NormalVector.K = pointWithNormalVector[counter, 5];
                    }
                    counter++;
                });
                IsNormalCalculated = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// Replaces every point's normal with a new Vector3D built from the matching Point3's
        /// normal, by position. A shorter array throws part way through and leaves
        /// IsNormalCalculated unchanged.
        /// </summary>
        public void UpdateNormalVector(MeasurePro.Wrappers.Point3[] pointWithNormalVector)
        {
            try
            {
                int counter = 0;
                Points.ForEach(val =>
                {
                    val.NormalVector = new Vector3D(pointWithNormalVector[counter].normal);
                    counter++;
                });
                IsNormalCalculated = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// Same replacement as the Point3 overload, but each new normal is passed to RotateNormals
        /// for InstrumentName and then rotated into alignmentFrame before the next point.
        /// </summary>
        public void UpdateNormalVector(MeasurePro.Wrappers.Point3[] pointWithNormalVector, AlignmentFrame alignmentFrame)
        {
            try
            {
                int counter = 0;
                Points.ForEach(val =>
                {
                    val.NormalVector = new Vector3D(pointWithNormalVector[counter].normal);
                    // The instrument rotation is applied before the frame rotation, and reversing
                    // the two would give different normals.
                    MeasureProUtilities.RotateNormals(val.NormalVector, InstrumentName);
                    val.NormalVector.RotateToThisFrame(alignmentFrame);
                    counter++;
                });
                IsNormalCalculated = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// Copies column 6 of each row into the matching point's IncidentAngle, creating
        /// PointFilterDetails where missing. The row layout is the one produced by
        /// GetPositionAndIncident.
        /// </summary>
        public void UpdateIncidentAngles(double[,] pointWithIncidentAngle)
        {
            try
            {
                // The call is ignored while normals are not marked as calculated, so no angle is
                // written and IsIncidentAnglesCalculated stays as it was.
                if (!IsNormalCalculated)
                {
                    return;
                }
                int counter = 0;
                Points.ForEach(val =>
                {
                    if (val.PointFilterDetails == null)
                    {
                        val.PointFilterDetails = new PointFilterDetails();
                        val.PointFilterDetails.IncidentAngle = pointWithIncidentAngle[counter, 6];
                    }
                    else
                    {
                        val.PointFilterDetails.IncidentAngle = pointWithIncidentAngle[counter, 6];
                    }
                    counter++;
                });
                IsNormalCalculated = true;
                IsIncidentAnglesCalculated = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return;
        }

        /// <summary>
        /// Returns positions converted to alignmentFrame in an N×6 array whose columns 3 to 5 stay
        /// zero, plus a parallel array of unrotated direction vectors. A missing direction gives
        /// (0, 0, 0). Returns null after a logged exception.
        /// </summary>
        public Tuple<double[,], MeasurePro.Wrappers.Vector3[]> GetPositionAndDirectionVector(AlignmentFrame alignmentFrame)
        {
            try
            {
                double[,] pointValues = new double[Points.Count, 6];
                MeasurePro.Wrappers.Vector3[] vectorValues = new MeasurePro.Wrappers.Vector3[Points.Count];

                Int32 counter = 0;

                foreach (var val in Points.ToList())
                {
                    Point3D point = val.CoordinatePoint.Copy();
                    point.ConvertToFrame(alignmentFrame);
                    pointValues[counter, 0] = point.X;
                    pointValues[counter, 1] = point.Y;
                    pointValues[counter, 2] = point.Z;
                    // The direction vector is taken as stored, without conversion to
                    // alignmentFrame, and it goes only into the second array.
                    if (val.PointCloudDirectionVector != null)
                    {
                        MeasurePro.Wrappers.Vector3 vector = val.PointCloudDirectionVector.ToWrapperVector3;
                        vectorValues[counter].x = vector.x;
                        vectorValues[counter].y = vector.y;
                        vectorValues[counter].z = vector.z;
                    }
                    else
                    {
                        vectorValues[counter].x = 0;
                        vectorValues[counter].y = 0;
                        vectorValues[counter].z = 0;
                    }
                    counter++;
                }

                return new Tuple<double[,], MeasurePro.Wrappers.Vector3[]>(pointValues, vectorValues);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Same as GetPositionAndDirectionVector but with positions in a Point3 array. The two
        /// arrays share indices with Points.
        /// </summary>
        public Tuple<MeasurePro.Wrappers.Point3[], MeasurePro.Wrappers.Vector3[]> GetPositionAndDirectionVectorInPoint3(AlignmentFrame alignmentFrame)
        {
            try
            {
                MeasurePro.Wrappers.Point3[] pointValues = new MeasurePro.Wrappers.Point3[Points.Count];
                MeasurePro.Wrappers.Vector3[] vectorValues = new MeasurePro.Wrappers.Vector3[Points.Count];

                Int32 counter = 0;

                foreach (var val in Points.ToList())
                {
                    Point3D point = val.CoordinatePoint.Copy();
                    point.ConvertToFrame(alignmentFrame);
                    pointValues[counter].x = point.X;
                    pointValues[counter].y = point.Y;
                    pointValues[counter].z = point.Z;
                    if (val.PointCloudDirectionVector != null)
                    {
                        MeasurePro.Wrappers.Vector3 vector = val.PointCloudDirectionVector.ToWrapperVector3;
                        vectorValues[counter].x = vector.x;
                        vectorValues[counter].y = vector.y;
                        vectorValues[counter].z = vector.z;
                    }
                    else
                    {
                        vectorValues[counter].x = 0;
                        vectorValues[counter].y = 0;
                        vectorValues[counter].z = 0;
                    }
                    counter++;
                }

                return new Tuple<MeasurePro.Wrappers.Point3[], MeasurePro.Wrappers.Vector3[]>(pointValues, vectorValues);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Same pairing without any frame conversion: stored coordinates and stored direction
        /// vectors, index by index.
        /// </summary>
        public Tuple<MeasurePro.Wrappers.Point3[], MeasurePro.Wrappers.Vector3[]> GetPositionAndDirectionVectorInPoint3()
        {
            try
            {
                MeasurePro.Wrappers.Point3[] pointValues = new MeasurePro.Wrappers.Point3[Points.Count];
                MeasurePro.Wrappers.Vector3[] vectorValues = new MeasurePro.Wrappers.Vector3[Points.Count];

                Int32 counter = 0;

                foreach (var val in Points.ToList())
                {
                    pointValues[counter].x = val.CoordinatePoint.X;
                    pointValues[counter].y = val.CoordinatePoint.Y;
                    pointValues[counter].z = val.CoordinatePoint.Z;
                    if (val.PointCloudDirectionVector != null)
                    {
                        MeasurePro.Wrappers.Vector3 vector = val.PointCloudDirectionVector.ToWrapperVector3;
                        vectorValues[counter].x = vector.x;
                        vectorValues[counter].y = vector.y;
                        vectorValues[counter].z = vector.z;
                    }
                    else
                    {
                        vectorValues[counter].x = 0;
                        vectorValues[counter].y = 0;
                        vectorValues[counter].z = 0;
                    }
                    counter++;
                }

                return new Tuple<MeasurePro.Wrappers.Point3[], MeasurePro.Wrappers.Vector3[]>(pointValues, vectorValues);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// List form that converts positions to alignmentFrame and rotates normals into it on
        /// copies, while direction vectors go into the second list unrotated.
        /// </summary>
        public Tuple<List<MeasurePro.Wrappers.Point3>, List<MeasurePro.Wrappers.Vector3>> GetPositionAndDirectionVectorInPoint3List(AlignmentFrame alignmentFrame)
        {
            try
            {
                List<MeasurePro.Wrappers.Point3> pointsValue = new List<Point3>(Points.Count);
                List<MeasurePro.Wrappers.Vector3> vectorValues = new List<Vector3>(Points.Count);

                foreach (var val in Points.ToList())
                {
                    Point3D point = val.CoordinatePoint.Copy();
                    point.ConvertToFrame(alignmentFrame);
                    MeasurePro.Wrappers.Point3 wrapperPoint = new MeasurePro.Wrappers.Point3(point.X, point.Y, point.Z);
                    // A normal is exported only when the point has one and IsNormalCalculated is
                    // true, so a cloud whose flag was cleared, for example by DeletePointsByIndex,
                    // exports positions without normals.
                    if (val.NormalVector != null && IsNormalCalculated)
                    {
                        Vector3D normal = val.NormalVector.Copy();
                        normal.RotateToThisFrame(alignmentFrame);
                        wrapperPoint.normal.x = normal.x;
                        wrapperPoint.normal.y = normal.y;
                        wrapperPoint.normal.z = normal.z;
                    }
                    pointsValue.Add(wrapperPoint);

                    if (val.PointCloudDirectionVector != null)
                    {
                        MeasurePro.Wrappers.Vector3 vector = val.PointCloudDirectionVector.ToWrapperVector3;
                        vectorValues.Add(new MeasurePro.Wrappers.Vector3(vector.x, vector.y, vector.z));
                    }
                    else
                    {
                        vectorValues.Add(new MeasurePro.Wrappers.Vector3(0, 0, 0));
                    }
                }

                return new Tuple<List<MeasurePro.Wrappers.Point3>, List<MeasurePro.Wrappers.Vector3>>(pointsValue, vectorValues);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns stored positions and normals, or, when InLaserTrackerFrame is true, positions
        /// and normals sent through the inverse instrument transforms for InstrumentName. A second
        /// list holds each point's direction vector or zeros.
        /// </summary>
        public Tuple<List<MeasurePro.Wrappers.Point3>, List<MeasurePro.Wrappers.Vector3>> GetPositionAndDirectionVectorInPoint3List()
        {
            try
            {
                List<MeasurePro.Wrappers.Point3> pointsValue = new List<Point3>(Points.Count);
                List<MeasurePro.Wrappers.Vector3> vectorValues = new List<Vector3>(Points.Count);

                // Logs the tracker flag and instrument name once per call, before the loop, so the
                // logged transform choice can be matched to the exported data.
                LogError.logger.Info("InLaserTrackerFrame: " + InLaserTrackerFrame + ", InstrumentName: " + InstrumentName);

                foreach (var val in Points.ToList())
                {
                    MeasurePro.Wrappers.Point3 wrapperPoint = new MeasurePro.Wrappers.Point3(val.CoordinatePoint.X, val.CoordinatePoint.Y, val.CoordinatePoint.Z);
                    if (val.NormalVector != null && IsNormalCalculated)
                    {
                        wrapperPoint.normal.x = val.NormalVector.x;
                        wrapperPoint.normal.y = val.NormalVector.y;
                        wrapperPoint.normal.z = val.NormalVector.z;
                    }

                    // In the tracker frame, positions are sent through InversePoint and normals
                    // through InverseRotateNormals for the instrument.
                    if (InLaserTrackerFrame)
                    {
                        // In the tracker branch, wrapperPoint built above is not added.
                        // trackerPoint takes its place in the same list position.
                        Point3D temp;
                        MeasureProUtilities.InversePoint(val.CoordinatePoint, out temp, InstrumentName);
                        MeasurePro.Wrappers.Point3 trackerPoint = new MeasurePro.Wrappers.Point3(temp.X, temp.Y, temp.Z);
                        if (val.NormalVector != null && IsNormalCalculated)
                        {
                            MeasureProUtilities.InverseRotateNormals(val.NormalVector, out Vector3D trackerNormal, InstrumentName);
                            trackerPoint.normal.x = trackerNormal.x;
                            trackerPoint.normal.y = trackerNormal.y;
                            trackerPoint.normal.z = trackerNormal.z;
                        }
                        pointsValue.Add(trackerPoint);
                    }
                    else
                    {
                        pointsValue.Add(wrapperPoint);
                    }

                    if (val.PointCloudDirectionVector != null)
                    {
                        MeasurePro.Wrappers.Vector3 vector = val.PointCloudDirectionVector.ToWrapperVector3;
                        vectorValues.Add(new MeasurePro.Wrappers.Vector3(vector.x, vector.y, vector.z));
                    }
                    else
                    {
                        vectorValues.Add(new MeasurePro.Wrappers.Vector3(0, 0, 0));
                    }
                }

                return new Tuple<List<MeasurePro.Wrappers.Point3>, List<MeasurePro.Wrappers.Vector3>>(pointsValue, vectorValues);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Sets the color by one of two paths, chosen from the first point only. If that point has
        /// per-point colors, every point gets the new color. Otherwise only DisplayColor changes.
        /// An empty cloud takes the DisplayColor path.
        /// </summary>
        public void UpdatePointCloudColor(byte r, byte g, byte b)
        {
            try
            {
                // Points.Count is tested first, so an empty list never reaches Points[0].
                if (Points.Count > 0 && Points[0].PointCloudColors != null)
                {
                    Points.ForEach(val =>
                    {
                        val.PointCloudColors = new PointColor(r, g, b);
                    });
                }
                else
                {
                    DisplayColor = new PointColor(r, g, b);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return;
        }

        // This function checks if any normal data is present in the points
        public void CheckIfPointCloudHasNormals()
        {
            // Decides IsNormalCalculated from the first point's normal. The sum of I+J+K over all
            // points is computed but only logged. Nothing changes when the cloud is null, empty or
            // the first point has no normal.
            try
            {
                if (Points != null && Points.Count > 0 && Points[0].NormalVector != null)
                {
                    double normalSum = Points.Sum(val => val.NormalVector.I + val.NormalVector.J + val.NormalVector.K);
                    double initialPoint = Points[0].NormalVector.I + Points[0].NormalVector.J + Points[0].NormalVector.K;
                    LogError.logger.Info("Pointcloud Normal Sum is " + normalSum + " I: " + Points[0].NormalVector.I + " J: " + Points[0].NormalVector.J + " K: " + Points[0].NormalVector.K);
                    // Example: a first normal of (0, 0, 1) gives 1, which marks normals calculated
                    // and shown. A first normal of (1, -1, 0) sums to 0 and clears the flag even
                    // though that vector is not zero.
                    if (initialPoint != 0)
                    {
                        IsNormalCalculated = true;
                        IsNormalShownInViz = true;
                    }
                    else
                    {
                        IsNormalCalculated = false;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Public setter for a flag whose property setter is private. It is used when the caller
        /// knows from outside whether normals exist.
        /// </summary>
        public void SetIsNormalsCalculated(bool val)
        {
            try
            {
                IsNormalCalculated = val;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Negates every stored normal in place and then sends copies, mapped through the inverse
        /// of currentActiveFrame, to VisualizeUtilities under DisplayName. Returns true, or false
        /// after a logged exception. Normals negated before a failure stay negated.
        /// </summary>
        public bool InvertNormals(AlignmentFrame currentActiveFrame)
        {
            try
            {
                List<PointInPointCloud> pointcloud_update = new List<PointInPointCloud>();
                AlignmentFrame inverseFrame = currentActiveFrame.Copy().GetInverse();
                foreach (PointInPointCloud point in Points)
                {
                    // The stored normal is replaced permanently, so calling this twice restores
                    // the original direction.
                    point.NormalVector = -point.NormalVector;
                    var pointInvert = new PointInPointCloud(new Point3D(point.CoordinatePoint), new Vector3D(point.NormalVector));
                    // The copies, not the stored points, are converted by the inverse frame, so
                    // stored coordinates stay in their current frame while the display receives
                    // coordinates through the inverse.
                    pointInvert.CoordinatePoint.ConvertToFrame(inverseFrame);
                    pointInvert.NormalVector.RotateToThisFrame(inverseFrame);
                    pointcloud_update.Add(pointInvert);
                }
                // The display is updated by name, so the DisplayName must match the name under
                // which the cloud is visualized.
                VisualizeUtilities.UpdateNormalsValues(DisplayName, pointcloud_update);
                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// MemberwiseClone shares the Points list, PointsLineCounts, PointCloudDetails and other
        /// reference members with the original. Only value members such as the flags are separate.
        /// Use the copy constructor for independent points.
        /// </summary>
        public APIPointClouds ShallowCopy()
        {
            return (APIPointClouds)this.MemberwiseClone();
        }

        // Convert to 3D point clouds to a particular frame of reference
        public void UpdatePointCloudsToFrame(AlignmentFrame alignmentFrame)
        {
            // Converts every stored point to alignmentFrame in place and rotates existing normals
            // with it. AlignmentFrameName is set to the frame's DisplayName first, even if a
            // conversion later fails.
            try
            {
                //Set frame last convert frame name
                AlignmentFrameName = alignmentFrame.DisplayName;
                // IsPointCloudUpdated is not cleared here, so the cached ranges keep their old
                // values until a mutator or a refresh rebuilds them.
                Points.ForEach(val =>
                {
                    val.CoordinatePoint.ConvertToFrame(alignmentFrame);
                    if (val.NormalVector != null)
                    {
                        val.NormalVector.RotateToThisFrame(alignmentFrame);
                    }
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Converts every stored point to coordinateFrame in place through ConvertToCoord.
        /// UpdatePointCloudDetails calls this only on a deep copy.
        /// </summary>
        public void UpdatePointCloudsToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                Points.ForEach(val =>
                {
                    val.ConvertToCoord(coordinateFrame);
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // This function will move the pointcloud but not the associated normal vector
        public void MovePointCloudsToFrame(AlignmentFrame alignmentFrame)
        {
            // In-place counterpart of UpdatePointCloudsToFrame that moves only coordinates.
            // Normals keep their old orientation and AlignmentFrameName is left unchanged.
            try
            {
                Points.ForEach(val =>
                {
                    val.CoordinatePoint.ConvertToFrame(alignmentFrame);
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // Dispose of the point clouds
        private bool _disposed = false;
        /// <summary>
        /// Standard dispose pattern guarded by _disposed so repeat calls do nothing. Only the
        /// managed path empties and drops Points. The finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }


            if (disposing)
            {
                // After this, Points is null, so Size returns 0 and the Append overloads return -1
                // for a disposed cloud.
                Points?.Clear();
                Points = null;
            }
            _disposed = true;
        }

        /// <summary>
        /// GC.SuppressFinalize removes the finalizer call, since the managed cleanup has already
        /// run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Runs only if Dispose was not called, and then touches no managed members because
        /// disposing is false.
        /// </summary>
        ~APIPointClouds()
        {
            Dispose(false);
        }
        /// <summary>
        /// The IReportable members give no report output for a point cloud: no grid, and an empty
        /// string.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, string.Empty);
        }
        /// <summary>
        /// Returns an empty string whatever delimiter is passed.
        /// </summary>
        public string AllToString(string delimiter = ",")
        {
            return string.Empty;
        }

        //This function will mirror the point cloud and return it
        public List<PointInPointCloud> MirrorPointClouds(bool CreateANewOneOrUpdateThis, Plane3d plane)
        {
            // Three modes. With a plane and CreateANewOneOrUpdateThis true, it returns mirrored
            // copies and leaves the stored points unchanged. With a plane and false, it mirrors
            // the stored points in place and toggles Mirrored. With a null plane, it applies the
            // in-place mirror again with the stored MirroredPlane. The in-place modes return an
            // empty list.
            List<PointInPointCloud> retValue = new List<PointInPointCloud>();
            try
            {
                if (plane != null)
                {
                    // In copy mode Mirrored is not toggled, but MirroredPlane is still replaced by
                    // the given plane after the loop.
                    if (CreateANewOneOrUpdateThis)
                    {
                        foreach (PointInPointCloud p in Points)
                        {
                            Vector3D newNormal = null;
                            if (p.NormalVector != null)
                            {
                                newNormal = p.NormalVector.MirrorPointToPlane(plane.Normal.ToMathVector());
                            }
                            // A point without a normal gets only its coordinate mirrored. Its copy
                            // keeps the other details from the PointInPointCloud copy constructor.
                            if (newNormal == null)
                            {
                                PointInPointCloud newPt = new PointInPointCloud(p);
                                newPt.CoordinatePoint = new Point3D(p.CoordinatePoint.MirrorPointToPlane(plane));
                                retValue.Add(newPt);
                            }
                            else
                            {
                                PointInPointCloud newPt = new PointInPointCloud(p);
                                newPt.CoordinatePoint = new Point3D(p.CoordinatePoint.MirrorPointToPlane(plane));
                                newPt.NormalVector = new Vector3D(newNormal);
                                retValue.Add(newPt);
                            }
                        }
                    }
                    else
                    {
                        // The same plane mirrors both the coordinate and the normal, and the
                        // normal is mirrored against the plane's normal direction as a vector.
                        foreach (PointInPointCloud p in Points)
                        {
                            p.CoordinatePoint.MirrorCurrentPointToPlane(plane);
                            if (p.NormalVector != null)
                            {
                                p.NormalVector.MirrorCurrentPointToPlane(plane.Normal.ToMathVector());
                            }
                        }

                        //Flip the state one more time
                        Mirrored = !Mirrored;
                    }
                    //Update the the mirroring data
                    MirroredPlane = DeepCopyAClass.DeepClone(plane);
                }
                else
                {
                    // With no plane given and none stored, nothing happens and Mirrored keeps its
                    // value.
                    if (MirroredPlane != null)
                    {
                        foreach (PointInPointCloud p in Points)
                        {
                            p.CoordinatePoint.MirrorCurrentPointToPlane(MirroredPlane);
                            if (p.NormalVector != null)
                            {
                                p.NormalVector.MirrorCurrentPointToPlane(MirroredPlane.Normal.ToMathVector());
                            }
                        }
                        Mirrored = !Mirrored;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return retValue;
        }
    }
}
