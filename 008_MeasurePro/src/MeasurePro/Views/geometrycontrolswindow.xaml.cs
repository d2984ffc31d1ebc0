/*
 * Builds tables of geometry control values for a list of features or relationships and puts them
 * in the GeometryControlsPanel. DisplayFeatures and DisplayRelationships each clear the panel
 * first. For one item they build a detailed five-column table of control, nominal, measured,
 * tolerance and deviation. For several items they build one summary grid per feature or
 * relationship type. Row and column order comes from the view model's GeometryControlsOrder, keyed
 * by the ReportItemType whose name matches the feature or relationship type. Values come from
 * GenerateGeometryControlProperties dictionaries, and each method logs exceptions instead of
 * passing them to the caller.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;



namespace MeasurePro.Views;

/// <summary>
/// Interaction logic for GeometryControlsWindow.xaml
/// </summary>
public partial class GeometryControlsWindow : UserControl
{
    /// <summary>
    /// Model passed in by the caller; it is handed to the view model and not used directly
    /// elsewhere in this class.
    /// </summary>
    private MainWindowM MainWindowModel { get; }
    /// <summary>
    /// Serves as the DataContext and supplies GeometryControlsOrder, the per-type property order
    /// that all three table builders read.
    /// </summary>
    private GeometryControlsViewModel GeometryControlsViewModel { get; }


    /// <summary>
    /// Public constructor for GeometryControlsWindow
    /// </summary>
    /// <param name="main_window"></param>
    public GeometryControlsWindow(MainWindowM main_window)
    {
        // Any exception during setup is logged here and not rethrown to whoever creates the
        // control.
        try
        {
            InitializeComponent();
            MainWindowModel = main_window;
            InitializeComponent();
            // The view model is created before it is assigned as DataContext, so XAML bindings
            // resolve against a fully built instance.
            GeometryControlsViewModel = new GeometryControlsViewModel(MainWindowModel);
            this.DataContext = GeometryControlsViewModel;
        }

        catch (Exception e)
        {
            // Message and stack trace go to separate log entries, the same pattern every catch
            // block in this class uses.
            LogError.logger.Error("Exception Message: " + e.Message);
            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Function to display selected features in the controls panel
    /// </summary>
    /// <param name="features"></param>
    public void DisplayFeatures(List<APIFeatureBase> features)
    {
        try
        {
            // Clearing first makes each call replace the previous display, and it leaves an empty
            // panel when the list is empty.
            GeometryControlsPanel.Children.Clear();
            if (features.Count == 0) return;
            // A single feature gets the detailed table; more than one goes to the grouped summary
            // grids below.
            if (features.Count == 1)
            {
                Label LabelText = MeasureProUtilities.MakeLabel(Properties.Resources.DialougeFeatureName +": "+ features[0].FeatureDetails.FeatureName, new Thickness(0), true);
                GeometryControlsPanel.Children.Add(LabelText);
                // Which of these is filled depends on the feature's type: a nominal feature
                // supplies its own nominal values, and a measured feature borrows them from its
                // first partner.
                Dictionary<ReportItemProperty, List<double>> nominalProperties = null;
                List<string> measuredNames = null;
                // For a nominal feature, the name of each linked measured feature is collected so
                // that one table is drawn per measured partner.
                if (features[0].FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                {
                    nominalProperties = features[0].GenerateGeometryControlProperties();
                    if (features[0].CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        measuredNames = new List<string>();
                        foreach (APIFeatureBase fb in features[0].CorrespondingNominalOrMeasuredFeatures.Values)
                            measuredNames.Add(fb.FeatureDetails.FeatureName);
                    }
                }
                else
                {
                    // A measured feature lists only its own name, so the loop below runs exactly
                    // once for it.
                    measuredNames = [features[0].FeatureDetails.FeatureName];
                    if (features[0].CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        nominalProperties = features[0].CorrespondingNominalOrMeasuredFeatures.First().Value.GenerateGeometryControlProperties();
                }


                // This is null only for a nominal feature with no linked measured features.
                if (measuredNames != null)
                {
                    foreach (string measuredName in measuredNames) //usually only one
                    {
                        Dictionary<ReportItemProperty, List<double>> measuredProperties;
                        // With no partners, the feature's own values fill the measured column, and
                        // no partner label is added.
                        if (features[0].CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            if (features[0].FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                            {
                                // The partner dictionary is indexed by the partner's FeatureName,
                                // so this relies on its keys being those names; a mismatch throws
                                // and is logged by the outer catch.
                                measuredProperties = features[0].CorrespondingNominalOrMeasuredFeatures[measuredName].GenerateGeometryControlProperties();
                                LabelText = MeasureProUtilities.MakeLabel(Properties.Resources.MeasuredFeature + ": " + measuredName, new Thickness(0), true);
                                GeometryControlsPanel.Children.Add(LabelText);
                            }
                            else
                            {
                                // For a measured feature its own values are the measured ones, and
                                // the label names the nominal partner that supplied the nominal
                                // column.
                                measuredProperties = features[0].GenerateGeometryControlProperties();
                                LabelText = MeasureProUtilities.MakeLabel(Properties.Resources.NominalFeature + ": " + features[0].CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName, new Thickness(0), true);
                                GeometryControlsPanel.Children.Add(LabelText);
                            }
                        }
                        else measuredProperties = features[0].GenerateGeometryControlProperties();

                        // Each table is preceded by the partner label added just above it, so a
                        // nominal feature with two measured partners yields two label and table
                        // pairs.
                        AddSingleFeatureTableToPanel(features[0], nominalProperties, measuredProperties);
                    }
                }
                else
                {
                    // A nominal feature without partners gets blank measured cells and "NA"
                    // tolerance and deviation, because measuredVals defaults to null.
                    AddSingleFeatureTableToPanel(features[0], nominalProperties);
                }
            }
            else //grouped features
            {
                // Keyed by the feature type of the first feature in each group; partners are filed
                // under that same key.
                Dictionary<FeatureType, List<APIFeatureBase>> groupedFeatures = new Dictionary<FeatureType, List<APIFeatureBase>>();
                // The loop consumes the list passed in by removing items until none remain, so the
                // caller's list is empty afterwards.
                while (features.Count > 0)
                {
                    APIFeatureBase feat = features[0];
                    List<APIFeatureBase> groupedList = new List<APIFeatureBase>() { feat };
                    if (feat.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        // A measured feature is paired with its single nominal partner only when
                        // that partner is also in the selection.
                        if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            //since value list will have count of 1 (from 1 nominal to 1 measured)
                            int foundIndex = features.FindIndex(feature => feature.FeatureDetails.FeatureName == feat.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName);
                            //remove from list so that no duplicates are added to groups
                            if (foundIndex > -1)
                            {
                                // Removing the partner keeps it from forming a group of its own;
                                // when the partner sits after index 0, feat stays at index 0 for
                                // the final RemoveAt.
                                features.RemoveAt(foundIndex);
                                // The order is nominal first, then measured, which fixes their row
                                // order in the summary grid.
                                groupedList = new List<APIFeatureBase>() { feat.CorrespondingNominalOrMeasuredFeatures.First().Value, feat };
                            }
                        }
                        else if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                        {
                            // Each measured partner of a nominal feature that is also selected is
                            // moved into this group after the nominal; partners that are not
                            // selected are ignored.
                            foreach (APIFeatureBase meaFeat in feat.CorrespondingNominalOrMeasuredFeatures.Values)
                            {
                                int foundIndex = features.FindIndex(q => q.FeatureDetails.FeatureName == meaFeat.FeatureDetails.FeatureName);
                                //remove from list so that no duplicates are added to groups
                                if (foundIndex > -1)
                                {
                                    features.RemoveAt(foundIndex);
                                    groupedList.Add(meaFeat);
                                }
                            }
                        }
                    }
                    // Groups of the same type are concatenated; for example, selecting two planes
                    // and one cylinder yields two grids, one of them with two plane rows.
                    if (groupedFeatures.ContainsKey(feat.FeatureDetails.Featuretype)) groupedFeatures[feat.FeatureDetails.Featuretype].AddRange(groupedList);
                    else groupedFeatures[feat.FeatureDetails.Featuretype] = groupedList;
                    // This removes feat itself, which ends each iteration.
                    features.RemoveAt(0);
                }

                foreach (FeatureType ft in groupedFeatures.Keys)
                {
                    // One grid per feature type; the 5-unit bottom margin separates consecutive
                    // grids.
                    Grid FeatGrid = new Grid
                    {
                        Margin = new Thickness(0, 0, 0, 5)
                    };
                    FeatGrid.RowDefinitions.Add(new RowDefinition());
                    FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    // Column 0 holds the header in row 0 and then one feature name per row.
                    MeasureProUtilities.AddLabelToGrid(FeatGrid, Properties.Resources.DialougeFeatureName, 0, 0, true, true);
                    List<Dictionary<ReportItemProperty, List<double>>> allProperties = new List<Dictionary<ReportItemProperty, List<double>>>();
                    // count is the grid row for the current feature; row 0 is reserved for
                    // headers.
                    int count = 1;
                    // The RMS column is shown only if at least one feature in the group is
                    // measured.
                    bool checkForRMS = false;
                    foreach (APIFeatureBase feature in groupedFeatures[ft])
                    {
                        allProperties.Add(feature.GenerateGeometryControlProperties());
                        FeatGrid.RowDefinitions.Add(new RowDefinition());
                        MeasureProUtilities.AddLabelToGrid(FeatGrid, feature.FeatureDetails.FeatureName, count, 0, true, true);
                        if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured) checkForRMS = true;
                        count++;
                    }
                    // The feature type's enum name is converted to a ReportItemType so the
                    // per-type property order can be looked up.
                    ReportItemType reportItemType = MeasureProUtilities.ToEnumByName<ReportItemType>(ft.ToString());
                    var properties = GeometryControlsViewModel.GeometryControlsOrder[reportItemType];
                    int colCount = 1;
                    foreach (ReportItemProperty property in properties)
                    {
                        string propertyName = MeasureProUtilities.ReportItemPropertyToString(property);
                        // The first feature's value count sets the layout for the whole group; for
                        // example, a 3-value Vertex adds columns colCount to colCount+2 and then
                        // advances colCount by 3.
                        if (allProperties[0][property].Count == 3)
                        {
                            //add 3 columns 
                            string[] axes = new string[3];
                            // Only these four properties get axis letters; any other three-valued
                            // property keeps null entries, and its headers become the name
                            // followed by a space.
                            if (property == ReportItemProperty.Vertex || property == ReportItemProperty.Apex) axes = ["X", "Y", "Z"];
                            else if (property == ReportItemProperty.Normal || property == ReportItemProperty.Axis) axes = ["I", "J", "K"];
                            for (int i = 0; i < 3; i++)
                            {
                                FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                                MeasureProUtilities.AddLabelToGrid(FeatGrid, propertyName + " " + axes[i], 0, colCount + i, true, true);
                            }
                            // count is reset so that each column's values start again at the first
                            // feature row.
                            count = 1;
                            for (int i = 0; i < allProperties.Count; i++)
                            {
                                List<double> vals = allProperties[i][property];
                                MeasureProUtilities.AddAndConvertLabelToGrid(FeatGrid, vals[0], count, colCount, true);
                                MeasureProUtilities.AddAndConvertLabelToGrid(FeatGrid, vals[1], count, colCount + 1, true);
                                MeasureProUtilities.AddAndConvertLabelToGrid(FeatGrid, vals[2], count, colCount + 2, true);
                                count++;
                            }
                            colCount += 3;
                        }
                        else if (property != ReportItemProperty.RMS || checkForRMS)
                        {
                            // Single-valued properties take one column; RMS is skipped when no
                            // measured feature is in the group.
                            FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                            MeasureProUtilities.AddLabelToGrid(FeatGrid, propertyName, 0, colCount, true, true);
                            count = 1;
                            for (int i = 0; i < allProperties.Count; i++)
                            {
                                // ApexAngle is converted with the angle unit and every other
                                // property with the length unit; only the first value of each list
                                // is shown.
                                if (property == ReportItemProperty.ApexAngle) MeasureProUtilities.AddLabelToGrid(FeatGrid, UnitsConverter.ConvertToSelectedAngleUnitAndToString(allProperties[i][property][0]), count, colCount, true);
                                else MeasureProUtilities.AddLabelToGrid(FeatGrid, UnitsConverter.ConvertToSelectedLengthUnitAndToString(allProperties[i][property][0]), count, colCount, true);
                                count++;
                            }
                            colCount++;
                        }
                    }
                    // The grid is added only after all its columns are filled, so grids appear in
                    // the order the dictionary yields its keys.
                    GeometryControlsPanel.Children.Add(FeatGrid);
                }
            }
        }
        catch (Exception e)
        {
            LogError.logger.Error("Exception Message: " + e.Message);
            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Add a single feature to a table, can be nominal or measured
    /// </summary>
    /// <param name="nominalVals"></param>
    /// <param name="measuredVals"></param>
    private void AddSingleFeatureTableToPanel(APIFeatureBase feature, Dictionary<ReportItemProperty, List<double>> nominalVals, Dictionary<ReportItemProperty, List<double>> measuredVals = null)
    {
        try
        {
            // The feature type name selects the property order, as in the grouped view.
            ReportItemType reportItemType = MeasureProUtilities.ToEnumByName<ReportItemType>(feature.FeatureDetails.Featuretype.ToString());
            var properties = GeometryControlsViewModel.GeometryControlsOrder[reportItemType];
            Grid grid = new Grid();
            // Five columns in the order Control, Nominal, Measured, Tolerance and Deviation,
            // matching the header row that follows.
            for (int i = 0; i < 5; i++) grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.ReportControl, 0, 0, true, true);
            MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.Nominal, 0, 1, true, true);
            MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.GDTMeasured, 0, 2, true, true);
            MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.Tolerance, 0, 3, true, true);
            MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.DialogueDeviation, 0, 4, true, true);

            // Row 0 holds headers, so property rows start at 1.
            int rowCount = 1;
            foreach (ReportItemProperty nominalProperty in properties)
            {
                // A null dictionary becomes an empty list, which leads to blank value cells and
                // "NA" in the tolerance and deviation columns.
                List<double> nominalValues = nominalVals == null ? new List<double>() : nominalVals[nominalProperty];
                List<double> measuredValues = measuredVals == null ? new List<double>() : measuredVals[nominalProperty];
                string nominalName = MeasureProUtilities.ReportItemPropertyToString(nominalProperty);
                // Either side having three values switches to one row per axis, so a measured-only
                // vector still gets three rows.
                if (nominalValues.Count == 3 || measuredValues.Count == 3)
                {
                    string[] axes = new string[3];
                    if (nominalProperty == ReportItemProperty.Vertex || nominalProperty == ReportItemProperty.Apex) axes = ["X", "Y", "Z"];
                    else if (nominalProperty == ReportItemProperty.Normal || nominalProperty == ReportItemProperty.Axis) axes = ["I", "J", "K"];
                    for (int i = 0; i < 3; i++)
                    {
                        grid.RowDefinitions.Add(new RowDefinition());
                        // Each axis row is labelled with the property name plus its letter;
                        // properties other than these four get a null letter and show the name
                        // followed by a space.
                        MeasureProUtilities.AddLabelToGrid(grid, nominalName + " " + axes[i], rowCount, 0);
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(nominalValues[i]) : "", rowCount, 1);
                        MeasureProUtilities.AddLabelToGrid(grid, measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(measuredValues[i]) : "", rowCount, 2);
                        // The same length tolerance is repeated on every axis row, and it is shown
                        // only when both nominal and measured values exist.
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.FeatureProperties.GDTToleranceLength) : "NA", rowCount, 3);
                        // Deviation is measured minus nominal per axis; for example, a nominal X
                        // of 10.0 and a measured X of 10.2 give 0.2 before unit conversion.
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(measuredValues[i] - nominalValues[i]) : "NA", rowCount, 4);
                        rowCount++;
                    }
                }
                else if (nominalProperty == ReportItemProperty.RMS)
                {
                    // For a nominal feature, continue skips the row entirely, so rowCount does not
                    // advance and no gap appears.
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal) continue; //no rms for nominal
                    grid.RowDefinitions.Add(new RowDefinition());
                    MeasureProUtilities.AddLabelToGrid(grid, nominalName, rowCount, 0);
                    MeasureProUtilities.AddLabelToGrid(grid, "", rowCount, 1);
                    // The measured value is read directly, so this row expects measuredVals to
                    // contain RMS whenever the feature is measured.
                    MeasureProUtilities.AddAndConvertLabelToGrid(grid, measuredValues[0], rowCount, 2);
                    MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.FeatureProperties.GDTToleranceLength) : "NA", rowCount, 3);
                    // The deviation column repeats the RMS value itself instead of a difference.
                    MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(measuredValues[0]) : "NA", rowCount, 4);
                    rowCount++;
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                    MeasureProUtilities.AddLabelToGrid(grid, nominalName, rowCount, 0);
                    // ApexAngle uses angle conversion and the angle tolerance; every other single
                    // value uses length.
                    if (nominalProperty == ReportItemProperty.ApexAngle)
                    {
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 ? UnitsConverter.ConvertToSelectedAngleUnitAndToString(nominalValues[0]) : "", rowCount, 1);
                        MeasureProUtilities.AddLabelToGrid(grid, measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedAngleUnitAndToString(measuredValues[0]) : "", rowCount, 2);
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedAngleUnitAndToString(feature.FeatureProperties.GDTToleranceAngle) : "NA", rowCount, 3);
                        // Angle deviation is measured minus nominal; for example, 30.5 minus 30.0
                        // gives 0.5 before conversion.
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedAngleUnitAndToString(measuredValues[0] - nominalValues[0]) : "NA", rowCount, 4);
                    }
                    else
                    {
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(nominalValues[0]) : "", rowCount, 1);
                        MeasureProUtilities.AddLabelToGrid(grid, measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(measuredValues[0]) : "", rowCount, 2);
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(feature.FeatureProperties.GDTToleranceLength) : "NA", rowCount, 3);
                        MeasureProUtilities.AddLabelToGrid(grid, nominalValues.Count > 0 && measuredValues.Count > 0 ? UnitsConverter.ConvertToSelectedLengthUnitAndToString(measuredValues[0] - nominalValues[0]) : "NA", rowCount, 4);
                    }
                    rowCount++;
                }
            }
            // GDT rows are appended below the properties only for measured features.
            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
            {
                foreach(GDT gdt in feature.FeatureDetails.GDTList)
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                    // Column 0 shows the GDT parameters without tolerance, and the tolerance text
                    // goes in column 3.
                    MeasureProUtilities.AddLabelToGrid(grid, gdt.ParamsToStringWithoutTol(false), rowCount, 0);
                    MeasureProUtilities.AddLabelToGrid(grid, "", rowCount, 1);
                    // The GDT value is written to both the measured column and, at column 4, the
                    // deviation column.
                    MeasureProUtilities.AddAndConvertLabelToGrid(grid, gdt.Value, rowCount, 2);
                    MeasureProUtilities.AddLabelToGrid(grid, gdt.TolToString(), rowCount, 3);
                    MeasureProUtilities.AddAndConvertLabelToGrid(grid, gdt.Value, rowCount, 4);
                    rowCount++;
                }
            }

            // The grid is added only once it is complete, so a failure partway through leaves no
            // partial table for this feature.
            GeometryControlsPanel.Children.Add(grid);
        }
        catch (Exception e)
        {
            LogError.logger.Error("Exception Message: " + e.Message);
            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Display the relationships in the controls panel
    /// </summary>
    /// <param name="relationships"></param>
    public void DisplayRelationships(List<RelationshipDetails> relationships)
    {

        try
        {
            // As with features, each call replaces the panel contents, and an empty list leaves it
            // empty.
            GeometryControlsPanel.Children.Clear();
            if (relationships.Count == 0) return;
            if (relationships.Count == 1)
            {
                // The name is placed in its own grid so it sits above the table rather than inside
                // its columns.
                Grid NameGrid = new Grid();
                Label LabelText = MeasureProUtilities.MakeLabel(Properties.Resources.ReportRelationshipName +": "+ relationships[0].DisplayName, new Thickness(0), true);
                MeasureProUtilities.AddItemToGrid(NameGrid, LabelText, 0, 0, 1);
                Grid grid = new Grid();
                // Same five-column layout and headers as the single-feature table.
                for (int i = 0; i < 5; i++) grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.RowDefinitions.Add(new RowDefinition());
                MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.ReportControl, 0, 0, true, true);
                MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.Nominal, 0, 1, true, true);
                MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.GDTMeasured, 0, 2, true, true);
                MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.Tolerance, 0, 3, true, true);
                MeasureProUtilities.AddLabelToGrid(grid, Properties.Resources.DialogueDeviation, 0, 4, true, true);

                Dictionary<ReportItemProperty, List<double>> properties = relationships[0].GenerateGeometryControlProperties();
                
                // The relationship type's enum name picks the property order, so it must match a
                // ReportItemType name.
                ReportItemType reportItemType = MeasureProUtilities.ToEnumByName<ReportItemType>(relationships[0].RelationshipType.ToString());
                var order = GeometryControlsViewModel.GeometryControlsOrder[reportItemType];
                int rowCount = 1;
                // Angle relationships pass isAngle so the converter uses angle units instead of
                // length.
                bool isAngle = reportItemType == ReportItemType.Angle;
                foreach (ReportItemProperty property in order)
                {
                    // Only the first value of each property is shown.
                    double val = properties[property][0];
                    string name = MeasureProUtilities.ReportItemPropertyToString(property);
                    grid.RowDefinitions.Add(new RowDefinition());
                    // Nominal, tolerance and deviation apply only to Distance or Angle properties
                    // of a relationship that has a nominal.
                    if (relationships[0].HasNominal && (property == ReportItemProperty.Distance || property == ReportItemProperty.Angle))
                    {
                        MeasureProUtilities.AddLabelToGrid(grid, name, rowCount, 0);
                        // The columns are nominal, measured, tolerance and measured minus nominal;
                        // for example, a nominal of 50, measured 50.3 and tolerance 0.1 give a
                        // deviation of 0.3 before conversion.
                        double[] values = [relationships[0].Nominal, val, relationships[0].Tolerance, val - relationships[0].Nominal];
                        for (int i = 0; i < values.Length; i++) MeasureProUtilities.AddAndConvertLabelToGrid(grid, values[i], rowCount, i + 1, true, false, null, isAngle);
                    }
                    else
                    {
                        // Other properties show only the measured value, with the nominal cell
                        // blank and "NA" for tolerance and deviation.
                        MeasureProUtilities.AddLabelToGrid(grid, name, rowCount, 0);
                        MeasureProUtilities.AddLabelToGrid(grid, "", rowCount, 1);
                        MeasureProUtilities.AddAndConvertLabelToGrid(grid, val, rowCount, 2, true, false, null, isAngle);
                        MeasureProUtilities.AddLabelToGrid(grid, "NA", rowCount, 3);
                        MeasureProUtilities.AddLabelToGrid(grid, "NA", rowCount, 4);
                    }
                    rowCount++;
                }
                // The name grid is added before the table so the heading appears above it.
                GeometryControlsPanel.Children.Add(NameGrid);
                GeometryControlsPanel.Children.Add(grid);
            }
            else
            {

                // Relationships are grouped by type while keeping their input order within each
                // group; unlike DisplayFeatures, the input list is not modified.
                Dictionary<RelationshipType, List<RelationshipDetails>> groupedRelationships = new Dictionary<RelationshipType, List<RelationshipDetails>>();
                foreach(RelationshipDetails relationship in relationships)
                {
                    if (groupedRelationships.ContainsKey(relationship.RelationshipType)) groupedRelationships[relationship.RelationshipType].Add(relationship);
                    else groupedRelationships[relationship.RelationshipType] = new List<RelationshipDetails>() { relationship };
                }

                foreach (RelationshipType type in groupedRelationships.Keys)
                {
                    Grid FeatGrid = new Grid();
                    FeatGrid.Margin = new Thickness(0, 0, 0, 5);
                    FeatGrid.RowDefinitions.Add(new RowDefinition());
                    FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    // Column 0 holds the header and then one relationship display name per row.
                    MeasureProUtilities.AddLabelToGrid(FeatGrid, Properties.Resources.ReportRelationshipName, 0, 0, true, true);
                    List<Dictionary<ReportItemProperty, List<double>>> allProperties = new List<Dictionary<ReportItemProperty, List<double>>>();
                    int count = 1;
                    // The nominal column is added only when at least one relationship in the group
                    // has a nominal.
                    bool checkForNominal = false;
                    foreach (RelationshipDetails gRelationship in groupedRelationships[type])
                    {
                        allProperties.Add(gRelationship.GenerateGeometryControlProperties());
                        FeatGrid.RowDefinitions.Add(new RowDefinition());
                        MeasureProUtilities.AddLabelToGrid(FeatGrid, gRelationship.DisplayName, count, 0, true, true);
                        if (gRelationship.HasNominal) checkForNominal = true;
                        count++;
                    }
                    ReportItemType reportItemType = MeasureProUtilities.ToEnumByName<ReportItemType>(type.ToString());
                    var properties = GeometryControlsViewModel.GeometryControlsOrder[reportItemType];
                    bool isAngle = reportItemType == ReportItemType.Angle;
                    int colCount = 1;
                    if (checkForNominal)
                    {
                        FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        // The header combines the nominal label with the relationship type's
                        // display text.
                        MeasureProUtilities.AddLabelToGrid(FeatGrid, Properties.Resources.Nominal + " " + MeasureProUtilities.ReportItemTypeToString(reportItemType), 0, colCount, true, true);
                        count = 1;
                        foreach (var relationship in groupedRelationships[type])
                        {
                            // Relationships without a nominal get a blank cell, so rows stay
                            // aligned with the name column.
                            if (relationship.HasNominal)
                                MeasureProUtilities.AddAndConvertLabelToGrid(FeatGrid, relationship.Nominal, count, colCount, true, false, null, isAngle);
                            else
                                MeasureProUtilities.AddLabelToGrid(FeatGrid, "", count, colCount, true, false);
                            count++;
                        }
                        colCount++;
                    }
                    // Each property adds exactly one column; unlike the feature grid, there is no
                    // three-axis expansion here.
                    foreach (ReportItemProperty property in properties)
                    {
                        string propertyName = MeasureProUtilities.ReportItemPropertyToString(property);
                        FeatGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        MeasureProUtilities.AddLabelToGrid(FeatGrid, propertyName, 0, colCount, true, true);
                        count = 1;
                        for (int i = 0; i < allProperties.Count; i++)
                        {
                            // Each cell shows the first value, converted with angle units when the
                            // group is of the Angle type.
                            MeasureProUtilities.AddAndConvertLabelToGrid(FeatGrid, allProperties[i][property][0], count, colCount, true, false, null, isAngle);
                            count++;
                        }
                        colCount++;
                    }
                    GeometryControlsPanel.Children.Add(FeatGrid);
                }
                
            }
        }
        catch (Exception e)
        {
            LogError.logger.Error("Exception Message: " + e.Message);
            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }
}
