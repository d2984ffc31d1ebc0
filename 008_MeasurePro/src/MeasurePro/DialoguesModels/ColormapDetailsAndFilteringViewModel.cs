using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Threading;
using System.Windows.Threading;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// View model of the colour map filter panel: holds the colour range shown for one colour map and
    /// re-colours the map on a background thread whenever the range changes (see
    /// PointCloudDetailsAndFilteringViewModel for the point cloud counterpart).
    /// </summary>
    public class ColormapDetailsAndFilteringViewModel : WithNotification
    {
        private TreeModel TreeModel;
        private MainWindowM mainWindow;
        private string InternalName;
        private string DisplayName;
        private Thread FilterThread;
        private double ColorMapMin, ColorMapMax;
        public bool keepTheThreadRunning = false;
        private readonly ManualResetEvent FilterValueChangedEvent = new ManualResetEvent(false);

        public ColormapDetailsAndFilteringViewModel(MainWindowM MainWindowM_, string internalName, string displayName)
        {
            try
            {
                mainWindow = MainWindowM_;
                TreeModel = MainWindowM_.TreeModel;
                InternalName = internalName;
                DisplayName = displayName;
                ColorMapMin = TreeModel.GetColorMapMin(internalName);
                ColorMapMax = TreeModel.GetColorMapMax(internalName);
                _SliderStartValue = ColorMapMin;
                _SliderEndValue = ColorMapMax;
                this.keepTheThreadRunning = true;
                this.FilterThread = new Thread(() => FilterHandleThread()) { IsBackground = true };
                FilterThread.Start();
                mainWindow.MainWin.FilterWindow.SetColorMapDetailsUserControl(this);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        ~ColormapDetailsAndFilteringViewModel()
        {
            this.keepTheThreadRunning = false;
        }

        private double _SliderStartValue;
        /// <summary>
        /// Lower end of the colour range; a change is applied by the filter thread.
        /// </summary>
        public double SliderStartValue
        {
            get { return _SliderStartValue; }
            set { _SliderStartValue = value; RaisedPropertyChanged("SliderStartValue"); FilterValueChangedEvent.Set(); }
        }

        private double _SliderEndValue;
        /// <summary>
        /// Upper end of the colour range; a change is applied by the filter thread.
        /// </summary>
        public double SliderEndValue
        {
            get { return _SliderEndValue; }
            set { _SliderEndValue = value; RaisedPropertyChanged("SliderEndValue"); FilterValueChangedEvent.Set(); }
        }

        /// <summary>
        /// Stops the filter thread, applies the last range once more and hides the filter panel.
        /// </summary>
        public void FilterOkClickedCommand()
        {
            try
            {
                if (FilterThread != null && FilterThread.IsAlive)
                {
                    this.keepTheThreadRunning = false;
                    FilterThread.Join();
                    FilterThread = null;
                }
                TreeModel.ChangeColorMapFilter(InternalName, _SliderStartValue, _SliderEndValue);
                MeasureProUtilities.InvokeUIAction(() => mainWindow.MainWin.FilterContent.Hide(), true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Puts the range back to the colour map's own minimum and maximum and re-colours the map.
        /// </summary>
        public void ResetClickedCommand()
        {
            try
            {
                _SliderStartValue = ColorMapMin;
                _SliderEndValue = ColorMapMax;
                RaisedPropertyChanged("SliderStartValue");
                RaisedPropertyChanged("SliderEndValue");
                TreeModel.ChangeColorMapFilter(InternalName, ColorMapMin, ColorMapMax);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Waits up to 100 ms for a range change so the run flag is rechecked; changes made during a
        /// pass are applied together by the next pass.
        /// </summary>
        private void FilterHandleThread()
        {
            try
            {
                while (this.keepTheThreadRunning)
                {
                    if (FilterValueChangedEvent.WaitOne(100))
                    {
                        FilterValueChangedEvent.Reset();
                        TreeModel.ChangeColorMapFilter(InternalName, _SliderStartValue, _SliderEndValue);
                    }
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
