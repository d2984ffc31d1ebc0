/*
 * Builds SPCHandleM supporting instruments, setting SupportingInstrumentType to SPC and
 * InstrumentType to None in both overloads.
 */
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MessagePack;
using System;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    class SPCFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new SPCHandleM()
            {
                ActiveDevicePositionName = devicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.SPC,
                DisplayName = displayName,
                InstrumentType = API.Globals.InstrumentType.None //default case needed for supporting instruments
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException unless the device is an SPCHandleM. Only its
            // position name and display name pass to the new handle, which is created with the
            // parameterless constructor.
            SPCHandleM handle = (SPCHandleM)device;
            return new SPCHandleM()
            {
                ActiveDevicePositionName = handle.ActiveDevicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.SPC,
                DisplayName = handle.DisplayName,
                InstrumentType = API.Globals.InstrumentType.None //default case needed for supporting instruments
            };
        }
    }
}
