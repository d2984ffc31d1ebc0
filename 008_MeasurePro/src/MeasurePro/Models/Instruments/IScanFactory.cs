/*
 * Builds IScanHandle instruments of InstrumentType.IScan, passing the main window model and
 * display name to each constructor. The first overload starts from names alone. The second
 * rebuilds a handle from an existing one, copying its position names, alignment frame and active
 * flag, plus a Copy() of its coordinate frame.
 */
using System;
using Microsoft.Office.Interop.Excel;
using MW = System.Windows.MessageBox;
using MeasurePro.Properties;
using log4net;
using System.Windows.Media.Media3D;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    class IScanFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new IScanHandle(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = API.Globals.InstrumentType.IScan,
                DisplayName = displayName
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException for any other instrument type. A null device
            // passes the cast and then fails at handle.DisplayName.
            IScanHandle handle = (IScanHandle)device;
            return new IScanHandle(_mainWindow, handle.DisplayName)
            {
                ActiveDevicePositionName = handle.ActiveDevicePositionName,
                InstrumentType = API.Globals.InstrumentType.IScan,
                DisplayName = handle.DisplayName,
                DevicePositionNames = handle.DevicePositionNames,
                DevicePositionName = handle.DevicePositionName,
                AlignmentFrameName = handle.AlignmentFrameName,
                CoordinateFrame = handle.CoordinateFrame.Copy(),
                IsActiveInstrument = handle.IsActiveInstrument
            };
        }
    }
}
