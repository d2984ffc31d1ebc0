/*
 * Runs an LDi360 IFC dialog whose data and work sit in a dialog model bound as the DataContext.
 * The main constructor builds that model from the main window and an instrument name, binds it and
 * shows the window. The parameterless constructor leaves the model null, so the delete handlers
 * and the close-time update do nothing. Context-menu delete handlers pass the selected list box
 * index to the model. OK and Cancel only close, and Save closes only when the model reports
 * success. Each handler logs any exception with its message and stack trace instead of rethrowing
 * it.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;
using System.Windows.Controls;


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LDi360IFCDialog.xaml
    /// </summary>
    public partial class LDi360IFCDialog : Window
    {
        /// <summary>
        /// Holds the dialog's data and does the deletes and saves; the delete handlers and OnClosed
        /// check it for null before use.
        /// </summary>
        MeasurePro.DialoguesModels.LDi360IFCDialogModel LDi360IFCDialogModel;

        public LDi360IFCDialog()
        {
            try
            {
                InitializeComponent();
                LDi360IFCDialogModel = null;
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
        /// <summary>
        /// Show is non-modal, so this constructor returns at once while the window stays open and
        /// the caller is not blocked.
        /// </summary>
        public LDi360IFCDialog(MainWindowM mainWindow, string ldInstrumentName)
        {
            try
            {
                InitializeComponent();
                // Create a LDi360 IFC dialog model and associate it to the DataContext of this dialog
                LDi360IFCDialogModel = new MeasurePro.DialoguesModels.LDi360IFCDialogModel(mainWindow, ldInstrumentName);

                // The DataContext is set before Show, so the XAML bindings resolve against the
                // model when the window first renders.
                this.DataContext = LDi360IFCDialogModel;

                // Show and focus the newly created dialog
                Show();
    
            }
            catch (Exception ee)
            {
                // If the model constructor throws, the field stays null, nothing is bound and Show
                // is never reached, so no window appears.
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            
        }

        /// <summary>
        /// Runs after the window has closed by any route (OK, Cancel, Save or the title bar), so
        /// the model's status update happens on every close.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (LDi360IFCDialogModel != null)
            {
                LDi360IFCDialogModel.UpdateDialogStatusOnClose();

                bool ifcFinishedAndSaved;

                ifcFinishedAndSaved = LDi360IFCDialogModel.IFCFinishedAndSaved;

            }

            // The base call comes last, so handlers of the Closed event see the model already
            // updated.
            base.OnClosed(e);
        }

        /// <summary>
        /// OK and Cancel do the same thing here, and the model's close-time update is not told
        /// which button was used.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
            
        }

        private void MenuItemListBoxLADARDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LDi360IFCDialogModel != null)
                {
                    // SelectedIndex is -1 when no row is selected, for example on a right-click
                    // over an empty list, so no index is passed in that case.
                    if( ListBoxLADAR.SelectedIndex == -1)
                    {
                        return;
                    }
                    // The model deletes by the row's position in the list box.
                    LDi360IFCDialogModel.ListBoxLADARDelete(ListBoxLADAR.SelectedIndex);
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }

        }

        private void MenuItemListBoxLTDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LDi360IFCDialogModel != null)
                {
                    if (ListBoxLT.SelectedIndex == -1)
                    {
                        return;
                    }
                    LDi360IFCDialogModel.ListBoxLTDelete(ListBoxLT.SelectedIndex);
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }

        private void MenuItemListBoxLT3SMRDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LDi360IFCDialogModel != null)
                {
                    if (SMRListBoxLT.SelectedIndex == -1)
                    {
                        return;
                    }
                    // The SMR list box of the LT section maps to the model's three-SMR delete.
                    LDi360IFCDialogModel.ListBoxLT3SMRsDelete(SMRListBoxLT.SelectedIndex);
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }

        }

        private void SaveAndCloseTransformationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool result;
                // On true the dialog closes. On false, or if the save throws, it stays open so the
                // user can try again.
                result = LDi360IFCDialogModel.SaveTransformationFileCommandFunc();

                if (result == true)
                {
                    Close();
                }
            }
            catch (Exception ee)
            {
                LogError.logger.Error("Exception Message: " + ee.Message);
                LogError.logger.Error("Exception Stack Trace: " + ee.StackTrace);
            }
        }
    }
}
