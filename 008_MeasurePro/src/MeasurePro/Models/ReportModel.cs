/*
 * Builds and keeps a measurement report as three lists that share one index per table.
 * ReportObjectsList holds each table's items with their row positions and layout flags,
 * ReportHtmlList holds the table's HTML fragments, and ReportTableList holds the WPF panel shown
 * in the Report window. AppendToReport sends a list of one kind of item to a per-kind Append
 * method, which builds the header, rows and buttons and then either appends tables or overwrites
 * them at an index, keeping the three lists in step. The delete and update buttons call back into
 * DeleteRow and UpdateRow, which edit the same lists and depend on each item's stored row
 * position. The export paths join the HTML fragments into a file and pass it to Excel or Word
 * through Office interop; the Word path also adds a cover page, headers and footers before it
 * exports a PDF.
 */
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = Microsoft.Office.Interop.Word.Application;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;

namespace MeasurePro.Models
{
	/// <summary>
	/// The window, panel, HTML, command and event fields are marked NonSerialized, so a serialized
	/// copy carries only the item lists, title, date and user details. The copy constructor
	/// rebuilds the panels and HTML from ReportObjectsList.
	/// </summary>
	[Serializable]
    public class ReportModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The Report window, or null. OpenReportDialog reuses it while IsOpen is true and creates
        /// a new one otherwise. DeleteRow removes panels from its ReportDataStackPanel directly.
        /// </summary>
        [NonSerialized]
        private Report ReportWindow;
        /// <summary>
        /// The user details dialog. OpenDetailsDialog closes any earlier instance before it creates
        /// a new one, so this field holds at most one.
        /// </summary>
        [NonSerialized]
        private ReportDetails ReportDetailsWindow;

        /// <summary>
        /// One entry per report table. Item1 maps each row's name to the stored item and its
        /// zero-based row position. Item2 is true for the vertical layout and false for the
        /// horizontal one. Item3 records whether the table was built with nominal and measured
        /// pairs. Row positions in a table run from 0 to Count − 1 with no gaps, because
        /// GenerateReportFromObjectList and UpdateRow place each item into an array slot at that
        /// position.
        /// </summary>
        public List<(Dictionary<string, (IReportable, int)>, bool, bool)> ReportObjectsList;
        /// <summary>
        /// The display panel for each table, at the same index as ReportObjectsList. Inside a
        /// panel, the leading children are rows without buttons, such as headers, paragraphs or
        /// data tables. They are followed by one child per item, in row order.
        /// </summary>
        [NonSerialized]
        public List<StackPanel> ReportTableList;
        /// <summary>
        /// The HTML fragments for each table, at the same index as ReportObjectsList. Each inner
        /// list follows the panel's children: the header or paragraph fragments first, then one
        /// fragment per row, and in most tables a closing table tag at the end.
        /// </summary>
        [NonSerialized]
        public List<List<string>> ReportHtmlList;
        /// <summary>
        /// DialogClosedFunc calls this with the report's DisplayName when the dialog-closed command
        /// runs.
        /// </summary>
        [NonSerialized]
        public static Action<string> DialogClosedAction;
        /// <summary>
        /// Takes an item's report name and its stored copy, and returns the current version of that
        /// item or null when none is found. UpdateRow and UpdateAll get all of their new data
        /// through it.
        /// </summary>
        [NonSerialized]
        public static Func<string, IAPIDataType, IAPIDataType> GetObjectUpdated;

        #region Data properties
        /// <summary>
        /// A shared instance created when the type is first used. Each ReportModel keeps its own
        /// ReportUserDetails separately, and the display properties below read only that instance
        /// value.
        /// </summary>
        public static ReportUserDetails GlobalReportUserDetails { get; set; } = new ReportUserDetails();
        #endregion

        #region Properties
        private string _ReportTitleText;
        private string _ReportGenerationDate;

        /// <summary>
        /// Raises a change notification so the bound title refreshes. The constructors and
        /// RenameReport set it together with DisplayName.
        /// </summary>
        public string ReportTitleText
        {
            get { return _ReportTitleText; }
            set
            {
                _ReportTitleText = value;
                RaisedPropertyChanged("ReportTitleText");
            }
        }
        /// <summary>
        /// Text of the local time when the model was built, formatted by DateTime.ToString in the
        /// current culture. Initialize sets it once, and GetCoverPage writes it into the cover
        /// table.
        /// </summary>
        public string ReportGenerationDate
        {
            get { return _ReportGenerationDate; }
            set
            {
                _ReportGenerationDate = value;
                RaisedPropertyChanged("ReportGenerationDate");
            }
        }
        /// <summary>
        /// This and the read-only texts below read straight from the ReportUserDetails instance.
        /// They raise no change notification, so assigning a new ReportUserDetails does not refresh
        /// bindings to them.
        /// </summary>
        public string OrganizationText
        {
            get { return ReportUserDetails.OrganizationName; }
        }
        public string EmailText
        {
            get { return ReportUserDetails.Email; }
        }
        public string OperatorText
        {
            get { return ReportUserDetails.OperatorName; }
        }
        public string PartNumberText
        {
            get { return ReportUserDetails.PartNumber; }
        }
        public string PartNameText
        {
            get { return ReportUserDetails.PartName; }
        }
        public string OrganizationLogoPathText
        {
            get { return ReportUserDetails.OrganizationLogoPath; }
        }
        /// <summary>
        /// These command properties return the DelegateCommand fields that Initialize creates in
        /// every constructor.
        /// </summary>
        public ICommand SaveAsPdfCommand
        {
            get { return _SaveAsPdfCommand; }
        }
        public ICommand SaveAsExcelCommand
        {
            get { return _SaveAsExcelCommand; }
        }
        public ICommand SaveAsExcelHorizontalCommand
        {
            get { return _SaveAsExcelHorizontalCommand; }
        }
        public ICommand SaveAsHTMLCommand
        {
            get { return _SaveAsHTMLCommand; }
        }
        public ICommand SaveAsWordCommand
        {
            get { return _SaveAsWordCommand; }
        }
        public ICommand DialogClosedCommand
        {
            get { return _DialogClosedCommand; }
        }
        public ICommand UpdateAllCommand
        {
            get { return _UpdateAllCommand; }
        }
        #endregion

        [NonSerialized]
        private DelegateCommand _SaveAsPdfCommand;
        [NonSerialized]
        private DelegateCommand _SaveAsExcelCommand;
        [NonSerialized]
        private DelegateCommand _SaveAsExcelHorizontalCommand;
        [NonSerialized]
        private DelegateCommand _SaveAsHTMLCommand;
        [NonSerialized]
        private DelegateCommand _SaveAsWordCommand;
        [NonSerialized]
        private DelegateCommand _DialogClosedCommand;
        [NonSerialized]
        private DelegateCommand _UpdateAllCommand;

        /// <summary>
        /// The opening tag for every generated HTML table. The header builders and
        /// MakeStatDataTable start their markup with it, and the Append methods add a closing tag
        /// plus a line break after the last row.
        /// </summary>
        public static readonly string TableHeader = "<table border='1' style='border-collapse:collapse; table-layout:fixed; width:100%; text-align:center; vertical-align:middle;'>";

        /// <summary>
        /// Width of the delete and update button columns. Rows without buttons reserve the same two
        /// columns, so every row in a panel lines up with the item rows.
        /// </summary>
        public static readonly double deleteColumnWidth = 50;

