/*
 * Backs a WPF statistics window in which the user picks a report item type, ticks items from the
 * measurement tree, chooses one property and a set of statistic types, and then builds preview
 * tables on tab 0 or scatter graphs on tab 1. Ticked names in CurrentItemNames flow through
 * GetApplicableItemsFromSelection, which groups the items, and then through
 * GetDataFromApplicableItems, which reads values in display units in the active frame. From there
 * they go either to CalculateStatistics and AppendStatTableToPreview or to MakeScatterPlot, and
 * the results can be pushed into a report. While the window is open, tree events keep the
 * checklist in step and rebuild any previews already made. OpenReportStatisticsWindow must run
 * before the preview and report methods, because it allocates the per-session lists and arrays
 * they index into. The specification limits LSL/USL and their X/Y/Z variants are shared by the
 * tables, the plots and the auto-limit logic.
 */
using API.Globals;
using log4net;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.TickGenerators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// ViewModel for ReportStatisticsWindow
    /// </summary>
    public class ReportStatisticsViewModel : INotifyPropertyChanged
    {
        #region Private

        /// <summary>
        /// Source of the TreeModel used to look up features and relationships by display name, to
        /// list tree items and to reach reports.
        /// </summary>
        MainWindowM mainWindowM;

        /// <summary>
        /// The open statistics window, or null once it has been closed; tree event handlers check
        /// for null so that events arriving after closing are ignored.
        /// </summary>
        ReportStatistics ReportStatisticsWindow;

        /// <summary>
        /// Created anew on each call to OpenReportGraphSettingsWindow and shown modally.
        /// </summary>
        ReportGraphSettingsDialog ReportGraphSettingsWindow;

        /// <summary>
        /// Maps the display name of every item listed in the checklist to whether it is ticked. Its
        /// keys are meant to match the Content strings of the checkboxes in ItemsCheckList.
        /// GetApplicableItemsFromSelection walks its ticked entries in dictionary enumeration
        /// order.
        /// </summary>
        Dictionary<string, bool> CurrentItemNames;
        /// <summary>
        /// This attribute applies to the ItemsCheckList field declared below it; that list holds
        /// the checkboxes shown in the window, in display order, one per CurrentItemNames key.
        /// </summary>
        [NonSerialized]

        List<CheckBox> ItemsCheckList;

        /// <summary>
        /// One list of Statistics per preview table, appended in the same order as
        /// StatTablePreview, so an index selected on tab 0 refers to both the panel and its
        /// statistics.
        /// </summary>
        List<List<Statistics>> CalculatedStatistics;
        /// <summary>
        /// This attribute applies to StatTablePreview, the panels built by AppendStatTableToPreview
        /// for the table tab.
        /// </summary>
        [NonSerialized]
        List<Panel> StatTablePreview;


        /// <summary>
        /// One slot per graph tab, and slot tabIndex - 1 holds the graphs of tab tabIndex; it is
        /// sized to one slot, for the scatter tab. A non-null slot means that tab has been built
        /// once, which RebuildTablesAndPlots uses to decide what to redraw.
        /// </summary>
        List<ReportGraph>[] ReportGraphs;

        /// <summary>
        /// Index 0 is the table tab and index 1 the scatter tab; each list is kept in ascending
        /// order by SelectTableOrPlot and is reset whenever its tab is rebuilt.
        /// </summary>
        List<int>[] SelectedTableOrPlotIndices; //Used to keep track of what plots/tables have been selected in each graph/table tab

        /// <summary>
        /// While false, the next scatter build overwrites the limits with the rounded minimum and
        /// maximum of the plotted values; it is cleared whenever the selection, the property or the
        /// active frame changes.
        /// </summary>
        bool alreadyAutoSetLimits;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the report item type list and wires the commands; any exception is only logged,
        /// so a failure part way leaves the later commands unset.
        /// </summary>
        public ReportStatisticsViewModel(MainWindowM mainWindow)
        {
            try
            {
                //---Get the necessary references---
                mainWindowM = mainWindow;


                //-----Link the member fields-----
                ReportItemTypesItemSource = [""];
                // Walks every report item type that has a template, so only types with a template
                // can be chosen.
                foreach (ReportItemType itemType in ReportSettingsViewModel.ReportTemplates.Keys)
                {
                    // Frame types are left out of the choices for statistics.
                    if (itemType != ReportItemType.AlignmentFrame && itemType != ReportItemType.CoordinateFrame)
                    {
                        ReportItemTypesItemSource.Add(itemType.ReportItemTypeToString());
                    }
                }

                // Builds the table preview for the current selection on demand.
                _MakeTablePreviewCommand = new DelegateCommand(MakeStatTablePreview, null, null);

                // The lambda drops the optional tab argument, so the command always builds the
                // selected tab.
                _MakeGraphCommand = new DelegateCommand(() => MakeGraph(), null);

                // Opens the graph settings dialog, which may retitle and rebuild the current
                // graphs.
                _OpenPlotSettingsCommand = new DelegateCommand(OpenReportGraphSettingsWindow, null);

                // true adds the chosen tables or graphs to the active report.
                _AddStatisticsToActiveReportCommand = new DelegateCommand(() => AddStatisticsAndGraphToReport(true), null);

                // false sends the first chosen table or graph to a new report, as traced in
                // AddStatisticsAndGraphToReport.
                _AddStatisticsToNewReportCommand = new DelegateCommand(() => AddStatisticsAndGraphToReport(false), null);
            }
            catch (Exception ex)
            {
                // Every method here follows this pattern: it catches any exception, logs its
                // message and stack trace, and falls through to its default return value instead
                // of rethrowing.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region General methods

        /// <summary>
        /// Opens the statistics menu window and ties the Tree event handlers
        /// </summary>
        public void OpenReportStatisticsWindow()
        {
            // Starts the limits at plus and minus the GDT length tolerance in display units on
            // every open, overwriting any earlier values; a tolerance of 0.05 gives LSL -0.05 and
            // USL 0.05 for the single limits and for each axis.
            try
            {
                //Auto assigned initial limits values
                double limit = UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                LSL = -limit;
                USL = limit;
                LSLx = -limit;
                USLx = limit;
                LSLy = -limit;
                USLy = limit;
                LSLz = -limit;
                USLz = limit;

                // A window that is still open is closed before a new one is created, so only one
                // statistics window is held at a time.
                if (ReportStatisticsWindow != null)
                    ReportStatisticsWindow.Close();
                ReportStatisticsWindow = new ReportStatistics(this);
                ReportStatisticsWindow.Show();

                // Per-session results start empty, and all earlier previews and selections are
                // forgotten.
                CalculatedStatistics = [];
                StatTablePreview = [];
                // One graph slot exists, for the scatter tab; it stays null until MakeGraph fills
                // it.
                ReportGraphs = new List<ReportGraph>[1];

                // Both selection lists start null and are only created when their tab is built;
                // AddStatisticsAndGraphToReport returns early while the list is null.
                SelectedTableOrPlotIndices = new List<int>[2];
                // If a type stayed chosen from an earlier session, its type-specific tree handlers
                // are attached again; passing an empty old type only adds handlers.
                if (SelectedReportItemTypeIndex > 0)
                    AdjustTreeEventHandlers("", ReportItemTypesItemSource[SelectedReportItemTypeIndex]);
                // These three subscriptions are matched by the removals in
                // OnStatisticsWindowClosed.
                TreeModel.TreeItemRenamedEvent += TreeModel_TreeItemRenamedEvent;
                TreeModel.TreeItemDeletedEvent += TreeModel_TreeItemDeletedEvent;
                TreeModel.ActiveFrameChangedEvent += TreeModel_ActiveCoordFrameChangedEvent;

                // The checklist is built last because it hands the checkboxes to the window
                // created above.
                MakeItemsCheckList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the statistics menu window
        /// </summary>
        public void CloseReportStatisticsWindow()
        {
            try
            {
                // Only closes the window; the handler and field cleanup happens in
                // OnStatisticsWindowClosed.
                if (ReportStatisticsWindow != null)
                    ReportStatisticsWindow.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When the statistics window is closed externally, clean things up
        /// </summary>
        public void OnStatisticsWindowClosed()
        {
            try
            {
                // The field is cleared first so that any handler that still fires returns at its
                // null check.
                ReportStatisticsWindow = null;
                // Passing the current type as the old type and an empty new type detaches the
                // type-specific handlers without attaching new ones.
                AdjustTreeEventHandlers(ReportItemTypesItemSource[SelectedReportItemTypeIndex], "");
                TreeModel.TreeItemRenamedEvent -= TreeModel_TreeItemRenamedEvent;
                TreeModel.TreeItemDeletedEvent -= TreeModel_TreeItemDeletedEvent;
                TreeModel.ActiveFrameChangedEvent -= TreeModel_ActiveCoordFrameChangedEvent;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the window for the statistics menu settings
        /// </summary>
        public void OpenReportGraphSettingsWindow()
        {
            try
            {
                // The X axis types are saved before the dialog so that a change made in it can be
                // detected afterwards.
                ScatterXAxisType featureOrigXAxisType = ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType;
                ScatterXAxisType otherOrigXAxisType = ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.OtherXAxisType;
                // The dialog receives the graph index, which is the tab index minus one; the
                // scatter tab 1 gives index 0.
                ReportGraphSettingsWindow = new ReportGraphSettingsDialog(this, SelectedStatTab - 1);
                bool? reOpenWindowResult = ReportGraphSettingsWindow.ShowDialog();
                // Because && binds tighter than ||, each clause checks the axis type that applies
                // to the current kind of item: the feature axis for feature types and the other
                // axis for relationships. The plot title and axes are renamed only when that
                // applicable setting changed.
                if (featureOrigXAxisType != ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType && Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()) ||
                    otherOrigXAxisType != ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.OtherXAxisType && !Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()))
                    AutoNamePlotTitleAndAxes();
                // A rebuild is done only when the dialog returned true and the current tab already
                // shows graphs, so new settings are not applied to a tab that was never previewed.
                if (reOpenWindowResult.GetValueOrDefault() && ReportGraphs[SelectedStatTab - 1].Count > 0)
                    MakeGraph();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the checklist for the valid report items according to the selected report item type
        /// </summary>
        private void MakeItemsCheckList()
        {
            try
            {
                // Both collections are rebuilt from scratch for the current type.
                CurrentItemNames = [];
                ItemsCheckList = [];

                // With no type chosen the window is given an empty list and no items are tracked.
                if (SelectedReportItemTypeIndex == 0)
                {
                    ReportStatisticsWindow.SetReportItemsCheckList([]);
                    return;
                }
                else if (Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()))
                {
                    // Features are taken in the tree's ordered listing, which fixes the checklist
                    // order.
                    foreach (APIFeatureBase feature in mainWindowM.TreeModel.GetAllFeatureOrdered())
                    {
                        // Example: a nominal N1 paired with measured M1 and M2, plus an unpaired
                        // measured M3, lists N1 and M3. M1 and M2 are reached later through N1's
                        // paired features. A repeated name makes Dictionary.Add throw, which is
                        // logged and stops the list part way.
                        if (feature.FeatureDetails.Featuretype.ToString() == _SelectedReportItemType.ToString() && (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal || feature.CorrespondingNominalOrMeasuredFeatures.Count == 0))//First two if checks for feature type correspondence, next two checks for nominal measured combination roulettes
                            CurrentItemNames.Add(feature.FeatureDetails.FeatureName, false);
                    }
                }
                else if (Enum.GetNames(typeof(RelationshipType)).Contains(_SelectedReportItemType.ToString()))
                {
                    // Relationships are listed by name for the chosen relationship type, converted
                    // from the type's string form.
                    foreach (string names in mainWindowM.TreeModel.GetAllRelationshipNames(_SelectedReportItemType.ToString().ToEnumByName<RelationshipType>()))
                        CurrentItemNames.Add(names, false);
                }

                // A checkbox is created for each name, in dictionary enumeration order, all
                // unticked at first.
                foreach (string name in CurrentItemNames.Keys)
                    AddReportItemCheckBox(name);

                // The setter ticks every box; each Checked event runs SelectItem, which marks the
                // name as selected and clears alreadyAutoSetLimits.
                SelectAllReportItems = true;
                ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adjust the event handlers to the tree based on the type being used
        /// </summary>
        /// <param name="oldReportItemType"></param>
        /// <param name="newReportItemType"></param>
        private void AdjustTreeEventHandlers(string oldReportItemType, string newReportItemType)
        {
            // The type strings are entries from ReportItemTypesItemSource. Any non-empty string
            // that is not a FeatureType name is treated as a relationship type. Removing a
            // delegate that was never added is a no-op for C# events, so detaching a type that had
            // no handlers is harmless.
            try
            {
                //Remove handlers for the old type
                if (oldReportItemType != null && oldReportItemType.Length > 0)
                {
                    // Feature types need both the edited handler and an added handler, and Point
                    // types use their own added event.
                    if (Enum.GetNames(typeof(FeatureType)).Contains(oldReportItemType))
                    {
                        TreeModel.FeatureEditedEvent -= TreeModel_FeatureEditedEvent;
                        //Points use a special event to handle create/measure methods
                        if (oldReportItemType == "Point")
                            TreeModel.PointFeatureAddedEvent -= TreeModel_PointFeatureAddedEvent;
                        else
                            TreeModel.FeatureAddedEvent -= TreeModel_FeatureAddedEvent;
                    }
                    else
                        TreeModel.RelationshipAddedEvent -= TreeModel_RelationshipAddedEvent;
                }
                //Add handlers for the new type
                if (newReportItemType != null && newReportItemType.Length > 0)
                {
                    // The new type gets the same split: edited plus the right added event for
                    // features, and only the relationship added event otherwise.
                    if (Enum.GetNames(typeof(FeatureType)).Contains(newReportItemType))
                    {
                        TreeModel.FeatureEditedEvent += TreeModel_FeatureEditedEvent;
                        //Points use a special event to handle create/measure methods
                        if (newReportItemType == "Point")
                            TreeModel.PointFeatureAddedEvent += TreeModel_PointFeatureAddedEvent;
                        else
                            TreeModel.FeatureAddedEvent += TreeModel_FeatureAddedEvent;
                    }
                    else
                        TreeModel.RelationshipAddedEvent += TreeModel_RelationshipAddedEvent;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When a Point feature is added to the tree update the menu list of applicable items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                // Point additions matter only while the window is open and Point is the chosen
                // type.
                if (ReportStatisticsWindow == null || _SelectedReportItemType != ReportItemType.Point)
                    return;
                var singlePointFeature = e.SinglePointFeature;

                // Uses the same inclusion rule as MakeItemsCheckList, so a measured point already
                // paired with a nominal is not listed.
                if (singlePointFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal || singlePointFeature.CorrespondingNominalOrMeasuredFeatures.Count == 0)//First two if checks for feature type correspondence, next two checks for nominal measured combination roulettes
                {
                    // The name is recorded on the calling thread and unticked. The checkbox is
                    // then built on the UI thread, and waitForCompletion makes the handler return
                    // only after the window has the new list. A duplicate name makes Add throw, so
                    // no checkbox is added.
                    CurrentItemNames.Add(e.NodeDisplayName, false);
                    MeasureProUtilities.InvokeUIAction(
                        () =>
                        {
                            AddReportItemCheckBox(e.NodeDisplayName);
                            ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);
                        }, waitForCompletion: true, dispatcherPriority: DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When a feature is added to the tree update the menu list of applicable items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeModel_FeatureAddedEvent(object sender, FeatureAddedEventArgs e)
        {
            try
            {
                // FeatureType and ReportItemType are separate enums, so they are compared by their
                // names.
                if (ReportStatisticsWindow == null || e.FeatureType.ToString() != _SelectedReportItemType.ToString())
                    return;
                // The feature is looked up by display name to read its nominal/measured state.
                APIFeatureBase feature = mainWindowM.TreeModel.GetFeature(e.NodeDisplayName);
                // Uses the same listing rule as MakeItemsCheckList for other feature types.
                if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal || feature.CorrespondingNominalOrMeasuredFeatures.Count == 0)//First two if checks for feature type correspondence, next two checks for nominal measured combination roulettes
                {
                    // The new item is added unticked and its checkbox is built on the UI thread,
                    // as in the point handler.
                    CurrentItemNames.Add(e.NodeDisplayName, false);
                    MeasureProUtilities.InvokeUIAction(
                        () =>
                        {
                            AddReportItemCheckBox(e.NodeDisplayName);
                            ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);
                        }, waitForCompletion: true, dispatcherPriority: DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When a relationship is added to the tree update the menu list of applicable items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeModel_RelationshipAddedEvent(object sender, RelationshipAddedEventArgs e)
        {
            try
            {
                // Relationship additions are ignored once the window has closed.
                if (ReportStatisticsWindow != null)
                {
                    // Only relationships of the chosen type, matched by enum name, join the list.
                    if (e.RelationshipType.ToString() == _SelectedReportItemType.ToString())
                    {
                        // Added unticked; the UI work waits for completion, as in the feature
                        // handlers.
                        CurrentItemNames.Add(e.NodeDisplayName, false);
                        MeasureProUtilities.InvokeUIAction(
                        () =>
                        {
                            AddReportItemCheckBox(e.NodeDisplayName);
                            ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);
                        }, waitForCompletion: true, dispatcherPriority: DispatcherPriority.Normal);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When an item in the tree is renamed, update the menu list of applicable items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeModel_TreeItemRenamedEvent(object sender, ItemRenamedEventArgs e)
        {
            try
            {
                // Only features and relationships that are currently listed are handled; renames
                // of other tree items are ignored.
                if ((e.ItemType == typeof(APIFeatureBase) || e.ItemType == typeof(RelationshipDetails)) && ReportStatisticsWindow != null && CurrentItemNames.ContainsKey(e.OldName))
                {
                    // Tick state and position are kept across the rename. Example: list [A, B, C]
                    // with B ticked and renamed to D becomes [A, D, C] with D ticked.
                    bool selected = CurrentItemNames[e.OldName];
                    int index = ItemsCheckList.FindIndex(c => (string)c.Content == e.OldName);
                    ItemsCheckList.RemoveAt(index);
                    CurrentItemNames.Remove(e.OldName);
                    // The new key must exist before the checkbox is created: building it with
                    // isChecked true fires Checked, and SelectItem only updates names already in
                    // the dictionary.
                    CurrentItemNames[e.NewName] = selected;
                    AddReportItemCheckBox(e.NewName, index, selected);
                    ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);

                    // Only a ticked item appears in tables and plots, so only then are they
                    // rebuilt with the new name.
                    if (selected)
                        RebuildTablesAndPlots();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When an item is deleted in the tree, update the menu list of applicable items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeModel_TreeItemDeletedEvent(object sender, ItemDeletedEventArgs e)
        {
            try
            {
                // Only deletions of features or relationships are handled while the window is
                // open.
                if ((e.DeletedItem is APIFeatureBase || e.DeletedItem is RelationshipDetails) && ReportStatisticsWindow != null)
                {
                    bool wasSelected = false;
                    if (e.DeletedItem is APIFeatureBase)
                    {
                        APIFeatureBase deletedFeature = (APIFeatureBase)e.DeletedItem;
                        // A deleted measured feature that was paired is not listed itself; its
                        // first paired key names the nominal. If that nominal is ticked, the
                        // previews are rebuilt at once because the nominal's data has changed. The
                        // ContainsKey check below then returns, since the measured feature has no
                        // entry.
                        if (deletedFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && deletedFeature.CorrespondingNominalOrMeasuredFeatures.Count > 0
                            && CurrentItemNames[deletedFeature.CorrespondingNominalOrMeasuredFeatures.First().Key])
                            RebuildTablesAndPlots();
                        else if (deletedFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured || deletedFeature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                            wasSelected = CurrentItemNames[e.NodeDisplayName];
                    }
                    else
                        wasSelected = CurrentItemNames[e.NodeDisplayName];
                    // Names that were never listed leave the checklist unchanged.
                    if (!CurrentItemNames.ContainsKey(e.NodeDisplayName))
                        return;
                    CurrentItemNames.Remove(e.NodeDisplayName);
                    // The checkbox is found by comparing its Content string with the deleted name.
                    int index = ItemsCheckList.FindIndex(c => (string)c.Content == e.NodeDisplayName);
                    ItemsCheckList.RemoveAt(index);
                    ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);
                    // The rebuild runs after the item has left CurrentItemNames, so the new
                    // previews no longer include it.
                    if (wasSelected)
                        RebuildTablesAndPlots();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When an item is edited in the tree, update the menu list of applicable items and prepare the statistics for a recalculation as well
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeModel_FeatureEditedEvent(object sender, FeatureEditedEventArgs e)
        {
            try
            {
                // Edits are ignored while the window is closed.
                if (ReportStatisticsWindow == null)
                    return;
                APIFeatureBase feature = mainWindowM.TreeModel.GetFeature(e.NodeDisplayName);
                // Features of other types, and measured features already paired with a nominal,
                // are not listed, so their edits are skipped.
                if (feature.FeatureDetails.Featuretype.ToString() != _SelectedReportItemType.ToString() || (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && feature.CorrespondingNominalOrMeasuredFeatures.Count > 0))//First two if checks for feature type correspondence, next two checks for nominal measured combination roulettes
                    return;
                // An edit may have paired this feature with others. Any partner still listed on
                // its own is dropped from both the dictionary and the checklist. Example: after
                // editing nominal N1 to pair with the listed measured M3, M3 is removed and only
                // N1 remains.
                foreach (string pairedName in feature.CorrespondingNominalOrMeasuredFeatures.Keys)
                { 
                    if (CurrentItemNames.ContainsKey(pairedName))
                    {
                        CurrentItemNames.Remove(pairedName);
                        int index = ItemsCheckList.FindIndex(c => (string)c.Content == pairedName);
                        ItemsCheckList.RemoveAt(index);
                    }
                }
                // A feature that has just become listable is added unticked.
                if (!CurrentItemNames.ContainsKey(e.NodeDisplayName))
                {
                    CurrentItemNames.Add(e.NodeDisplayName, false);
                    AddReportItemCheckBox(e.NodeDisplayName);
                }
                ReportStatisticsWindow.SetReportItemsCheckList(ItemsCheckList);

                // Every accepted edit rebuilds the previews that exist, whether or not the edited
                // feature is ticked.
                RebuildTablesAndPlots();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When the active coordinate system changes, update the report by rebuilding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TreeModel_ActiveCoordFrameChangedEvent(object sender, API.Globals.ActiveFrameChangedArgs e)
        {
            try
            {
                if (ReportStatisticsWindow == null)
                    return;
                // Clearing the flag lets the rebuilt scatter plots derive new limits from values
                // read in the new frame.
                alreadyAutoSetLimits = false;
                RebuildTablesAndPlots();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps track of whether an item has been selected
        /// </summary>
        /// <param name="select">Whether the item has been selected</param>
        /// <param name="itemName"></param>
        private void SelectItem(bool select, string itemName)
        {
            try
            {
                // Any tick change clears the flag, so the next scatter build derives limits from
                // the new selection.
                alreadyAutoSetLimits = false;
                // Names not in the dictionary are ignored.
                if (CurrentItemNames.ContainsKey(itemName))
                    CurrentItemNames[itemName] = select;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Selects or de-selects all of the items from the menu that are applicable
        /// </summary>
        /// <param name="select">Whether to select or of de-select all items</param>
        private void SelectAllItemsFunc(bool select)
        {
            try
            {
                // Setting IsChecked raises Checked or Unchecked only when the state actually
                // changes, and those events update CurrentItemNames through SelectItem.
                for (int i = 0; i < ItemsCheckList.Count; i++)
                    ItemsCheckList[i].IsChecked = select;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps track of whether a table or plot has been selected
        /// </summary>
        /// <param name="tabIndex"></param>
        /// <param name="index">The index of the table/plot</param>
        /// <param name="select">Whether the table/plot has been selected</param>
        public void SelectTableOrPlot(int tabIndex, int index, bool select)
        {
            // Keeps the tab's index list in ascending order. Example: selecting 3 in [0, 2, 5]
            // inserts it before 5, giving [0, 2, 3, 5]. The tab's list must already exist, which
            // happens once MakeStatTablePreview or MakeGraph has built that tab.
            try
            {
                if (select)
                {
                    for (int i = 0; i < SelectedTableOrPlotIndices[tabIndex].Count; i++)
                    {
                        if (SelectedTableOrPlotIndices[tabIndex][i] > index)
                        {
                            SelectedTableOrPlotIndices[tabIndex].Insert(i, index);
                            return;
                        }
                    }
                    // No larger index was found, so the new index goes at the end.
                    SelectedTableOrPlotIndices[tabIndex].Add(index);
                }
                else
                {
                    // Deselecting scans until it finds the index or passes a larger value.
                    // Example: deselecting 4 in [0, 2, 5] stops at 5 and changes nothing.
                    for (int i = 0; i < SelectedTableOrPlotIndices[tabIndex].Count; i++)
                    {
                        if (SelectedTableOrPlotIndices[tabIndex][i] == index)
                        {
                            SelectedTableOrPlotIndices[tabIndex].RemoveAt(i);
                            return;
                        }
                        else if (SelectedTableOrPlotIndices[tabIndex][i] > index)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the statistics preview. The data aggregation is done through the GetApplicableItemsFromSelection method
        /// </summary>
        private void MakeStatTablePreview()
        {
            try
            {
                // Old results are cleared before the new run, and selections on tab 0 are reset
                // because their indices referred to the old tables.
                CalculatedStatistics = [];
                StatTablePreview = [];
                SelectedTableOrPlotIndices[0] = [];

                // The helper returns null when no property is chosen and an empty list when
                // nothing is usable. Either way SetPreview is not called.
                var applicableItemsData = GetDataFromApplicableItems(GetApplicableItemsFromSelection());
                if (applicableItemsData == null || applicableItemsData.Count == 0)
                    return;
                // Each group holds one array entry per axis: three for Apex or Center and one
                // otherwise.
                foreach ((List<double>[] data, List<string> names, List<double>[] devData, List<string> devNames, string nominalName) in applicableItemsData)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        // The control name gets an axis suffix for three-axis properties and a
                        // unit for the others. Example: Center on axis i = 1 gives the property
                        // name followed by " Y".
                        string propertyName = SelectedStatProperty;
                        if (_SelectedStatProp == ReportItemProperty.Apex || _SelectedStatProp == ReportItemProperty.Center)
                            propertyName += i == 1 ? " Y" : i == 0 ? " X" : " Z";
                        else if (_SelectedStatProp == ReportItemProperty.Angle || _SelectedStatProp == ReportItemProperty.ApexAngle)
                            propertyName += " (" + MeasureProSetting.MPSettings.AngleUnit.ToEnumString() + ")";
                        else
                            propertyName += " (" + MeasureProSetting.MPSettings.LengthUnit.ToEnumString() + ")";
                        var currentData = data[i];
                        List<Statistics> stats;
                        // The axis index is passed only for three-axis data, so that
                        // CalculateStatistics uses the X, Y or Z limits.
                        if (data.Length > 1)
                            stats = CalculateStatistics(currentData, names, _SelectedStatProp, propertyName, specificPropertyIndex: i);
                        else
                            stats = CalculateStatistics(currentData, names, _SelectedStatProp, propertyName);
                        // null means no statistic types were chosen or the calculation failed. The
                        // whole preview stops, and tables appended earlier in this run are never
                        // shown.
                        if (stats == null)
                            return;
                        // An empty list, from no values or a NaN statistic, skips just this table.
                        if (stats.Count > 0)
                            AppendStatTableToPreview(stats);

                        // Deviation statistics pass the group's nominal name, which is non-null
                        // even when empty for relationships, so they are judged against the GDT
                        // tolerance limits. Groups without deviations give empty lists and add no
                        // table.
                        var currentDevData = devData[i];
                        var devStats = CalculateStatistics(currentDevData, devNames, _SelectedStatProp, propertyName, nominalName);
                        if (devStats == null)
                            return;
                        if (devStats.Count > 0)
                            AppendStatTableToPreview(devStats);
                    }
                }
                // The window is updated only when at least one table was made.
                if (StatTablePreview.Count > 0)
                    ReportStatisticsWindow.SetPreview(StatTablePreview);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the graph preview. The data aggregation is done through the GetApplicableItemsFromSelection method
        /// </summary>
        /// <param name="tab">The graph tab to preview. Uses the selected tab by default</param>
        private void MakeGraph(int? tab = null)
        {
            try
            {
                // Callers may rebuild a specific tab; otherwise the selected tab is used, and tab
                // 0 is the table tab, which has no graphs.
                var tabIndex = tab ?? SelectedStatTab;
                if (tabIndex == 0)
                    return;
                // Earlier selections and graphs for this tab are discarded before the rebuild.
                SelectedTableOrPlotIndices[tabIndex] = [];
                ReportGraphs[tabIndex - 1] = [];
                List<List<IReportable>> applicableItems = GetApplicableItemsFromSelection();
                ReportItemProperty statProp = _SelectedStatProp;

                (Plot Plot, List<double> ItemsDevList, List<string> ItemsDevNames)[] combinedDevPlots =
                    new (Plot, List<double>, List<string>)[statProp == ReportItemProperty.Center || statProp == ReportItemProperty.Apex ? 3 : 1];

                for (int i = 0; i < combinedDevPlots.Length; i++)
                {
                    combinedDevPlots[i] = (new Plot(), new List<double>(), new List<string>());
                    combinedDevPlots[i].Plot.Axes.Left.TickGenerator = new NumericAutomatic() { LabelFormatter = YAxisFormatter };
                }
                // The data list contains only groups that gave values, so its index can lag behind
                // the group loop.
                var dataFromApplicableItems = GetDataFromApplicableItems(applicableItems);
                int applicableItemsIndex = 0;
                foreach (List<IReportable> itemGroup in applicableItems)
                {
                    // A group that yielded no data was left out of the data list, so it is skipped
                    // without advancing the index.
                    if (applicableItemsIndex >= dataFromApplicableItems.Count || (itemGroup[0] is APIFeatureBase groupFeature && dataFromApplicableItems[applicableItemsIndex].nominalName != groupFeature.FeatureDetails.FeatureName))
                        continue;
                    // Both arrays always have at least one entry, so every aligned group is
                    // plotted and moves the data index forward.
                    if (dataFromApplicableItems[applicableItemsIndex].data.Length != 0 || dataFromApplicableItems[applicableItemsIndex].devData.Length != 0)//No name or property checked
                    {
                        // j is the number of axes and i walks them; the X, Y or Z suffix is used
                        // only when there are three.
                        for (int j = Math.Max(dataFromApplicableItems[applicableItemsIndex].data.Length, dataFromApplicableItems[applicableItemsIndex].devData.Length), i = 0; i < j; i++)
                        {
                            string specificPlotNameAddOn = "";
                            if (j == 3)
                                specificPlotNameAddOn = i == 0 ? "X" : i == 1 ? "Y" : "Z";
                            // Only tab 1 builds scatter plots; any other tab would show no
                            // per-group graphs.
                            if (tabIndex == 1)//Scatter plot
                            {
                                // Each group and axis gets its own plots, and its deviations may
                                // also be drawn into that axis's combined plot.
                                MakeScatterPlot(itemGroup, dataFromApplicableItems[applicableItemsIndex].data[i], dataFromApplicableItems[applicableItemsIndex].devData[i],
                                    dataFromApplicableItems[applicableItemsIndex].names, dataFromApplicableItems[applicableItemsIndex].devNames, combinedDevPlots[i].Plot, specificPlotNameAddOn);
                                //Roll up all of the names and count of each graph, to prepare for the combined deviation graph
                                if (dataFromApplicableItems[applicableItemsIndex].devData[i].Count > 0)
                                {
                                    // Deviation values and names are gathered per axis so that the
                                    // combined graph carries every group's values in its report
                                    // data.
                                    combinedDevPlots[i].ItemsDevList.AddRange(dataFromApplicableItems[applicableItemsIndex].devData[i]);
                                    combinedDevPlots[i].ItemsDevNames.AddRange(dataFromApplicableItems[applicableItemsIndex].devNames);
                                }
                            }
                        }
                        // The index moves forward only after a data entry has been used, keeping
                        // the groups and their data aligned.
                        applicableItemsIndex++;
                    }
                }
                //Build the ReportGraph objects for the combined deviation Plots here
                for (int i = 0; i < combinedDevPlots.Length; i++)
                {
                    // A combined plot becomes a graph only if MakeScatterPlot drew into it, which
                    // requires feature data with the combine-deviation setting on.
                    Plot devPlot = combinedDevPlots[i].Plot;
                    string specificPlotNameAddOn = combinedDevPlots.Length == 3 ? i == 0 ? "X" : i == 1 ? "Y" : "Z" : "";
                    if (devPlot.PlottableList.Count > 0)
                    {
                        string plotTitle = "";
                        if (tabIndex == 1)//Scatter plot
                            plotTitle = ScatterPlotDevPlotSettings(devPlot);
                        // Example: a Y axis combined plot titled from ScatterTitle becomes that
                        // title followed by " Y (Deviation)".
                        plotTitle += (specificPlotNameAddOn.Length == 0 ? "" : " " + specificPlotNameAddOn) + " (Deviation)";
                        // Axes are scaled only after every group's series and the limit lines are
                        // on the plot.
                        devPlot.Axes.AutoScale();
                        ReportGraph devGraphToBeAdded = new ReportGraph(combinedDevPlots[i].ItemsDevNames, combinedDevPlots[i].ItemsDevList, statProp,
                            AddUnitAndAddOnToAxisName(SelectedStatProperty, specificPlotNameAddOn) + " (Dev)", plotTitle, devPlot);
                        // Combined graphs are appended after the per-group graphs, so they come
                        // last in the preview and in the selection indices.
                        ReportGraphs[tabIndex - 1].Add(devGraphToBeAdded);
                    }
                }
                ReportStatisticsWindow.SetPreview(ReportGraphs[tabIndex - 1], tabIndex);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Make the necessary settings for a scatter plot
        /// </summary>
        /// <param name="tableItems">The corresponding items for the graph</param>
        /// <param name="data">The data for the item names</param>
        /// <param name="devData">The data for the item names deviation</param>
        /// <param name="names">The names of the items in the plot</param>
        /// <param name="devNames">The names of the items in the plot deviation</param>
        /// <param name="devPlot">The reference to the combined deviation plot to add the data to</param>
        private void MakeScatterPlot(List<IReportable> tableItems, List<double> data, List<double> devData, List<string> names, List<string> devNames, Plot devPlot, string specificPlotNameAddOn)
        {
            try
            {
                // The arrays are copies of the lists, so reordering them by creation time leaves
                // the caller's lists untouched.
                ReportItemProperty statProp = _SelectedStatProp;
                var seriesNames = names.ToArray();
                var seriesDevNames = devNames.ToArray();
                var plotData = data.ToArray();
                var plotDevData = devData.ToArray();
                bool isFeature = tableItems[0] is APIFeatureBase;
                string featureNominalName = null;
                // X positions are sized for the longer of the two series, because a group can have
                // raw values, deviations or both.
                double[] xAxisNumbers = new double[Math.Max(plotData.Length, plotDevData.Length)];
                // Only a single-nominal group sets featureNominalName, which later labels its
                // series in the combined plot.
                if (tableItems.Count == 1 && isFeature && ((APIFeatureBase)tableItems[0]).FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                    featureNominalName = ((APIFeatureBase)tableItems[0]).FeatureDetails.FeatureName;
                // For creation-time axes, each value is paired with its creation time as an OLE
                // automation date and its original index. The pairs are sorted by time, and values
                // and names are moved into time order.
                if (isFeature && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType == ScatterXAxisType.CreationTime)
                {
                    (double creationTime, int index)[] sortedData = new (double, int)[xAxisNumbers.Length];

                    // A nominal group takes its times from the paired measured features, in the
                    // same value order GetDataFromApplicableItems used to fill the data.
                    if (tableItems.Count == 1 && ((APIFeatureBase)tableItems[0]).FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                    {
                        int i = 0;
                        foreach (var item in ((APIFeatureBase)tableItems[0]).CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            sortedData[i] = (item.CreationTime.ToOADate(), i);
                            i++;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < tableItems.Count; i++)
                            sortedData[i] = (((APIFeatureBase)tableItems[i]).CreationTime.ToOADate(), i);
                    }
                    // Example: times [t3, t1, t2] sort to indices [1, 2, 0], so plotData becomes
                    // [data[1], data[2], data[0]] and the names follow.
                    var orderedPairs = sortedData.OrderBy(item => item.creationTime).ToArray();
                    for (int i = 0; i < orderedPairs.Length; i++)
                    {
                        xAxisNumbers[i] = orderedPairs[i].creationTime;
                        // An empty series is left alone, so only the series that exist are
                        // reordered.
                        if (plotData.Length != 0)
                        {
                            plotData[i] = data[orderedPairs[i].index];
                            seriesNames[i] = names[orderedPairs[i].index];
                        }
                        if (plotDevData.Length != 0)
                        {
                            plotDevData[i] = devData[orderedPairs[i].index];
                            seriesDevNames[i] = devNames[orderedPairs[i].index];
                        }
                    }
                }
                else
                {
                    // Without creation time the points sit at 1, 2, 3 and so on, in the order the
                    // data was gathered.
                    for (int i = 0; i < xAxisNumbers.Length; i++)
                        xAxisNumbers[i] = i + 1;
                }

                // Pass 0 draws the raw values and pass 1 the deviations; an empty series is
                // skipped.
                for (int j = 0; j < 2; j++)
                {
                    if (j == 0 && plotData.Length == 0 || j == 1 && plotDevData.Length == 0)
                        continue;
                    double[] seriesData = j == 0 ? plotData : plotDevData;
                    string[] seriesNameArray = j == 0 ? seriesNames : seriesDevNames;
                    // The X positions are cut to this series' length because the raw and deviation
                    // series can differ in size.
                    double[] seriesXAxisNumbers = xAxisNumbers.Take(seriesData.Length).ToArray();
                    Plot CurrentPlt;
                    // For features with combining on, deviations go into the shared per-axis plot;
                    // every other series gets a new plot with the precision formatter.
                    if (j == 1 && isFeature && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.CombineDeviationPlots)//Combine the deviation plots
                        CurrentPlt = devPlot;
                    else
                    {
                        CurrentPlt = new Plot();
                        CurrentPlt.Axes.Left.TickGenerator = new NumericAutomatic() { LabelFormatter = YAxisFormatter };
                    }

                    // Axis labels and the legend use a fixed font name for these interface
                    // languages so that their scripts render on the plot.
                    if (MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseTaiwan || MeasureProSetting.MPSettings.MPLanguage == MPLanguage.ChineseSimplified)//Implement the nice YaHei scientific font. It does not support unicode though.
                    {
                        CurrentPlt.Axes.Left.Label.FontName = "Microsoft YaHei";
                        CurrentPlt.Axes.Bottom.Label.FontName = "Microsoft YaHei";
                        CurrentPlt.Legend.FontName = "Microsoft YaHei";
                    }
                    else if (MeasureProSetting.MPSettings.MPLanguage == MPLanguage.Korean)//This font is readable, but hard to read smaller being skinn. Like a serif font.
                    {
                        CurrentPlt.Axes.Left.Label.FontName = "Malgun Gothic";
                        CurrentPlt.Axes.Bottom.Label.FontName = "Malgun Gothic";
                        CurrentPlt.Legend.FontName = "Malgun Gothic";
                    }

                    Scatter scatter = CurrentPlt.Add.Scatter(seriesXAxisNumbers, seriesData);
                    // With dots off the markers are hidden even if lines are also off; lines are
                    // hidden only when dots are on and lines are off.
                    if (!ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.IncludeDots)
                        scatter.MarkerSize = 0;
                    else if (!ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.IncludeLines)
                        scatter.LineWidth = 0;

                    // Feature plots against creation time get date ticks; all other plots get
                    // integer-only ticks that match positions 1, 2, 3.
                    if (isFeature && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType == ScatterXAxisType.CreationTime)
                        CurrentPlt.Axes.DateTimeTicksBottom();
                    else
                    {
                        var xAxTickGen = new NumericAutomatic();
                        xAxTickGen.IntegerTicksOnly = true;
                        CurrentPlt.Axes.Bottom.TickGenerator = xAxTickGen;
                    }

                    // Item-name ticks go only on plots of a single group, because a combined plot
                    // holds series from several groups that share X positions.
                    if (CurrentPlt != devPlot && (isFeature && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType == ScatterXAxisType.ItemName
                        || !isFeature && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.OtherXAxisType == ScatterXAxisType.ItemName))
                    {
                        // Names replace the numeric ticks and are rotated so that long names stay
                        // readable.
                        CurrentPlt.Axes.Bottom.SetTicks(seriesXAxisNumbers, seriesNameArray);
                        CurrentPlt.Axes.Bottom.TickLabelStyle.Rotation = -45;
                        CurrentPlt.Axes.Bottom.TickLabelStyle.Alignment = Alignment.MiddleRight;
                    }

                    // Each point gets a text label with its name, anchored by the label's upper
                    // centre at the point.
                    if (ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.IncludeItemLabels)
                    {
                        for (int i = 0; i < seriesNameArray.Length; i++)
                        {
                            var text = CurrentPlt.Add.Text(seriesNameArray[i], seriesXAxisNumbers[i], seriesData[i]);
                            text.LabelAlignment = Alignment.UpperCenter;
                        }
                    }

                    CurrentPlt.XLabel(ScatterXAxis);

                    // Limits are auto-set from raw values only. A single-axis property sets the
                    // flag at once, so later groups keep the first group's limits. For three axes
                    // the flag is set after Z, so X and Y are set in the same build. Example:
                    // values 9.984 and 10.021 at precision 2 give USL 10.02 and LSL 9.98.
                    if (j == 0 && !alreadyAutoSetLimits)//Auto set USL and LSL from the nominal-based data to match what the data had on it
                    {
                        var maxVal = Math.Round(seriesData.Max(), MeasureProSetting.MPSettings.DisplayPrecision);
                        var minVal = Math.Round(seriesData.Min(), MeasureProSetting.MPSettings.DisplayPrecision);
                        if (specificPlotNameAddOn == "")
                        {
                            USL = maxVal;
                            LSL = minVal;
                            alreadyAutoSetLimits = true;
                        }
                        else if (specificPlotNameAddOn == "X")
                        {
                            USLx = maxVal;
                            LSLx = minVal;
                        }
                        else if (specificPlotNameAddOn == "Y")
                        {
                            USLy = maxVal;
                            LSLy = minVal;
                        }
                        else if (specificPlotNameAddOn == "Z")
                        {
                            USLz = maxVal;
                            LSLz = minVal;
                            alreadyAutoSetLimits = true;
                        }
                        // Flat data would give a zero-height Y range, so a band of 0.1 on each
                        // side of the value is set.
                        if (maxVal == minVal)
                            CurrentPlt.Axes.SetLimitsY(minVal - .1, minVal + .1);
                    }
                    // The Y label carries the axis suffix and the angle or length unit.
                    CurrentPlt.YLabel(AddUnitAndAddOnToAxisName(ScatterYAxis, specificPlotNameAddOn));

                    // The combined plot gets its limit lines and graph later, in MakeGraph, once
                    // every group has been added.
                    if (CurrentPlt != devPlot)//We defer adding these lines and data to the combined deviation plot to when all are added
                    {
                        // Raw single-axis series use LSL/USL, raw axis series use their own axis
                        // limits, and deviation series use plus and minus the GDT angle or length
                        // tolerance.
                        double devLSL = LSL, devUSL = USL;
                        int precision = MeasureProSetting.MPSettings.DisplayPrecision;
                        if (j == 1)//Change the data for USL/LSL lines
                        {
                            if (statProp == ReportItemProperty.Angle || statProp == ReportItemProperty.ApexAngle)
                            {
                                devLSL = -UnitsConverter.ConvertAngleToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle);
                                devUSL = UnitsConverter.ConvertAngleToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle);
                            }
                            else
                            {
                                devLSL = -UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                                devUSL = UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                            }
                        }
                        else if (specificPlotNameAddOn == "X")
                        {
                            devLSL = LSLx;
                            devUSL = USLx;
                        }
                        else if (specificPlotNameAddOn == "Y")
                        {
                            devLSL = LSLy;
                            devUSL = USLy;
                        }
                        else if (specificPlotNameAddOn == "Z")
                        {
                            devLSL = LSLz;
                            devUSL = USLz;
                        }

                        // Limit lines follow the raw or deviation setting. Example: at precision 3
                        // a limit of -0.05 is shown as "LSL (-0.050)". The scatter gets a legend
                        // label only when lines are drawn.
                        if (j == 0 && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.PlotLimitLines || j == 1 && ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.PlotLimitLinesDev)
                        {
                            HorizontalLine LSLInDevPlot = CurrentPlt.Add.HorizontalLine(devLSL);
                            LSLInDevPlot.LegendText = "LSL (" + devLSL.ToString("F" + precision.ToString()) + ")";
                            HorizontalLine USLInDevPlot = CurrentPlt.Add.HorizontalLine(devUSL);
                            USLInDevPlot.LegendText = "USL (" + devUSL.ToString("F" + precision.ToString()) + ")";
                            scatter.LegendText = "Measured " + SelectedStatProperty;
                        }
                        CurrentPlt.ShowLegend(ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.PlotLegendLocation);
                        // Example: ScatterTitle "Center" on axis X for deviations gives "Center
                        // [X] (Deviation)".
                        var title = ScatterTitle + (specificPlotNameAddOn.Length == 0 ? "" : " [" + specificPlotNameAddOn + "]") + (j == 0 ? "" : " (Deviation)");
                        ReportGraph graphToBeAdded = new ReportGraph(seriesNameArray.ToList(), seriesData.ToList(), _SelectedStatProp,
                            AddUnitAndAddOnToAxisName(SelectedStatProperty, specificPlotNameAddOn) + (j == 0 ? "" : " (Dev)"), title, CurrentPlt);
                        // Every standalone plot is stored in slot 0, the scatter tab's slot.
                        ReportGraphs[0].Add(graphToBeAdded);
                    }
                    else
                        scatter.LegendText = featureNominalName;

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Make additional plot settings for a scatter plot's combined deviation plot
        /// </summary>
        /// <param name="devPlot"></param>
        /// <returns>The title of the deviation plot</returns>
        private string ScatterPlotDevPlotSettings(Plot devPlot)
        {
            try
            {
                // The lines sit at plus and minus the tolerance, using the angle tolerance for
                // angle properties and the length tolerance otherwise.
                if (ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.PlotLimitLinesDev)
                {
                    ReportItemProperty statProp = _SelectedStatProp;
                    double devLimit = UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                    int precision = MeasureProSetting.MPSettings.DisplayPrecision;
                    if (statProp == ReportItemProperty.Angle || statProp == ReportItemProperty.ApexAngle)
                    {
                        devLimit = UnitsConverter.ConvertAngleToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle);
                    }
                    HorizontalLine LSLInDevPlot = devPlot.Add.HorizontalLine(-devLimit);
                    HorizontalLine USLInDevPlot = devPlot.Add.HorizontalLine(devLimit);
                    // The negative label is built by putting a minus sign before the positive
                    // value's text, so both labels show the same digits.
                    LSLInDevPlot.LegendText = "LSL (-" + devLimit.ToString("F" + precision.ToString()) + ")";
                    USLInDevPlot.LegendText = "USL (" + devLimit.ToString("F" + precision.ToString()) + ")";
                }
                devPlot.ShowLegend(ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.PlotLegendLocation);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The title is returned even after a logged exception, so MakeGraph always has a base
            // title.
            return ScatterTitle;
        }

        /// <summary>
        /// Adds the statistics and/or plot to the report
        /// </summary>
        /// <param name="useActive">Whether to add the tables/plots to the active report or to a new one</param>
        private void AddStatisticsAndGraphToReport(bool useActive)
        {
            try
            {
                // The counter makes every item after the first go to the active report, even when
                // the first went to a new report.
                int index = 0;
                if (SelectedStatTab == 0)
                {
                    // The list is null until that tab has been built once, and nothing is added
                    // then.
                    if (SelectedTableOrPlotIndices[0] == null)
                        return;
                    foreach (int selectedIndex in SelectedTableOrPlotIndices[0])
                    {
                        // Each selected table becomes its own add call, with its statistics cast
                        // to report items.
                        mainWindowM.TreeModel.AddItemsToReport(CalculatedStatistics[selectedIndex].Cast<IReportable>().ToList(), useActive || index > 0);
                        index++;
                    }
                }
                else
                {
                    if (SelectedTableOrPlotIndices[SelectedStatTab] == null)
                        return;
                    foreach (int selectedIndex in SelectedTableOrPlotIndices[SelectedStatTab])
                    {
                        // Graph indices are positions in the tab's graph slot, including the
                        // combined graphs at the end.
                        ReportGraph reportGraph = ReportGraphs[SelectedStatTab - 1][selectedIndex];
                        // Each graph is given its own Plot before it is added to the report.
                        reportGraph.SetGraph(reportGraph.Plot);
                        mainWindowM.TreeModel.AddItemsToReport([reportGraph], useActive || index > 0);
                        index++;
                    }
                }
                // The active report's dialog is opened afterwards, even when nothing was selected.
                mainWindowM.TreeModel.GetReport(mainWindowM.TreeModel.ActiveReportInternalName).OpenReportDialog();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a report item checkbox with the provided name
        /// </summary>
        /// <param name="name">The name of the item on the checkbox</param>
        /// <param name="index">The index to insert the checkbox</param>
        /// <param name="isChecked">Whether to check the checkbox</param>
        private void AddReportItemCheckBox(string name, int? index = null, bool isChecked = false)
        {
            try
            {
                // The handlers capture the name, so a renamed item needs a new checkbox, which the
                // rename handler creates.
                CheckBox reportItemCheckBox = new CheckBox() { ToolTip = Resources.TooltipSelectThisItemForStatisticalAnalysis, Content = name, Margin = new Thickness(5, 5, 5, 0) };
                // Checked and Unchecked are subscribed before IsChecked is set, so an initial true
                // value also records the selection through SelectItem.
                reportItemCheckBox.Checked += (sender, e) => { SelectItem(true, name); };
                reportItemCheckBox.Unchecked += (sender, e) => { SelectItem(false, name); };
                reportItemCheckBox.IsChecked = isChecked;
                // Without an index the box is appended; with one it goes back to the slot a
                // renamed item held.
                if (index == null)
                    ItemsCheckList.Add(reportItemCheckBox);
                else
                    ItemsCheckList.Insert(index.Value, reportItemCheckBox);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Populate the statistical analysis properties required and set the first item as the default selection (if possible)
        /// </summary>
        private void PopulateReportItemPropertiesList()
        {
            try
            {
                // The list is replaced on each type change; with no type chosen it stays empty and
                // the selected property keeps its old value.
                ReportPropertiesItemSource = [];
                if (SelectedReportItemTypeIndex != 0)
                {
                    // Template properties are listed except the position, time, frame, normal and
                    // axis entries, which are not offered for statistics.
                    foreach (ReportItemProperty property in ReportSettingsViewModel.ReportTemplates[_SelectedReportItemType].Keys)
                    {
                        if (property != ReportItemProperty.DevicePosition && property != ReportItemProperty.CreationTime && property != ReportItemProperty.CoordinateFrame && property != ReportItemProperty.Normal && property != ReportItemProperty.Axis)
                            ReportPropertiesItemSource.Add(property.ReportItemPropertyToString());
                    }
                    // Distance is offered for these types as an extra choice; for a feature
                    // nominal it is computed from each paired measured feature to the nominal.
                    if (_SelectedReportItemType == ReportItemType.None || _SelectedReportItemType == ReportItemType.Cylinder || _SelectedReportItemType == ReportItemType.Point || _SelectedReportItemType == ReportItemType.Sphere)
                        ReportPropertiesItemSource.Add(Resources.Distance);
                    // Choosing the first entry runs the SelectedStatProperty setter, which updates
                    // the property enum and the plot titles.
                    SelectedStatProperty = ReportPropertiesItemSource[0];
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Based on the selection/settings when the Make Table Preview/Make Graph button are pressed
        /// Gets all relevant items that will be used for statistical analysis, which are used in the CalculateStatisticsCommand/MakeGraphCommand
        /// </summary>
        /// <returns>The list of applicable items per preview. Nominal to Measured -> Measured to Measured -> Relationship to Relationship</returns>
        private List<List<IReportable>> GetApplicableItemsFromSelection()
        {
            try
            {
                List<List<IReportable>> applicableItems = [];
                // All ticked relationships that are still found in the tree form one group, so
                // they share one table and one plot.
                if (Enum.GetNames(typeof(RelationshipType)).Contains(_SelectedReportItemType.ToString()))
                {
                    List<IReportable> relationshipsPerPreview = [];
                    foreach (string selectedItemName in CurrentItemNames.Keys)
                    {
                        if (CurrentItemNames[selectedItemName])
                        {
                            RelationshipDetails item = mainWindowM.TreeModel.GetRelationship(selectedItemName);
                            if (item != null)
                                relationshipsPerPreview.Add(item);
                        }
                    }
                    if (relationshipsPerPreview.Count > 0)
                        applicableItems.Add(relationshipsPerPreview);
                }
                else if (Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()))
                {
                    // Each ticked nominal with pairs forms its own group, and all ticked measured
                    // features share one group placed where the first was met. Example: ticked M1,
                    // N1, M2 give [[M1, M2], [N1]]. A ticked nominal with no pairs joins no group.
                    int measuredPreviewIndex = -1;
                    foreach (string selectedItemName in CurrentItemNames.Keys)
                    {
                        if (CurrentItemNames[selectedItemName])
                        {
                            APIFeatureBase item = mainWindowM.TreeModel.GetFeature(selectedItemName);
                            if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && item.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                                applicableItems.Add([item]);
                            else if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && measuredPreviewIndex == -1)
                            {
                                measuredPreviewIndex = applicableItems.Count;
                                applicableItems.Add([item]);
                            }
                            else if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                applicableItems[measuredPreviewIndex].Add(item);
                        }
                    }
                }

                // When nothing usable is ticked the user is told so, and an empty list is
                // returned.
                if (applicableItems.Count == 0)
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpNoApplicableItemsWereFoundWithinTheSelectedReportItemsStatisticalAnalysisCanOnlyBeDoneOnMeasuredFeaturesOrRelationships, Resources.PopUpMeasureProStatisticalAnalysisHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetApplicableItemsFromSelection");

                return applicableItems;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // An exception yields an empty list, which callers treat as no data.
            return [];
        }

        /// <summary>
        /// Gets the raw data from the applicable items, along with the names
        /// </summary>
        /// <param name="applicableItems"></param>
        /// <returns>Tuple of: double lists for data(XYZ if Apex is selected)/deviation, list of item name strings,
        /// list of deviation name strings, and the nominal item name if applicable</returns>
        private List<(List<double>[] data, List<string> names, List<double>[] devData, List<string> devNames, string nominalName)> GetDataFromApplicableItems(List<List<IReportable>> applicableItems)
        {
            try
            {
                // An empty input returns quietly, because GetApplicableItemsFromSelection has
                // already shown a message.
                if (applicableItems.Count == 0)
                    return [];
                List<(List<double>[], List<string>, List<double>[], List<string>, string)> dataFromApplicableItems = [];
                ReportItemProperty statProp = _SelectedStatProp;
                // A missing property choice shows a message and returns null, which
                // MakeStatTablePreview treats as nothing to show.
                if (SelectedStatProperty.Length == 0)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectAControlOfTheReportItemTypeToDoStatisticalAnalysisOn, Resources.PopUpMeasureProStatisticalAnalysisHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetDataFromApplicableItems");
                    return null;
                }
                else if (Enum.GetNames(typeof(RelationshipType)).Contains(_SelectedReportItemType.ToString()))
                {
                    foreach (List<IReportable> items in applicableItems)
                    {
                        // Relationships always give one axis of values and one axis of deviations.
                        List<double>[] data = [[]];
                        List<double>[] devData = [[]];
                        List<string> names = [];
                        List<string> devItemNames = [];
                        foreach (RelationshipDetails relationship in items)
                        {
                            // Each relationship is read in the active coordinate frame.
                            RelationshipDetails cameFromRelationship = mainWindowM.TreeModel.ConvertRelationshipToActiveCoordNew(relationship);
                            double? item = GetPropertyFromRelationship(cameFromRelationship, _SelectedReportItemType, statProp);
                            if (item != null)
                            {
                                data[0].Add((double)item);
                                names.Add(cameFromRelationship.DisplayName);
                                // Deviations exist only for distance and angle, and only when a
                                // nominal value is set. Example: value 10.2 against nominal 10
                                // gives about 0.2. Their names are kept separately because they
                                // can be a subset.
                                if (statProp == ReportItemProperty.Distance || statProp == ReportItemProperty.Angle)
                                {
                                    if (cameFromRelationship.Nominal != 0)
                                    {
                                        devData[0].Add((double)item - cameFromRelationship.Nominal);
                                        devItemNames.Add(cameFromRelationship.DisplayName);
                                    }
                                }
                            }
                        }
                        // Groups with no values are dropped, and relationship groups report an
                        // empty nominal name.
                        if (data[0].Count > 0 || devData[0].Count > 0)
                            dataFromApplicableItems.Add((data, names, devData, devItemNames, ""));
                    }
                }
                else if (Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()))
                {
                    foreach (List<IReportable> items in applicableItems)
                    {
                        List<APIFeatureBase> convertedItems = items.Cast<APIFeatureBase>().ToList();
                        List<double>[] data = [[]];
                        List<double>[] devData = [[]];
                        List<string> names = [];

                        // Apex and Center give three lists each, for X, Y and Z.
                        if (statProp == ReportItemProperty.Apex || statProp == ReportItemProperty.Center)
                        {
                            data = [[], [], []];
                            devData = [[], [], []];
                        }
                        // Example for a nominal N1 with measured M1 and M2: Distance gives only
                        // deviation values (each measured feature's distance to N1), RMS gives
                        // only raw values without frame conversion, and every other property gives
                        // both.
                        if (convertedItems.Count == 1 && convertedItems[0].FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && convertedItems[0].CorrespondingNominalOrMeasuredFeatures.Count > 0)//Don't include active CS if the scatter plot uses nominals as the base
                        {
                            if (statProp == ReportItemProperty.Distance)
                            {
                                foreach (APIFeatureBase item in convertedItems[0].CorrespondingNominalOrMeasuredFeatures.Values)
                                {
                                    var prop = GetPropertyFromFeature(item, _SelectedReportItemType, statProp, convertedItems[0]);
                                    if (prop != null)
                                    {
                                        names.Add(item.FeatureDetails.FeatureName);
                                        devData[0].Add(prop[0]);
                                    }
                                }
                            }
                            else if (statProp == ReportItemProperty.RMS)
                            {
                                foreach (APIFeatureBase item in convertedItems[0].CorrespondingNominalOrMeasuredFeatures.Values)
                                {
                                    var prop = GetPropertyFromFeature(item, _SelectedReportItemType, statProp);
                                    if (prop != null)
                                    {
                                        names.Add(item.FeatureDetails.FeatureName);
                                        data[0].Add(prop[0]);
                                    }
                                }
                            }
                            else
                            {
                                // The nominal is read once in the active frame as the reference
                                // for every deviation.
                                APIFeatureBase convertedFromFeature = convertedItems[0].ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                                var nominalProp = GetPropertyFromFeature(convertedFromFeature, _SelectedReportItemType, statProp);
                                // If the nominal gives no value for this property, the whole group
                                // is skipped.
                                if (nominalProp == null)
                                    continue;
                                foreach (APIFeatureBase measuredFeature in convertedItems[0].CorrespondingNominalOrMeasuredFeatures.Values)
                                {
                                    APIFeatureBase convertedToFeature = measuredFeature.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                                    var prop = GetPropertyFromFeature(convertedToFeature, _SelectedReportItemType, statProp);
                                    if (prop != null)
                                    {
                                        names.Add(convertedToFeature.FeatureDetails.FeatureName);
                                        for (int i = 0; i < prop.Count; i++)
                                        {
                                            data[i].Add(prop[i]);
                                            // Deviation is nominal minus measured. Example:
                                            // nominal diameter 10.00 and measured 10.03 give
                                            // -0.03.
                                            devData[i].Add(nominalProp[i] - prop[i]);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Groups that are not nominal give raw values only, read in the active
                            // frame, and their deviation lists stay empty.
                            foreach (APIFeatureBase item in convertedItems)
                            {
                                APIFeatureBase convertedFeature = item.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame);
                                var prop = GetPropertyFromFeature(convertedFeature, _SelectedReportItemType, statProp);
                                if (prop != null)
                                {
                                    names.Add(convertedFeature.FeatureDetails.FeatureName);
                                    for (int i = 0; i < prop.Count; i++)
                                        data[i].Add(prop[i]);
                                }
                            }
                        }
                        // The same name list serves as both names and deviation names. The nominal
                        // name is the first item's name, which MakeGraph compares with the group's
                        // first item to keep them aligned.
                        if (data[0].Count > 0 || devData[0].Count > 0)
                            dataFromApplicableItems.Add((data, names, devData, names, convertedItems[0].FeatureDetails.FeatureName));
                    }
                }
                // The user is told when no group gave usable data, and the empty list is still
                // returned.
                if (dataFromApplicableItems.Count == 0)
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpNoValidDataWasFoundWithinTheSelectedItemsStatisticalAnalysisCanOnlyBeDoneOnMeasuredFeaturesOrRelationships, Resources.PopUpMeasureProStatisticalAnalysisHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetDataFromApplicableItems");
                return dataFromApplicableItems;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the correct feature property
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="itemType"></param>
        /// <param name="property"></param>
        /// <param name="secondFeat"></param>
        /// <returns>A list of properties</returns>
        private List<double> GetPropertyFromFeature(APIFeatureBase feature, ReportItemType itemType, ReportItemProperty property, APIFeatureBase secondFeat = null)
        {
            try
            {
                // The feature's type name must match the requested item type's name; otherwise
                // there is no value.
                if (Enum.GetName(typeof(FeatureType), feature.FeatureDetails.Featuretype) != Enum.GetName(typeof(ReportItemType), itemType))
                    return null;
                // The casts below throw if the feature lacks the needed type or interface; that is
                // logged and gives null. Properties not handled here also give null.
                switch (property)
                {
                    case ReportItemProperty.Apex:
                        ConeFeature cone = (ConeFeature)feature;
                        // Apex gives three values, X, Y and Z, each converted to display length.
                        return [UnitsConverter.ConvertLengthToDisplay(cone.Apex.X), UnitsConverter.ConvertLengthToDisplay(cone.Apex.Y), UnitsConverter.ConvertLengthToDisplay(cone.Apex.Z)];
                    case ReportItemProperty.Center:
                        // Center also gives three values, in the frame of the feature passed in.
                        return [(UnitsConverter.ConvertLengthToDisplay(feature.GetCenter().X)),
                        (UnitsConverter.ConvertLengthToDisplay(feature.GetCenter().Y)),
                        (UnitsConverter.ConvertLengthToDisplay(feature.GetCenter().Z))];
                    case ReportItemProperty.ApexAngle:
                        return [(UnitsConverter.ConvertAngleToDisplay(((ConeFeature)feature).ApexAngle))];
                    case ReportItemProperty.Diameter:
                        // Diameter is twice the radius, converted after doubling.
                        return [(UnitsConverter.ConvertLengthToDisplay(feature.GetRadius() * 2))];
                    case ReportItemProperty.Height:
                        return [(UnitsConverter.ConvertLengthToDisplay(((IHasHeight)feature).Height))];
                    case ReportItemProperty.Length:
                        return [(UnitsConverter.ConvertLengthToDisplay(((IHasLength)feature).Length))];
                    case ReportItemProperty.Width:
                        return [(UnitsConverter.ConvertLengthToDisplay(((IHasWidth)feature).Width))];
                    case ReportItemProperty.DistanceToApex:
                        return [(UnitsConverter.ConvertLengthToDisplay(((ConeFeature)feature).DistanceToApex))];
                    case ReportItemProperty.Distance:
                        // A failed distance calculation falls through to return null, so that item
                        // adds neither a name nor a value.
                        if (feature.DistanceTo(secondFeat, out double distance) == MPError.ErrorCode.MP_TASK_SUCCESS)
                            return [(UnitsConverter.ConvertLengthToDisplay(distance))];
                        // A failed distance falls through to the final return null, so the item
                        // adds neither a name nor a value.
                        break;
                    case ReportItemProperty.RMS:
                        // RMS comes from the feature details, converted as a length.
                        return [(UnitsConverter.ConvertLengthToDisplay(feature.FeatureDetails.RMS))];
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Gets the correct relationship property
        /// </summary>
        /// <param name="relationship"></param>
        /// <param name="itemType"></param>
        /// <param name="property"></param>
        /// <returns>A nullable double member</returns>
        private double? GetPropertyFromRelationship(RelationshipDetails relationship, ReportItemType itemType, ReportItemProperty property)
        {
            try
            {
                // The relationship's type name must match the requested type's name.
                if (Enum.GetName(typeof(RelationshipType), relationship.RelationshipType) != Enum.GetName(typeof(ReportItemType), itemType))
                    return null;

                switch (property)
                {
                    case ReportItemProperty.Distance:
                        // Distance and Angle read the same stored value and differ only in whether
                        // it is converted as a length or an angle.
                        return UnitsConverter.ConvertLengthToDisplay(relationship.value);
                    case ReportItemProperty.Angle:
                        return UnitsConverter.ConvertAngleToDisplay(relationship.value);
                    // The axis properties read the per-axis values, converted as length or angle
                    // to match the property.
                    case ReportItemProperty.XDistance:
                        return UnitsConverter.ConvertLengthToDisplay(relationship.xAxisValue);
                    case ReportItemProperty.XYAngle:
                        return UnitsConverter.ConvertAngleToDisplay(relationship.xAxisValue);
                    case ReportItemProperty.YDistance:
                        return UnitsConverter.ConvertLengthToDisplay(relationship.yAxisValue);
                    case ReportItemProperty.YZAngle:
                        return UnitsConverter.ConvertAngleToDisplay(relationship.yAxisValue);
                    case ReportItemProperty.ZDistance:
                        return UnitsConverter.ConvertLengthToDisplay(relationship.zAxisValue);
                    case ReportItemProperty.XZAngle:
                        return UnitsConverter.ConvertAngleToDisplay(relationship.zAxisValue);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Calculates statistics from the provided data. The statistics calculated depend on which boolean members are true.
        /// </summary>
        /// <param name="data">The data that the statistics are calculated from</param>
        /// <param name="names">The names of the items used in the statistics</param>
        /// <param name="property">The property of the data being analyzed</param>
        /// <param name="controlName">The name to give the control image</param>
        /// <param name="nominalName">The name to report as the nominal item</param>
        /// <param name="specificPropertyIndex">Used in the case of Apex to see which axis the stat preview is being generated for (-1 = all axis/unused, 0 = X, 1 = Y, 2 = Z)</param>
        /// <returns>All of the calculated statistics</returns>
        private List<Statistics> CalculateStatistics(List<double> data, List<string> names, ReportItemProperty property, string controlName, string nominalName = null, int specificPropertyIndex = -1)
        {
            try
            {
                // Empty data gives an empty list rather than null, so the caller skips this table
                // but goes on with the rest.
                if (data.Count == 0)
                    return [];

                // User limits are the default; the block below swaps in tolerance limits for
                // deviation data.
                double lsl = LSL;
                double usl = USL;
                // A nominal name marks deviation data, which is judged against plus and minus the
                // GDT tolerance (angle for angle properties, length otherwise) rather than the user limits.
                if (nominalName != null)
                {
                    //Use these units for GDTTolerance
                    lsl = -UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                    usl = UnitsConverter.ConvertLengthToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength);
                    if (property == ReportItemProperty.Angle || property == ReportItemProperty.ApexAngle)
                    {
                        lsl = -UnitsConverter.ConvertAngleToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle);
                        usl = UnitsConverter.ConvertAngleToDisplay(MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle);
                    }
                }
                else if (specificPropertyIndex != -1)
                {
                    // Three-axis raw data uses the limits of its axis: 0 for X, 1 for Y, 2 for Z.
                    switch (specificPropertyIndex)
                    {
                        case 0:
                            lsl = LSLx;
                            usl = USLx;
                            break;
                        case 1:
                            lsl = LSLy;
                            usl = USLy;
                            break;
                        case 2:
                            lsl = LSLz;
                            usl = USLz;
                            break;
                    }
                }

                // Despite its name, this is true once at least one statistic type is selected.
                bool noStatsError = false;//Checking to see if any statistics are selected to report
                List<Statistics> stats = [];

                // The position of each flag is cast to StatisticsType, so this order must match
                // the enum. Example: SelectedMean, at position 3, produces StatisticsType value 3.
                List<bool> statTypes = [SelectedNumItems, SelectedPercentOutTol, SelectedPercentWithinTol, SelectedMean, SelectedMin, SelectedMax,
            SelectedRange, SelectedStdDev, SelectedCp, SelectedCpk, SelectedPp, SelectedPpk, SelectedCm, SelectedCmk];

                for (int i = 0; i < statTypes.Count; i++)
                {
                    if (statTypes[i])
                    {
                        noStatsError = true;
                        var stat = new Statistics(names, property, controlName, (StatisticsType)i, data, lsl, usl, nominalName);
                        // A NaN result aborts this table: the user is told which statistic and
                        // items failed, and an empty list is returned.
                        if (double.IsNaN(stat.Value))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpAnErrorOccurredWhileCalculatingTheStatistics + $" {((StatisticsType)i).ToEnumString()}" +
                                $" for the item(s) [{string.Join(", ", names)}].", Resources.PopUpMeasureProStatisticalAnalysisHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "CalculateStatistics");
                            return [];
                        }
                        stats.Add(stat);
                    }
                }

                // No selected statistic types give null, which makes MakeStatTablePreview stop
                // entirely.
                if (!noStatsError)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpNoStatisticsTypesWereSelected, Resources.PopUpMeasureProStatisticalAnalysisHandle,
                       MessageBoxButton.OK, MessageBoxImage.Hand, false, "CalculateStatistics");
                    return null;
                }
                return stats;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Append the the list of calculated statistics to StatTablePreview
        /// </summary>
        /// <param name="stats">List of calculated statistics to be added</param>
        private void AppendStatTableToPreview(List<Statistics> stats)
        {
            try
            {
                // A two-row grid holds the description text and, below it, the statistic rows.
                Grid statTable = new Grid();
                statTable.Margin = new Thickness(5);
                statTable.RowDefinitions.Add(new RowDefinition());
                statTable.RowDefinitions.Add(new RowDefinition());
                TextBlock titleTextBlock = new TextBlock() { TextWrapping = TextWrapping.Wrap };
                // The header uses the first statistic's names, nominal, control and limits, since
                // all statistics in one call share them.
                titleTextBlock.Text += "Report Items: " + string.Join(", ", stats[0].ItemNames);
                titleTextBlock.Text += stats[0].NominalItem != null && stats[0].NominalItem.Length > 0 ? "\nNominal Item: " + stats[0].NominalItem : "";
                titleTextBlock.Text += $"\nControl: " + stats[0].ControlName;
                // Example: at precision 3, limits -0.05 and 0.05 are shown as "-0.050 - 0.050".
                titleTextBlock.Text += $"\nSpecification Limits: {stats[0].LSL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString())} - {stats[0].USL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString())}";
                // Deviation tables are flagged whenever a nominal name is present, even an empty
                // one, while the nominal line above needs a non-empty name.
                titleTextBlock.Text += stats[0].NominalItem != null ? "\nDeviation Statistics" : "";
                statTable.Children.Add(titleTextBlock);
                Grid.SetRow(titleTextBlock, 0);
                StackPanel stackPanelWithAllStats = new StackPanel();
                Grid gridWithHeader = new Grid();
                gridWithHeader.ColumnDefinitions.Add(new ColumnDefinition());
                gridWithHeader.ColumnDefinitions.Add(new ColumnDefinition());
                gridWithHeader.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });

                // The header row has fixed labels and a fixed height from Constants.
                gridWithHeader.AddLabelToGrid("Statistic Type", 0, 0, true, true);
                gridWithHeader.AddLabelToGrid("Value", 0, 1, true, true);

                stackPanelWithAllStats.Children.Add(gridWithHeader);
                foreach (Statistics stat in stats)
                    stackPanelWithAllStats.Children.Add(stat.AllToReportGridAndHtml(true).Item1);
                statTable.Children.Add(stackPanelWithAllStats);
                Grid.SetRow(stackPanelWithAllStats, 1);
                // The panel and its statistics are appended together at the end, so both lists
                // stay the same length and share indices.
                StatTablePreview.Add(statTable);
                CalculatedStatistics.Add(stats);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// For when the active coordinate system changes or any of the report items changes the name
        /// </summary>
        private void RebuildTablesAndPlots()
        {
            try
            {
                // Tables are rebuilt only if a preview already exists, so tree events do not
                // create tables the user never asked for.
                if (StatTablePreview != null && StatTablePreview.Count > 0)
                    MakeStatTablePreview();
                // Each graph tab whose slot has been built is rebuilt, and slot i belongs to tab i
                // + 1.
                for (int i = 0; i < ReportGraphs.Length; i++)
                {
                    if (ReportGraphs[i] != null)
                        MakeGraph(i + 1);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Y axis label formatter for the displayed precision
        /// </summary>
        /// <param name="position">Y label position</param>
        /// <returns></returns>
        static string YAxisFormatter(double position)
        {
            try
            {
                // Whole numbers are printed as they are; other values are rounded to the display
                // precision. Example: 2.345678 at precision 3 gives "2.346".
                if ((int)position == position)
                    return position.ToString();
                return Math.Round(position, MeasureProSetting.MPSettings.DisplayPrecision).ToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return position.ToString();
        }

        /// <summary>
        /// Adds the selected unit to the axis name
        /// </summary>
        /// <param name="axisNameBase">The title of the axis without any units added</param>
        /// <param name="specificPlotNameAddOn">Used for XYZ/Apex</param>
        /// <returns></returns>
        private string AddUnitAndAddOnToAxisName(string axisNameBase, string specificPlotNameAddOn = "")
        {
            try
            {
                // Example: base "Center" with add-on "X" gives "Center X" followed by the unit in
                // parentheses.
                axisNameBase += specificPlotNameAddOn.Length == 0 ? "" : " " + specificPlotNameAddOn;
                // Angle properties take the angle unit and every other property takes the length
                // unit.
                if (_SelectedStatProp == ReportItemProperty.Angle || _SelectedStatProp == ReportItemProperty.ApexAngle)
                    axisNameBase += " (" + MeasureProSetting.MPSettings.AngleUnit.ToEnumString() + ")";
                else
                    axisNameBase += " (" + MeasureProSetting.MPSettings.LengthUnit.ToEnumString() + ")";
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // After an exception, the text built so far is returned.
            return axisNameBase;
        }

        /// <summary>
        /// Auto names the graph title and axis to what is most applicable given the context of the input item
        /// </summary>
        private void AutoNamePlotTitleAndAxes()
        {
            try
            {
                // The Y axis always takes the selected property's name.
                ScatterYAxis = SelectedStatProperty;
                if (Enum.GetNames(typeof(FeatureType)).Contains(_SelectedReportItemType.ToString()))
                {
                    switch (ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType)
                    {
                        case ScatterXAxisType.ItemName:
                            ScatterXAxis = Resources.ReportItemName;
                            break;
                        case ScatterXAxisType.ItemNumber:
                            ScatterXAxis = Resources.ReportItemNumber;
                            break;
                        case ScatterXAxisType.CreationTime:
                            ScatterXAxis = Resources.ReportCreationTime;
                            break;
                    }
                    // Feature plots against creation time get a title that pairs the creation time
                    // with the property; other feature plots use the property alone.
                    if (ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.FeatureXAxisType == ScatterXAxisType.CreationTime)
                        ScatterTitle = Resources.ReportCreationTime + " vs " + SelectedStatProperty;
                    else
                        ScatterTitle = SelectedStatProperty;
                }
                else
                {
                    switch (ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.OtherXAxisType)
                    {
                        case ScatterXAxisType.ItemName:
                            ScatterXAxis = Resources.ReportItemName;
                            break;
                        case ScatterXAxisType.ItemNumber:
                            ScatterXAxis = Resources.ReportItemNumber;
                            break;
                        case ScatterXAxisType.CreationTime:
                            ScatterXAxis = Resources.ReportCreationTime;
                            break;
                    }
                    // The X label finally set for non-feature types is the display string of the
                    // other X axis type.
                    ScatterXAxis = ReportSettingsViewModel.ReportGraphSettings.ScatterSettings.OtherXAxisType.ToEnumString();
                    ScatterTitle = SelectedStatProperty;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion


        #region Public fields and properties


        private ObservableCollection<string> _ReportItemTypesItemSource;
        /// <summary>
        /// Choices shown in the type selector, with a blank first entry for no type.
        /// </summary>
        public ObservableCollection<string> ReportItemTypesItemSource
        {
            get => _ReportItemTypesItemSource;
            set
            {
                _ReportItemTypesItemSource = value;
                RaisedPropertyChanged(nameof(ReportItemTypesItemSource));
            }
        }

        private ReportItemType _SelectedReportItemType;
        private int _SelectedReportItemTypeIndex;
        public int SelectedReportItemTypeIndex
        {
            get => _SelectedReportItemTypeIndex;
            set
            {
                // Handlers are swapped using the old index before the field changes, so the old
                // type's handlers are the ones detached.
                AdjustTreeEventHandlers(ReportItemTypesItemSource[_SelectedReportItemTypeIndex], ReportItemTypesItemSource[value]);
                _SelectedReportItemTypeIndex = value;
                // The index is offset by one for the blank entry before it is cast to
                // ReportItemType.
                _SelectedReportItemType = (ReportItemType)(value - 1);
                // Titles are set first; PopulateReportItemPropertiesList then chooses a property,
                // whose setter renames the titles again with that property.
                AutoNamePlotTitleAndAxes();
                MakeItemsCheckList();
                PopulateReportItemPropertiesList();
                RaisedPropertyChanged(nameof(SelectedReportItemTypeIndex));
            }
        }

        private bool _SelectAllReportItems;
        /// <summary>
        /// Setting this ticks or unticks every checkbox, and their events update the selection
        /// dictionary.
        /// </summary>
        public bool SelectAllReportItems
        {
            get => _SelectAllReportItems;
            set
            {
                _SelectAllReportItems = value;
                SelectAllItemsFunc(value);
                RaisedPropertyChanged(nameof(SelectAllReportItems));
            }
        }

        private int _SelectedStatTab;
        /// <summary>
        /// Tab 0 is the table preview and tab 1 the scatter graphs. The value indexes
        /// SelectedTableOrPlotIndices directly and ReportGraphs after subtracting one.
        /// </summary>
        public int SelectedStatTab
        {
            get => _SelectedStatTab;
            set
            {
                _SelectedStatTab = value;
                RaisedPropertyChanged(nameof(SelectedStatTab));
            }
        }

        private ObservableCollection<string> _ReportPropertiesItemSource;
        /// <summary>
        /// Property choices for the chosen type, rebuilt by PopulateReportItemPropertiesList.
        /// </summary>
        public ObservableCollection<string> ReportPropertiesItemSource
        {
            get => _ReportPropertiesItemSource;
            set
            {
                _ReportPropertiesItemSource = value;
                RaisedPropertyChanged(nameof(ReportPropertiesItemSource));
            }
        }

        private ReportItemProperty _SelectedStatProp;
        private string _SelectedStatProperty;
        /// <summary>
        /// Holds the display string; the enum parsed from it drives all data reading.
        /// </summary>
        public string SelectedStatProperty
        {
            get => _SelectedStatProperty;
            set
            {
                _SelectedStatProperty = value;
                _SelectedStatProp = value.ToReportItemPropertyFromString();
                // A new property clears the auto-limit flag, so limits are derived again from the
                // new values.
                alreadyAutoSetLimits = false;
                AutoNamePlotTitleAndAxes();
                RaisedPropertyChanged(nameof(SelectedStatProperty));
            }
        }

        private double _LSL; //Lower Specification Limit
        /// <summary>
        /// Lower limit for single-axis raw data in tables and plot lines; the first scatter build
        /// may overwrite it with the data minimum.
        /// </summary>
        public double LSL
        {
            get => _LSL;
            set
            {
                _LSL = value;
                RaisedPropertyChanged(nameof(LSL));
            }
        }

        private double _USL; //Upper Specification Limit
        /// <summary>
        /// Upper limit for single-axis raw data; the first scatter build may overwrite it with the
        /// data maximum.
        /// </summary>
        public double USL
        {
            get => _USL;
            set
            {
                _USL = value;
                RaisedPropertyChanged(nameof(USL));
            }
        }

        private double _LSLx;
        /// <summary>
        /// Lower X axis limit for Apex and Center raw data.
        /// </summary>
        public double LSLx
        {
            get => _LSLx;
            set
            {
                _LSLx = value;
                RaisedPropertyChanged(nameof(LSLx));
            }
        }

        private double _USLx;
        /// <summary>
        /// Upper X axis limit for Apex and Center raw data.
        /// </summary>
        public double USLx
        {
            get => _USLx;
            set
            {
                _USLx = value;
                RaisedPropertyChanged(nameof(USLx));
            }
        }

        private double _LSLy;
        /// <summary>
        /// Lower Y axis limit for Apex and Center raw data.
        /// </summary>
        public double LSLy
        {
            get => _LSLy;
            set
            {
                _LSLy = value;
                RaisedPropertyChanged(nameof(LSLy));
            }
        }

        private double _USLy;
        /// <summary>
        /// Upper Y axis limit for Apex and Center raw data.
        /// </summary>
        public double USLy
        {
            get => _USLy;
            set
            {
                _USLy = value;
                RaisedPropertyChanged(nameof(USLy));
            }
        }

        private double _LSLz;
        /// <summary>
        /// Lower Z axis limit for Apex and Center raw data.
        /// </summary>
        public double LSLz
        {
            get => _LSLz;
            set
            {
                _LSLz = value;
                RaisedPropertyChanged(nameof(LSLz));
            }
        }

        private double _USLz;
        /// <summary>
        /// Upper Z axis limit; setting it automatically also ends auto-limit setting for that
        /// build.
        /// </summary>
        public double USLz
        {
            get => _USLz;
            set
            {
                _USLz = value;
                RaisedPropertyChanged(nameof(USLz));
            }
        }

        private string _ScatterTitle;
        /// <summary>
        /// Base title for scatter plots; axis and deviation suffixes are added per plot.
        /// </summary>
        public string ScatterTitle
        {
            get => _ScatterTitle;
            set
            {
                _ScatterTitle = value;
                RaisedPropertyChanged(nameof(ScatterTitle));
            }
        }

        private string _ScatterXAxis;
        /// <summary>
        /// X axis label for scatter plots, set by AutoNamePlotTitleAndAxes.
        /// </summary>
        public string ScatterXAxis
        {
            get => _ScatterXAxis;
            set
            {
                _ScatterXAxis = value;
                RaisedPropertyChanged(nameof(ScatterXAxis));
            }
        }

        private string _ScatterYAxis;
        /// <summary>
        /// Base Y axis label; the axis suffix and unit are added per plot.
        /// </summary>
        public string ScatterYAxis
        {
            get => _ScatterYAxis;
            set
            {
                _ScatterYAxis = value;
                RaisedPropertyChanged(nameof(ScatterYAxis));
            }
        }

        private bool _SelectedNumItems;
        /// <summary>
        /// This flag and the ones below are read in a fixed order by CalculateStatistics, and each
        /// position becomes a StatisticsType.
        /// </summary>
        public bool SelectedNumItems
        {
            get => _SelectedNumItems;
            set
            {
                _SelectedNumItems = value;
                RaisedPropertyChanged(nameof(SelectedNumItems));
            }
        }

        private bool _SelectedPercentOutTol;
        public bool SelectedPercentOutTol
        {
            get => _SelectedPercentOutTol;
            set
            {
                _SelectedPercentOutTol = value;
                RaisedPropertyChanged(nameof(SelectedPercentOutTol));
            }
        }

        private bool _SelectedPercentWithinTol;
        public bool SelectedPercentWithinTol
        {
            get => _SelectedPercentWithinTol;
            set
            {
                _SelectedPercentWithinTol = value;
                RaisedPropertyChanged(nameof(SelectedPercentWithinTol));
            }
        }

        private bool _SelectedMean;
        public bool SelectedMean
        {
            get => _SelectedMean;
            set
            {
                _SelectedMean = value;
                RaisedPropertyChanged(nameof(SelectedMean));
            }
        }

        private bool _SelectedMin;
        public bool SelectedMin
        {
            get => _SelectedMin;
            set
            {
                _SelectedMin = value;
                RaisedPropertyChanged(nameof(SelectedMin));
            }
        }

        private bool _SelectedMax;
        public bool SelectedMax
        {
            get => _SelectedMax;
            set
            {
                _SelectedMax = value;
                RaisedPropertyChanged(nameof(SelectedMax));
            }
        }

        private bool _SelectedRange;
        public bool SelectedRange
        {
            get => _SelectedRange;
            set
            {
                _SelectedRange = value;
                RaisedPropertyChanged(nameof(SelectedRange));
            }
        }

        private bool _SelectedStdDev;
        public bool SelectedStdDev
        {
            get => _SelectedStdDev;
            set
            {
                _SelectedStdDev = value;
                RaisedPropertyChanged(nameof(SelectedStdDev));
            }
        }

        private bool _SelectedCp;
        public bool SelectedCp
        {
            get => _SelectedCp;
            set
            {
                _SelectedCp = value;
                RaisedPropertyChanged(nameof(SelectedCp));
            }
        }

        private bool _SelectedCpk;
        public bool SelectedCpk
        {
            get => _SelectedCpk;
            set
            {
                _SelectedCpk = value;
                RaisedPropertyChanged(nameof(SelectedCpk));
            }
        }

        private bool _SelectedPp;
        public bool SelectedPp
        {
            get => _SelectedPp;
            set
            {
                _SelectedPp = value;
                RaisedPropertyChanged(nameof(SelectedPp));
            }
        }

        private bool _SelectedPpk;
        public bool SelectedPpk
        {
            get => _SelectedPpk;
            set
            {
                _SelectedPpk = value;
                RaisedPropertyChanged(nameof(SelectedPpk));
            }
        }

        private bool _SelectedCm;
        public bool SelectedCm
        {
            get => _SelectedCm;
            set
            {
                _SelectedCm = value;
                RaisedPropertyChanged(nameof(SelectedCm));
            }
        }

        private bool _SelectedCmk;
        public bool SelectedCmk
        {
            get => _SelectedCmk;
            set
            {
                _SelectedCmk = value;
                RaisedPropertyChanged(nameof(SelectedCmk));
            }
        }


        #endregion

        #region Commands

        /// <summary>
        /// Command to generate a statistics table preview
        /// </summary>
        [NonSerialized]
        private DelegateCommand _MakeTablePreviewCommand;
        /// <summary>
        /// Exposes the table preview command for binding.
        /// </summary>
        public ICommand MakeTablePreviewCommand => _MakeTablePreviewCommand;

        /// <summary>
        /// Command to generate a statistics graph preview
        /// </summary>
        [NonSerialized]
        private DelegateCommand _MakeGraphCommand;
        /// <summary>
        /// Exposes the graph command for binding; it always builds the selected tab.
        /// </summary>
        public ICommand MakeGraphCommand => _MakeGraphCommand;

        /// <summary>
        /// Command to open the window for report graph settings
        /// </summary>
        [NonSerialized]
        private DelegateCommand _OpenPlotSettingsCommand;
        /// <summary>
        /// Exposes the settings dialog command for binding.
        /// </summary>
        public ICommand OpenPlotSettingsCommand => _OpenPlotSettingsCommand;

        /// <summary>
        /// Command to add statistics and graph to report
        /// </summary>
        [NonSerialized]
        private DelegateCommand _AddStatisticsToNewReportCommand;
        /// <summary>
        /// Exposes the new-report command for binding.
        /// </summary>
        public ICommand AddStatisticsToNewReportCommand => _AddStatisticsToNewReportCommand;

        /// <summary>
        /// Like the command above, but it adds every selected item to the active report.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _AddStatisticsToActiveReportCommand;
        public ICommand AddStatisticsToActiveReportCommand => _AddStatisticsToActiveReportCommand;

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// The field target puts the attribute on the compiler-generated backing field of the
        /// event.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method to raised property changed event
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional call does nothing when no listener is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
