/*
 * Provides read-only lookups over InstrumentsContainer that find instruments by display name,
 * type, supporting type, active flag, connection state, device position name or IP address. It
 * also has two routines that copy instrument data files into a new project folder, and one of them
 * can also reset alignment frames. Each lookup walks GetAllData() in container order and returns
 * the first match, so when several instruments qualify, their order decides the result. ComboLTLD
 * entries are InstrumentWrapper objects whose Instrument dictionary holds sub-instruments, and
 * only some methods look inside them. Every method catches its own exceptions, logs them through
 * LogError.logger and returns a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using API;
using Globals = API.Globals;

namespace MeasurePro.Models
{
    /// <summary>
    /// TreeModel is a class that represents the model for the tree view.
    /// </summary>
    public partial class TreeModel
    {
        #region Helpers

        /// <summary>
        /// Gets the instrument based on DisplayName input.
        /// </summary>
        /// <param name="segment_name"></param>
        /// <returns></returns>
        public Instruments.Instrument GetInstrument(string segment_name)
        {
            // Searches in two passes so top-level instruments win over combo sub-instruments. Take
            // a ComboLTLD wrapper holding a sub-instrument named A, followed later by a plain
            // instrument also named A: the plain one is returned, because the first pass ends
            // before any wrapper is opened.
            try
            {
                // The same guard opens most lookups here: a missing or empty container logs a
                // warning and yields the method's fallback, so that case never surfaces as an
                // exception.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                // A null or empty name does not mean not found. It falls back to the first
                // instrument flagged active, which may be a ComboLTLD wrapper rather than a
                // sub-instrument, or null if none is active.
                if (string.IsNullOrEmpty(segment_name))
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Input Instrument Name is empty. Providing Active Instrument.");
                    return this.GetActiveInstrument();
                }

                // First pass: exact, case-sensitive display-name match against top-level entries
                // only.
                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.DisplayName == segment_name)
                    {
                        return instrument;
                    }
                }

                // The second pass runs only when no top-level name matched, and it looks inside
                // each ComboLTLD wrapper's sub-instruments.
                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    if (item.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        // The cast relies on every ComboLTLD entry being an InstrumentWrapper; any
                        // other object with that type would raise InvalidCastException, which the
                        // catch below logs.
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)item).Instrument.Values)
                        {
                            if (instr.DisplayName == segment_name)
                            {
                                return instr;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the search at once; the input name is logged alongside the
                // message and stack trace.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: segment_name: " + segment_name);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached after an exception or when neither pass matched, so null stands for both not
            // found and failed.
            return null;
        }

        /// <summary>
        /// Gets the instrument based on instrument type input.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Instruments.Instrument GetInstrument(Globals.InstrumentType type)
        {
            try
            {
                // Single pass in container order: a top-level instrument of the requested type is
                // returned at once, and a ComboLTLD wrapper of another type has its
                // sub-instruments checked before the walk moves on.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Asking for ComboLTLD itself returns the wrapper here, because this test
                    // comes before the wrapper branch.
                    if (instrument.InstrumentType == type)
                    {
                        return instrument;
                    }
                    else if (instrument.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        // Because the walk is single-pass, a matching sub-instrument in an earlier
                        // wrapper beats a plain instrument later in the container, unlike the
                        // two-pass order of the name overload.
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)instrument).Instrument.Values)
                        {
                            if (instr.InstrumentType == type)
                            {
                                return instr;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: type: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the instrument based on instrument type input, or the sub instrument of a combo instrument.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="comboSubInstType"></param>
        /// <returns></returns>
        public Instruments.Instrument GetInstrument(Globals.InstrumentType type, Globals.InstrumentType comboSubInstType)
        {
            try
            {
                // The two types play different roles: type is matched against top-level entries,
                // while comboSubInstType is matched only inside ComboLTLD wrappers.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // If type is ComboLTLD, the first wrapper matches here and its sub-instruments
                    // are never examined.
                    if (instrument.InstrumentType == type)
                    {
                        return instrument;
                    }
                    else if (instrument.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        // Every wrapper is searched for comboSubInstType whatever type is. With
                        // type X, comboSubInstType Y and a container ordered [wrapper holding a Y
                        // sub-instrument, plain X], the Y sub-instrument is returned because the
                        // wrapper comes first.
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)instrument).Instrument.Values)
                        {
                            if (instr.InstrumentType == comboSubInstType)
                            {
                                return instr;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: type: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


        /// <summary>
        /// Gets the active instrument based on instrument type input.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Instruments.Instrument GetActiveInstrument(Globals.InstrumentType type)
        {
            try
            {
                // A top-level match needs both the requested type and that entry's own
                // IsActiveInstrument flag.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.InstrumentType == type && instrument.IsActiveInstrument)
                    {
                        return instrument;
                    }
                    else if (instrument.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        // Wrappers are opened whether active or not, but the test below reads the
                        // active flag of the wrapper through instrument, not the flag of the
                        // sub-instrument. A matching sub-instrument of an active wrapper therefore
                        // qualifies, and none from an inactive wrapper does.
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)instrument).Instrument.Values)
                        {
                            if (instr.InstrumentType == type && instrument.IsActiveInstrument)
                            {
                                return instr;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the active instrument based on instrument type input, or the sub instrument of an active combo instrument.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="comboSubInstType"></param>
        /// <returns></returns>
        public Instruments.Instrument GetActiveInstrument(Globals.InstrumentType type, Globals.InstrumentType comboSubInstType)
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // When type is ComboLTLD, an active wrapper is returned directly by this first
                    // test.
                    if (instrument.InstrumentType == type && instrument.IsActiveInstrument)
                    {
                        return instrument;
                    }
                    else if (instrument.InstrumentType == Globals.InstrumentType.ComboLTLD && instrument.IsActiveInstrument)
                    {
                        // Here the wrapper must be active before it is opened. The sub-instrument
                        // is then chosen by comboSubInstType alone, with no active check of its
                        // own.
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)instrument).Instrument.Values)
                        {
                            if (instr.InstrumentType == comboSubInstType)
                            {
                                return instr;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


        /// <summary>
        /// Get the current active instrument.
        /// </summary>
        /// <returns></returns>
        public Instruments.Instrument GetActiveInstrument()
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                // Only top-level entries are scanned, so when the active entry is a ComboLTLD
                // wrapper the wrapper is returned, not one of its sub-instruments. If several are
                // flagged active, the earliest in container order wins.
                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.IsActiveInstrument)
                    {
                        return instrument;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the instrument display name based on DP Name input.
        /// </summary>
        /// <param name="DevicePositionName"></param>
        /// <returns></returns>
        public string GetInstrumentNameFromDPName(string DevicePositionName)
        {
            try
            {
                // Every failure path here yields an empty string, never null: no instruments,
                // empty input, no owner found, or an exception.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return "";
                }

                if(string.IsNullOrEmpty(DevicePositionName))
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Input DP Name is empty");
                    return "";
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Ownership is tested with DevicePositionNames.Contains on top-level
                    // instruments only. The first instrument whose collection contains the name
                    // supplies its DisplayName, and sub-instruments inside ComboLTLD wrappers are
                    // not searched.
                    if (instrument.DevicePositionNames.Contains(DevicePositionName))
                    {
                        return instrument.DisplayName;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: DevicePositionName: " + DevicePositionName);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Gets the active instrument's name.
        /// </summary>
        /// <returns></returns>
        public string GetActiveInstrumentName()
        {
            // string.Empty is the result for no instruments, no active instrument and an exception
            // alike, so an empty return cannot tell these cases apart.
            string instrumentName = string.Empty;
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return instrumentName;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Follows the same rule as GetActiveInstrument(): top-level only and first
                    // active entry wins, so an active ComboLTLD wrapper yields the wrapper's
                    // DisplayName.
                    if (instrument.IsActiveInstrument)
                    {
                        return instrument.DisplayName;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return instrumentName;
        }

        /// <summary>
        /// Gets the active instrument's name.
        /// </summary>
        /// <returns></returns>
        public string GetActiveInstrumentName(Globals.InstrumentType type)
        {
            string instrumentName = string.Empty;
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return instrumentName;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Unlike GetActiveInstrument(type), this overload does not look inside
                    // ComboLTLD wrappers, so an active sub-instrument of the requested type gives
                    // an empty string.
                    if (instrument.InstrumentType == type && instrument.IsActiveInstrument)
                    {
                        return instrument.DisplayName;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return instrumentName;
        }

        /// <summary>
        /// Gets the active instruments instrument type and instrument itself.
        /// </summary>
        /// <returns></returns>
        public Tuple<Instruments.Instrument, Globals.InstrumentType> GetActiveInstrumentAndType()
        {
            try
            {
                // The caller must null-check the tuple itself, since no instruments, no active
                // instrument and an exception all return null.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.IsActiveInstrument)
                    {
                        // The tuple pairs the instrument with its own InstrumentType, so for an
                        // active ComboLTLD wrapper Item1 is the wrapper and Item2 is ComboLTLD.
                        return new Tuple<Instruments.Instrument, Globals.InstrumentType>(instrument, instrument.InstrumentType);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the active instruments name and instrument type.
        /// </summary>
        /// <returns></returns>
        public Tuple<string, Globals.InstrumentType> GetActiveInstrumentNameAndType()
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.IsActiveInstrument)
                    {
                        // Gives the same pair as GetActiveInstrumentAndType() but with the
                        // DisplayName in Item1; null covers the same three cases.
                        return new Tuple<string, Globals.InstrumentType>(instrument.DisplayName, instrument.InstrumentType);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Based on input name, find instrument type.
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public Globals.InstrumentType GetInstrumentType(string displayName)
        {
            try
            {
                // InstrumentType.None is returned for no instruments, an unknown name and an
                // exception, so None alone does not show which case occurred.
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return Globals.InstrumentType.None;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Only top-level display names are compared, so a name that exists only as a
                    // sub-instrument of a ComboLTLD wrapper gives None. A null displayName matches
                    // only an instrument whose DisplayName is also null.
                    if (instrument.DisplayName == displayName)
                    {
                        return instrument.InstrumentType;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return Globals.InstrumentType.None;
        }

        /// <summary>
        /// Based on input name, find supporting instrument type.
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public Globals.SupportingInstrumentType GetSupportingInstrumentType(string displayName)
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return Globals.SupportingInstrumentType.None;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Uses the same top-level name search as GetInstrumentType but returns
                    // SupportingInstrumentType, with SupportingInstrumentType.None as the fallback
                    // in every miss or failure.
                    if (instrument.DisplayName == displayName)
                    {
                        return instrument.SupportingInstrumentType;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return Globals.SupportingInstrumentType.None;
        }

        /// <summary>
        /// Gets the first connected instrument with particular instrument type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Instruments.Instrument GetAnyConnectedInstrument(Globals.InstrumentType type)
        {
            try
            {
                // Never reassigned, so it is the null returned when the scan finds nothing; the
                // result is null exactly when no connected instrument of the type exists or the
                // lookup fails.
                Instruments.Instrument instrument = null;
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    // Both conditions are checked on the same top-level entry: its type and its
                    // own IsDeviceConnected flag.
                    if (item.InstrumentType == type && item.IsDeviceConnected)
                    {
                        return item;
                    }
                    else if (item.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)item).Instrument.Values)
                        {
                            // Sub-instruments are tested with their own IsDeviceConnected, unlike
                            // the wrapper-level active check in GetActiveInstrument(type).
                            if (instr.InstrumentType == type && instr.IsDeviceConnected)
                            {
                                return instr;
                            }
                        }
                    }
                }
                return instrument;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Return list of all instruments with specific instrument type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Instruments.Instrument> GetAllConnectedInstrument(Globals.InstrumentType type)
        {
            try
            {
                // Collects top-level instruments of the type plus matching sub-instruments of
                // ComboLTLD wrappers. IsDeviceConnected is not read, so disconnected instruments
                // are included.
                List<Instruments.Instrument> instruments = new List<Instruments.Instrument>();
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    // An empty container returns null here rather than the empty list built above,
                    // and an exception also returns null, so the result may be null or an empty
                    // list.
                    return null;
                }

                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    if (item.InstrumentType == type)
                    {
                        // A wrapper that matches the type is added whole and its sub-instruments
                        // are not examined, because the wrapper branch is an else-if.
                        instruments.Add(item);
                    }
                    else if (item.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)item).Instrument.Values)
                        {
                            if (instr.InstrumentType == type)
                            {
                                instruments.Add(instr);
                            }
                        }
                    }
                }
                return instruments;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Return list of all instruments with specific supporting instrument type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Instruments.Instrument> GetAllConnectedInstrument(Globals.SupportingInstrumentType type)
        {
            try
            {
                List<Instruments.Instrument> instruments = new List<Instruments.Instrument>();
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    // Filters on SupportingInstrumentType over top-level entries only, without
                    // reading IsDeviceConnected. The result is null on an empty container or an
                    // exception, and otherwise a list that may be empty.
                    if (item.SupportingInstrumentType == type)
                    {
                        instruments.Add(item);
                    }
                }
                return instruments;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets all instruments that are connected.
        /// </summary>
        /// <returns></returns>
        public List<Instruments.Instrument> GetAllConnectedInstrument()
        {
            // Created before the try so that both the empty-container path and the catch return a
            // list, never null; after an exception it holds whatever was added before the failure.
            List<Instruments.Instrument> instruments = new List<Instruments.Instrument>();
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return instruments;
                }

                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    // A connected wrapper is added as one entry and its sub-instruments are
                    // skipped; only a disconnected wrapper has its sub-instruments checked one by
                    // one. For a disconnected wrapper with sub-instrument A connected and B not,
                    // only A is added.
                    if (item.IsDeviceConnected)
                    {
                        instruments.Add(item);
                    }
                    else if (item.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)item).Instrument.Values)
                        {
                            if (instr.IsDeviceConnected)
                            {
                                instruments.Add(instr);
                            }
                        }
                    }
                }
                return instruments;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return instruments;
        }

        /// <summary>
        /// Get list of all instruments with specific instrument type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Instruments.Instrument> GetAllInstruments(Globals.InstrumentType type)
        {
            // Declared outside the try, so unlike GetAllConnectedInstrument(type) this returns an
            // empty list for an empty container and a partial list after an exception.
            List<Instruments.Instrument> instruments = new List<Instruments.Instrument>();
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return instruments;
                }

                foreach (Instruments.Instrument item in this.InstrumentsContainer.GetAllData())
                {
                    // Matching follows GetAllConnectedInstrument(type): a wrapper that matches is
                    // taken whole, and otherwise the matching sub-instruments of each ComboLTLD
                    // wrapper are added.
                    if (item.InstrumentType == type)
                    {
                        instruments.Add(item);
                    }
                    else if (item.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        foreach (Instruments.Instrument instr in ((Instruments.InstrumentWrapper)item).Instrument.Values)
                        {
                            if (instr.InstrumentType == type)
                            {
                                instruments.Add(instr);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return instruments;
        }

        /// <summary>
        /// Gets the instrument based on instrument type and IP address input.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public Instruments.Instrument GetInstrumentOnIPAddress(Globals.InstrumentType type, string ipAddress)
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return null;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // string.Compare is case-sensitive and treats two nulls as equal, so a null
                    // ipAddress matches an instrument of the type whose ConnectionIPAddress is
                    // also null. Only top-level instruments are searched.
                    if (instrument.InstrumentType == type && string.Compare(instrument.ConnectionIPAddress, ipAddress) == 0)
                    {
                        return instrument;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString() + ", ipAddress: " + ipAddress);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets total number of instruments with an input type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetNumberOfInstrumentsOfType(Globals.InstrumentType type)
        {
            int total = 0;
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return total;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Counts top-level entries only: a ComboLTLD wrapper counts once when type is
                    // ComboLTLD, and its sub-instruments are never counted. With one plain X
                    // instrument and a wrapper holding another X, the count is 1.
                    if (instrument.InstrumentType == type)
                    {
                        ++total;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return total;
        }

        /// <summary>
        /// Gets total number of supporting instruments with an input type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetNumberOfInstrumentsOfType(Globals.SupportingInstrumentType type)
        {
            int total = 0;
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return total;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // Counts top-level entries by SupportingInstrumentType; zero also comes back
                    // for an empty container or after an exception.
                    if (instrument.SupportingInstrumentType == type)
                    {
                        ++total;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString());
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return total;
        }

        /// <summary>
        /// Check if the input instrument name is active or not.
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public bool IsThisInstrumentActive(string displayName)
        {
            try
            {
                if (this.InstrumentsContainer == null || this.InstrumentsContainer.Count < 1)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("No Instruments Added.");
                    return false;
                }

                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    // The name and the active flag must hold on the same top-level entry, and with
                    // duplicate display names any active one gives true. A sub-instrument name
                    // matches only if a top-level entry shares it.
                    if (instrument.DisplayName == displayName && instrument.IsActiveInstrument)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: displayName: " + displayName);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Checks if any instruments are connected.
        /// </summary>
        /// <returns></returns>
        public bool AnyInstrumentConnected()
        {
            try
            {
                // This method has no container guard: a null InstrumentsContainer throws inside
                // the try, is logged, and false is returned. Only the top-level IsDeviceConnected
                // flags are read, so wrapper sub-instruments are not considered.
                foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                {
                    if (instrument.IsDeviceConnected)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Do handling based on New Project's Data Retention
        /// </summary>
        /// <param name="newProjectDataRetentionEnum"></param>
        /// <param name="newProjectPath"></param>
        /// <param name="devicePositionRetentionEnum"></param>
        /// <returns></returns>
        public List<string> InstrumentNewProjectRetention(Globals.NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, Globals.NewProjectDataRetentionEnum devicePositionRetentionEnum)
        {
            // Declared before the try so that names already gathered are returned even if copying
            // or resetting fails partway.
            List<string> instrumentNames = new List<string>();
            try
            {
                // This warning is logged on every call, whatever enum values are passed.
                Utilities.ErrorHandle.LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                // The returned list is filled from the tree view before any file is copied, so it
                // does not show which copies succeeded.
                instrumentNames.AddRange(this.GetAllInstrumentNamesFromTreeview());
                // GetAllInstrumentNamesFromTreeview is called again for the copy loop, so the
                // files copied follow what it returns at that moment.
                foreach (string name in this.GetAllInstrumentNamesFromTreeview())
                {
                    // Each instrument has one data file named after it. For name Laser1 and
                    // newProjectPath C:\Proj, the destination is C:\Proj\Data\Laser1.apimpint,
                    // copied from the same file name under AutoSaveDirectory\Data.
                    string source = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), name + ".apimpint");
                    string dest = Path.Combine(Path.Combine(newProjectPath, "Data"), name + ".apimpint");

                    Utilities.MeasureProUtilities.CopyFile(source, dest);
                }
                // Only NominalAndMeasured triggers the reset below; any other value leaves frames
                // and device positions untouched, and only the file copies happen.
                if (devicePositionRetentionEnum == Globals.NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    // Walks the container itself rather than the tree-view names, so the reset
                    // applies to every stored instrument.
                    foreach (Instruments.Instrument instrument in this.InstrumentsContainer.GetAllData())
                    {
                        string instr_Name = instrument.DisplayName;
                        // For a combo, each dictionary key is a sub-instrument name. The key equal
                        // to parentDisplayName is handled as the parent, and every other key as a
                        // child.
                        if (instrument.InstrumentType == Globals.InstrumentType.ComboLTLD)
                        {
                            Instruments.InstrumentWrapper instruments = (Instruments.InstrumentWrapper)instrument;
                            foreach (string instr in instruments.Instrument.Keys)
                            {
                                if (instr != instruments.parentDisplayName)
                                {
                                    // A child gets the Original frame and is repositioned through
                                    // MoveChildInstrumentCAD, rather than having a matrix applied
                                    // directly.
                                    instruments.Instrument[instr].AlignmentFrameName = "Original";
                                    MoveChildInstrumentCAD(instr);
                                }
                                else
                                {
                                    // The parent gets the Original frame, has the identity
                                    // transform applied to its item under the INSTRUMENTS segment,
                                    // and then has its details saved.
                                    instruments.Instrument[instr].AlignmentFrameName = "Original";
                                    Hoops.VisualizeUtilities.ApplyMatrixToItem(Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS, instr, Globals.AlignmentFrame.Identity.GetTransformationMatrixTranspose(), false, true);
                                    SaveInstrumentDetails(instr);
                                }
                            }
                        }
                        else if (instrument.InstrumentType != Globals.InstrumentType.None)
                        {
                            // Instruments of type None skip this branch. For the rest, the frame
                            // is set on the entry fetched by name, the identity transform is
                            // applied, and the instrument is fetched again through
                            // GetInstrument(string) to reset its device position and frame.
                            this.InstrumentsContainer.GetData(instr_Name).AlignmentFrameName = "Original";
                            Hoops.VisualizeUtilities.ApplyMatrixToItem(Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS, instr_Name, Globals.AlignmentFrame.Identity.GetTransformationMatrixTranspose(), false, false);
                            // If GetInstrument returns null here, the resulting exception is
                            // caught below. The remaining instruments are then not reset, but the
                            // gathered names are still returned.
                            this.GetInstrument(instr_Name).ActiveDevicePositionName = "Device Position";
                            this.GetInstrument(instr_Name).AlignmentFrameName = "Original";
                            // The save follows both assignments, so it runs after the device
                            // position and frame have been reset.
                            SaveInstrumentDetails(instr_Name);
                            Utilities.ErrorHandle.LogError.logger.Info("New Active Device Position: Device Position, Active Frame Name: Original");
                        }
                    }
                }
                return instrumentNames;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return instrumentNames;
        }

        /// <summary>
        /// Do handling based on New Project's Data Retention
        /// </summary>
        /// <param name="newProjectDataRetentionEnum"></param>
        /// <param name="newProjectPath"></param>
        /// <param name="devicePositionRetentionEnum"></param>
        /// <returns></returns>
        public List<string> SupportingInstrumentNewProjectRetention(Globals.NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, Globals.NewProjectDataRetentionEnum devicePositionRetentionEnum)
        {
            List<string> instrumentNames = new List<string>();
            try
            {
                Utilities.ErrorHandle.LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                // Uses the same copy routine over supporting-instrument names from the tree view.
                // devicePositionRetentionEnum is not read here, so no frames or device positions
                // are reset.
                instrumentNames.AddRange(this.GetAllSupportInstrumentNamesFromTreeview());
                foreach (string name in this.GetAllSupportInstrumentNamesFromTreeview())
                {
                    // Supporting instruments use the same Data folder and .apimpint naming as
                    // regular instruments, so the two routines write into the same destination
                    // folder.
                    string source = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), name + ".apimpint");
                    string dest = Path.Combine(Path.Combine(newProjectPath, "Data"), name + ".apimpint");

                    Utilities.MeasureProUtilities.CopyFile(source, dest);
                }
                return instrumentNames;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // After an exception, the full name list added before the copies is still returned.
            return instrumentNames;
        }
        #endregion
    }
}
