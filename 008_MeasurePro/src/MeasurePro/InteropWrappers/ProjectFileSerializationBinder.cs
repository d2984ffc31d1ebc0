using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace MeasurePro.InteropWrappers
{
    /// <summary>
    /// Binder for every BinaryFormatter that reads a project file. It admits only the types the
    /// program writes into those files: types of this program's own assemblies, primitives, enums,
    /// a few plain framework values, the generic collections the saved classes hold (with allowed
    /// type arguments), arrays of these, and the MathNet matrix a Matrix3d keeps. Any other type
    /// named in the file is refused with a SerializationException instead of being created.
    /// </summary>
    public class ProjectFileSerializationBinder : SerializationBinder
    {
        static readonly HashSet<string> OwnAssemblies = new HashSet<string>
        {
            typeof(ProjectFileSerializationBinder).Assembly.GetName().Name, "API", "LadarInterfaceCSharpWrapper", "laser_tracker_driver_wrapper",
            "MeasurementOperator", "EldeDor", "api_robot_control", "RapidScanInterfaceCSharpWrapper", "RobotInterface"
        };

        static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
        {
            typeof(object), typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(StringBuilder),
            typeof(Nullable<>), typeof(KeyValuePair<,>), typeof(List<>), typeof(Dictionary<,>), typeof(HashSet<>), typeof(LinkedList<>),
            typeof(ConcurrentQueue<>), typeof(ValueTuple<,>), typeof(ValueTuple<,,>),
            // the comparers a Dictionary or HashSet made with the default comparer writes along
            Type.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
            Type.GetType("System.Collections.Generic.ObjectEqualityComparer`1"),
            Type.GetType("System.Collections.Generic.EnumEqualityComparer`1"),
            typeof(MathNet.Numerics.LinearAlgebra.Double.DenseMatrix),
            typeof(MathNet.Numerics.LinearAlgebra.Storage.DenseColumnMajorMatrixStorage<>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            return Allowed(Type.GetType(String.Format("{0}, {1}", typeName, assemblyName)), typeName);
        }

        /// <summary>
        /// Returns the resolved type when it may be read from a project file; throws otherwise,
        /// also when the name did not resolve, so the formatter does not look the name up itself.
        /// </summary>
        public static Type Allowed(Type type, string typeName)
        {
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type " + typeName + " is not read from project files.");
            }
            return type;
        }

        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            }
            return type.IsPrimitive || type.IsEnum || AllowedTypes.Contains(type) || OwnAssemblies.Contains(type.Assembly.GetName().Name);
        }
    }
}
