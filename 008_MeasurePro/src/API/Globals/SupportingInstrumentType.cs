/*
 * Lists the kinds of supporting instrument as explicitly numbered values from zero to seven, each
 * carrying the text a data-contract serializer writes in its place.
 */
using System;
using System.Runtime.Serialization;

namespace API.Globals
{
    [Serializable]
    public enum SupportingInstrumentType
    {
        [EnumMember(Value = "None")]
        None = 0,
        [EnumMember(Value = "Robot")]
        Robot = 1,
        [EnumMember(Value = "PLC")]
        PLC = 2,
        [EnumMember(Value = "SPC")]
        SPC = 3,
        /// <summary>
        /// I360Head is written as "I360 Head", with a space, so the serialized text does not match
        /// the member name.
        /// </summary>
        [EnumMember(Value = "I360 Head")]
        I360Head = 4,
        [EnumMember(Value = "Linear Rail")]
        LinearRail = 5,
        [EnumMember(Value = "AutoDetect")]
        AutoDetect = 6,
        [EnumMember(Value = "All")]
        All = 7

    }



}
