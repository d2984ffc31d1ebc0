/*
 * A WPF dialog that shows the current keyboard shortcut of each application action and lets the
 * user record a new one per action. On construction it takes the shortcut model from the main
 * window model and copies each stored shortcut's text into a bound string property, whose change
 * notification updates the XAML. While a shortcut text box has focus, Shortcut_PreviewKeyDown
 * captures the pressed key and modifiers into recentlyEntered, and ShortCut_KeyUp then accepts
 * that combination as a pending edit only if no stored shortcut and no other pending edit already
 * uses it. OK passes the pending edits to the shortcut model and rebuilds the main window's key
 * bindings, while Cancel closes without applying them. Every handler logs and swallows its
 * exceptions instead of letting them reach WPF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System.Runtime.CompilerServices;
using MeasurePro.Utilities;
using System.ComponentModel;
namespace MeasurePro.Dialogues
{
    /// <summary>
    /// This class is used to display the shortcut 
    /// </summary>
    public partial class ShortcutsDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Main window model; it supplies the shortcut model, and its MainWin is the window whose
        /// key bindings are rebuilt when OK is pressed.
        /// </summary>
        private MainWindowM MainWinM;
        private ShortcutsHandleM ShortcutsHandleM;
        /// <summary>
        /// Pending edits keyed by the shortcut text box's Name, which must equal the action key
        /// used in ShortcutGesturesPair (for example "OpenLogs"). Nothing here reaches the shortcut
        /// model until OkButton_Click, and Initialize replaces it with an empty dictionary.
        /// </summary>
        public Dictionary<string,Shortcuts> ShortcutGesturesPairEdited { get; set; } = new Dictionary<string,Shortcuts>();
        /// <summary>
        /// Last combination captured by Shortcut_PreviewKeyDown and read by ShortCut_KeyUp and
        /// IsShortCutAlreadyPresent; it stays null until the first key is pressed in a shortcut
        /// box.
        /// </summary>
        private Shortcuts recentlyEntered;
        public ShortcutsDialog(MainWindowM main_window)
        { 
            // The order matters: ShortcutsHandleM has to be taken from the main window model
            // before Initialize reads it, and DataContext is set to this window so the XAML
            // bindings resolve to the properties below. If any step throws, the error is logged
            // and the dialog is left partly filled.
            try
            {
                this.InitializeComponent();
                DataContext = this;
                MainWinM = main_window;
                ShortcutsHandleM = MainWinM.ShortcutsHandleM;
                Initialize();
            }
            catch (Exception ex){
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        //Strings used for display in the Shortcut UI
        public void Initialize()
        {
            try {
                // Starting with an empty edit set means a reload, such as after Restore Defaults,
                // drops every edit typed before it.
                ShortcutGesturesPairEdited = new Dictionary<string,Shortcuts>();
                // Each lookup uses the dictionary indexer, so a missing action key throws; the
                // catch below then logs it, and that text and all later ones keep their previous
                // values.
                NewProjectText = ShortcutsHandleM.ShortcutGesturesPair["NewProject"].ToString();
                OpenProjectText = ShortcutsHandleM.ShortcutGesturesPair["OpenProject"].ToString();
                SaveProjectText = ShortcutsHandleM.ShortcutGesturesPair["SaveProject"].ToString();
                ToggleCartesianAndSphericalInLiveDataText = ShortcutsHandleM.ShortcutGesturesPair["ToggleCartesianAndSphericalInLiveData"].ToString();
                TogglePointCloudsTrueColorText = ShortcutsHandleM.ShortcutGesturesPair["TogglePointCloudsTrueColor"].ToString();
                OpenParameterDirectoryInExplorerText = ShortcutsHandleM.ShortcutGesturesPair["OpenParameterDirectoryInExplorer"].ToString();
                GenerateMPSupportFileText = ShortcutsHandleM.ShortcutGesturesPair["GenerateMPSupportFile"].ToString();
                OpenLogsText = ShortcutsHandleM.ShortcutGesturesPair["OpenLogs"].ToString();
                MuteSoundsText = ShortcutsHandleM.ShortcutGesturesPair["MuteSounds"].ToString();
                HideShowAnnotationsText = ShortcutsHandleM.ShortcutGesturesPair["HideShowAnnotations"].ToString();
                ReverseSelectedPointCloudsText = ShortcutsHandleM.ShortcutGesturesPair["ReverseSelectedPointClouds"].ToString();
                FitViewWithEverythingInVisualiztionText = ShortcutsHandleM.ShortcutGesturesPair["FitViewWithEverythingInVisualiztion"].ToString();
                HideShowScannablePartOfCADAfterAlignmentText = ShortcutsHandleM.ShortcutGesturesPair["HideShowScannablePartOfCADAfterAlignment"].ToString();
                FrameSizeIncreaseText = ShortcutsHandleM.ShortcutGesturesPair["FrameSizeIncrease"].ToString();
                FrameSizeDecreaseText = ShortcutsHandleM.ShortcutGesturesPair["FrameSizeDecrease"].ToString();
                OpenLicenseInfoText = ShortcutsHandleM.ShortcutGesturesPair["OpenLicenseInfo"].ToString();
                EnableDisableSelectionModeText = ShortcutsHandleM.ShortcutGesturesPair["EnableDisableSelectionMode"].ToString();
                EnableDisableCADMoveText = ShortcutsHandleM.ShortcutGesturesPair["EnableDisableCADMove"].ToString();
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        //Ok Button Clicked to save the edited shortcuts
        //After Shortcut is Updated ,Shortcut Bindings are set in MainWindow.
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The model is updated before the key bindings are rebuilt; if either call throws,
                // the error is logged and the dialog stays open.
                ShortcutsHandleM.UpdateShortcuts(ShortcutGesturesPairEdited);
                MainWinM.MainWin.InitializeKeyBinding();
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        //Restore Default Shortcut Combination
        private void RestoreDefauktsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After the defaults are restored, Initialize re-reads every text from the model
                // and clears the pending edits, so the boxes show the defaults and earlier unsaved
                // edits are lost.
                ShortcutsHandleM.RestoreDefaults();
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        //Close the Dialog without any change
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try{
                // Closing here never touches ShortcutGesturesPairEdited or the model, so pending
                // edits are simply discarded with the window.
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
       //Stores the entered combination as an edit if it is not already in use
        private void ShortCut_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The sender is expected to be a shortcut TextBox whose Name is an action key; if
                // it is not a TextBox, or its Name is not a key, the access below throws and is
                // logged at Debug level.
                var userEnteredValue = sender as TextBox;
                // Re-entering the combination the action already has records nothing. Any earlier
                // pending edit for this box is left as it was.
                if(ShortcutsHandleM.ShortcutGesturesPair[userEnteredValue.Name] == recentlyEntered){
                    LogError.logger.Info($"Current and Entered Values are same!");
                    return;
                }

                // Two checks must both pass: the combination must not match any stored shortcut,
                // and it must not be pending for a different box. Example: after Ctrl+L is entered
                // for MuteSounds, entering Ctrl+L in the OpenLogs box fails the second check,
                // while entering it again in the MuteSounds box passes and overwrites its own
                // edit.
                if (!IsShortCutAlreadyPresent() && !ShortcutGesturesPairEdited.Any(p => p.Key != userEnteredValue.Name && p.Value == recentlyEntered))
                {
                    // One pending entry per box: a later combination for the same box replaces the
                    // earlier one instead of adding a duplicate key.
                    if (ShortcutGesturesPairEdited.ContainsKey(userEnteredValue.Name))
                    {
                        ShortcutGesturesPairEdited[userEnteredValue.Name] = recentlyEntered;
                    }
                    else
                    {
                        ShortcutGesturesPairEdited.Add(userEnteredValue.Name, recentlyEntered);
                    }
                }
                else
                {
                    // On a conflict the user is told, and the box is reset to show the action's
                    // stored shortcut, so the rejected combination does not stay on screen.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.DialogueShortcutHasAlreadyBeenUsed, Properties.Resources.Shortcuts, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ShortCut_KeyUp", true);
                    if (ShortcutsHandleM.ShortcutGesturesPair.ContainsKey(userEnteredValue.Name))
                    {
                        userEnteredValue.Text = ShortcutsHandleM.ShortcutGesturesPair[userEnteredValue.Name].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Debug($"Exception Message: {ex.Message}");
                LogError.logger.Debug($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        //Previews Shortcut Combination
        private void Shortcut_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try{
                var shortcutname = sender as TextBox;
                // The text is built as modifiers, " + ", key. For example, Ctrl and L give
                // "Control + L", L alone gives "None + L", and pressing Ctrl by itself gives
                // "Control + LeftCtrl".
                string previewKey = Keyboard.Modifiers.ToString() + " + " + e.Key.ToString();
                shortcutname.Text = previewKey;
                // Puts the caret after the text with nothing selected, so the text is not shown
                // highlighted.
                shortcutname.SelectionStart = shortcutname.Text.Length;
                shortcutname.SelectionLength = 0;

                // Each key-down, including a modifier key pressed alone, replaces the captured
                // combination, so the following KeyUp checks the most recent press.
                recentlyEntered = new Shortcuts(e.Key,Keyboard.Modifiers);
                }
            catch (Exception ex)
            {
                LogError.logger.Debug($"Exception Message: {ex.Message}");
                LogError.logger.Debug($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        
        //Checks if Shortcut Combination is already there 
        private bool IsShortCutAlreadyPresent(){
            // Scans the stored shortcuts only, not the pending edits, and returns true at the
            // first value that compares equal (==) to recentlyEntered. It returns false when
            // nothing matches and also when the scan throws, because the error is logged and
            // execution falls through to the return.
            bool present = false;
            try{
            foreach(var key in ShortcutsHandleM.ShortcutGesturesPair){
                if(key.Value == recentlyEntered){
                    return true;
                }
            }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return present;
        }
        
        //Variable to store shortcut data 
         public string NewProjectText
        {
            get { return _NewProjectText; }
            set
            {
                _NewProjectText = value;
                RaisedPropertyChanged("NewProjectText");
            }
        }

        public string OpenProjectText
        {
            get { return _OpenProjectText; }
            set
            {
                _OpenProjectText = value;
                RaisedPropertyChanged("OpenProjectText");
            }
        }

        public string SaveProjectText
        {
            get { return _SaveProjectText; }
            set
            {
                _SaveProjectText = value;
                RaisedPropertyChanged("SaveProjectText");
            }
        }

        public string ToggleCartesianAndSphericalInLiveDataText
        {
            get { return _ToggleCartesianAndSphericalInLiveDataText; }
            set
            {
                _ToggleCartesianAndSphericalInLiveDataText = value;
                RaisedPropertyChanged("ToggleCartesianAndSphericalInLiveDataText");
            }
        }

        public string TogglePointCloudsTrueColorText
        {
            get { return _TogglePointCloudsTrueColorText; }
            set
            {
                _TogglePointCloudsTrueColorText = value;
                RaisedPropertyChanged("TogglePointCloudsTrueColorText");
            }
        }

        public string OpenParameterDirectoryInExplorerText
        {
            get { return _OpenParameterDirectoryInExplorerText; }
            set
            {
                _OpenParameterDirectoryInExplorerText = value;
                RaisedPropertyChanged("OpenParameterDirectoryInExplorerText");
            }
        }

        public string GenerateMPSupportFileText
        {
            get { return _GenerateMPSupportFileText; }
            set
            {
                _GenerateMPSupportFileText = value;
                RaisedPropertyChanged("GenerateMPSupportFileText");
            }
        }

        public string OpenLogsText
        {
            get { return _OpenLogsText; }
            set
            {
                _OpenLogsText = value;
                RaisedPropertyChanged("OpenLogsText");
            }
        }

        public string MuteSoundsText
        {
            get { return _MuteSoundsText; }
            set
            {
                _MuteSoundsText = value;
                RaisedPropertyChanged("MuteSoundsText");
            }
        }

        public string HideShowAnnotationsText
        {
            get { return _HideShowAnnotationsText; }
            set
            {
                _HideShowAnnotationsText = value;
                RaisedPropertyChanged("HideShowAnnotationsText");
            }
        }

        public string ReverseSelectedPointCloudsText
        {
            get { return _ReverseSelectedPointCloudsText; }
            set
            {
                _ReverseSelectedPointCloudsText = value;
                RaisedPropertyChanged("ReverseSelectedPointCloudsText");
            }
        }

        public string FitViewWithEverythingInVisualiztionText
        {
            get { return _FitViewWithEverythingInVisualiztionText; }
            set
            {
                _FitViewWithEverythingInVisualiztionText = value;
                RaisedPropertyChanged("FitViewWithEverythingInVisualiztionText");
            }
        }

        public string HideShowScannablePartOfCADAfterAlignmentText
        {
            get { return _HideShowScannablePartOfCADAfterAlignmentText; }
            set
            {
                _HideShowScannablePartOfCADAfterAlignmentText = value;
                RaisedPropertyChanged("HideShowScannablePartOfCADAfterAlignmentText");
            }
        }

        public string FrameSizeIncreaseText
        {
            get { return _FrameSizeIncreaseText; }
            set
            {
                _FrameSizeIncreaseText = value;
                RaisedPropertyChanged("FrameSizeIncreaseText");
            }
        }

        public string FrameSizeDecreaseText
        {
            get { return _FrameSizeDecreaseText; }
            set
            {
                _FrameSizeDecreaseText = value;
                RaisedPropertyChanged("FrameSizeDecreaseText");
            }
        }

        public string OpenLicenseInfoText
        {
            get { return _OpenLicenseInfoText; }
            set
            {
                _OpenLicenseInfoText = value;
                RaisedPropertyChanged("OpenLicenseInfoText");
            }
        }

        public string EnableDisableSelectionModeText
        {
            get { return _EnableDisableSelectionModeText; }
            set
            {
                _EnableDisableSelectionModeText = value;
                RaisedPropertyChanged("EnableDisableSelectionModeText");
            }
        }

        public string EnableDisableCADMoveText
        {
            get { return _EnableDisableCADMoveText; }
            set
            {
                _EnableDisableCADMoveText = value;
                RaisedPropertyChanged("EnableDisableCADMoveText");
            }
        }
        /// <summary>
        /// Bound flag that uses the same notify-on-set pattern as the text properties.
        /// </summary>
        public bool EditingEnabledChecked
        {
            get { return _EditingEnabledChecked; }
            set
            {
                _EditingEnabledChecked = value;
                RaisedPropertyChanged("EditingEnabledChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when something has subscribed, such as WPF bindings after
        /// DataContext is set. The string passed in must match the binding path exactly, or the
        /// view will not refresh.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
                if(PropertyChanged!=null){
                     PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
                }
        }
        /// <summary>
        /// Backing fields for the bound properties above; write to them through the properties so
        /// change notification is raised.
        /// </summary>
        private string _NewProjectText;
        private string _OpenProjectText;
        private string _SaveProjectText;
        private string _ToggleCartesianAndSphericalInLiveDataText;
        private string _TogglePointCloudsTrueColorText;
        private string _OpenParameterDirectoryInExplorerText;
        private string _GenerateMPSupportFileText;
        private string _OpenLogsText;
        private string _MuteSoundsText; 
        private string _HideShowAnnotationsText; 
        private string _ReverseSelectedPointCloudsText; 
        private string _FitViewWithEverythingInVisualiztionText; 
        private string _HideShowScannablePartOfCADAfterAlignmentText; 
        private string _FrameSizeIncreaseText; 
        private string _FrameSizeDecreaseText; 
        private string _OpenLicenseInfoText; 
        private string _EnableDisableSelectionModeText; 
        private string _EnableDisableCADMoveText;
        private bool _EditingEnabledChecked;
    }
}
