/*
 * Drives the panel for picking features from a CAD model. It holds the feature-type and CAD-name
 * combobox sources, the show-extractable and extract-all toggles, and the step message in
 * MainWindow.VizStepsContent. Property setters do most of the work: choosing a type or toggling
 * the checkbox updates the static FeatureTypeToBePickedStatic, switches the cursor and hover
 * highlighting, and shows or hides auto-extracted CAD features through MainWindow.TreeModel.
 * UserControlInitializer prepares the panel each time it is shown, and the OK and Cancel commands
 * undo that state and hide the panel. Every non-empty method logs and swallows its exceptions
 * rather than rethrowing.
 */
using API.Globals;
using MeasurePro.Properties;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    public class PickFeaturesFromCADViewModel : WithNotification
    {
        #region Fields

        /// <summary>
        /// Every setter and command reaches through this, so it must be assigned before any of them
        /// run.
        /// </summary>
        public MainWindowM MainWindow { get; set; }

        private FeatureWindow FeatureWindow;
        private string _FeatureNameText;
        private ObservableCollection<string> _FeatureTypeListComboboxSource = new ObservableCollection<string>();
        /// <summary>
        /// The setter casts this index straight to ExtractFeaturesEnum, so combobox position n
        /// stands for the enum member whose value is n.
        /// </summary>
        private int _FeatureTypeSelected;
        private string _PickFeatureCADOkText;
        private DelegateCommand _PickFeatureOkCommand;
        private DelegateCommand _PickFeatureCancelCommand;


        private bool _ShowExtractableFeatureChecked;
        private bool _ShowExtractableFeatureEnabled;

        #region Other Fields

        /// <summary>
        /// Static, so all instances share it and other code can read it without a reference to this
        /// view model; OK and Cancel reset it to None.
        /// </summary>
        public static ExtractFeaturesEnum FeatureTypeToBePickedStatic = ExtractFeaturesEnum.None;
        /// <summary>
        /// Set to true by StartStopTimer when it switches to the pen cursor; OK and Cancel restore
        /// the default cursor only while it is true, then clear it.
        /// </summary>
        public static bool MouseOverriden = false;




        public DelegateCommand _ExtractAllAvailableFeaturesCommand;
        private Visibility _ExtractAllAvailableFeaturesButtonVisibility;
        private bool _ExtractAllFeaturesChecked;

        /// <summary>
        /// Refilled from MainWindow.TreeModel.GetAllCADName by UserControlInitializer and on each
        /// CAD-added event.
        /// </summary>
        private ObservableCollection<string> _CADListComboboxSource = new ObservableCollection<string>();
        private string _CADSelectedValue;
        #endregion

        #endregion

        /// <summary>
        /// MainWindow is assigned first because InitializeUIElements runs the FeatureTypeSelected
        /// setter, which reaches MainWindow.TreeModel and writes the step text.
        /// </summary>
        public PickFeaturesFromCADViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindow = mainWindowM;
                FeatureWindow = MainWindow.MainWin.FeatureWindow;
                FeatureWindow.SetPickFeaturesFromCADUserControl(this);

                // Selects type 1, whose setter also hides every auto-extracted feature and writes
                // the hover prompt, since the checkbox starts unchecked; the
                // UpdateText(string.Empty) below then clears that prompt.
                InitializeUIElements();

                _PickFeatureOkCommand = new DelegateCommand(PickFeatureOkCommandFunc);
                _PickFeatureCancelCommand = new DelegateCommand(PickFeatureCancelCommandFunc);
                _ExtractAllAvailableFeaturesCommand = new DelegateCommand(ExtractAllAvailableFeaturesCommandFunc);

                // Keeps CADListComboboxSource in step with CAD models added while this panel
                // exists.
                TreeModel.CADAddedEvent += TreeModel_CADAddedEvent;

                UpdateText(string.Empty);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the whole list instead of appending one name, so the combobox mirrors
        /// GetAllCADName exactly and never gains duplicates; the refill runs through InvokeUIAction
        /// at Normal dispatcher priority.
        /// </summary>
        private void TreeModel_CADAddedEvent(object sender, CADddedEventArgs e)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    _CADListComboboxSource.Clear();
                    foreach (string name in MainWindow.TreeModel.GetAllCADName())
                    {
                        _CADListComboboxSource.Add(name);
                    }
                }, true, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TreeModel_FeatureAddedEvent(object sender, API.Globals.FeatureAddedEventArgs e)
        {
        }

        private void TreeModel_PointFeatureAddedEvent(object sender, API.Globals.PointFeatureAddedEventArgs e)
        {
        }

        /// <summary>
        /// Enum.GetValues returns the members ordered by value, so the list order matches the
        /// values the FeatureTypeSelected setter casts to.
        /// </summary>
        private void InitializeUIElements()
        {
            try
            {
                _FeatureTypeListComboboxSource = new ObservableCollection<string>();
                foreach (int enumVal in Enum.GetValues(typeof(ExtractFeaturesEnum)))
                {
                    string entry = MeasureProUtilities.ExtractFeaturesEnumToString((ExtractFeaturesEnum)enumVal);
                    _FeatureTypeListComboboxSource.Add(entry);
                }
                // Drops the last entry, the member with the highest value, so it cannot be chosen
                // from the combobox while the positions of the others stay unchanged.
                _FeatureTypeListComboboxSource.RemoveAt(_FeatureTypeListComboboxSource.Count - 1);
                ShowExtractableFeatureEnabled = true;
                FeatureTypeSelected = 1;
                FeatureTypeToBePickedStatic = (ExtractFeaturesEnum)FeatureTypeSelected;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region Methods

        /// <summary>
        /// Ends a pick: restores the cursor if it was overridden, clears the shared type, hides all
        /// auto-extracted features, turns hover highlighting off, then collapses the overlay and
        /// hides FeaturesContent.
        /// </summary>
        private void PickFeatureOkCommandFunc()
        {
            try
            {
                if (MouseOverriden)
                {
                    MainWindow.SetCursorShape(WindowCursors.Default);
                    MouseOverriden = false;
                }

                // UpdateAfterSwitchingToPickOnCAD restores this from FeatureTypeSelected when
                // picking resumes.
                FeatureTypeToBePickedStatic = ExtractFeaturesEnum.None;
                ResetVisibilitySelectedFeatureAutoExtracted();
                MainWindow.TreeModel.ShowHoveredCADFeatures(false);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.VizOverlayContentVis = Visibility.Collapsed;
                    MainWindow.MainWin.FeaturesContent.Hide();
                }, true, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs the same teardown as PickFeatureOkCommandFunc step for step, so a cancelled pick
        /// leaves cursor, feature visibility, hover display and overlay in the same state as a
        /// confirmed one.
        /// </summary>
        private void PickFeatureCancelCommandFunc()
        {
            try
            {
                if (MouseOverriden)
                {
                    MainWindow.SetCursorShape(WindowCursors.Default);
                    MouseOverriden = false;
                }
                FeatureTypeToBePickedStatic = ExtractFeaturesEnum.None;
                ResetVisibilitySelectedFeatureAutoExtracted();
                MainWindow.TreeModel.ShowHoveredCADFeatures(false);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.VizOverlayContentVis = Visibility.Collapsed;
                    MainWindow.MainWin.FeaturesContent.Hide();
                }, true, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Extracts every feature type from the CAD named in CADSelectedValue in one call; with
        /// null or empty selection it only shows a prompt and extracts nothing.
        /// </summary>
        private void ExtractAllAvailableFeaturesCommandFunc()
        {
            try
            {
                if (!string.IsNullOrEmpty(CADSelectedValue))
                {
                    UpdateText(Resources.VizMessExtractingAllAvailableFeaturesNow);
                    MainWindow.TreeModel.ExtractFeaturesFromCAD(CADSelectedValue, ExtractFeaturesEnum.All);
                }
                else
                {
                    UpdateText(Resources.VizMessPleaseSelectCADToExtractAllFeatures);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows or hides the auto-extracted features of the current pick type to match the
        /// checkbox; the null checks make it a no-op while MainWindow or its TreeModel is null.
        /// </summary>
        private void HideOrShowSelectedFeatureAutoExtracted()
        {
            try
            {
                if (MainWindow != null && MainWindow.TreeModel != null)
                {
                    MainWindow.TreeModel.ShowOrHideAutoCADFeatures(FeatureTypeToBePickedStatic, _ShowExtractableFeatureChecked);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passing All with false hides auto-extracted features of every type, whatever type is
        /// currently selected.
        /// </summary>
        private void ResetVisibilitySelectedFeatureAutoExtracted()
        {
            try
            {
                if (MainWindow != null && MainWindow.TreeModel != null)
                {
                    MainWindow.TreeModel.ShowOrHideAutoCADFeatures(ExtractFeaturesEnum.All, false);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TimerForHoverCADDisplay_Elapsed(object sender, ElapsedEventArgs e)
        {
           
        }

        /// <summary>
        /// The write goes through InvokeUIAction; an empty string clears the message, as the
        /// constructor does.
        /// </summary>
        public void UpdateText(string val)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.VizStepsContent = val;
                }, true, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Prepares the panel each time it is shown: refills the CAD list, collapses the
        /// extract-all button, shows the overlay, then unchecks the show-extractable box.
        /// </summary>
        public void UserControlInitializer()
        {
            try
            {
                List<string> allCADName = MainWindow.TreeModel.GetAllCADName();
                // Unlike the CAD-added handler, this refill is not wrapped in InvokeUIAction, so
                // it touches the collection on the calling thread.
                _CADListComboboxSource.Clear();
                foreach (string name in allCADName)
                {
                    _CADListComboboxSource.Add(name);
                }

                ExtractAllFeaturesChecked = false;

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.VizOverlayContentVis = Visibility.Visible;
                }, true, DispatcherPriority.Normal);

                // Done last because this setter has no equality check and always calls
                // StartStopTimer(true), which sets the pen cursor, writes the hover prompt and
                // turns hover highlighting on.
                ShowExtractableFeatureChecked = false;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// It starts no timer: it always sets the pen cursor and MouseOverriden, then startOrStop
        /// picks the prompt and turns hover highlighting on or off. ShowExtractableFeatureChecked
        /// passes its negated value, so highlighting is on only while the box is unchecked.
        /// </summary>
        public void StartStopTimer(bool startOrStop)
        {
            try
            {
                MainWindow.SetCursorShape(WindowCursors.Pen);
                MouseOverriden = true;
                if (startOrStop)
                {
                    UpdateText(Resources.VizMessHoverMouseOverDesiredFeatureToHighlightAndRightClickOnTheFeatureToExtractIt);
                }
                else
                {
                    UpdateText(Resources.VizMessRightClickOnTheHighlightedFeatureToExtract);
                }
                MainWindow.TreeModel.ShowHoveredCADFeatures(startOrStop);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Republishes the combobox selection as the shared pick type, undoing the None written by
        /// OK or Cancel, without rerunning the setter's visibility and prompt logic.
        /// </summary>
        public void UpdateAfterSwitchingToPickOnCAD()
        {
            try
            {
                FeatureTypeToBePickedStatic = (ExtractFeaturesEnum)FeatureTypeSelected;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Properties

        public string FeatureNameText
        {
            get { return _FeatureNameText; }
            set
            {
                _FeatureNameText = value;
                RaisedPropertyChanged("FeatureNameText");
            }
        }

        public ObservableCollection<string> FeatureTypeListComboboxSource
        {
            get { return _FeatureTypeListComboboxSource; }
            set
            {
                _FeatureTypeListComboboxSource = value;
                RaisedPropertyChanged("FeatureTypeListComboboxSource");
            }
        }

        /// <summary>
        /// Order matters: store the index, publish it as FeatureTypeToBePickedStatic, hide all
        /// auto-extracted features, then re-show only the new type if the box is checked; skipping
        /// the reset would leave the previous type's features displayed.
        /// </summary>
        public int FeatureTypeSelected
        {
            get
            {
                return _FeatureTypeSelected;
            }
            set
            {
                _FeatureTypeSelected = value;
                FeatureTypeToBePickedStatic = (ExtractFeaturesEnum)value;
               ResetVisibilitySelectedFeatureAutoExtracted();

                // Index 3 takes its own branch: the show-extractable box is disabled and the
                // prompt asks for a right click anywhere on the CAD to anchor a point. The box's
                // checked state is not changed here.
                if (value != 3)
                {
                    ShowExtractableFeatureEnabled = true;
                    if (_ShowExtractableFeatureChecked)
                    {
                        HideOrShowSelectedFeatureAutoExtracted();
                        UpdateText(Resources.VizRightClickOnTheDisplayedFeatureToExtract);
                    }
                    else
                    {
                        UpdateText(Resources.VizHoverOverDesiredFeatureToDisplayAndRightClickOnTheFeatureToExtractIt);
                    }
                }
                else
                {
                    ShowExtractableFeatureEnabled = false;
                    UpdateText(Resources.VizRightClickAnywhereOnCADToAnchorAPoint);
                }
                RaisedPropertyChanged("FeatureTypeSelected");
            }
        }

        public string PickFeatureCADOkText
        {
            get { return _PickFeatureCADOkText; }
            set
            {
                _PickFeatureCADOkText = value;
                RaisedPropertyChanged("PickFeatureCADOkText");
            }
        }

        public ICommand PickFeatureOkCommand
        {
            get { return _PickFeatureOkCommand; }
        }

        public ICommand PickFeatureCancelCommand
        {
            get { return _PickFeatureCancelCommand; }
        }




        /// <summary>
        /// Every assignment, even of the same value, updates cursor, prompt and hover highlighting
        /// through StartStopTimer(!value), then shows or hides the current type's auto-extracted
        /// features.
        /// </summary>
        public bool ShowExtractableFeatureChecked
        {
            get { return _ShowExtractableFeatureChecked; }
            set
            {
                _ShowExtractableFeatureChecked = value;
                StartStopTimer(!value);
                HideOrShowSelectedFeatureAutoExtracted();
                RaisedPropertyChanged("ShowExtractableFeatureChecked");
            }
        }

        public bool ShowExtractableFeatureEnabled
        {
            get { return _ShowExtractableFeatureEnabled; }
            set
            {
                _ShowExtractableFeatureEnabled = value;
                RaisedPropertyChanged("ShowExtractableFeatureEnabled");
            }
        }


        public ICommand ExtractAllAvailableFeaturesCommand
        {
            get { return _ExtractAllAvailableFeaturesCommand; }
        }

        public Visibility ExtractAllAvailableFeaturesButtonVisibility
        {
            get { return _ExtractAllAvailableFeaturesButtonVisibility; }
            set
            {
                _ExtractAllAvailableFeaturesButtonVisibility = value;
                RaisedPropertyChanged("ExtractAllAvailableFeaturesButtonVisibility");
            }
        }

        public bool ExtractAllFeaturesChecked
        {
            get { return _ExtractAllFeaturesChecked; }
            set
            {
                _ExtractAllFeaturesChecked = value;

                if (value)
                {
                    ExtractAllAvailableFeaturesButtonVisibility = Visibility.Visible;
                }
                else
                {
                    ExtractAllAvailableFeaturesButtonVisibility = Visibility.Collapsed;
                }

                RaisedPropertyChanged("ExtractAllFeaturesChecked");
            }
        }

        public ObservableCollection<string> CADListComboboxSource
        {
            get { return _CADListComboboxSource; }
            set
            {
                _CADListComboboxSource = value;
                RaisedPropertyChanged("CADListComboboxSource");
            }
        }

        /// <summary>
        /// ExtractAllAvailableFeaturesCommandFunc reads this and treats null or empty as no CAD
        /// selected.
        /// </summary>
        public string CADSelectedValue
        {
            get
            {
                return _CADSelectedValue;
            }
            set
            {
                _CADSelectedValue = value;
                RaisedPropertyChanged("CADSelectedValue");
            }
        }

        #endregion
    }
}
