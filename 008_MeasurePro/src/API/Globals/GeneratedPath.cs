using LadarInterfaceCSharpWrapper;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;

namespace API.Globals
{
    /// <summary>
    /// Class that allows for storage of the generated path and a potential set point for measurement.
    /// </summary>
    [Serializable]
    public class GeneratedPath : ICloneable, IDisposable, IAPIDataType, IReportable
    {
        /// <summary>
        /// Only read in Dispose(bool). Nothing in this class sets it to true.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Elements are structs, so in-place edits such as Paths[i].position change the array
        /// itself. Any other path sharing this array sees those edits too.
        /// </summary>
        public ScanPathPoint[] Paths { get; private set; }
        /// <summary>
        /// Property containing a position to measure.
        /// </summary>
        public Vector3 set_point_ { get; set; }

        /// <summary>
        /// Property indicating if a set point is available for measurement.
        /// </summary>
        public bool IsSetPointAvailable { get; private set; }

        /// <summary>
        /// DisplayName name
        /// </summary>
		public string DisplayName { get; set; }

        public bool InLaserTrackerFrame { get; set; }

        /// <summary>
        /// Device position name
        /// </summary>
		public string DevicePositionName { get; set; }

        public string InstrumentName { get; set; } = string.Empty;

        public string AlignmentFrameName { get; set; }

        public bool IsVisible { get; set; }

        public bool WasEdited { get; set; }

        public bool IsSavedInProject { get; set; }

