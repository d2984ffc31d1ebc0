/*
 * Drives the panel that measures a distance or angle between two features, and shows a stored
 * relationship's results, through bindable properties and two commands. On construction it
 * registers itself with the feature window and fills the type list. It also rebuilds both feature
 * name lists whenever the tree model reports an added feature. UpdateUIToCalculateRelationship
 * prepares an editable measurement and seeds the two selections from the tree selection, while
 * DisplayRelationshipDetails shows results either read-only or on top of the current choices.
 * While RelationshipFuncEnabled is true, setting the first feature re-filters the second list, and
 * the OK button text decides whether the command measures or closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.ViewModels
{
    public class RelationshipViewModel : WithNotification
    {
        /// <summary>
        /// Taken from the main window once in the constructor and used to switch the window's
        /// content to the relationship grid.
        /// </summary>
        private FeatureWindow FeatureWindow;

        private string _RelationshipNameText;
        private bool _RelationshipFuncEnabled;

        private int _RelationshipTypeSelectedIndex;

        private string _Feature1ToMeasureSelectedValue;
        private string _Feature2ToMeasureSelectedValue;

        private string _RelationshipOkText;
        private DelegateCommand _RelationshipOkCommand;
        private DelegateCommand _RelationshipCancelCommand;

        private Visibility _RelationshipResultListVisibility;

        public MainWindowM MainWindow { get; set; }

        /// <summary>
        /// Ordered snapshot of every feature name from the last UpdateFeatureComboList call.
        /// UpdateFeature2List filters this list rather than the combo source, so it is only as
        /// current as that last refresh.
        /// </summary>
        private List<string> AllFeatureNames = new List<string>();
        private ObservableCollection<string> _RelationshipItemSource = new ObservableCollection<string>();
        private ObservableCollection<string> _Feature1ToMeasureItemSource = new ObservableCollection<string>();
        private ObservableCollection<string> _Feature2ToMeasureItemSource = new ObservableCollection<string>();
        private ObservableCollection<string> _RelationshipResultsItemSource = new ObservableCollection<string>();

        /// <summary>
        /// The view model registers with the feature window before its UI fields are set and
        /// subscribes to both feature-added events last, so features added afterwards refresh the
        /// combo lists. An exception here is only logged, which leaves a partly built object.
        /// </summary>
        public RelationshipViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindow = mainWindowM;
                FeatureWindow = MainWindow.MainWin.FeatureWindow;
                FeatureWindow.SetRelationshipControl(this);

                InitializeUIElements();

                _RelationshipOkCommand = new DelegateCommand(RelationshipOkCommandFunc, null, null);
                _RelationshipCancelCommand = new DelegateCommand(RelationshipCancelCommandFunc, null, null);
                TreeModel.PointFeatureAddedEvent += TreeModel_PointFeatureAddedEvent;
                TreeModel.FeatureAddedEvent += TreeModel_FeatureAddedEvent;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Both handlers ignore their event arguments and rebuild the lists from the whole tree, so
        /// the payload makes no difference.
        /// </summary>
        private void TreeModel_FeatureAddedEvent(object sender, FeatureAddedEventArgs e)
        {
            try
            {
                UpdateFeatureComboList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Point features raise their own event, but they get the same full rebuild as other
        /// features.
        /// </summary>
        private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                UpdateFeatureComboList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// RelationshipFuncEnabled is still false at this point, so clearing the two selections
        /// does not trigger the second-list refilter.
        /// </summary>
        private void InitializeUIElements()
        {
            try
            {
                RelationshipNameText = "";
                RelationshipOkText = Resources.Measure;

                UpdateRelationshipTypes();

                Feature2ToMeasureSelectedValue = string.Empty;
                Feature1ToMeasureSelectedValue = string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the first list from circle, sphere, point, cylinder and plane names, in that
        /// group order, then drops the name chosen as Feature2 so the same feature is not offered
        /// twice.
        /// </summary>
        private void UpdateFeature1List()
        {
            try
            {
                var allfeatures = MainWindow.TreeModel.GetFeaturesNames(FeatureType.Circle);
                allfeatures.AddRange(MainWindow.TreeModel.GetFeaturesNames(FeatureType.Sphere));
                allfeatures.AddRange(MainWindow.TreeModel.GetFeaturesNames(FeatureType.Point));
                allfeatures.AddRange(MainWindow.TreeModel.GetFeaturesNames(FeatureType.Cylinder));
                allfeatures.AddRange(MainWindow.TreeModel.GetFeaturesNames(FeatureType.Plane));
                ObservableCollection<string> LocalFeature1 = new ObservableCollection<string>();
                allfeatures.ForEach(x => {
                    LocalFeature1.Add(x);
                });
                Feature1ToMeasureItemSource = LocalFeature1;
                if(Feature2ToMeasureSelectedValue != string.Empty)
                {
                    Feature1ToMeasureItemSource.Remove(Feature2ToMeasureSelectedValue);
                    // Assigning the value to itself reruns the setter. When functions are enabled
                    // this refilters the second list, and it raises the change so the view can
                    // reselect the value in the new list.
                    Feature1ToMeasureSelectedValue = Feature1ToMeasureSelectedValue;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void UpdateFeature2List()
        {
            try
            {
                if (MainWindow.TreeModel == null)
                    return;

                ObservableCollection<string> LocalFeature2 = new ObservableCollection<string>();

                // Example: AllFeatureNames [C1, P1, PL1] with Feature1 set to P1 gives [C1, PL1].
                // When Feature1 is empty, no name matches, so every name is kept.
                AllFeatureNames.ForEach(x => {
                    if (x != Feature1ToMeasureSelectedValue)
                        LocalFeature2.Add(x);
                });
            
                Feature2ToMeasureItemSource = LocalFeature2;

                // Continuing the example, Feature2 becomes C1, the first remaining name. With no
                // Feature1 chosen, no Feature2 is picked and the previous value stays.
                if (Feature1ToMeasureSelectedValue != string.Empty && Feature2ToMeasureItemSource.Count > 0)
                {
                    Feature2ToMeasureSelectedValue = Feature2ToMeasureItemSource[0];
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        private void UpdateRelationshipTypes()
        {
            try
            {
                // The list is filled only once, and later calls return early. The selected index
                // is cast directly to RelationshipType, so each entry's position decides which
                // enum value it sends.
                if (RelationshipItemSource.Count > 0)
                    return;
                RelationshipItemSource = new ObservableCollection<string>() { Resources.Distance, Resources.Angle };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void RelationshipOkCommandFunc()
        {
            try
            {
                // The button text acts as the mode. Any text other than OK, compared ignoring
                // case, measures with the current name, features and type, while OK only hides the
                // features panel. DisplayRelationshipDetails sets OK; changing the type, or either
                // feature while functions are enabled, sets it back to Measure.
                if (string.Compare(RelationshipOkText, Resources.OK, true) != 0)
                {
                    MainWindow.TreeModel.CalculateRelationshipAndAdd(RelationshipNameText, Feature1ToMeasureSelectedValue,
                                    Feature2ToMeasureSelectedValue, (API.Globals.RelationshipType)RelationshipTypeSelectedIndex);
                }
                else
                {
                    // Hiding is routed through InvokeUIAction at Normal dispatcher priority, the
                    // same way the cancel command does it.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWindow.MainWin.FeaturesContent.Hide();
                    }, true, DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel only hides the panel and leaves the selections as they are;
        /// UpdateUIToCalculateRelationship resets them the next time a measurement is prepared.
        /// </summary>
        private void RelationshipCancelCommandFunc()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.MainWin.FeaturesContent.Hide();
                }, true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Each combo gets its own copy of the ordered names, so removing items from one leaves the
        /// other intact. The second list stays unfiltered until Feature1 is set again.
        /// </summary>
        private void UpdateFeatureComboList()
        {
            try
            {
                // Clear acts on the old list object before the reference is replaced with the
                // model's result.
                AllFeatureNames.Clear();
                AllFeatureNames = MainWindow.TreeModel.GetAllFeatureNamesOrdered();

                ObservableCollection<string> LocalFeature = new ObservableCollection<string>();

                AllFeatureNames.ForEach(x => { LocalFeature.Add(x); });
                Feature1ToMeasureItemSource = new ObservableCollection<string>(LocalFeature);
                Feature2ToMeasureItemSource = new ObservableCollection<string>(LocalFeature);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Prepares the panel for a new measurement of the given type, clearing earlier results and
        /// choices.
        /// </summary>
        public void UpdateUIToCalculateRelationship(API.Globals.RelationshipType RelationshipType)
        {
            try
            {
                FeatureWindow.SetRelationshipAsGridUserControl();

                // Functions are enabled first so that the selection setters below refilter the
                // second list and reset the button text.
                RelationshipFuncEnabled = true;
                RelationshipResultListVisibility = Visibility.Collapsed;
                RelationshipNameText = MeasureProUtilities.RelationshipTypeToString(RelationshipType);

                RelationshipOkText = Resources.Measure;

                RelationshipResultsItemSource.Clear();
                // With functions enabled, clearing Feature1 already refilters the second list from
                // the previous AllFeatureNames, and it keeps every name because none matches the
                // empty string.
                Feature2ToMeasureSelectedValue = string.Empty;
                Feature1ToMeasureSelectedValue = string.Empty;
                // The type setter also rewrites the name from the type and puts the button back
                // into measure mode.
                RelationshipTypeSelectedIndex = (int)RelationshipType;

                // The lists must be refreshed before the preselection below, because setting
                // Feature1 filters AllFeatureNames.
                UpdateFeatureComboList();
                
                // Preselection from the tree applies only when every selected node is a feature
                // leaf. Example: if leaves C1 then P1 are selected, Feature1 becomes C1, its
                // setter picks the first other name as Feature2, and Feature2 is then overwritten
                // with P1. With a single selected leaf, the automatically picked Feature2 stays.
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    bool AllFeaturesSelected = true;
                    foreach(var selectedNode in TreeViewModel.SelectedNodes)
                    {
                        if(selectedNode.TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode)
                        {
                            AllFeaturesSelected = false;
                            break;
                        }
                    }
                    if(AllFeaturesSelected)
                    {
                        Feature1ToMeasureSelectedValue = TreeViewModel.SelectedNodes[0].TreeNodeDetails.DisplayName;
                        if(TreeViewModel.SelectedNodes.Count > 1)
                            Feature2ToMeasureSelectedValue =  TreeViewModel.SelectedNodes[1].TreeNodeDetails.DisplayName;
                    }
                }
                // This runs after the tree selection step and picks the first listed feature only
                // when no Feature1 was chosen and the list is non-empty. Through the setter
                // cascade it also resets Feature2.
                if (Feature1ToMeasureSelectedValue == string.Empty && Feature1ToMeasureItemSource.Count > 0)
                {
                    Feature1ToMeasureSelectedValue = Feature1ToMeasureItemSource[0];
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows a stored relationship's results after converting them to the active coordinate
        /// system.
        /// </summary>
        public void DisplayRelationshipDetails(RelationshipDetails relationship, bool relationshipFuncEnabled)
        {
            try
            {
                //Relationship need to be in active coordinate system
                RelationshipDetails NewRelationship = MainWindow.TreeModel.ConvertRelationshipToActiveCoordNew(relationship);

                // This is set before the selections below so that, in read-only mode, setting
                // Feature1 does not refilter the list and overwrite Feature2.
                RelationshipFuncEnabled = relationshipFuncEnabled;

                // In read-only mode each combo holds only the feature the relationship used. When
                // functions are enabled, the current lists and selections are kept and only the
                // results are shown.
                if (!relationshipFuncEnabled)
                {
                    FeatureWindow.SetRelationshipAsGridUserControl();
                    RelationshipNameText = NewRelationship.DisplayName;
                    Feature1ToMeasureItemSource = new ObservableCollection<string> { NewRelationship.FeatureUsed1 };
                    Feature2ToMeasureItemSource = new ObservableCollection<string> { NewRelationship.FeatureUsed2 };
                    Feature1ToMeasureSelectedValue = NewRelationship.FeatureUsed1;
                    Feature2ToMeasureSelectedValue = NewRelationship.FeatureUsed2;
                }
                RelationshipResultListVisibility = Visibility.Visible;
                // The OK text makes the next press of the command close the panel instead of
                // measuring again.
                RelationshipOkText = Resources.OK;
                RelationshipResultsItemSource.Clear();
                // The result lines come from the converted relationship, so they reflect the
                // active coordinate system rather than the one passed in.
                RelationshipResultsItemSource = NewRelationship.AllToStringCollection();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public string RelationshipNameText
        {
            get { return _RelationshipNameText; }
            set
            {
                _RelationshipNameText = value;
                RaisedPropertyChanged("RelationshipNameText");
            }
        }

        public bool RelationshipFuncEnabled
        {
            get { return _RelationshipFuncEnabled; }
            set
            {
                _RelationshipFuncEnabled = value;
                RaisedPropertyChanged("RelationshipFuncEnabled");
            }
        }

        public ObservableCollection<string> RelationshipItemSource
        {
            get { return _RelationshipItemSource; }
            set
            {
                _RelationshipItemSource = value;
                RaisedPropertyChanged("RelationshipItemSource");
            }
        }
        /// <summary>
        /// Choosing a type overwrites the relationship name with the type's text, which discards a
        /// typed name, and returns the button to measure mode.
        /// </summary>
        public int RelationshipTypeSelectedIndex
        {
            get { return _RelationshipTypeSelectedIndex; }
            set
            {
                _RelationshipTypeSelectedIndex = value;
                RelationshipNameText = MeasureProUtilities.RelationshipTypeToString((API.Globals.RelationshipType)value);
                RelationshipOkText = Resources.Measure;
                RaisedPropertyChanged("RelationshipTypeSelectedIndex");
            }
        }

        public ObservableCollection<string> Feature1ToMeasureItemSource
        {
            get { return _Feature1ToMeasureItemSource; }
            set
            {
                _Feature1ToMeasureItemSource = value;
                RaisedPropertyChanged("Feature1ToMeasureItemSource");
            }
        }
        /// <summary>
        /// While functions are enabled, each change refilters the second list, which can replace
        /// Feature2 with the first remaining name. When setting both, set Feature1 before Feature2.
        /// </summary>
        public string Feature1ToMeasureSelectedValue
        {
            get { return _Feature1ToMeasureSelectedValue; }
            set
            {
                _Feature1ToMeasureSelectedValue = value;
                if (RelationshipFuncEnabled)
                {
                    UpdateFeature2List();
                    RelationshipOkText = Resources.Measure;
                }
                RaisedPropertyChanged("Feature1ToMeasureSelectedValue");
            }
        }

        public ObservableCollection<string> Feature2ToMeasureItemSource
        {
            get { return _Feature2ToMeasureItemSource; }
            set
            {
                    _Feature2ToMeasureItemSource = value;
                    RaisedPropertyChanged("Feature2ToMeasureItemSource");
            }
        }
        /// <summary>
        /// Unlike Feature1, this setter only resets the button text and does not filter the first
        /// list.
        /// </summary>
        public string Feature2ToMeasureSelectedValue
        {
            get { return _Feature2ToMeasureSelectedValue; }
            set
            {
                _Feature2ToMeasureSelectedValue = value;
                if (RelationshipFuncEnabled)
                {
                    RelationshipOkText = Resources.Measure;
                }
                RaisedPropertyChanged("Feature2ToMeasureSelectedValue");
            }
        }

        public ObservableCollection<string> RelationshipResultsItemSource
        {
            get { return _RelationshipResultsItemSource; }
            set
            {
                _RelationshipResultsItemSource = value;
                RaisedPropertyChanged("RelationshipResultsItemSource");
            }
        }

        public string RelationshipOkText
        {
            get { return _RelationshipOkText; }
            set
            {
                _RelationshipOkText = value;
                RaisedPropertyChanged("RelationshipOkText");
            }
        }

        /// <summary>
        /// Both commands are created in the constructor with only an execute action, so they depend
        /// on nothing else for whether they can run.
        /// </summary>
        public ICommand RelationshipOkCommand => _RelationshipOkCommand;
        public ICommand RelationshipCancelCommand => _RelationshipCancelCommand;

        public Visibility RelationshipResultListVisibility
        {
            get { return _RelationshipResultListVisibility; }
            set
            {
                _RelationshipResultListVisibility = value;
                RaisedPropertyChanged("RelationshipResultListVisibility");
            }
        }
    }
}
