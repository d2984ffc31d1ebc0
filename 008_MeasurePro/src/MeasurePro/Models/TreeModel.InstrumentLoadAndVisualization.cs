/*
 * Rebuilds instruments from saved project data and keeps the 3D view and tree in step with them.
 * AddInstrumentFromProject picks a factory by InstrumentType and stores the result in
 * InstrumentsContainer, which is created on first use. It then draws the instrument's CAD through
 * AddInstrumentInVisualization and places it using a device position's alignment frame and the
 * instrument's coordinate frame. Supporting devices go through AddSupportingInstrumentFromProject
 * instead. UI and tree work runs through MeasureProUtilities.InvokeUIAction, and most methods log
 * exceptions and swallow them rather than rethrow.
 */
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Restores one saved instrument. It branches on the saved type, builds or reuses a live
        /// instance, registers it with MainWindowModel where the branch does so, and adds it to
        /// InstrumentsContainer under value.DisplayName. It then imports the CAD and applies the
        /// saved alignment and coordinate frames to the HOOPS segment. Any early return leaves
        /// nothing stored in the container.
        /// </summary>
        public void AddInstrumentFromProject(MeasurePro.Models.Instruments.Instrument value)
        {
            try
            {
                // Created lazily so a project load can run before any instrument has been added by
                // other paths.
                if (InstrumentsContainer == null)
                {
                    InstrumentsContainer = new DataContainer<Models.Instruments.Instrument>();
                }

                Models.Instruments.Instrument instrument = null;
                // Set only by the ProGage and IScan branches when an instrument of that type is
                // already stored. In that case the existing object is updated in place and the
                // container Add further down is skipped.
                bool is_added_earlier = false;

                // A record with no measuring type but a supporting type (robot, rail, PLC, SPC,
                // 360 head) is handed off whole. Returning here skips the frame and visualization
                // steps below, which only measuring instruments use.
                if (value.InstrumentType == InstrumentType.None && value.SupportingInstrumentType != SupportingInstrumentType.None)
                {
                    AddSupportingInstrumentFromProject(value);
                    return;
                }

                switch (value.InstrumentType)
                {
                    case InstrumentType.LADAR:
                        instrument = new Models.Instruments.LADARFactory().CreateDevice(MainWindowModel, value);
                        MainWindowModel.AddLADARInstrumentFromProject(instrument);
                        // Gathers the names of every device position whose InstrumentName equals
                        // this LADAR's display name. The Contains test keeps each name in the set
                        // only once, even if the same position is listed again.
                        foreach (var data in DevicePositionsContainer.GetAllData())
                        {
                            if (data.InstrumentName == instrument.DisplayName && !instrument.DevicePositionNames.Contains(data.DisplayName))
                            {
                                instrument.DevicePositionNames.Add(data.DisplayName);
                            }
                        }
                        break;
                    case InstrumentType.ComboLTLD:
                        // The combo is tied to the saved DevicePositionName, or to
                        // ActiveDevicePositionName when that is null or empty. Both
                        // sub-instruments later take their alignment frame from this position's
                        // active frame.
                        string dp_name = value.DevicePositionName;
                        if (!string.IsNullOrEmpty(value.DevicePositionName))
                        {
                            dp_name = value.DevicePositionName;
                        }
                        else
                        {
                            dp_name = value.ActiveDevicePositionName;
                        }
                        // The wrapper is a fresh container for the combo. Its LADAR and tracker
                        // parts are rebuilt separately from the saved wrapper's Instrument
                        // dictionary, using the names that InstrumentTypesAndNamesInCombo records
                        // for each type.
                        Models.Instruments.InstrumentWrapper comboInstrument = (Models.Instruments.InstrumentWrapper)new Models.Instruments.ComboFactory().CreateDevice(MainWindowModel, dp_name, value.DisplayName);

                        var _instrumentTmp = (value as Models.Instruments.InstrumentWrapper).Instrument[
                            (value as Models.Instruments.InstrumentWrapper).InstrumentTypesAndNamesInCombo[
                                InstrumentType.LADAR]];
                        // A missing saved LADAR part aborts the whole combo before anything is
                        // stored in InstrumentsContainer or linked to a tracker.
                        if (_instrumentTmp == null)
                        {
                            return;
                        }
                        var instrumentLADARInCombo = new Models.Instruments.LADARFactory().CreateDevice(MainWindowModel, _instrumentTmp);
                        // The sub-instrument is aligned to the device position's active frame, not
                        // to any frame name saved with the combo. GetData(dp_name) must find the
                        // position, or the exception is caught at the end and the combo is
                        // dropped.
                        instrumentLADARInCombo.AlignmentFrameName = DevicePositionsContainer.GetData(dp_name).ActiveFrameName;
                        //Set the first Instrument Added as Instrument which is already added in other Device Positions as Active Instrument.
                        if (GetNumberOfInstrumentsOfType(InstrumentType.LADAR) < 1)
                        {
                            instrumentLADARInCombo.IsActiveInstrument = true;
                        }
                        comboInstrument.AddInstrument(instrumentLADARInCombo.DisplayName, instrumentLADARInCombo);
                        MainWindowModel.AddLADARInstrumentFromProject(instrumentLADARInCombo);
                        MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateLADARInstrumentGUI(true), true,
                            System.Windows.Threading.DispatcherPriority.Normal);

                        var _instrumentTmpLT = (value as Models.Instruments.InstrumentWrapper).Instrument[
                            (value as Models.Instruments.InstrumentWrapper).InstrumentTypesAndNamesInCombo[
                                InstrumentType.LaserTracker]];
                        // A missing tracker part aborts here too. By this point the LADAR part has
                        // already been registered with MainWindowModel, but the combo is not
                        // stored in the container.
                        if (_instrumentTmpLT == null)
                        {
                            return;
                        }
                        var instrumentLTInCombo = new Models.Instruments.LaserTrackerFactory().CreateDevice(MainWindowModel, _instrumentTmpLT);
                        instrumentLTInCombo.AlignmentFrameName = DevicePositionsContainer.GetData(dp_name).ActiveFrameName;
                        //Set the first Instrument Added as Instrument which is already added in other Device Positions as Active Instrument.
                        if (GetNumberOfInstrumentsOfType(InstrumentType.LaserTracker) < 1)
                        {
                            instrumentLTInCombo.IsActiveInstrument = true;
                        }
                        comboInstrument.AddInstrument(instrumentLTInCombo.DisplayName, instrumentLTInCombo);
                        MainWindowModel.AddLaserTrackerInstrumentFromProject(instrumentLTInCombo);
                        // The parent name is the combo's name with "LT" appended, so a combo
                        // called "Combo1" gets the parent "Combo1LT".
                        comboInstrument.SetParentInstrument(value.DisplayName + "LT");
                        (instrumentLTInCombo as LaserTrackerHandle).ComboLADARInstrumentName = instrumentLADARInCombo.DisplayName;
                        (instrumentLTInCombo as LaserTrackerHandle).ComboParentInstrumentName = value.DisplayName;
                        (instrumentLADARInCombo as LADARHandle).ComboTrackerInstrumentName = instrumentLTInCombo.DisplayName;
                        (instrumentLADARInCombo as LADARHandle).ComboParentInstrumentName = value.DisplayName;

                        MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(value.InstrumentType, true), false,
                            System.Windows.Threading.DispatcherPriority.Normal);
                        // The wrapper, not either sub-instrument, becomes the entry stored under
                        // value.DisplayName. The parts are reached only through its Instrument
                        // dictionary.
                        instrument = comboInstrument;
                        break;
                    case InstrumentType.LaserTracker:
                        instrument = new Models.Instruments.LaserTrackerFactory().CreateDevice(MainWindowModel, value);
                        // A null from the factory stops the load with a warning, so nothing is
                        // registered or stored.
                        if (instrument == null)
                        {
                            LogError.logger.Warn("Could not creaete a new instrument" + value.DisplayName);
                            return;
                        }
                        MainWindowModel.AddLaserTrackerInstrumentFromProject(instrument);
                        break;
                    case InstrumentType.Radian:
                        instrument = new Models.Instruments.RadianFactory().CreateDevice(MainWindowModel, value);
                        if (instrument == null)
                        {
                            LogError.logger.Warn("Could not creaete a new instrument" + value.DisplayName);
                            return;
                        }
                        // Radian devices are registered through the same laser tracker method as
                        // LaserTracker devices.
                        MainWindowModel.AddLaserTrackerInstrumentFromProject(instrument);
                        break;
                    case InstrumentType.RapidScan:
                        instrument = new Models.Instruments.RapidScanFactory().CreateDevice(MainWindowModel, value);
                        // RapidScan is not registered with MainWindowModel here. Only its device
                        // position is set, preferring DevicePositionName and falling back to
                        // ActiveDevicePositionName when that is empty.
                        if (!string.IsNullOrEmpty(value.DevicePositionName))
                        {
                            instrument.ActiveDevicePositionName = value.DevicePositionName;
                        }
                        else
                        {
                            instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                        }
                        break;
                    case InstrumentType.ProGage:
                        {
                            // At most one ProGage is kept. Any stored ProGage is reused, and if
                            // several match, the last one in GetAllData order wins. The reused
                            // object is moved to the saved device position and renamed.
                            foreach (var _instrument in InstrumentsContainer.GetAllData())
                            {
                                if (_instrument.InstrumentType == value.InstrumentType)
                                {
                                    is_added_earlier = true;
                                    instrument = _instrument;
                                }
                            }
                            if (is_added_earlier)
                            {
                                if (!string.IsNullOrEmpty(value.DevicePositionName))
                                {
                                    instrument.ActiveDevicePositionName = value.DevicePositionName;
                                }
                                else
                                {
                                    instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                                }
                                // Renaming changes the object in place. Because Add is skipped for
                                // reused instruments, the container entry keeps the key it was
                                // first stored under.
                                instrument.DisplayName = value.DisplayName;
                                // The GUI is refreshed for a reused ProGage only while it is
                                // connected. A newly created one always gets both the type-level
                                // and the ProGage GUI updates.
                                if (instrument.IsDeviceConnected)
                                {
                                    MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(value.InstrumentType, true), true,
                                        System.Windows.Threading.DispatcherPriority.Normal);
                                    MainWindowModel.ProGageConnectGUIUpdates();
                                }
                            }
                            else
                            {
                                instrument = new Models.Instruments.ProGageFactory().CreateDevice(MainWindowModel, value);
                                if (!string.IsNullOrEmpty(value.DevicePositionName))
                                {
                                    instrument.ActiveDevicePositionName = value.DevicePositionName;
                                }
                                else
                                {
                                    instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                                }

                                MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(value.InstrumentType, true), true,
                                    System.Windows.Threading.DispatcherPriority.Normal);
                                MainWindowModel.UpdateProGageInstrumentGUI(true);
                            }
                        }
                        break;
                    case InstrumentType.IScan:
                        {
                            // IScan follows the same reuse rule as ProGage. A newly created IScan
                            // only gets UpdateIScanInstrumentGUI, without the type-level
                            // UpdateInstrumentsGUI call.
                            foreach (var _instrument in InstrumentsContainer.GetAllData())
                            {
                                if (_instrument.InstrumentType == value.InstrumentType)
                                {
                                    is_added_earlier = true;
                                    instrument = _instrument;
                                }
                            }
                            if (is_added_earlier)
                            {
                                if (!string.IsNullOrEmpty(value.DevicePositionName))
                                {
                                    instrument.ActiveDevicePositionName = value.DevicePositionName;
                                }
                                else
                                {
                                    instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                                }
                                instrument.DisplayName = value.DisplayName;
                                if (instrument.IsDeviceConnected)
                                {
                                    MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(value.InstrumentType, true), true,
                                        System.Windows.Threading.DispatcherPriority.Normal);
                                    MainWindowModel.IScanConnectGUIUpdates();
                                }
                            }
                            else
                            {
                                instrument = new Models.Instruments.IScanFactory().CreateDevice(MainWindowModel, value);
                                if (!string.IsNullOrEmpty(value.DevicePositionName))
                                {
                                    instrument.ActiveDevicePositionName = value.DevicePositionName;
                                }
                                else
                                {
                                    instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                                }
                                MainWindowModel.UpdateIScanInstrumentGUI(true);
                            }
                        }
                        break;
                    // These types leave instrument null, so the check after the switch logs a
                    // warning and nothing is added.
                    case InstrumentType.None:
                        break;
                    case InstrumentType.Robot:
                        break;
                    case InstrumentType.ILT:
                        break;
                    case InstrumentType.I360Head:
                        break;
                    default:
                        break;
                }
                // Reached by the listed no-op types, by unknown types, and by a RapidScan, ProGage
                // or IScan factory returning null.
                if (instrument == null)
                {
                    LogError.logger.Warn("No instrument was created for type " + value.InstrumentType.ToString() + ": " + value.DisplayName);
                    return;
                }
                if (!is_added_earlier)
                {
                    InstrumentsContainer.Add(value.DisplayName, instrument);
                }
                var instrumentType = instrument.InstrumentType;
                // The CAD import runs before the saved frames are copied onto the instrument. The
                // import therefore sees the frame values the factory set, and the matrices applied
                // below then position the segment.
                AddInstrumentInVisualization(instrument);

                instrument.AlignmentFrameName = value.AlignmentFrameName;
                var dpx = DevicePositionsContainer.GetData(instrument.ActiveDevicePositionName);

                // The saved frame is taken through Copy(). When the project has no frame for this
                // instrument, the global coordinate system is used instead.
                instrument.CoordinateFrame = value.CoordinateFrame?.Copy();
                if (value.CoordinateFrame == null)
                {
                    instrument.CoordinateFrame = CoordinateFrame.GlobalCS();
                }

                // With no device position, only the instrument's own coordinate frame is applied
                // to its entry under the INSTRUMENTS segment.
                if (dpx == null)
                {
                    LogError.logger.Warn("instrumentType: " + instrumentType.ToString() + " doesn't have any device position associated");

                    VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS,
                        instrument.DisplayName,
                        instrument.CoordinateFrame.GetTransformationMatrixTranspose());
                }
                else
                {
                    // The saved alignment frame is looked up by name in the device position. If it
                    // is missing, the position's active frame is used for placement, and the
                    // instrument's AlignmentFrameName is left unchanged.
                    AlignmentFrame fr = dpx.GetFrame(instrument.AlignmentFrameName);
                    if (fr == null)
                    {
                        fr = dpx.GetActiveFrame().Copy();
                        LogError.logger.Warn(instrument.AlignmentFrameName + " was not found in Device Position: " + dpx.DisplayName + ". So using the current active frame : " + fr.DisplayName);
                    }
                    VisualizeUtilities.ApplyAlignmentAndCoordToInstrument(
                        instrument.DisplayName,
                        fr.GetTransformationMatrixTranspose(),
                        instrument.CoordinateFrame.GetTransformationMatrixTranspose());
                }

                // Ensures later code can add device position names without a null check. LADAR
                // instruments already received theirs in the switch above.
                if (instrument.DevicePositionNames == null)
                {
                    instrument.DevicePositionNames = new HashSet<string>();
                }

                MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(instrumentType, true), true,
                            System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                // Errors are only logged. Steps already done, such as the container Add or
                // MainWindowModel registration, stay in place, and the caller gets no signal.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Restores a robot, linear rail, PLC, SPC or 360 head. It creates or reuses the device,
        /// stores it under value.DisplayName unless reused, and raises DataModifiedTaskUpdateEvent
        /// so the tree adds an instrument parent node.
        /// </summary>
        public void AddSupportingInstrumentFromProject(MeasurePro.Models.Instruments.Instrument value)
        {
            try
            {
                if (InstrumentsContainer == null)
                {
                    InstrumentsContainer = new DataContainer<Models.Instruments.Instrument>();
                }

                Models.Instruments.Instrument instrument = null;
                bool is_added_earlier = false;
                switch (value.SupportingInstrumentType)
                {
                    case SupportingInstrumentType.Robot:
                        // Robot and LinearRail get no device position here. PLC, SPC and I360Head
                        // take DevicePositionName, falling back to ActiveDevicePositionName when
                        // it is empty.
                        instrument = new Models.Instruments.IndustrialRobotFactory().CreateDevice(MainWindowModel, value);
                        MainWindowModel.UpdateRobotInstrumentGUI(true);
                        break;
                    case SupportingInstrumentType.LinearRail:
                        instrument = new Models.Instruments.LinearRailFactory().CreateDevice(MainWindowModel, value);
                        MainWindowModel.UpdateLinearRailInstrumentGUI(true);
                        break;
                    case SupportingInstrumentType.PLC:
                        instrument = new Models.Instruments.PLCFactory().CreateDevice(MainWindowModel, value);
                        if (!string.IsNullOrEmpty(value.DevicePositionName))
                        {
                            instrument.ActiveDevicePositionName = value.DevicePositionName;
                        }
                        else
                        {
                            instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                        }
                        MainWindowModel.UpdatePLCInstrumentGUI(true);
                        break;
                    case SupportingInstrumentType.SPC:
                        instrument = new Models.Instruments.SPCFactory().CreateDevice(MainWindowModel, value);
                        if (!string.IsNullOrEmpty(value.DevicePositionName))
                        {
                            instrument.ActiveDevicePositionName = value.DevicePositionName;
                        }
                        else
                        {
                            instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                        }
                        break;
                    case SupportingInstrumentType.I360Head:
                        // Only one 360 head is kept. Any stored one with the same supporting type
                        // is reused and renamed, with the last match winning. It triggers
                        // connect-time GUI updates only if already connected.
                        foreach (var _instrument in InstrumentsContainer.GetAllData())
                        {
                            // This compares SupportingInstrumentType against the saved value.
                            if (_instrument.SupportingInstrumentType == value.SupportingInstrumentType)
                            {
                                is_added_earlier = true;
                                instrument = _instrument;
                            }
                        }
                        if (is_added_earlier)
                        {
                            instrument.DisplayName = value.DisplayName;
                            if (instrument.IsDeviceConnected) {
                                MeasureProUtilities.InvokeUIAction(() => MainWindowModel.UpdateInstrumentsGUI(value.InstrumentType, true), true,
                                    System.Windows.Threading.DispatcherPriority.Normal);
                                MainWindowModel.I360HeadConnectGUIUpdates();
                            }
                        }
                        else
                        {
                            instrument = new Models.Instruments.I360HeadFactory().CreateDevice(MainWindowModel, value);
                            MainWindowModel.UpdateI360HeadInstrumentGUI(true);
                        }
                        // Applies in both the reuse and the create branch, so a reused head also
                        // moves to the saved device position.
                        if (!string.IsNullOrEmpty(value.DevicePositionName))
                        {
                            instrument.ActiveDevicePositionName = value.DevicePositionName;
                        }
                        else
                        {
                            instrument.ActiveDevicePositionName = value.ActiveDevicePositionName;
                        }
                        break;
                    case SupportingInstrumentType.None:
                        break;
                    default:
                        break;
                }
                // As in AddInstrumentFromProject, a reused 360 head is already in the container.
                if (!is_added_earlier)
                {
                    InstrumentsContainer.Add(value.DisplayName, instrument);
                }
                // Raised on the UI thread so tree subscribers can add the node. With no
                // subscribers the null-conditional call does nothing.
                MeasureProUtilities.InvokeUIAction(() => DataModifiedTaskUpdateEvent?.Invoke(this, new DataModifiedTaskUpdateArgs(DataEditOperations.Add, NodeType.InstrumentParentNode, value.DisplayName, instrument.SupportingInstrumentType)), true,
                    System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Walks every stored instrument and adds a tree node for it on the UI thread. The LADAR
        /// flag passed to TreeViewModel.AddInstrument is true only for LADAR instruments.
        /// </summary>
        public void AddInstrumentInTreeIfAlreadyAdded()
        {
            try
            {
                // With no container there is nothing to list, so the method returns without
                // touching the tree.
                if (InstrumentsContainer == null)
                {
                    return;
                }
                // These three types have their own tree label; any other type is labelled with its
                // type name, as AddInstrument names it.
                Dictionary<InstrumentType, string> _type_to_display_name = new Dictionary<InstrumentType, string>()
                {
                    { InstrumentType.LADAR, "LADAR" },
                    { InstrumentType.LaserTracker, "Laser Tracker" },
                    { InstrumentType.RapidScan, "RapidScan" },

                };
                foreach (var instrument in InstrumentsContainer.GetAllData())
                {
                    // LADAR, LaserTracker and RapidScan use the labels in the dictionary. Any
                    // other type falls back to ToEnumString, so for example a ProGage is labelled
                    // with that enum's string.
                    string display_name = _type_to_display_name.TryGetValue(instrument.InstrumentType, out string type_label) ? type_label : instrument.InstrumentType.ToEnumString<InstrumentType>();
                    string internal_name = "";
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        internal_name = TreeViewModel.AddInstrument(display_name, instrument.InstrumentType, (instrument.InstrumentType == InstrumentType.LADAR), false);
                    }, true,
                                System.Windows.Threading.DispatcherPriority.Normal);
                    CoordinateFrame _frame = ActiveCoordinateFrame.Copy();

                    // The copied frame's origin X is set to 500 per stored instrument, so with 3
                    // instruments X becomes 1500, and the frame is named, for example,
                    // "LADAR_Reference".
                    if (InstrumentsContainer.Count > 0)
                    {
                        _frame.Origin.X = InstrumentsContainer.Count * 500;
                    }
                    _frame.DisplayName = display_name + "_Reference";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts stored instruments whose InstrumentType equals the argument. It returns -1 when
        /// the container is null or empty, and also on an exception, so -1 is distinct from a real
        /// count of 0 for a type that has no instruments.
        /// </summary>
        private int GetNumberOfInstrumentsAddedInThisType(InstrumentType instrument_type)
        {
            int num_of_inst = 0;
            try
            {
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Instruments Added.");
                    return -1;
                }
                foreach (var instrument in InstrumentsContainer.GetAllData())
                {
                    if (instrument.InstrumentType == instrument_type)
                    {
                        num_of_inst += 1;
                    }
                }
                return num_of_inst;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Imports CAD for LADAR and LaserTracker instruments. Any other type, including Radian,
        /// gets no CAD from this method.
        /// </summary>
        public void AddInstrumentInVisualization(Models.Instruments.Instrument instrument)
        {
            switch (instrument.InstrumentType)
            {
                case InstrumentType.LADAR:
                    AddInstrumentLADARInVisualization(instrument);
                    break;
                case InstrumentType.LaserTracker:
                    AddInstrumentTrackerInVisualization(instrument);
                    break;
                case InstrumentType.ComboLTLD:
                    // For a combo, only the sub-instrument whose key equals the wrapper's
                    // parentDisplayName is placed at its device position frame. Every other part
                    // is imported at an identity alignment frame.
                    foreach (var subInstrumentInCombo in (instrument as Models.Instruments.InstrumentWrapper).Instrument)
                    {
                        bool updateVisualization = false;
                        if ((instrument as Models.Instruments.InstrumentWrapper).parentDisplayName == subInstrumentInCombo.Key)
                        {
                            updateVisualization = true;
                        }
                        if (subInstrumentInCombo.Value.InstrumentType == InstrumentType.LADAR)
                        {
                            AddInstrumentLADARInVisualization(subInstrumentInCombo.Value, updateVisualization);
                        }
                        else if (subInstrumentInCombo.Value.InstrumentType == InstrumentType.LaserTracker)
                        {
                            AddInstrumentTrackerInVisualization(subInstrumentInCombo.Value, updateVisualization);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Imports the LADAR CAD only if the instrument has no CAD yet. The file comes from the
        /// executable folder, and a missing file logs a warning and returns. Placement uses the
        /// device position frame named by AlignmentFrameName, or an identity frame when
        /// updateCADWithDevicePosition is false.
        /// </summary>
        private void AddInstrumentLADARInVisualization(Models.Instruments.Instrument instrument, bool updateCADWithDevicePosition = true)
        {
            //HOOPS logic to add Instrument in Visualization.
            try
            {
                // Checking if the CAD is already added
                if (instrument.CAD == null)
                {
                    string path = Constants.ExeLocation + Constants.LADAR_CAD;
                    if (!File.Exists(path))
                    {
                        LogError.logger.Warn("Could Not Find The CAD. Path: " + path);
                        return;
                    }
                    string extension = this.GetFileExtension(path);

                    if (updateCADWithDevicePosition)
                    {
                        // Both GetData and GetFrame must find a match. If the device position is
                        // unknown, the resulting exception is caught below and no CAD is added.
                        VisualizeUtilities.ImportCadForInstrumentHSF(path, instrument.DisplayName, InstrumentType.LADAR,
                        DevicePositionsContainer.GetData(instrument.ActiveDevicePositionName).GetFrame(instrument.AlignmentFrameName),
                        instrument.CoordinateFrame);

                    }
                    else
                    {
                        VisualizeUtilities.ImportCadForInstrumentHSF(path, instrument.DisplayName, InstrumentType.LADAR,
                        new AlignmentFrame("Identity"), instrument.CoordinateFrame);
                        LogError.logger.Info("Added CAD to Origin");

                    }
                    // A 100 ms pause on the calling thread after each LADAR import. The tracker
                    // import below has no such pause.
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow as the LADAR import. Before connection every tracker is shown with the
        /// RADIAN_PLUS_CAD model, whatever its device model.
        /// </summary>
        private void AddInstrumentTrackerInVisualization(Models.Instruments.Instrument instrument, bool updateCADWithDevicePosition = true)
        {
            //HOOPS logic to add Instrument in Visualization.
            try
            {
                // Checking if the CAD is already added
                if (instrument.CAD == null)
                {
                    string path = Constants.ExeLocation + Constants.RADIAN_PLUS_CAD;
                    if (!File.Exists(path))
                    {
                        LogError.logger.Warn("Could Not Find The CAD. Path: " + path);
                        return;
                    }
                    string extension = GetFileExtension(path);

                    if (updateCADWithDevicePosition)
                    {
                        VisualizeUtilities.ImportCadForInstrumentHSF(path, instrument.DisplayName, InstrumentType.LaserTracker,
                        DevicePositionsContainer.GetData(instrument.ActiveDevicePositionName).GetFrame(instrument.AlignmentFrameName),
                        instrument.CoordinateFrame);
                    }
                    else
                    {
                        VisualizeUtilities.ImportCadForInstrumentHSF(path, instrument.DisplayName, InstrumentType.LaserTracker,
                        new AlignmentFrame("Identity"), instrument.CoordinateFrame);
                        LogError.logger.Info("Added CAD to Origin");

                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        private void AddInstrumentILTInVisualization(Models.Instruments.Instrument instrument)
        {
        }

        /// <summary>
        /// After a tracker connects, picks the CAD file from its reported DeviceModel and redraws
        /// it, provided the instrument has no CAD yet. The instance must be a LaserTrackerHandle
        /// for the casts to work.
        /// </summary>
        public void UpdateInstrumentTrackerInVisualizationAfterConnect(Models.Instruments.Instrument instrument)
        {
            //HOOPS logic to add Instrument in Visualization.
            try
            {
                // Checking if the CAD is already added
                if (instrument.CAD == null)
                {
                    string path = string.Empty;
                    // RADIAN, GEN3, RADIANPLUS and RADIANPRO share one model. RADIANPROPLUS uses
                    // RADIAN_PRO_CAD, and INTELLIGENTLASERTRACKER uses ILT_CAD. An unlisted model
                    // leaves path empty, and File.Exists("") is false, so it logs a warning and
                    // returns.
                    switch ((instrument as LaserTrackerHandle).DeviceModel)
                    {
                        case api_csharp.lt.DeviceModel.RADIAN:
                        case api_csharp.lt.DeviceModel.GEN3:
                        case api_csharp.lt.DeviceModel.RADIANPLUS:
                        case api_csharp.lt.DeviceModel.RADIANPRO:
                            path = (Constants.ExeLocation + Constants.RADIAN_PLUS_CAD);
                            break;
                        case api_csharp.lt.DeviceModel.RADIANPROPLUS:
                            path = (Constants.ExeLocation + Constants.RADIAN_PRO_CAD);
                            break;
                        case api_csharp.lt.DeviceModel.INTELLIGENTLASERTRACKER:
                            path = (Constants.ExeLocation + Constants.ILT_CAD);
                            break;
                        default:
                            break;
                    }

                    if (!File.Exists(path))
                    {
                        LogError.logger.Warn("Could Not Find The CAD. Path: " + path);
                        return;
                    }

                    string extension = this.GetFileExtension(path);

                    string combo_parent_id = (instrument as LaserTrackerHandle).ComboParentInstrumentName;

                    AlignmentFrame alignment_frame = null;
                    // A tracker belonging to a stored combo is aligned to the combo's device
                    // position. Otherwise it uses its own device position. Both cases use that
                    // position's active frame, not AlignmentFrameName.
                    if (string.IsNullOrEmpty(combo_parent_id) || !InstrumentsContainer.IsDataPresent(combo_parent_id))
                    {
                        alignment_frame = DevicePositionsContainer.GetData(instrument.ActiveDevicePositionName).GetActiveFrame().Copy();
                    }
                    else
                    {
                        alignment_frame = DevicePositionsContainer.GetData(InstrumentsContainer.GetData(combo_parent_id).ActiveDevicePositionName).GetActiveFrame().Copy();

                    }
                    VisualizeUtilities.UpdateRadianCADAfterConnection(path, instrument.DisplayName, InstrumentType.LaserTracker, alignment_frame, instrument.CoordinateFrame);
                    // Forces a redraw so the replaced CAD appears without waiting for another view
                    // update.
                    VisualizeUtilities.RefreshHoopsView();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void UpdateLADARRangeInfo(float min_distance, float max_distance)
        {
        }

        /// <summary>
        /// Returns the extension without its dot, so "Tracker.hsf" gives "hsf". A name with no
        /// extension makes Substring(1) throw on the empty string, and null throws too. Both are
        /// logged and give string.Empty.
        /// </summary>
        private string GetFileExtension(string fileName)
        {
            try
            {
                return Path.GetExtension(fileName).Substring(1);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens the modal InstrumentDetails dialog for a stored instrument on the UI thread. It
        /// returns MP_PROJECT_NOT_ENOUGH_DATA after a message box when the container is null or the
        /// name is not stored, MP_TASK_SUCCESS after the dialog call, and MP_TASK_FAILED if an
        /// exception is caught.
        /// </summary>
        public MPError.ErrorCode DisplayInstrumentDetails(string display_name)
        {
            MPError.ErrorCode _errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (InstrumentsContainer == null || !InstrumentsContainer.IsDataPresent(display_name))
                {
                    LogError.logger.Warn("No Instrument available or " + display_name + " not found.");
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProInstrumentHandle,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DisplayInstrumentDetails", true);
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                var instrument = InstrumentsContainer.GetData(display_name);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    Dialogues.InstrumentDetails _instDetailsDialogue = new Dialogues.InstrumentDetails(instrument);
                    _instDetailsDialogue.ShowDialog();
                }, true,
        System.Windows.Threading.DispatcherPriority.Normal);

                _errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + display_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return _errorCode;

        }
        /// <summary>
        /// Builds lists for ShowOrHideInstrumentSegments. A name not found in InstrumentsContainer
        /// is treated as a device position and forwarded on its own to
        /// ShowOrHidesDevicePositionFrames. A combo expands into one entry per sub-instrument key,
        /// and each entry reuses the combo's range settings.
        /// </summary>
        public MPError.ErrorCode ShowOrHideInstrument(bool showOrHide, List<string> names)
        {
            MPError.ErrorCode _errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                List<int> numRangeCircles = new List<int>();
                List<string> internal_names = new List<string>();
                // Filled only when showing. Hiding a combo with two parts therefore yields two
                // internal names and two circle counts but an empty isRangeActive list.
                List<bool> isRangeActive = new List<bool>();
                foreach (var name in names)
                {
                    // A null InstrumentsContainer throws here, which is caught below and returned
                    // as MP_TASK_FAILED.
                    if (!InstrumentsContainer.IsDataPresent(name))
                    {
                        ShowOrHidesDevicePositionFrames(showOrHide, new List<string>(1) { name });
                        continue;
                    }

                    var instrument = InstrumentsContainer.GetData(name);
                    if (instrument.InstrumentType == InstrumentType.ComboLTLD)
                    {
                        var instrumentWrapper = (MeasurePro.Models.Instruments.InstrumentWrapper)instrument;
                        foreach (var internal_name in instrumentWrapper.Instrument.Keys)
                        {
                            if (showOrHide)
                            {
                                isRangeActive.Add(instrument.IsRangeInfoVizualized);
                            }
                            numRangeCircles.Add(instrument.NumberOfRangeCircles);
                            internal_names.Add(internal_name);
                        }
                    }
                    else
                    {
                        if (showOrHide)
                        {
                            isRangeActive.Add(instrument.IsRangeInfoVizualized);
                        }
                        numRangeCircles.Add(instrument.NumberOfRangeCircles);
                        internal_names.Add(name);
                    }
                }
                // One call handles the whole batch, so all collected segments are shown or hidden
                // together after the loop.
                VisualizeUtilities.ShowOrHideInstrumentSegments(internal_names, showOrHide, numRangeCircles, isRangeActive);
                _errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return _errorCode;
        }
    }
}
