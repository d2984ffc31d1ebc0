/*
 * Declares two operations: sending a named point cloud as flat float and byte lists, and running a
 * script string.
 */
using System.Collections.Generic;

namespace MeasurePro
{
    interface IPolyworksPluginControl
    {
        bool SendPointCloudToPW(string strName, List<float> coordinates, List<float> normals, List<byte> colors,
            bool IsNormalCalculated);

        bool CallScript(string strPwScript);
    }
}
