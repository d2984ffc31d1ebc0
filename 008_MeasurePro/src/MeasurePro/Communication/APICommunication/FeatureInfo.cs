/*
 * Flat data object describing one feature: a name, three groups of X, Y and Z components, four
 * size values, text fields for device position, alignment frame, nominal type and feature type,
 * and a list of associated node names.
 */
using System;
using System.Collections.Generic;

namespace MeasurePro.Communication.APICommunication
{
    public class FeatureInfo
    {
        public string Name { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        /// <summary>
        /// NormalX to NormalZ and AxisX to AxisZ are separate components; nothing here normalizes
        /// them or checks them against each other.
        /// </summary>
        public double NormalX { get; set; }
        public double NormalY { get; set; }
        public double NormalZ { get; set; }
        public double AxisX { get; set; }
        public double AxisY { get; set; }
        public double AxisZ { get; set; }

        /// <summary>
        /// All four size values exist on every instance regardless of FeatureType; the
        /// parameterless constructor sets each to 0.0.
        /// </summary>
        public double Length { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }

        public string DevicePosition { get; set; }
        public string AlignmentFrame { get; set; }
        public string NominalType { get; set; }

        public string FeatureType { get; set; }

        /// <summary>
        /// Not assigned by the parameterless constructor, so it is null there; the other
        /// constructor stores the caller's list reference from its children argument.
        /// </summary>
        public List<string> AssociatedNodes { get; set; }

        public FeatureInfo()
        {
            try
            {
                Name = string.Empty;
                X = 0.0;
                Y = 0.0;
                Z = 0.0;
                NormalX = 0.0;
                NormalY = 0.0;
                NormalZ = 0.0;
                AxisX = 0.0;
                AxisY = 0.0;
                AxisZ = 0.0;
                Length = 0.0;
                Width = 0.0;
                Height = 0.0;
                Radius = 0.0;
                DevicePosition = string.Empty;
                AlignmentFrame = string.Empty;
                NominalType = string.Empty;
                FeatureType = string.Empty;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public FeatureInfo(string name, double x, double y, double z, double nx, double ny, double nz,
            double ax, double ay, double az, double length, double width, double height, double radius, string position, string frame, string nominalType, string featureType, List<string> children)
        {
            // Arguments map in order: x, y, z to the first triple, nx to nz to the normal, ax to
            // az to the axis, then length, width, height, radius, position, frame, nominalType,
            // featureType and children.
            try
            {
                Name = name;
                X = x;
                Y = y;
                Z = z;
                NormalX = nx;
                NormalY = ny;
                NormalZ = nz;
                AxisX = ax;
                AxisY = ay;
                AxisZ = az;
                Length = length;
                Width = width;
                Height = height;
                Radius = radius;
                DevicePosition = position;
                AlignmentFrame = frame;
                NominalType = nominalType;
                FeatureType = featureType;
                AssociatedNodes = children;
            }
            catch (Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
