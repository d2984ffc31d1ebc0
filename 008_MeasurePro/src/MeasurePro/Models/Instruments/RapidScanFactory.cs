/*
 * Builds RapidScanM instruments of InstrumentType.RapidScan, each constructed with the main window
 * model and display name.
 */
using MeasurePro.Utilities;
using System;
using MeasurePro.Simulation;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    class RapidScanFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new RapidScanM(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = API.Globals.InstrumentType.RapidScan,
                DisplayName = displayName
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException unless the device is a RapidScanM. Only the
            // active position name and display name are carried over, with no frames or active
            // flag.
            RapidScanM rapidScanM = (RapidScanM)device;
            return new RapidScanM(_mainWindow, rapidScanM.DisplayName)
            {
                ActiveDevicePositionName = rapidScanM.ActiveDevicePositionName,
                InstrumentType = API.Globals.InstrumentType.RapidScan,
                DisplayName = rapidScanM.DisplayName
            };
        } 
    }
}