        /// <summary>
        /// Leaves InLaserTrackerFrame, AlignmentFrameName and the flags at their defaults.
        /// InstrumentName stays empty.
        /// </summary>
        public GeneratedPath()
        {
            try
            {
                IsSetPointAvailable = false;
                set_point_ = new Vector3();
                Paths = Array.Empty<ScanPathPoint>();
                DisplayName = "";
                DevicePositionName = "";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the Paths array, so frame updates on either path leave the other as it was. A null
        /// source lands in the catch and leaves every property unset.
        /// </summary>
        public GeneratedPath(GeneratedPath rhs)
        {
            try
            {
                Paths = rhs.Paths?.ToArray();
                set_point_ = rhs.set_point_;
                IsSetPointAvailable = rhs.IsSetPointAvailable;
                DisplayName = rhs.DisplayName;
                InLaserTrackerFrame = rhs.InLaserTrackerFrame;
                DevicePositionName = rhs.DevicePositionName;
                AlignmentFrameName = rhs.AlignmentFrameName;
                IsVisible = rhs.IsVisible;
                WasEdited = rhs.WasEdited;
                IsSavedInProject = rhs.IsSavedInProject;

                // A null instrument name is normalised to empty, because frame conversions pass
                // InstrumentName on.
                if (string.IsNullOrEmpty(rhs.InstrumentName))
                {
                    InstrumentName = string.Empty;
                    return;
                }

                InstrumentName = rhs.InstrumentName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The finalizer passes false, so Paths is never cleared on the finalizer thread.
        /// </summary>
        ~GeneratedPath()
        {
            Dispose(false);
        }

        /// <summary>
        /// Constructor that uses a native path array and a set point.
        /// Marks the set point as not available.
        /// </summary>
        public GeneratedPath(ScanPathPoint[] path, Vector3 set_point)
        {
            // ToArray copies the input, so later changes to the caller's array do not affect this
            // path. A null array is caught and leaves Paths null.
            try
            {
                Paths = new ScanPathPoint[path.Length];
                Paths = path.ToArray();
                set_point_ = set_point;
                IsSetPointAvailable = false;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Constructor that uses a native path array and a set point.
        /// Marks the set point as not available.
        /// </summary>
        public GeneratedPath(ScanPathPoint[] path, Vector3 set_point, string devicePositionName)
        {
            // Same copy semantics as the two-argument constructor, plus the device position name.
            try
            {
                Paths = new ScanPathPoint[path.Length];
                Paths = path.ToArray();
                set_point_ = set_point;
                IsSetPointAvailable = false;
                DevicePositionName = devicePositionName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Convertor constructor that converts a list of Point3Ds to a generate path.
        /// Resets the set point and clears the display name.
        /// </summary>
        public GeneratedPath(List<Point3D> values)
        {
            // The double coordinates are narrowed to float. Every point is marked as a scan point
            // with no action, so GetPath returns all of them.
            try
            {
                set_point_ = new Vector3();
                Paths = new ScanPathPoint[values.Count];
                int index = 0;
                foreach (Point3D point in values)
                {
                    Paths[index].position.point.x = (float)point.X;
                    Paths[index].position.point.y = (float)point.Y;
                    Paths[index].position.point.z = (float)point.Z;
                    Paths[index].action = ScanPathAction.Jog;
                    Paths[index].is_scan = true;
                    index++;
                }
                IsSetPointAvailable = false;
                DisplayName = "";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Copies the list. set_point_ and DisplayName keep their default values here.
        /// </summary>
        public GeneratedPath(List<ScanPathPoint> values)
        {
            try
            {
                Paths = new ScanPathPoint[values.Count];
                Paths = values.ToArray();
                IsSetPointAvailable = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to convert the current path into a list of Point3Ds.
        /// </summary>
        public List<Point3D> GetPath(CoordinateFrame coord = null)
        {
            // Only entries with PATH_ACTION_NONE are returned, and action entries such as focus
            // changes are skipped. The coord argument is not used.
            List<Point3D> points = new List<Point3D>();
            try
            {
                foreach (var point in Paths)
                {
                    ScanPathPoint point2;
                    if ((point2=point).action == ScanPathAction.Jog)
                    {
                            points.Add(new Point3D(point2.position.point.x, point2.position.point.y, point2.position.point.z));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return points;
        }

        /// <summary>
        /// Returns the path as a list of strings
        /// </summary>
        public List<string> GetPathAsString()
        {
            // One line per entry, action entries included, in the format produced by ExportString.
            List<string> points = new List<string>();
            try
            {
                foreach (var item in Paths)
                {
                    points.Add(ExportString(item));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return points;
        }

        /// <summary>
        /// Inverses or creates new points to convert current path to the global frame from any other frame or 
        /// converts points from the global frame to the new frame
        /// </summary>
        /// <param name="inverseIFC">If true, points will be inverted. If false, they will be created in a new coordinate frame</param>
        /// <param name="setFocus">Set the focus distance of the path from the average distance of its converted points</param>
        public void UpdatePointsToFrame(AlignmentFrame newFrame, AlignmentFrame previousFrame, bool inverseIFC = false, bool setFocus = false)
        {
            try
            {
                // The name is set before the loop, so it changes even if a conversion later
                // throws.
                AlignmentFrameName = newFrame.DisplayName;
                var distance = 0.0;
                var distanceLastIndex = 0;
                // Only positional entries are converted. Action entries keep their stored
                // coordinates.
                for (int i = 0; i < Paths.Length; i++)
                {
                    if (Paths[i].action == ScanPathAction.Jog)
                    {
                        Point3D point;
                        if (inverseIFC)
                        {
                            MeasureProUtilities.InversePoint(new Point3D(Paths[i].position.point.x, Paths[i].position.point.y,
                                Paths[i].position.point.z, newFrame), out point, InstrumentName);
                        }
                        else
                        {
                            MeasureProUtilities.StitchPoint(new Point3D(Paths[i].position.point.x, Paths[i].position.point.y,
                                Paths[i].position.point.z), out var _point, InstrumentName);
                            point = new Point3D(_point.X, _point.Y, _point.Z, newFrame);
                        }

                        Paths[i].position.point.x = (float)point.X;
                        Paths[i].position.point.y = (float)point.Y;
                        Paths[i].position.point.z = (float)point.Z;

                        // Sums the distance from the origin of each converted point. The sum is
                        // used for the focus distance of the preceding focus-change entry.
                        distance += point.ToMathVector.Length;
                    }
                    else if (Paths[i].action == ScanPathAction.SetFocus & setFocus)
                    {
                        // A focus change at index 0 only starts the first group and writes
                        // nothing.
                        if(i != 0)
                        {
                            // Stores the mean distance of the entries between the two focus
                            // changes. For example, with a focus change at 0, points at 1 to 3
                            // whose lengths add up to 30, and the next change at 4, index 0 gets
                            // 30 / (4 - 0 - 1) = 10.
                            Paths[distanceLastIndex].position.focus_distance = (float)(distance / (i - distanceLastIndex - 1));
                            distance = 0;
                            distanceLastIndex = i;
                        }
                        
                    }
                }

                // The last group runs to the end of the array. Like the earlier groups, its divisor
                // leaves out the focus entry itself, so 3 trailing points after index 4 in a
                // 8-entry path give the sum divided by 3.
                if (setFocus)
                {
                    Paths[distanceLastIndex].position.focus_distance = (float)(distance / (Paths.Length - distanceLastIndex - 1));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public void UpdatePointsToPathFrame(AlignmentFrame coord)
        {
            try
            {
                for (int i = 0; i < Paths.Length; i++)
                {
                    if (Paths[i].action == ScanPathAction.Jog)
                    {
                        // Only re-expresses the coordinates in coord through the Point3D
                        // constructor. Unlike UpdatePointsToFrame, it does not change
                        // AlignmentFrameName or the focus distances.
                        Point3D point = new Point3D(Paths[i].position.point.x, Paths[i].position.point.y, Paths[i].position.point.z,
                            coord);
                        Paths[i].position.point.x = (float)point.X;
                        Paths[i].position.point.y = (float)point.Y;
                        Paths[i].position.point.z = (float)point.Z;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Every field, including the Paths array, is shared with the original.
        /// </summary>
        public GeneratedPath ShallowCopy()
        {
            return (GeneratedPath)this.MemberwiseClone();
        }

        public object Clone()
        {
            // Copies only these five members, Paths as a new array. The frame name, instrument name
            // and visibility or edit flags fall back to constructor defaults.
            GeneratedPath clone = new GeneratedPath()
            {
                Paths = this.Paths?.ToArray(),
                set_point_ = this.set_point_,
                IsSetPointAvailable = this.IsSetPointAvailable,
                DisplayName = this.DisplayName,
                DevicePositionName = this.DevicePositionName
            };
            return clone;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // Only clears the reference. Other holders of the same array keep it.
            if (disposing)
            {
                // Dispose of all managed resources.
                Paths = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string ExportString(ScanPathPoint val)
        {
            var item = string.Empty;
            try
            {
                // The field order is action, is_scan, focus, x, y, z. Lengths are converted to the
                // currently selected length unit, so the same path exports different numbers under
                // different unit settings.
                return $"{val.action},{val.is_scan}" +
                        $",{UnitsConverter.ConvertToSelectedLengthUnitAndToString(val.position.focus_distance)}" +
                        $",{UnitsConverter.ConvertToSelectedLengthUnitAndToString(val.position.point.x)}" +
                        $",{UnitsConverter.ConvertToSelectedLengthUnitAndToString(val.position.point.y)}" +
                        $",{UnitsConverter.ConvertToSelectedLengthUnitAndToString(val.position.point.z)}";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Returned as an empty string only when formatting throws.
            return item;
        }

        /// <summary>
        /// One line per path point (action, is_scan, focus, x, y, z as in ExportString), fields separated by the delimiter.
        /// </summary>
        public string AllToString(string delimiter = ",")
        {
            if (Paths == null)
                return string.Empty;
            return string.Join(Environment.NewLine, Paths.Select(p => ExportString(p).Replace(",", delimiter)));
        }

        /// <summary>
        /// Scan paths are not report items (see ReportModel.AppendToReport); a null grid is skipped there.
        /// </summary>
        public (System.Windows.Controls.Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, null);
        }
    }
}
