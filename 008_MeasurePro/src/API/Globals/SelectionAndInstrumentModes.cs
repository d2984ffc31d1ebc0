using System;

namespace API.Globals
{
    /// <summary>
    /// What a point-cloud selection stroke does to the points it covers.
    /// </summary>
    [Serializable]
    public enum PointCloudSelectionMode
    {
        None,
        Select,
        Deselect,
        Inner,
        kElementSelection
    }

    /// <summary>
    /// Shape of the point-cloud selection tool.
    /// </summary>
    [Serializable]
    public enum PointCloudSelectionType
    {
        CircularBrush,
        Rectangle,
        Polygon
    }

    /// <summary>
    /// Whether a selection takes only the visible surface or every point behind it.
    /// </summary>
    [Serializable]
    public enum PointCloudSelectionDepth
    {
        FullDepth3D,
        SurfaceOnly2D
    }

    /// <summary>
    /// Servo state of the laser radar head.
    /// </summary>
    [Serializable]
    public enum InstrumentServoMode
    {
        Off,
        Idle,
        Servo
    }

    /// <summary>
    /// Groups of the LADAR ribbon tab whose buttons are switched together.
    /// </summary>
    [Serializable]
    public enum LDRibbonTabGroupNames
    {
        RibbonGroupBasic,
        RibbonGroupCalibration,
        RibbonGroupInternalDebug
    }

    /// <summary>
    /// Colour names of the robot status indicator.
    /// </summary>
    [Serializable]
    public enum RobotColors
    {
        Red
    }
}
