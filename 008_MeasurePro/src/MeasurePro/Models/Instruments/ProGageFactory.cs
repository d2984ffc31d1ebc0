/*
 * Builds ProGageHandle instruments of InstrumentType.ProGage, passing the main window model and
 * display name to the constructor. One overload starts from a position name and a display name.
 * The other rebuilds a handle from an existing ProGageHandle, taking its position names, alignment
 * frame and active flag, plus a Copy() of its coordinate frame.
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
    class ProGageFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new ProGageHandle(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = API.Globals.InstrumentType.ProGage,
                DisplayName = displayName
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException for any device that is not a ProGageHandle.
            // DevicePositionNames is assigned as it is, while the coordinate frame goes through
            // Copy().
            ProGageHandle handle = (ProGageHandle)device;
            return new ProGageHandle(_mainWindow, handle.DisplayName)
            {
                ActiveDevicePositionName = handle.ActiveDevicePositionName,
                InstrumentType = API.Globals.InstrumentType.ProGage,
                DisplayName = handle.DisplayName,
                DevicePositionNames = handle.DevicePositionNames,
                DevicePositionName  = handle.DevicePositionName,
                AlignmentFrameName =  handle.AlignmentFrameName,
                CoordinateFrame = handle.CoordinateFrame.Copy(),
                IsActiveInstrument = handle.IsActiveInstrument
            };
        }
    }
}
