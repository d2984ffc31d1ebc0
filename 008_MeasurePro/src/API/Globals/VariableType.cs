using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace API.Globals
{
    /// <summary>
    /// This file defines a enum VariableType.
    /// The variable type is defining the type of variable of the instruction. 
    /// The variable is always a string input form APIs, but the type indicate what variable we should parse the the string to.
    /// E.g.  BCG 4.54 25 15.6 0.32, the parameters are all double parameters.
    /// E.g.  BSP myPoint1, the parameter myPoint 1 is an ID parameter.
    /// 5.6.0 (2023-10-06)
    /// Add ErrorCode and Empty
    /// 5.5.1 (2023.08.08)
    /// These type will get rid of some compatibility issue.
    /// </summary>
    [Serializable]
    public enum VariableType
    {
        /// <summary>
        /// The EnumMember strings are the names used when serializing. Values are implicit, so new
        /// types belong at the end to keep the existing numbers stable.
        /// </summary>
        [EnumMember(Value = "String")]
        String,
        [EnumMember(Value = "Int")]
        Int,
        [EnumMember(Value = "Double")]
        Double,
        [EnumMember(Value = "Error Code")]
        ErrorCode,
        [EnumMember(Value = "List of Strings")]
        ListString,
        [EnumMember(Value = "List of Ints")]
        ListInt,
        [EnumMember(Value = "List of Doubles")]
        ListDouble,
        [EnumMember(Value = "List of Variables")]
        ListVariable,
        [EnumMember(Value = "Empty")]
        Empty,
    }


}
