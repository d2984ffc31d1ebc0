/*
 * Builds LinearRail supporting instruments with InstrumentType left at None. Rebuilding from an
 * existing rail copies only its names. When the static APIInternalMode and SimulationModeON flags
 * are both set, the new rail also gets its own simulation instrument and a rebuilt set of the
 * source's linked segments. Any failure in that step is logged, and the rail is still returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Media3D;

using log4net;
using log4net.Appender;

using static MeasurePro.Simulation.CreateSimulationInstrument;

using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Simulation;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    class LinearRailFactory : InstrumentFactory
    {
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new LinearRail(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.LinearRail,
                DisplayName = displayName,
                InstrumentType = API.Globals.InstrumentType.None
            };
        }

        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            LinearRail LRDevice = (LinearRail)device;
            // The variable is declared as Instrument, so each later use of LinearRail members
            // needs a cast.
            Instrument linearRail = new LinearRail(_mainWindow, LRDevice.DisplayName)
            {
                ActiveDevicePositionName = LRDevice.ActiveDevicePositionName,
                SupportingInstrumentType = API.Globals.SupportingInstrumentType.LinearRail,
                InstrumentType = API.Globals.InstrumentType.None,
                DisplayName = LRDevice.DisplayName
            };

            try
            {
                if (MainWindow.APIInternalMode && MainWindowM.SimulationModeON)
                {
                    ((LinearRail)linearRail).CreateSimulationInstrument = new CreateSimulationInstrument(_mainWindow, LRDevice.DisplayName, "");
                    ((LinearRail)linearRail).CreateSimulationInstrument.CreateInstrument(API.Globals.SupportingInstrumentType.LinearRail);

                    // This runs after CreateInstrument, so the new dictionary replaces the
                    // LinkedSegments reference on the new simulation object. When the source has
                    // none, whatever CreateInstrument left stays in place.
                    if(LRDevice.CreateSimulationInstrument.LinkedSegments != null)
                    {
                        ((LinearRail)linearRail).CreateSimulationInstrument.LinkedSegments = new Dictionary<string, LinkedObjects>();
                        // Each value is wrapped in a new LinkedObjects built from the source value
                        // under the same key, so the two rails do not share one dictionary.
                        foreach (var linkedSegment in LRDevice.CreateSimulationInstrument.LinkedSegments)
                        {
                            ((LinearRail)linearRail).CreateSimulationInstrument.LinkedSegments.Add(linkedSegment.Key, new LinkedObjects(linkedSegment.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here, including a null simulation instrument on the source, are only
                // logged. The rail is then returned without its simulation setup finished.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return linearRail;
        } 
    }
}
