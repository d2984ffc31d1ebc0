/*
 * Lets the user choose which tables and plots go into a statistics report. The caller fills
 * previews through the two SetPreview overloads. Each item is wrapped with a checkbox whose
 * Checked and Unchecked handlers report (tab, index, selected) to
 * ReportStatisticsViewModel.SelectTableOrPlot. Each tab's select-all checkbox sets every item
 * checkbox, which in turn fires those per-item handlers. After filling, each preview toggles its
 * select-all so that every new item starts selected in the view model. Closing the window notifies
 * the view model.
 */
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ReportStatistics.xaml
    /// </summary>
    public partial class ReportStatistics : Window
    {
        /// <summary>
        /// The same object as DataContext; it receives every selection change and the close
        /// notification.
        /// </summary>
        ReportStatisticsViewModel StatViewModel;
        public ReportStatistics(ReportStatisticsViewModel statViewModel)
        {
            InitializeComponent();
            DataContext = statViewModel;
            StatViewModel = statViewModel;
            // The literal 0 is compared with (int)StatTab.Report in SelectAllTablesOrPlots, so the
            // table select-all reaches the table branch only while that member's value is 0.
            TableSelectAll.Checked += (sender, e) => { SelectAllTablesOrPlots(true, 0); };
            TableSelectAll.Unchecked += (sender, e) => { SelectAllTablesOrPlots(false, 0); };
            ScatterSelectAll.Checked += (sender, e) => { SelectAllTablesOrPlots(true, (int)StatTab.ScatterGraph); };
            ScatterSelectAll.Unchecked += (sender, e) => { SelectAllTablesOrPlots(false, (int)StatTab.ScatterGraph); };
        }

        public void SetReportItemsCheckList(List<CheckBox> checkList)
        {
            try
            {
                // Clears first, so each call replaces the checklist instead of adding to it.
                ReportItemsCheckList.Children.Clear();
                foreach (CheckBox checkbox in checkList)
                {
                    ReportItemsCheckList.Children.Add(checkbox);
                }

            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Only ScatterGraph maps to a panel, and any other tab returns null. Report tables live in
        /// TablePanel, which is used directly.
        /// </summary>
        private StackPanel GetStackPanelFromTab(int tab)
        {
            try
            {
                if (tab == (int)StatTab.ScatterGraph)
                {
                    return ScatterPanel;
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }

            return null;
        }

        private CheckBox GetSelectAllCheckBoxFromTab(int tab)
        {
            try
            {
                // Report maps to TableSelectAll, ScatterGraph to ScatterSelectAll, and any other
                // tab returns null.
                switch (tab)
                {
                    case (int)StatTab.Report:
                        {
                            return TableSelectAll;
                        }
                    case (int)StatTab.ScatterGraph:
                        {
                            return ScatterSelectAll;
                        }
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }

            return null;
        }

        public void SetPreview(List<Panel> tables)
        {
            try
            {

                // Removes the previous preview, so item indexes restart at 0 and line up with the
                // new list.
                TablePanel.Children.Clear();
                int tableIndex = 0;
                foreach (Panel table in tables)
                {
                    #region table selected
                    Grid tableGrid = new Grid();
                    tableGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    tableGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    CheckBox select = new CheckBox() { Margin = new Thickness(5), VerticalAlignment = VerticalAlignment.Center };
                    // The loop counter is copied so each lambda captures its own index. Capturing
                    // tableIndex directly would make every checkbox report the final count, for
                    // example 3 when there are three tables.
                    int index = tableIndex;
                    select.Checked += (sender, e) => { StatViewModel.SelectTableOrPlot((int)StatTab.Report, index, true); };
                    select.Unchecked += (sender, e) => { StatViewModel.SelectTableOrPlot((int)StatTab.Report, index, false); };
                    // The checkbox goes in the auto-width first column and the table in the column
                    // that takes the remaining width.
                    MeasureProUtilities.AddItemToGrid(tableGrid, select, 0, 0, 1, 1);
                    MeasureProUtilities.AddItemToGrid(tableGrid, table, 0, 1, 1, 1);
                    TablePanel.Children.Add(tableGrid);
                    #endregion
                    ++tableIndex;
                }

                // Unchecking and then rechecking forces Checked to fire even if select-all was
                // already checked. That checks every new item box and sends
                // SelectTableOrPlot(Report, i, true) for each one. With no tables, select-all is
                // left as it is.
                if (tables.Count > 0)
                {
                    if (TableSelectAll.IsChecked == true)
                    {
                        TableSelectAll.IsChecked = false;
                    }
                    TableSelectAll.IsChecked = true;
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// Draws one checkbox-and-plot row per ReportGraph for a plot tab. The Report tab returns
        /// early because tables use the other overload. For any tab other than ScatterGraph,
        /// panelContainer is null and Clear throws; the catch logs it and the view is unchanged.
        /// </summary>
        public void SetPreview(List<ReportGraph> plots, int tab)
        {
            try
            {
                if (tab == (int)StatTab.Report)
                {
                    return;
                }

                StackPanel panelContainer = GetStackPanelFromTab(tab);
                CheckBox selectAllCheckBox = GetSelectAllCheckBoxFromTab(tab);
                panelContainer.Children.Clear();
                int plotIndex = 0;

                foreach (ReportGraph graph in plots)
                {
                    #region plot selected
                    // Each plot sits in its own ScrollViewer with the vertical scrollbar hidden.
                    // SelectAllTablesOrPlots depends on this ScrollViewer, Grid, CheckBox nesting.
                    ScrollViewer scrollViewer = new ScrollViewer() { VerticalScrollBarVisibility = ScrollBarVisibility.Hidden };
                    Grid graphGrid = new Grid();
                    graphGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    graphGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    CheckBox select = new CheckBox() { Margin = new Thickness(5), VerticalAlignment = VerticalAlignment.Center };
                    // The index is copied per iteration, as in the table preview, so each plot's
                    // handlers report their own position.
                    int index = plotIndex;
                    select.Checked += (sender, e) => { StatViewModel.SelectTableOrPlot(tab, index, true); };
                    select.Unchecked += (sender, e) => { StatViewModel.SelectTableOrPlot(tab, index, false); };
                    MeasureProUtilities.AddItemToGrid(graphGrid, select, 0, 0, 1, 1);
                    Grid plotGrid = new Grid();

                    // The header row sizes to its text, and the plot row takes the remaining
                    // height.
                    plotGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    plotGrid.RowDefinitions.Add(new RowDefinition());
                    // Header
                    TextBlock header = new TextBlock()
                    {
                        Text = graph.Title,
                        TextWrapping = TextWrapping.Wrap,
                        FontSize = 16,
                        FontWeight = FontWeights.Bold,
                        TextAlignment = TextAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                    };
                    MeasureProUtilities.AddItemToGrid(plotGrid, header, 0, 0, 1, 1);

                    //Plot
                    ScottPlot.WPF.WpfPlot plot = new ScottPlot.WPF.WpfPlot()
                    {
                        Margin = new Thickness(5)
                    };
                    // Loads the graph's ScottPlot plot into the new control, fixes its height at
                    // 300, and Refresh renders it.
                    plot.Reset(graph.Plot);
                    plot.Height = 300;
                    plot.Refresh();
                    MeasureProUtilities.AddItemToGrid(plotGrid, plot, 1, 0, 1, 1);

                    MeasureProUtilities.AddItemToGrid(graphGrid, plotGrid, 0, 1, 1, 1);
                    scrollViewer.Content = graphGrid;
                    panelContainer.Children.Add(scrollViewer);
                    #endregion
                    ++plotIndex;
                }
                // The same uncheck-then-check toggle as for tables, so every new plot starts
                // selected in the view model.
                if (plots.Count > 0)
                {
                    if (selectAllCheckBox.IsChecked == true)
                    {
                        selectAllCheckBox.IsChecked = false;
                    }
                    selectAllCheckBox.IsChecked = true;
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        // On select all checked or unchecked
        private void SelectAllTablesOrPlots(bool select, int tab)
        {
            try
            {
                // Assumes each TablePanel child is a Grid whose first child is the checkbox, as
                // SetPreview builds it. Setting IsChecked fires that checkbox's handler, which
                // updates the view model.
                if (tab == (int)StatTab.Report)
                {
                    foreach (object panel in TablePanel.Children)
                    {
                        // assumes it is a grid of check box and table
                        ((panel as Grid).Children[0] as CheckBox).IsChecked = select;
                    }
                }
                else
                {
                    // Assumes each child is a ScrollViewer holding a Grid with the checkbox first,
                    // the layout SetPreview builds for plots.
                    foreach (object panel in GetStackPanelFromTab(tab).Children)
                    {
                        // assumes it is a scroll viewer holding a grid of check box and plot
                        ((((panel as ScrollViewer).Content as Grid).Children[0] as CheckBox).IsChecked) = select;
                    }
                }
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Notifies the view model when the window closes.
            StatViewModel.OnStatisticsWindowClosed();
        }
    }
}
