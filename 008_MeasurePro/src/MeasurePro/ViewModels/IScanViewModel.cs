/*
 * View model for a scanner's settings dialog and its status readouts. Settings live in
 * IScanSettings records stored in MeasureProSetting.IScanSettingsDict under the scanner serial
 * number. The current record is copied into bindable properties by UpdateSettingsWindowVals and
 * copied back by SettingsOkClicked, which stores it and rewrites the config file. IScanConnected
 * switches to the record for the connected serial number, or registers the current one under it,
 * and pushes the distance alarm state to the device. SetTemp fills the temperature readouts, which
 * stay hidden until the first reading arrives.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Wrappers;
using System;
using System.ComponentModel;
using System.Windows;

namespace MeasurePro.ViewModels
{
    public class IScanViewModel : INotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// Read only in SettingsOkClicked, to check whether the device is connected before changing
        /// its alarm.
        /// </summary>
        private IScanHandle _handle = null;

        /// <summary>
        /// Backing field of IScanSettings. After a dictionary lookup it is the same object held in
        /// IScanSettingsDict, so changes to it change the stored entry too.
        /// </summary>
        private IScanSettings iScanSettings = null;

        /// <summary>
        /// The dialog last opened by OpenSettingsWindow, kept so that opening again closes it
        /// first.
        /// </summary>
        private Dialogues.IScanSettingsWindow SettingsWindow = null;

        #endregion Members

        #region Constructor
        public IScanViewModel(IScanHandle handle)
        {
            try
            {
                _handle = handle;
                // Must be created before InitialGUIUpdatesSettings, which reads its
                // ScannerSerialNumber to look up stored settings.
                iScanSettings = new IScanSettings();
                InitialGUIUpdatesSettings();
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }
        #endregion

        public IScanSettings IScanSettings { get => iScanSettings; private set => iScanSettings = value; }

        public void OpenSettingsWindow()
        {
            try
            {
                // Any dialog already open is closed first, so at most one settings window from
                // this instance is shown. The new window receives this view model.
                if (SettingsWindow != null)
                    SettingsWindow.Close();

                SettingsWindow = new Dialogues.IScanSettingsWindow(this);
                SettingsWindow.Show();
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void InitialGUIUpdatesSettings()
        {
            try
            {
                // Resets the status text and hides the temperature fields until SetTemp delivers a
                // reading.
                WarmUpStatus = Properties.Resources.DialogueNotFinished;
                TemperatureVisibility = System.Windows.Visibility.Collapsed;

                // Looks up the stored record by the current serial number. With no match, a fresh
                // record with default values replaces the current one.
                if (MeasureProSetting.IScanSettingsDict.ContainsKey(IScanSettings.ScannerSerialNumber))
                    IScanSettings = MeasureProSetting.IScanSettingsDict[IScanSettings.ScannerSerialNumber];
                else
                    IScanSettings = new IScanSettings();

                UpdateSettingsWindowVals();
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void SetTemp(tagDeviceTemperatureInfo temp)
        {
            try
            {
                // The first reading makes the temperature fields visible; later readings only
                // update the text.
                if (TemperatureVisibility == Visibility.Collapsed)
                {
                    TemperatureVisibility = Visibility.Visible;
                }

                // Each of the three temperatures is converted to the selected temperature unit and
                // formatted as text.
                DeviceTemp = ResourceConverters.UnitsConverter.ConvertToSelectedTempUnitAndToString(temp.m_TemperatureDevice);
                LeftCameraTemp = ResourceConverters.UnitsConverter.ConvertToSelectedTempUnitAndToString(temp.m_TemperatureLeftcamera);
                RightCameraTemp = ResourceConverters.UnitsConverter.ConvertToSelectedTempUnitAndToString(temp.m_TemperatureRightcamera);
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        private void UpdateSettingsWindowVals()
        {
            try
            {
                ResolutionSetting = IScanSettings.Resolution;
                ExposureSetting = IScanSettings.Exposure;
                // Maps the laser type to an index: 0 for Cross, 1 for Parallel, 2 for Single, the
                // inverse of the mapping in SettingsOkClicked. Any other value leaves
                // SelectedLaserType as it was.
                switch (IScanSettings.ScannerLaserType)
                {
                    case emScannerLaserType.Cross:
                        SelectedLaserType = 0;
                        break;
                    case emScannerLaserType.Parallel:
                        SelectedLaserType = 1;
                        break;
                    case emScannerLaserType.Single:
                        SelectedLaserType = 2;
                        break;
                }
                Marker3mm = IScanSettings.Marker3;
                Marker6mm = IScanSettings.Marker6;
                Marker12mm = IScanSettings.Marker12;
                DistanceAlarmOnOff = IScanSettings.DistanceAlarmOnOff;
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void IScanConnected(string scannerSN, bool scannerOrTracker)
        {
            try
            {
                // An empty serial number leaves the current record, the dictionary and the device
                // untouched.
                if (scannerSN.Length == 0)
                    return;

                // The serial number is written into the current record before the lookup.
                IScanSettings.ScannerSerialNumber = scannerSN;

                if (MeasureProSetting.IScanSettingsDict.ContainsKey(IScanSettings.ScannerSerialNumber))
                {
                    // Known scanner: its stored record replaces the current one, takes the new
                    // ScannerOrTracker flag, and fills the dialog fields.
                    IScanSettings = MeasureProSetting.IScanSettingsDict[IScanSettings.ScannerSerialNumber];
                    IScanSettings.ScannerOrTracker = scannerOrTracker;
                    UpdateSettingsWindowVals();
                }
                else
                {
                    // New scanner: the current record, with whatever values it already holds, is
                    // registered under the new serial number and the config file is written. The
                    // dialog fields are not refreshed.
                    IScanSettings.ScannerOrTracker = scannerOrTracker;
                    MeasureProSetting.IScanSettingsDict.Add(IScanSettings.ScannerSerialNumber, IScanSettings);
                    MeasureProSetting.WriteConfigFileNewVersion();
                }

                // Sends the bound DistanceAlarmOnOff value to the device in both cases; for a
                // known scanner that value was just loaded from its stored record.
                IScanSDK.ToggleDistanceAlarm(DistanceAlarmOnOff);
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void SettingsOkClicked()
        {
            try
            {
                // Copies the dialog fields back into the current record. The laser index uses the
                // same 0/1/2 mapping as UpdateSettingsWindowVals, and an index outside it leaves
                // the laser type unchanged.
                IScanSettings.Resolution = ResolutionSetting;
                IScanSettings.Exposure = ExposureSetting;
                switch (SelectedLaserType)
                {
                    case 0:
                        IScanSettings.ScannerLaserType = emScannerLaserType.Cross;
                        break;
                    case 1:
                        IScanSettings.ScannerLaserType = emScannerLaserType.Parallel;
                        break;
                    case 2:
                        IScanSettings.ScannerLaserType = emScannerLaserType.Single;
                        break;
                }
                IScanSettings.Marker3 = Marker3mm;
                IScanSettings.Marker6 = Marker6mm;
                IScanSettings.Marker12 = Marker12mm;
                // The device is told about the alarm only when the value changed and the handle
                // reports a connection. Otherwise only the stored setting changes.
                if (IScanSettings.DistanceAlarmOnOff != DistanceAlarmOnOff)
                {
                    IScanSettings.DistanceAlarmOnOff = DistanceAlarmOnOff;
                    if (_handle.IsDeviceConnected == true)
                        IScanSDK.ToggleDistanceAlarm(DistanceAlarmOnOff);
                }

                // The indexer adds or replaces the entry for this serial number, and then the
                // whole config file is written.
                MeasureProSetting.IScanSettingsDict[IScanSettings.ScannerSerialNumber] = IScanSettings;
                MeasureProSetting.WriteConfigFileNewVersion();
            }
            catch (Exception except)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + except.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called by every setter below, even when the new value equals the old one.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _WarmUpStatus;
        public string WarmUpStatus
        {
            get { return _WarmUpStatus; }
            set { _WarmUpStatus = value; RaisedPropertyChanged("WarmUpStatus"); }
        }

        private Visibility _TemperatureVisibility;
        public Visibility TemperatureVisibility
        {
            get { return _TemperatureVisibility; }
            set { _TemperatureVisibility = value; RaisedPropertyChanged("TemperatureVisibility"); }
        }

        private string _DeviceTemp;
        public string DeviceTemp
        {
            get { return _DeviceTemp; }
            set { _DeviceTemp = value; RaisedPropertyChanged("DeviceTemp"); }
        }

        private string _LeftCameraTemp;
        public string LeftCameraTemp
        {
            get { return _LeftCameraTemp; }
            set { _LeftCameraTemp = value; RaisedPropertyChanged("LeftCameraTemp"); }
        }

        private string _RightCameraTemp;
        public string RightCameraTemp
        {
            get { return _RightCameraTemp; }
            set { _RightCameraTemp = value; RaisedPropertyChanged("RightCameraTemp"); }
        }

        private float _ResolutionSetting;
        public float ResolutionSetting
        {
            get { return _ResolutionSetting; }
            set { _ResolutionSetting = value; RaisedPropertyChanged("ResolutionSetting"); }
        }

        private float _ExposureSetting;

        public float ExposureSetting
        {
            get { return _ExposureSetting; }
            set { _ExposureSetting = value; RaisedPropertyChanged("ExposureSetting"); }
        }

        private int _SelectedLaserType;

        public int SelectedLaserType
        {
            get { return _SelectedLaserType; }
            set { _SelectedLaserType = value; RaisedPropertyChanged("SelectedLaserType"); }
        }

        /// <summary>
        /// The three marker flags correspond one to one with Marker3, Marker6 and Marker12 on the
        /// record.
        /// </summary>
        private bool _Marker3mm = false;
        public bool Marker3mm
        {
            get { return _Marker3mm; }
            set { _Marker3mm = value; RaisedPropertyChanged("Marker3mm"); }
        }

        private bool _Marker6mm = false;
        public bool Marker6mm
        {
            get { return _Marker6mm; }
            set { _Marker6mm = value; RaisedPropertyChanged("Marker6mm"); }
        }

        private bool _Marker12mm = false;
        public bool Marker12mm
        {
            get { return _Marker12mm; }
            set { _Marker12mm = value; RaisedPropertyChanged("Marker12mm"); }
        }

        /// <summary>
        /// It is this bound value, not the record's field, that IScanConnected and
        /// SettingsOkClicked send to the device.
        /// </summary>
        private bool _DistanceAlarmOnOff = false;
        public bool DistanceAlarmOnOff
        {
            get { return _DistanceAlarmOnOff; }
            set { _DistanceAlarmOnOff = value; RaisedPropertyChanged("DistanceAlarmOnOff"); }
        }
    }
}
