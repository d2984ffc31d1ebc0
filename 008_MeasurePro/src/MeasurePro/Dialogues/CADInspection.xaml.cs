/*
 * Displays the given CAD names in a combo box inside a window that serves as its own data context.
 * A non-empty value assigned to SelectedCADName closes the window. Construction errors are logged
 * rather than thrown.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CADInspection.xaml
    /// </summary>
    public partial class CADInspection : Window, INotifyPropertyChanged
    {
        private CADInspectionModel cadInspectionModel;
        private List<string> CADNameList;

        public CADInspection(CADInspectionModel cadInspectionM, List<string> cadNameList)
        {
            try
            {
                InitializeComponent();
                // Bindings in this window resolve against its own properties, such as
                // SelectedCADName.
                this.DataContext= this;
                cadInspectionModel= cadInspectionM;
                CADNameList= cadNameList;
                var listB = new ObservableCollection<string>();

                // A null list throws here and is caught below, leaving the combo box without
                // items.
                foreach (var item in cadNameList)
                {
                    listB.Add(item);
                }

                CADSelectionComboBox.ItemsSource= listB;

            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the window is still created even if setup is
                // incomplete.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string SelectedCADName_;
        public string SelectedCADName
        {
            get { return SelectedCADName_; }
            set
            {
                SelectedCADName_ = value;
                // Only an empty string keeps the window open; null is not equal to string.Empty,
                // so it also closes it.
                if(value!=string.Empty)
                {
                    this.Close();
                }
                RaisedPropertyChanged("SelectedCADName");
            }
        }
    }
}
