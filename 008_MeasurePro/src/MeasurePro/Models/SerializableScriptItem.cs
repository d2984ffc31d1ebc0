using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MeasurePro.Models
{
    /// <summary>
    /// One script line as it is written to a script file (one XML element per line): the command
    /// name, its argument values and the name of the variable its result is stored in.
    /// ArgumentTypes only tells the XmlSerializer which types the arguments have and is not written.
    /// </summary>
    [XmlInclude(typeof(List<string>))]
    public class SerializableScriptItem
    {
        public string Name { get; set; }
        public List<object> InputParameters { get; set; } = new List<object>();
        public string ReturnVariableName { get; set; }

        [XmlIgnore]
        public List<Type> ArgumentTypes { get; set; } = new List<Type>();

        public SerializableScriptItem()
        {
        }

        public SerializableScriptItem(string name, List<Type> argumentTypes, List<object> inputParameters, string returnVariableName)
        {
            Name = name;
            ArgumentTypes = new List<Type>(argumentTypes);
            InputParameters = new List<object>(inputParameters);
            ReturnVariableName = returnVariableName;
        }
    }
}
