/*
 * Backs a file-import dialog. It previews up to ten tokenised lines of a delimited text file,
 * guesses a column layout from the token count, and parses the whole file into point-cloud points,
 * scan-path points or features. GetPointCloudParsedData needs Initialize to have run first,
 * because only Initialize sets the file path and builds the format-to-parser dictionaries that
 * method looks up. Bound property setters write straight into one shared ImportingFileDetails, and
 * every per-line parser reads its length unit, colour format and nominal flag from it. Each
 * Get…ParsedData method pairs a reader action with a parser action over a BlockingCollection under
 * Parallel.Invoke.
 */
using API.Globals;
using LadarInterfaceCSharpWrapper;
using MeasurePro.DialoguesModels;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged from each bound property setter under that property's own name, so
    /// the dialog's bindings refresh. Several setters also copy their value into
    /// ImportingFileDetails, and that copy is how the user's choices reach the parsing methods.
    /// </summary>
    internal class ImportDialogViewModel : INotifyPropertyChanged
    {
        public static readonly log4net.ILog log = log4net.LogManager.GetLogger
   (MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
		/// Dictionary containing format of the columns and the respective function to parse into Point in PointCloud
		/// </summary>
		Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>> ImportFormatFuncMap;

        /// <summary>
		/// Dictionary containing format of the columns and the respective function to parse into Point in PointCloud with Normalized Color
		/// </summary>
		Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>> ImportFormatFuncMapNormalizedColor;

        /// <summary>
		/// Dictionary containing format of the columns and the function to parse into Point in PointCloud for path generation csv file
		/// </summary>
		Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>> ImportFormatFuncMapForPointsGeneratedPath;

        /// <summary>
        /// Set from the current_frame argument at the start of each point-cloud parse. It keeps
        /// that value, null included, until the next call replaces it.
        /// </summary>
        private API.Globals.CoordinateFrame current_frame_ = null;

        /// <summary>
		/// The file that is being imported
		/// </summary>
		private API.Globals.ImportingFileDetails ImportingFileDetails { get; set; }

        /// <summary>
        ///  delimiters for line parse
        /// </summary>
        private char[] delimiters = { ',', ';', ' ', '\t' };

        /// <summary>
		/// Default column count used as the base case for the dialogue
		/// </summary>
		private int ColumnCount = 3;

        /// <summary>
        /// Import-kind combo items. InitializeBindings swaps in a fresh collection, and
        /// PopulateImportKindInColumns fills it with one entry per ImportExportFileKind name, with
        /// underscores shown as spaces. The combo index maps back to the enum by a plain integer
        /// cast in ImportKindComboBoxSelectedItem.
        /// </summary>
        private ObservableCollection<string> _ImportKindComboBoxItems;
        /// <summary>
        /// Column-format combo items. They are replaced as a whole through the ImportTypeItems
        /// setter, so the binding receives PropertyChanged. The selected index is cast straight to
        /// ImportFileFormat by ImportTypeSelected.
        /// </summary>
        private ObservableCollection<string> _ImportTypeItems;
        /// <summary>
        /// Preview grid rows: one token list per file line, at most ten rows. This is the only
        /// collection created at declaration. ReadAndDisplayPreview clears it in place instead of
        /// replacing it, so the bound grid keeps the same instance across repeated Initialize
        /// calls.
        /// </summary>
        private ObservableCollection<List<string>> _DataGridPreview = new ObservableCollection<List<string>>();
        /// <summary>
        /// Device position names shown in a combo. InitializeBindings replaces it with an empty
        /// collection before PopulateDevicePositionNames appends, so repeated initialisation does
        /// not duplicate entries.
        /// </summary>
        private ObservableCollection<string> _DevicePositionSource;

        /// <summary>
        /// Visibility of the column-format section. ImportKindComboBoxSelectedItem shows it for
        /// Points and Point_Clouds and collapses it for every other kind.
        /// </summary>
        private Visibility _ImportDetailsVisibility;
        /// <summary>
        /// Visibility of the colour-format choice. It is Visible while the selected
        /// ImportFileFormat name contains "_R_" and Collapsed otherwise, except that the Features
        /// kind always collapses it.
        /// </summary>
        private Visibility _RGBValuesVisibility;
        /// <summary>
        /// Visibility of the nominal/measured and grouping options. It is Visible only for the
        /// Points and Features kinds.
        /// </summary>
        private Visibility _PointsOptionVisibility;

        /// <summary>
        /// Last import-kind index chosen. The setter mirrors it into
        /// ImportingFileDetails.ImportKind as an enum cast.
        /// </summary>
        private int _ImportKindComboBoxSelectedItem;
        /// <summary>
        /// Last column-format index. The setter mirrors it into
        /// ImportingFileDetails.ImportFileFormat by a plain cast.
        /// </summary>
        private int _ImportTypeSelected;
        /// <summary>
        /// Colour-format index, mirrored into ImportingFileDetails.ColorFormat.
        /// GetPointCloudParsedData picks the normalized-colour parsers only when that value equals
        /// ColorFormat.NormalizedValues.
        /// </summary>
        private int _RGBValuesSelectedIndex;

        /// <summary>
        /// Total line count of the file as display text, formatted with group separators by
        /// Initialize.
        /// </summary>
        private string _NumberOfLinesFound;
        private string _LabelFileName;
        /// <summary>
        /// Backing field for TextBoxPreview. The property only stores and announces this value.
        /// </summary>
        private string _TextBoxPreview;

        /// <summary>
        /// UI flag for nominal versus measured. The setter stores its FeatureNominalType
        /// translation in ImportingFileDetails.IsPointNominal, where the feature parsers read it.
        /// </summary>
        private bool _PointsNominalOrReference;

        //Device Position Source
        public List<string> DevicePositonNames = new List<string>();

        /// <summary>
        /// Chosen device position name. InitializeBindings resets it to empty without notifying.
        /// PopulateDevicePositionNames sets it to the first name only when more than one name
        /// exists.
        /// </summary>
        private string _DevicePositionSelectedValue;
        /// <summary>
        /// Hidden by InitializeBindings on every initialisation. It is shown only when
        /// DevicePositonNames holds two or more names.
        /// </summary>
        private Visibility _DevicePositionVisibility;

        /// <summary>
        /// Mirror of ImportingFileDetails.GroupDataChecked. The property setter keeps both equal,
        /// and GetParsingDetails reads both when deciding whether to blank the group name in its
        /// copy.
        /// </summary>
        private bool _CreateANewPointsGroupChecked;
        /// <summary>
        /// Backing field for the group name. Its setter mirrors every value into
        /// ImportingFileDetails.NewGroupForPoints.
        /// </summary>
        private string _PointsGroupName;

        /// <summary>
        /// Visibility of the do-for-all-items control. InitializeBindings collapses it on each
        /// initialisation.
        /// </summary>
        private Visibility _DoForAllItemsVisibility;

        /// <summary>
        /// Integer form of the import length unit. The setter casts it to LengthUnitType for
        /// ImportingFileDetails.ImportLengthUnitType, which every parser passes to
        /// UnitsConverter.ConvertLengthUnit.
        /// </summary>
        private int _ImportLengthUnit;

        /// <summary>
        /// Creates the ImportingFileDetails instance that all setters write into. Without it, the
        /// first setter call, for example from InitializeBindings, would meet a null reference. An
        /// exception here is logged and swallowed, which leaves the property null.
        /// </summary>
        public ImportDialogViewModel()
        {
            try
            {
                ImportingFileDetails = new API.Globals.ImportingFileDetails();
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Prepares the dialog for one file and returns 0 on success or -1 on failure. The steps
        /// run in a fixed order: reset the bindings, record the path, count the lines, read the
        /// preview (which may auto-pick a format), rebuild the format list, set the colour index,
        /// build the parser dictionaries, then copy the length unit from the settings. A failure
        /// while counting shows a message box and returns -1. ReadAndDisplayPreview and the
        /// populate helpers catch their own errors, so their failures do not change the result.
        /// </summary>
        public int Initialize(string file_path)
        {
            try
            {
                // A directory path is refused by throwing a bare Exception. The outer catch logs
                // it and turns it into -1, with no message shown to the user.
                if (MeasureProUtilities.CheckIfPathIsDirectoryOrNot(file_path))
                {
                    throw new Exception();
                }
                // Reads GroupDataChecked and ImportKind from the current ImportingFileDetails. A
                // record passed to SetParsingDetails before this call therefore carries its group
                // choice and kind into the fresh bindings.
                InitializeBindings();

                //Below we can get file path only
                ImportingFileDetails.FilePath = file_path;
                try
                {
                    // The LabelFileName setter adds the caption prefix itself, so only the bare
                    // file name is passed here. FileName keeps the name without its extension, and
                    // the Points import uses it as the default point name.
                    LabelFileName = Path.GetFileName(file_path);
                    ImportingFileDetails.FileName = Path.GetFileNameWithoutExtension(file_path);
                    // Enumerates every line of the file once just to count them, so a large file
                    // is read in full here before the preview. The value stored in
                    // NumberOfColumnsToParse is the total line count, blank lines included.
                    ImportingFileDetails.NumberOfColumnsToParse = File.ReadLines(file_path).Count();
                }
                catch (UnauthorizedAccessException ioex)
                {
                    // Access denied is reported with the same shared message text as an I/O error.
                    // The -1 tells the caller that the dialog cannot continue with this file.
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (file_path + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("UnauthorizedAccessException Message: " + ioex.Message);
                    LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + ioex.StackTrace);
                    return -1;
                }
                catch (IOException ioex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Any IOException raised while counting lands here, whatever its cause, and is
                    // logged with the file path already stored above.
                    LogError.logger.Error("Exception Input Details: File open in another process." + " Name: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + ioex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                    return -1;
                }

                // "#,##" inserts the current culture's group separators. For example, 12345 lines
                // are shown as 12,345 in an English culture, and 5 lines as 5.
                NumberOfLinesFound = ImportingFileDetails.NumberOfColumnsToParse.ToString("#,##");
                // Resets the format to enum value 0 before the preview. If auto-selection finds no
                // matching case (three columns, or a count with no case), the dialog starts on
                // that value. The setter also writes it into
                // ImportingFileDetails.ImportFileFormat.
                ImportTypeSelected = 0;

                // Needs the FilePath set above. It may overwrite ImportTypeSelected through
                // AutoSelectImportFileFormatBasedOnNumberOfColumns, based on the token count of
                // the third line.
                ReadAndDisplayPreview();

                // Rebuilds the format combo after the preview has run. The ImportTypeItems setter
                // does not touch ImportTypeSelected, so the index chosen by the preview stays
                // recorded in ImportingFileDetails.
                PopulateImportFormatInColumns();
                // Index 2 is cast to ColorFormat by the setter. This sets the default colour
                // handling that GetPointCloudParsedData later compares with
                // ColorFormat.NormalizedValues.
                RGBValuesSelectedIndex = 2;

                //Dictionary that contains Import Data Format Enum as key and function as its value
                //This is a generic class that can parse different kind of data format by just calling the respective function
                //This keeps the interface for parser for all kind of import data format the same. So that if the data format is 
                // is different in the future any developer is able to add format to the enum that's all he needs to call the different parse function for that format
                // and pass the parser through this class and do the rest of the import.
                ImportFormatFuncMap = new Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>>()
                {
                    { ImportFileFormat.X_Y_Z, PointCloudParseXYZ },
                    { ImportFileFormat.NAME_X_Y_Z, PointCloudParseNameXYZ},
                    { ImportFileFormat.X_Y_Z_Intensity, PointCloudParseXYZIntensity},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz, PointCloudParseXYZIJK},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_Intensity, PointCloudParseXYZIJKIntensity },
                    { ImportFileFormat.X_Y_Z_R_G_B, PointCloudParseXYZRGB},
                    { ImportFileFormat.X_Y_Z_R_G_B_Intensity, PointCloudParseXYZRGBIntensity},

                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_R_G_B, PointCloudParseXYZIJKRGB},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_R_G_B_Intensity, PointCloudParseXYZIJKRGBIntensity},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_Intensity_R_G_B, PointCloudParseXYZIJKIntensityRGB}
                };

                // Holds only the five colour formats. GetPointCloudParsedData looks here first
                // when ColorFormat is NormalizedValues. A format missing from this map throws
                // KeyNotFoundException there; that exception is logged, and the lookup then falls
                // back to ImportFormatFuncMap or the Points map.
                ImportFormatFuncMapNormalizedColor = new Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>>()
                {
                    { ImportFileFormat.X_Y_Z_R_G_B, PointCloudParseXYZRGBNomalized},
                    { ImportFileFormat.X_Y_Z_R_G_B_Intensity, PointCloudParseXYZRGBNormalizedIntensity},

                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_R_G_B, PointCloudParseXYZIJKRGBNormalized},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_R_G_B_Intensity, PointCloudParseXYZIJKRGBNormalizedIntensity},
                    { ImportFileFormat.X_Y_Z_Nx_Ny_Nz_Intensity_R_G_B, PointCloudParseXYZIJKIntensityRGBNormalized}
                };

                // Used for the Points kind whenever no normalized-colour parser was picked. A
                // Points import with ordinary colour handling therefore accepts only X_Y_Z and
                // NAME_X_Y_Z. Any other format has no key here, and the lookup throws, ending that
                // import with MP_FILE_NOT_ACCESSIBLE.
                ImportFormatFuncMapForPointsGeneratedPath = new Dictionary<API.Globals.ImportFileFormat, Func<string[], API.Globals.PointInPointCloud>>()
                {
                    { ImportFileFormat.X_Y_Z, PointParseXYZ},
                    { ImportFileFormat.NAME_X_Y_Z, PointParseNameXYZ}
                };

                // Copies the application's default length unit into the dialog. The setter casts
                // it to LengthUnitType and stores it in ImportingFileDetails, so every coordinate
                // parsed later is converted from that unit unless the user picks another.
                ImportLengthUnit = (int)MeasureProSetting.MPSettings.LengthUnit;
                return 0;
            }
            catch (Exception exp)
            {
                // Any other failure, including the directory case above, is logged and reported as
                // -1 without a message box.
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Resets the bound collections and visibilities to their starting state, so the same view
        /// model can be initialised for another file. Collections assigned through their backing
        /// fields raise no PropertyChanged; values set through properties do. An exception is
        /// logged and ends the reset early.
        /// </summary>
        private void InitializeBindings()
        {
            try
            {
                // Shown by default. ImportKindComboBoxSelectedItem later collapses it for kinds
                // other than Points and Point_Clouds.
                ImportDetailsVisibility = Visibility.Visible;
                //Creating new instance because the collection should be emptied
                _ImportKindComboBoxItems = new ObservableCollection<string>();
                _ImportTypeItems = new ObservableCollection<string>();
                _DevicePositionSource = new ObservableCollection<string>();

                // Written to the field, not the property, so
                // ImportingFileDetails.DevicePositionName is not cleared by this reset.
                _DevicePositionSelectedValue = String.Empty;
                _DevicePositionVisibility = Visibility.Collapsed;

                // Fills the fresh kind list from ImportExportFileKind. The list depends only on
                // the enum, so it is the same for every file.
                PopulateImportKindInColumns();

                PointsOptionVisibility = Visibility.Collapsed;
                DoForAllItemsVisibility = Visibility.Collapsed;
                //Default Visibility Collapsed
                RGBValuesVisibility = Visibility.Collapsed;

                // Goes through the setter, which copies the value back to GroupDataChecked. When
                // the value is true and no group name exists yet, the setter also assigns a
                // default group name.
                CreateANewPointsGroupChecked = ImportingFileDetails.GroupDataChecked;

                // Runs last, so DevicePositionSource, just replaced with an empty collection,
                // receives the current DevicePositonNames exactly once.
                PopulateDevicePositionNames();
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Fills DataGridPreview with the tokens of at most the first ten lines. When at least
        /// three lines exist, it takes the third line's token count as ColumnCount and auto-picks a
        /// format. Lines get the same whitespace collapse, delimiter split and empty-entry removal
        /// as the full import, plus a trailing-comma trim. I/O and access failures show a message
        /// box but are not reported to the caller.
        /// </summary>
        private void ReadAndDisplayPreview()
        {
            try
            {

                // Cleared in place, so the bound grid keeps its collection. Rows from a previously
                // previewed file are removed before the new rows arrive.
                DataGridPreview.Clear();

                string line = "";

                using (StreamReader sr = new StreamReader(ImportingFileDetails.FilePath))
                {
                    int count = 0;

                    // ReadLine runs before the count test, so the reader consumes an eleventh line
                    // before the loop stops. That line is discarded, and only ten rows are shown.
                    while ((line = sr.ReadLine()) != null && count < 10)
                    {
                        line = Constants.Whitespace.Replace(line, " ");
                        // Example: "1.0, 2.0,3.0," loses its trailing comma, then splits on the
                        // comma and space delimiters with empty entries removed, giving ["1.0",
                        // "2.0", "3.0"].
                        string[] line_data = line.TrimEnd(',').Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        DataGridPreview.Add(line_data.ToList());
                        count++;
                    }
                    // Requires three lines because the third row sets the column count. A file
                    // with one or two lines keeps the previous ColumnCount, and no auto-selection
                    // happens.
                    if (count > 2)
                    {
                        //DataGridPreview[2] because 2 lines might be null after they are split
                        ColumnCount = DataGridPreview[2].Count;
                        // Uses ImportingFileDetails.ImportKind as it stands at this moment, so the
                        // guess depends on the kind already recorded before this preview.
                        AutoSelectImportFileFormatBasedOnNumberOfColumns();
                    }
                }
            }
            catch (IOException ioex)
            {
                // After the message, this method returns normally. Initialize therefore continues
                // and can still return 0 with an empty or partial preview.
                MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("Exception Input Details:  File open in another process." + " Name: " + ImportingFileDetails.FilePath);
                LogError.logger.Error("IOException Message: " + ioex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
            }
            catch (UnauthorizedAccessException uaex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                LogError.logger.Error("UnauthorizedAccessException Message: " + uaex.Message);
                LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + uaex.StackTrace);
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Adds one entry per ImportExportFileKind name to the current ImportKindComboBoxItems,
        /// turning underscores into spaces; for example, Point_Clouds becomes "Point Clouds".
        /// Entries are appended, so an empty collection must be in place first. Returns false only
        /// if an exception occurs.
        /// </summary>
        private bool PopulateImportKindInColumns()
        {
            try
            {
                var enum_names = Enum.GetNames(typeof(ImportExportFileKind));
                foreach (var name in enum_names)
                {
                    var name_replaced = name.Replace('_', ' ');
                    ImportKindComboBoxItems.Add(name_replaced);
                }

                return true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Builds the format list from Enum.GetNames, e.g. X_Y_Z_R_G_B becomes "X Y Z R G B", and
        /// assigns it as a new collection so the combo reloads. ImportTypeSelected casts the combo
        /// index to ImportFileFormat. The selection therefore names the listed format only while
        /// the enum's values run 0, 1, 2… in list order.
        /// </summary>
        private bool PopulateImportFormatInColumns()
        {
            try
            {
                ObservableCollection<string> ImportTypeItems_new = new ObservableCollection<string>();
                var enum_names = Enum.GetNames(typeof(ImportFileFormat));
                foreach (var name in enum_names)
                {
                    var name_replaced = name.Replace('_', ' ');
                    ImportTypeItems_new.Add(name_replaced);
                }
                // Assigned through the property so the view gets PropertyChanged for the new list.
                ImportTypeItems = ImportTypeItems_new;
                return true;

            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Builds the same full ImportFileFormat list as PopulateImportFormatInColumns and assigns
        /// it through the ImportTypeItems setter. The narrower format choice for Points imports
        /// comes from ImportFormatFuncMapForPointsGeneratedPath, not from this list.
        /// </summary>
        private bool PopulateImportFormatForPointsInColumns()
        {
            try
            {
                ObservableCollection<string> ImportTypeItems_new = new ObservableCollection<string>();
                var enum_names = Enum.GetNames(typeof(ImportFileFormat));
                foreach (var name in enum_names)
                {
                    var name_replaced = name.Replace('_', ' ');
                    ImportTypeItems_new.Add(name_replaced);
                }
                ImportTypeItems = ImportTypeItems_new;
                return true;

            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Shows the device position combo only when DevicePositonNames holds two or more names; it
        /// then appends them and preselects the first. With zero or one name, the combo stays
        /// collapsed and the selection stays empty. Returns false only on an exception.
        /// </summary>
        private bool PopulateDevicePositionNames()
        {
            try
            {
                if (DevicePositonNames.Count() > 1)
                {
                    foreach (var device_pos_names in DevicePositonNames)
                    {
                        DevicePositionSource.Add(device_pos_names);
                    }
                    DevicePositionVisibility = Visibility.Visible;
                    // Goes through the setter, so ImportingFileDetails.DevicePositionName also
                    // receives the first name.
                    DevicePositionSelectedValue = DevicePositonNames[0];
                }
                return true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Replaces the format list with an empty collection through the setter, so the combo shows
        /// nothing. Returns false if that throws, without logging.
        /// </summary>
        private bool ClearImportTypeItems()
        {
            try
            {
                var ImportTypeItems_new = new ObservableCollection<string>();
                ImportTypeItems = ImportTypeItems_new;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the preview's token count (ColumnCount) to an ImportFileFormat value by setting
        /// ImportTypeSelected, whose setter updates ImportingFileDetails and the colour-option
        /// visibility. For four and seven columns the choice depends on
        /// ImportingFileDetails.ImportKind; for six it applies only to Point_Clouds. Counts without
        /// a case, such as 5, 8 or 10, leave the current selection untouched.
        /// </summary>
        private void AutoSelectImportFileFormatBasedOnNumberOfColumns()
        {
            try
            {
                // Example: a third preview line "1 2 3 4" gives ColumnCount 4. A Point_Clouds
                // import then gets ImportTypeSelected 2, and any other kind gets 1.
                switch (ColumnCount)
                {
                    //X,Y,Z || R, G, B
                    case 3: break;

                    //X,Y,Z,I
                    case 4:
                        {
                            if (ImportingFileDetails.ImportKind == ImportExportFileKind.Point_Clouds)
                            {
                                ImportTypeSelected = 2;
                            }
                            else
                            {
                                ImportTypeSelected = 1;
                            }
                            break;
                        }
                    //X,Y,Z,I,R,G,B || X,Y,Z,I,Nx,Ny,Nz || X,Y,Z,Nx,Ny,Nz,R,G,B
                    case 6:
                        {
                            // Six columns change the selection only for Point_Clouds. For Points
                            // or other kinds, the previous format stays.
                            if (ImportingFileDetails.ImportKind == ImportExportFileKind.Point_Clouds)
                            {
                                ImportTypeSelected = 4;
                            }
                            break;
                        }
                    //X,Y,Z,I,R,G,B,Nx,Ny,Nz || X,Y,Z,I,Nx,Ny,Nz,R,G,B || X,Y,Z,Nx,Ny,Nz,I,R,G,B || X,Y,Z,R,G,B,I,Nx,Ny,Nz
                    case 7:
                        {
                            // Seven columns give value 5 for Point_Clouds and value 3 for every
                            // other kind.
                            if (ImportingFileDetails.ImportKind == ImportExportFileKind.Point_Clouds)
                            {
                                ImportTypeSelected = 5;
                            }
                            else
                            {
                                ImportTypeSelected = 3;
                            }
                            break;
                        }
                    //X,Y,Z,I,R,G,B,Nx,Ny,Nz
                    case 9:
                        {
                            // Nine columns select value 8 whatever the import kind.
                            ImportTypeSelected = 8;
                            break;
                        }
                }

            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns a new ImportingFileDetails built from the dialog's record, or null if that
        /// fails. The group name is blanked only in the returned record, never in the dialog's own
        /// state. It is blanked only when both the checkbox flag and GroupDataChecked are false.
        /// </summary>
        public ImportingFileDetails GetParsingDetails()
        {
            try
            {
                // A separate object, so the blanking below changes only what the caller receives,
                // not this.ImportingFileDetails.
                ImportingFileDetails fileToWrite = new ImportingFileDetails(this.ImportingFileDetails);
                //This boolean flag is set during pressing OK of import. This is done so that if "Create a new group" is checked once
                //and for the next time it wasn't selected and the OK button is pressed before the group textbox string is not updated
                //it will create the group again. So once checked, make sure the textbox is updated with the new group name.
                if (!this.CreateANewPointsGroupChecked && !fileToWrite.GroupDataChecked)
                    fileToWrite.NewGroupForPoints = string.Empty;

                return fileToWrite;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Replaces the dialog's record with a new ImportingFileDetails built from the argument, so
        /// later setter writes go to that new object and not to the caller's instance. When called
        /// before Initialize, it supplies the ImportKind and GroupDataChecked that
        /// InitializeBindings and the auto-selection read.
        /// </summary>
        public void SetParsingDetails(ImportingFileDetails importingFileDetails)
        {
            try
            {
                // Any exception from the copy constructor is logged, and the previous record stays
                // in place.
                this.ImportingFileDetails = new API.Globals.ImportingFileDetails(importingFileDetails);
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Parses the whole file named in parsed_details into points for every kind except CAD,
        /// which returns MP_TASK_SUCCESS at once. The record is adopted by reference, so the
        /// Generated_Path format override and the IsNormalPresent flag below are visible in the
        /// caller's object. A parser is chosen from the dictionaries built by Initialize, and lines
        /// are read and parsed concurrently. On success, pointArray and PointNames receive the new
        /// lists and the elapsed time is logged.
        /// </summary>
        public MPError.ErrorCode GetPointCloudParsedData(ref List<API.Globals.PointInPointCloud> pointArray, ref List<string> PointNames, ref ImportingFileDetails parsed_details, CoordinateFrame current_frame=null)
        {
            // Local lists filled by the parser action. They reach the ref parameters only after
            // the whole file has been processed without a failing return code, so such a failure
            // leaves pointArray as the caller passed it.
            var pointArray_ = new List<API.Globals.PointInPointCloud>();
            var PointNames_ = new List<string>();
            // Shared with the reader lambda, which is its only writer.
            string line = "";

            try
            {

                // Not copied. Later writes to this.ImportingFileDetails, here and in the setters,
                // change the caller's parsed_details object too.
                this.ImportingFileDetails = parsed_details;

                Stopwatch importWatch = Stopwatch.StartNew();

                // The format name is split before the Generated_Path override, so its length is
                // the chosen format's column count; for example, X_Y_Z_Nx_Ny_Nz_R_G_B gives 9
                // parts. The reader drops lines with fewer tokens than this.
                var ImportFormat = Enum.GetName(typeof(ImportFileFormat), this.ImportingFileDetails.ImportFileFormat).Split('_');
                // For Generated_Path, the parse format becomes X_Y_Z. Because this kind is not
                // Points, ImportFormatFuncMap then supplies PointCloudParseXYZ, and any further
                // columns on a line are ignored.
                if (this.ImportingFileDetails.ImportKind == ImportExportFileKind.Generated_Path)
                {
                    // path generation just requires the first three positional values
                    this.ImportingFileDetails.ImportFileFormat = ImportFileFormat.X_Y_Z;
                }
                // Sets IsNormalPresent when the effective format name contains "Nx". This method
                // never sets it back to false, so a record that was once flagged keeps the flag.
                if (Enum.GetName(typeof(ImportFileFormat), this.ImportingFileDetails.ImportFileFormat).Contains("Nx"))
                {
                    this.ImportingFileDetails.IsNormalPresent = true;
                }

                try
                {
                    Func<string[], API.Globals.PointInPointCloud> func_to_parse = null;

                    try
                    {
                        // Only NormalizedValues consults the normalized map. Any other colour
                        // format, or a format absent from that map, leaves func_to_parse null for
                        // the fallback below.
                        if (ColorFormat.NormalizedValues == this.ImportingFileDetails.ColorFormat)
                        {
                            func_to_parse = ImportFormatFuncMapNormalizedColor[this.ImportingFileDetails.ImportFileFormat];
                        }

                    }
                    catch (Exception exp)
                    {
                        // A missing key lands here. X_Y_Z with normalized colour, for example, is
                        // logged as an error and then parsed by the ordinary map.
                        LogError.logger.Error("IOException Message: " + exp.Message);
                        LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                    }
                    if (func_to_parse == null)
                    {
                        // Points imports use the two-entry map; every other kind, including
                        // Generated_Path and Features, uses ImportFormatFuncMap. A key missing
                        // from either map throws past this point into the catch that returns
                        // MP_FILE_NOT_ACCESSIBLE.
                        if (this.ImportingFileDetails.ImportKind == ImportExportFileKind.Points)
                        {
                            func_to_parse = ImportFormatFuncMapForPointsGeneratedPath[this.ImportingFileDetails.ImportFileFormat];

                        }
                        else
                        {
                            func_to_parse = ImportFormatFuncMap[this.ImportingFileDetails.ImportFileFormat];
                        }

                    }

                    // Delegate.ToString yields the delegate's type name, so this log entry records
                    // the Func type rather than the target method.
                    LogError.logger.Info("Type: " + this.ImportingFileDetails.ImportFileFormat
                        + ", Parsing using " + func_to_parse.ToString());

                    // Resets the caller's PointNames at once, before any reading, so even a failed
                    // or CAD import returns it empty. The parsed names arrive through PointNames_
                    // at the end.
                    PointNames = new List<string>();

                    // Counts consecutive rejected lines in the parser action. Each accepted line
                    // sets it back to zero.
                    int format_exception_counter = 0;
                    current_frame_ = current_frame;

                    switch (this.ImportingFileDetails.ImportKind)
                    {
                        // CAD files are not read here. The method returns success with pointArray
                        // untouched and PointNames already emptied.
                        case ImportExportFileKind.CAD:
                            {
                                return MPError.ErrorCode.MP_TASK_SUCCESS;
                            }
                        default:
                            {
                                Stopwatch sw = Stopwatch.StartNew();
                                sw = Stopwatch.StartNew();
                                pointArray_ = new List<API.Globals.PointInPointCloud>();
                                PointNames_ = new List<string>();
                                // Unbounded queue of token arrays between the reader and the
                                // parser. The reader calls CompleteAdding on both its normal and
                                // its error path, which is what lets GetConsumingEnumerable end.
                                // Without that call, the parser, and with it Parallel.Invoke,
                                // would wait forever.
                                var lines = new BlockingCollection<string[]>();
                                // Only the parser action changes this, on a FormatException
                                // overflow or an unexpected exception. The early return after too
                                // many null results leaves it at success.
                                var ret_code = MPError.ErrorCode.MP_TASK_SUCCESS;
                                // Producer: reads the file line by line, tokenises each line, and
                                // queues the lines that have enough tokens for the chosen format.
                                Action readTask = () =>
                                {
                                    try
                                    {
                                        using (var textReader = new StreamReader(this.ImportingFileDetails.FilePath))
                                        {
                                            var sw0 = Stopwatch.StartNew();
                                            while ((line = textReader.ReadLine()) != null)
                                            {
                                                var line_data = Constants.Whitespace.Replace(line, " ")
                                           .Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                                //remove white spaces
                                                line_data = line_data.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                                // Example: with X_Y_Z_R_G_B (6 parts), "1 2 3" is
                                                // dropped silently and is not counted as a failure.
                                                // "1 2 3 10 20 30 0.5" is queued, and the parser
                                                // ignores the seventh token.
                                                if (ImportFormat.Length <= line_data.Length)
                                                {
                                                    lines.Add(line_data);
                                                }
                                                //For parsing XYZ import when RGB=1.0 or 1.0 1.0 1.0
                                                else if (line_data.Length > 2 && (this.ImportingFileDetails.ImportFileFormat == ImportFileFormat.X_Y_Z))
                                                {
                                                    // This branch matters for Generated_Path. The format
                                                    // is now X_Y_Z, but ImportFormat still has the
                                                    // original length, so with an original X_Y_Z_R_G_B,
                                                    // a three-token line fails the first test (3 < 6)
                                                    // and is queued here instead.
                                                    lines.Add(line_data);
                                                }
                                            }
                                            lines.CompleteAdding();
                                            sw0.Stop();
                                            LogError.logger.Debug("readtimer: " + sw0.ElapsedMilliseconds);
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        LogError.logger.Error("IOException Message: " + exp.Message);
                                        LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                                        // A failure to open or read the file is only logged here.
                                        // With no lines queued, the parser finishes with nothing,
                                        // and the method returns MP_TASK_SUCCESS with empty lists.
                                        lines.CompleteAdding();
                                    }
                                };
                                // Consumer: runs each queued line through func_to_parse and
                                // collects the points, plus names for Points. It stops once the
                                // number of consecutive rejects exceeds the limit.
                                Action processTask = () =>
                                {
                                    try
                                    {

                                        var sw0 = Stopwatch.StartNew();
                                        // Blocks until a line is queued. The loop ends once the
                                        // reader has called CompleteAdding and the queue is empty.
                                        foreach (var line_data in lines.GetConsumingEnumerable())
                                        {

                                            try
                                            {
                                                bool parse_success = false;
                                                // The parsers in this class catch their own
                                                // exceptions and return null, so a bad line normally
                                                // shows up as null rather than as a FormatException.
                                                API.Globals.PointInPointCloud point_in_point_cloud = func_to_parse(line_data);
                                                if (point_in_point_cloud != null)
                                                {
                                                    pointArray_.Add(point_in_point_cloud);
                                                    parse_success = true;
                                                }
                                                switch (this.ImportingFileDetails.ImportKind)
                                                {

                                                    // Points imports also record one name per accepted
                                                    // point, which keeps PointNames_ index-aligned with
                                                    // pointArray_. Lines that produced null add no name.
                                                    case ImportExportFileKind.Points:
                                                        {
                                                            if (point_in_point_cloud == null) break;
                                                            // A line with more than three tokens takes its first
                                                            // token as the name; "P1 1 2 3" names the point P1.
                                                            // This also holds for an X_Y_Z line carrying a
                                                            // fourth value, which is named by its first
                                                            // coordinate. A bare "1 2 3" gets the file name
                                                            // without its extension.
                                                            if (line_data.Length > 3)
                                                            {
                                                                PointNames_.Add(line_data[0]);
                                                            }
                                                            else
                                                                PointNames_.Add(this.ImportingFileDetails.FileName);

                                                            // Points lines that parsed count as a success and
                                                            // reset the consecutive-failure counter.
                                                            parse_success = true;
                                                        }
                                                        break;
                                                    default:
                                                        {
                                                            //Do nothing
                                                        }
                                                        break;
                                                }

                                                if (parse_success)
                                                {
                                                    format_exception_counter = 0;
                                                }
                                                else
                                                {
                                                    // Example: with Constants.MaxFormatExceptionError at
                                                    // 3, three null results in a row are tolerated and
                                                    // the fourth cancels. One good line in between
                                                    // restarts the count.
                                                    if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                                    {
                                                        // Discards the points gathered so far. ret_code is
                                                        // not changed on this path, so after Parallel.Invoke
                                                        // the method hands the emptied list to pointArray
                                                        // and returns MP_TASK_SUCCESS.
                                                        pointArray_.Clear();
                                                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                                                        // Leaves the lambda, so no further queued lines are
                                                        // consumed. The reader keeps queuing until the file
                                                        // ends, and Parallel.Invoke waits for it.
                                                        return;
                                                    }
                                                }
                                            }
                                            catch (FormatException exp)
                                            {
                                                // Reached only if func_to_parse lets a
                                                // FormatException escape. It shares the consecutive
                                                // counter with the null path, but it sets
                                                // MP_FILE_FORMAT_WRONG, so the method clears both
                                                // lists and returns that code.
                                                if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                                {
                                                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                                                    LogError.logger.Error("Exception Input Details: Parsing Format exception exceeded. Canceling import for "
                                                        + this.ImportingFileDetails.FilePath);
                                                    LogError.logger.Error("Exception Message: " + exp.Message);
                                                    LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                                                    ret_code = MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                                                    return;
                                                }
                                            }
                                        }
                                        sw0.Stop();
                                        LogError.logger.Debug("processTimer: " + sw0.ElapsedMilliseconds);
                                    }
                                    catch (Exception exp)
                                    {
                                        LogError.logger.Error("IOException Message: " + exp.Message);
                                        LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                                        // Any other exception ends consumption and makes the
                                        // method clear both lists and return MP_THREW_EXCEPTION.
                                        ret_code = MPError.ErrorCode.MP_THREW_EXCEPTION;
                                    }
                                };
                                // Runs the reader and the parser concurrently and returns only
                                // when both have finished. Until then, the parser action is the
                                // only code that touches pointArray_ and PointNames_.
                                Parallel.Invoke(readTask, processTask);
                                if (ret_code != MPError.ErrorCode.MP_TASK_SUCCESS)
                                {
                                    pointArray_.Clear();
                                    PointNames_.Clear();
                                    return ret_code;
                                }
                                sw.Stop();

                                LogError.logger.Debug("Multi: " + sw.ElapsedMilliseconds);

                                // Hands over the new list objects only here. The list objects the
                                // caller held before are not modified.
                                pointArray = pointArray_;
                                PointNames = PointNames_;

                            }
                            break;

                    }


                }
                catch (IOException ioex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: File open in another process." + " Name: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + ioex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                    // Reached only by exceptions thrown on this thread. The file itself is opened
                    // inside the reader action, whose own catch handles its I/O errors.
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (UnauthorizedAccessException uaex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("UnauthorizedAccessException Message: " + uaex.Message);
                    LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + uaex.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (Exception exp)
                {
                    // Any other exception, for instance KeyNotFoundException for a format the
                    // selected map lacks, or a null map when Initialize has not run, is reported
                    // as MP_FILE_NOT_ACCESSIBLE without a message box.
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + exp.Message);
                    LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                importWatch.Stop();

                LogError.logger.Info("Reading file:" + ImportingFileDetails.FilePath + " took: " + importWatch.ElapsedMilliseconds + "ms");

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("IOException Message: " + exp.Message);
                LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

        }
        /// <summary>
        /// Reads a scan path file of six-token lines into ScanPathPoint values through
        /// ParseGeneratedLDPath, using the same reader/parser pipeline as GetPointCloudParsedData.
        /// It takes no details argument: the file path and length unit come from the dialog's
        /// current ImportingFileDetails. scanPathPoints is set to an empty list first and replaced
        /// with the parsed list only when ret_code reads MP_TASK_SUCCESS after both actions finish.
        /// </summary>
        public MPError.ErrorCode GetGeneratedPathParsedData(out List<ScanPathPoint> scanPathPoints)
        {
            var lScanPathPoints = new List<ScanPathPoint>();
            scanPathPoints = new List<ScanPathPoint>();
            // Starts as MP_TASK_FAILED. The parser action sets it to success when its loop
            // finishes, or to MP_FILE_FORMAT_WRONG on a FormatException overflow. The
            // non-exception cancel path returns before either assignment and leaves
            // MP_TASK_FAILED.
            var ret_code = MPError.ErrorCode.MP_TASK_FAILED;
            string line = "";

            try
            {
                Stopwatch importWatch = Stopwatch.StartNew();
                try
                {
                    int format_exception_counter = 0;
                    Stopwatch sw = Stopwatch.StartNew();
                    var lines = new BlockingCollection<string[]>();
                    Action readTask = () =>
                    {
                        try
                        {
                            // The file is opened inside the action, so open failures are caught
                            // and logged there rather than by the outer I/O catches. The queue is
                            // then completed empty, and the method returns MP_TASK_SUCCESS with an
                            // empty list.
                            using (var textReader = new StreamReader(this.ImportingFileDetails.FilePath))
                            {
                                var sw0 = Stopwatch.StartNew();
                                while ((line = textReader.ReadLine()) != null)
                                {
                                    var line_data = Constants.Whitespace.Replace(line, " ").Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    //remove white spaces
                                    line_data = line_data.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    // Exactly six tokens are required: action, scan flag, focus
                                    // distance, X, Y, Z. Other lines, such as blank ones with zero
                                    // tokens, are skipped without touching the failure counter.
                                    if (line_data.Length == 6)
                                    {
                                        lines.Add(line_data);
                                    }
                                }
                                lines.CompleteAdding();
                                sw0.Stop();
                                LogError.logger.Debug("readtimer: " + sw0.ElapsedMilliseconds);
                            }
                        }
                        catch (Exception exp)
                        {
                            LogError.logger.Error("IOException Message: " + exp.Message);
                            LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                            lines.CompleteAdding();
                        }
                    };
                    Action processTask = () =>
                    {
                        try
                        {
                            var sw0 = Stopwatch.StartNew();
                            foreach (var line_data in lines.GetConsumingEnumerable())
                            {
                                try
                                {
                                    bool parse_success = false;
                                    ScanPathPoint pathPoint = default(ScanPathPoint);
                                    // ParseGeneratedLDPath returns false instead of throwing for a
                                    // bad field, so rejected lines go through the counter below.
                                    if (ParseGeneratedLDPath(line_data, ref pathPoint))
                                    {
                                        lScanPathPoints.Add(pathPoint);
                                        parse_success = true;
                                    }

                                    if (parse_success)
                                    {
                                        format_exception_counter = 0;
                                    }
                                    else
                                    {
                                        // When the number of consecutive failures exceeds
                                        // Constants.MaxFormatExceptionError, consumption ends.
                                        // Points parsed so far stay in lScanPathPoints but are not
                                        // returned, because ret_code is still MP_TASK_FAILED.
                                        if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                                            return;
                                        }
                                    }
                                }
                                catch (FormatException exp)
                                {
                                    if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                    {
                                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                                        LogError.logger.Error("Exception Input Details: Parsing Format exception exceeded. Canceling import for "
                                            + this.ImportingFileDetails.FilePath);
                                        LogError.logger.Error("Exception Message: " + exp.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                                        ret_code = MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                                        return;
                                    }
                                }
                            }
                            sw0.Stop();
                            LogError.logger.Debug("processTimer: " + sw0.ElapsedMilliseconds);
                        }
                        catch (Exception exp)
                        {
                            LogError.logger.Error("IOException Message: " + exp.Message);
                            LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                            ret_code = MPError.ErrorCode.MP_THREW_EXCEPTION;
                        }
                        // Marks success once the loop has drained the queue. The early returns
                        // inside the loop skip this assignment, so their codes stand.
                        ret_code = MPError.ErrorCode.MP_TASK_SUCCESS;
                    };
                    Parallel.Invoke(readTask, processTask);
                    if (ret_code != MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        return ret_code;
                    }
                    sw.Stop();

                    LogError.logger.Debug("Multi: " + sw.ElapsedMilliseconds);

                    // The out list is replaced only here. Every failing return leaves the empty
                    // list assigned at the start.
                    scanPathPoints = lScanPathPoints;
                }
                catch (IOException ioex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: File open in another process." + " Name: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + ioex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (UnauthorizedAccessException uaex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("UnauthorizedAccessException Message: " + uaex.Message);
                    LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + uaex.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (Exception exp)
                {
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + exp.Message);
                    LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                importWatch.Stop();

                LogError.logger.Info("Reading file:" + ImportingFileDetails.FilePath + " took: " + importWatch.ElapsedMilliseconds + "ms");
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("IOException Message: " + exp.Message);
                LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Reads a features file, one feature per line, into featureArray. Each line is tried first
        /// with FeatureParse's type-first layout and, if that fails, with FeatureParseNameXYZ's
        /// name-first layout. The path, length unit and IsPointNominal come from the current
        /// ImportingFileDetails. featureArray is replaced only when ret_code is MP_TASK_SUCCESS
        /// after both actions finish.
        /// </summary>
        public MPError.ErrorCode GetFeatureParsedData(ref List<API.Globals.APIFeatureBase> featureArray)
        {
            // Starts as MP_TASK_FAILED. That is also what the method returns if the parser stops
            // on the non-exception cancel path.
            var ret_code = MPError.ErrorCode.MP_TASK_FAILED;
            string line = "";

            try
            {
                Stopwatch importWatch = Stopwatch.StartNew();
                var features = new List<API.Globals.APIFeatureBase>();
                try
                {
                    int format_exception_counter = 0;
                    Stopwatch sw = Stopwatch.StartNew();
                    var lines = new BlockingCollection<string[]>();
                    Action readTask = () =>
                    {
                        try
                        {
                            using (var textReader = new System.IO.StreamReader(this.ImportingFileDetails.FilePath))
                            {
                                Stopwatch sw0 = Stopwatch.StartNew();
                                while ((line = textReader.ReadLine()) != null)
                                {
                                    var line_data = Constants.Whitespace.Replace(line, " ").Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    //remove white spaces
                                    line_data = line_data.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                                    // Every line is queued, including blank ones that tokenise to
                                    // an empty array. An empty array fails both parsers and counts
                                    // as one consecutive failure.
                                    lines.Add(line_data);
                                }
                                lines.CompleteAdding();
                                sw0.Stop();
                                LogError.logger.Debug("readtimer: " + sw0.ElapsedMilliseconds);
                            }
                        }
                        catch (Exception exp)
                        {
                            LogError.logger.Error("IOException Message: " + exp.Message);
                            LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                            lines.CompleteAdding();
                        }
                    };
                    Action processTask = () =>
                    {
                        try
                        {
                            Stopwatch sw0 = Stopwatch.StartNew();
                            foreach (var line_data in lines.GetConsumingEnumerable())
                            {
                                try
                                {
                                    bool parse_success = false;
                                    API.Globals.APIFeatureBase feature = null;
                                    // The two layouts are told apart only by trying. A line whose
                                    // first token parses as a FeatureType, such as "Circle",
                                    // succeeds here; "C1 1 2 3 Circle …" fails the type parse and
                                    // is retried name-first.
                                    if (FeatureParse(line_data, ref feature))
                                    {
                                        parse_success = true;
                                    }
                                    else
                                    {
                                        // A FeatureParse failure on any later field also leads
                                        // here, so a type-first line with one bad number is
                                        // retried name-first and usually fails again.
                                        if (FeatureParseNameXYZ(line_data, ref feature))
                                        {
                                            parse_success = true;
                                        }
                                    }

                                    if (parse_success)
                                    {
                                        format_exception_counter = 0;
                                        // When a type parses but has no case in the parser's
                                        // switch, the parser returns true with feature still null,
                                        // and that null is added as is.
                                        features.Add(feature);
                                    }
                                    else
                                    {
                                        if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                        {
                                            MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                                            // Returns with ret_code still MP_TASK_FAILED, so the
                                            // method returns that code and featureArray keeps the
                                            // caller's value.
                                            return;
                                        }
                                    }
                                }
                                catch (FormatException exp)
                                {
                                    if (++format_exception_counter > Constants.MaxFormatExceptionError)
                                    {
                                        MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Resources.PopUpFormatErrorCancellingImportFor + ": " + this.ImportingFileDetails.FilePath, Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                                        LogError.logger.Error("Exception Input Details: Parsing Format exception exceeded. Canceling import for "
                                            + this.ImportingFileDetails.FilePath);
                                        LogError.logger.Error("Exception Message: " + exp.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                                        ret_code = MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                                        return;
                                    }
                                }
                            }
                            sw0.Stop();
                            LogError.logger.Debug("processTimer: " + sw0.ElapsedMilliseconds);
                        }
                        catch (Exception exp)
                        {
                            LogError.logger.Error("IOException Message: " + exp.Message);
                            LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                            ret_code = MPError.ErrorCode.MP_THREW_EXCEPTION;
                        }
                        // Reached when the queue is drained. The early returns in the loop skip
                        // it, keeping their codes.
                        ret_code = MPError.ErrorCode.MP_TASK_SUCCESS;
                    };
                    Parallel.Invoke(readTask, processTask);
                    if (ret_code != MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        return ret_code;
                    }
                    sw.Stop();

                    LogError.logger.Debug("Multi: " + sw.ElapsedMilliseconds);

                    // Replaced only on success. Every earlier return leaves the caller's list as
                    // it was passed in.
                    featureArray = features;

                }
                catch (IOException ioex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: File open in another process." + " Name: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + ioex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (UnauthorizedAccessException uaex)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, (ImportingFileDetails.FilePath + Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain), Resources.PopUpMeasureProDataImportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("UnauthorizedAccessException Message: " + uaex.Message);
                    LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + uaex.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                catch (Exception exp)
                {
                    LogError.logger.Error("Exception Input Details: MeasurePro doesn't have access to file: " + ImportingFileDetails.FilePath);
                    LogError.logger.Error("IOException Message: " + exp.Message);
                    LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                    return MPError.ErrorCode.MP_FILE_NOT_ACCESSIBLE;
                }
                importWatch.Stop();

                LogError.logger.Info("Reading file:" + ImportingFileDetails.FilePath + " took: " + importWatch.ElapsedMilliseconds + "ms");

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("IOException Message: " + exp.Message);
                LogError.logger.Error("IOException Stack Trace: " + exp.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZ(string[] line_data)
        {
            // The first three tokens are parsed with double.Parse in the current culture and
            // converted from ImportingFileDetails.ImportLengthUnitType. Any parse or conversion
            // exception is logged and becomes a null return, which the caller counts as a rejected
            // line.
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                // Tokens beyond the third are ignored, so a six-column line also parses here.
                if (line_data.Length < 3)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Builds the point from a Point3D, while PointParseXYZ uses the three-double
                // constructor. A decimal comma such as "1,5" never arrives as one value, because
                // ',' is a delimiter and the reader has already split it into "1" and "5".
                point_in_point_cloud =
                        new API.Globals.PointInPointCloud(
                        new API.Globals.Point3D(
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType)));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// Name X Y Z
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseNameXYZ(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                // Requires exactly four tokens, unlike the minimum checks in the other parsers, so
                // "P1 1 2 3 extra" returns null.
                if (line_data.Length != 4)
                {
                    LogError.logger.Warn("line_data.Length != 4");
                    return null;
                }

                // The name in token 0 is skipped here. Only the Points kind records names, and it
                // does so in GetPointCloudParsedData.
                point_in_point_cloud =
                        new API.Globals.PointInPointCloud(
                            new API.Globals.Point3D(
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                        UnitsConverter.ConvertLengthUnit(double.Parse(line_data[3]), this.ImportingFileDetails.ImportLengthUnitType)));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 4)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Intensity (token 3) goes through double.Parse without unit conversion. Only the
                // three coordinates are converted.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJK(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 6)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // The normal components in tokens 3 to 5 are passed as read, with no length
                // conversion and no normalisation here.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 7)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Intensity is token 6, after the normal, matching the column order X Y Z Nx Ny Nz
                // Intensity.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                double.Parse(line_data[6]));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZRGB(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 6)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }
                // Colour tokens go through byte.Parse, so they must be integers from 0 to 255.
                // "256" or "0.5" throws, and the line becomes null. ColorFormat NormalizedValues
                // routes this format to PointCloudParseXYZRGBNomalized instead.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                byte.Parse(line_data[3]),
                                byte.Parse(line_data[4]),
                                byte.Parse(line_data[5]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZRGBNomalized(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 6)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Each colour in the range 0.0 to 1.0 is scaled by 255 and truncated by the byte
                // cast; for example, 0.5 gives 127 and 1.0 gives 255.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                (byte)(double.Parse(line_data[3]) * 255.0),
                                (byte)(double.Parse(line_data[4]) * 255.0),
                                (byte)(double.Parse(line_data[5]) * 255.0));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z R G B Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZRGBIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 7)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Intensity is read from token 6 but passed before the colours, because this
                // constructor takes intensity first. The file order stays X Y Z R G B Intensity.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[6]),
                                byte.Parse(line_data[3]),
                                byte.Parse(line_data[4]),
                                byte.Parse(line_data[5]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z R G B Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZRGBNormalizedIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 7)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Uses the same argument order as PointCloudParseXYZRGBIntensity, with colours
                // scaled by 255 and truncated as in PointCloudParseXYZRGBNomalized.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[6]),
                                (byte)(double.Parse(line_data[3]) * 255.0),
                                (byte)(double.Parse(line_data[4]) * 255.0),
                                (byte)(double.Parse(line_data[5]) * 255.0));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKRGB(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 9)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Needs nine tokens. The normals stay raw, and the colours go through byte.Parse,
                // so only integers from 0 to 255 pass.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType), 
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                byte.Parse(line_data[6]),
                                byte.Parse(line_data[7]),
                                byte.Parse(line_data[8]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKRGBNormalized(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 9)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Colours in tokens 6 to 8 are passed as doubles to a different constructor
                // overload, without the ×255 scaling that PointCloudParseXYZRGBNomalized applies.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType), 
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                double.Parse(line_data[6]),
                                double.Parse(line_data[7]),
                                double.Parse(line_data[8]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz R G B Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKRGBIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                // Tokens up to index 9 are read. A line with three to nine tokens passes this
                // check, throws IndexOutOfRangeException while indexing, and returns null through
                // the catch like any other rejected line.
                if (line_data.Length < 3)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Intensity is the tenth token and is passed last, after the byte colours.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                byte.Parse(line_data[6]),
                                byte.Parse(line_data[7]),
                                byte.Parse(line_data[8]),
                                double.Parse(line_data[9]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz R G B Intensity
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKRGBNormalizedIntensity(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 3)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // Colours and intensity are all passed as doubles to the all-double overload, with
                // the colours unscaled. Lines with fewer than ten tokens end in the catch and
                // return null.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                double.Parse(line_data[6]),
                                double.Parse(line_data[7]),
                                double.Parse(line_data[8]),
                                double.Parse(line_data[9]));
                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz Intensity R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKIntensityRGB(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 3)
                {
                    LogError.logger.Warn("line_data.Length < 3");
                    return null;
                }

                // The file puts intensity (token 6) before the colours (tokens 7 to 9). The
                // arguments are reordered so the constructor receives colours first and intensity
                // last, as in PointCloudParseXYZIJKRGBIntensity.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType), 
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                byte.Parse(line_data[7]),
                                byte.Parse(line_data[8]),
                                byte.Parse(line_data[9]),
                                double.Parse(line_data[6]));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form 
        /// X Y Z Nx Ny Nz Intensity R G B
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointCloudParseXYZIJKIntensityRGBNormalized(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                // No warning is logged for lines under three tokens here. Lines with three to nine
                // tokens fail while indexing and are logged by the catch.
                if (line_data.Length < 3)
                {
                    return null;
                }

                // Uses the same reordering as PointCloudParseXYZIJKIntensityRGB, with the colours
                // passed as unscaled doubles.
                point_in_point_cloud = new API.Globals.PointInPointCloud(
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                                UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                                double.Parse(line_data[3]),
                                double.Parse(line_data[4]),
                                double.Parse(line_data[5]),
                                double.Parse(line_data[7]),
                                double.Parse(line_data[8]),
                                double.Parse(line_data[9]),
                                double.Parse(line_data[6]));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form
        /// X Y Z
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointParseXYZ(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                // Used for Points imports in X_Y_Z format. The point is built from three converted
                // doubles with no Point3D wrapper, and extra tokens are ignored.
                if (line_data.Length < 3)
                {
                    return null;
                }

                point_in_point_cloud =
                        new API.Globals.PointInPointCloud(
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[0]), this.ImportingFileDetails.ImportLengthUnitType),
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PointCloud importer with form
        /// Name X Y Z
        /// </summary>
        /// <param name="line_data"></param>
        /// <returns>
        public API.Globals.PointInPointCloud PointParseNameXYZ(string[] line_data)
        {
            try
            {
                API.Globals.PointInPointCloud point_in_point_cloud;
                if (line_data.Length < 3)
                {
                    return null;
                }

                // Coordinates come from tokens 1 to 3, so a three-token line passes the check,
                // throws at index 3 and returns null through the catch. The name token is stored
                // by the caller, not here.
                point_in_point_cloud =
                        new API.Globals.PointInPointCloud(
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[1]), this.ImportingFileDetails.ImportLengthUnitType),
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[2]), this.ImportingFileDetails.ImportLengthUnitType),
                            UnitsConverter.ConvertLengthUnit(double.Parse(line_data[3]), this.ImportingFileDetails.ImportLengthUnitType));

                return point_in_point_cloud;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// ParseGeneratedLDPath with full information (Action, Position, DeviceOrientation)
        /// </summary>
        /// <param name="line_data"></param>
        /// <param name="pathPoint"></param>
        /// <returns></returns>
        public bool ParseGeneratedLDPath(string[] line_data, ref ScanPathPoint pathPoint)
        {
            try
            {
                // Resets the output first, so nothing from a previous line survives in pathPoint.
                pathPoint = default(ScanPathPoint);

                // Exactly six tokens are expected. The reader in GetGeneratedPathParsedData
                // already filters to this count, so this check guards direct callers.
                if (line_data.Length != 6)
                {
                    return false;
                }
                // This Enum.TryParse overload is case-sensitive, and it also accepts numeric text
                // such as "1", even when no member has that value.
                if (!Enum.TryParse(line_data[0], out pathPoint.action))
                {
                    return false;
                }
                // bool.TryParse accepts "True" or "False" in any letter case, but not "1" or "0".
                if (!bool.TryParse(line_data[1], out pathPoint.is_scan))
                {
                    return false;
                }
                float nxtFocusDistance;
                // float.TryParse uses the current culture, so the decimal separator follows the
                // machine's settings.
                if (!float.TryParse(line_data[2], out nxtFocusDistance))
                {
                    return false;
                }
                // The focus distance goes through the same length-unit conversion as X, Y and Z.
                pathPoint.position.focus_distance = UnitsConverter.ConvertLengthUnit(nxtFocusDistance, ImportingFileDetails.ImportLengthUnitType);

                float nxtPosX;
                if (!float.TryParse(line_data[3], out nxtPosX))
                {
                    return false;
                }
                pathPoint.position.point.x = UnitsConverter.ConvertLengthUnit(nxtPosX, ImportingFileDetails.ImportLengthUnitType);

                float nxtPosY;
                if (!float.TryParse(line_data[4], out nxtPosY))
                {
                    return false;
                }
                pathPoint.position.point.y = UnitsConverter.ConvertLengthUnit(nxtPosY, ImportingFileDetails.ImportLengthUnitType);

                float nxtPosZ;
                if (!float.TryParse(line_data[5], out nxtPosZ))
                {
                    return false;
                }
                pathPoint.position.point.z = UnitsConverter.ConvertLengthUnit(nxtPosZ, ImportingFileDetails.ImportLengthUnitType);

                // Returns true only after all six fields have parsed. Fields set before a failing
                // one stay in pathPoint, but the caller ignores pathPoint on false.
                return true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Parses the XYZ information for Feature
        /// </summary>
        /// <param name="line_data"></param>
        /// <param name="featureBase"></param>
        /// <returns></returns>
        public bool FeatureParse(string[] line_data, ref API.Globals.APIFeatureBase featureBase)
        {
            try
            {
                API.Globals.FeatureType featureType_ = API.Globals.FeatureType.None;
                // Type-first layout: type, name, X Y Z, vx vy vz, then type-specific values from
                // index 8. Missing tokens throw IndexOutOfRangeException, which the catch turns
                // into false, so GetFeatureParsedData then retries the line name-first.
                if (!Enum.TryParse(line_data[0], out featureType_))
                {
                    return false;
                }
                // The name is taken as it stands, with no check, and ends up in FeatureDetails.
                string nxtFeatureName = line_data[1];
                API.Globals.Point3D nxtFeatureoffset = new API.Globals.Point3D();
                double nxtPosX;
                if (!double.TryParse(line_data[2], out nxtPosX))
                {
                    return false;
                }
                // The position is unit-converted from ImportLengthUnitType. The vector components
                // below are stored unconverted.
                nxtFeatureoffset.X = UnitsConverter.ConvertLengthUnit(nxtPosX, ImportingFileDetails.ImportLengthUnitType);

                double nxtPosY;
                if (!double.TryParse(line_data[3], out nxtPosY))
                {
                    return false;
                }
                nxtFeatureoffset.Y = UnitsConverter.ConvertLengthUnit(nxtPosY, ImportingFileDetails.ImportLengthUnitType);

                double nxtPosZ;
                if (!double.TryParse(line_data[4], out nxtPosZ))
                {
                    return false;
                }
                nxtFeatureoffset.Z = UnitsConverter.ConvertLengthUnit(nxtPosZ, ImportingFileDetails.ImportLengthUnitType);

                API.Globals.Vector3D nxtFeaturevector = new API.Globals.Vector3D();
                double nxtVecX;
                if (!double.TryParse(line_data[5], out nxtVecX))
                {
                    return false;
                }
                nxtFeaturevector.x = nxtVecX;

                double nxtVecY;
                if (!double.TryParse(line_data[6], out nxtVecY))
                {
                    return false;
                }
                nxtFeaturevector.y = nxtVecY;

                double nxtVecZ;
                if (!double.TryParse(line_data[7], out nxtVecZ))
                {
                    return false;
                }
                nxtFeaturevector.z = nxtVecZ;

                // IsPointNominal comes from the dialog's PointsNominalOrReference choice, so every
                // feature in one import shares the same nominal/measured state.
                var featureDetails = new API.Globals.FeatureDetails(nxtFeatureName, featureType_, this.ImportingFileDetails.IsPointNominal);
                // A parsed type without a case here, such as FeatureType.None, skips the switch
                // and still returns true with featureBase unchanged.
                switch (featureType_)
                {
                    case API.Globals.FeatureType.Circle:
                        {
                            double nxtDiametar = 0.0;
                            double feadiam;
                            if (!double.TryParse(line_data[8], out feadiam))
                            {
                                return false;
                            }
                            // The file holds a diameter, and Circle3d receives half of it: if the
                            // conversion yields 10, the circle gets 5.
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(feadiam, ImportingFileDetails.ImportLengthUnitType) / 2.0;
                            API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, nxtFeatureoffset, nxtFeaturevector.ToSpatialVector, nxtDiametar);
                            featureBase = circle;
                            break;
                        }
                    case API.Globals.FeatureType.Sphere:
                        {
                            double nxtDiametar = 0.0;
                            double feadiam2;
                            if (!double.TryParse(line_data[8], out feadiam2))
                            {
                                return false;
                            }
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(feadiam2, ImportingFileDetails.ImportLengthUnitType) / 2.0;
                            // Sphere also receives half of the converted value, but takes
                            // position, size and details in a different argument order from
                            // Circle3d.
                            API.Globals.Sphere circle = new API.Globals.Sphere(nxtFeatureoffset, nxtDiametar, featureDetails);
                            featureBase = circle;
                            break;
                        }
                    case API.Globals.FeatureType.Cone:
                        {
                            double nxtUpperDiametar = 0.0;
                            double nxtLowerDiametar = 0.0;
                            double nxtSlantHeight = 0.0;
                            double coneLowerDia;
                            if (!double.TryParse(line_data[8], out coneLowerDia))
                            {
                                return false;
                            }
                            // Index 8 goes to nxtUpperDiametar and index 9 to nxtLowerDiametar,
                            // neither halved. UpdateFeature then receives slant height, lower and
                            // upper in that order.
                            nxtUpperDiametar = UnitsConverter.ConvertLengthUnit(coneLowerDia, ImportingFileDetails.ImportLengthUnitType);

                            double coneUpperDia;
                            if (!double.TryParse(line_data[9], out coneUpperDia))
                            {
                                return false;
                            }
                            nxtLowerDiametar = UnitsConverter.ConvertLengthUnit(coneUpperDia, ImportingFileDetails.ImportLengthUnitType);

                            double coneSlantH;
                            if (!double.TryParse(line_data[10], out coneSlantH))
                            {
                                return false;
                            }
                            nxtSlantHeight = UnitsConverter.ConvertLengthUnit(coneSlantH, ImportingFileDetails.ImportLengthUnitType);

                            // The cone is created from its details alone and then positioned by
                            // UpdateFeature. FeatureParseNameXYZ uses the full constructor
                            // instead.
                            API.Globals.ConeFeature cone = new API.Globals.ConeFeature(featureDetails);
                            cone.UpdateFeature(nxtFeatureoffset, nxtFeaturevector, nxtSlantHeight, nxtLowerDiametar, nxtUpperDiametar);
                            featureBase = cone;
                            break;
                        }
                    case API.Globals.FeatureType.Cylinder:
                        {
                            double nxtDiametar = 0.0;
                            double nxtLength = 0.0;

                            double cylDia;
                            if (!double.TryParse(line_data[8], out cylDia))
                            {
                                return false;
                            }
                            // Cylinder gets half the converted diameter from index 8 plus an
                            // unhalved length from index 9.
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(cylDia, ImportingFileDetails.ImportLengthUnitType) / 2.0;

                            double cylLength;
                            if (!double.TryParse(line_data[9], out cylLength))
                            {
                                return false;
                            }
                            nxtLength = UnitsConverter.ConvertLengthUnit(cylLength, ImportingFileDetails.ImportLengthUnitType);

                            API.Globals.CylinderFeature cylin = new API.Globals.CylinderFeature(featureDetails, nxtFeatureoffset, nxtFeaturevector, nxtDiametar, nxtLength);

                            featureBase = cylin;
                            break;
                        }
                    case API.Globals.FeatureType.Line:
                        {
                            API.Globals.Segment3d nxtline = new API.Globals.Segment3d(featureDetails);
                            double nxtlength = 0.0;
                            double lineLength;
                            if (!double.TryParse(line_data[8], out lineLength))
                            {
                                return false;
                            }
                            // The segment is placed at the offset along the direction vector, with
                            // the converted length from index 8.
                            nxtlength = UnitsConverter.ConvertLengthUnit(lineLength, ImportingFileDetails.ImportLengthUnitType);
                            nxtline.UpdateFeature(nxtFeatureoffset, nxtFeaturevector, nxtlength);
                            featureBase = nxtline;
                            break;
                        }
                    case API.Globals.FeatureType.Plane:
                        {
                            double nxtBoundaryHeight = 0.0;
                            double nxtBoundaryWidth = 0.0;
                            double nxtBoundaryRotation = 0.0;

                            double planeBoundaryWidth;
                            if (!double.TryParse(line_data[8], out planeBoundaryWidth))
                            {
                                return false;
                            }
                            // Width (index 8) and height (index 9) are lengths. The rotation at
                            // index 10 also passes through ConvertLengthUnit before use.
                            nxtBoundaryWidth = UnitsConverter.ConvertLengthUnit(planeBoundaryWidth, ImportingFileDetails.ImportLengthUnitType);

                            double planeBoundaryHeight;
                            if (!double.TryParse(line_data[9], out planeBoundaryHeight))
                            {
                                return false;
                            }
                            nxtBoundaryHeight = UnitsConverter.ConvertLengthUnit(planeBoundaryHeight, ImportingFileDetails.ImportLengthUnitType);

                            double planeBoundaryRotation;
                            if (!double.TryParse(line_data[10], out planeBoundaryRotation))
                            {
                                return false;
                            }
                            nxtBoundaryRotation = UnitsConverter.ConvertLengthUnit(planeBoundaryRotation, ImportingFileDetails.ImportLengthUnitType);

                            // Plane3d receives width, rotation and height in that order, while the
                            // file order is width, height, rotation.
                            API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, nxtFeatureoffset, nxtFeaturevector.ToSpatialVector, nxtBoundaryWidth, nxtBoundaryRotation, nxtBoundaryHeight);
                            featureBase = plane;
                            break;
                        }
                    case API.Globals.FeatureType.Slot:
                        {
                            double nxtPaddingWidth = 0.0;
                            double nxtPaddingHeight = 0.0;

                            API.Globals.Vector3D nxtPaddingvector = new API.Globals.Vector3D();
                            double slotVecX;
                            if (!double.TryParse(line_data[8], out slotVecX))
                            {
                                return false;
                            }
                            // Slot fields from index 8 are a second vector (indexes 8 to 10,
                            // unconverted), then width (11) and height (12), both unit-converted:
                            // thirteen tokens in total.
                            nxtPaddingvector.x = slotVecX;

                            double slotVecY;
                            if (!double.TryParse(line_data[9], out slotVecY))
                            {
                                return false;
                            }
                            nxtPaddingvector.y = slotVecY;

                            double slotVecZ;
                            if (!double.TryParse(line_data[10], out slotVecZ))
                            {
                                return false;
                            }
                            nxtPaddingvector.z = slotVecZ;

                            double slotWidth;
                            if (!double.TryParse(line_data[11], out slotWidth))
                            {
                                return false;
                            }
                            nxtPaddingWidth = UnitsConverter.ConvertLengthUnit(slotWidth, ImportingFileDetails.ImportLengthUnitType);

                            double slotHeight;
                            if (!double.TryParse(line_data[12], out slotHeight))
                            {
                                return false;
                            }
                            nxtPaddingHeight = UnitsConverter.ConvertLengthUnit(slotHeight, ImportingFileDetails.ImportLengthUnitType);

                            // The second vector is passed before the feature's own direction.
                            API.Globals.SlotFeature paddingSlot = new API.Globals.SlotFeature(featureDetails, nxtFeatureoffset, nxtPaddingvector, nxtFeaturevector.ToSpatialVector, nxtPaddingWidth, nxtPaddingHeight);

                            featureBase = paddingSlot;
                            break;
                        }
                    case API.Globals.FeatureType.Rectangle:
                        {
                            double nxtPaddingWidth = 0.0;
                            double nxtPaddingHeight = 0.0;

                            API.Globals.Vector3D nxtPaddingvector = new API.Globals.Vector3D();
                            double rectangleVecX;
                            if (!double.TryParse(line_data[8], out rectangleVecX))
                            {
                                return false;
                            }
                            nxtPaddingvector.x = rectangleVecX;

                            double rectangleVecY;
                            if (!double.TryParse(line_data[9], out rectangleVecY))
                            {
                                return false;
                            }
                            nxtPaddingvector.y = rectangleVecY;

                            double rectangleVevZ;
                            if (!double.TryParse(line_data[10], out rectangleVevZ))
                            {
                                return false;
                            }
                            nxtPaddingvector.z = rectangleVevZ;

                            double rectangleWidth;
                            if (!double.TryParse(line_data[11], out rectangleWidth))
                            {
                                return false;
                            }
                            nxtPaddingWidth = UnitsConverter.ConvertLengthUnit(rectangleWidth, ImportingFileDetails.ImportLengthUnitType);

                            double rectangleHeight;
                            if (!double.TryParse(line_data[12], out rectangleHeight))
                            {
                                return false;
                            }
                            nxtPaddingHeight = UnitsConverter.ConvertLengthUnit(rectangleHeight, ImportingFileDetails.ImportLengthUnitType);

                            // Rectangle uses the same thirteen-token layout as Slot, but builds a
                            // PolygonFeature and positions it with UpdateFeature.
                            API.Globals.PolygonFeature rectangle = new API.Globals.PolygonFeature(featureDetails);
                            rectangle.UpdateFeature(nxtFeatureoffset, nxtFeaturevector.ToSpatialVector, nxtPaddingvector, nxtPaddingWidth, nxtPaddingHeight);
                            featureBase = rectangle;
                            break;
                        }
                }
                // Reached for any parsed type, whether or not the switch had a matching case.
                return true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Parses the XYZ information for Feature
        /// </summary>
        /// <param name="line_data"></param>
        /// <param name="featureBase"></param>
        /// <returns></returns>
        public bool FeatureParseNameXYZ(string[] line_data, ref API.Globals.APIFeatureBase featureBase)
        {
            // Layout: name, X Y Z, type, vx vy vz, then the same type-specific fields as
            // FeatureParse from index 8. No Rectangle case exists here, so that type returns
            // false.
            try
            {
                // Token 0 becomes the name without any check, so this layout fails only on later
                // fields.
                string nxtFeatureName = line_data[0];
                API.Globals.Point3D nxtFeatureoffset = new API.Globals.Point3D();
                double nxtPosX;
                if (!double.TryParse(line_data[1], out nxtPosX))
                {
                    return false;
                }
                nxtFeatureoffset.X = UnitsConverter.ConvertLengthUnit(nxtPosX, ImportingFileDetails.ImportLengthUnitType);

                double nxtPosY;
                if (!double.TryParse(line_data[2], out nxtPosY))
                {
                    return false;
                }
                nxtFeatureoffset.Y = UnitsConverter.ConvertLengthUnit(nxtPosY, ImportingFileDetails.ImportLengthUnitType);

                double nxtPosZ;
                if (!double.TryParse(line_data[3], out nxtPosZ))
                {
                    return false;
                }
                nxtFeatureoffset.Z = UnitsConverter.ConvertLengthUnit(nxtPosZ, ImportingFileDetails.ImportLengthUnitType);

                API.Globals.FeatureType featureType_ = API.Globals.FeatureType.None;
                // In this layout the type follows the position, at index 4.
                if (!Enum.TryParse(line_data[4], out featureType_))
                {
                    return false;
                }

                API.Globals.Vector3D nxtFeaturevector = new API.Globals.Vector3D();
                double nxtVecX;
                if (!double.TryParse(line_data[5], out nxtVecX))
                {
                    return false;
                }
                nxtFeaturevector.x = nxtVecX;

                double nxtVecY;
                if (!double.TryParse(line_data[6], out nxtVecY))
                {
                    return false;
                }
                nxtFeaturevector.y = nxtVecY;

                double nxtVecZ;
                if (!double.TryParse(line_data[7], out nxtVecZ))
                {
                    return false;
                }
                nxtFeaturevector.z = nxtVecZ;

                // FeatureDetails is built the same way as in FeatureParse, with IsPointNominal
                // from the dialog.
                var featureDetails = new API.Globals.FeatureDetails(nxtFeatureName, featureType_, this.ImportingFileDetails.IsPointNominal);
                switch (featureType_)
                {
                    case API.Globals.FeatureType.Circle:
                        {
                            double nxtDiametar = 0.0;
                            double feadiam;
                            if (!double.TryParse(line_data[8], out feadiam))
                            {
                                return false;
                            }
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(feadiam, ImportingFileDetails.ImportLengthUnitType) / 2.0;
                            API.Globals.Circle3d circle = new API.Globals.Circle3d(featureDetails, nxtFeatureoffset, nxtFeaturevector.ToSpatialVector, nxtDiametar);
                            featureBase = circle;
                            break;
                        }
                    case API.Globals.FeatureType.Sphere:
                        {
                            double nxtDiametar = 0.0;
                            double feadiam;
                            if (!double.TryParse(line_data[8], out feadiam))
                            {
                                return false;
                            }
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(feadiam, ImportingFileDetails.ImportLengthUnitType) / 2.0;
                            API.Globals.Sphere circle = new API.Globals.Sphere(nxtFeatureoffset, nxtDiametar, featureDetails);
                            featureBase = circle;
                            break;
                        }
                    case API.Globals.FeatureType.Cone:
                        {
                            double nxtUpperDiametar = 0.0;
                            double nxtLowerDiametar = 0.0;
                            double nxtSlantHeight = 0.0;
                            double cone_feadiam_upper;
                            if (!double.TryParse(line_data[8], out cone_feadiam_upper))
                            {
                                return false;
                            }
                            // Both cone values are halved here. The six-argument constructor
                            // receives position, vector, upper, lower and slant height, whereas
                            // FeatureParse passes them unhalved through UpdateFeature.
                            nxtUpperDiametar = UnitsConverter.ConvertLengthUnit(cone_feadiam_upper, ImportingFileDetails.ImportLengthUnitType) / 2.0;

                            double cone_feadiam_lower;
                            if (!double.TryParse(line_data[9], out cone_feadiam_lower))
                            {
                                return false;
                            }
                            nxtLowerDiametar = UnitsConverter.ConvertLengthUnit(cone_feadiam_lower, ImportingFileDetails.ImportLengthUnitType) / 2.0;

                            double cone_slantheight;
                            if (!double.TryParse(line_data[10], out cone_slantheight))
                            {
                                return false;
                            }
                            nxtSlantHeight = UnitsConverter.ConvertLengthUnit(cone_slantheight, ImportingFileDetails.ImportLengthUnitType);

                            API.Globals.ConeFeature cone = new API.Globals.ConeFeature(featureDetails, nxtFeatureoffset, nxtFeaturevector, nxtUpperDiametar, nxtLowerDiametar, nxtSlantHeight);
                            featureBase = cone;
                            break;
                        }
                    case API.Globals.FeatureType.Cylinder:
                        {
                            double nxtDiametar = 0.0;
                            double nxtLength = 0.0;

                            double cylDia;
                            if (!double.TryParse(line_data[8], out cylDia))
                            {
                                return false;
                            }
                            // The cylinder diameter is halved here just as in FeatureParse.
                            nxtDiametar = UnitsConverter.ConvertLengthUnit(cylDia, ImportingFileDetails.ImportLengthUnitType) / 2.0;

                            double cylLength;
                            if (!double.TryParse(line_data[9], out cylLength))
                            {
                                return false;
                            }
                            nxtLength = UnitsConverter.ConvertLengthUnit(cylLength, ImportingFileDetails.ImportLengthUnitType);

                            API.Globals.CylinderFeature cylin = new API.Globals.CylinderFeature(featureDetails, nxtFeatureoffset, nxtFeaturevector, nxtDiametar, nxtLength);

                            featureBase = cylin;
                            break;
                        }
                    case API.Globals.FeatureType.Line:
                        {
                            API.Globals.Segment3d nxtline = new API.Globals.Segment3d(featureDetails);
                            double nxtlength = 0.0;
                            double lineLength;
                            if (!double.TryParse(line_data[8], out lineLength))
                            {
                                return false;
                            }
                            nxtlength = UnitsConverter.ConvertLengthUnit(lineLength, ImportingFileDetails.ImportLengthUnitType);
                            nxtline.UpdateFeature(nxtFeatureoffset, nxtFeaturevector, nxtlength);
                            featureBase = nxtline;
                            break;
                        }
                    case API.Globals.FeatureType.Plane:
                        {
                            double nxtBoundaryHeight = 0.0;
                            double nxtBoundaryWidth = 0.0;
                            double nxtBoundaryRotation = 0.0;

                            double planeBoundaryWidth;
                            if (!double.TryParse(line_data[8], out planeBoundaryWidth))
                            {
                                return false;
                            }
                            nxtBoundaryWidth = UnitsConverter.ConvertLengthUnit(planeBoundaryWidth, ImportingFileDetails.ImportLengthUnitType);

                            double plane_feaheight;
                            if (!double.TryParse(line_data[9], out plane_feaheight))
                            {
                                return false;
                            }
                            nxtBoundaryHeight = UnitsConverter.ConvertLengthUnit(plane_feaheight, ImportingFileDetails.ImportLengthUnitType);

                            double plane_rotation;
                            if (!double.TryParse(line_data[10], out plane_rotation))
                            {
                                return false;
                            }
                            // The rotation is converted with ConvertLengthUnit like the width and
                            // height, matching FeatureParse.
                            nxtBoundaryRotation = UnitsConverter.ConvertLengthUnit(plane_rotation, ImportingFileDetails.ImportLengthUnitType);

                            API.Globals.Plane3d plane = new API.Globals.Plane3d(featureDetails, nxtFeatureoffset, nxtFeaturevector.ToSpatialVector, nxtBoundaryWidth, nxtBoundaryRotation, nxtBoundaryHeight);
                            featureBase = plane;
                            break;
                        }
                    case API.Globals.FeatureType.Slot:
                        {
                            double nxtPaddingWidth = 0.0;
                            double nxtPaddingHeight = 0.0;

                            API.Globals.Vector3D nxtPaddingvector = new API.Globals.Vector3D();
                            double paddingVecX;
                            if (!double.TryParse(line_data[8], out paddingVecX))
                            {
                                return false;
                            }
                            nxtPaddingvector.x = paddingVecX;

                            double paddingVecY;
                            if (!double.TryParse(line_data[9], out paddingVecY))
                            {
                                return false;
                            }
                            nxtPaddingvector.y = paddingVecY;

                            double paddingVecZ;
                            if (!double.TryParse(line_data[10], out paddingVecZ))
                            {
                                return false;
                            }
                            nxtPaddingvector.z = paddingVecZ;

                            double paddingWidth;
                            if (!double.TryParse(line_data[11], out paddingWidth))
                            {
                                return false;
                            }
                            nxtPaddingWidth = UnitsConverter.ConvertLengthUnit(paddingWidth, ImportingFileDetails.ImportLengthUnitType);

                            double paddigHeight;
                            if (!double.TryParse(line_data[12], out paddigHeight))
                            {
                                return false;
                            }
                            nxtPaddingHeight = UnitsConverter.ConvertLengthUnit(paddigHeight, ImportingFileDetails.ImportLengthUnitType);

                            // The slot layout and argument order are the same as in FeatureParse.
                            API.Globals.SlotFeature paddingSlot = new API.Globals.SlotFeature(featureDetails, nxtFeatureoffset, nxtPaddingvector, nxtFeaturevector.ToSpatialVector, nxtPaddingWidth, nxtPaddingHeight);

                            featureBase = paddingSlot;
                            break;
                        }
                }
                // Any parsed type with no case above also reaches this true, with featureBase left
                // as the caller passed it.
                return true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Replacing the whole collection notifies the view. PopulateImportKindInColumns adds to
        /// whichever collection is current.
        /// </summary>
        public ObservableCollection<string> ImportKindComboBoxItems
        {
            get { return _ImportKindComboBoxItems; }
            set
            {
                _ImportKindComboBoxItems = value;
                RaisedPropertyChanged("ImportKindComboBoxItems");
            }
        }

        /// <summary>
        /// Replacing the collection does not change ImportTypeSelected, so
        /// ImportingFileDetails.ImportFileFormat stays as it was.
        /// </summary>
        public ObservableCollection<string> ImportTypeItems
        {
            get { return _ImportTypeItems; }
            set
            {
                _ImportTypeItems = value;
                RaisedPropertyChanged("ImportTypeItems");
            }
        }

        /// <summary>
        /// Row source for the preview grid. Each row is a token list of any length, so rows can
        /// have different column counts.
        /// </summary>
        public ObservableCollection<List<string>> DataGridPreview
        {
            get { return _DataGridPreview; }
            set
            {
                _DataGridPreview = value;
                RaisedPropertyChanged("DataGridPreview");
            }
        }

        /// <summary>
        /// Source of the device-position combo, filled by PopulateDevicePositionNames.
        /// </summary>
        public ObservableCollection<string> DevicePositionSource
        {
            get { return _DevicePositionSource; }
            set
            {
                _DevicePositionSource = value;
                RaisedPropertyChanged("DevicePositionSource");
            }
        }

        public Visibility ImportDetailsVisibility
        {
            get { return _ImportDetailsVisibility; }
            set
            {
                _ImportDetailsVisibility = value;
                RaisedPropertyChanged("ImportDetailsVisibility");
            }
        }

        public Visibility RGBValuesVisibility
        {
            get { return _RGBValuesVisibility; }
            set
            {
                _RGBValuesVisibility = value;
                RaisedPropertyChanged("RGBValuesVisibility");
            }
        }

        public Visibility PointsOptionVisibility
        {
            get { return _PointsOptionVisibility; }
            set
            {
                _PointsOptionVisibility = value;
                RaisedPropertyChanged("PointsOptionVisibility");
            }
        }

        /// <summary>
        /// Announces every change. InitializeBindings sets it to Collapsed on each initialisation.
        /// </summary>
        public Visibility DoForAllItemsVisibility
        {
            get {
                return _DoForAllItemsVisibility;
            }
            set {
                _DoForAllItemsVisibility = value;
                RaisedPropertyChanged("DoForAllItemsVisibility");
            }
        }

        /// <summary>
        /// Selecting an import kind records it in ImportingFileDetails, then reapplies the
        /// visibility rules and, for Points and Point_Clouds, reruns the format guess, all based on
        /// the kind just set.
        /// </summary>
        public int ImportKindComboBoxSelectedItem
        {
            get { return _ImportKindComboBoxSelectedItem; }
            set
            {
                _ImportKindComboBoxSelectedItem = value;
                RaisedPropertyChanged("ImportKindComboBoxSelectedItem");
                // The combo index is cast directly, so the items must stay in enum order.
                // PopulateImportKindInColumns builds them that way from Enum.GetNames.
                ImportingFileDetails.ImportKind = (API.Globals.ImportExportFileKind)value;

                //Show RGB if it has RGB
                if (Enum.GetName(typeof(API.Globals.ImportFileFormat), this.ImportingFileDetails.ImportFileFormat).Contains("_R_"))
                {
                    // Compared before setting, so an unchanged visibility raises no
                    // PropertyChanged.
                    if (RGBValuesVisibility != Visibility.Visible)
                        RGBValuesVisibility = Visibility.Visible;
                }
                else
                {
                    if (RGBValuesVisibility != Visibility.Collapsed)
                        RGBValuesVisibility = Visibility.Collapsed;
                }

                // Points shows the nominal/grouping options and reruns the column guess. For four
                // or seven columns, the guess now takes its non-Point_Clouds value.
                if (ImportingFileDetails.ImportKind == ImportExportFileKind.Points)
                {
                    PointsOptionVisibility = Visibility.Visible;
                    if (ImportDetailsVisibility != Visibility.Visible)
                        ImportDetailsVisibility = Visibility.Visible;

                    AutoSelectImportFileFormatBasedOnNumberOfColumns();
                }
                else if (ImportingFileDetails.ImportKind == ImportExportFileKind.Point_Clouds)
                {
                    // Point_Clouds hides the Points options. Rerunning the guess can change the
                    // format; for example, a six-column preview selects value 4 only for this
                    // kind.
                    PointsOptionVisibility = Visibility.Collapsed;
                    if (ImportDetailsVisibility != Visibility.Visible)
                        ImportDetailsVisibility = Visibility.Visible;

                    AutoSelectImportFileFormatBasedOnNumberOfColumns();
                }
                else if (ImportingFileDetails.ImportKind == ImportExportFileKind.Features)
                {
                    // Features shows the options but hides the colour choice and the column-format
                    // section. GetFeatureParsedData does not read ImportFileFormat and decides the
                    // layout line by line.
                    PointsOptionVisibility = Visibility.Visible;
                    RGBValuesVisibility = Visibility.Collapsed;
                    if (ImportDetailsVisibility == Visibility.Visible)
                        ImportDetailsVisibility = Visibility.Collapsed;
                }
                else
                {
                    // Every other kind, such as CAD or Generated_Path, hides all three sections.
                    // The format value already in ImportingFileDetails is kept.
                    PointsOptionVisibility = Visibility.Collapsed;
                    ImportDetailsVisibility = Visibility.Collapsed;
                    if (RGBValuesVisibility != Visibility.Collapsed)
                        RGBValuesVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Each set records the format and updates the colour option. It is called by the UI, by
        /// Initialize with 0, and by the column guess.
        /// </summary>
        public int ImportTypeSelected
        {
            get { return _ImportTypeSelected; }
            set
            {
                _ImportTypeSelected = value;
                RaisedPropertyChanged("ImportTypeSelected");

                // Cast without a range check, so the integer is taken directly as the enum value.
                ImportingFileDetails.ImportFileFormat = (API.Globals.ImportFileFormat)value;

                //Show RGB if it has RGB
                if (Enum.GetName(typeof(API.Globals.ImportFileFormat), this.ImportingFileDetails.ImportFileFormat).Contains("_R_"))
                {
                    // Shown for any format whose name contains "_R_": X_Y_Z_R_G_B_Intensity
                    // qualifies, X_Y_Z_Intensity does not.
                    RGBValuesVisibility = Visibility.Visible;
                }
                else
                {
                    RGBValuesVisibility = Visibility.Collapsed;
                }
            }
        }

        public int ImportLengthUnit
        {
            get { return _ImportLengthUnit; }
            set
            {
                _ImportLengthUnit = value;
                RaisedPropertyChanged("ImportLengthUnit");
                // Parsers read ImportLengthUnitType for each value, so changing it before a
                // Get…ParsedData call changes how every coordinate and size in that import is
                // converted.
                ImportingFileDetails.ImportLengthUnitType = (LengthUnitType)value;
            }
        }

        public int RGBValuesSelectedIndex
        {
            get { return _RGBValuesSelectedIndex; }
            set
            {
                _RGBValuesSelectedIndex = value;
                // Stored in ImportingFileDetails before notifying, so handlers reacting to the
                // notification already see the updated record.
                ImportingFileDetails.ColorFormat = (ColorFormat)value;
                RaisedPropertyChanged("RGBValuesSelectedIndex");
            }
        }

        /// <summary>
        /// Display text only. Initialize sets it from the line count.
        /// </summary>
        public string NumberOfLinesFound
        {
            get { return _NumberOfLinesFound; }
            set
            {
                _NumberOfLinesFound = value;
                RaisedPropertyChanged("NumberOfLinesFound");
            }
        }

        public string LabelFileName
        {
            get { return _LabelFileName; }
            set
            {
                // The getter returns the prefixed text. Assigning "scan.txt" yields "Preview of
                // First 10 Lines of the File: scan.txt", and writing the getter's value back would
                // add the prefix a second time.
                _LabelFileName = "Preview of First 10 Lines of the File: " + value;
                RaisedPropertyChanged("LabelFileName");
            }
        }

        /// <summary>
        /// Stores and announces the text. No method in this class sets or reads it.
        /// </summary>
        public string TextBoxPreview
        {
            get { return _TextBoxPreview; }
            set {
                _TextBoxPreview = value;
                RaisedPropertyChanged("TextBoxPreview");
            }
        }

        public bool PointsNominalOrReference
        {
            get { return _PointsNominalOrReference; }
            set
            {
                // true maps to Nominal and false to Measured. The result feeds FeatureDetails for
                // every feature parsed afterwards.
                API.Globals.FeatureNominalType isPointNominal = API.Globals.FeatureNominalType.Measured;
                if (value)
                {
                    isPointNominal = API.Globals.FeatureNominalType.Nominal;
                }

                _PointsNominalOrReference = value;
                ImportingFileDetails.IsPointNominal = isPointNominal;

                RaisedPropertyChanged("PointsNominalOrReference");
            }
        }

        public string DevicePositionSelectedValue
        {
            get { return _DevicePositionSelectedValue; }
            set
            {
                _DevicePositionSelectedValue = value;
                RaisedPropertyChanged("DevicePositionSelectedValue");
                // Written after notifying, so the chosen name travels with the record that
                // GetParsingDetails returns.
                ImportingFileDetails.DevicePositionName = value;
            }
        }

        public Visibility DevicePositionVisibility {
            get { return _DevicePositionVisibility; }
            set {
                _DevicePositionVisibility = value;
                RaisedPropertyChanged("DevicePositionVisibility");
            }
        }

        /// <summary>
        /// Keeps GroupDataChecked equal to the checkbox. It supplies a default group name when the
        /// box is checked and no name is set.
        /// </summary>
        public bool CreateANewPointsGroupChecked
        {
            get { return _CreateANewPointsGroupChecked;}
            set {
                _CreateANewPointsGroupChecked = value;
                ImportingFileDetails.GroupDataChecked = value;
                // The default depends on the kind at the moment of checking: Points gives
                // "PointGroup", and every other kind gives "FeatureGroup". An existing name is
                // kept.
                if(value && string.IsNullOrEmpty(PointsGroupName))
                {
                    if (ImportingFileDetails.ImportKind == ImportExportFileKind.Points)
                    {
                        PointsGroupName = "PointGroup";
                    }
                    else
                    {
                        PointsGroupName = "FeatureGroup";
                    }
                }
                RaisedPropertyChanged("CreateANewPointsGroupChecked");
            }
        }

        public string PointsGroupName
        {
            get { return _PointsGroupName; }
            set {
                _PointsGroupName = value;
                RaisedPropertyChanged("PointsGroupName");
                // Every edit goes straight to NewGroupForPoints. GetParsingDetails blanks it in
                // its copy when grouping is off.
                ImportingFileDetails.NewGroupForPoints = value;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. The null check skips the call when no
        /// handler is attached.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
