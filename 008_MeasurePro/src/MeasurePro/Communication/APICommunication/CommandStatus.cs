/*
 * Enumerates command states, each serialized as display text, so DoesNotExist is written as "Does
 * Not Exist".
 */
using System.Runtime.Serialization;

namespace MeasurePro.Communication.APICommunication
{
    public enum CommandStatus
    {
        [EnumMember(Value = "Pending")]
        Pending,
        [EnumMember(Value = "Executing")]
        Executing,
        [EnumMember(Value = "Complete")]
        Complete,
        [EnumMember(Value = "Does Not Exist")]
        DoesNotExist,
        [EnumMember(Value = "Parameter Name is invalid")]
        ParameterInvalid,
    }
}
