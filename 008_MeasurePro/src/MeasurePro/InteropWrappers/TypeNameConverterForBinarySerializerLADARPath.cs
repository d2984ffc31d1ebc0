/*
 * Maps binary-deserialized type names that use the LaserRadarInterfaceCSharpWrapper prefix onto
 * the matching LadarInterfaceCSharpWrapper scan-path types. Any other name is resolved by
 * Type.GetType and passed through ProjectFileSerializationBinder.Allowed.
 */
using System;
using System.Runtime.Serialization;
using LadarInterfaceCSharpWrapper;
using static LadarInterfaceCSharpWrapper.ScanPathPoint;
using static LadarInterfaceCSharpWrapper.ScanPathAction;

namespace MeasurePro.InteropWrappers
{
    public class TypeNameConverterForBinarySerializerLADARPath : SerializationBinder
    {
        public string OldNameSpace = "LaserRadarInterfaceCSharpWrapper";
        public string NewNameSpace = "LadarInterfaceCSharpWrapper";
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;
            // This check must come before the plain ScanPathPoint check, because the nested name
            // "ScanPathPoint+ScanPathPosition" also starts with that prefix and would otherwise
            // bind to ScanPathPoint.
            if (typeName.StartsWith("LaserRadarInterfaceCSharpWrapper.ScanPathPoint+ScanPathPosition"))
            {
                typeToDeserialize = typeof(ScanPathPosition);
            }
            else if (typeName.StartsWith("LaserRadarInterfaceCSharpWrapper.ScanPathPoint"))
            {
                typeToDeserialize = typeof(ScanPathPoint);
            }
            else if (typeName.StartsWith("LaserRadarInterfaceCSharpWrapper.Vector3"))
            {
                typeToDeserialize = typeof(Vector3);
            }
            else if (typeName.StartsWith("LaserRadarInterfaceCSharpWrapper.ScanPathAction"))
            {
                typeToDeserialize = typeof(ScanPathAction);
            }
            else
            {
                // Joins the names as "typeName, assemblyName" for Type.GetType, then returns
                // whatever Allowed gives back for that type and name.
                typeToDeserialize = ProjectFileSerializationBinder.Allowed(Type.GetType(String.Format("{0}, {1}", typeName, assemblyName)), typeName);
            }
            
            return typeToDeserialize;
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // The base binder chooses the names written out, and nothing after this changes them.
            base.BindToName(serializedType, out assemblyName, out typeName);
            var test = serializedType.ToString().Contains("LaserRadarInterfaceCSharpWrapper");
        }

    }


}
