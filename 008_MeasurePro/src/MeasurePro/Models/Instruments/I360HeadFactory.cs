/*
 * Builds I360Head objects as supporting instruments: both overloads set SupportingInstrumentType
 * to I360Head and leave InstrumentType at None.
 */
using System;
using MeasurePro.Simulation;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    class I360HeadFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new I360Head()
            {
                ActiveDevicePositionName = devicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.I360Head,
                DisplayName = displayName,
                InstrumentType = API.Globals.InstrumentType.None 
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException unless the device is an I360Head. Only
            // ActiveDevicePositionName is taken from it, and DisplayName is not assigned here.
            I360Head I360Head = (I360Head)device;
            return new I360Head()
            {
                ActiveDevicePositionName = I360Head.ActiveDevicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.I360Head,
                InstrumentType = API.Globals.InstrumentType.None
            };
        }      
    }
}
