/*
 * Holds a named colour map: a list of ColorMapPoint entries, each a point-cloud name, an index and
 * a distance, plus a CAD name and the min and max of the colour range. The constructors set the
 * range and names, then AddPoint and RemovePoint edit the point list in place. AllToString
 * summarises the map for logging. ColorMapPoint uses integer MessagePack keys, while the point
 * list is kept out of field serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace API.Globals
{
    [Serializable]
    public class ColorMap : IAPIDataType, IReportable
    {
        /// <summary>
        /// The attribute targets the backing field, so serializers that honour [Serializable] skip
        /// the point list, and a round trip through them leaves PointData null.
        /// </summary>
        [field: NonSerialized]
        public List<ColorMapPoint> PointData { get;  set; }
        public string DisplayName { get; set; }
        public string CADName { get; private set; }
        public double minValue { get; private set; }
        public double maxValue { get; private set; }
        public bool isVisible { get; set; }
        public string DevicePositionName { get; set; }
        public string AlignmentFrameName { get; set; }
        public bool IsVisible { get; set; }
        public bool WasEdited { get; set; }
        public bool IsSavedInProject { get; set; }
        public bool PointFeatureOrPC { get; private set; }
        public ColorMap()
        {
            PointData = new List<ColorMapPoint>();
            DisplayName = "";
            CADName = "";
            minValue = 0;
            maxValue = 0;
            isVisible = true;
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later AddPoint or RemovePoint calls also
        /// change the caller's list.
        /// </summary>
        public ColorMap(List<ColorMapPoint> pointclouds, string name, string cadName, double min, double max, bool PForPC)
        {
            PointData = pointclouds;
            DisplayName = name;
            CADName = cadName;
            minValue = min;
            maxValue = max;
            isVisible = true;
            PointFeatureOrPC = PForPC;
        }

        /// <summary>
        /// PointData is shared with the source map, so points added or removed through either map
        /// show up in both.
        /// </summary>
        public ColorMap(ColorMap colorMap)
        {
            PointData = colorMap.PointData;
            DisplayName = colorMap.DisplayName;
            CADName = colorMap.CADName;
            minValue = colorMap.minValue;
            maxValue = colorMap.maxValue;
            isVisible = colorMap.isVisible;
            PointFeatureOrPC = colorMap.PointFeatureOrPC;
        }

      
        /// <summary>
        /// Does nothing when PointData is null, for example after a field-serialization round trip.
        /// Duplicates are allowed, so adding the same point twice stores it twice.
        /// </summary>
        public void AddPoint(ColorMapPoint pcName)
        {
            if (PointData != null)
            {
                PointData.Add(pcName);
            }
        }

        /// <summary>
        /// List.Remove matches by Equals, which ColorMapPoint does not override, so only the same
        /// instance is removed, not an equal-valued one. Only the first occurrence goes, and a
        /// point that is absent is ignored.
        /// </summary>
        public void RemovePoint(ColorMapPoint pcName)
        {
            if (PointData != null)
            {
                PointData.Remove(pcName);
            }
        }

        /// <summary>
        /// One line with the map's name, CAD, range and number of points, fields separated by the delimiter.
        /// </summary>
        public string AllToString(string delimiter = ",")
        {
            return $"ColorMap:- DisplayName: {DisplayName}{delimiter} CADName: {CADName}{delimiter} minValue: {minValue}{delimiter} maxValue: {maxValue}{delimiter} " +
                   $"Points: {PointData?.Count ?? 0}{delimiter} DevicePositionName: {DevicePositionName}{delimiter} AlignmentFrameName: {AlignmentFrameName}";
        }

        /// <summary>
        /// Colour maps are not report items (ReportModel.AppendToReport takes features, relationships,
        /// frames, statistics and graphs); a null grid is skipped there.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, null);
        }
    }

    /// <summary>
    /// Keys 0 to 2 fix the MessagePack layout, so renumbering a key makes previously packed data
    /// read into the wrong property.
    /// </summary>
    [MessagePack.MessagePackObjectAttribute(false)]
    [Serializable]
    public class ColorMapPoint
    {
        [MessagePack.KeyAttribute(0)]
        public string PCName { get; private set; }
        [MessagePack.KeyAttribute(1)]
        public int PCIndex { get; private set; }
        [MessagePack.KeyAttribute(2)]
        public double Distance { get; private set; }

        public ColorMapPoint()
        {
            PCName = "";
            PCIndex = 0;
            Distance = 0.0;
        }

        public ColorMapPoint(string pcName, int pcIndex, double distance)
        {
            PCName = pcName;
            PCIndex = pcIndex;
            Distance = distance;
        }
    }
}
