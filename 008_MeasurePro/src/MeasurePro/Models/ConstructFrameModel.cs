/*
 * Drives a dialog that builds a coordinate frame in one of three ways: from three features (two
 * directions and an origin feature), from six points grouped 3-2-1, or from three distinct points.
 * The constructor hooks tree and key events, sets the tree's operation mode, fills the selection
 * lists and opens the ConstructFrame window; Destroy closes that window and undoes the hooks and
 * the mode. Setters cascade, so a later list can leave out names already chosen in an earlier one.
 * Fit turns the axis combo indices into an order and signs and has the tree model fill
 * TransformationMatrix; OK inserts that matrix only after a Fit has set FitSuccess.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;

using API.Globals;
using FeatureType = API.Globals.FeatureType;

namespace MeasurePro.Models
{
    /// <summary>
    /// Handed to the ConstructFrame window it creates. Each public setter raises PropertyChanged
    /// with its own name, so renaming a property also means changing that string.
    /// </summary>
    public class ConstructFrameModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property when a handler is attached; when none is
        /// attached the call does nothing.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Source of the tree model used for every feature lookup and construct call, and of the
        /// overlay visibility and step text. The constructor assigns it before Initialize, which
        /// reads it.
        /// </summary>
        private MainWindowM mainWindow { get; set; }
        private string _FrameNameTextBox;
        private bool _MakeThisActiveFrameCheckBox;
        private bool _AddToReportCheckBox;
        private string _FitResultTextBox;
        /// <summary>
        /// Sixteen values that start as the identity. The same array is passed to each construct
        /// call, then checked for NaN or infinity, summarized and inserted on OK without being
        /// reassigned here. The fit result is therefore whatever those calls leave in it.
        /// </summary>
        private double[] TransformationMatrix { get; set; } = 
            new double[] { 1, 0, 0, 0,
                                0, 1, 0, 0,
                                0, 0, 1, 0,
                                0, 0, 0, 1 };
        /// <summary>
        /// Set only after a fit returns true and yields a finite matrix. It is cleared when a new
        /// fit starts, so a later failed fit does not keep the previous success.
        /// </summary>
        private bool FitSuccess { get; set; } = false;
        /// <summary>
        /// Exposed through FitCommand and runs FitCommandFunc.
        /// </summary>
        private DelegateCommand _FitCommand;

        private ObservableCollection<string> _FrameConstructionTypesList;
        /// <summary>
        /// Cast straight to FrameConstructionType in its setter and in Fit, so the order of
        /// FrameConstructionTypesList must match that enum's values.
        /// </summary>
        private int _ConstructionTypeSelectedIndex;

        private ObservableCollection<string> _AxesList;
        /// <summary>
        /// These are indices into AxesList. Index / 2 gives the axis letter (0 X, 1 Y, 2 Z), and an
        /// odd index means the minus sign. The defaults 0, 2 and 4 select +X, +Y and +Z, which
        /// DecideAxisSequenceSelectedForConstruction maps to XYZ.
        /// </summary>
        private int _PrimaryAxisComboboxSelectedIndex;
        private int _SecondaryAxisComboboxSelectedIndex = 2;
        private int _TertiaryAxisComboboxSelectedIndex = 4;

        private bool _MeasurePickFromVizChecked;
        private bool _PickFromListChecked;
        /// <summary>
        /// Pool of point names not assigned to any 3-2-1 slot. The three collections below are
        /// those slots, filled to at most three, two and one names in that order.
        /// </summary>
        private ObservableCollection<string> _Construct321PointsList;
        private string _Construct321PointsListSelectedValue;
        private System.Windows.Visibility _Construct321PointsListVisibility;
        private ObservableCollection<string> _Construct321PrimaryAxisPoints;
        private ObservableCollection<string> _Construct321SecondaryAxisPoints;
        private ObservableCollection<string> _Construct321TertiaryAxisPoints;
        private DelegateCommand _Construct321MoveToListCommand;
        private DelegateCommand _Construct321MoveBackCommand;
        private DelegateCommand _Construct321UndoCommand;
        private DelegateCommand _Construct321ClearCommand;

        private ObservableCollection<string> _PLPFeatureTypeList;
        /// <summary>
        /// Parsed from the matching type string by its setter. Code that must tell the Slot and
        /// Rectangle Normal and Axis variants apart reads the strings instead.
        /// </summary>
        private FeatureType _PLPFeature1Type;
        private FeatureType _PLPFeature2Type;
        private FeatureType _PLPFeature3Type;
        private string _PLPFeature1TypeStr;
        private string _PLPFeature2TypeStr;
        private ObservableCollection<string> _PLPFeature3TypeList;
        private string _PLPFeature3TypeStr;
        private ObservableCollection<string> _PLPFeature1List;
        private int _PLPFeature1Index;
        private ObservableCollection<string> _PLPFeature2List;
        private int _PLPFeature2Index;
        private ObservableCollection<string> _PLPFeature3List;
        private int _PLPFeature3Index;
        
        
        /// <summary>
        /// Points2List is Points1List without the first selection, and Points3List is Points1List
        /// without the first two selections. The index setters rebuild them in that chain.
        /// </summary>
        private ObservableCollection<string> _Points1List;
        private ObservableCollection<string> _Points2List;
        private ObservableCollection<string> _Points3List;
        private int _Points1Index;
        private int _Points2Index;
        private int _Points3Index;

        /// <summary>
        /// Window opened by Initialize. Destroy closes it if it is still open and then clears the
        /// reference.
        /// </summary>
        private ConstructFrame constructWindow { get; set; }

        public ConstructFrameModel(MainWindowM windowM)
        {
            try
            {
                // Assigned first, because Initialize reads the tree model through it.
                mainWindow = windowM;
                // Destroy unsubscribes this same handler.
                Views.ToolGrid.ToolGridKeyboardPressEvent += ToolGrid_ToolGridKeyboardPressEvent;
                // Destroy sets the mode back to None.
                TreeModel.MPCurrentOperationMode = MPOperationMode.ContructFrame;
                Initialize();
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Initialize()
        {
            try
            {
                // Keeps the lists current as features and points are added to the tree while the
                // dialog is open; Destroy removes both handlers.
                TreeModel.FeatureAddedEvent += new FeatureAddedDelegate(TreeModel_FeatureAddedEvent);
                TreeModel.PointFeatureAddedEvent += new PointFeatureAddedDelegate(TreeModel_PointFeatureAddedEvent);
                FrameNameTextBox = Properties.Resources.Frame;
                MakeThisActiveFrameCheckBox = true;
                AddToReportCheckBox = true;

                FrameConstructionTypesList = new ObservableCollection<string>()
                {
                    Properties.Resources.DialogueThreeFeatures,
                    Properties.Resources.DialogueThreeTwoOne,
                    Properties.Resources.DialogueThreePoints
                };
                // Index 0 runs the ThreeFeatures branch of UpdateBasedOnConstructionType, which
                // only collapses the overlay. The ThreeTwoOne branch counts the 3-2-1 slot
                // collections, which are created further down.
                ConstructionTypeSelectedIndex = 0;

                AxesList = new ObservableCollection<string>()
                {
                    "+X",
                    "-X",
                    "+Y",
                    "-Y",
                    "+Z",
                    "-Z"
                };

                _FitCommand = new DelegateCommand(FitCommandFunc);

                PLPFeatureTypeList = new ObservableCollection<string>();
                PLPFeature3TypeList = new ObservableCollection<string>();
                // Builds two type lists in enum order. PLPFeature3TypeList takes every type except
                // None, under its plain name. PLPFeatureTypeList takes None, Cone, Cylinder, Line
                // and Plane under their plain names, and Slot and Rectangle as two entries each, a
                // Normal variant and an Axis variant. All other types are left out of it.
                foreach (FeatureType enumVal in Enum.GetValues(typeof(FeatureType)))
                {
                    string featureTypeStr = MeasureProUtilities.FeatureTypeToString(enumVal);
                    if (enumVal != FeatureType.None)
                    {
                        PLPFeature3TypeList.Add(featureTypeStr);
                    }
                    if (enumVal == FeatureType.Slot)
                    {
                        PLPFeatureTypeList.Add(Properties.Resources.SlotNormal);
                        PLPFeatureTypeList.Add(Properties.Resources.SlotAxis);
                    }
                    else if (enumVal == FeatureType.Rectangle)
                    {
                        PLPFeatureTypeList.Add(Properties.Resources.RectangleNormal);
                        PLPFeatureTypeList.Add(Properties.Resources.RectangleAxis);
                    }
                    else if (enumVal == FeatureType.None || enumVal == FeatureType.Cone || enumVal == FeatureType.Cylinder ||
                        enumVal == FeatureType.Line || enumVal == FeatureType.Plane )
                    {
                        PLPFeatureTypeList.Add(featureTypeStr);
                    }
                }
                // Each setter fills its feature list from the tree. Feature 1 is set first because
                // the feature 2 setter compares against PLPFeature1TypeStr and may read
                // PLPFeature1List; with Plane and Line the types differ, so no name is removed.
                PLPFeature1TypeStr = Properties.Resources.Plane;
                PLPFeature2TypeStr = Properties.Resources.Line;
                PLPFeature3TypeStr = Properties.Resources.Point;

                // The 3-2-1 slots start empty and the pool holds every point in the tree at this
                // moment. Later points reach it through TreeModel_PointFeatureAddedEvent.
                Construct321PrimaryAxisPoints = new ObservableCollection<string>();
                Construct321SecondaryAxisPoints = new ObservableCollection<string>();
                Construct321TertiaryAxisPoints = new ObservableCollection<string>();
                List<string> allPointFeatureName = mainWindow.TreeModel.GetAllPointFeatureNames();
                Construct321PointsList = new ObservableCollection<string> (
                    from string name in allPointFeatureName
                    select name);
                // Undo and MoveBack both return the newest slot entry to the pool. Undo also
                // refreshes the remaining count, and Clear repeats MoveBack six times.
                _Construct321UndoCommand = new DelegateCommand(Construct321UndoCommandFunc);
                _Construct321ClearCommand = new DelegateCommand(Construct321ClearCommandFunc);
                _Construct321MoveToListCommand = new DelegateCommand(Construct321MoveToListCommandFunc);
                _Construct321MoveBackCommand = new DelegateCommand(Construct321MoveBackCommandFunc);
                Construct321PointsListVisibility = Visibility.Visible;

                // Setting Points1Index runs the chain that builds Points2List and Points3List.
                // With points A, B and C, list 2 becomes B, C at index 0 and list 3 becomes C at
                // index 0. With no points, all lists stay empty and the loops never index into
                // them.
                Points1List = new ObservableCollection<string> (
                    from string name in mainWindow.TreeModel.GetAllPointFeatureNames()
                    select name);
                Points1Index = 0;

                // Created after every bound list exists, with the ThreeFeatures type matching the
                // index set above.
                constructWindow = new ConstructFrame(mainWindow, this, FrameConstructionType.ThreeFeatures);
                constructWindow.Show();

            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Runs Destroy when the object is collected without an explicit call; an explicit Destroy
        /// suppresses this through GC.SuppressFinalize.
        /// </summary>
        ~ConstructFrameModel()
        {
            Destroy();
        }

        public void Destroy()
        {
            try
            {
                // The null check plus nulling makes repeat calls, such as a second explicit
                // Destroy, skip the close.
                GC.SuppressFinalize(this);
                if (constructWindow != null)
                {
                    if (constructWindow.IsOpen)
                    {
                        constructWindow.Close();
                    }
                    constructWindow = null;
                }
                // Hides the 3-2-1 overlay whichever construction type was selected.
                mainWindow.VizOverlayContentVis = Visibility.Collapsed;

                TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                // Removing a newly created delegate works because delegates compare equal when
                // their target and method match.
                TreeModel.PointFeatureAddedEvent -= new PointFeatureAddedDelegate(TreeModel_PointFeatureAddedEvent);
                TreeModel.FeatureAddedEvent -= new FeatureAddedDelegate(TreeModel_FeatureAddedEvent);

                // The points-remaining step text is cleared only when 3-2-1 is the selected type
                // at close; in other modes it is left as it is.
                if (ConstructionTypeSelectedIndex == (int)FrameConstructionType.ThreeTwoOne)
                {
                    UpdateText("");
                }
                Views.ToolGrid.ToolGridKeyboardPressEvent -= new Views.ToolGridKeyboardPresDelegate(ToolGrid_ToolGridKeyboardPressEvent);
                
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            
        }

        #region Hotkeys

        private void ToolGrid_ToolGridKeyboardPressEvent(object sender, ToolGridKeyboardPressArgs e)
        {
            try
            {
                var key = e.e.Key;
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        #endregion

        private void TreeModel_FeatureAddedEvent(object sender, FeatureAddedEventArgs e)
        {
            string featureTypeStr, featureName;

            try
            {
                FeatureType featureType = e.FeatureType;
                // This is the enum member name, not a display string. A feature lands in a list
                // only where that list's selected type string equals this name, and it lands in
                // every list whose string does.
                featureTypeStr = Enum.GetName(typeof(FeatureType), featureType);
                featureName = e.NodeDisplayName;
                // Features without a display name are skipped.
                if (string.IsNullOrEmpty(featureName))
                {
                    return;
                }

                // All three bound lists are changed inside one InvokeUIAction call.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (featureTypeStr == PLPFeature1TypeStr)
                    {
                        PLPFeature1List.Add(featureName);        
                    }
                    if (featureTypeStr == PLPFeature2TypeStr)
                    {
                        PLPFeature2List.Add(featureName);
                    }
                    if (featureTypeStr == PLPFeature3TypeStr)
                    {
                        PLPFeature3List.Add(featureName);
                    }
                });
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            string point_added;

            try
            {
                point_added = e.SinglePointFeature.FeatureDetails.FeatureName;
                // Only named points are added.
                if (string.IsNullOrEmpty(point_added))
                {
                    return;
                }

                // Fills the first free 3-2-1 slot, or the pool once all six slots are full, and
                // refreshes the points-remaining text.
                AddNewDataTo321List(point_added);

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Feature 3's list only takes points while its type is Point. The three point
                    // lists get every new name.
                    if (_PLPFeature3Type == FeatureType.Point)
                    {
                        PLPFeature3List.Add(point_added);
                    }
                    Points1List.Add(point_added);
                    Points2List.Add(point_added);
                    Points3List.Add(point_added);
                    
                    // An index of -1 means no selection, which a list that was empty can hold.
                    // Setting either index to 0 re-runs the rebuild chain from that list onward.
                    if (Points1Index == -1)
                    {
                        Points1Index = 0;
                    }
                    if (Points2Index == -1)
                    {
                        Points2Index = 0;
                    }
                });
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void PopulatePLPFeaturesList(int index)
        {
            try
            {
                // The index picks feature list 1, 2 or 3; any other value leaves every list
                // unchanged. Each case replaces its list from the tree and sets that list's index
                // to 0.
                switch (index)
                {
                    case 1:
                        {
                            List<string> allFeaturesNames = new List<string>();
                            // A type string containing the Slot or Rectangle text, as both Normal
                            // and Axis variants do, queries that type directly. Other strings use
                            // the parsed _PLPFeature1Type.
                            if (_PLPFeature1TypeStr.Contains(Properties.Resources.Slot))
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { FeatureType.Slot });
                            }
                            else if (_PLPFeature1TypeStr.Contains(Properties.Resources.Rectangle))
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { FeatureType.Rectangle });
                            }
                            else
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { _PLPFeature1Type });
                            }

                            PLPFeature1List = new ObservableCollection<string>(
                                from string name in allFeaturesNames
                                select name);

                            // Through the setter this also runs UpdatePLPFeature2List, which only
                            // changes list 2 when both type strings match.
                            PLPFeature1Index = 0;
                            return;
                        }
                    case 2:
                        {
                            List<string> allFeaturesNames = new List<string>();

                            if (PLPFeature2TypeStr.Contains(Properties.Resources.Slot))
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { FeatureType.Slot });
                            }
                            else if (PLPFeature2TypeStr.Contains(Properties.Resources.Rectangle))
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { FeatureType.Rectangle });
                            }
                            else
                            {
                                allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { _PLPFeature2Type });
                            }

                            // When both features use the same type, the name selected for feature
                            // 1 is removed once, so feature 2 cannot offer the same feature.
                            // Example: names P1, P2 and P3 with P2 selected give feature 2 the
                            // list P1, P3.
                            if (PLPFeature2TypeStr == PLPFeature1TypeStr)
                            {
                                int iter = 0;
                                bool found = false;
                                while (iter < allFeaturesNames.Count && !found)
                                {
                                    if (allFeaturesNames[iter] == PLPFeature1List[PLPFeature1Index])
                                    {
                                        allFeaturesNames.RemoveAt(iter);
                                        found = true;
                                    }
                                    iter++;
                                }
                            }

                            PLPFeature2List = new ObservableCollection<string>(
                                from string name in allFeaturesNames
                                select name);

                            PLPFeature2Index = 0;

                            return;
                        }
                    case 3:
                        {
                            List<string> allFeaturesNames = new List<string>();
                            // There is no Slot or Rectangle handling here, because
                            // PLPFeature3TypeList holds only plain type names.
                            allFeaturesNames = mainWindow.TreeModel.GetAllFeatureNamesOrdered(new List<FeatureType>() { _PLPFeature3Type });

                            PLPFeature3List = new ObservableCollection<string>(
                                from string name in allFeaturesNames
                                select name);

                            PLPFeature3Index = 0;

                            return;
                        }
                    default:
                        break;
                }
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void UpdatePLPFeature2List()
        {
            try
            {

                // Only acts when both features use the same type; otherwise list 2 does not depend
                // on feature 1's choice.
                if (PLPFeature2TypeStr != PLPFeature1TypeStr)
                {
                    return;
                }

                // List 2 is rebuilt as a full copy of list 1, and then feature 1's selection is
                // removed from it.
                ObservableCollection<string> tPLPFeature2List = new ObservableCollection<string>();
                foreach (var i in PLPFeature1List)
                {
                    tPLPFeature2List.Add(i);
                }
                PLPFeature2List = tPLPFeature2List;

                int iter = 0;
                bool found = false;
                // The new index starts from the old one (-1 counts as 0) and is adjusted so it
                // still points at the same name after the removal. Example: list 1 is A, B, C, D
                // with B selected and the index at 3. B is removed at position 1, which is below
                // 3, so the index becomes 2, which is D in A, C, D. If the removed name was the
                // selected one, the index falls back to 0.
                int _newff2i = PLPFeature2Index == -1 ? 0 : PLPFeature2Index;
                while (iter < PLPFeature2List.Count && !found)
                {
                    if (PLPFeature2List[iter] == PLPFeature1List[PLPFeature1Index])
                    {
                        if (iter == PLPFeature2Index)
                        {
                            _newff2i = 0;
                        }
                        else if (iter < PLPFeature2Index)
                        {
                            _newff2i -= 1;
                        }
                        PLPFeature2List.RemoveAt(iter);
                        found = true;
                    }
                    iter++;
                }
                PLPFeature2Index = _newff2i;

                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void AddNewDataTo321List(string pointAdded)
        {
            bool dataAdded;

            try
            {
                dataAdded = false;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The fill order is primary until three, then secondary until two, then
                    // tertiary until one. This matches the grouping GetGroupedPoints requires.
                    if (Construct321PrimaryAxisPoints.Count < 3)
                    {
                        Construct321PrimaryAxisPoints.Add(pointAdded);
                        dataAdded = true;
                    }
                    else if (Construct321SecondaryAxisPoints.Count < 2)
                    {
                        Construct321SecondaryAxisPoints.Add(pointAdded);
                        dataAdded = true;
                    }
                    else if (Construct321TertiaryAxisPoints.Count < 1)
                    {
                        Construct321TertiaryAxisPoints.Add(pointAdded);
                        dataAdded = true;
                    }
                    // Once all six slots are taken, the point goes to the pool instead, unless the
                    // pool already holds that name.
                    if (!Construct321PointsList.Contains(pointAdded) && !dataAdded)
                    {
                        Construct321PointsList.Add(pointAdded);
                    }
                });
                // The remaining count is six minus the points in all slots. With three primary
                // points and one secondary point, the text ends in 2.
                UpdateText(Properties.Resources.VizMessPointsRemaining + ": " + (6 - (Construct321PrimaryAxisPoints.Count + Construct321SecondaryAxisPoints.Count + Construct321TertiaryAxisPoints.Count)).ToString());
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void UpdateText(string val)
        {
            try
            {
                // Destroy passes an empty string here to clear the overlay step text.
                mainWindow.VizStepsContent = val;
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Construct321UndoCommandFunc()
        {
            try
            {
                // Undo is a move-back of the newest slot entry plus a refresh of the remaining
                // count, which MoveBack alone does not do.
                Construct321MoveBackCommandFunc();
                UpdateText(Properties.Resources.VizMessPointsRemaining + ": " + (6 - (Construct321PrimaryAxisPoints.Count + Construct321SecondaryAxisPoints.Count + Construct321TertiaryAxisPoints.Count)).ToString());
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Construct321ClearCommandFunc()
        {
            try
            {
                // Six calls empty every slot, because the add paths cap the slots at 3 + 2 + 1
                // names. Calls made after all slots are empty change nothing.
                for (int iter = 0; iter < 6; iter++ )
                {
                    Construct321MoveBackCommandFunc();
                }
                UpdateText(Properties.Resources.VizMessPointsRemaining + ": " + (6 - (Construct321PrimaryAxisPoints.Count + Construct321SecondaryAxisPoints.Count + Construct321TertiaryAxisPoints.Count)).ToString());
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Construct321MoveToListCommandFunc()
        {
            try
            {
                bool dataAdded = false;
                // Uses the same fill order as AddNewDataTo321List, with the pool entry currently
                // selected in the window.
                if (Construct321PrimaryAxisPoints.Count < 3)
                {
                    Construct321PrimaryAxisPoints.Add(Construct321PointsListSelectedValue);
                    dataAdded = true;
                }
                else if (Construct321SecondaryAxisPoints.Count < 2)
                {
                    Construct321SecondaryAxisPoints.Add(Construct321PointsListSelectedValue);
                    dataAdded = true;
                }
                else if (Construct321TertiaryAxisPoints.Count < 1)
                {
                    Construct321TertiaryAxisPoints.Add(Construct321PointsListSelectedValue);
                    dataAdded = true;
                }
                // The name leaves the pool only when it was placed in a slot; when all slots are
                // full, the pool keeps it.
                if (Construct321PointsList != null && Construct321PointsList.Contains(Construct321PointsListSelectedValue) && dataAdded)
                {
                    Construct321PointsList.Remove(Construct321PointsListSelectedValue);
                }

                // Reselects the first pool entry so the next move has a selection.
                if (Construct321PointsList.Count > 0)
                {
                    Construct321PointsListSelectedValue = Construct321PointsList.First();
                }

                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Construct321MoveBackCommandFunc()
        {
            try
            {
                string removedValue = string.Empty;
                // Takes from the tertiary slot first, then secondary, then primary. This is the
                // reverse of the fill order, so repeated calls undo assignments newest first.
                if (Construct321TertiaryAxisPoints.Count > 0)
                {
                    removedValue = Construct321TertiaryAxisPoints.Last();
                    Construct321TertiaryAxisPoints.Remove(removedValue);
                }
                else if (Construct321SecondaryAxisPoints.Count > 0)
                {
                    removedValue = Construct321SecondaryAxisPoints.Last();
                    Construct321SecondaryAxisPoints.Remove(removedValue);
                }
                else if (Construct321PrimaryAxisPoints.Count > 0)
                {
                    removedValue = Construct321PrimaryAxisPoints.Last();
                    Construct321PrimaryAxisPoints.Remove(removedValue);
                }

                if (Construct321PointsList == null)
                {
                    Construct321PointsList = new ObservableCollection<string>();
                }
                // An empty removedValue means every slot was already empty. Names already in the
                // pool are not added twice.
                if (!string.IsNullOrEmpty(removedValue) && !Construct321PointsList.Contains(removedValue))
                {
                    Construct321PointsList.Add(removedValue);
                }

                if (Construct321PointsList.Count > 0)
                {
                    Construct321PointsListSelectedValue = Construct321PointsList.First();
                }

                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private List<string> GetGroupedPoints()
        {
            List<string> pointsToGroup = new List<string>();
            try
            {
                // Returns the six names in primary, secondary, tertiary order only when the groups
                // hold exactly 3, 2 and 1 names; otherwise it shows a message and returns an empty
                // list.
                if (Construct321PrimaryAxisPoints.Count == 3 && Construct321SecondaryAxisPoints.Count == 2 && Construct321TertiaryAxisPoints.Count == 1)
                {
                    foreach (var x in Construct321PrimaryAxisPoints)
                    {
                        pointsToGroup.Add(x);
                    }
                    foreach (var x in Construct321SecondaryAxisPoints)
                    {
                        pointsToGroup.Add(x);
                    }
                    foreach (var x in Construct321TertiaryAxisPoints)
                    {
                        pointsToGroup.Add(x);
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseAdd32and1PointsAndClickFitAgain, Properties.Resources.PopUpMeasureProContructFrameHandle);
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return pointsToGroup;
        }

        private void UpdatePoints2List()
        {
            try
            {
                // Same scheme as UpdatePLPFeature2List, but with no type check. List 2 is always
                // list 1 minus the first selection. The index moves down by one when the removed
                // name sat before it, or returns to 0 when it was the selected one.
                ObservableCollection<string> tPoints2List = new ObservableCollection<string>();
                foreach (var i in Points1List)
                {
                    tPoints2List.Add(i);
                }
                Points2List = tPoints2List;

                int iter = 0;
                bool found = false;
                int _newp2i = Points2Index == -1 ? 0 : Points2Index;
                while (iter < Points2List.Count && !found)
                {
                    if (Points2List[iter] == Points1List[Points1Index])
                    {
                        if (iter == Points2Index)
                        {
                            _newp2i = 0;
                        }
                        else if (iter < Points2Index)
                        {
                            _newp2i -= 1;
                        }
                        Points2List.RemoveAt(iter);
                        found = true;
                    }
                    iter++;
                }
                // Setting this index also rebuilds list 3.
                Points2Index = _newp2i;
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void UpdatePoints3List()
        {
            try
            {
                ObservableCollection<string> tPoints3List = new ObservableCollection<string>();
                foreach (var i in Points1List)
                {
                    tPoints3List.Add(i);
                }
                Points3List = tPoints3List;

                int iter = 0;
                int found = 0;
                int _newp3i = Points3Index == -1 ? 0 : Points3Index;
                // Removes at most two names, the selections of lists 1 and 2. iter only advances
                // when nothing was removed, because RemoveAt shifts the next name into the current
                // position.
                while (iter < Points3List.Count && found < 2)
                {
                    // Example: list 1 is A, B, C, D with A selected, list 2 is B, C, D with C
                    // selected, and the old index is 3. A is removed (index 2), B is kept, and C
                    // is removed (index 1). That leaves B, D with D still selected.
                    if (Points3List[iter] == Points1List[Points1Index] || Points3List[iter] == Points2List[Points2Index])
                    {
                        if (iter == Points3Index)
                        {
                            _newp3i = 0;
                        }
                        else if (iter < Points3Index)
                        {
                            _newp3i -= 1;
                        }
                        Points3List.RemoveAt(iter);
                        found += 1;
                    }
                    else
                    {
                        iter += 1;
                    }
                }
                Points3Index = _newp3i;
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void UpdateBasedOnConstructionType(FrameConstructionType newConstructionType)
        {
            try
            {
                // Only the 3-2-1 type shows the overlay, with its points-remaining count; the
                // other two types hide it. Values outside the enum change nothing.
                switch (newConstructionType)
                {
                    case FrameConstructionType.ThreeFeatures:
                        {
                            mainWindow.VizOverlayContentVis = Visibility.Collapsed;
                            break;
                        }
                    case FrameConstructionType.ThreeTwoOne:
                        {
                            mainWindow.VizOverlayContentVis = Visibility.Visible;
                            UpdateText(Properties.Resources.VizMessPointsRemaining + ": " + (6 - (Construct321PrimaryAxisPoints.Count + Construct321SecondaryAxisPoints.Count + Construct321TertiaryAxisPoints.Count)).ToString());
                            break;
                        }
                    case FrameConstructionType.ThreePoints:
                        {
                            mainWindow.VizOverlayContentVis = Visibility.Collapsed;
                            break;
                        }
                    default:
                        break;
                }
                return;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void FitCommandFunc()
        {
            try
            {
                // Every exit from here, including the catch, hides the animation again.
                Views.LoadingAnimationModel.Instance.ShowAnimation();
                FitSuccess = false;

                // Cast from the combo index. An index that matches none of the branches below
                // leaves constructFrameResult false and ends in the failure message.
                FrameConstructionType frameConstructionTypeSelected = (FrameConstructionType)ConstructionTypeSelectedIndex;
                // This is None when the three axis letters are not X, Y and Z each once; the first
                // two branches reject that case.
                AxisForAlignment axisForConstruction = DecideAxisSequenceSelectedForConstruction();
                bool constructFrameResult = false;
                if (frameConstructionTypeSelected == FrameConstructionType.ThreeTwoOne)
                {
                    // The six names come in primary, secondary, tertiary order. An incomplete
                    // grouping yields an empty name list.
                    List<PointFeature> selectedPointFeatures = mainWindow.TreeModel.GetPointFeature(GetGroupedPoints());

                    // Requires all six names to resolve to point features and a valid axis order.
                    if (selectedPointFeatures.Count != 6 || axisForConstruction == AxisForAlignment.None)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseMakeSure32And1PointsAreAddedAndAxisSelectedAreDistinctAndClickFitAgain, Properties.Resources.PopUpMeasureProContructFrameHandle);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return;
                    }

                    constructFrameResult = mainWindow.TreeModel.ConstructFrame321Th(selectedPointFeatures, axisForConstruction, TransformationMatrix, GetAxisInverses());
                }
                else if (frameConstructionTypeSelected == FrameConstructionType.ThreeFeatures)
                {
                    // Requires a name in each list, a valid axis order and two different features
                    // for the directions. The index lookups run only after the Count checks,
                    // because of short-circuit evaluation.
                    if (PLPFeature1List.Count == 0 || PLPFeature2List.Count == 0 || PLPFeature3List.Count == 0 ||
                        axisForConstruction == AxisForAlignment.None || PLPFeature1List[PLPFeature1Index] == PLPFeature2List[PLPFeature2Index])
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseMakeSureThreeFeaturesAreSelectedAndSelectedAxesAreDistinct, Properties.Resources.PopUpMeasureProContructFrameHandle);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return;
                    }
                    
                    // Direction for feature 1: a Normal variant uses the normal and an Axis
                    // variant uses the axis. Otherwise, Plane and None use the normal, and every
                    // other type, such as Cone, Cylinder or Line, uses the axis.
                    Vector3D P1Vec; // P1 Plane Normal or Slot Axis
                    APIFeatureBase P1 = mainWindow.TreeModel.GetFeature(PLPFeature1List[PLPFeature1Index]);
                    if (_PLPFeature1TypeStr.Contains(Properties.Resources.Normal))
                    {
                        P1Vec = P1.Normal.ToMathVector();
                    }
                    else if (_PLPFeature1TypeStr.Contains(Properties.Resources.Axis))
                    {
                        P1Vec = P1.Axis;
                    }
                    else if (_PLPFeature1Type == FeatureType.Plane || _PLPFeature1Type == FeatureType.None)
                    {
                        P1Vec = P1.Normal.ToMathVector();
                    }
                    else
                    {
                        P1Vec = P1.Axis;
                    }

                    // Chosen by the same rules as feature 1.
                    Vector3D P2Vec; // P2 Plane Normal or Slot Axis
                    APIFeatureBase P2 = mainWindow.TreeModel.GetFeature(PLPFeature2List[PLPFeature2Index]);
                    if (_PLPFeature2TypeStr.Contains(Properties.Resources.Normal))
                    {
                        P2Vec = P2.Normal.ToMathVector();
                    }
                    else if (_PLPFeature2TypeStr.Contains(Properties.Resources.Axis)) 
                    {
                        P2Vec = P2.Axis;
                    }
                    else if (_PLPFeature2Type == FeatureType.Plane || _PLPFeature2Type == FeatureType.None)
                    {
                        P2Vec = P2.Normal.ToMathVector();
                    }
                    else
                    {
                        P2Vec = P2.Axis;
                    }

                    // The origin is the center of feature 3, whatever its type.
                    Point3D Origin = mainWindow.TreeModel.GetFeature(PLPFeature3List[PLPFeature3Index]).GetCenter();
                    constructFrameResult = mainWindow.TreeModel.ConstructFrame3FeatsTh(P1Vec, P2Vec, Origin, axisForConstruction, TransformationMatrix, GetAxisInverses());

                }
                else if (frameConstructionTypeSelected == FrameConstructionType.ThreePoints)
                {
                    // Lists 2 and 3 already leave out earlier picks, but the three names are
                    // compared again before fitting.
                    if (Points1List[Points1Index] == Points2List[Points2Index] || Points1List[Points1Index] == Points3List[Points3Index] || Points2List[Points2Index] == Points3List[Points3Index])
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseSelectThreeDistinctPoints, Properties.Resources.PopUpMeasureProContructFrameHandle);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return;
                    }

                    // Names are passed in selection order 1, 2, 3.
                    List<string> selectedPointsNames = new List<string>() { Points1List[Points1Index], Points2List[Points2Index], Points3List[Points3Index] };
                    List<PointFeature> selectedPointFeatures = mainWindow.TreeModel.GetPointFeature(selectedPointsNames);

                    constructFrameResult = mainWindow.TreeModel.ConstructFrame3PointsTh(selectedPointFeatures, axisForConstruction, TransformationMatrix, GetAxisInverses());
                }

                // Hidden before the result is checked, so none of the later paths needs to hide
                // it.
                Views.LoadingAnimationModel.Instance.HideAnimation();

                if (constructFrameResult)
                {
                    // A construct call can report success and still produce NaN/Inf, for example
                    // from nearly collinear input. FitSuccess stays false so OK cannot insert
                    // it.
                    if (MeasureProUtilities.IsNanOrInfinity(TransformationMatrix))
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect, Properties.Resources.PopUpMeasureProContructFrameHandle);
                        LogError.logger.Error("transformation_matrix contains NAN or Inf" + TransformationMatrix.ToString());
                        return;
                    }
                    // FitSuccess is set after the summary, so an exception while summarizing
                    // leaves it false and OK refuses to insert.
                    FitResultTextBox = MeasureProUtilities.SummarizeFitInfo(TransformationMatrix);
                    FitSuccess = true;
                }
                else
                {
                    // FitSuccess stays false, so OK shows its message asking for a fit first.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpConstructFrameFailedPleaseCheckWhetherTheFeaturesAreCorrect, Properties.Resources.PopUpMeasureProContructFrameHandle);
                    return;
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
                Views.LoadingAnimationModel.Instance.HideAnimation();
            }
        }

        public bool OkButtonClicked()
        {
            try
            {
                // Requires a successful Fit. The inserted matrix comes from the latest one,
                // because changing selections afterwards does not clear FitSuccess.
                if (!FitSuccess)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment, Properties.Resources.PopUpMeasureProContructFrameHandle);
                    return false;
                }

                // The name and the two check-box values come from the bound properties, and the
                // frame is also added to the tree.
                MPError.ErrorCode insertCoordFrameErrCode = mainWindow.TreeModel.InsertCoordinateFrame(TransformationMatrix, new AlignmentInfo(FrameNameTextBox, false, AddToReportCheckBox, MakeThisActiveFrameCheckBox, addToTree: true));
                // Returns true only on success; every other error code shows its own message and
                // returns false.
                if (insertCoordFrameErrCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    return true;
                }
                else if (insertCoordFrameErrCode == MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpInvalidTransformationMatrixFrameCouldNotBeCreated, Properties.Resources.PopUpMeasureProContructFrameHandle);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpErrorCreatingFrame, Properties.Resources.PopUpMeasureProContructFrameHandle);
                }
                return false;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return false;
        }

        private AxisForAlignment DecideAxisSequenceSelectedForConstruction()
        {
            AxisForAlignment axis = AxisForAlignment.None;
            try
            {
                // Only index / 2 matters here, so signs are ignored; they reach the construct
                // calls through GetAxisInverses. Example: primary 3 (-Y), secondary 4 (+Z) and
                // tertiary 0 (+X) give 1, 2, 0, which is YZX. A repeated letter matches no test
                // and leaves None.
                if (PrimaryAxisComboboxSelectedIndex / 2 == 0 && SecondaryAxisComboboxSelectedIndex / 2 == 1 && TertiaryAxisComboboxSelectedIndex / 2 == 2)
                {
                    axis = AxisForAlignment.XYZ;
                }
                if (PrimaryAxisComboboxSelectedIndex / 2 == 0 && SecondaryAxisComboboxSelectedIndex / 2 == 2 && TertiaryAxisComboboxSelectedIndex / 2 == 1)
                {
                    axis = AxisForAlignment.XZY;
                }
                if (PrimaryAxisComboboxSelectedIndex / 2 == 1 && SecondaryAxisComboboxSelectedIndex / 2 == 0 && TertiaryAxisComboboxSelectedIndex / 2 == 2)
                {
                    axis = AxisForAlignment.YXZ;
                }
                if (PrimaryAxisComboboxSelectedIndex / 2 == 1 && SecondaryAxisComboboxSelectedIndex / 2 == 2 && TertiaryAxisComboboxSelectedIndex / 2 == 0)
                {
                    axis = AxisForAlignment.YZX;
                }
                if (PrimaryAxisComboboxSelectedIndex / 2 == 2 && SecondaryAxisComboboxSelectedIndex / 2 == 0 && TertiaryAxisComboboxSelectedIndex / 2 == 1)
                {
                    axis = AxisForAlignment.ZXY;
                }
                if (PrimaryAxisComboboxSelectedIndex / 2 == 2 && SecondaryAxisComboboxSelectedIndex / 2 == 1 && TertiaryAxisComboboxSelectedIndex / 2 == 0)
                {
                    axis = AxisForAlignment.ZYX;
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return axis;
        }

        private void AdjustTertiaryAxis()
        {
            try
            {
                // Starts from the letter after the primary's and moves to the next one when the
                // secondary holds it. Because the setters keep the primary and secondary letters
                // apart, this leaves the one letter neither uses. Example: with primary X (0) and
                // secondary Y (1), (0 + 1) % 3 is 1, which is taken, so the result is 2, Z.
                int defaultThirdIndex = (PrimaryAxisComboboxSelectedIndex / 2 + 1) % 3;
                if (SecondaryAxisComboboxSelectedIndex / 2 == defaultThirdIndex)
                {
                    defaultThirdIndex = (defaultThirdIndex + 1) % 3;
                }
                // Doubling gives the plus index of that letter. It becomes the minus index when
                // the sign characters (+ or -) of the primary and secondary entries differ.
                // Example: +X and -Y give 4 + 1, which is -Z; -X and -Y give +Z.
                defaultThirdIndex = 2 * defaultThirdIndex;
                if (AxesList[PrimaryAxisComboboxSelectedIndex][0] != AxesList[SecondaryAxisComboboxSelectedIndex][0])
                {
                    defaultThirdIndex = defaultThirdIndex + 1;
                }
                TertiaryAxisComboboxSelectedIndex = defaultThirdIndex;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private int[] GetAxisInverses()
        {
            int[] axisInverses = new int[3] { 0, 0, 0 };
            try
            {
                // Odd indices are the minus entries in AxesList and map to -1; even ones map to 1.
                // Example: indices 0, 3 and 5 give 1, -1, -1.
                axisInverses[0] = PrimaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
                axisInverses[1] = SecondaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
                axisInverses[2] = TertiaryAxisComboboxSelectedIndex % 2 == 1 ? -1 : 1;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return axisInverses;
        }

        #region Properties


        public string FrameNameTextBox
        {
            get { return _FrameNameTextBox; }
            set { _FrameNameTextBox = value; RaisedPropertyChanged("FrameNameTextBox"); }
        }

        public bool MakeThisActiveFrameCheckBox
        {
            get { return _MakeThisActiveFrameCheckBox; }
            set { _MakeThisActiveFrameCheckBox = value; RaisedPropertyChanged("MakeThisActiveFrameCheckBox"); }
        }

        public bool AddToReportCheckBox
        {
            get { return _AddToReportCheckBox; }
            set { _AddToReportCheckBox = value; RaisedPropertyChanged("AddToReportCheckBox"); }
        }

        public string FitResultTextBox
        {
            get { return _FitResultTextBox; }
            set { _FitResultTextBox = value; RaisedPropertyChanged("FitResultTextBox"); }
        }

        public ICommand FitCommand
        {
            get
            {
                return _FitCommand;
            }
        }

        public ObservableCollection<string> FrameConstructionTypesList
        {
            get { return _FrameConstructionTypesList; }
            set { _FrameConstructionTypesList = value; RaisedPropertyChanged("FrameConstructionTypesList"); }
        }

        public int ConstructionTypeSelectedIndex
        {
            get { return _ConstructionTypeSelectedIndex; }
            // The overlay is updated before the change notification is raised.
            set { _ConstructionTypeSelectedIndex = value; UpdateBasedOnConstructionType((FrameConstructionType)value); RaisedPropertyChanged("ConstructionTypeSelectedIndex"); }
        }

        public ObservableCollection<string> AxesList
        {
            get { return _AxesList; }
            set { _AxesList = value; RaisedPropertyChanged("AxesList"); }
        }

        public int PrimaryAxisComboboxSelectedIndex
        {
            get { return _PrimaryAxisComboboxSelectedIndex; }
            set
            {
                // Choosing the letter the secondary already uses swaps the two: the secondary
                // takes the primary's old index. The field is written first, so the secondary
                // setter sees the new primary, finds no clash and stops the recursion. Example:
                // starting from +X, +Y, picking -Y as primary makes the secondary +X and
                // recomputes the tertiary as -Z.
                if (SecondaryAxisComboboxSelectedIndex / 2 == value / 2)
                {
                    int valToSetToOldVal = _PrimaryAxisComboboxSelectedIndex;
                    _PrimaryAxisComboboxSelectedIndex = value;
                    SecondaryAxisComboboxSelectedIndex = valToSetToOldVal;
                }
                else
                {
                    _PrimaryAxisComboboxSelectedIndex = value;
                }
                // The tertiary is recomputed after every change, so any change to the first two
                // axes overwrites a manual tertiary choice.
                AdjustTertiaryAxis();
                RaisedPropertyChanged("PrimaryAxisComboboxSelectedIndex");
            }
        }

        public int SecondaryAxisComboboxSelectedIndex
        {
            get { return _SecondaryAxisComboboxSelectedIndex; }
            set
            {
                // Mirror of the primary setter: on a clash, the primary takes the secondary's old
                // index.
                if (PrimaryAxisComboboxSelectedIndex / 2 == value / 2)
                {
                    int valToSetToOldVal = _SecondaryAxisComboboxSelectedIndex;
                    _SecondaryAxisComboboxSelectedIndex = value;
                    PrimaryAxisComboboxSelectedIndex = valToSetToOldVal;
                }
                else
                {
                    _SecondaryAxisComboboxSelectedIndex = value;
                }
                AdjustTertiaryAxis();
                RaisedPropertyChanged("SecondaryAxisComboboxSelectedIndex");
            }
        }

        public int TertiaryAxisComboboxSelectedIndex
        {
            get { return _TertiaryAxisComboboxSelectedIndex; }
            // Can be set freely. A choice that repeats a letter makes
            // DecideAxisSequenceSelectedForConstruction return None, which the 3-2-1 and
            // three-feature fits reject.
            set { _TertiaryAxisComboboxSelectedIndex = value; RaisedPropertyChanged("TertiaryAxisComboboxSelectedIndex"); }
        }

        public bool MeasurePickFromVizChecked
        {
            get { return _MeasurePickFromVizChecked; }
            set { _MeasurePickFromVizChecked = value; RaisedPropertyChanged("MeasurePickFromVizChecked"); }
        }

        public bool PickFromListChecked
        {
            get { return _PickFromListChecked; }
            set { _PickFromListChecked = value;
                // Shows the 3-2-1 pool only while picking from the list is checked.
                if (value)
                {
                    Construct321PointsListVisibility = Visibility.Visible;
                }
                else
                {
                    Construct321PointsListVisibility = Visibility.Collapsed;
                }
                RaisedPropertyChanged("PickFromListChecked"); }
        }

        public ObservableCollection<string> Construct321PointsList
        {
            get { return _Construct321PointsList; }
            set { _Construct321PointsList = value; RaisedPropertyChanged("Construct321PointsList"); }
        }

        public string Construct321PointsListSelectedValue
        {
            get { return _Construct321PointsListSelectedValue; }
            // The move commands set this to the first pool entry after each move.
            set { _Construct321PointsListSelectedValue = value; RaisedPropertyChanged("Construct321PointsListSelectedValue"); }
        }

        public System.Windows.Visibility Construct321PointsListVisibility
        {
            get { return _Construct321PointsListVisibility; }
            set { _Construct321PointsListVisibility = value; RaisedPropertyChanged("Construct321PointsListVisibility"); }
        }

        public ObservableCollection<string> Construct321PrimaryAxisPoints
        {
            get { return _Construct321PrimaryAxisPoints; }
            set { _Construct321PrimaryAxisPoints = value; RaisedPropertyChanged("Construct321PrimaryAxisPoints"); }
        }

        public ObservableCollection<string> Construct321SecondaryAxisPoints
        {
            get { return _Construct321SecondaryAxisPoints; }
            set { _Construct321SecondaryAxisPoints = value; RaisedPropertyChanged("Construct321SecondaryAxisPoints"); }
        }

        public ObservableCollection<string> Construct321TertiaryAxisPoints
        {
            get { return _Construct321TertiaryAxisPoints; }
            set { _Construct321TertiaryAxisPoints = value; RaisedPropertyChanged("Construct321TertiaryAxisPoints"); }
        }

        public ICommand Construct321MoveToListCommand
        {
            get
            {
                return _Construct321MoveToListCommand;
            }
        }

        public ICommand Construct321MoveBackCommand
        {
            get
            {
                return _Construct321MoveBackCommand;
            }
        }

        public ICommand Construct321UndoCommand
        {
            get
            {
                return _Construct321UndoCommand;
            }
        }

        public ICommand Construct321ClearCommand
        {
            get
            {
                return _Construct321ClearCommand;
            }
        }

        public ObservableCollection<string> PLPFeatureTypeList
        {
            get { return _PLPFeatureTypeList; }
            set { _PLPFeatureTypeList = value; RaisedPropertyChanged("PLPFeatureTypeList"); }
        }

        public string PLPFeature1TypeStr
        {
            get { return _PLPFeature1TypeStr; }
            set {
                // If feature 2 currently shares feature 1's type, list 2 is reset to a full copy
                // of list 1 before the type changes. This puts back the name that was removed for
                // feature 1's selection.
                if (_PLPFeature1TypeStr == PLPFeature2TypeStr && PLPFeature1List != null)
                {
                    ObservableCollection<string> tPLPFeature2List = new ObservableCollection<string>();
                    foreach (var i in PLPFeature1List)
                    {
                        tPLPFeature2List.Add(i);
                    }
                    PLPFeature2List = tPLPFeature2List;
                }
                _PLPFeature1TypeStr = value;
                _PLPFeature1Type = MeasureProUtilities.ToFeatureTypeFromString(value);
                // Rebuilds list 1 and sets its index to 0, which runs UpdatePLPFeature2List. That
                // call removes feature 1's new selection from list 2 only when the new type equals
                // feature 2's.
                PopulatePLPFeaturesList(1);
                RaisedPropertyChanged("PLPFeature1TypeStr");
            }
        }

        public string PLPFeature2TypeStr
        {
            get { return _PLPFeature2TypeStr; }
            set { 
                _PLPFeature2TypeStr = value;
                _PLPFeature2Type = MeasureProUtilities.ToFeatureTypeFromString(value);
                // Rebuilds list 2 from the tree, without feature 1's selection when the type
                // strings match.
                PopulatePLPFeaturesList(2);
                RaisedPropertyChanged("PLPFeature2TypeStr");
            }
        }

        public ObservableCollection<string> PLPFeature3TypeList
        {
            get { return _PLPFeature3TypeList; }
            set { _PLPFeature3TypeList = value; RaisedPropertyChanged("PLPFeature3TypeList"); }
        }

        public string PLPFeature3TypeStr
        {
            get { return _PLPFeature3TypeStr; }
            set
            {
                _PLPFeature3TypeStr = value;
                _PLPFeature3Type = MeasureProUtilities.ToFeatureTypeFromString(value);
                // Rebuilds list 3 from the tree and resets its index to 0.
                PopulatePLPFeaturesList(3);
                RaisedPropertyChanged("PLPFeature3TypeStr");
            }
        }

        public ObservableCollection<string> PLPFeature1List
        {
            get { return _PLPFeature1List; }
            set { _PLPFeature1List = value; RaisedPropertyChanged("PLPFeature1List"); }
        }

        public int PLPFeature1Index
        {
            get { return _PLPFeature1Index; }
            set { 
                _PLPFeature1Index = value; 
                // Keeps list 2 free of feature 1's choice when both features share a type.
                UpdatePLPFeature2List();
                RaisedPropertyChanged("PLPFeature1Index"); 
            }
        }

        public ObservableCollection<string> PLPFeature2List
        {
            get { return _PLPFeature2List; }
            set { _PLPFeature2List = value; RaisedPropertyChanged("PLPFeature2List"); }
        }

        public int PLPFeature2Index
        {
            get { return _PLPFeature2Index; }
            set { _PLPFeature2Index = value; RaisedPropertyChanged("PLPFeature2Index"); }
        }

        public ObservableCollection<string> PLPFeature3List
        {
            get { return _PLPFeature3List; }
            set { _PLPFeature3List = value; RaisedPropertyChanged("PLPFeature3List"); }
        }

        public int PLPFeature3Index
        {
            get { return _PLPFeature3Index; }
            set { _PLPFeature3Index = value; RaisedPropertyChanged("PLPFeature3Index"); }
        }

        
        

        public ObservableCollection<string> Points1List
        {
            get { return _Points1List; }
            set
            {
                _Points1List = value;
                RaisedPropertyChanged("Points1List");
            }
        }

        public ObservableCollection<string> Points2List
        {
            get { return _Points2List; }
            set
            {
                _Points2List = value;
                RaisedPropertyChanged("Points2List");
            }
        }

        public ObservableCollection<string> Points3List
        {
            get { return _Points3List; }
            set
            {
                _Points3List = value;
                RaisedPropertyChanged("Points3List");
            }
        }

        public int Points1Index
        {
            get { return _Points1Index; }
            set 
            {
                _Points1Index = value;
                // Rebuilds list 2, whose index setter in turn rebuilds list 3.
                UpdatePoints2List();
                RaisedPropertyChanged("Points1Index"); 
            }
        }

        public int Points2Index
        {
            get { return _Points2Index; }
            set 
            {
                _Points2Index = value;
                // Rebuilds list 3 without the selections of lists 1 and 2.
                UpdatePoints3List();
                RaisedPropertyChanged("Points2Index"); 
            }
        }

        public int Points3Index
        {
            get { return _Points3Index; }
            set { _Points3Index = value; RaisedPropertyChanged("Points3Index"); }
        }

        #endregion
    }
}
