/*
 * Shows a progress window with a message and an optional cancel button, and can switch that
 * message and its background colour to match a stable-criteria state. Changes to the title, owner,
 * label and button text are wrapped in MeasureProUtilities.InvokeUIAction calls. A cancel click
 * always sets the public IsCancelledClicked flag, which outside code can read. Only a dialog built
 * with both a visible cancel button and cancelOnClose also closes itself on cancel and runs the
 * stored callback. Every method catches and logs exceptions instead of passing them on.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
    {
        /// <summary>
        /// serves to decide whether a process should be cancelled or not.
        /// </summary>
        public bool IsCancelledClicked { get; set; }
        /// <summary>
        /// enables allows the dialog to be closed by exiting it.
        /// </summary>
        private bool CancelOnClose { get; set; }

        /// <summary>
        /// to keep track of what is showing in the stable criteria popup text 
        /// </summary>
        private StableCriteriaPopUpText StableCriteriaPopUpText { get; set; }

        /// <summary>
        /// callback that will be invoked when user cancels measurements
        /// </summary>
        private Func<MPError.ErrorCode> CallBackToBeCalledWhenCancelledAction { get; set; }

        /// <summary>
        /// Cancel behaviour is stored only when showCancelButton is true, and the callback only
        /// when cancelOnClose is also true. For example, showCancelButton true, cancelOnClose false
        /// and a callback given: the callback is dropped, and a click just sets IsCancelledClicked.
        /// </summary>
        public ProgressDialog(Window ownerWindow, string messageBox, string title, bool showCancelButton = false,
            bool cancelOnClose = false, Func<MPError.ErrorCode> callBackToBeCalledWhenCancelled = null)
        {
            try
            {
                InitializeComponent();
                Title = title;
                m_import_message.Content = messageBox;

                if (showCancelButton)
                {
                    m_cancel_button.Visibility = Visibility.Visible;
                }
                else
                {
                    // Collapsed takes the button out of the layout, so it leaves no empty space.
                    m_cancel_button.Visibility = Visibility.Collapsed;
                }

                if (ownerWindow != null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                        {
                            this.Owner = ownerWindow;
                        });
                }

                if (showCancelButton)
                {
                    CancelOnClose = cancelOnClose;
                    if (cancelOnClose && callBackToBeCalledWhenCancelled != null)
                    {
                        CallBackToBeCalledWhenCancelledAction = callBackToBeCalledWhenCancelled;
                    }
                }

                IsCancelledClicked = false;
                // Starting at None means the first UpdateText call with any other state always
                // repaints the label.
                StableCriteriaPopUpText = StableCriteriaPopUpText.None;
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Only non-empty arguments are applied, and null or "" keeps the current value. For
        /// example, UpdateUIElemenNames(messgaeBox: "Saving") changes only the label.
        /// </summary>
        public void UpdateUIElemenNames(string title = "", string messgaeBox = "", string cancleButtonText = "")
        {
            try
            {
                if (!string.IsNullOrEmpty(title))
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        Title = title;
                    });
                }

                if (!string.IsNullOrEmpty(messgaeBox))
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        m_import_message.Content = messgaeBox;
                    });

                }

                if (!string.IsNullOrEmpty(cancleButtonText))
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        m_cancel_button.Content = cancleButtonText;
                    });
                }
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Sets plain text without touching the background or the remembered
        /// StableCriteriaPopUpText. A later state call that repeats the last state is still
        /// skipped, even though this overwrote its text.
        /// </summary>
        public void UpdateText(string messageBox)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    m_import_message.Content = messageBox;
                });
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        public void UpdateText(StableCriteriaPopUpText stableCriteria)
        {
            try
            {
                // Repeated calls with the same state do nothing, so frequent updates cause no
                // redundant UI work.
                if (StableCriteriaPopUpText != stableCriteria)
                {
                    // These defaults are used for any state with no branch below, such as None:
                    // the label becomes empty on a transparent background.
                    string text = string.Empty;
                    System.Windows.Media.Brush brush = System.Windows.Media.Brushes.Transparent;
                    StableCriteriaPopUpText = stableCriteria;

                    if (StableCriteriaPopUpText == StableCriteriaPopUpText.StartingDataCollectionNow)
                    {
                        text = Properties.Resources.DialogueStartingDataCollectionNow;
                        brush = System.Windows.Media.Brushes.YellowGreen;
                    }
                    else if (StableCriteriaPopUpText == StableCriteriaPopUpText.DataCollectedWaitingForMove)
                    {
                        text = Properties.Resources.DialogueDataCollectedWaitingForMove;
                        brush = System.Windows.Media.Brushes.Orange;
                    }
                    else if (StableCriteriaPopUpText == StableCriteriaPopUpText.WaitingForMove)
                    {
                        text = Properties.Resources.DialogueWaitingForMove;
                        brush = System.Windows.Media.Brushes.Orange;
                    }
                    else if (StableCriteriaPopUpText == StableCriteriaPopUpText.MovingWaitingForStable)
                    {
                        text = Properties.Resources.DialogueMovingWaitingForStable;
                        brush = System.Windows.Media.Brushes.IndianRed;
                    }

                    // The text and brush are local copies captured by the lambda, so the UI action
                    // uses the values chosen above.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        m_import_message.Content = text;
                        m_import_message.Background = brush;
                    });
                }
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// when userclicks cancel, dialog wil perform any said callback actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is set before the CancelOnClose check, so a cancel click is recorded
                // even when the window stays open.
                IsCancelledClicked = true;
                if (CancelOnClose)
                {
                    // The window closes before the callback runs, and the error code the callback
                    // returns is ignored here.
                    Close();
                    if (CallBackToBeCalledWhenCancelledAction != null)
                    {
                        CallBackToBeCalledWhenCancelledAction();
                    }
                }
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        public void closeDialog()
        {
            try
            {
                // Sets CancelOnClose to true before closing the window from code.
                CancelOnClose = true;
                Close();
            }

            catch (Exception ex) { LogError.logger.Error("Exception Message: " + ex.Message); LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }
    }
}
