/*
 * Supplies combo instruments for the InstrumentFactory base, and both MakeDevice overloads return
 * an InstrumentWrapper tagged as InstrumentType.ComboLTLD. One overload builds a fresh wrapper
 * from a position name and a display name. The other rebuilds one from an existing Instrument,
 * carrying over its position names, alignment frame, coordinate frame and active flag.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.Windows.Media.Media3D;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Simulation;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    internal class ComboFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new InstrumentWrapper(displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = API.Globals.InstrumentType.ComboLTLD,
                DisplayName = displayName
            };
        }
        /// <summary>
        /// This overload takes any Instrument without a cast, so the source need not be an
        /// InstrumentWrapper. A null device throws NullReferenceException at the first property
        /// read.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            return new InstrumentWrapper(device.DisplayName)
            {
                ActiveDevicePositionName = device.ActiveDevicePositionName,
                InstrumentType = API.Globals.InstrumentType.ComboLTLD,
                DisplayName = device.DisplayName,
                DevicePositionNames = device.DevicePositionNames,
                DevicePositionName = device.DevicePositionName,
                AlignmentFrameName = device.AlignmentFrameName,
                CoordinateFrame = device.CoordinateFrame.Copy(),
                IsActiveInstrument = device.IsActiveInstrument
            };
        }
    }
}
