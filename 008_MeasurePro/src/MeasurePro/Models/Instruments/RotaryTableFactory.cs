/*
 * Supplies RotaryTable objects through the two MakeDevice overrides. Each override uses the
 * parameterless constructor and sets only the active position name, display name and
 * InstrumentType, leaving SupportingInstrumentType unassigned.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;


using M3D = System.Windows.Media.Media3D;

namespace MeasurePro.Models.Instruments
{
    /// <summary>
    /// Builds RotaryTable objects, of InstrumentType RotaryTable.
    /// </summary>
    [Serializable]
    class RotaryTableFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new RotaryTable()
            {
                ActiveDevicePositionName = devicePositionName,
                DisplayName = displayName,
                InstrumentType = API.Globals.InstrumentType.RotaryTable
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            // The cast throws InvalidCastException for any device that is not a RotaryTable. A
            // null device passes the cast and fails when its ActiveDevicePositionName is read.
            RotaryTable RTDevice = (RotaryTable)device;
            return new RotaryTable()
            {
                ActiveDevicePositionName = RTDevice.ActiveDevicePositionName,
                DisplayName = RTDevice.DisplayName,
                InstrumentType = API.Globals.InstrumentType.RotaryTable
            };
        }
    }
}
