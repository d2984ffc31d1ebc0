/*
 * Defines the point-cloud kinds callers choose from, with values matching the COM surface and
 * boundary values, and the contract that PolyWorksControl implements.
 */
using System.Collections.Generic;

namespace RenraBex
{
    public enum PointCloudType
    {
        PointCloudType_Surface = 0,
        PointCloudType_Boundary = 1,
    }

    interface IPolyworksPluginControl
    {
        bool SendPointCloudToPW(string strName, List<float> coordinates, List<float> normals, List<byte> colors, PointCloudType pointCloudType = PointCloudType.PointCloudType_Surface);
        bool CallScript(string strPwScript);
    }    
}
