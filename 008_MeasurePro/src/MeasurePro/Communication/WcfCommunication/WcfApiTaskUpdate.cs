/*
 * Carries the outcome of one command over WCF: its name, a success flag, an error code and a text
 * return value, each serialized as a DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace MeasurePro.Communication.WcfCommunication
{
    [Serializable]
    [DataContract]
    public class WcfApiTaskUpdate
    {
        [DataMember]
        public string CommandName { get; set; }
        
        [DataMember]
        public bool SuccessOrFailure { get; set; }

        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public string ReturnValue { get; set; }
    }
}
