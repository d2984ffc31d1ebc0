// Stands in for the SenseLock LC dongle SDK (LCDefine) that 006's licence check reads: no dongle is attached here, so every call refuses.
using System;

public static class LCDefine
{
    /// <summary>
    /// What every call returns: no dongle is attached to this machine.
    /// </summary>
    public const uint LC_DEVICE_NOT_FOUND = 0xFF;

    public enum LC_OPEN_ERRORS : uint { LC_OK = 0, LC_ALREADY_OPEN = 1 }
    public enum LC_READ_ERRORS : uint { LC_OK = 0 }
    public enum LC_WRITE_ERRORS : uint { LC_OK = 0 }
    public enum LC_PASSWD_ERRORS : uint { LC_OK = 0 }
    public enum LC_GET_HARDWARE_INFO_ERRORS : uint { LC_OK = 0 }

    public struct LC_hardware_info
    {
        public byte[] serialNumber;
    }

    public static uint LC_open(uint vendor, uint index, ref IntPtr handle)
    {
        handle = IntPtr.Zero;
        return LC_DEVICE_NOT_FOUND;
    }

    public static uint LC_close(IntPtr handle) { return LC_DEVICE_NOT_FOUND; }

    public static uint LC_get_hardware_info(IntPtr handle, ref LC_hardware_info info) { return LC_DEVICE_NOT_FOUND; }

    public static uint LC_passwd(IntPtr handle, int type, byte[] password) { return LC_DEVICE_NOT_FOUND; }

    public static uint LC_read(IntPtr handle, int block, byte[] buffer) { return LC_DEVICE_NOT_FOUND; }

    public static uint LC_write(IntPtr handle, int block, byte[] buffer) { return LC_DEVICE_NOT_FOUND; }
}
