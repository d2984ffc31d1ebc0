/*
 * Drives the export dialog and writes the chosen tree items to disk. A caller first passes a tree
 * model, a list of item names and a node type through UpdateUiElements or UpdateNames.
 * InitializeBindings then sets labels, visibilities and list contents through bindable properties
 * that raise PropertyChanged. The view's selections pass through property setters into the shared
 * ExportFileDetails object, and ChooseFileOrDirectory stores the target path there. ExportData or
 * ExportSelectedPointCloud then reads that object, writes text rows or IGES output for each item,
 * and can pack the result into a zip archive; both return 0 on success, 1 when no location is set
 * and -1 on failure.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows;
using MeasurePro.DialoguesModels;
using System.Collections.ObjectModel;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// View model for the export dialog. The constructor does no setup, so UpdateUiElements or
    /// UpdateNames must store a tree model and names before any export. Both export methods call
    /// TreeModel directly.
    /// </summary>
    class ExportDialogViewModel : INotifyPropertyChanged
    {
        // Properties
        #region

        string _LabelTitle;
        /// <summary>
        /// Backing fields for the bindable properties further down. Code in this class writes them
        /// only through those properties. Each change therefore raises PropertyChanged, and the
        /// selection and checkbox properties also update ExportFileDetails.
        /// </summary>
        string _LabelFileSelection;
        string _ExportFrameValueSelected;
        private int _ExportFormatListBoxSelected;
        int _FileExtensionComboboxSelected;
        bool _CompressToZipFolderChecked;
        bool _ExportEachPointInDifferentFileChecked;
        ObservableCollection<string> _ExportFormatListBox;
        ObservableCollection<string> _FileExtensionCombobox;
        ObservableCollection<string> _ExportFrameItemSource;
        /// <summary>
        /// The Visibility fields start as Visibility.Visible, the zero value of that enum, until a
        /// property setter assigns them.
        /// </summary>
        Visibility _ExportEachPointInDifferentFileVisibility;
        Visibility _ExportFormatListBoxVisibility;
        Visibility _comboBoxFileExtnVisibility;
        Visibility _chooseExportFileExtnVisibility;
        Visibility _ChooseFeaturesToExportVisibility;
        Visibility _ExportFrameOptionVisibility;

        /// <summary>
        /// Source of the exported data, looked up by name for point clouds, points, point features,
        /// paths, features and device positions. UpdateUiElements and UpdateNames set it, and both
        /// export methods read it.
        /// </summary>
        MeasurePro.Models.TreeModel TreeModel { get; set; }
        /// <summary>
        /// Kind of tree node the names belong to. It picks the format list and the visible options
        /// in InitializeBindings, the file naming in ChooseFileOrDirectory and ExportData, and the
        /// switch case that writes each name. ExportData keeps the stored value when called with
        /// NodeType.None.
        /// </summary>
        NodeType NodeTypeToExport { get; set; }
        /// <summary>
        /// Shared export settings. Property setters write the view's selections into this object,
        /// ChooseFileOrDirectory stores the target path in it, and the export methods read it.
        /// Passing an ExportFileDetails to an export method replaces this instance, so later setter
        /// calls write into the passed object.
        /// </summary>
        ExportFileDetails ExportFileDetails { get; set; } = new ExportFileDetails();
        /// <summary>
        /// Names of the tree items to export, in the order they are written. Its count chooses
        /// between single-file and multi-file handling in InitializeBindings, ChooseFileOrDirectory
        /// and ExportData.
        /// </summary>
        List<string> NamesToExport { get; set; } = new List<string>();
        #endregion

        // Constructors
        #region

        public ExportDialogViewModel()
        {
        }

        #endregion

        // Methods
        #region

        // Public Methods
        public void UpdateUiElements(MeasurePro.Models.TreeModel treeModel, List<string> names, NodeType nodeType)
        {
            // Stores the tree, names and node type before InitializeBindings runs, because every
            // visibility and list decision there reads these members. Any list that gets
            // repopulated also resets its selection to the first entry, since the Populate methods
            // set the index to 0.
            try
            {
                // Update Datamembers to Export
                TreeModel = treeModel;
                NamesToExport = names;
                NodeTypeToExport = nodeType;

                // Update UI Elements
                InitializeBindings();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Works like UpdateUiElements but keeps the previous NodeTypeToExport, so it only suits a
        /// name list of the same node kind. InitializeBindings runs again, so the visibilities
        /// follow the new name count. For example, going from one name to three shows and fills the
        /// extension combobox.
        /// </summary>
        public void UpdateNames(MeasurePro.Models.TreeModel treeModel, List<string> names)
        {
            try
            {
                // Update Datamembers to Export
                TreeModel = treeModel;
                NamesToExport = names;

                // Update UI Elements
                InitializeBindings();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets the dialog's labels, visibilities and lists from NamesToExport and
        /// NodeTypeToExport. Example with three names under PointsParentNode: it asks for a
        /// directory, shows and fills the extension combobox, fills the general format list and
        /// shows the per-item file checkbox. With one name of the same kind it asks for a file name
        /// and hides the extension and per-item controls.
        /// </summary>
        public void InitializeBindings()
        {
            try
            {
                // Initial Visibility
                if (NamesToExport.Count > 1)
                {
                    // With more than one name the target may be a folder, and then no extension
                    // can be read from a chosen file name. The extension combobox is therefore
                    // shown and filled.
                    LabelFileSelection = Properties.Resources.DialogueSelectDirectoryLocationForExport;
                    comboBoxFileExtnVisibility = Visibility.Visible;
                    chooseExportFileExtnVisibility = Visibility.Visible;
                    // Populate Combobox for Selecting File Extension
                    PopulateFileExtensionCombobox();
                }
                else
                {
                    // With a single name the file picked in the save dialog carries the extension,
                    // so the extension controls stay hidden.
                    LabelFileSelection = Properties.Resources.DialogueSelectFileNameAndLocationForExport;
                    comboBoxFileExtnVisibility = Visibility.Collapsed;
                    chooseExportFileExtnVisibility = Visibility.Collapsed;
                }
                // Six-degree-of-freedom nodes get their own format list. Generated paths and
                // features get none, because ExportData writes their lines and rows without
                // reading ExportDataFormat.
                if (NodeTypeToExport == NodeType.SixDofParentNode || NodeTypeToExport == NodeType.SixDofLeafNode)
                {
                    PopulateExportFormatListBoxForSixDOF();
                }
                else if (NodeTypeToExport != NodeType.GeneratedPathsParentNode && NodeTypeToExport != NodeType.FeaturesParentNode)
                {
                    PopulateExportFormatListBox();
                }
                else
                {
                    // Collapsed is the only value this class ever assigns to
                    // ExportFormatListBoxVisibility. Its starting value is Visible, the enum's
                    // zero value.
                    ExportFormatListBoxVisibility = Visibility.Collapsed;
                }

                // The feature type chooser is offered only for feature parent nodes. Its choice
                // reaches ExportFileDetails through SetFeaturesToExport.
                if (NodeTypeToExport == NodeType.FeaturesParentNode)
                {
                    ChooseFeaturesToExportVisibility = Visibility.Visible;
                }
                else
                {
                    ChooseFeaturesToExportVisibility = Visibility.Collapsed;
                }
                // The one-file-per-item option only applies to points and features with several
                // names. Other multi-name exports already write one file per name in ExportData.
                if ((NodeTypeToExport == NodeType.PointsParentNode || NodeTypeToExport == NodeType.FeaturesParentNode) && NamesToExport.Count > 1)
                {
                    ExportEachPointInDifferentFileVisibility = Visibility.Visible;
                }
                else
                {
                    ExportEachPointInDifferentFileVisibility = Visibility.Collapsed;
                }

                // The frame option is hidden on every call. A device position node also hides the
                // format list, because its row comes from the alignment frame's own AllToString
                // output.
                ExportFrameOptionVisibility = Visibility.Collapsed;
                if (NodeTypeToExport == NodeType.DevicePositionEndNode)
                {
                    ExportFormatListBoxVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds display names from the ExportDataFormat enum in value order, turning underscores
        /// into spaces; X_Y_Z_Nx_Ny_Nz becomes "X Y Z Nx Ny Nz". Returns true once the list is
        /// filled, and false after logging a failure.
        /// </summary>
        public bool PopulateExportFormatListBox()
        {
            try
            {
                // Get all enums for export data format and add it to a list
                ObservableCollection<string> exportFormatItemsSource = new ObservableCollection<string>();
                foreach (string exportFormatItem in Enum.GetNames(typeof(ExportDataFormat)))
                {
                    string exportFormatItemString = exportFormatItem.Replace('_', ' ');
                    exportFormatItemsSource.Add(exportFormatItemString);
                }
                // Remove Internal Format
                if (!MainWindow.APIEngineeringProductionMode && !MainWindow.APIInternalMode)
                {
                    // Drops the last enum name, so the entry removed is the one with the highest
                    // enum value. Removing from the end leaves the positions of the kept entries
                    // unchanged for the index-based selection.
                    exportFormatItemsSource.RemoveAt((exportFormatItemsSource.Count - 1));
                }
                ExportFormatListBox = exportFormatItemsSource;
                // Setting the index to 0 also writes (ExportDataFormat)0 into ExportFileDetails
                // through the property setter, so a freshly filled list starts with its first
                // format selected.
                ExportFormatListBoxSelected = 0;
                return true;

            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Fills the same list from the ExportDataFormat6DOF names, with underscores shown as
        /// spaces. The selection setter converts the chosen index with a cast to ExportDataFormat,
        /// whichever enum filled the list.
        /// </summary>
        public bool PopulateExportFormatListBoxForSixDOF()
        {
            try
            {
                // Get all enums for export data format and add it to a list
                ObservableCollection<string> exportFormatItemsSource = new ObservableCollection<string>();
                foreach (string exportFormatItem in Enum.GetNames(typeof(ExportDataFormat6DOF)))
                {
                    string exportFormatItemString = exportFormatItem.Replace('_', ' ');
                    exportFormatItemsSource.Add(exportFormatItemString);
                }
                ExportFormatListBox = exportFormatItemsSource;
                ExportFormatListBoxSelected = 0;
                return true;

            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Fills the extension combobox from the ExportFileExtension names, lower-cased and with
        /// underscores turned into spaces; IGS shows as "igs". Returns false only after logging a
        /// failure.
        /// </summary>
        public bool PopulateFileExtensionCombobox()
        {
            try
            {
                ObservableCollection<string> fileExtensionItemsSource = new ObservableCollection<string>();
                foreach (string fileExtensionEnum in Enum.GetNames(typeof(ExportFileExtension)))
                {
                    fileExtensionItemsSource.Add(fileExtensionEnum.Replace('_', ' ').ToLower());
                }
                FileExtensionCombobox = fileExtensionItemsSource;
                // Selecting index 0 writes (ExportFileExtension)0 into ExportFileDetails through
                // the property setter.
                FileExtensionComboboxSelected = 0;
                return true;

            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Asks the user for the export target and stores it in ExportFileDetails.DirectoryPath.
        /// One name, or several points or features merged into one file, opens a save-file dialog
        /// seeded with the first name. Every other multi-name case asks for a folder instead.
        /// </summary>
        public void ChooseFileOrDirectory()
        {
            try
            {
                // With no names there is nothing to export, so no dialog opens and the stored path
                // is left as it was.
                if (NamesToExport.Count() < 1)
                {
                    return;
                }
                else if (NamesToExport.Count() == 1 || ((NodeTypeToExport == NodeType.PointsParentNode || NodeTypeToExport == NodeType.FeaturesParentNode) && !ExportEachPointInDifferentFileChecked))
                {
                    // The filter offers txt, xyz, csv, igs and all files. The extension read back
                    // from the picked path replaces whatever extension the combobox had set.
                    ExportFileDetails.DirectoryPath = CFileHandle.GetFileSaveLocation(NamesToExport[0], "text files (*.txt)|*.txt|xyz files (*.xyz)|*.xyz|csv files (*.csv)|*.csv|igs files (*.igs)|*.igs|All files (*.*)|*.*", false);
                    ExportFileDetails.ExportFileExtension = ExportFileDetails.getExtensionFromFilePath(ExportFileDetails.DirectoryPath);
                }

                else
                {
                    // In the folder branch ExportFileExtension keeps the combobox selection,
                    // because a folder path has no extension to read.
                    ExportFileDetails.DirectoryPath = CFileHandle.GetSaveDirectory(Properties.Resources.DialogueChooseDirectoryToSaveData);
                }
                // The label shows the path without its extension: "C:\out\a.csv" shows as
                // "C:\out\a", and a folder "C:\out\pts" shows unchanged as "C:\out\pts".
                LabelTitle = Path.GetDirectoryName(ExportFileDetails.DirectoryPath) + "\\" + Path.GetFileNameWithoutExtension(ExportFileDetails.DirectoryPath);
                return;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;
            }
        }
        /// <summary>
        /// Checks only that a target path has been chosen. An empty DirectoryPath shows an error
        /// box and returns false, and any other value returns true. The export methods repeat the
        /// same check at their start.
        /// </summary>
        public bool ValidateEnteredDetailsClick()
        {
            try
            {
                bool success = false;
                if (ExportFileDetails.DirectoryPath == string.Empty)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpFileLocationNotChosenOrNotValidPleaseSelectValidFileLocationToExport, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return success;
                }
                return true;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        public void ButtonCancelClick()
        {

        }
        // Export
        public void SetFeaturesToExport(List<FeatureType> features_to_export)
        {
            // An empty list means no filter, and ExportData then writes every feature type it
            // supports as text rows. Otherwise only the listed types are written. The IGES branch
            // does not read this list.
            ExportFileDetails.FeatureTypesToBeExported = features_to_export;
        }
        /// <summary>
        /// Writes every name in NamesToExport and returns 0 on success, 1 when no target path is
        /// set, or -1 after an error. Arguments that are given replace the stored details, names
        /// and node type. Each pass works out the target file, then the node type's case writes the
        /// item. After the loop, merged IGES data is written and the output may be zipped.
        /// </summary>
        public int ExportData(ExportFileDetails exportFileDetails = null, List<string> names = null, NodeType nodeType = NodeType.None)
        {
            try
            {
                // Check if member was set
                if (exportFileDetails != null)
                {
                    ExportFileDetails = exportFileDetails;
                }
                if (names != null)
                {
                    NamesToExport = names;
                }
                if (nodeType != NodeType.None)
                {
                    NodeTypeToExport = nodeType;
                }

                // Logs the argument rather than the stored details, so a call without arguments
                // logs only the label text.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("exportFileDetails: " + exportFileDetails?.ToString());

                // Return code 1 marks a missing location, kept apart from the -1 of a failed
                // write.
                if (ExportFileDetails.DirectoryPath == string.Empty)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpFileLocationNotChosenOrNotValidPleaseSelectValidFileLocationToExport, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return 1;
                }
                // Per-item export writes into DirectoryPath as a folder, so the folder is created
                // here when missing. Directory.CreateDirectory also creates any missing parent
                // folders.
                if (NamesToExport.Count() > 1 && !Directory.Exists(ExportFileDetails.DirectoryPath) && ExportEachPointInDifferentFileChecked)
                {
                    Directory.CreateDirectory(ExportFileDetails.DirectoryPath);
                }
                // fileExtension becomes the extension of generated file names below, and the
                // delimiter separates every column this method writes.
                string fileExtension = ExportFileDetails.FullNameWithExtension();
                string delimiter = ExportFileDetails.DelimiterBasedOnExtension();
                string fileName = string.Empty;

                // Consistent Header
                bool addHeader = false;

                // Export Features
                FeatureType lastFeatureType = FeatureType.None;
                // addHeader lets the point formats write one header per merged file, and
                // lastFeatureType with feature_header does the same for each run of equal feature
                // types. mergedIgesExporter collects every feature bound for one IGES file and
                // stays null when each feature gets its own file.
                bool feature_header = true;
                IGESFeaturesExporter mergedIgesExporter = null;
                // Each pass first picks fileName and then writes the item. In the merged cases
                // fileName is the same on every pass, which is why the point, path, feature and
                // device cases open their writers in append mode.
                foreach (var name in NamesToExport)
                {
                    // If Exporting File
                    if (Path.HasExtension(ExportFileDetails.DirectoryPath) && Directory.Exists(Path.GetDirectoryName(ExportFileDetails.DirectoryPath)))
                    {
                        // A path that has an extension and whose folder exists is treated as one
                        // target file, so every name goes into it.
                        fileName = ExportFileDetails.DirectoryPath;
                    }
                    // If Exporting More Than One Point/Path/Point Cloud/Feature
                    else if (NamesToExport.Count() > 1)
                    {
                        // Example with DirectoryPath "C:\out\run", name "P1" and fileExtension
                        // ".csv": merged output goes to "C:\out\run.csv", and per-item output to
                        // "C:\out\run\P1.csv".
                        if ((NodeTypeToExport == NodeType.PointsParentNode || NodeTypeToExport == NodeType.FeaturesParentNode))
                        {
                            if (!ExportEachPointInDifferentFileChecked)
                            {
                                fileName = Path.ChangeExtension(ExportFileDetails.DirectoryPath, fileExtension);
                            }
                            else
                            {
                                fileName = Path.ChangeExtension(Path.Combine(ExportFileDetails.DirectoryPath, name), fileExtension);
                            }
                        }
                        else
                        {
                            // With several names, point clouds, paths and device positions each
                            // get one file per name inside the chosen folder.
                            fileName = Path.ChangeExtension(Path.Combine(ExportFileDetails.DirectoryPath, name), fileExtension);
                        }
                    }
                    // Exporting Single Point/Path/Point Cloud/Feature
                    else
                    {
                        // With one name, the stored path is the full file name picked in the save
                        // dialog.
                        fileName = ExportFileDetails.DirectoryPath;
                        // Strips the extension from the stored path. A second export call on the
                        // same instance sees a path with no extension.
                        ExportFileDetails.DirectoryPath = Path.GetDirectoryName(ExportFileDetails.DirectoryPath) + "\\" + Path.GetFileNameWithoutExtension(ExportFileDetails.DirectoryPath);
                    }

                    // Dispatches on node type. A break inside a case leaves only the switch, and
                    // the loop goes on with the next name.
                    switch (NodeTypeToExport)
                    {
                        case NodeType.PointCloudsParentNode:
                            // A name with no matching cloud is skipped, with no log entry and no
                            // file.
                            APIPointClouds pointCloud = TreeModel.GetPointCloud(name);
                            if (pointCloud == null)
                            {
                                break;
                            }
                            // Opened without append, so an existing file at fileName is replaced.
                            StreamWriter pointCloudFileWriter = new StreamWriter(fileName);
                            List<PointInPointCloud> points = pointCloud.GetAllData();
                            // Builds a fixed-point format such as "F3" when DisplayPrecision is 3.
                            // It is used for normal vector components, which are written without
                            // unit conversion, while coordinates and angles go through the unit
                            // conversion helpers.
                            string decimalFormat = "F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString();
                            // Each format writes one header row and then one row per point. A
                            // format not matched in this chain still leaves an empty file behind,
                            // because the writer was already opened.
                            if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z)
                            {
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z");
                                foreach (var point in points)
                                {
                                    pointCloudFileWriter.WriteLine(point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString());
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Nx_Ny_Nz)
                            {
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ");
                                foreach (var point in points)
                                {
                                    string line = "";
                                    line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    // Points without a normal get 0, 0, 0, so every row keeps the
                                    // same column count as the header.
                                    if (point.NormalVector != null)
                                    {
                                        line += point.NormalVector.I.ToString(decimalFormat) + delimiter + point.NormalVector.J.ToString(decimalFormat) + delimiter + point.NormalVector.K.ToString(decimalFormat);
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0";
                                    }
                                    pointCloudFileWriter.WriteLine(line);
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Nx_Ny_Nz_R_G_B)
                            {
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ" + delimiter + "R" + delimiter + "G" + delimiter + "B");
                                foreach (var point in points)
                                {
                                    string line = "";
                                    line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    if (point.NormalVector != null)
                                    {
                                        line += point.NormalVector.I.ToString(decimalFormat) + delimiter + point.NormalVector.J.ToString(decimalFormat) + delimiter + point.NormalVector.K.ToString(decimalFormat) + delimiter;
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0" + delimiter;
                                    }
                                    // Missing colour data is replaced by the fixed values 255, 204
                                    // and 0 in the R, G and B columns.
                                    if (point.PointCloudColors != null)
                                    {
                                        line += point.PointCloudColors.R.ToString() + delimiter + point.PointCloudColors.G.ToString() + delimiter + point.PointCloudColors.B.ToString();
                                    }
                                    else
                                    {
                                        line += "255" + delimiter + "204" + delimiter + "0";
                                    }
                                    pointCloudFileWriter.WriteLine(line);
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Pitch_Yaw_Roll)
                            {
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "Pitch" + delimiter + "Yaw" + delimiter + "Roll");
                                foreach (var point in points)
                                {
                                    string line = "";
                                    line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    // Missing rotation angles become three zeros. Angles that are
                                    // present are converted to the selected angle unit.
                                    if (point.RotationAngles != null)
                                    {
                                        line += point.RotationAngles.Pitch.ConvertToSelectedAngleUnitAndToString() + delimiter + point.RotationAngles.Yaw.ConvertToSelectedAngleUnitAndToString() + delimiter + point.RotationAngles.Roll.ConvertToSelectedAngleUnitAndToString();
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0";
                                    }
                                    pointCloudFileWriter.WriteLine(line);
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Pitch_Yaw_Roll_Nx_Ny_Nz)
                            {
                                // Rotation columns come before the normal columns in this format,
                                // in the same order as the header.
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "Pitch" + delimiter + "Yaw" + delimiter + "Roll" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ");
                                foreach (var point in points)
                                {
                                    string line = "";
                                    line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    if (point.RotationAngles != null)
                                    {
                                        line += point.RotationAngles.Pitch.ConvertToSelectedAngleUnitAndToString() + delimiter + point.RotationAngles.Yaw.ConvertToSelectedAngleUnitAndToString() + delimiter + point.RotationAngles.Roll.ConvertToSelectedAngleUnitAndToString() + delimiter;
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0" + delimiter;
                                    }
                                    if (point.NormalVector != null)
                                    {
                                        line += point.NormalVector.I.ToString(decimalFormat) + delimiter + point.NormalVector.J.ToString(decimalFormat) + delimiter + point.NormalVector.K.ToString(decimalFormat);
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0";
                                    }
                                    pointCloudFileWriter.WriteLine(line);
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Nx_Ny_Nz_R_G_B_Intensity)
                            {
                                pointCloudFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ" + delimiter + "R" + delimiter + "G" + delimiter + "B" + delimiter + "Intensity");
                                foreach (var point in points)
                                {
                                    string line = "";
                                    line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    if (point.NormalVector != null)
                                    {
                                        line += point.NormalVector.I.ToString(decimalFormat) + delimiter + point.NormalVector.J.ToString(decimalFormat) + delimiter + point.NormalVector.K.ToString(decimalFormat) + delimiter;
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0" + delimiter;
                                    }
                                    if (point.PointCloudColors != null)
                                    {
                                        line += point.PointCloudColors.R.ToString() + delimiter + point.PointCloudColors.G.ToString() + delimiter + point.PointCloudColors.B.ToString() + delimiter;
                                    }
                                    else
                                    {
                                        line += "255" + delimiter + "204" + delimiter + "0" + delimiter;
                                    }
                                    // Intensity is written with default ToString formatting and no
                                    // unit conversion. Points without extra details get 0.
                                    if (point.PointExtraDetails != null)
                                    {
                                        line += point.PointExtraDetails.Intensity.ToString();
                                    }
                                    else
                                    {
                                        line += "0";
                                    }
                                    pointCloudFileWriter.WriteLine(line);
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.Az_El_Dist)
                            {
                                pointCloudFileWriter.WriteLine("Az" + delimiter + "El" + delimiter + "Distance");
                                foreach (var point in points)
                                {
                                    // Converts each cloud point to spherical coordinates. Azimuth
                                    // and elevation use the selected angle unit, and distance uses
                                    // the length unit.
                                    SphericalPoint s = point.CoordinatePoint.ToSpherical();
                                    pointCloudFileWriter.WriteLine(s.Az.ConvertToSelectedAngleUnitAndToString() + delimiter + s.El.ConvertToSelectedAngleUnitAndToString() + delimiter + s.Distance.ConvertToSelectedLengthUnitAndToString());
                                }
                            }
                            else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.Dist_Az_El)
                            {
                                // The header and each row list Distance, Az, El.
                                pointCloudFileWriter.WriteLine("Distance" + delimiter + "Az" + delimiter + "El");
                                foreach (var point in points)
                                {
                                    SphericalPoint s = point.CoordinatePoint.ToSpherical();
                                    pointCloudFileWriter.WriteLine(s.Distance.ConvertToSelectedLengthUnitAndToString() + delimiter + s.Az.ConvertToSelectedAngleUnitAndToString() + delimiter + s.El.ConvertToSelectedAngleUnitAndToString());
                                }
                            }
                            // Closing the writer flushes the buffered rows to disk before the next
                            // name is handled.
                            pointCloudFileWriter.Close();
                            break;
                        case NodeType.PointsParentNode:
                            {
                                // The plain and spherical formats read the point from GetPoint.
                                // The pitch-yaw-roll formats also read a PointFeature with the
                                // same name, so those formats need both lookups to succeed.
                                Point3D point = TreeModel.GetPoint(name);
                                if (point == null)
                                {
                                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Point is null. Name: " + name);
                                    break;
                                }
                                // Append mode lets merged output collect every point in one file.
                                // A file that already exists at that path is extended, not
                                // replaced.
                                StreamWriter fileWriter = new StreamWriter(fileName, true);
                                if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z)
                                {
                                    // X_Y_Z writes its header once per merged file and never in
                                    // per-item files. With three merged points the file gets one
                                    // header and then three rows.
                                    if (!addHeader && !ExportEachPointInDifferentFileChecked)
                                    {
                                        addHeader = true;
                                        fileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z");
                                    }
                                    fileWriter.WriteLine(point.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Z.ConvertToSelectedLengthUnitAndToString());
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.NAME_X_Y_Z)
                                {
                                    // The other point formats write a header in every per-item
                                    // file, and once at the top of a merged file. After that,
                                    // addHeader stays true for the rest of the loop.
                                    if (ExportEachPointInDifferentFileChecked || !addHeader)
                                    {
                                        addHeader = true;
                                        fileWriter.WriteLine("NAME" + delimiter + "X" + delimiter + "Y" + delimiter + "Z");
                                    }
                                    fileWriter.WriteLine(name + delimiter + point.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Z.ConvertToSelectedLengthUnitAndToString());
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.NAME_Az_El_Dist)
                                {
                                    // A null spherical result skips the row and is only logged.
                                    // The writer is still closed at the end of the case.
                                    SphericalPoint s = point.ToSpherical();

                                    if (s != null)
                                    {
                                        if (ExportEachPointInDifferentFileChecked || !addHeader)
                                        {
                                            addHeader = true;
                                            fileWriter.WriteLine("NAME" + delimiter + "Az" + delimiter + "El" + delimiter + "Distance");
                                        }
                                        fileWriter.WriteLine(name + delimiter + s.Az.ConvertToSelectedAngleUnitAndToString() + delimiter + s.El.ConvertToSelectedAngleUnitAndToString() + delimiter + s.Distance.ConvertToSelectedLengthUnitAndToString());
                                    }
                                    else
                                    {
                                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Could Not COnvert To Spherical");
                                    }
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.Az_El_Dist)
                                {
                                    SphericalPoint s = point.ToSpherical();

                                    if (s != null)
                                    {
                                        if (ExportEachPointInDifferentFileChecked || !addHeader)
                                        {
                                            addHeader = true;
                                            fileWriter.WriteLine("Az" + delimiter + "El" + delimiter + "Distance");
                                        }
                                        fileWriter.WriteLine(s.Az.ConvertToSelectedAngleUnitAndToString() + delimiter + s.El.ConvertToSelectedAngleUnitAndToString() + delimiter + s.Distance.ConvertToSelectedLengthUnitAndToString());
                                    }
                                    else
                                    {
                                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Could Not COnvert To Spherical");
                                    }
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.Dist_Az_El)
                                {
                                    SphericalPoint s = point.ToSpherical();
                                    if (s != null)
                                    {
                                        if (ExportEachPointInDifferentFileChecked || !addHeader)
                                        {
                                            addHeader = true;
                                            fileWriter.WriteLine("Distance" + delimiter + "Az" + delimiter + "El");
                                        }
                                        fileWriter.WriteLine(s.Distance.ConvertToSelectedLengthUnitAndToString() + delimiter + s.Az.ConvertToSelectedAngleUnitAndToString() + delimiter + s.El.ConvertToSelectedAngleUnitAndToString());
                                    }
                                    else
                                    {
                                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Could Not COnvert To Spherical");
                                    }
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Pitch_Yaw_Roll)
                                {
                                    // The coordinates come from the feature's Center, not from the
                                    // Point3D found above.
                                    PointFeature feature = TreeModel.GetPointFeature(name);
                                    if (feature == null)
                                    {
                                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Point feature is null. Name: " + name);
                                        // Closed here because the break leaves the switch and
                                        // would skip the Close at the end of this case.
                                        fileWriter.Close();
                                        break;
                                    }

                                    if (ExportEachPointInDifferentFileChecked || !addHeader)
                                    {
                                        addHeader = true;
                                        fileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "Pitch" + delimiter + "Yaw" + delimiter + "Roll");
                                    }

                                    string line = "";
                                    line = feature.Center.X.ConvertToSelectedLengthUnitAndToString() + delimiter + feature.Center.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + feature.Center.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    if (feature.Angles != null)
                                    {
                                        line += feature.Angles.Pitch.ConvertToSelectedAngleUnitAndToString() + delimiter + feature.Angles.Yaw.ConvertToSelectedAngleUnitAndToString() + delimiter + feature.Angles.Roll.ConvertToSelectedAngleUnitAndToString();
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0";
                                    }
                                    fileWriter.WriteLine(line);
                                }
                                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.NAME_X_Y_Z_Pitch_Yaw_Roll)
                                {
                                    PointFeature feature = TreeModel.GetPointFeature(name);
                                    if (feature == null)
                                    {
                                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Point feature is null. Name: " + name);
                                        fileWriter.Close();
                                        break;
                                    }

                                    if (ExportEachPointInDifferentFileChecked || !addHeader)
                                    {
                                        addHeader = true;
                                        fileWriter.WriteLine("Name" + delimiter + "X" + delimiter + "Y" + delimiter + "Z" + delimiter + "Pitch" + delimiter + "Yaw" + delimiter + "Roll");
                                    }

                                    string line = "";
                                    line = name + delimiter + feature.Center.X.ConvertToSelectedLengthUnitAndToString() + delimiter + feature.Center.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + feature.Center.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                                    if (feature.Angles != null)
                                    {
                                        line += feature.Angles.Pitch.ConvertToSelectedAngleUnitAndToString() + delimiter + feature.Angles.Yaw.ConvertToSelectedAngleUnitAndToString() + delimiter + feature.Angles.Roll.ConvertToSelectedAngleUnitAndToString();
                                    }
                                    else
                                    {
                                        line += "0" + delimiter + "0" + delimiter + "0";
                                    }
                                    fileWriter.WriteLine(line);
                                }
                                // Every format path that reaches here closes the writer, so an
                                // appended file is released before the next name opens it again.
                                fileWriter.Close();
                                break;
                            }
                        case NodeType.GeneratedPathsParentNode:
                            // Path lines come ready-made from the tree model and are appended as
                            // they are, with no header or delimiter handling. A null list writes
                            // nothing.
                            List<string> eachLine = TreeModel.GetPathAsListOfString(name);
                            if (eachLine != null)
                            {
                                StreamWriter file = new StreamWriter(fileName, true);
                                foreach (string line in eachLine)
                                {
                                    file.WriteLine(line);
                                }
                                file.Close();
                            }
                            break;
                        case NodeType.FeaturesParentNode:
                            // Declared outside the inner try so the catch blocks and finally can
                            // close it and remove a partly written file.
                            StreamWriter featureFileWriter = null;
                            try
                            {
                                // Each feature has its own try, so a failure is handled per
                                // feature and the catches below decide whether the export goes on.
                                APIFeatureBase feature = TreeModel.GetFeature(name);
                                if (feature == null)
                                {
                                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("feature is null. Name: " + name);
                                    break;
                                }
                                // IGS Extension
                                if (ExportFileDetails.ExportFileExtension == ExportFileExtension.IGS)
                                {
                                    // IGES output uses one exporter per file, in the current
                                    // length unit. Merged features share one exporter that is
                                    // written after the loop.
                                    IGESFeaturesExporter igs = ExportEachPointInDifferentFileChecked || mergedIgesExporter == null ? new IGESFeaturesExporter() : mergedIgesExporter;
                                    igs.SetUnit(MeasureProSetting.MPSettings.LengthUnit);
                                    igs.AddFeature(feature);
                                    if (ExportEachPointInDifferentFileChecked)
                                    {
                                        // Per-item IGES output is written at once to this
                                        // feature's own fileName.
                                        igs.WriteExportedData(fileName);
                                    }
                                    else
                                    {
                                        // Kept so that the next feature reuses the same exporter
                                        // through the conditional above.
                                        mergedIgesExporter = igs;
                                    }
                                }
                                // TXT, CSV, XYZ Extensions
                                else
                                {
                                    // Opened in append mode before the type filter, so the file is
                                    // created even when this feature's type is filtered out.
                                    featureFileWriter = new StreamWriter(fileName, true);

                                    // An empty FeatureTypesToBeExported accepts every type.
                                    // Otherwise the feature's type must appear in the list.
                                    if (ExportFileDetails.FeatureTypesToBeExported.Count < 1 || ExportFileDetails.FeatureTypesToBeExported.Contains(feature.FeatureDetails.Featuretype))
                                    {
                                        // A header is written whenever the feature type differs
                                        // from the previous feature's type.
                                        feature_header = lastFeatureType != feature.FeatureDetails.Featuretype;
                                        // lastFeatureType lasts for the whole loop and is not
                                        // reset when fileName changes.
                                        lastFeatureType = feature.FeatureDetails.Featuretype;
                                        // Each type writes its column header when feature_header
                                        // is true, then one row of the type name followed by
                                        // AllToString(delimiter). For example, the sequence
                                        // Circle, Circle, Plane gives a Circle header, two Circle
                                        // rows, a Plane header and one Plane row.
                                        switch (feature.FeatureDetails.Featuretype)
                                        {
                                            case FeatureType.Circle:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "Diameter");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Circle.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Sphere:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "Diameter");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Sphere.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Cone:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "ApexX" + delimiter + "ApexY" + delimiter + "ApexZ" + delimiter + "AxisX" + delimiter + "AxisY" + delimiter + "AxisZ" + delimiter + "Slope" + delimiter + "Height" + delimiter + "ApexDistance");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Cone.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Plane:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "PointX" + delimiter + "PointY" + delimiter + "PointZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "Length" + delimiter + "Width" + delimiter + "Height");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Plane.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Point:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "PointX" + delimiter + "PointY" + delimiter + "PointZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Point.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Cylinder:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "AxisX" + delimiter + "AxisY" + delimiter + "AxisZ" + delimiter + "Diameter" + delimiter + "Height");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Cylinder.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Slot:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "AxisX" + delimiter + "AxisY" + delimiter + "AxisZ" + delimiter + "Length" + delimiter + "Width");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Slot.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Rectangle:

                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "AxisX" + delimiter + "AxisY" + delimiter + "AxisZ" + delimiter + "Length" + delimiter + "Width" + delimiter + "Vertices");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Rectangle.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Line:
                                                if (feature_header)
                                                {
                                                    featureFileWriter.WriteLine("Type" + delimiter + "Name" + delimiter + "CenterX" + delimiter + "CenterY" + delimiter + "CenterZ" + delimiter + "AxisX" + delimiter + "AxisY" + delimiter + "AxisZ" + delimiter +  "Length");
                                                }
                                                featureFileWriter.WriteLine(FeatureType.Line.ToString() + delimiter + feature.AllToString(delimiter));
                                                break;
                                            case FeatureType.Edge:
                                                // Edge output depends on the subtype. The scanned
                                                // and manual kinds are cast on to NurbsFeature to
                                                // reach their edge point list.
                                                EdgeFeature edgeFeature = feature as EdgeFeature;
                                                switch (edgeFeature.EdgeFeatureType)
                                                {
                                                    case EdgeFeatureType.AutoScanEdge:
                                                    case EdgeFeatureType.ManualEdge:
                                                        // Edge rows always get a header, whatever
                                                        // feature_header says. Each edge point that follows
                                                        // is written as its own X/Y/Z header line plus a
                                                        // coordinate row.
                                                        featureFileWriter.WriteLine("Type" + delimiter + "PointX" + delimiter + "PointY" + delimiter + "PointZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "Width" + delimiter + "Height");
                                                        featureFileWriter.WriteLine(FeatureType.Edge.ToString() + delimiter + feature.AllToString(delimiter));
                                                        foreach (Point3D point in (edgeFeature as NurbsFeature).EdgePoints)
                                                        {
                                                            featureFileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z");
                                                            featureFileWriter.WriteLine(point.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.Z.ConvertToSelectedLengthUnitAndToString());
                                                        }
                                                        break;
                                                    case EdgeFeatureType.ComponentProfileAutoScanEdge:
                                                    case EdgeFeatureType.SingleEdge:
                                                        // These two subtypes write the header and the
                                                        // summary row only, with no point list.
                                                        featureFileWriter.WriteLine("Type" + delimiter + "PointX" + delimiter + "PointY" + delimiter + "PointZ" + delimiter + "NormalX" + delimiter + "NormalY" + delimiter + "NormalZ" + delimiter + "Width" + delimiter + "Height");
                                                        featureFileWriter.WriteLine(FeatureType.Edge.ToString() + delimiter + feature.AllToString(delimiter));
                                                        break;
                                                }
                                                break;
                                            default:
                                                // An unsupported type writes nothing for this
                                                // feature, and the loop continues.
                                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Feature type not supported for export: " + feature.FeatureDetails.Featuretype.ToString());
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (IOException ioException)
                            {
                                // The message names the file that failed, with a text about the
                                // file being open elsewhere or the disk being full.
                                MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, fileName + " " + Properties.Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Message: " + ioException.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioException.StackTrace);
                                // The partly written file is closed and deleted. Setting the
                                // variable to null keeps finally from closing it a second time.
                                if (featureFileWriter != null)
                                {
                                    featureFileWriter.Close();
                                    if (File.Exists(fileName))
                                    {
                                        File.Delete(fileName);
                                    }
                                    featureFileWriter = null;
                                }
                                // An IO failure on a feature stops the whole export. Other
                                // exceptions discard the current file, and the loop carries on
                                // only when each item has its own file.
                                return -1;
                            }
                            catch (Exception ex)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                if (featureFileWriter != null)
                                {
                                    featureFileWriter.Close();
                                    if (File.Exists(fileName))
                                    {
                                        File.Delete(fileName);
                                    }
                                    featureFileWriter = null;
                                    if (!ExportEachPointInDifferentFileChecked)
                                    {
                                        return -1;
                                    }
                                }
                            }
                            finally
                            {
                                // Runs after normal completion and after either catch. A writer
                                // already closed and nulled in a catch is skipped here.
                                if (featureFileWriter != null)
                                {
                                    featureFileWriter.Close();
                                }
                            }
                            break;
                        case NodeType.DevicePositionEndNode:
                            // The alignment frame of the device position supplies the whole row
                            // through AllToString(delimiter), and an empty result writes nothing.
                            // If the lookup returns null, the call throws and the outer catch
                            // returns -1.
                            string kinematicProfileLine = TreeModel.GetDevicePositionAlignmentFrame(name).AllToString(delimiter);
                            if (!string.IsNullOrEmpty(kinematicProfileLine))
                            {
                                StreamWriter file = new StreamWriter(fileName, true);
                                file.WriteLine(kinematicProfileLine);
                                file.Close();
                            }
                            break;
                        // Leaf node types write nothing.
                        case NodeType.PointCloudsLeafNode:
                        case NodeType.GeneratedPathsLeafNode:
                        case NodeType.FeaturesLeafNode:
                            break;
                    }
                }
                // Merged IGES features are written once, to the fileName of the last pass, which
                // in the merged case is the same on every pass.
                if (mergedIgesExporter != null)
                {
                    mergedIgesExporter.WriteExportedData(fileName);
                }
                // Log To Debug That Export Is Complete
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Export " + ExportFileDetails.DirectoryPath + " Complete");

                // Compress to Zip Folder if checkbox is checked
                if (ExportFileDetails.CompressToZipFolder)
                {
                    // The condition matches the folder branch of ChooseFileOrDirectory: several
                    // names, except points or features merged into one file.
                    if (NamesToExport.Count() > 1 && !((NodeTypeToExport == NodeType.PointsParentNode || NodeTypeToExport == NodeType.FeaturesParentNode) && !ExportEachPointInDifferentFileChecked))
                    {
                        // With several items in separate files DirectoryPath is the folder that
                        // received the per-item files, and that folder is zipped and then removed.
                        MeasureProUtilities.CompressAndDeleteDirectory(ExportFileDetails.DirectoryPath);
                    }
                    else
                    {
                        // The archive takes the exported file's name with a .zip extension, so for
                        // "C:\out\a.csv" the archive is "C:\out\a.zip".
                        using (var archive = System.IO.Compression.ZipFile.Open(Path.ChangeExtension(fileName, ".zip"), System.IO.Compression.ZipArchiveMode.Create))
                        {
                            // Adds the exported file itself to the archive.
                            archive.CreateEntryFromFile(fileName, Path.GetFileName(fileName));
                        }
                        // The exported file is removed once it is inside the archive, leaving only
                        // the .zip.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                    }
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Info(ExportFileDetails.DirectoryPath + ".zip Generated");
                }
                // 0 means the loop finished. Some per-feature failures are only logged and still
                // end here, for example in per-item mode.
                return 0;
            }
            catch (IOException ioException)
            {
                // An IOException raised outside the feature case shows a message box and returns
                // -1.
                MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Cannot export. File " + Properties.Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Message: " + ioException.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioException.StackTrace);
                return -1;
            }
            catch (Exception ex)
            {
                // Any other exception is only logged and returns -1, with no message box.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Writes the points currently held in the static selection map selectedPC into one file,
        /// with the same return codes as ExportData. Each map entry links a cloud name to point
        /// indices, and the matching point details from TreeModel are gathered into one list before
        /// writing. NamesToExport only affects folder creation and the zip branch here.
        /// </summary>
        public int ExportSelectedPointCloud(ExportFileDetails exportFileDetails = null)
        {
            try
            {
                // Check if member was set
                if (exportFileDetails != null)
                {
                    ExportFileDetails = exportFileDetails;
                }
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("exportFileDetails: " + exportFileDetails?.ToString());

                if (ExportFileDetails.DirectoryPath == string.Empty)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpFileLocationNotChosenOrNotValidPleaseSelectValidFileLocationToExport, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return 1;
                }
                // Folder creation follows the same rule as in ExportData, although the data below
                // always goes to a single file.
                if (NamesToExport.Count() > 1 && !Directory.Exists(ExportFileDetails.DirectoryPath) && ExportEachPointInDifferentFileChecked)
                {
                    Directory.CreateDirectory(ExportFileDetails.DirectoryPath);
                }
                string fileExtension = ExportFileDetails.FullNameWithExtension();
                string delimiter = ExportFileDetails.DelimiterBasedOnExtension();
                string fileName = string.Empty;
                // fileName keeps the chosen file, and DirectoryPath is cut to the same path
                // without extension; "C:\out\sel.csv" becomes "C:\out\sel". The zip step builds
                // its names from that.
                fileName = ExportFileDetails.DirectoryPath;
                ExportFileDetails.DirectoryPath = Path.GetDirectoryName(ExportFileDetails.DirectoryPath) + "\\" + Path.GetFileNameWithoutExtension(ExportFileDetails.DirectoryPath);
                List<PointInPointCloud> selectedPointsInfo = new List<PointInPointCloud>();
                foreach (var pc in Hoops.VisualizeSelection.selectedPC)
                {
                    // Each selected cloud is looked up by its key, and its index list picks the
                    // point details. Clouds are appended in the map's enumeration order.
                    selectedPointsInfo.AddRange(TreeModel.GetPointCloud(pc.Key).GetAllPointDetailsByIndex(pc.Value.PointsIndices.ToArray()));
                }
                // Opened without append, so a previous file at this path is replaced. Only the
                // X_Y_Z, normal and colour formats are handled, and any other format leaves the
                // file with no content.
                StreamWriter fileWriter = new StreamWriter(fileName);
                if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z)
                {
                    fileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z");
                    foreach (var point in selectedPointsInfo)
                    {
                        fileWriter.WriteLine(point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter);
                    }
                }
                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Nx_Ny_Nz)
                {
                    fileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ");
                    foreach (var point in selectedPointsInfo)
                    {
                        string line = "";
                        line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                        if (point.NormalVector != null)
                        {
                            // Normal components use the default double ToString formatting.
                            // Missing normals and colours get the same fixed values as in
                            // ExportData.
                            line += point.NormalVector.I.ToString() + delimiter + point.NormalVector.J.ToString() + delimiter + point.NormalVector.K.ToString() + delimiter;
                        }
                        else
                        {
                            line += "0" + delimiter + "0" + delimiter + "0" + delimiter;
                        }
                        fileWriter.WriteLine(line);
                    }
                }
                else if (ExportFileDetails.ExportDataFormat == ExportDataFormat.X_Y_Z_Nx_Ny_Nz_R_G_B)
                {
                    fileWriter.WriteLine("X" + delimiter + "Y" + delimiter + "Z" + delimiter + "NX" + delimiter + "NY" + delimiter + "NZ" + delimiter + "R" + delimiter + "G" + delimiter + "B");
                    foreach (var point in selectedPointsInfo)
                    {
                        string line = "";
                        line = point.CoordinatePoint.X.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Y.ConvertToSelectedLengthUnitAndToString() + delimiter + point.CoordinatePoint.Z.ConvertToSelectedLengthUnitAndToString() + delimiter;
                        if (point.NormalVector != null)
                        {
                            line += point.NormalVector.I.ToString() + delimiter + point.NormalVector.J.ToString() + delimiter + point.NormalVector.K.ToString() + delimiter;
                        }
                        else
                        {
                            line += "0" + delimiter + "0" + delimiter + "0" + delimiter;
                        }
                        if (point.PointCloudColors != null)
                        {
                            line += point.PointCloudColors.R.ToString() + delimiter + point.PointCloudColors.G.ToString() + delimiter + point.PointCloudColors.B.ToString() + delimiter;
                        }
                        else
                        {
                            line += "255" + delimiter + "204" + delimiter + "0" + delimiter;
                        }
                        fileWriter.WriteLine(line);
                    }
                }
                // Closing flushes the rows before the optional zip step reads the file.
                fileWriter.Close();
                // Log To Debug That Export Is Complete
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Export " + ExportFileDetails.DirectoryPath + " Complete");

                // Compress to Zip Folder if checkbox is checked
                if (ExportFileDetails.CompressToZipFolder)
                {
                    // With several names the folder at DirectoryPath is zipped. Otherwise an
                    // archive with a single entry is built next to the file.
                    if (NamesToExport.Count() > 1)
                    {
                        MeasureProUtilities.CompressAndDeleteDirectory(ExportFileDetails.DirectoryPath);
                    }
                    else
                    {
                        // With DirectoryPath "C:\out\sel" and fileExtension ".csv", the archive is
                        // "C:\out\sel.zip". Its entry is read from "C:\out\sel.csv" and named
                        // after fileName.
                        using (var archive = System.IO.Compression.ZipFile.Open(ExportFileDetails.DirectoryPath + ".zip", System.IO.Compression.ZipArchiveMode.Create))
                        {
                            archive.CreateEntryFromFile(ExportFileDetails.DirectoryPath + fileExtension, Path.GetFileName(fileName));
                        }
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                    }
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Info(ExportFileDetails.DirectoryPath + ".zip Generated");
                }
                return 0;
            }
            catch (IOException ioException)
            {
                MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Cannot export. File " + Properties.Resources.PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain, Properties.Resources.PopUpMeasureProDataExportHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Message: " + ioException.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioException.StackTrace);
                return -1;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Path shown in the dialog once a location is chosen. ChooseFileOrDirectory sets it, and
        /// toggling the per-item checkbox clears it.
        /// </summary>
        public string LabelTitle
        {
            get
            {
                return _LabelTitle;
            }
            set
            {
                _LabelTitle = value;
                RaisedPropertyChanged("LabelTitle");
            }
        }
        /// <summary>
        /// Prompt text above the location chooser. InitializeBindings switches it between the
        /// folder resource and the file-name resource depending on the name count.
        /// </summary>
        public string LabelFileSelection
        {
            get
            {
                return _LabelFileSelection;
            }
            set
            {
                _LabelFileSelection = value;
                RaisedPropertyChanged("LabelFileSelection");
            }
        }
        public string ExportFrameValueSelected
        {
            get
            {
                return _ExportFrameValueSelected;
            }
            set
            {
                _ExportFrameValueSelected = value;
                RaisedPropertyChanged("ExportFrameValueSelected");
            }
        }
        /// <summary>
        /// The list index is cast to ExportDataFormat and stored in ExportFileDetails, so index i
        /// selects enum value i. The list order from Enum.GetNames matches that only when the
        /// values run 0, 1, 2 without gaps.
        /// </summary>
        public int ExportFormatListBoxSelected
        {
            get
            {
                return _ExportFormatListBoxSelected;
            }
            set
            {
                _ExportFormatListBoxSelected = value;
                ExportFileDetails.ExportDataFormat = (ExportDataFormat)value;
                RaisedPropertyChanged("ExportFormatListBoxSelected");
            }
        }
        /// <summary>
        /// The index is cast to ExportFileExtension under the same index-equals-value rule.
        /// ChooseFileOrDirectory may later replace that extension with one read from a chosen file
        /// name.
        /// </summary>
        public int FileExtensionComboboxSelected
        {
            get
            {
                return _FileExtensionComboboxSelected;
            }
            set
            {
                _FileExtensionComboboxSelected = value;
                ExportFileDetails.ExportFileExtension = (ExportFileExtension)value;
                RaisedPropertyChanged("FileExtensionComboboxSelected");
            }
        }
        /// <summary>
        /// Copies the checkbox into ExportFileDetails.CompressToZipFolder, which both export
        /// methods read after writing.
        /// </summary>
        public bool CompressToZipFolderChecked
        {
            get
            {
                return _CompressToZipFolderChecked;
            }
            set
            {
                _CompressToZipFolderChecked = value;
                ExportFileDetails.CompressToZipFolder = value;
                RaisedPropertyChanged("CompressToZipFolderChecked");
            }
        }
        /// <summary>
        /// Clearing the path and the label forces a new choice, because for points and features
        /// this checkbox switches ChooseFileOrDirectory between a save-file dialog and a folder
        /// dialog.
        /// </summary>
        public bool ExportEachPointInDifferentFileChecked
        {
            get
            {
                return _ExportEachPointInDifferentFileChecked;
            }
            set
            {
                _ExportEachPointInDifferentFileChecked = value;
                ExportFileDetails.DirectoryPath = string.Empty;
                LabelTitle = string.Empty;
                RaisedPropertyChanged("ExportEachPointInDifferentFileChecked");
            }
        }
        /// <summary>
        /// The Populate methods replace the whole collection, and the setter raises PropertyChanged
        /// so the bound list picks up the new instance.
        /// </summary>
        public ObservableCollection<string> ExportFormatListBox
        {
            get
            {
                return _ExportFormatListBox;
            }
            set
            {
                _ExportFormatListBox = value;
                RaisedPropertyChanged("ExportFormatListBox");
            }
        }
        /// <summary>
        /// Filled by PopulateFileExtensionCombobox when several names are exported.
        /// </summary>
        public ObservableCollection<string> FileExtensionCombobox
        {
            get
            {
                return _FileExtensionCombobox;
            }
            set
            {
                _FileExtensionCombobox = value;
                RaisedPropertyChanged("FileExtensionCombobox");
            }
        }
        public ObservableCollection<string> ExportFrameItemSource
        {
            get
            {
                return _ExportFrameItemSource;
            }
            set
            {
                _ExportFrameItemSource = value;
                RaisedPropertyChanged("ExportFrameItemSource");
            }
        }
        /// <summary>
        /// Visible only for points or features with more than one name, as set in
        /// InitializeBindings.
        /// </summary>
        public Visibility ExportEachPointInDifferentFileVisibility
        {
            get
            {
                return _ExportEachPointInDifferentFileVisibility;
            }
            set
            {
                _ExportEachPointInDifferentFileVisibility = value;
                RaisedPropertyChanged("ExportEachPointInDifferentFileVisibility");
            }
        }
        /// <summary>
        /// Set together with comboBoxFileExtnVisibility in InitializeBindings: Visible for several
        /// names and Collapsed for one.
        /// </summary>
        public Visibility chooseExportFileExtnVisibility
        {
            get
            {
                return _chooseExportFileExtnVisibility;
            }
            set
            {
                _chooseExportFileExtnVisibility = value;
                RaisedPropertyChanged("chooseExportFileExtnVisibility");
            }
        }
        public Visibility ExportFormatListBoxVisibility
        {
            get
            {
                return _ExportFormatListBoxVisibility;
            }
            set
            {
                _ExportFormatListBoxVisibility = value;
                RaisedPropertyChanged("ExportFormatListBoxVisibility");
            }
        }
        public Visibility comboBoxFileExtnVisibility
        {
            get
            {
                return _comboBoxFileExtnVisibility;
            }
            set
            {
                _comboBoxFileExtnVisibility = value;
                RaisedPropertyChanged("comboBoxFileExtnVisibility");
            }
        }
        /// <summary>
        /// Visible only for FeaturesParentNode.
        /// </summary>
        public Visibility ChooseFeaturesToExportVisibility
        {
            get
            {
                return _ChooseFeaturesToExportVisibility;
            }
            set
            {
                _ChooseFeaturesToExportVisibility = value;
                RaisedPropertyChanged("ChooseFeaturesToExportVisibility");
            }
        }
        /// <summary>
        /// InitializeBindings sets this to Collapsed on every call.
        /// </summary>
        public Visibility ExportFrameOptionVisibility
        {
            get
            {
                return _ExportFrameOptionVisibility;
            }
            set
            {
                _ExportFrameOptionVisibility = value;
                RaisedPropertyChanged("ExportFrameOptionVisibility");
            }
        }
        #endregion
        #region

        /// <summary>
        /// Raised by every property setter above with the property's own name as a string. Renaming
        /// a property therefore also means changing that string, or bindings stop updating.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional call does nothing when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
