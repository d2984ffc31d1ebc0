/*
 * Dialog window that lists the problems found while loading a project in three lists: tree
 * entries, container entries and point clouds. Callers fill the lists through the three Set
 * methods after construction and before showing it. The Save button reads the same list controls
 * back and writes their contents to a text file the user picks, while Close just dismisses the
 * window. It also exposes four string properties that raise change notifications for data binding.
 * Every handler and method catches exceptions and logs the message and stack trace instead of
 * letting them reach the caller.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.IO;
using MeasurePro.Utilities;
using System.Collections.Generic;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Properties;
using MeasurePro.ViewModels;
using MeasurePro.Dialogues;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ProjectLoadError.xaml
    /// </summary>
    public partial class ProjectLoadError : System.Windows.Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// If InitializeComponent throws, the error is logged and construction still succeeds,
        /// leaving a window whose named list controls may be unset; later calls then fail inside
        /// their own try blocks and are only logged.
        /// </summary>
        public ProjectLoadError()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private string _ErrorHeader;
        public string ErrorHeader
        {
            get
            {
                return _ErrorHeader;
            }
            set
            {
                this._ErrorHeader = value;
                // The event is raised after the value is stored so bound elements read the new
                // text; the name string must match the property name or bindings ignore the
                // notification.
                this.RaisedPropertyChanged("ErrorHeader");
            }
        }

        private string _TreeErrors;
        public string TreeErrors
        {
            get
            {
                return _TreeErrors;
            }
            set
            {
                this._TreeErrors = value;
                this.RaisedPropertyChanged("TreeErrors");
            }
        }

        private string _ProjectErrors;
        public string ProjectErrors
        {
            get
            {
                return _ProjectErrors;
            }
            set
            {
                this._ProjectErrors = value;
                this.RaisedPropertyChanged("ProjectErrors");
            }
        }

        private string _PointcloudErrors;
        public string PointcloudErrors
        {
            get
            {
                return _PointcloudErrors;
            }
            set
            {
                this._PointcloudErrors = value;
                this.RaisedPropertyChanged("PointcloudErrors");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null and nothing is raised.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Appends each string as one entry of the tree list and keeps earlier entries, so a second
        /// call with the same names duplicates them; a null list throws inside the try and is only
        /// logged. The other two Set methods follow the same pattern for their own lists.
        /// </summary>
        public MPError.ErrorCode SetDeletedTreeItems(List<string> Items)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                foreach (string item in Items)
                {
                    TreeErrorList.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode SetMissingContainerItems(List<string> Items)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                foreach (string item in Items)
                {
                    ProjectErrorList.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode SetPointcloudItems(List<string> Items)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                foreach (string item in Items)
                {
                    PointcloudErrorList.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing is wrapped so a failure during close is logged instead of leaving the
                // click handler.
                this.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null or empty path means no location was chosen, and nothing is written.
                string filename = CFileHandle.GetFileSaveLocation("LoadingErrorReport", "File(*.txt)|*.txt|All files (*.*)|*.*", false);
                if (String.IsNullOrEmpty(filename))
                {
                    LogError.logger.Error("User cancelled save location choose operation");
                    return;
                }
                string saveFile = "";

                // Each non-empty list becomes one line made of its label, a colon, and its entries
                // joined by commas; an empty list adds no line.
                if (TreeErrorList.Items.Count > 0)
                {
                    saveFile += MeasurePro.Properties.Resources.PopupItemsAddedToTreeview + ": ";
                    List<string> Items = new List<string>();
                    foreach (object item in TreeErrorList.Items)
                    {
                        Items.Add(item.ToString());
                    }
                    // Entries are converted with ToString because the list holds objects; for
                    // entries "Box1" and "Box2" the line ends with "Box1, Box2" and a newline.
                    saveFile += String.Join(", ", Items.ToArray()) + "\n";                    
                }

                if (ProjectErrorList.Items.Count > 0)
                {
                    saveFile += MeasurePro.Properties.Resources.PopupItemsDeletedFromTreeview + ": ";
                    List<string> Items = new List<string>();
                    foreach (object item in ProjectErrorList.Items)
                    {
                        Items.Add(item.ToString());
                    }
                    saveFile += String.Join(", ", Items.ToArray()) + "\n";
                }
                
                if (PointcloudErrorList.Items.Count > 0)
                {
                    saveFile += MeasurePro.Properties.Resources.PopupPointcloudsWithLoadingErrors + ": ";
                    List<string> Items = new List<string>();
                    foreach (object item in PointcloudErrorList.Items)
                    {
                        Items.Add(item.ToString());
                    }
                    saveFile += String.Join(", ", Items.ToArray()) + "\n";
                }

                // Any existing file is overwritten, and if all three lists are empty an empty file
                // is written.
                File.WriteAllText(filename, saveFile);
            }
            catch (Exception ex)
            {
                // Failures while writing, such as a locked file, are only logged; the user gets no
                // message here.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
