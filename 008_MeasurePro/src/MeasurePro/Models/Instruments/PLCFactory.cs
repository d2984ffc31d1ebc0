using log4net;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using static MeasurePro.Simulation.CreateSimulationInstrument;

namespace MeasurePro.Models.Instruments
{
    /// <summary>
    /// Builds PLC supporting instruments as PLCHandleWelleraM objects.
    /// </summary>
    [Serializable]
    class PLCFactory : InstrumentFactory
    {
        /// <summary>
        /// InstrumentType is set to None because the device is identified through
        /// SupportingInstrumentType instead.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new PLCHandleWelleraM()
            {
                ActiveDevicePositionName = devicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.PLC,
                DisplayName = displayName,
                InstrumentType = API.Globals.InstrumentType.None //default case needed for supporting instruments
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws if the device is not a PLCHandleWelleraM; only the position name and
            // display name are copied.
            PLCHandleWelleraM handle = (PLCHandleWelleraM)device;
            return new PLCHandleWelleraM()
            {
                ActiveDevicePositionName = handle.ActiveDevicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.PLC,
                DisplayName = handle.DisplayName,
                InstrumentType = API.Globals.InstrumentType.None //default case needed for supporting instruments
            };
        }
    }
}
