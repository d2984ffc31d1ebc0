using System;
using System.Runtime.Serialization;

namespace API.Globals
{
    /*
     * This file defines a enum that indicates the temperature unit type of the API document.
     * The temperature unit type is used in computation.
    */

    [Serializable]
    public enum TemperatureUnitType
    {
        /// <summary>
        /// Values are implicit, so C is 0 and F is 1; inserting a member shifts them.
        /// </summary>
        [EnumMember(Value = "c")]
        TempUnit_C,
        [EnumMember(Value = "f")]
        TempUnit_F,

    }
}
