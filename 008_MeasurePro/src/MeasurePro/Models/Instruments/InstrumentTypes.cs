/*
 * Implements a factory per instrument kind. Each factory builds a handle either fresh, from a
 * device position and display name, or as a copy of an existing instrument. CreateDevice forwards
 * to the protected MakeDevice overloads, so callers pick a factory rather than a constructor. The
 * copy overloads of the measuring-instrument factories cast the source to the expected handle
 * class. They carry over the name, alignment frame, coordinate frame and active flag, rebuild the
 * device-position set, and normalise null position names to empty strings. On any exception they
 * log it and return null. The robot copy carries over only the name and active position.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;

namespace MeasurePro.Models.Instruments
{
    /// <summary>
    /// Subclasses supply the two MakeDevice overloads. The public CreateDevice methods are the only
    /// entry points and add no logic.
    /// </summary>
    internal abstract class InstrumentFactory
    {
        protected abstract Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName = "");
        protected abstract Instrument MakeDevice(MainWindowM _mainWindow, Instrument device);
        public Instrument CreateDevice(MainWindowM _mainWindow, string devicePositionName, string displayName = "")
        {
            return MakeDevice(_mainWindow, devicePositionName, displayName);
        }
        public Instrument CreateDevice(MainWindowM _mainWindow, Instrument device)
        {
            return MakeDevice(_mainWindow, device);
        }
    }
    [Serializable]
    internal class LADARFactory : InstrumentFactory
    {
        /// <summary>
        /// The position argument goes to ActiveDevicePositionName, not DevicePositionName.
        /// DisplayName is set again after the constructor has received it.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new LADARHandle(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = InstrumentType.LADAR,
                DisplayName = displayName
            };
        }
        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            try
            {                
                // A source that is not a LADARHandle throws InvalidCastException here. The catch
                // logs it and the method returns null.
                LADARHandle ladar = (LADARHandle)device;
                // The source handle itself is passed to the LADARHandle constructor, while the
                // object initializer then overrides the listed properties.
                Instrument device2 = new LADARHandle(_mainWindow, ladar)
                {
                    InstrumentType = InstrumentType.LADAR,
                    DisplayName = ladar.DisplayName,
                    AlignmentFrameName = ladar.AlignmentFrameName,
                    CoordinateFrame = ladar.CoordinateFrame.Copy(),
                    IsActiveInstrument = ladar.IsActiveInstrument,
                };
                if (ladar.DevicePositionNames == null)
                {
                    device2.DevicePositionNames = new HashSet<string>();
                }
                else
                {
                    // A new set with the source's comparer: lookups match the original, and edits
                    // to either set stay separate.
                    device2.DevicePositionNames = new HashSet<string>(ladar.DevicePositionNames, ladar.DevicePositionNames.Comparer);
                }
                // Turns a null active position into an empty string.
                if (string.IsNullOrEmpty(ladar.ActiveDevicePositionName))
                {
                    device2.ActiveDevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = ladar.ActiveDevicePositionName;
                }
                // A non-empty DevicePositionName wins over the active one. For example, a source
                // with Active "P2" and DevicePositionName "P1" yields a copy with both set to
                // "P1". A source with an empty DevicePositionName keeps Active "P2" and gets
                // DevicePositionName "".
                if (string.IsNullOrEmpty(ladar.DevicePositionName))
                {
                    device2.DevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = device2.DevicePositionName = ladar.DevicePositionName;
                }
                return device2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

    }
    [Serializable]
    internal class LaserTrackerFactory : InstrumentFactory
    {
        /// <summary>
        /// As with LADAR, the position argument is stored as the active device position.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new LaserTrackerHandle(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                InstrumentType = InstrumentType.LaserTracker,
                DisplayName = displayName,
            };
        }
        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            try
            {
                // A wrong source type throws here and the method returns null after logging.
                LaserTrackerHandle tracker = (LaserTrackerHandle)device;
                // Only the display name is passed to the constructor. Every other value comes
                // through the initializer and the steps below.
                Instrument device2 = new LaserTrackerHandle(_mainWindow, tracker.DisplayName)
                {
                    ActiveDevicePositionName = tracker.ActiveDevicePositionName,
                    InstrumentType = InstrumentType.LaserTracker,
                    DisplayName = tracker.DisplayName,
                    AlignmentFrameName = tracker.AlignmentFrameName,
                    CoordinateFrame = tracker.CoordinateFrame.Copy(),
                    IsActiveInstrument = tracker.IsActiveInstrument,
                };
                if (tracker.DevicePositionNames == null)
                {
                    device2.DevicePositionNames = new HashSet<string>();
                }
                else
                {
                    device2.DevicePositionNames = new HashSet<string>(tracker.DevicePositionNames, tracker.DevicePositionNames.Comparer);
                }
                if (string.IsNullOrEmpty(tracker.ActiveDevicePositionName))
                {
                    device2.ActiveDevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = tracker.ActiveDevicePositionName;
                }
                // Same precedence as the LADAR copy: a non-empty DevicePositionName also becomes
                // the active position.
                if (string.IsNullOrEmpty(tracker.DevicePositionName))
                {
                    device2.DevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = device2.DevicePositionName = tracker.DevicePositionName;
                }
                return device2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
    }



    [Serializable]
    internal class RadianFactory : InstrumentFactory
    {
        /// <summary>
        /// Unlike the other fresh-build methods, this one stores the position in DevicePositionName
        /// and leaves ActiveDevicePositionName at its default.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new TrackerHandle(_mainWindow, displayName)
            {
                DevicePositionName = devicePositionName,
                InstrumentType = InstrumentType.Radian,
                DisplayName = displayName
            };
        }
        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            try
            {
                // Requires a TrackerHandle source; any other type throws and the method returns
                // null after logging.
                TrackerHandle tracker = (TrackerHandle)device;
                Instrument device2 = new LaserTrackerHandle(_mainWindow, tracker.DisplayName)
                {
                    ActiveDevicePositionName = tracker.ActiveDevicePositionName,
                    InstrumentType = InstrumentType.LaserTracker,
                    DisplayName = tracker.DisplayName,
                    AlignmentFrameName = tracker.AlignmentFrameName,
                    CoordinateFrame = tracker.CoordinateFrame.Copy(),
                    IsActiveInstrument = tracker.IsActiveInstrument,
                };
                if (tracker.DevicePositionNames == null)
                {
                    device2.DevicePositionNames = new HashSet<string>();
                }
                else
                {
                    device2.DevicePositionNames = new HashSet<string>(tracker.DevicePositionNames, tracker.DevicePositionNames.Comparer);
                }
                if (string.IsNullOrEmpty(tracker.ActiveDevicePositionName))
                {
                    device2.ActiveDevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = tracker.ActiveDevicePositionName;
                }
                // A non-empty source DevicePositionName also replaces the active position on the
                // copy.
                if (string.IsNullOrEmpty(tracker.DevicePositionName))
                {
                    device2.DevicePositionName = string.Empty;
                }
                else
                {
                    device2.ActiveDevicePositionName = device2.DevicePositionName = tracker.DevicePositionName;
                }
                return device2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
    }
    [Serializable]
    internal class IndustrialRobotFactory : InstrumentFactory
    {
        /// <summary>
        /// Robots are flagged through SupportingInstrumentType, with InstrumentType set to None, so
        /// they are told apart from measuring instruments.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, string devicePositionName, string displayName)
        {
            return new RobotM(_mainWindow, displayName)
            {
                ActiveDevicePositionName = devicePositionName,
                SupportingInstrumentType = SupportingInstrumentType.Robot,
                DisplayName = displayName,
                InstrumentType = InstrumentType.None
            };
        }
        /// <summary>
        /// Has no try/catch, so a non-RobotM source makes the cast exception reach the caller. Only
        /// the display name and active position are carried over.
        /// </summary>
        protected override Instrument MakeDevice(MainWindowM _mainWindow, Instrument device)
        {
            RobotM robot_ = (RobotM)device;
            return new RobotM(_mainWindow, robot_.DisplayName)
            {
                ActiveDevicePositionName = robot_.ActiveDevicePositionName,
                SupportingInstrumentType = SupportingInstrumentType.Robot,
                DisplayName = robot_.DisplayName,
                InstrumentType = InstrumentType.None
            };
        }
    }


}
