/*
 * Holds the path name, device name and point count shown in a path detail panel of the main
 * window, and closes that panel. The owner calls InitialGUIUpdates to fill the three bound values.
 * Both commands share one handler, so OK and Cancel behave the same: they only hide
 * MainWindowModel.MainWin.PathDetailContent, through MeasureProUtilities.InvokeUIAction with
 * DispatcherPriority.Normal.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.ViewModels
{
    public class PathDetailViewModel : WithNotification
    {
        #region Fields

        private string _PathNameDetail;
        private string _DeviceNameDetail;
        private int _PointsCount;

        private DelegateCommand _OkCommand;
        private DelegateCommand _CancelCommand;

        #endregion

        #region Properties

        public MainWindowM MainWindowModel { get; private set; }

        /// <summary>
        /// The model is needed for closing the panel. A null model shows up only later, as a logged
        /// exception in the shared command handler.
        /// </summary>
        public PathDetailViewModel(MainWindowM _MainWindowModel)
        {
            try
            {
                MainWindowModel = _MainWindowModel;

                _OkCommand = new DelegateCommand(OkCancelCommandFunc);
                _CancelCommand = new DelegateCommand(OkCancelCommandFunc);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Can be called again to show another path, and each setter raises its own change
        /// notification.
        /// </summary>
        public void InitialGUIUpdates(string name, string deviceName, int count)
        {
            try
            {
                PathNameDetail = name;
                DeviceNameDetail = deviceName;
                PointsCount = count;
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Nothing is saved or validated here; the panel is only hidden. Reopening it shows the
        /// same values until InitialGUIUpdates runs again.
        /// </summary>
        private void OkCancelCommandFunc()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowModel.MainWin.PathDetailContent.Hide();

                }, true, DispatcherPriority.Normal);
            }
            catch (Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        public string PathNameDetail
        {
            get
            {
                return _PathNameDetail;
            }
            set
            {
                _PathNameDetail = value;
                RaisedPropertyChanged("PathNameDetail");
            }
        }

        public string DeviceNameDetail
        {
            get
            {
                return _DeviceNameDetail;
            }
            set
            {
                _DeviceNameDetail = value;
                RaisedPropertyChanged("DeviceNameDetail");
            }
        }

        public int PointsCount
        {
            get
            {
                return _PointsCount;
            }
            set
            {
                _PointsCount = value;
                RaisedPropertyChanged("PointsCount");
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return _OkCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand;
            }
        }
        #endregion
    }
}
