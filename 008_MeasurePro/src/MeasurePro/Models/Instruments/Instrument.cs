/*
 * Defines the serializable base for measuring instruments. It holds the naming, device-position,
 * alignment-frame, coordinate-frame, range and connection state, and declares the connect,
 * disconnect and post-delete cleanup hooks that each concrete instrument implements. Derived
 * classes play audible cues through PlaySound, which builds a new player on the UI thread, or
 * through PlaySoundcontinuously, which replays the player PlaySound last built. Dispose runs the
 * subclass cleanup, then releases the CAD reference, then clears the player. InstrumentWrapper
 * groups sub-instruments by display name and pushes its active device position and alignment frame
 * down to each of them.
 */
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace MeasurePro.Models.Instruments
{
    [Serializable]
    public abstract class Instrument
    {
        public string DisplayName { get; set; } = string.Empty;
        public string DevicePositionName { get; set; } = string.Empty;
        /// <summary>
        /// Kept separate from DevicePositionName. The factory copy methods overwrite it with
        /// DevicePositionName whenever the source's DevicePositionName is non-empty.
        /// </summary>
        public string ActiveDevicePositionName { get; set; } = string.Empty;
        /// <summary>
        /// The factory copy methods rebuild this set with the source's comparer. A copied
        /// instrument therefore gets its own set that looks up names the same way as the original.
        /// </summary>
        public HashSet<string> DevicePositionNames { get; set; } = new HashSet<string>();
        public string AlignmentFrameName { get; set; } = string.Empty;
        public bool DisplayInstrumentLaserLineInViz
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as the global frame. The factories assign a Copy() result to each new instrument
        /// rather than the source's frame reference.
        /// </summary>
        public CoordinateFrame CoordinateFrame { get; set; } = CoordinateFrame.GlobalCS();
        public float MinRange { get; set; } = 100;
        public float MaxRange { get; set; } = 5000;
        public bool IsRangeInfoVizualized { get; set; } = default;
        public int NumberOfRangeCircles { get; set; } = default;
        public int NumberOfValidRangeCircles { get; set; } = default;
        public bool IsActiveInstrument { get; set; } = default;

        /// <summary>
        /// Not persisted, so after deserialization this reads null. Dispose(true) also sets it to
        /// null.
        /// </summary>
        [field: NonSerialized]
        public CAD CAD { get; set; }
        public string ConnectionIPAddress { get; set; } = "192.168.0.168";

        public string InstrumentSerialNumber { get; set; } = "";
        /// <summary>
        /// Skipped by serialization, so a deserialized instrument reports false until a subclass
        /// sets it again.
        /// </summary>
        [field: NonSerialized]
        public bool IsDeviceConnected
        {
            get; set;
        } = false;

        public InstrumentType InstrumentType
        {
            get; set;
        }

        # region Virtual Functions
        /// <summary>
        /// function to connect to the device
        /// </summary>
        public abstract MPError.ErrorCode ConnectDevice();
        /// <summary>
        /// function to disconnect to the device
        /// </summary>
        public abstract MPError.ErrorCode DisconnectDevice();

        /// <summary>
        /// Dispose() calls this first, while CAD is still assigned, so subclass cleanup can still
        /// reach it.
        /// </summary>
        public abstract MPError.ErrorCode ClearDataAfterDelete();
        #endregion

        /// <summary>
        /// Not serialized. Field initializers do not run on deserialization, so a deserialized
        /// instrument holds null here until PlaySound assigns a new player.
        /// </summary>
        [field: NonSerialized]
        protected MediaPlayer ScanningSound
        {
            get;
            set;
        } = new MediaPlayer();
        /// <summary>
        /// To play the sound based on the ENUM
        /// </summary>
        /// <param name="playSound"></param>
        protected virtual void PlaySound(PlaySound playSound)
        {
            // When sounds are muted in the settings, the method returns before resolving a URI or
            // touching the player. Otherwise it resolves the sound file for the operation and,
            // through InvokeUIAction, replaces ScanningSound with a new MediaPlayer that opens and
            // plays it. The inner catch logs failures from the UI call. The outer catch covers the
            // settings lookup and the URI resolution.
            try
            {
                if(MeasureProSetting.MPSettings.MuteSounds)
                {
                    return;
                }
                Uri uri = MeasureProUtilities.GetUriSoundBasedOnOperation(playSound);

                try
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // A new player is built on each call. PlaySoundcontinuously later replays
                        // whichever player was built last here.
                        ScanningSound = new MediaPlayer();
                        ScanningSound.Open(uri);
                        ScanningSound.Play();
                    });
                }
                catch(Exception exc)
                {
                    LogError.logger.Warn("Error playing the sound");
                    LogError.logger.Debug("Exception Stack Trace: " + exc.StackTrace);
                    LogError.logger.Error("Exception Message: " + exc.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads no new URI. It rewinds and replays the current ScanningSound, so it repeats
        /// whatever sound PlaySound last opened. Like PlaySound, it returns early when sounds are
        /// muted.
        /// </summary>
        protected virtual void PlaySoundcontinuously()
        {
            try
            {
                if (MeasureProSetting.MPSettings.MuteSounds)
                {
                    return;
                }
                try
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Rewinding first makes Play start the clip from its beginning, even if an
                        // earlier playback ran to the end.
                        ScanningSound.Position = TimeSpan.Zero;
                        ScanningSound.Play();
                    });
                }
                catch (Exception exc)
                {
                    LogError.logger.Error("Exception Message: " + exc.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Parameterless path, also used by InstrumentWrapper through base(). It leaves
        /// InstrumentType and SupportingInstrumentType at their defaults, with the laser line
        /// turned off.
        /// </summary>
        public Instrument()
        {
            try
            {
                DisplayInstrumentLaserLineInViz = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public Instrument(string displayName, InstrumentType instrumentType)
        {
            try
            {
                DisplayName = displayName;
                InstrumentType = instrumentType;
                // The laser-line flag is taken from the global visualize settings at construction.
                // Later changes to that setting do not reach this instance.
                this.DisplayInstrumentLaserLineInViz = MeasureProSetting.MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used for supporting devices such as robots. InstrumentType stays at its default, and the
        /// laser line is always off rather than read from settings.
        /// </summary>
        public Instrument(string displayName, SupportingInstrumentType instrumentType)
        {
            try
            {
                DisplayName = displayName;
                SupportingInstrumentType = instrumentType;
                DisplayInstrumentLaserLineInViz = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// MemberwiseClone copies field values only. Reference members such as DevicePositionNames,
        /// CoordinateFrame, CAD and ScanningSound are shared between the original and the copy.
        /// Returns null if cloning throws.
        /// </summary>
        public Instrument ShallowCopy()
        {
            try
            {
                return (Instrument)this.MemberwiseClone();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
        public SupportingInstrumentType SupportingInstrumentType { get; set; }

        // Track whether Dispose has been called.
        private bool _disposed;
        /// <summary>
        /// This function needs to get called to clean up the implicit and explicit variables
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // Check to see if Dispose has already been called.
                if (this._disposed)
                {
                    return;
                }
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Only the explicit path (disposing true) drops the CAD reference. The
                    // finalizer passes false and releases nothing, because other managed objects
                    // may already have been finalized at that point.
                    CAD = null;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Order matters. Subclass cleanup runs first while CAD is still set; then Dispose(true)
        /// releases CAD; then SuppressFinalize stops the finalizer from calling Dispose(false)
        /// later. Finally the player is cleared on the UI thread. If any step throws, the exception
        /// is logged and the remaining steps are skipped.
        /// </summary>
        public void Dispose()
        {
            try
            {
                ClearDataAfterDelete();
                Dispose(true);
                System.GC.SuppressFinalize(this);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ScanningSound = null;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Reached only when Dispose() was not called, because Dispose() suppresses finalization.
        /// </summary>
        ~Instrument()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// A composite instrument. It owns no hardware of its own and holds sub-instruments, syncing
    /// its active position and frame down to them.
    /// </summary>
    [Serializable]
    public class InstrumentWrapper : Instrument
    {
        /// <summary>
        /// Keyed by the sub-instrument's display name, so a name can appear only once.
        /// </summary>
        public Dictionary<string, Instrument> Instrument { get; set; }//List of Trackers, Radians, Lasers, etc....
        /// <summary>
        /// Maps each InstrumentType to one display name. Because Add rejects a duplicate key, a
        /// wrapper can hold at most one sub-instrument per type.
        /// </summary>
        public Dictionary<InstrumentType, string> InstrumentTypesAndNamesInCombo { get; set; }
        public string parentDisplayName { get; set; }
        /// <summary>
        /// Leaves both dictionaries null. AddInstrument and the update methods would then throw,
        /// and they log that exception.
        /// </summary>
        private InstrumentWrapper() { }
        public InstrumentWrapper(string displayName) : base()
        {
            try
            {
                DisplayName = displayName;
                Instrument = new Dictionary<string, Instrument>();
                InstrumentTypesAndNamesInCombo = new Dictionary<InstrumentType, string>();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// After this empty finalizer, the base finalizer still runs and calls Dispose(false).
        /// </summary>
        ~InstrumentWrapper() { }
        /// <summary>
        /// Adds to both dictionaries and returns true. A duplicate display name or a duplicate
        /// instrument type makes Add throw, which is logged, and false is returned. If the name was
        /// new but the type already existed, the first dictionary keeps the new entry anyway.
        /// </summary>
        public bool AddInstrument(string displayName, Instrument handle)
        {
            try
            {
                Instrument.Add(displayName, handle);
                InstrumentTypesAndNamesInCombo.Add(handle.InstrumentType, displayName);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        public void SetParentInstrument(string parent)
        {
            try
            {
                parentDisplayName = parent;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region virtual functions in the base class
        /// <summary>
        /// Returns success without touching the sub-instruments. Each child connects through its
        /// own handle.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        public override MPError.ErrorCode DisconnectDevice()
        {
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        #endregion
        /// <summary>
        /// Copies only the active device position to every sub-instrument. AlignmentFrameName is
        /// left as it is; the next method also syncs the frame.
        /// </summary>
        public void UpdateDevicePositionActiveForSubInstruments()
        {
            try
            {
                foreach (Instrument device in Instrument.Values)
                {
                    device.ActiveDevicePositionName = this.ActiveDevicePositionName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Syncs both the active position and the alignment frame, then logs each child's new
        /// values at Info level. An empty wrapper does nothing.
        /// </summary>
        public void UpdateActiveDevicePositionAndActiveFrameForSubInstruments()
        {
            try
            {
                foreach (Instrument device in Instrument.Values)
                {
                    device.ActiveDevicePositionName = this.ActiveDevicePositionName;
                    device.AlignmentFrameName = this.AlignmentFrameName;
                    LogError.logger.Info("subInst : " + device.DisplayName + "'s new ActiveDP: " + device.ActiveDevicePositionName + " and new AlignmentFrameName: " + device.AlignmentFrameName);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
