/*
 * Declares the COM enum and two interfaces used to create point clouds in the current project and
 * fill them with coordinate, normal and color arrays. The TypeIdentifier and Guid attributes let
 * the runtime match these types to their COM counterparts by GUID identity rather than by
 * assembly.
 */
#pragma warning disable CS1591
namespace IMInspectLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [CompilerGenerated()]
    [TypeIdentifier("F0BE4B39-994D-419B-A7F7-EEA36B9F9A65", "IMInspectLib.EPointCloudType")]
    [Guid("0ED1AD4F-5569-4D0F-9EF7-8FDDD590D766")]
    public enum EPointCloudType
    {
        /// <summary>
        /// FIRST and LAST share values with SURFACE (0) and BOUNDARY (1), so they mark the bounds
        /// of the valid range rather than naming extra kinds.
        /// </summary>
        E_FIRST_POINT_CLOUD_TYPE = 0,
        E_POINT_CLOUD_SURFACE = 0,
        E_POINT_CLOUD_BOUNDARY = 1,
        E_LAST_POINT_CLOUD_TYPE = 1,
    }

    [CompilerGenerated()]
    [TypeIdentifier()]
    [Guid("159FAA0C-1461-11D7-9397-00B0D0224D3A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IIMPointCloud
    {
        /// <summary>
        /// Coordinates and normals are passed as float SAFEARRAYs and colors as a byte SAFEARRAY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointsAdd([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R4)] [In()] ref Array pArrayCoords_, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_R4)] [In()] ref Array pArrayNormals_, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)] [In()] ref Array pArrayColors_);
    }

    [CompilerGenerated()]
    [TypeIdentifier()]
    [Guid("2D90E82A-1460-11D7-9397-00B0D0224D3A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IIMInspectProject
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CommandCenterCreate([MarshalAs(UnmanagedType.Interface)] out IIMCommandCenter ppIIMCommandCenter_);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void PointCloudCreateData([MarshalAs(UnmanagedType.Interface)] out IIMPointCloud ppIIMPointCloud_, [MarshalAs(UnmanagedType.LPWStr)] [In()] string pObjectName_, [In()] int interactiveState_ = 1);
    }
}
#pragma warning restore
