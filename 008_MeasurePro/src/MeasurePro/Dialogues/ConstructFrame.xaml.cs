/*
 * Shows a window where the user picks a frame construction type and fills in the matching panel:
 * Construct321, Construct3Features or Construct3Points. The window and each panel bind to one
 * ConstructFrameModel, so switching panels keeps working on the same model. OK closes the window
 * only when the model's OkButtonClicked returns true. Closing then sets IsOpen to false and tells
 * MainWindowM to exit the current mode.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace MeasurePro.Dialogues
{
    public partial class ConstructFrame : Window
    {
        ConstructFrameModel ConstructFrameModel;
        /// <summary>
        /// Used only while closing, to end the main window's current mode.
        /// </summary>
        MainWindowM MainWinM;

        //*For when this is not a dialogue and instead something that always stays open.
        public bool IsOpen { get; private set; } = false;

        public ConstructFrame()
        {
            InitializeComponent();
        }

        public ConstructFrame(MainWindowM mainWin, ConstructFrameModel frameModel, FrameConstructionType constructionType)
        {
            try
            {
                InitializeComponent();
                MainWinM = mainWin;
                ConstructFrameModel = frameModel;
                DataContext = ConstructFrameModel;
                // The enum's integer value is used as the combo box index, and
                // ConstructionType_SelectionChanged casts the index back. The item order and the
                // enum values must therefore stay aligned.
                ConstructFrameModel.ConstructionTypeSelectedIndex = (int)constructionType;
                IsOpen = true;
                Initialize(constructionType);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        public void Initialize(FrameConstructionType constructType)
        {
            try
            {
                // Clearing first keeps exactly one panel in the grid. Each call builds a new panel
                // bound to the same model.
                FrameConstructionDataGrid.Children.Clear();

                // A type matching none of the three branches leaves the grid empty.
                if (constructType == FrameConstructionType.ThreeTwoOne)
                { FrameConstructionDataGrid.Children.Add(new Construct321(ConstructFrameModel)); }
                else if (constructType == FrameConstructionType.ThreeFeatures)
                { FrameConstructionDataGrid.Children.Add(new Construct3Features(ConstructFrameModel)); }
                else if (constructType == FrameConstructionType.ThreePoints)
                { FrameConstructionDataGrid.Children.Add(new Construct3Points(ConstructFrameModel)); }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the model returns false the window stays open so the user can correct
                // input.
                if (ConstructFrameModel.OkButtonClicked())
                {
                    Close();
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel closes without consulting the model, but the closing handler still exits
                // the main window's mode.
                Close();
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // e.Cancel is never set here, so the close always goes ahead.
                IsOpen = false;
                MainWinM.ExitCurrentModeFunc(true);
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Message: {exception.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exception.StackTrace}");
            }
        }

        private void ConstructionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is cast straight to the enum, relying on the item order matching
            // FrameConstructionType.
            Initialize((FrameConstructionType)((ComboBox)sender).SelectedIndex);
        }
    }
}
