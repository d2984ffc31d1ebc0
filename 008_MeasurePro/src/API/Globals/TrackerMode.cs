using System.Runtime.Serialization;

namespace API.Globals
{
    // Used to denote the current mode the tracker is set to. 
    // This should always match the mode indicated in the UI. 
    public enum TrackerMode
    {
        /// <summary>
        /// The EnumMember strings are the serialized names. Values are implicit, so adding a member
        /// anywhere but the end renumbers every later mode.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "SMR Stable Point")]
        SMRStablePoint,
        [EnumMember(Value = "SMR Temporal Probing")]
        SMRTemporal,
        [EnumMember(Value = "SMR Spatial Probing")]
        SMRSpatial,
        [EnumMember(Value = "Probe Single")]
        ProbeSingle,
        [EnumMember(Value = "Probe Scan")]
        ProbeScan,
        [EnumMember(Value = "Probe Continuous Probing")]
        ProbeContiProbing,
        [EnumMember(Value = "Probe Single Point Matrix")]
        ProbeSinglePointMatrix,
        [EnumMember(Value = "iScan Dynamic")]
        iScanDynamic,
        [EnumMember(Value = "STS Dynamic")]
        STSDynamic,
        [EnumMember(Value = "TTL")]
        TTL,
        [EnumMember(Value = "ixteVioMultiSMR")]
        ixteVioMultiSMR,
        [EnumMember(Value = "SinglePointSTS")]
        SinglePointSTS
    };
}
