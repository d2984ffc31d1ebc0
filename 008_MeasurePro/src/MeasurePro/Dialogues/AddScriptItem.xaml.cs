/*
 * Lets the user pick a script command from the ScriptName list, see help text for it, type an
 * argument and, on OK, record that command with its argument into MainWinM.ScriptHandle before the
 * window closes. ScriptName_SelectionChanged stores the chosen command text in strComSelection.
 * Button_Click and the ScriptArgumentTextValue setter both branch on that field, so a command must
 * be selected before they do anything command-specific. If nothing was selected, OK matches no
 * branch and just closes. Exceptions are logged through ErrorHandle.LogError and are not rethrown;
 * input problems show a message box and keep the window open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.Models;
using MeasurePro.Utilities;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for AddScriptItem.xaml
    /// </summary>
    public partial class AddScriptItem : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies ScriptHandle, which receives every recorded command, and RapidScanControl,
        /// which is read for exposure values. It stays null if InitializeComponent throws, because
        /// it is assigned after that call.
        /// </summary>
        MainWindowM MainWinM = null;
        /// <summary>
        /// Exact display text of the selected ScriptName item, or empty until the first selection.
        /// Button_Click and the ScriptArgumentTextValue setter compare it against string literals,
        /// so the item text must match those literals character for character.
        /// </summary>
        private string strComSelection = "";
        /// <summary>
        /// String form of FeatureProfileArg's selected value; only the LoadProfile branch of
        /// Button_Click reads it.
        /// </summary>
        private string strFeaSelection = "";


        /// <summary>
        /// Any exception during setup is logged and swallowed, so the window can still be shown
        /// partly initialised.
        /// </summary>
        public AddScriptItem(MainWindowM _MainWinM)
        {
            try
            {
                InitializeComponent();
                // With the window as its own DataContext, XAML bindings resolve against its
                // properties, such as ScriptArgumentTextValue, and listen to its PropertyChanged
                // event.
                this.DataContext = this;
                MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                // Log the exception
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Every listed command sets the argument box to height 70 and collapses FeatureProfileArg
        /// to 0, so only the help text differs between them. An item text not listed here still
        /// updates strComSelection but leaves the previous layout and help text in place.
        /// </summary>
        private void ScriptName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The cast assumes the combo holds ComboBoxItem entries. A null SelectedValue
                // throws here before strComSelection is assigned, so the previous command is kept
                // and the exception is only logged.
                string strMeasurement = ((ComboBoxItem)ScriptName.SelectedValue).Content.ToString();
                strComSelection = strMeasurement;
                
                if (strMeasurement == "Comment")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Comment parameter is a string, it will be showed in a message box.";
                }
                else if (strMeasurement == "Sleep")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Parameter is the sleep time (millisecond). Please type a number.";
                }

                else if (strMeasurement == "Pause")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "No Parameter Needed";
                }
                else if (strMeasurement == "Loop Start")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Parameter is Number of loops. Please type a number.";
                }
                else if (strMeasurement == "Loop End")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "No Parameter Needed";
                }
                else if (strMeasurement == "ClearAllPointClouds")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Either Empty or Group Name in Project Tree";
                }
                else if (strMeasurement == "SetRSExposure")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Will take the current exposure value set in RapidScan window";
                }
                else if (strMeasurement == "Export Features")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Will take the current active group and export all the available features";
                }
                else if (strMeasurement == "ChangePartID")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    // The 1 to 99999 range in this text is the same range the
                    // ScriptArgumentTextValue setter enforces.
                    this.ScriptHelpText.Text = "Parameter is Part ID. Please type a number between 1 to 99999.";
                }
                else if (strMeasurement == "ChangeStepID")
                {
                    ScriptArgument.Height = 70.0;
                    FeatureProfileArg.Height = 0.0;
                    this.ScriptHelpText.Text = "Parameter is Step ID. Please type a number between 1 to 99999.";
                }
            }

            catch (Exception ex)
            {
                // Log the exception
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns strComSelection into a RecordCommand call, building the argument array the command
        /// needs. Some commands are recorded under a different name, for example SetRSExposure as
        /// "Set Exposure" and ChangePartID as "LT Change PartID". A validation failure shows a
        /// message box and returns before Close, so the user can correct the input. Every other
        /// path, including an exception caught by the outer block, ends at Close.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string textboxArg = "";
                // LoadProfile takes its argument from the feature-profile selection, not from the
                // text box.
                if (strComSelection == "LoadProfile")
                {
                    textboxArg = strFeaSelection;
                    MainWinM.ScriptHandle.RecordCommand(strComSelection, new object[] { textboxArg });
                }

                else if (strComSelection == "Sleep" || strComSelection == "SetPartID" || strComSelection == "WaitReconstruction" || strComSelection == "SetTubeGroup" || strComSelection == "Loop Start" )
                {
                    int number;
                    // Int32.Parse throws on empty text, on non-digit text such as "abc", and on
                    // values outside Int32 such as "3000000000". Each of these cases ends in the
                    // not-a-number message and an early return.
                    try
                    {
                        // The handlers take the number itself (Sleep an int, Loop Start the count
                        // and whether it loops endlessly), so the parsed value is recorded.
                        number = Int32.Parse(ScriptArgument.Text);
                    }
                    catch (Exception)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }

                    // Example: Loop Start with text "5" records {5, false}, while Sleep with "200"
                    // records {200}.
                    MainWinM.ScriptHandle.RecordCommand(strComSelection, strComSelection == "Loop Start" ? new object[] { number, false } : new object[] { number });
                }
                else if (strComSelection == "Comment")
                {
                    // The comment text is what the line shows in its message box when it runs.
                    MainWinM.ScriptHandle.RecordCommand(strComSelection, new object[] { ScriptArgument.Text });
                }
                else if (strComSelection == "Loop End" || strComSelection == "Pause")
                {
                    // These two commands are recorded with no argument array at all.
                    MainWinM.ScriptHandle.RecordCommand(strComSelection);
                }
                else if(strComSelection == "ClearAllPointClouds")
                {
                    try
                    {
                        // textboxArg is filled from the text box here but is not passed to the
                        // RecordCommand call below.
                        textboxArg = "";
                        // "Clear All PointClouds" takes no argument, so a typed group name is not
                        // recorded with it.
                        if(!string.IsNullOrEmpty(ScriptArgument.Text))
                        {
                            textboxArg = ScriptArgument.Text;
                        }
                        MainWinM.ScriptHandle.RecordCommand("Clear All PointClouds");
                    }
                    catch (Exception ex)
                    {
                        //// Log the exception
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }
                }
                else if (strComSelection == "SetRSExposure")
                {
                    try
                    {
                        textboxArg = "";
                        // When no RapidScan control exists, a fallback list of three "1" strings
                        // is recorded instead of live values, so a Set Exposure line is still
                        // added.
                        if (MainWinM.RapidScanControl != null)
                        {
                            List<string> rsExpValueList = MainWinM.RapidScanControl.GetRSExposure();
                            MainWinM.ScriptHandle.RecordCommand("Set Exposure", new object[] { rsExpValueList });
                        }
                        else
                        {
                            // The capacity of 3 only preallocates space; the three Add calls below
                            // are what fill the list.
                            List<string> rsExpValueList = new List<string>(3);
                            rsExpValueList.Add("1");
                            rsExpValueList.Add("1");
                            rsExpValueList.Add("1");
                            MainWinM.ScriptHandle.RecordCommand("Set Exposure", new object[] { rsExpValueList });
                        }
                    }
                    catch (Exception ex)
                    {
                        //// Log the exception
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }
                }
                else if (strComSelection == "Export Features")
                {
                    try
                    {
                        // The command name differs from the list item text, and no argument is
                        // passed.
                        MainWinM.ScriptHandle.RecordCommand("Export All Features");
                    }
                    catch (Exception ex)
                    {
                        //// Log the exception
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }
                }
                else if (strComSelection == "ChangePartID")
                {
                    try
                    {
                        try
                        {
                            // The parsed number is discarded; the call only checks that the text
                            // is numeric. The text itself is what gets recorded below.
                            Int32.Parse(ScriptArgument.Text);
                        }
                        catch (Exception)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                            return;
                        }
                        textboxArg = ScriptArgument.Text;
                        // Example: text "42" is recorded as the string "42", not the integer 42.
                        MainWinM.ScriptHandle.RecordCommand("LT Change PartID", new object[] { textboxArg });
                    }
                    catch (Exception ex)
                    {
                        //// Log the exception
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }
                }
                else if (strComSelection == "ChangeStepID")
                {
                    try
                    {
                        try
                        {
                            // Same numeric check as the ChangePartID branch; afterwards this
                            // branch only assigns textboxArg.
                            Int32.Parse(ScriptArgument.Text);
                        }
                        catch (Exception)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                            return;
                        }
                        textboxArg = ScriptArgument.Text;
                    }
                    catch (Exception ex)
                    {
                        //// Log the exception
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                //// Log the exception
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached whenever no branch returned early, including when strComSelection matched
            // nothing, so the dialog closes after OK in those cases.
            Close();
        }

        /// <summary>
        /// Closes without calling RecordCommand, so nothing is added to the script.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clearing the selection makes SelectedValue null, and ToString then throws. The exception
        /// is logged and strFeaSelection keeps its previous value.
        /// </summary>
        private void FeatureProfileArg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                strFeaSelection = FeatureProfileArg.SelectedValue.ToString();
            }
            catch (Exception ex)
            {
                //// Log the exception
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Backing value for ScriptArgumentTextValue; it changes only when the setter's checks
        /// pass.
        /// </summary>
        private string _ScriptArgumentTextValue;
        /// <summary>
        /// The setter validates only when ChangePartID or ChangeStepID is selected; any other
        /// command stores whatever text arrives. Examples: "0" or "100000" show the range message,
        /// "12a" shows the not-a-number message, and in both cases the old value is kept; "500" is
        /// stored. The change notification fires whether or not the value was stored.
        /// </summary>
        public string ScriptArgumentTextValue
        {
            get { return _ScriptArgumentTextValue; }
            set
            {
                bool isError = false;
                if(strComSelection == "ChangePartID" || strComSelection == "ChangeStepID")
                {
                    try
                    {
                        int testNumbr = Int32.Parse(value);
                        // Both bounds are inclusive, so 1 and 99999 are accepted.
                        if (testNumbr < 1 || testNumbr > 99999)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputShouldBeBetween1And99999, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                            isError = true;
                        }
                    }
                    catch (Exception)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopupInputParameterIsNotANumber, Properties.Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
                        isError = true;
                    }
                }

                if (isError == false)
                {
                    _ScriptArgumentTextValue = value;
                }
                RaisedPropertyChanged("TextValue");
            }
        }

        /// <summary>
        /// Raised through RaisedPropertyChanged; it is null until some listener, such as a binding,
        /// subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check keeps the raise from throwing when no handler is attached.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
