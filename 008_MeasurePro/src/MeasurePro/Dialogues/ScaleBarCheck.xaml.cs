/*
 * Lets the user build rows of a scale bar check against a nominal length, then sends the distance
 * relationships chosen in those rows to the report. The constructor creates the model and hooks
 * two TreeModel feature-added events to it. It makes the model the DataContext and adds a
 * predictive text box bound to NominalLen, which suggests distance relationship names. Adding,
 * editing or deleting a row clears exportedResults and refreshes those suggestions, while a
 * finished export sets it. Closing unhooks the events and, if rows with a relationship were never
 * exported, asks whether to export first.
 */
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ScaleBarCheck.xaml
    /// </summary>
    public partial class ScaleBarCheck : Window
    {
        /// <summary>
        /// Main window model; its TreeModel supplies relationship names and receives the report
        /// export.
        /// </summary>
        private MainWindowM MainWinM;
        private ScaleBarCheckModel ScaleBarCheckModel;
        // PredictiveTextBoxes
        private PredictiveTextBox pTextBox = null;

        /// <summary>
        /// Becomes true only when ExportDataReport runs to its end. Add, a cell click or keystroke,
        /// and delete reset it to false, and Window_Closing reads it to decide whether to prompt.
        /// </summary>
        private bool exportedResults = false;

        /// <summary>
        /// Builds only the XAML. The model and pTextBox stay null and no events are hooked, so any
        /// handler that reaches them ends in its catch block and only logs.
        /// </summary>
        public ScaleBarCheck()
        {
            InitializeComponent();
           
        }

        public ScaleBarCheck(MainWindowM _MainWinM)
        {
            try
            {
                InitializeComponent();
                MainWinM = _MainWinM;
                ScaleBarCheckModel = new ScaleBarCheckModel(MainWinM);

                // Window_Closing removes these same two handlers so the model stops receiving
                // feature additions once the window closes.
                TreeModel.PointFeatureAddedEvent += ScaleBarCheckModel.TreeModel_PointFeatureAddedEvent;
                TreeModel.FeatureAddedEvent += ScaleBarCheckModel.TreeModel_FeatureAddedEvent;

                DataContext = ScaleBarCheckModel;

                pTextBox = new PredictiveTextBox();
                // The source is set explicitly to the model, so text typed here writes NominalLen.
                pTextBox.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("NominalLen") { Source = ScaleBarCheckModel });
                Grid.SetColumn(pTextBox, 1);
                // The suggestion list is a snapshot, so every handler that can change
                // relationships rebuilds it.
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);
                InputGrid.Children.Add(pTextBox);
            }
            catch (Exception ex)
            {
                // A failure here leaves the window partly built, with later fields possibly still
                // null.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            // Close Window
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Exports but leaves the window open; closing is left to Cancel or the window's own close.
        /// </summary>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ExportDataReport();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void Button_AddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each new row gets a reference to the model it belongs to.
                ScaleBarCheckModel.ScaleBarCheckDataCollection.Add(new ScaleBarCheckData(ScaleBarCheckModel));
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);
                exportedResults = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gathers the display names of rows whose relationship is set, in collection order,
        /// skipping rows without one. It hands that list to the tree's report method, even when the
        /// list is empty, and then refreshes suggestions.
        /// </summary>
        public void ExportDataReport()
        {
            try
            {
                Dictionary<NodeType, List<string>> selectedNodes = new Dictionary<NodeType, List<string>>();
                List<string> nodes = new List<string>();

                foreach (var data in ScaleBarCheckModel.ScaleBarCheckDataCollection)
                {
                    if (data.relationship != null)
                    {
                        nodes.Add(data.relationship.DisplayName);
                    }
                }

                selectedNodes.Add(NodeType.RelationshipsLeafNode, nodes);
                ScaleBarCheckModel.mainWindowM.TreeModel.AddSelectedRelationshipToReport(nodes, true);
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);

                // Not reached if the report call throws, so exportedResults stays false and
                // closing will prompt again.
                exportedResults = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Never sets e.Cancel, so the window always closes; answering No closes without exporting.
        /// For example, after Add with one row holding a relationship, exportedResults is false and
        /// the prompt appears.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Unhooked before the prompt, so an exception later in this method cannot leave
                // the handlers attached.
                TreeModel.PointFeatureAddedEvent -= ScaleBarCheckModel.TreeModel_PointFeatureAddedEvent;
                TreeModel.FeatureAddedEvent -= ScaleBarCheckModel.TreeModel_FeatureAddedEvent;

                LogError.logger.Info("Window Closed");

                if (ScaleBarCheckModel.ScaleBarCheckDataCollection.Count > 0)
                {
                    bool hasRelationship = false;

                    foreach (var data in ScaleBarCheckModel.ScaleBarCheckDataCollection)
                    {
                        if (data.relationship != null)
                        {
                            hasRelationship = true;
                            break;
                        }
                    }

                    if (hasRelationship)
                    {
                        if (!exportedResults)
                        {
                            // Passes this method's own name, "Window_Closing", as the first
                            // argument.
                            MessageBoxResult result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.DialogueBeforeClosingWouldYouLikeToExportTheMeasurements,
                             MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                ExportDataReport();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Textbox_PreviewTextInputFloat(object sender, TextCompositionEventArgs e)
        {
            try
            {
                TextBox textBox = ((TextBox)sender);
                // Checks only the first character of the composed text, and not its position. For
                // example, "-" is accepted after "12", giving "12-". An empty e.Text would throw
                // here, be logged, and leave Handled false, so the input goes through.
                bool e1 = Char.IsDigit(e.Text[0]) || e.Text[0] == '-' || e.Text[0] == '.';

                // Marking the event handled blocks characters other than digits, '-' and '.' from
                // reaching the box.
                e.Handled = !e1;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Any left click on a cell counts as an edit and clears the export flag, even on read-only
        /// cells.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                GridColumnFastEdit(sender as DataGridCell, e);
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);
                exportedResults = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the click handler, but triggered by a keystroke, so typing into a cell starts
        /// its editor directly.
        /// </summary>
        private void DataGridCell_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                GridColumnFastEdit(sender as DataGridCell, e);
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);
                exportedResults = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes one click or keystroke act on a cell without a separate selection step. Checkbox
        /// cells get the cell, or the whole row under FullRow selection, selected. Combo box cells
        /// enter edit mode and have their drop-down opened.
        /// </summary>
        private static void GridColumnFastEdit(DataGridCell cell, RoutedEventArgs e)
        {
            try
            {
                // Cells already editing or read-only keep WPF's default handling.
                if (cell == null || cell.IsEditing || cell.IsReadOnly)
                {
                    return;
                }
                // Without an owning DataGrid there is nothing to select or begin editing in.
                var dataGrid = FindVisualParent<DataGrid>(cell);
                if (dataGrid == null)
                {
                    return;
                }
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                // Cells whose content is neither a CheckBox nor a ComboBox are only focused.
                if (cell.Content is CheckBox chkBox)
                {
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                        {
                            cell.IsSelected = true;
                        }
                    }
                    else
                    {
                        DataGridRow row = FindVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
                else if (cell.Content is ComboBox comboBox)
                {
                    dataGrid.BeginEdit(e);
                    // Blocks until queued work at higher priority than Background, such as layout
                    // from BeginEdit, has run, so the drop-down opens on an editor that is already
                    // laid out.
                    cell.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
                    comboBox.IsDropDownOpen = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts with the element itself, so it returns the element when it already is a T. It
        /// climbs parents until a match is found, and returns null when the chain ends or reaches a
        /// parent that is not a UIElement.
        /// </summary>
        private static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            try
            {
                UIElement parent = element;
                while (parent != null)
                {
                    if (parent is T correctlyTyped)
                    {
                        return correctlyTyped;
                    }
                    parent = VisualTreeHelper.GetParent(parent) as UIElement;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        private void scalecheck_DeleteRow(object sender, EventArgs e)
        {
            try
            {
                // The row removed is the one whose button was clicked, or else the grid's current
                // item; -1 means no such row, and nothing is removed.
                ScaleBarCheckData item = ((sender as FrameworkElement)?.DataContext as ScaleBarCheckData) ?? (scalecheck.CurrentItem as ScaleBarCheckData);
                int index = ScaleBarCheckModel.ScaleBarCheckDataCollection.IndexOf(item);
                if (index != -1)
                {
                    //remove from the context
                    ScaleBarCheckModel.ScaleBarCheckDataCollection[index].DeleteRelationship();
                    ScaleBarCheckModel.ScaleBarCheckDataCollection.RemoveAt(index);
                }

                // Rebuilt after the deletion so suggestions match the tree's current distance
                // relationships.
                pTextBox.completeValueList = MainWinM.TreeModel.GetAllRelationshipNames(RelationshipType.Distance);
                exportedResults = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// NominalLen is text bound to the box, so the value goes through double.ToString() with
        /// the current culture. For example, 1000.5 becomes "1000,5" under a comma-decimal culture.
        /// </summary>
        public void SetNominal(double nominal)
        {
            try
            {
                ScaleBarCheckModel.NominalLen = nominal.ToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the nominal length, the uncertainty is stored as a double with no text
        /// conversion.
        /// </summary>
        public void SetDeviation(double deviation)
        {
            try
            {
                ScaleBarCheckModel.Uncertainty = deviation;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// As a Freezable it can be placed in resources and inherit a DataContext. Elements outside the
    /// visual tree can then bind to Data through it.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this factory so WPF can create copies of the proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Registered with a null default, so Data is null until a binding or setter assigns it.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object),
            typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