        #region Framework 
        /// <summary>
        /// Raises PropertyChanged for the given property name. Nothing happens when no handler is
        /// attached.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The field: target puts NonSerialized on the event's backing field, so subscribers are
        /// not serialized with the model.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        /// <summary>
        /// The name used in file names and passed to DialogClosedAction. It is always set together
        /// with ReportTitleText, which is the copy that raises change notifications for binding.
        /// </summary>
        public string DisplayName { get; private set; }
        public ReportUserDetails ReportUserDetails { get; set; }
        /// <summary>
        /// Starts an empty report with the given user details. Initialize runs first, so the
        /// commands and generation date exist before the lists are created. As in most methods
        /// here, exceptions are logged and not rethrown.
        /// </summary>
        public ReportModel(string internalName, ReportUserDetails reportUserDetails)
        {
            try
            {
                Initialize();
                // The title shown and the internal name start out equal.
                ReportTitleText = DisplayName = internalName;

                ReportObjectsList = new List<(Dictionary<string, (IReportable, int)>, bool, bool)>();
                ReportHtmlList = new List<List<string>>();
                ReportTableList = new List<StackPanel>();

                ReportUserDetails = reportUserDetails;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Copy constructor. It rebuilds the panels and HTML by replaying rhs.ReportObjectsList
        /// through GenerateReportFromObjectList, which also creates fresh lists. It takes
        /// rhs.ReportUserDetails and gets its own generation date from Initialize.
        /// </summary>
        public ReportModel(ReportModel rhs)
        {
            try
            {
                Initialize();
                ReportTitleText = DisplayName = rhs.DisplayName;
                // The tables are rebuilt before ReportUserDetails is assigned. Nothing during the
                // rebuild opens the details dialog, because openReport is false in
                // GenerateReportFromObjectList.
                GenerateReportFromObjectList(rhs.ReportObjectsList);
                ReportUserDetails = rhs.ReportUserDetails;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Works like the copy constructor but builds from the given list instead of rhs's.
        /// SaveToExcel uses it to make a horizontal version of the report.
        /// </summary>
        public ReportModel(ReportModel rhs, List<(Dictionary<string, (IReportable, int)>, bool, bool)> reportObjectsList)
        {
            try
            {
                Initialize();
                ReportTitleText = DisplayName = rhs.DisplayName;
                GenerateReportFromObjectList(reportObjectsList);
                ReportUserDetails = rhs.ReportUserDetails;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Stamps the generation date and wires each command to its method. The horizontal Excel
        /// command calls SaveToExcel with asIsOrHorizontal false, which first rebuilds every table
        /// in horizontal layout.
        /// </summary>
        private void Initialize()
        {
            try
            {
                DateTime ReportCreation_Time = DateTime.Now;
                // The time is taken once per model, so a model built for an Excel export or a copy
                // carries its own creation time.
                ReportGenerationDate = ReportCreation_Time.ToString();

                _SaveAsHTMLCommand = new DelegateCommand(() => SaveToHTML(), null);
                _SaveAsPdfCommand = new DelegateCommand(SaveToPDF, null);
                // Word is the program's only document writer: SaveToPDF lays the report out in Word
                // (SaveToWord) and exports it.
                _SaveAsWordCommand = new DelegateCommand(SaveToPDF, null);
                _SaveAsExcelCommand = new DelegateCommand(() => SaveToExcel(), null);
                _SaveAsExcelHorizontalCommand = new DelegateCommand(() => SaveToExcel(null, false), null);
                _DialogClosedCommand = new DelegateCommand(DialogClosedFunc, null); 
                _UpdateAllCommand = new DelegateCommand(UpdateAll, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Changes the title. When the report window is open, it pushes the current tables to the
        /// window again through OpenReportDialog.
        /// </summary>
        public void RenameReport(string newName)
        {
            try
            {
                ReportTitleText = DisplayName = newName;
                if(ReportWindow != null && ReportWindow.IsOpen)
                {
                    OpenReportDialog();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Renames an item key in every table whose first stored item has exactly the type
        /// itemType, and keeps the row position. The row's delete and update buttons capture the
        /// item name in their click handlers, so they are replaced with buttons bound to the new
        /// name.
        /// </summary>
        public void RenameReportItem(Type itemType, string oldName, string newName)
        {
            try
            {
                // Statistics rows are keyed by the text of their statistic type, and fit details
                // by a fixed name, so an item rename does not affect them.
                if(itemType == typeof(ResidualStatistics) || itemType == typeof(Statistics))
                {
                    return;
                }
                for(int i = 0; i < ReportObjectsList.Count; i++)
                {
                    var tableItemsDict = ReportObjectsList[i].Item1;
                    // Empty table dictionaries are skipped before the first entry is read.
                    if (tableItemsDict.Count > 0 && tableItemsDict.First().Value.Item1.GetType() == itemType)
                    {
                        if(tableItemsDict.Count > 0 && tableItemsDict.ContainsKey(oldName))
                        {
                            // The tuple keeps its row position, so only the key changes. The grid
                            // contents and the HTML fragment of the row are left as they are.
                            var valuePair = tableItemsDict[oldName];
                            tableItemsDict.Remove(oldName);
                            tableItemsDict[newName] = valuePair;
                            // Panel child 0 is the header or paragraph, so row position p sits in
                            // child p + 1. For example, an item at position 2 is child 3.
                            int tableRowNum = valuePair.Item2 + 1;
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                // i is copied into tableIndex so that each new click handler keeps
                                // this table's index. The for-loop variable itself is shared by
                                // all passes of the loop.
                                Grid tableRow = (Grid)ReportTableList[i].Children[tableRowNum];
                                int tableIndex = i;
                                // A row wrapper holds the item grid in child 0, the delete button
                                // in child 1 and, when there is one, the update button in child 2.
                                // Button height follows the item grid: a grid with one row
                                // definition gets the standard row height, and a taller grid gets
                                // the doubled height.
                                if (tableRow.Children.Count >= 2)
                                {
                                    Button delBtn = MakeDeleteBtn(((Grid)tableRow.Children[0]).RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                                    delBtn.Click += (sender, e) => { DeleteRow(tableIndex, newName); };
                                    tableRow.Children.RemoveAt(1);
                                    if(tableRow.Children.Count == 1)
                                    {
                                        tableRow.Children.Add(delBtn);
                                    }
                                    else
                                    {
                                        tableRow.Children.Insert(1, delBtn);
                                    }
                                    Grid.SetColumn(delBtn, 1);
                                }
                                // After the delete button is swapped, a third child means an
                                // update button exists. It is replaced in the same way so it also
                                // uses the new name.
                                if(tableRow.Children.Count == 3)
                                {
                                    Button updateBtn = MakeUpdateBtn(((Grid)tableRow.Children[0]).RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                                    updateBtn.Click += (sender, e) => { UpdateRow(tableIndex, newName); };
                                    tableRow.Children.RemoveAt(2);
                                    tableRow.Children.Add(updateBtn);
                                    Grid.SetColumn(updateBtn, 2);
                                }
                            }, true, System.Windows.Threading.DispatcherPriority.Normal);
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
        /// <summary>
        /// Adds the full text of an existing HTML file as one more single-fragment entry in
        /// ReportHtmlList. A file that does not exist is ignored.
        /// </summary>
        public void AppendHTMLFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    var htmlText = File.ReadAllText(filePath);
                    ReportHtmlList.Add(new List<string>() { htmlText });
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The main way to add items. For a new report that will be shown, invalid user details
        /// open the details dialog modally first, and a cancelled dialog stops the append. The list
        /// must hold one kind of item: the first element picks the branch, and the rest are cast to
        /// that type. When tableIndexToReplaceItem is set, the tables produced overwrite the tables
        /// starting at that index instead of being added at the end.
        /// </summary>
        public void AppendToReport(List<IReportable> reportItems, bool verticalOrHorizontal, bool openReport = true, bool isNewReport = false, int? tableIndexToReplaceItem = null)
        {
            try
            {
                bool okayToContinue = true;
                
                if(openReport && isNewReport && !ReportUserDetails.IsDataValid())
                {
                    // OpenDetailsDialog(true) returns the dialog result. A null result, from
                    // closing without a result or from a failure, counts as false.
                    okayToContinue = OpenDetailsDialog(true) ?? false;
                }

                if (okayToContinue && reportItems.Count > 0)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Features, relationships and statistics go to their builder as a whole
                        // list, because they share one table or are split into tables by type.
                        // Frames, fit details and graphs each become a table of their own, in list
                        // order.
                        if (reportItems[0] is APIFeatureBase)
                        {
                            AppendFeatureTableToReport(reportItems.Cast<APIFeatureBase>().ToList(), verticalOrHorizontal, tableIndexToReplaceItem);
                        }
                        else if (reportItems[0] is RelationshipDetails)
                        {
                            AppendRelationshipTableToReport(reportItems.Cast<RelationshipDetails>().ToList(), verticalOrHorizontal, tableIndexToReplaceItem);
                        }
                        else if (reportItems[0] is AlignmentFrame)
                        {
                            foreach (AlignmentFrame frame in reportItems)
                            {
                                AppendAlignmentToReport(frame, tableIndexToReplaceItem);
                            }
                        }
                        else if (reportItems[0] is CoordinateFrame)
                        {
                            foreach (CoordinateFrame frame in reportItems)
                            {
                                AppendCoordToReport(frame, tableIndexToReplaceItem);
                            }
                        }
                        else if (reportItems[0] is ResidualStatistics)
                        {
                            foreach (ResidualStatistics fitDetails in reportItems)
                            {
                                AppendFitDetailsToReport(fitDetails, tableIndexToReplaceItem);
                            }
                        }
                        else if (reportItems[0] is Statistics)
                        {
                            AppendStatisticsTableToReport(reportItems.Cast<Statistics>().ToList(), verticalOrHorizontal, tableIndexToReplaceItem);
                        }
                        else if (reportItems[0] is ReportGraph)
                        {
                            foreach (ReportGraph graph in reportItems)
                            {
                                AppendGraphToReport(graph, tableIndexToReplaceItem);
                            }
                        }
                    }, true, System.Windows.Threading.DispatcherPriority.Normal);

                    // The window is shown or refreshed only after the tables are built. An empty
                    // item list skips both steps.
                    if(openReport)
                    {
                        OpenReportDialog();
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
        /// Appends each (items, layout) pair with the report window shown, and takes the given user
        /// details only when they are valid. It then writes the HTML into directoryLink and, when
        /// Word is registered, makes the PDF through SaveToWord. The PDF path is MeasurePro_, the
        /// DisplayName and a month_day_year_hour_minute timestamp, with no extension; SaveToWord
        /// adds .pdf only to the path it opens afterwards.
        /// </summary>
        public void AddAndGeneratePDF(List<(List<IReportable>, bool)> tableList, ReportUserDetails reportUserDetails, string directoryLink)
        {
            try
            {

                foreach ((List<IReportable>, bool) reportInfo in tableList)
                {
                    // openReport is true but isNewReport stays false, so the details dialog is not
                    // forced here. The report window opens or refreshes on each pass.
                    AppendToReport(reportInfo.Item1, reportInfo.Item2, true);
                }

                // Invalid details are ignored, and the report keeps its current ones.
                if(reportUserDetails.IsDataValid())
                {
                    ReportUserDetails = reportUserDetails;
                }
                LogError.logger.Info("Inside SaveToPDF");

                // The HTML file is written into directoryLink itself. When Word is not registered
                // the method returns with that file left there; otherwise SaveToWord deletes it
                // after the export.
                string htmlpath = Path.Combine(directoryLink, DisplayName + ".html");

                if (File.Exists(htmlpath))
                {
                    File.Delete(htmlpath);
                }

                SaveToHTML(htmlpath);
                var pdfPath = Path.Combine(directoryLink, "MeasurePro_" + DisplayName + "_" + DateTime.Now.ToString("MM_dd_yy_HH_mm"));

                if (!IsMSWordInstalled())
                {
                    LogError.logger.Info("MS Word is not installed");
                    return;
                }
                SaveToWord(htmlpath, pdfPath);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the report. An open window only receives the current ReportTableList again.
        /// Otherwise a new Report window is built over this model and the table list, and it is
        /// shown in normal window state.
        /// </summary>
        public void OpenReportDialog()
        {
            try
            {
                if (ReportWindow != null && ReportWindow.IsOpen)
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() => {
                        ReportWindow.SetReportTables(ReportTableList);
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                    
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() => {
                        ReportWindow = new Dialogues.Report(this, ReportTableList);
                        ReportWindow.OnShowDialog(System.Windows.WindowState.Normal);
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Shows the user details dialog after closing any existing details window. While the
        /// report window is open the dialog is always modal. A modal dialog returns the ShowDialog
        /// result, and an accepted dialog refreshes the open report window so changed details show
        /// there. The modeless path and any exception return null.
        /// </summary>
        public bool? OpenDetailsDialog(bool waitUntilClose = false)
        {
            try
            {
                if (ReportDetailsWindow != null)
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() => {
                        ReportDetailsWindow.Close();
                        ReportDetailsWindow = null;
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                }
                if(ReportWindow != null && ReportWindow.IsOpen)
                {
                    waitUntilClose = true;
                }

                if (waitUntilClose)
                {
                    bool? detailsDialogRet = null;
                    MeasureProUtilities.InvokeUIAction(new Action(() => {
                        ReportDetailsWindow = new ReportDetails(ReportUserDetails, DisplayName, true);
                        detailsDialogRet = ReportDetailsWindow.ShowDialog();
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                    // The result set inside the UI action is read once InvokeUIAction has
                    // returned. A true result refreshes the report window only if that window is
                    // still open.
                    if (detailsDialogRet == true && ReportWindow != null && ReportWindow.IsOpen)
                    {
                        OpenReportDialog();
                    }
                    return detailsDialogRet;
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() => {
                        ReportDetailsWindow = new ReportDetails(ReportUserDetails, DisplayName, false);
                        ReportDetailsWindow.Show();
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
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
        /// Closes both windows and clears both fields. A report window that is no longer open is
        /// only forgotten, and in that case the method returns before it looks at the details
        /// window.
        /// </summary>
        public void CloseDialog()
        {
            try
            {
                if(ReportWindow != null)
                {
                    if(!ReportWindow.IsOpen)
                    {
                        ReportWindow = null;
                        return;
                    }
                    MeasureProUtilities.InvokeUIAction(new Action(() => 
                    {
                        ReportWindow.Close();
                        ReportWindow = null;
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                }
                if(ReportDetailsWindow != null)
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() => 
                    {
                        ReportDetailsWindow.Close();
                        ReportDetailsWindow = null;
                    }), true, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs from the dialog-closed command and passes this model's DisplayName to the handler
        /// assigned to DialogClosedAction. When no handler is assigned, the invocation throws and
        /// the exception is only logged.
        /// </summary>
        public void DialogClosedFunc()
        {
            try
            {
                DialogClosedAction.Invoke(DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Exports the report to an Excel workbook. With asIsOrHorizontal false, it clones the
        /// object list, sets every table's layout flag to horizontal, builds a separate ReportModel
        /// from that list and exports that model. Otherwise it writes the non-graph HTML fragments
        /// to a temporary file, opens the file in a new Excel instance, saves it in the Open XML
        /// workbook format and then opens the saved file.
        /// </summary>
        public void SaveToExcel(string filePath = null, bool asIsOrHorizontal = true)
        {
            try
            {
                if (!asIsOrHorizontal)
                {
                    var deepCopyRos = DeepCopyAClass.DeepClone<List<(Dictionary<string, (IReportable, int)>, bool, bool)>>(ReportObjectsList);
                    for(int i = 0; i < deepCopyRos.Count; i ++)
                    {
                        // Tuples are value types, so each entry is replaced as a whole with Item2
                        // set to false. Item1 and the nominal flag carry over unchanged.
                        deepCopyRos[i] = (deepCopyRos[i].Item1, false, deepCopyRos[i].Item3);
                    }
                    
                    // The new model's constructor replays the list through AppendToReport, which
                    // produces the per-type grouping and headers of the horizontal layout. Its own
                    // SaveToExcel call then takes the as-is path.
                    var horizontalModel = new ReportModel(this, deepCopyRos);
                    horizontalModel.SaveToExcel(filePath);
                    return;
                }
                string htmlpath = Path.Combine(Path.GetTempPath(), DisplayName + ".html");
                if (File.Exists(htmlpath))
                {
                    File.Delete(htmlpath);
                }

                List<List<string>> excelHtmlList = new List<List<string>>();
                // Graph tables are left out of the spreadsheet. A table is kept when it has no
                // stored items or when its first item is not a ReportGraph. The loop reads both
                // lists at the same index, so it needs ReportHtmlList and ReportObjectsList to
                // line up.
                for(int i = 0; i < ReportHtmlList.Count; i ++)
                {
                    if(ReportObjectsList[i].Item1.Count == 0 || !(ReportObjectsList[i].Item1.Values.First().Item1 is ReportGraph))
                    {
                        excelHtmlList.Add(ReportHtmlList[i]);
                    }
                }
                SaveToHTML(htmlpath, excelHtmlList);
                // The HTML file can be missing if SaveToHTML failed; in that case Excel is never
                // started.
                if (File.Exists(htmlpath))
                {
                    // A new Excel instance starts for every export and quits at the end, whether
                    // or not the user chose a file.
                    Microsoft.Office.Interop.Excel.Application excelApplication = new Microsoft.Office.Interop.Excel.ApplicationClass();
                    string savedFileName = string.Empty;

                    // Without filePath, the user picks the target in a save dialog. With filePath,
                    // the file goes into that folder and is named after the report title.
                    if (filePath == null)
                    {
                        savedFileName = CFileHandle.GetFileSaveLocation(ReportTitleText,
                            "Excel Files (.xlsx)|*.xlsx|*.xls|*.xlsm|All files (*.*)|*.*", false);
                    }
                    else
                    {
                        savedFileName = Path.Combine(filePath, ReportTitleText + ".xls");
                    }
                    // An empty result means the save dialog gave no path, so nothing is saved.
                    if (!string.IsNullOrEmpty(savedFileName))
                    {
                        Microsoft.Office.Interop.Excel.Workbook workbook = null;
                        // Failures while opening or saving are caught here, so the workbook can
                        // still be closed and Excel can still quit below.
                        try
                        {
                            workbook = excelApplication.Workbooks.Open(htmlpath);
                            // Opening the HTML file makes Excel load its tables. SaveAs then
                            // writes that content in the Open XML workbook format under the chosen
                            // name.
                            workbook.SaveAs(savedFileName, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                                AccessMode: Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange);

                            OpenSavedFile(savedFileName);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                        // The workbook is closed even when saving failed, as long as it was
                        // opened.
                        if(workbook != null)
                        {
                            workbook.Close();
                        }
                    }
                    excelApplication.Quit();
                    excelApplication = null;
                }
                // The temporary HTML file is removed whether or not a target file was chosen.
                if (File.Exists(htmlpath))
                {
                    File.Delete(htmlpath);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Exports the report as a PDF through Word. It writes the HTML to the temp folder, then
        /// takes the target from a save dialog or builds it from filePath and the title. It checks
        /// that Word is registered before calling SaveToWord, which also deletes the temporary
        /// HTML. When Word is missing or the dialog gives no path, the method returns with the
        /// temporary HTML file still in place.
        /// </summary>
        public void SaveToPDF(string filePath = "")
        {
            try
            {
                LogError.logger.Info("Inside SaveToPDF");

                var htmlpath = Path.Combine(Path.GetTempPath(), DisplayName + ".html");
                if (File.Exists(htmlpath))
                {
                    File.Delete(htmlpath);
                }

                SaveToHTML(htmlpath);
                var pdfPath = string.Empty;
                if (string.IsNullOrEmpty(filePath))
                {
                    pdfPath = CFileHandle.GetFileSaveLocation(ReportTitleText, "PDF Documents (.pdf)|*.pdf|All files (*.*)|*.*", false);
                }
                else
                {
                    // For example, the folder C:\Reports and the title Part A give C:\Reports\Part
                    // A.pdf.
                    pdfPath = filePath + "\\" + ReportTitleText + ".pdf";
                }

                if (!IsMSWordInstalled())
                {
                    LogError.logger.Info("MS Word is not installed");
                    return;
                }

                if (!string.IsNullOrEmpty(pdfPath))
                {
                    SaveToWord(htmlpath, pdfPath);
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                // The path is rebuilt from DisplayName because htmlpath exists only inside the try
                // block. Removing the file here covers failures that happen before SaveToWord gets
                // to delete it.
                if (File.Exists(Path.Combine(Path.GetTempPath(), DisplayName + ".html")))
                {
                    File.Delete(Path.Combine(Path.GetTempPath(), DisplayName + ".html"));
                };
            }
        }
        /// <summary>
        /// Converts HTML to PDF with an external wkhtmltopdf executable in the Others folder next
        /// to the entry assembly. Missing paths are filled in first. An empty htmlpath writes a
        /// fresh temporary HTML file, and an empty pdfPath asks the user for a target, with
        /// DisplayName plus a timestamp as the default name.
        /// </summary>
        public void ExecuteHtmlToPDFConvertor(string htmlpath, string pdfPath)
        {
            try
            {
                if (string.IsNullOrEmpty(htmlpath))
                {
                    htmlpath = Path.Combine(Path.GetTempPath(), DisplayName + ".html");
                    if (File.Exists(htmlpath))
                    {
                        File.Delete(htmlpath);
                    }
                    SaveToHTML(htmlpath);
                }
                if (string.IsNullOrEmpty(pdfPath))
                {
                    pdfPath = CFileHandle.GetFileSaveLocation(DisplayName + "_" + DateTime.Now.ToString("MM_dd_yy_HH_mm"),
                            "PDF Documents (.pdf)|*.pdf|All files (*.*)|*.*", false);
                }

                //--execute from process executor
                ProcessStartInfo info = new ProcessStartInfo();
                // The folder is the entry assembly's location cut at its last backslash. For
                // example, C:\App\MeasurePro.exe gives C:\App, so the tool is looked for at
                // C:\App\Others\wkhtmltopdf.exe.
                info = new ProcessStartInfo(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\Others\\wkhtmltopdf.exe");
                info.WorkingDirectory = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\Others\\";
                // Each path is wrapped in double quotes so that spaces inside it do not split it
                // into separate arguments.
                info.Arguments = "\"" + htmlpath + "\" \"" + pdfPath + "\"";
                info.UseShellExecute = false;
                LogError.logger.Info("Arguments: " + info.Arguments);
                Process.Start(info);

                // Process.Start returns without waiting for the converter. The short pause comes
                // before the PDF is opened with its associated program.
                Thread.Sleep(200);
                OpenSavedFile(pdfPath);

            }
            catch (Exception IWException)
            {
                LogError.logger.Error("Exception Message: " + IWException.Message);
                LogError.logger.Error("Exception Stack Trace: " + IWException.StackTrace);
            }
        }
        /// <summary>
        /// Builds the header row of a feature table as a WPF grid plus matching HTML that starts
        /// with TableHeader. The vertical layout has fixed columns: name, control and value, or,
        /// when the table pairs nominal and measured features, name, control, nominal, measured,
        /// tolerance and deviation. The horizontal layout has one column per property reported in
        /// the template for the first feature's type, so every feature in the list is expected to
        /// share that type. Any failure returns (null, null).
        /// </summary>
        public static (Grid, string) MakeFeatureTableHeader(List<APIFeatureBase> featuresList, bool verticalOrHorizontal, bool combineWithOthers)
        {
            try
            {
                Grid tableResultGrid = new Grid();
                tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                string htmlText = TableHeader;
                //-- make feature control table holder
                if (verticalOrHorizontal)
                {
                    // Three columns for plain tables, and six when nominal and measured values are
                    // shown side by side.
                    int rowColumnCount = combineWithOthers ? 6 : 3;
                    for (int j = 0; j < rowColumnCount; j++)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.DialougeFeatureName, 0, 0);
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportControl, 0, 1);
                    // The HTML row stays open here so the branch below can add the remaining
                    // header cells and close it.
                    htmlText = $"{htmlText}<tr><th>{MeasurePro.Properties.Resources.DialougeFeatureName}</th><th>{MeasurePro.Properties.Resources.ReportControl}</th>";
                    if(!combineWithOthers)
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.Value, 0, 2);
                        htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.Value}</th></tr>";
                    }
                    else
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.NominalValue, 0, 2);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.MeasuredValue, 0, 3);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportTol, 0, 4);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev, 0, 5);
                        htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.NominalValue}</th><th>{MeasurePro.Properties.Resources.MeasuredValue}</th><th>{MeasurePro.Properties.Resources.ReportTol}</th><th>{MeasurePro.Properties.Resources.ReportDev}</th></tr>";
                    }
                }
                else
                {
                    // The name of the first feature's FeatureType is converted to the
                    // ReportItemType with the same name, which selects the template of enabled
                    // properties.
                    FeatureType featType = featuresList[0].FeatureDetails.Featuretype;
                    ReportItemType reportItemType = MeasureProUtilities.ToEnumByName<ReportItemType>(featType.ToString());
                    List<(ReportItemProperty reportItemProp, string headerText)> reportItemPropertiesAndHeaderText = new List<(ReportItemProperty reportItemProp, string headerText)>();
                    Dictionary<ReportItemProperty, bool> featureReportsTemplate = ReportSettingsViewModel.ReportTemplates[reportItemType];
                    // Fixed display order for the geometric properties. Template entries outside
                    // this array either get their own handling further down or are not shown as
                    // columns.
                    ReportItemProperty[] tableReportOrder = new ReportItemProperty[] { ReportItemProperty.Center, ReportItemProperty.Apex, ReportItemProperty.Normal, ReportItemProperty.Axis,
                        ReportItemProperty.Diameter, ReportItemProperty.Height, ReportItemProperty.Length, ReportItemProperty.Width, ReportItemProperty.DistanceToApex, ReportItemProperty.ApexAngle };

                    List<ReportItemProperty> propOrder = new List<ReportItemProperty>();
                    // Collects the template's properties in the fixed order. The loop ends at the
                    // end of the order array, or earlier once it has found as many properties as
                    // the template holds.
                    for (int i = 0; propOrder.Count < featureReportsTemplate.Count && i < tableReportOrder.Length; i++)
                    {
                        if (featureReportsTemplate.ContainsKey(tableReportOrder[i]))
                        {
                            propOrder.Add(tableReportOrder[i]);
                        }
                    }

                    foreach (ReportItemProperty prop in propOrder)
                    {
                        if (featureReportsTemplate[prop])
                        {
                            // A point property gets three entries for X, Y and Z, and a direction
                            // property three for I, J and K. Any other enabled property gets one
                            // entry, and disabled template entries add nothing.
                            if (prop == ReportItemProperty.Center || prop == ReportItemProperty.Apex)
                            {
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.X));
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.Y));
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.Z));
                            }
                            else if (prop == ReportItemProperty.Normal || prop == ReportItemProperty.Axis)
                            {
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.I));
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.J));
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop) + " " + MeasurePro.Properties.Resources.K));
                            }
                            else
                            {
                                reportItemPropertiesAndHeaderText.Add((prop, MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop)));
                            }
                        }
                    }
                    // Example: a horizontal Circle table with Center and Diameter enabled and
                    // nominals present has 4 entries (Center X, Y and Z, plus Diameter). Times 3
                    // that gives 12; adding 1 for the name and 3 for the point group gives 16
                    // column definitions. Without nominals the count is 1 + 4 = 5.
                    bool showPoints = combineWithOthers && (featType == FeatureType.Circle || featType == FeatureType.Cylinder || featType == FeatureType.Point || featType == FeatureType.Sphere);
                    int totalItems = 1 + reportItemPropertiesAndHeaderText.Count * (combineWithOthers ? 3 : 1) +
                        (showPoints ? 3 : 0);
                    for (int j = 0; j < totalItems; j++)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.DialougeFeatureName, 0, 0);

                    htmlText = htmlText + $"<tr><th>{MeasurePro.Properties.Resources.DialougeFeatureName}</th>";
                    int colIndexItr = 1;
                    for (int i = 0; i < reportItemPropertiesAndHeaderText.Count; i++)
                    {
                        var item = reportItemPropertiesAndHeaderText[i];
                        if(combineWithOthers)
                        {
                            // In the combined layout the three entries of a point or direction are
                            // consecutive, as added above. The first of them writes nominal,
                            // measured and deviation headers for all three axes, filling 9
                            // columns, and i skips the other two. Example: Center X, Y and Z
                            // starting at column 1 fill columns 1 to 9, and the next property
                            // starts at column 10.
                            if(item.Item1 == ReportItemProperty.Center || item.Item1 == ReportItemProperty.Apex || item.Item1 == ReportItemProperty.Axis || item.Item1 == ReportItemProperty.Normal)
                            {
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportNom + " "+item.headerText, 0, colIndexItr);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportNom + " " + reportItemPropertiesAndHeaderText[i + 1].headerText, 0, colIndexItr + 1);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportNom + " " + reportItemPropertiesAndHeaderText[i + 2].headerText, 0, colIndexItr + 2);
                                htmlText = htmlText + $"<th>{MeasurePro.Properties.Resources.ReportNom} {item.headerText}</th><th>{MeasurePro.Properties.Resources.ReportNom} {reportItemPropertiesAndHeaderText[i + 1].headerText} </th><th>{MeasurePro.Properties.Resources.ReportNom} {reportItemPropertiesAndHeaderText[i + 2].headerText}</th>";

                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportMea + " "+ item.headerText, 0, colIndexItr + 3);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportMea + " " + reportItemPropertiesAndHeaderText[i + 1].headerText, 0, colIndexItr + 4);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportMea + " " + reportItemPropertiesAndHeaderText[i + 2].headerText, 0, colIndexItr + 5);
                                htmlText = htmlText + $"<th>{MeasurePro.Properties.Resources.ReportMea} {item.headerText}</th><th>{MeasurePro.Properties.Resources.ReportMea} {reportItemPropertiesAndHeaderText[i + 1].headerText}</th><th>{MeasurePro.Properties.Resources.ReportMea} {reportItemPropertiesAndHeaderText[i + 2].headerText}</th>";

                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + item.headerText, 0, colIndexItr + 6);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + reportItemPropertiesAndHeaderText[i + 1].headerText, 0, colIndexItr + 7);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + reportItemPropertiesAndHeaderText[i + 2].headerText, 0, colIndexItr + 8);
                                htmlText = htmlText + $"<th>{MeasurePro.Properties.Resources.ReportDev} {item.headerText}</th><th>{MeasurePro.Properties.Resources.ReportDev} {reportItemPropertiesAndHeaderText[i + 1].headerText}</th><th>{MeasurePro.Properties.Resources.ReportDev} {reportItemPropertiesAndHeaderText[i + 2].headerText}</th>";
                                colIndexItr = colIndexItr + 9;
                                i = i + 2;
                            }
                            else
                            {
                                // A single-valued property gets nominal, measured and deviation
                                // headers in three adjacent columns.
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportNom + " " + item.headerText, 0, colIndexItr);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportMea + " " + item.headerText, 0, colIndexItr + 1);
                                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + item.headerText, 0, colIndexItr + 2);
                                htmlText = htmlText + $"<th>{MeasurePro.Properties.Resources.ReportNom} {item.headerText}</th><th>{MeasurePro.Properties.Resources.ReportMea} {item.headerText}</th><th>{MeasurePro.Properties.Resources.ReportDev} {item.headerText}</th>";
                                colIndexItr = colIndexItr + 3;
                                
                            }
                        }
                        else
                        {
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, item.headerText, 0, colIndexItr);
                            htmlText = htmlText + $"<th>{item.headerText}</th>";
                            colIndexItr++;
                        }
                    }
                    // Extra header groups: a distance column for circle, cylinder, point and
                    // sphere features in the combined layout, and an RMS column when the template
                    // enables RMS. In the combined layout each of these also gets tolerance and
                    // deviation columns.
                    List<string> otherReports = new List<string>();
                    if(showPoints)
                    {
                        otherReports.Add(MeasurePro.Properties.Resources.Distance);
                    }
                    if (featureReportsTemplate.ContainsKey(ReportItemProperty.RMS) && featureReportsTemplate[ReportItemProperty.RMS])
                    {
                        otherReports.Add(MeasurePro.Properties.Resources.ReportRMS);
                    }
                    foreach (string prop in otherReports)
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, prop, 0, colIndexItr);
                        htmlText = htmlText + $"<th>{prop}</th>";
                        colIndexItr++;
                        if (combineWithOthers)
                        {
                            // The tolerance and deviation labels take the next two columns,
                            // matching the HTML headers.
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportTol + " " + prop, 0, colIndexItr);
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + prop, 0, colIndexItr + 1);
                            htmlText = htmlText + $"<th>{MeasurePro.Properties.Resources.ReportTol} {prop}</th><th>{MeasurePro.Properties.Resources.ReportDev} {prop}</th>";
                            colIndexItr = colIndexItr + 2;
                        }
                    }
                    // Creation time, device position and coordinate frame columns come last, each
                    // only when it is enabled. The template is indexed directly here, so it must
                    // contain all three keys.
                    List<ReportItemProperty> otherTableProps = new List<ReportItemProperty>(3);
                    otherTableProps.Add(ReportItemProperty.CreationTime);
                    otherTableProps.Add(ReportItemProperty.DevicePosition);
                    otherTableProps.Add(ReportItemProperty.CoordinateFrame);
                    foreach (ReportItemProperty prop in otherTableProps)
                    {
                        if (featureReportsTemplate[prop])
                        {
                            string itemAllText = MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(prop);
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, itemAllText, 0, colIndexItr);
                            htmlText = htmlText + $"<th>{itemAllText}</th>";
                            colIndexItr++;
                        }
                    }
                    htmlText = htmlText + $"</tr>";

                }
                return (tableResultGrid, htmlText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
        /// <summary>
        /// Builds the header row of a relationship table as a grid plus HTML. The vertical layout
        /// uses name, control and value columns, or name, control, nominal, measured, tolerance and
        /// deviation when the table has nominals. The horizontal layout takes its columns from the
        /// first relationship's GenerateReportDetails.
        /// </summary>
        public static (Grid, string) MakeRelationshipTableHeader(List<RelationshipDetails> relationshipsList, bool verticalOrHorizontal, bool combineWithOthers)
        {
            try
            {
                Grid tableResultGrid = new Grid();
                string htmlText = TableHeader;
                tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                if (verticalOrHorizontal)
                {
                    for (int j = 0; j < (combineWithOthers ? 6 : 3); j++)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportRelationshipName, 0, 0);
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportControl, 0, 1);
                    htmlText = $"{htmlText}<tr><th>{MeasurePro.Properties.Resources.ReportRelationshipName}</th><th>{MeasurePro.Properties.Resources.ReportControl}</th>";
                    if(combineWithOthers)
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.NominalValue, 0, 2);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.MeasuredValue, 0, 3);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportTol, 0, 4);
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev, 0, 5);
                        htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.NominalValue}</th><th>{MeasurePro.Properties.Resources.MeasuredValue}</th><th>{MeasurePro.Properties.Resources.ReportTol}</th><th>{MeasurePro.Properties.Resources.ReportDev}</th></tr>";
                    }
                    else
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.Value, 0, 2);
                        htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.Value}</th></tr>";
                    }
                }
                else
                {
                    List<(ReportItemProperty reportItemProp, string headerText)> reportItemProperties = relationshipsList[0].GenerateReportDetails();

                    // The column count is one name column, one per detail, and 3 more when there
                    // are nominals. Example: the details [Distance] with nominals give 1 + 1 + 3 =
                    // 5 columns, holding the name plus the nominal, measured, tolerance and
                    // deviation of the distance.
                    for (int j = 0; j < 1 + reportItemProperties.Count + (combineWithOthers ? 3 : 0); j++)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportRelationshipName, 0, 0);
                    htmlText = $"{htmlText}<tr><th>{MeasurePro.Properties.Resources.ReportRelationshipName}</th>";
                    int colIndItr = 1;
                    foreach (var item in reportItemProperties)
                    {
                        // Only Distance and Angle details expand into nominal, measured, tolerance
                        // and deviation columns. Other details stay single columns even when there
                        // are nominals.
                        if (combineWithOthers && (item.reportItemProp == ReportItemProperty.Distance || item.reportItemProp == ReportItemProperty.Angle))
                        {
                            var headerLabelBase = MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(item.reportItemProp);
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportNom + " " + headerLabelBase, 0, colIndItr, true, false);
                            htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.ReportNom} {headerLabelBase} </th>";
                            colIndItr++;
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportMea + " " + headerLabelBase, 0, colIndItr, true, false);
                            htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.ReportMea} {headerLabelBase} </th>";
                            colIndItr++;
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportTol + " " + headerLabelBase, 0, colIndItr, true, false);
                            htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.ReportTol} {headerLabelBase} </th>";
                            colIndItr++;
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportDev + " " + headerLabelBase, 0, colIndItr, true, false);
                            htmlText = $"{htmlText}<th>{MeasurePro.Properties.Resources.ReportDev} {headerLabelBase} </th>";
                            colIndItr++;
                        }
                        else
                        {
                            var headerLabelBase = MeasurePro.Utilities.MeasureProUtilities.ReportItemPropertyToString(item.reportItemProp);
                            MeasureProUtilities.AddLabelToGrid(tableResultGrid, headerLabelBase, 0, colIndItr, true, false);
                            htmlText = $"{htmlText}<th>{headerLabelBase}</th>";
                            colIndItr++;
                        }
                    }
                    htmlText = htmlText + $"</tr>";
                }
                return (tableResultGrid, htmlText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
        /// <summary>
        /// Builds the header for a statistics table. The vertical layout is a two-column grid of
        /// statistic type and value. The horizontal layout has columns for the item names, control,
        /// lower and upper specification limits and a deviation flag, with a nominal item column
        /// after the names when the first statistic has one, then one column per statistic type. An
        /// empty list gives (null, null).
        /// </summary>
        public static (Grid, string) MakeStatisticsTableHeader(List<Statistics> stats, bool verticalOrHorizontal)
        {
            try
            {
                Grid tableResultGrid = new Grid();
                tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                string htmlText = TableHeader;
                if (verticalOrHorizontal)
                {
                    tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportStatisticType, 0, 0);
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.Value, 0, 1);
                    htmlText = $"{htmlText}<tr><th>{MeasurePro.Properties.Resources.ReportStatisticType}</th><th>{MeasurePro.Properties.Resources.Value}</th></tr>";
                }
                else
                {
                    if(stats.Count == 0)
                    {
                        return (null, null);
                    }
                    tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                    List<string> headerLabels = new List<string>(5) { MeasurePro.Properties.Resources.ReportItems, MeasurePro.Properties.Resources.ReportControl, MeasurePro.Properties.Resources.ReportLSL, MeasurePro.Properties.Resources.ReportUSL, 
                    MeasurePro.Properties.Resources.ReportIsDeviation};
                    // The nominal item column goes to position 1, right after the item names.
                    // MakeStatisticsHorizontalTable makes the same insert, so header and data stay
                    // aligned.
                    if(stats[0].NominalItem != null && stats[0].NominalItem.Length > 0)
                    {
                        headerLabels.Insert(1, MeasurePro.Properties.Resources.ReportNominalItem);
                    }
                    int i = 0;
                    foreach(string item in headerLabels)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, item, 0, i, true, false);
                        htmlText = $"{htmlText}<td>{item}";
                        i ++;
                    }

                    // The statistic type columns follow the fixed labels in list order, and the
                    // column counter i carries on from them.
                    foreach (Statistics stat in stats)
                    {
                        tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasureProUtilities.StatisticsTypeToString(stat.StatisticsType), 0, i, true, false);
                        htmlText = $"{htmlText}<td>{MeasureProUtilities.StatisticsTypeToString(stat.StatisticsType)}";
                        i ++;
                    }
                    htmlText = $"{htmlText}</tr>";
                }
                return (tableResultGrid, htmlText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
        /// <summary>
        /// Builds the single data row of a horizontal statistics table, in the column order of
        /// MakeStatisticsTableHeader: joined item names, control, limits and deviation flag, with
        /// an optional nominal item, then each statistic's value. Numbers use the fixed-point
        /// format at the display precision; for example, precision 3 turns 1.23456 into 1.235.
        /// </summary>
        public static (Grid, string) MakeStatisticsHorizontalTable(List<Statistics> stats)
        {
            try
            {
                if (stats.Count == 0)
                {
                    return (null, null);
                }
                Grid tableResultGrid = new Grid();
                string htmlText = $"<tr>";
                tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                // The deviation cell is the text of whether NominalItem is non-null, so it reads
                // True or False.
                List<string> headerLabels = new List<string>(5) {string.Join(", ", stats[0].ItemNames), stats[0].ControlName, stats[0].LSL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()),
                    stats[0].USL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()), (stats[0].NominalItem != null).ToString() };
                if (stats[0].NominalItem != null && stats[0].NominalItem.Length > 0)
                {
                    headerLabels.Insert(1, stats[0].NominalItem);
                }
                int i = 0;
                foreach (string item in headerLabels)
                {
                    tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, item, 0, i, true, false);
                    htmlText = $"{htmlText}<td>{item}";
                    i++;
                }

                foreach (Statistics stat in stats)
                {
                    tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    // The grid receives the raw double through another AddLabelToGrid overload,
                    // while the HTML cell is formatted here to the display precision.
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, stat.Value, 0, i, true, false, null, false);
                    htmlText = $"{htmlText}<td>{stat.Value.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString())}";
                    i++;
                }
                htmlText = $"{htmlText}</tr>";
                return (tableResultGrid, htmlText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
        #region Privates
        /// <summary>
        /// Rebuilds all three lists from a stored object list by replaying each table through
        /// AppendToReport without opening the window. Each table's items go into an array at their
        /// stored row positions, which restores row order without depending on dictionary order.
        /// The stored nominal flag is not passed on; the Append methods work it out again from the
        /// items. A table with no stored items, such as a horizontal statistics table, yields an
        /// empty list and adds nothing.
        /// </summary>
        private void GenerateReportFromObjectList(List<(Dictionary<string, (IReportable, int)>, bool, bool)> objectsList)
        {
            try
            {
                ReportObjectsList = new List<(Dictionary<string, (IReportable, int)>, bool, bool)>();
                ReportHtmlList = new List<List<string>>();
                ReportTableList = new List<StackPanel>();
                foreach ((Dictionary<string, (IReportable, int)> reports, bool vertOrHor, bool combineWithOtherReports) in objectsList)
                {
                    IReportable[] convertedDict = new IReportable[reports.Count];
                    foreach((IReportable rep, int indexInTable) in reports.Values)
                    {
                        convertedDict[indexInTable] = rep;
                    }
                    // openReport is false, so the window stays closed while the tables are
                    // rebuilt.
                    AppendToReport(convertedDict.ToList(), vertOrHor, false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds feature tables. The vertical layout puts all features in one table. The
        /// horizontal layout makes one table per feature type, because each type has its own
        /// columns. Each table gets its header, one row for each feature that returns a grid, and a
        /// closing tag; the tables are then appended or written over the tables starting at
        /// tableIndexToReplaceItem.
        /// </summary>
        private void AppendFeatureTableToReport(List<APIFeatureBase> tableObjects, bool verticalOrHorizontal, int? tableIndexToReplaceItem = null)
        {
            try
            {
                if (tableObjects.Count == 0)
                {
                    return;
                }
                List<List<APIFeatureBase>> features = new List<List<APIFeatureBase>>();
                if (verticalOrHorizontal)
                {
                    features.Add(tableObjects);
                }
                else
                {
                    // Groups keep the order in which each type first appears. For example, Circle
                    // A, Plane B, Circle C give the tables [A, C] and [B].
                    foreach (APIFeatureBase feature in tableObjects)
                    {
                        bool added = false;
                        int i = 0;
                        while (i < features.Count && !added)
                        {
                            if (features[i][0].FeatureDetails.Featuretype == feature.FeatureDetails.Featuretype)
                            {
                                added = true;
                                break;
                            }
                            i++;
                        }
                        if (added)
                        {
                            features[i].Add(feature);
                        }
                        else
                        {
                            features.Add(new List<APIFeatureBase>() { feature });
                        }
                    }
                }
                List<(Dictionary<string, (IReportable, int)>, bool, bool)> newItems = new List<(Dictionary<string, (IReportable, int)>, bool, bool)>();
                List<StackPanel> tableList = new List<StackPanel>();
                List<List<string>> htmlTableListList = new List<List<string>>();
                // tableIndexItr starts at the replacement index, or at the end of the list, and
                // gives each new table the index its buttons will use.
                int tableIndexItr = tableIndexToReplaceItem ?? ReportTableList.Count;
                foreach (var featuresListList in features)
                {
                    // A table shows nominal and measured columns when any of its features has
                    // corresponding features.
                    bool areThereAnyNominals = false;
                    foreach (APIFeatureBase feat in featuresListList)
                    {
                        if (feat.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            areThereAnyNominals = true;
                            break;
                        }
                    }

                    if (areThereAnyNominals)
                    {
                        List<APIFeatureBase> measuredFeatures = new List<APIFeatureBase>();
                        List<(int, APIFeatureBase)> nominalFeatures = new List<(int, APIFeatureBase)>();
                        // Nominal-type features that have a counterpart go into measuredFeatures.
                        // Measured-type features that have a counterpart go into nominalFeatures,
                        // together with their position in the table list.
                        for (int i = 0; i < featuresListList.Count; i++)
                        {
                            APIFeatureBase feat = featuresListList[i];
                            if (feat.CorrespondingNominalOrMeasuredFeatures.Count > 0 && feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                            {
                                measuredFeatures.Add(feat);
                            }
                            else if (feat.CorrespondingNominalOrMeasuredFeatures.Count > 0 && feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                            {
                                nominalFeatures.Add((i, feat));
                            }
                        }
                        int numRemoved = 0;
                        if (measuredFeatures.Count > 0)
                        {
                            // A Measured-type feature whose first counterpart is one of the
                            // Nominal-type features in the same table is removed, so the pair is
                            // listed once, under the Nominal-type entry. numRemoved corrects the
                            // stored positions: removing positions 1 and 3 calls RemoveAt(1) and
                            // then RemoveAt(2).
                            foreach ((int indexInList, APIFeatureBase nomFeature) in nominalFeatures)
                            {
                                if (measuredFeatures.Contains(nomFeature.CorrespondingNominalOrMeasuredFeatures.First().Value))
                                {
                                    featuresListList.RemoveAt(indexInList - numRemoved);
                                    numRemoved++;
                                }
                            }
                        }
                    }

                    // The header is built after the removals, from the final feature list.
                    var tableHeader = MakeFeatureTableHeader(featuresListList, verticalOrHorizontal, areThereAnyNominals);
                    var ItemsDict = new Dictionary<string, (IReportable, int)>();
                    var elementList = new List<Grid>() { tableHeader.Item1 };
                    var namesList = new List<string>();
                    List<string> htmlText = new List<string>() { tableHeader.Item2 };
                    // indexInTable counts only rows that produced a grid. Stored positions
                    // therefore stay without gaps and equal the panel child index minus one.
                    int indexInTable = 0;
                    foreach (APIFeatureBase feature in featuresListList)
                    {
                        var allGridAndHtml = feature.AllToReportGridAndHtml(verticalOrHorizontal, areThereAnyNominals);
                        if (allGridAndHtml.Item1 != null)
                        {
                            // Feature names are dictionary keys, so two features with the same
                            // name throw here. The catch below logs the exception, and none of the
                            // tables from this call are added.
                            ItemsDict.Add(feature.FeatureDetails.FeatureName, (DeepCopyAClass.DeepClone(feature), indexInTable));
                            htmlText.Add(allGridAndHtml.Item2);
                            elementList.Add(allGridAndHtml.Item1);
                            namesList.Add(feature.FeatureDetails.FeatureName);
                            indexInTable++;
                        }
                    }
                    htmlText.Add("</table><br>");
                    // A table in which no feature produced a row is dropped.
                    if (namesList.Count > 0)
                    {
                        // The computed nominal flag is stored with the table, so UpdateRow can
                        // later tell when it changes.
                        newItems.Add((ItemsDict, verticalOrHorizontal, areThereAnyNominals));
                        tableList.Add(MakeTable(elementList, namesList, tableIndexItr, true));
                        htmlTableListList.Add(htmlText);
                        tableIndexItr++;
                    }
                }

                // Replacement removes as many existing tables as were just built, starting at the
                // given index, and inserts the new ones there, the same way in all three lists.
                // tableIndexItr started at that index, so the new buttons already point at the
                // right tables.
                if (tableIndexToReplaceItem != null)
                {
                    ReportObjectsList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportObjectsList.InsertRange(tableIndexToReplaceItem.Value, newItems);

                    ReportHtmlList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportHtmlList.InsertRange(tableIndexToReplaceItem.Value, htmlTableListList);

                    ReportTableList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportTableList.InsertRange(tableIndexToReplaceItem.Value, tableList);
                }
                else
                {
                    ReportObjectsList.AddRange(newItems);
                    ReportHtmlList.AddRange(htmlTableListList);
                    ReportTableList.AddRange(tableList);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds relationship tables the same way as AppendFeatureTableToReport. The vertical
        /// layout makes one table, the horizontal layout makes one table per RelationshipType, and
        /// rows are keyed by DisplayName. Unlike the feature path, a table is added even when none
        /// of its rows produced a grid.
        /// </summary>
        private void AppendRelationshipTableToReport(List<RelationshipDetails> tableObjects, bool verticalOrHorizontal, int? tableIndexToReplaceItem = null)
        {
            try
            {
                if (tableObjects.Count == 0)
                {
                    return;
                }
                List<List<RelationshipDetails>> tables = new List<List<RelationshipDetails>>();
                if (verticalOrHorizontal)
                {
                    tables.Add(tableObjects);
                }
                else
                {
                    foreach (RelationshipDetails detail in tableObjects)
                    {
                        bool added = false;
                        int i = 0;
                        while (i < tables.Count && !added)
                        {
                            if (tables[i][0].RelationshipType == detail.RelationshipType)
                            {
                                added = true;
                                break;
                            }
                            i++;
                        }
                        if (added)
                        {
                            tables[i].Add(detail);
                        }
                        else
                        {
                            tables.Add(new List<RelationshipDetails>() { detail });
                        }
                    }
                }
                List<(Dictionary<string, (IReportable, int)>, bool, bool)> newItems = new List<(Dictionary<string, (IReportable, int)>, bool, bool)>();
                List<StackPanel> tableList = new List<StackPanel>();
                List<List<string>> htmlTableListList = new List<List<string>>();
                int tableIndexItr = tableIndexToReplaceItem ?? ReportTableList.Count;
                foreach (var tableList_ in tables)
                {
                    // A relationship counts as having a nominal when its Nominal value is not
                    // exactly zero.
                    bool areThereAnyNominals = false;
                    foreach (RelationshipDetails details in tableList_)
                    {
                        if (details.Nominal != 0)
                        {
                            areThereAnyNominals = true;
                            break;
                        }
                    }
                    
                    var tableHeader = MakeRelationshipTableHeader(tableList_, verticalOrHorizontal, areThereAnyNominals);
                    
                    var ItemsDict = new Dictionary<string, (IReportable, int)>();
                    var elementList = new List<Grid>() { tableHeader.Item1 };
                    var namesList = new List<string>();
                    List<string> htmlText = new List<string>() { tableHeader.Item2 };
                    int indexInTable = 0;
                    foreach (RelationshipDetails details in tableList_)
                    {
                        var allGridAndHtml = details.AllToReportGridAndHtml(verticalOrHorizontal, areThereAnyNominals);
                        if (allGridAndHtml.Item1 != null)
                        {
                            ItemsDict.Add(details.DisplayName, (DeepCopyAClass.DeepClone(details), indexInTable));
                            htmlText.Add(allGridAndHtml.Item2);
                            elementList.Add(allGridAndHtml.Item1);
                            namesList.Add(details.DisplayName);
                            indexInTable++;
                        }
                    }
                    htmlText.Add("</table><br>");
                    // The nominal flag computed above is stored with the table, so UpdateRow can
                    // later detect a change.
                    newItems.Add((ItemsDict, verticalOrHorizontal, areThereAnyNominals));
                    tableList.Add(MakeTable(elementList, namesList, tableIndexItr, true));
                    htmlTableListList.Add(htmlText);
                    tableIndexItr++;
                }

                if (tableIndexToReplaceItem != null)
                {
                    ReportObjectsList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportObjectsList.InsertRange(tableIndexToReplaceItem.Value, newItems);

                    ReportHtmlList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportHtmlList.InsertRange(tableIndexToReplaceItem.Value, htmlTableListList);

                    ReportTableList.RemoveRange(tableIndexToReplaceItem.Value, newItems.Count);
                    ReportTableList.InsertRange(tableIndexToReplaceItem.Value, tableList);

                }
                else
                {
                    ReportObjectsList.AddRange(newItems);
                    ReportHtmlList.AddRange(htmlTableListList);
                    ReportTableList.AddRange(tableList);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Fit details become a paragraph with the fit points text above a one-item table in
        /// vertical layout.
        /// </summary>
        private void AppendFitDetailsToReport(ResidualStatistics fitDetails, int? tableIndexToReplaceItem = null)
        {
            try
            {
                AppendParagraphAndTableToReport(MeasurePro.Properties.Resources.ReportFitPoints, fitDetails, true, tableIndexToReplaceItem);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// An alignment frame becomes a paragraph naming the frame above a one-item table. The
        /// frame's DisplayName is its key, so it gets an update button.
        /// </summary>
        private void AppendAlignmentToReport(AlignmentFrame frame, int? tableIndexToReplaceItem = null)
        {
            try
            {
                AppendParagraphAndTableToReport(MeasurePro.Properties.Resources.ReportAlignmentFrameName + ": " + frame.DisplayName, frame, true, tableIndexToReplaceItem);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Works like AppendAlignmentToReport, with the coordinate frame label.
        /// </summary>
        private void AppendCoordToReport(CoordinateFrame frame, int? tableIndexToReplaceItem = null)
        {
            try
            {
                AppendParagraphAndTableToReport(MeasurePro.Properties.Resources.ReportCoordinateFrameName + ": " + frame.DisplayName, frame, true, tableIndexToReplaceItem);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds one statistics table. The control, limits, nominal item and item names are all
        /// read from the first statistic. The vertical layout shows a paragraph with those details,
        /// the raw data table, the statistics header and one row per statistic. The horizontal
        /// layout produces HTML only.
        /// </summary>
        private void AppendStatisticsTableToReport(List<Statistics> stats, bool verticalOrHorizontal, int? tableIndexToReplaceItem = null)
        {
            try
            {
                if(stats.Count == 0)
                {
                    return;
                }
                if (verticalOrHorizontal)
                {
                    // Example paragraph: the control line, then a nominal item line when it is
                    // non-empty, then the limits written as LSL - USL (for example 0.100 - 0.500
                    // at precision 3), and a deviation statistics line when NominalItem is not
                    // null.
                    string paragraphText = "\n" + MeasurePro.Properties.Resources.ReportControl + ": " + stats[0].ControlName +
                        (stats[0].NominalItem != null && stats[0].NominalItem.Length > 0 ? ("\n" + MeasurePro.Properties.Resources.ReportNominalItem + ": " + stats[0].NominalItem) : "") +
                        "\n" + MeasurePro.Properties.Resources.ReportSpecificationLimits + ": " + stats[0].LSL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) +
                        " - " + stats[0].USL.ToString("F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + (stats[0].NominalItem != null ? ("\n" + MeasurePro.Properties.Resources.ReportDeviationStatistics) : "");

                    Dictionary<string, (IReportable, int)> ItemsDict = new Dictionary<string, (IReportable, int)>();
                    List<Grid> elementList = new List<Grid>();
                    List<string> names = new List<string>();
                    string htmlText;
                    List<string> htmlTable = new List<string>();
                    Grid paragraphGrid = new Grid();
                    TextBlock paragraph = new TextBlock() { Text = paragraphText, TextWrapping = TextWrapping.Wrap };
                    paragraphGrid.Children.Add(paragraph);
                    elementList.Add(paragraphGrid);
                    htmlText = "<p>" + paragraphText + "</p>";
                    // Newlines become <br> tags so the HTML breaks lines where the TextBlock does.
                    htmlText = htmlText.Replace("\n", "<br>");
                    htmlTable.Add(htmlText);

                    // Grids and HTML are added in the order paragraph, data table, header, then
                    // rows. DeleteRow skips these three leading elements by adding 3 to a row
                    // position.
                    var nameAndTableRepItems = MakeStatDataTable(stats[0].ItemNames, stats[0].Data, stats[0].ReportItemProperty, stats[0].ControlName);
                    elementList.Add(nameAndTableRepItems.Item1);
                    htmlTable.Add(nameAndTableRepItems.Item2);
                    var tableHeader = MakeStatisticsTableHeader(stats, true);
                    elementList.Add(tableHeader.Item1);
                    htmlTable.Add(tableHeader.Item2);

                    int indexInTable = 0;
                    foreach (Statistics stat in stats)
                    {
                        var allGridAndHtml = stat.AllToReportGridAndHtml(true, false);
                        // A statistic without a row grid ends the method before anything is
                        // written to the report lists.
                        if (allGridAndHtml.Item1 == null)
                        {
                            return;
                        }
                        var statName = MeasureProUtilities.StatisticsTypeToString(stat.StatisticsType);
                        names.Add(statName);
                        // Keys are the texts of the statistic types, which is why RenameReportItem
                        // skips statistics tables.
                        ItemsDict[statName] = (DeepCopyAClass.DeepClone(stat), indexInTable);
                        elementList.Add(allGridAndHtml.Item1);
                        htmlTable.Add(allGridAndHtml.Item2);
                        indexInTable++;
                    }
                    htmlTable.Add("</table><br>");
                    // Replacement writes only the one table at that index, unlike the feature and
                    // relationship paths, which can replace several tables.
                    if(tableIndexToReplaceItem.HasValue)
                    {
                        int tableIndexToReplace = tableIndexToReplaceItem.Value;
                        ReportObjectsList[tableIndexToReplace] = (ItemsDict, true, false);
                        ReportHtmlList[tableIndexToReplace] = htmlTable;
                        // MakeTable starts the buttons at the fourth element and gets false for
                        // the update button, so statistic rows get only a delete button.
                        ReportTableList[tableIndexToReplace] = MakeTable(elementList, names, tableIndexToReplace, false, 3);
                    }
                    else
                    {
                        ReportObjectsList.Add((ItemsDict, true, false));
                        ReportHtmlList.Add(htmlTable);
                        ReportTableList.Add(MakeTable(elementList, names, ReportTableList.Count, false, 3));
                    }
                }
                else
                {
                    // The horizontal statistics path creates only HTML. An empty panel goes into
                    // ReportTableList so the parallel lists keep the same length, and the object
                    // dictionary stays empty.
                    Dictionary<string, (IReportable, int)> ItemsDict = new Dictionary<string, (IReportable, int)>();
                    List<string> htmlTable = new List<string>();
                    // The header row and the single data row share one column order. Only the
                    // header's HTML is used here, and its grid is discarded.
                    htmlTable.Add(MakeStatisticsTableHeader(stats, verticalOrHorizontal).Item2);
                    htmlTable.Add(MakeStatisticsHorizontalTable(stats).Item2);
                    htmlTable.Add("</table><br>");
                    if (tableIndexToReplaceItem.HasValue)
                    {
                        int tableIndexToReplace = tableIndexToReplaceItem.Value;
                        ReportObjectsList[tableIndexToReplace] = (ItemsDict, verticalOrHorizontal, false);
                        ReportHtmlList[tableIndexToReplace] = htmlTable;
                        ReportTableList[tableIndexToReplace] = new StackPanel();
                    }
                    else
                    {
                        ReportObjectsList.Add((ItemsDict, verticalOrHorizontal, false));
                        ReportHtmlList.Add(htmlTable);
                        ReportTableList.Add(new StackPanel());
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
        /// Adds a graph as one table keyed Graph: a value table built from the graph's data, then
        /// the graph itself. The value table comes before the first button row, so only the graph
        /// row gets a delete button, and it gets no update button.
        /// </summary>
        private void AppendGraphToReport(ReportGraph graph, int? tableIndexToReplaceItem = null)
        {
            try
            {
                var graphAllGridAndHtml = graph.AllToReportGridAndHtml(true, false);
                // A graph that returns no grid adds nothing to the report.
                if (graphAllGridAndHtml.Item1 == null)
                {
                    return;
                }
                var graphValueTable = MakeStatDataTable(graph.ItemNames, graph.Data, graph.ReportItemProperty, graph.ControlName);

                if(tableIndexToReplaceItem.HasValue)
                {
                    int tableIndexToReplace = tableIndexToReplaceItem.Value;
                    ReportObjectsList[tableIndexToReplace] = (new Dictionary<string, (IReportable, int)>() { { "Graph", (DeepCopyAClass.DeepClone(graph), 0) } }, true, false);
                    ReportHtmlList[tableIndexToReplace] =
                        new List<string>(2) { graphValueTable.Item2, graphAllGridAndHtml.Item2 };
                    ReportTableList[tableIndexToReplace] = MakeTable(new List<Grid>(2) { graphValueTable.Item1, graphAllGridAndHtml.Item1 }, new List<string>(1) { "Graph" }, tableIndexToReplace, false, 1);
                }
                else
                {
                    ReportObjectsList.Add((new Dictionary<string, (IReportable, int)>() { { "Graph", (DeepCopyAClass.DeepClone(graph), 0) } }, true, false));
                    ReportHtmlList.Add(new List<string>(2) { graphValueTable.Item2, graphAllGridAndHtml.Item2 });
                    ReportTableList.Add(MakeTable(new List<Grid>(2) { graphValueTable.Item1, graphAllGridAndHtml.Item1 }, new List<string>(1) { "Graph" }, ReportTableList.Count, false, 1));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Shared builder for single-item tables: a wrapped paragraph above the item's grid, with
        /// matching HTML. The key is the DisplayName for IAPIDataType items, ResidualStatistics for
        /// fit details, and empty for anything else.
        /// </summary>
        private void AppendParagraphAndTableToReport(string paragraphText, IReportable item, bool verticalOrHorizontal, int? tableIndexToReplaceItem = null)
        {
            try
            {
                var itemAllGridAndHtml = item.AllToReportGridAndHtml(verticalOrHorizontal, false);
                if (itemAllGridAndHtml.Item1 == null)
                {
                    return;
                }
                
                string htmlText = "<p>" + paragraphText + "</p>";
                htmlText = htmlText.Replace("\n", "<br>");
                Grid paragraphGrid = new Grid();
                TextBlock paragraph = new TextBlock() { Text = paragraphText, TextWrapping = TextWrapping.Wrap };
                paragraphGrid.Children.Add(paragraph);
                paragraphGrid.Margin = new Thickness(0, 0, 0, 10);
                string itemName = "";
                // isTableDeletable is passed to MakeTable as its addUpdateButton argument. Only
                // IAPIDataType items therefore get an update button, while every item row gets a
                // delete button.
                bool isTableDeletable = false;
                if(item is IAPIDataType apiItem)
                {
                    itemName = apiItem.DisplayName;
                    isTableDeletable = true;
                }
                else if (item is ResidualStatistics)
                {
                    itemName = "ResidualStatistics";
                }
                if (tableIndexToReplaceItem != null)
                {
                    int tableItemIndex = tableIndexToReplaceItem.Value;
                    ReportObjectsList[tableItemIndex] = (new Dictionary<string, (IReportable, int)>() { { itemName, (DeepCopyAClass.DeepClone(item), 0) } }, verticalOrHorizontal, false);
                    ReportHtmlList[tableItemIndex] =
                        new List<string>(2) { htmlText, itemAllGridAndHtml.Item2 };
                    ReportTableList[tableItemIndex] = MakeTable(new List<Grid>(2) { paragraphGrid, itemAllGridAndHtml.Item1 }, new List<string>(1) { itemName }, tableItemIndex, isTableDeletable, 1);
                }
                else
                {
                    ReportObjectsList.Add((new Dictionary<string, (IReportable, int)>() { { itemName, (DeepCopyAClass.DeepClone(item), 0) } }, verticalOrHorizontal, false));
                    ReportHtmlList.Add(new List<string>(2) { htmlText, itemAllGridAndHtml.Item2 });
                    ReportTableList.Add(MakeTable(new List<Grid>(2) { paragraphGrid, itemAllGridAndHtml.Item1 }, new List<string>(1) { itemName }, ReportTableList.Count, isTableDeletable, 1));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Wraps a table's grids in a vertical panel. Grids before rowToStartAddDeleteBtns go into
        /// a three-column grid with empty button columns, so they line up with the item rows. The
        /// remaining grids get a delete button and an optional update button, taking the item names
        /// in order. A single grid always gets buttons. With no names the panel is empty, and too
        /// few names for the rows throws, which is logged and also gives an empty panel.
        /// </summary>
        private StackPanel MakeTable(List<Grid> gridList, List<string> itemNames, int tableIndex, bool addUpdateButton = false, int rowToStartAddDeleteBtns = 1)
        {
            try
            {
                StackPanel tableStackPanel = new StackPanel();
                tableStackPanel.Orientation = Orientation.Vertical;
                int i = 0;
                int itemNameItr = 0;
                if(itemNames.Count == 0)
                {
                    return tableStackPanel;
                }
                foreach (Grid grid in gridList)
                {
                    // Example: a graph table passes the value table and the graph with
                    // rowToStartAddDeleteBtns set to 1. The value table is wrapped without
                    // buttons, and the graph row is bound to the name Graph.
                    if(gridList.Count > 1 && i < rowToStartAddDeleteBtns)
                    {
                        Grid nonBtnGrid = new Grid();
                        nonBtnGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        var delCol = new ColumnDefinition() { Width = new GridLength(deleteColumnWidth) };
                        nonBtnGrid.ColumnDefinitions.Add(delCol);
                        var updateCol = new ColumnDefinition() { Width = new GridLength(deleteColumnWidth) };
                        nonBtnGrid.ColumnDefinitions.Add(updateCol);

                        nonBtnGrid.Children.Add(grid);
                        Grid.SetColumn(grid, 0);
                        tableStackPanel.Children.Add(nonBtnGrid);
                    }
                    else
                    {
                        tableStackPanel.Children.Add(AddDeleteAndUpdateButtonToRow(grid, tableIndex, itemNames[itemNameItr], addUpdateButton));
                        itemNameItr ++;
                    }
                    i++;
                }

                tableStackPanel.Margin = new Thickness(0, 0, 0, 10);
                
                return tableStackPanel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return new StackPanel();
        }
        /// <summary>
        /// Builds a two-column table of item names and values, headed by the item name label and
        /// the control name. Angle properties are converted to the selected angle unit and all
        /// other values to the selected length unit. Lists of different lengths give (null, null).
        /// </summary>
        private (Grid, string) MakeStatDataTable(List<string> names, List<double> data, ReportItemProperty property, string controlName)
        {
            try
            {
                if (names.Count != data.Count)
                {
                    return (null, null);
                }
                Grid tableResultGrid = new Grid();
                string htmlText = TableHeader;
                tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                tableResultGrid.ColumnDefinitions.Add(new ColumnDefinition());
                MeasureProUtilities.AddLabelToGrid(tableResultGrid, MeasurePro.Properties.Resources.ReportItemName, 0, 0);
                MeasureProUtilities.AddLabelToGrid(tableResultGrid, controlName, 0, 1);
                htmlText = $"{htmlText}<tr> <th>{MeasurePro.Properties.Resources.ReportItemName}</th><th>{controlName}</th></tr>";
                // Row i + 1 holds value i, because row 0 is the header.
                for (int i = 0; i < data.Count; i++)
                {
                    tableResultGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Constants.ReportGridRowHeight) });
                    htmlText = $"{htmlText}<tr><td>{names[i]}";
                    MeasureProUtilities.AddLabelToGrid(tableResultGrid, names[i], i + 1, 0, true, false);
                    if (property == ReportItemProperty.ApexAngle || property == ReportItemProperty.Angle)
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, UnitsConverter.ConvertToSelectedAngleUnitAndToString(data[i]), i + 1, 1, true, false);
                        htmlText = $"{htmlText}<td>{UnitsConverter.ConvertToSelectedAngleUnitAndToString(data[i])}";
                    }
                    else
                    {
                        MeasureProUtilities.AddLabelToGrid(tableResultGrid, UnitsConverter.ConvertToSelectedLengthUnitAndToString(data[i]), i + 1, 1, true, false);
                        htmlText = $"{htmlText}<td>{UnitsConverter.ConvertToSelectedLengthUnitAndToString(data[i])}";
                    }
                    htmlText = $"{htmlText}</tr>";
                }

                tableResultGrid.Margin = new Thickness(0, 0, 0, 10);
                htmlText += "</table><br>";
                return (tableResultGrid, htmlText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null);
        }
        /// <summary>
        /// Wraps a row grid with a delete button and, optionally, an update button. Their click
        /// handlers capture tableIndex and itemName, and those captured values go out of date when
        /// tables shift or items are renamed. DeleteRow and RenameReportItem rebuild the buttons
        /// for that reason.
        /// </summary>
        private Grid AddDeleteAndUpdateButtonToRow(Grid tableRow, int tableIndex, string itemName, bool addUpdateButton = true)
        {
            Grid nonBtnGrid = new Grid();
            try
            {
                nonBtnGrid.ColumnDefinitions.Add(new ColumnDefinition());
                var delCol = new ColumnDefinition() { Width = new GridLength(deleteColumnWidth) };
                nonBtnGrid.ColumnDefinitions.Add(delCol);
                var updateCol = new ColumnDefinition() { Width = new GridLength(deleteColumnWidth) };
                nonBtnGrid.ColumnDefinitions.Add(updateCol);

                nonBtnGrid.Children.Add(tableRow);
                Grid.SetColumn(tableRow, 0);


                // Button height follows the row. A single-row grid uses the standard row height,
                // and a taller one uses (ReportGridRowHeight − 2) × 2. With a row height of 25
                // that is 46, and MakeDeleteBtn makes the button 4 less, so 42.
                Button delBtn = MakeDeleteBtn(tableRow.RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                delBtn.Click += (sender, e) => { DeleteRow(tableIndex, itemName); };
                nonBtnGrid.Children.Add(delBtn);
                Grid.SetColumn(delBtn, 1);

                if (addUpdateButton)
                {
                    Button updateBtn = MakeUpdateBtn(tableRow.RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                    updateBtn.Click += (sender, e) => { UpdateRow(tableIndex, itemName); };
                    nonBtnGrid.Children.Add(updateBtn);
                    Grid.SetColumn(updateBtn, 2);
                }
                nonBtnGrid.Margin = new Thickness(0, 0, 0, 2);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return nonBtnGrid;
        }
        /// <summary>
        /// Builds the red X button. Its height is the given row height minus 4, so it fits inside
        /// the row with a small gap.
        /// </summary>
        private Button MakeDeleteBtn(double height)
        {
            try
            {
                return new Button()
                {
                    Content = "X",
                    FontSize = 20,
                    Background = new SolidColorBrush(Color.FromRgb((byte)243, (byte)16, (byte)16)),
                    Foreground = Brushes.White,
                    VerticalAlignment = VerticalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 5, 0),
                    ToolTip = new ToolTip { Content = MeasurePro.Properties.Resources.TooltipDeleteThisFeatureTable },
                    Height = height - 4
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }
        /// <summary>
        /// Builds the blue update button that shows the update icon from the application's
        /// resources. Like the delete button, it is 4 less than the row height.
        /// </summary>
        private Button MakeUpdateBtn(double height)
        {
            try
            {
                return new Button()
                {
                    Content = new Image()
                    {
                        Source = new BitmapImage(new Uri("pack://application:,,/src/Images/ReportWindowIcons/update.png")),
                        Stretch = Stretch.Uniform,
                        Margin = new Thickness(5)
                    },
                    FontSize = 20,
                    Background = new SolidColorBrush(Colors.Blue),
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0),
                    ToolTip = new ToolTip { Content = MeasurePro.Properties.Resources.TooltipUpdateThisItemWithItsCurrentVersionInTheTree },
                    Height = height - 4
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }
        /// <summary>
        /// Removes one item from a table. Stored row positions above the removed one drop by one so
        /// they stay without gaps, and the matching panel child and HTML fragment are removed;
        /// statistics rows sit 3 past their position and other rows 1 past it. Example: rows A(0),
        /// B(1), C(2); deleting B removes child and fragment 2, and C becomes 1. When the table is
        /// left empty, it is removed from all three lists and from the window's panel, after the
        /// buttons of every later table are rebuilt to point one index lower.
        /// </summary>
        private void DeleteRow(int tableIndex, string itemName)
        {
            try
            {
                var tableRowObj = ReportObjectsList[tableIndex].Item1[itemName];
                // The keys are copied into a list on each pass, so values can be reassigned while
                // looping.
                for (int i = 0; i < ReportObjectsList[tableIndex].Item1.Count; i++)
                {
                    string key = ReportObjectsList[tableIndex].Item1.Keys.ToList()[i];
                    var item = ReportObjectsList[tableIndex].Item1[key];
                    if (item.Item2 > tableRowObj.Item2)
                    {
                        ReportObjectsList[tableIndex].Item1[key] = (item.Item1, item.Item2 - 1);
                    }
                }
                // The type is checked before the entry is removed below, because it is read from
                // the dictionary.
                if (ReportObjectsList[tableIndex].Item1[itemName].Item1 is Statistics)
                {
                    ReportTableList[tableIndex].Children.RemoveAt(tableRowObj.Item2 + 3);
                    ReportHtmlList[tableIndex].RemoveAt(tableRowObj.Item2 + 3);
                }
                else
                {
                    ReportTableList[tableIndex].Children.RemoveAt(tableRowObj.Item2 + 1);
                    ReportHtmlList[tableIndex].RemoveAt(tableRowObj.Item2 + 1);
                }

                ReportObjectsList[tableIndex].Item1.Remove(itemName);
                if (ReportObjectsList[tableIndex].Item1.Count == 0)
                {
                    // Removing this table moves every later table down one index, so their item
                    // rows get new delete and update buttons bound to i − 1. Each row child is
                    // found the same way as above: 3 past the position for statistics and 1 past
                    // it otherwise.
                    for (int i = tableIndex + 1; i < ReportObjectsList.Count; i++)
                    {
                        foreach (string name in ReportObjectsList[i].Item1.Keys)
                        {
                            var item = ReportObjectsList[i].Item1[name].Item1;
                            int rowInd = ReportObjectsList[i].Item1[name].Item2;
                            if (item is Statistics)
                            {
                                rowInd += 3;
                            }
                            else
                            {
                                rowInd++;
                            }
                            Grid tableRow = (Grid)ReportTableList[i].Children[rowInd];
                            int newIndex = i - 1;
                            if (tableRow.Children.Count >= 2)
                            {
                                Button delBtn = MakeDeleteBtn(((Grid)tableRow.Children[0]).RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                                delBtn.Click += (sender, e) => { DeleteRow(newIndex, name); };
                                tableRow.Children.RemoveAt(1);
                                if (tableRow.Children.Count == 1)
                                {
                                    tableRow.Children.Add(delBtn);
                                }
                                else
                                {
                                    tableRow.Children.Insert(1, delBtn);
                                }
                                Grid.SetColumn(delBtn, 1);
                            }
                            if (tableRow.Children.Count == 3)
                            {
                                Button updateBtn = MakeUpdateBtn(((Grid)tableRow.Children[0]).RowDefinitions.Count == 1 ? Constants.ReportGridRowHeight : (Constants.ReportGridRowHeight - 2) * 2);
                                updateBtn.Click += (sender, e) => { UpdateRow(newIndex, name); };
                                tableRow.Children.RemoveAt(2);
                                tableRow.Children.Add(updateBtn);
                                Grid.SetColumn(updateBtn, 2);
                            }
                        }
                    }

                    // ReportWindow.ReportDataStackPanel is changed directly, so this step needs
                    // the report window to exist. Its children follow the same table order as the
                    // lists.
                    ReportTableList.RemoveAt(tableIndex);
                    ReportObjectsList.RemoveAt(tableIndex);
                    ReportHtmlList.RemoveAt(tableIndex);
                    ReportWindow.ReportDataStackPanel.Children.RemoveAt(tableIndex);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Replaces one item with its current version from GetObjectUpdated and refreshes its row.
        /// For vertical feature and relationship tables, it works out whether the table still has
        /// nominals. The whole table is rebuilt at its index when the item is a frame, the table is
        /// horizontal or the nominal flag changed; otherwise only the row's item grid and HTML
        /// fragment are swapped. When no current version is found, a message box tells the user.
        /// </summary>
        private void UpdateRow(int tableIndex, string itemName)
        {
            try
            {
                var tableRowObj = ReportObjectsList[tableIndex].Item1[itemName];
                if (tableRowObj.Item1 is IAPIDataType repItem)
                {
                    var newObject = GetObjectUpdated.Invoke(itemName, repItem);
                    if (newObject != null)
                    {
                        // The stored copy is replaced first, so a rebuild below already uses the
                        // new item at the same position.
                        ReportObjectsList[tableIndex].Item1[itemName] = ((IReportable)DeepCopyAClass.DeepClone(newObject), tableRowObj.Item2);
                        bool areThereNominalsOrMeasured = ReportObjectsList[tableIndex].Item3;
                        // Example: in a vertical feature table without nominals, an updated
                        // feature that now has a counterpart sets the flag to true, which forces a
                        // rebuild into the six-column layout. If the updated feature lost its
                        // counterpart, the other stored features are checked before the flag is
                        // cleared.
                        if (newObject is APIFeatureBase && ReportObjectsList[tableIndex].Item2)
                        {
                            if (!ReportObjectsList[tableIndex].Item3 && ((APIFeatureBase)newObject).CorrespondingNominalOrMeasuredFeatures.Count > 0)
                            {
                                areThereNominalsOrMeasured = true;
                            }
                            else if (ReportObjectsList[tableIndex].Item3 && ((APIFeatureBase)newObject).CorrespondingNominalOrMeasuredFeatures.Count == 0)
                            {
                                areThereNominalsOrMeasured = false;
                                foreach ((IReportable rep, int tableInd) in ReportObjectsList[tableIndex].Item1.Values)
                                {
                                    var newFeat = (((APIFeatureBase)rep), tableInd);
                                    if (newFeat.Item1.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                                    {
                                        areThereNominalsOrMeasured = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (newObject is RelationshipDetails && ReportObjectsList[tableIndex].Item2)
                        {
                            if (!ReportObjectsList[tableIndex].Item3 && ((RelationshipDetails)newObject).Nominal != 0)
                            {
                                areThereNominalsOrMeasured = true;
                            }
                            else if (ReportObjectsList[tableIndex].Item3 && ((RelationshipDetails)newObject).Nominal == 0)
                            {
                                areThereNominalsOrMeasured = false;
                                foreach ((IReportable rep, int tableInd) in ReportObjectsList[tableIndex].Item1.Values)
                                {
                                    var newItem = ((RelationshipDetails)rep, tableInd);
                                    if (newItem.Item1.Nominal != 0)
                                    {
                                        areThereNominalsOrMeasured = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Horizontal tables are always rebuilt, because their columns come from
                        // the type template rather than from one item.
                        if (newObject is AlignmentFrame || newObject is CoordinateFrame || !ReportObjectsList[tableIndex].Item2 || areThereNominalsOrMeasured != ReportObjectsList[tableIndex].Item3)
                        {
                            var ReportObjectsForTable = ReportObjectsList[tableIndex];
                            // Items are put in order by their stored positions before the rebuild,
                            // as in GenerateReportFromObjectList.
                            IReportable[] convertedDict = new IReportable[ReportObjectsForTable.Item1.Count];
                            foreach ((IReportable rep, int indexInTable) in ReportObjectsForTable.Item1.Values)
                            {
                                convertedDict[indexInTable] = rep;
                            }
                            // openReport true refreshes the window, isNewReport false skips the
                            // details check, and tableIndex makes the Append method overwrite this
                            // table.
                            AppendToReport(convertedDict.ToList(), ReportObjectsForTable.Item2, true, false, tableIndex);
                        }
                        else
                        {
                            int rowToUpdate = tableRowObj.Item2;
                            var newAllGridAndHtml = (newObject as IReportable).AllToReportGridAndHtml(ReportObjectsList[tableIndex].Item2, ReportObjectsList[tableIndex].Item3);
                            StackPanel panelToUpdate = ReportTableList[tableIndex];
                            // The header occupies child 0, so the item at position p is child p +
                            // 1. The same offset indexes the HTML fragments.
                            if(panelToUpdate.Children.Count >= 1)
                            {
                                rowToUpdate ++;
                            }
                            Grid updateGrid = (Grid)panelToUpdate.Children[rowToUpdate];
                            // Only the item grid in column 0 is swapped. The wrapper keeps its
                            // buttons, whose captured index and name still match.
                            updateGrid.Children.RemoveAt(0);
                            updateGrid.Children.Insert(0, newAllGridAndHtml.Item1);
                            Grid.SetColumn(newAllGridAndHtml.Item1, 0);
                            ReportHtmlList[tableIndex][rowToUpdate] = newAllGridAndHtml.Item2;
                        }
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpTheOriginalObjectForThisReportItemCouldNotBeFoundPossibleReasonsMayBeTheRenamingOfTheObjectInTheTreeOrDeletion, MeasurePro.Properties.Resources.ReportMeasureProReport, MessageBoxButton.OK, MessageBoxImage.Hand, false, "UpdateRow", true);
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
        /// Rebuilds the whole report with the current version of each item that GetObjectUpdated
        /// can find, keeping stored positions and layout flags. Items with no current version, and
        /// items that are not IAPIDataType, are carried over from their stored copy. Nothing is
        /// rebuilt unless at least one item was found.
        /// </summary>
        private void UpdateAll()
        {
            try
            {
                var repObjList = new List<(Dictionary<string, (IReportable, int)>, bool, bool)>();
                bool replaceList = false;
                foreach ((Dictionary<string, (IReportable, int)> tableDict, bool vertOrHor, bool areThereNomOrMea) in ReportObjectsList)
                {
                    var newTableDict = new Dictionary<string, (IReportable, int)>();
                    var newReportTuple = (newTableDict, vertOrHor, areThereNomOrMea);
                    foreach (string itemName in tableDict.Keys)
                    {
                        IReportable item = tableDict[itemName].Item1;
                        if (item is IAPIDataType repItem)
                        {
                            var newObject = GetObjectUpdated.Invoke(itemName, repItem);
                            if (newObject != null)
                            {
                                newTableDict.Add(itemName, ((IReportable)DeepCopyAClass.DeepClone(newObject), tableDict[itemName].Item2));
                                replaceList = true;
                                continue;
                            }
                        }
                        newTableDict.Add(itemName, (DeepCopyAClass.DeepClone(item), tableDict[itemName].Item2));
                    }
                    repObjList.Add(newReportTuple);
                }
                if (replaceList)
                {
                    // The rebuild replaces all three lists. OpenReportDialog then shows them, and
                    // opens the window if it was closed.
                    GenerateReportFromObjectList(repObjList);
                    OpenReportDialog();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes the Word cover page: the title in large red bold capitals, a five-row table of
        /// operator, organization, generation date, email and length unit, and a screenshot of the
        /// current view. The screenshot is saved in the MPReport folder of the program's temp
        /// directory.
        /// </summary>
        private void GetCoverPage(ref Document wordDoc)
        {
            try
            {
                var paragraphs = wordDoc.Content.Paragraphs;
                //add heading
                Paragraph paragraph1 = paragraphs.Add(Type.Missing);
                paragraph1.Range.InsertBefore(ReportTitleText);
                paragraph1.Range.Font.Bold = 1;
                paragraph1.Range.Font.AllCaps = 1;
                paragraph1.Range.Font.Size = 40;
                paragraph1.Range.Font.Color = WdColor.wdColorRed;
                paragraph1.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);
                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);

                paragraphs = wordDoc.Content.Paragraphs;
                Paragraph paragraphSITable = paragraphs.Add(Type.Missing);
                paragraphSITable.Range.InsertParagraphAfter();
                paragraphSITable.Range.Font.Bold = 1;
                paragraphSITable.Range.Font.AllCaps = 1;
                paragraphSITable.Range.Font.Size = 20;
                paragraphSITable.Range.Font.Color = WdColor.wdColorSkyBlue;
                // The table is inserted over the new paragraph's range with 5 rows and 2 columns,
                // labels in column 1 and values in column 2.
                Table SIPartposTable = wordDoc.Tables.Add(paragraphSITable.Range, 5, 2, Type.Missing, Type.Missing);
                SIPartposTable.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleDouble;
                SIPartposTable.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

                SIPartposTable.Cell(1, 1).Range.Text = MeasurePro.Properties.Resources.ReportOperator + ": ";
                SIPartposTable.Cell(1, 2).Range.Text = OperatorText;

                SIPartposTable.Cell(2, 1).Range.Text = MeasurePro.Properties.Resources.ReportOrganization + ": ";
                SIPartposTable.Cell(2, 2).Range.Text = OrganizationText;

                SIPartposTable.Cell(3, 1).Range.Text = MeasurePro.Properties.Resources.ReportGeneratedOn+ ": ";
                SIPartposTable.Cell(3, 2).Range.Text = ReportGenerationDate;

                SIPartposTable.Cell(4, 1).Range.Text = MeasurePro.Properties.Resources.ReportEmail + ": ";
                SIPartposTable.Cell(4, 2).Range.Text = EmailText;

                SIPartposTable.Cell(5, 1).Range.Text = MeasurePro.Properties.Resources.ReportLengthUnit + ": ";
                SIPartposTable.Cell(5, 2).Range.Text = MeasureProUtilities.ToEnumString<LengthUnitType>(MeasureProSetting.MPSettings.LengthUnit);
                SIPartposTable.AutoFitBehavior(WdAutoFitBehavior.wdAutoFitWindow);

                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);
                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);
                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);
                wordDoc.Words.Last.InsertBreak(WdBreakType.wdLineBreak);

                paragraphs = wordDoc.Content.Paragraphs;
                Paragraph paragraph3 = paragraphs.Add(Type.Missing);
                paragraph3.Range.InsertParagraphAfter();
                paragraph3.Format.SpaceAfter = 10;

                //get screenshot
                string directoryPath = Path.Combine(MeasureProSetting.MPSettings.MeasureProTempDirectory, @"MPReport");
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                // The screenshot file is named after the report title, so a later report with the
                // same title overwrites it.
                string pictureFile = Path.Combine(directoryPath, ReportTitleText + "_screenshot.png");
                LogError.logger.Info("Screenshot saved at: " + pictureFile);
                VisualizeUtilities.SaveVizualizeScreenshot(pictureFile, HoopsSegmentKeyIdentifier.NONE, "");
                // The picture is placed in the empty paragraph added above, after the cover table.
                wordDoc.InlineShapes.AddPicture(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), pictureFile), Range: paragraph3.Range);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Joins HTML fragments into one UTF-8 document and writes it to a file. With no list given
        /// it uses ReportHtmlList. With no path it asks the user through a save dialog, and a null
        /// answer writes nothing. Fragments are written table by table in list order, each table's
        /// fragments in their own order, and FileMode.Create replaces any existing file.
        /// </summary>
        private void SaveToHTML(string tempPath = "", List<List<string>> htmlListList = null)
        {

            try
            {
                string pageBreak = "<p style = 'page-break-before: always;'> &nbsp;</p>";
                string documentcontents = pageBreak + "<!doctype html><head> <meta charset='utf-8'> </head><body style='color:#000000'>";
                if(htmlListList == null)
                {
                    htmlListList = ReportHtmlList;
                }
                foreach (var reportHtmlList in htmlListList)
                {
                    foreach (var reportHtmlText in reportHtmlList)
                    {
                        documentcontents = documentcontents + reportHtmlText;
                    }
                }
                documentcontents = documentcontents + "</body></html>";
                if (string.IsNullOrEmpty(tempPath))
                {
                    tempPath = CFileHandle.GetFileSaveLocation("MeasurePro_" + DisplayName + "_" + DateTime.Now.ToString("MM_dd_yy_HH_mm"),
                            "HTML Documents (.html)|*.html|All files (*.*)|*.*", false);
                }

                if (tempPath != null)
                {
                    using (FileStream fs = new FileStream(tempPath, FileMode.Create))
                    {
                        using (StreamWriter w = new StreamWriter(fs, System.Text.Encoding.UTF8))
                        {
                            w.Write(documentcontents);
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
        /// <summary>
        /// Makes the PDF through Word. A new Word instance gets a document with the cover page, a
        /// page break and the HTML file inserted and auto-formatted. Each section then gets a
        /// header with logos and a footer with a user details table and a contact line. The
        /// document is saved as a temporary .doc, exported as PDF and closed, and Word quits; the
        /// HTML input and the temporary .doc are then deleted and the PDF is opened.
        /// </summary>
        private void SaveToWord(string filePath, string pdfPath)
        {
            try
            {
                LogError.logger.Info("MS Word is installed");
                Microsoft.Office.Interop.Word._Application application = new Application();
                Microsoft.Office.Interop.Word.Document wordDoc = application.Documents.Add();

                GetCoverPage(ref wordDoc);

                wordDoc.Words.Last.InsertBreak(WdBreakType.wdPageBreak);
                Paragraph contentParagraph = wordDoc.Content.Paragraphs.Add();
                // InsertFile pulls the whole HTML file into the new paragraph, and AutoFormat
                // applies Word's automatic formatting to it.
                contentParagraph.Range.InsertFile(filePath);
                contentParagraph.Range.AutoFormat();
                try
                {
                    // The product logo is expected as ApiLogo.png next to the entry assembly.
                    var pictureFile = Path.Combine(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')), @"ApiLogo.png");
                    // Each section's primary header and footer are set, so sections that come from
                    // the inserted content get them as well.
                    foreach (Section section in wordDoc.Sections)
                    {
                        HeaderFooter header = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                        header.Range.ParagraphFormat.SpaceAfter = 10;
                        header.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                        header.Range.Font.ColorIndex = WdColorIndex.wdBlue;
                        header.Range.Font.Size = 10;
                        header.Range.Font.Color = WdColor.wdColorRed;

                        // The organization logo is optional. Any failure while adding it is logged
                        // without stopping the rest of the header.
                        if (!string.IsNullOrEmpty(OrganizationLogoPathText))
                        {
                            try
                            {
                                // AddPicture arguments: not linked, saved with the document, left
                                // 400, top −20, width 40 and height 30 points.
                                header.Shapes.AddPicture(OrganizationLogoPathText, 0, 1, 400, -20, 40, 30);
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            }
                        }
                        // The same call places the product logo at the left edge, 80 by 50 points.
                        header.Shapes.AddPicture(pictureFile, 0, 1, 0, -20, 80, 50);

                        Range footerRange = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                        footerRange.Font.ColorIndex = WdColorIndex.wdDarkRed;
                        footerRange.Font.Size = 10;
                        footerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                        // Footer table of 2 rows by 2 columns: operator and part name in the first
                        // row, organization and part number in the second.
                        Microsoft.Office.Interop.Word.Table SIPartposTable = wordDoc.Tables.Add(footerRange, 2, 2, Type.Missing, Type.Missing);

                        SIPartposTable.Borders.OutsideLineStyle = WdLineStyle.wdLineStyleDouble;
                        SIPartposTable.Borders.InsideLineStyle = WdLineStyle.wdLineStyleSingle;

                        string info;
                        for (int r = 1; r <= 2; r++)
                        {
                            for (int c = 1; c <= 2; c++)
                            {
                                if (r == 1 && c == 1)
                                {
                                    info = MeasurePro.Properties.Resources.ReportOperator + ": " + OperatorText;
                                    SIPartposTable.Cell(r, c).Range.Text = info;
                                }
                                else if (r == 1 && c == 2)
                                {
                                    info = MeasurePro.Properties.Resources.ReportPartName + ": " + PartNameText;
                                    SIPartposTable.Cell(r, c).Range.Text = info;
                                }
                                else if (r == 2 && c == 1)
                                {
                                    info = MeasurePro.Properties.Resources.ReportOrganization + ": " + OrganizationText;
                                    SIPartposTable.Cell(r, c).Range.Text = info;
                                }
                                else if (r == 2 && c == 2)
                                {
                                    info = MeasurePro.Properties.Resources.ReportPartNumber + ": " + PartNumberText;
                                    SIPartposTable.Cell(r, c).Range.Text = info;
                                }
                            }
                        }


                        Paragraph footerEndParagraph = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Paragraphs.Add();
                        footerEndParagraph.Range.Text = @"INFO@REPORTS.EXAMPLE  |  WWW.REPORTS.EXAMPLE  |  1-555-010-0100";
                        footerEndParagraph.Range.Font.Size = 10;
                        footerEndParagraph.Range.Font.Color = WdColor.wdColorRed;
                        footerEndParagraph.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphDistribute;

                    }
                    // Export is skipped for an empty pdfPath, but the cleanup below still runs.
                    if (!string.IsNullOrEmpty(pdfPath))
                    {
                        try
                        {
                            // Every export saves to the same MPReportTemp.doc in the temp folder,
                            // which is deleted after the export.
                            wordDoc.SaveAs2(Path.Combine(Path.GetTempPath(), "MPReportTemp.doc"), WdSaveFormat.wdFormatDocument);
                            wordDoc.ExportAsFixedFormat(pdfPath, WdExportFormat.wdExportFormatPDF, OpenAfterExport: false,
                                OptimizeFor: WdExportOptimizeFor.wdExportOptimizeForOnScreen, Range: WdExportRange.wdExportAllDocument, From: 1, To: 1, Item: WdExportItem.wdExportDocumentContent,
                                IncludeDocProps: true, KeepIRM: true, CreateBookmarks: WdExportCreateBookmarks.wdExportCreateHeadingBookmarks, DocStructureTags: true,
                                BitmapMissingFonts: true, UseISO19005_1: false);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }
                    wordDoc.Close();
                    application.Quit();
                    application = null;
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    if (File.Exists(Path.Combine(Path.GetTempPath(), "MPReportTemp.doc")))
                    {
                        File.Delete(Path.Combine(Path.GetTempPath(), "MPReportTemp.doc"));
                    };
                    // Only the path used to open the result gets .pdf added. ExportAsFixedFormat
                    // was given the path as it was passed in.
                    if (!Path.HasExtension(pdfPath))
                    {
                        pdfPath = pdfPath + ".pdf";
                    };
                    OpenSavedFile(pdfPath);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    // When a step fails after the document was created, the document is closed
                    // here.
                    wordDoc.Close();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Opens a file with its associated program through the shell. A failure is only logged.
        /// </summary>
        private void OpenSavedFile(string savedFileName)
        {
            try
            {
                Process.Start(savedFileName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Counts Word as installed when the Word.Application key exists under HKEY_CLASSES_ROOT. A
        /// missing key or a registry error gives false.
        /// </summary>
        private bool IsMSWordInstalled()
        {
			try
            {
				LogError.logger.Info("Inside IsMSWordInstalled");
				using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("Word.Application"))
				{
					if (key != null)
					{
						return true;
					}
				}
			}
			catch (Exception ex)
            {
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return false;
        }
        #endregion
    }
}
