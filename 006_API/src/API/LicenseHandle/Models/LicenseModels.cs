/*
 * Declares the shared license types: a delegate for handlers that take a sender and a
 * LicenseUpdated argument, and enums for dongle memory slots, license kinds, license status and
 * error codes, and license update events. The enums are plain value sets with no behaviour.
 * Members tagged with EnumMember carry a readable text alongside their name.
 */
using System;

namespace API.LicenseHandle.Models
{
    /// <summary>
    /// Handlers get the raising object plus a LicenseUpdated argument, the usual (sender, args)
    /// event shape.
    /// </summary>
    public delegate void LicenseUpdatedDelegate(object sender, LicenseUpdated e);

    /// <summary>
    /// The uint values are set by hand and are not consecutive, so code must name members rather
    /// than count or loop from zero.
    /// </summary>
    public enum DongleLicenseMem : uint
    {
        DONLGE_ONLINE_KEY = 3,
        DONLGE_OFFLINE_KEY = 5,
        DONLGE_ACCESSED_KEY = 6
    }

    /// <summary>
    /// Backed by ushort and numbered by position: LICENSE_SOFT_KEY 0, LICENSE_DONGLE 1,
    /// LICENSE_NONE 2; LICENSE_NONE has no EnumMember text.
    /// </summary>
    [System.Serializable]
    public enum LicenseType : ushort
    {
        [System.Runtime.Serialization.EnumMember(Value = "Online License")]
        LICENSE_SOFT_KEY = 0,
        [System.Runtime.Serialization.EnumMember(Value = "Floating Dongle License")]
        LICENSE_DONGLE,
        LICENSE_NONE
    }

    /// <summary>
    /// Numbered from 0 in declaration order, so LICENSE_VALID is 1 and LICENSE_DONGLE_MISMATCH is
    /// 12; inserting a member shifts every later value.
    /// </summary>
    [System.Serializable]
    public enum LicenseErrorCodes
    {
        LICENSE_NONE=0,

        [System.Runtime.Serialization.EnumMember(Value = "Valid License")]
        LICENSE_VALID,

        [System.Runtime.Serialization.EnumMember(Value = "License is Invalid Or Could Not be Verified")]
        LICENSE_INVALID,

        [System.Runtime.Serialization.EnumMember(Value = "License could not be verified online")]
        LICENSE_ONLINE_VALIDATION_FAILED,

        [System.Runtime.Serialization.EnumMember(Value = "License online validation succeded")]
        LICENSE_ONLINE_VALIDATION_SUCCESS,

        [System.Runtime.Serialization.EnumMember(Value = "License has expired. Please contact your API representative")]
        LICENSE_EXPIRED,
        [System.Runtime.Serialization.EnumMember(Value = "License has been suspended. Please contact your API representative")]
        LICENSE_SUSPENDED,

        [System.Runtime.Serialization.EnumMember(Value = "Dongle License could not be opened.")]
        LICENSE_DONGLE_OPEN_FAILED,
        [System.Runtime.Serialization.EnumMember(Value = "Dongle License could not be accessed")]
        LICENSE_DONGLE_HW_ACCESS_FAILED,
        [System.Runtime.Serialization.EnumMember(Value = "Dongle License login failed")]
        LICENSE_DONGLE_LOGIN_FAILED,
        [System.Runtime.Serialization.EnumMember(Value = "Dongle License data access failed")]
        LICENSE_DONGLE_DATA_ACCESS_FAILED,
        [System.Runtime.Serialization.EnumMember(Value = "Dongle License online key invalid")]
        LICENSE_DONGLE_INVALID_ONLINE_KEY,
        [System.Runtime.Serialization.EnumMember(Value = "Dongle License info mismatch")]
        LICENSE_DONGLE_MISMATCH
    }

    /// <summary>
    /// No explicit values, so LICENSEUPDATE_NONE is 0, which is also the default of an unset field,
    /// and LICENSEUPDATE_KEY_VALIDATED is 4.
    /// </summary>
    [System.Serializable]
    public enum LicenseUpdate
    {
        LICENSEUPDATE_NONE,
        LICENSEUPDATE_KEY_EXPIRED,
        LICENSEUPDATE_DONGLE_PLUGGED_IN,
        LICENSEUPDATE_DONGLE_PLUGGED_OUT,
        LICENSEUPDATE_KEY_VALIDATED
    }
}
