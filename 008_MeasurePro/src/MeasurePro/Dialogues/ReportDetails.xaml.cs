/*
 * Lets the user edit the operator, organization, email, part and logo details for a report. The
 * window is its own DataContext, and each property raises PropertyChanged so the bindings follow
 * it. The constructor copies values in from a ReportUserDetails. Save builds a new
 * ReportUserDetails from the edited fields and passes it, together with the SetDefault choice and
 * the report name, to the static DetailsDialogClosedAction. Cancel passes the original details and
 * a null result. That static delegate must be set before either button is clicked; if it is null
 * the call throws, the catch logs it and Close is not reached.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ReportDetails.xaml
    /// </summary>
    public partial class ReportDetails : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Null means the dialog was opened without a report name, so no set-default option is
        /// offered.
        /// </summary>
        private string reportName;

        private ReportUserDetails reportUserDetails;
        /// <summary>
        /// Stays null unless Save runs, so listeners can tell a cancel (null) from a save (true or
        /// false).
        /// </summary>
        private bool? dialogResult;
        /// <summary>
        /// True when the window was opened with ShowDialog. WPF throws InvalidOperationException if
        /// DialogResult is set on a window shown without it.
        /// </summary>
        private bool isDialog;

        /// <summary>
        /// to organize the results in a proper format
        /// </summary>
        [NonSerialized]
        public static Action<ReportUserDetails, bool?, string> DetailsDialogClosedAction;

        /// <summary>
        /// sets default settings based on reportname passed to report details
        /// </summary>
        public bool SetDefault
        {
            get { return _SetDefault; }
            set { _SetDefault = value; RaisedPropertyChanged("SetDefault"); }
        }
        private bool _SetDefault;

        /// <summary>
        /// controls visibility of the set default panel
        /// </summary>
        public Visibility SetDefaultVisibility
        {
            get { return _SetDefaultVisibility; }
            set { _SetDefaultVisibility = value; RaisedPropertyChanged("SetDefaultVisibility"); }
        }

        private Visibility _SetDefaultVisibility;

        /// <summary>
        /// to contain report operator name
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; RaisedPropertyChanged("Operator"); }
        }
        private string _Operator;

        /// <summary>
        /// to contain organization name
        /// </summary>
        public string Organization
        {
            get { return _Organization; }
            set { _Organization = value; RaisedPropertyChanged("Organization"); }
        }
        private string _Organization;

        /// <summary>
        /// contains operator email
        /// </summary>
        public string Email
        {
            get { return _Email; }
            set { _Email = value; RaisedPropertyChanged("Email"); }
        }
        private string _Email;

        /// <summary>
        /// contains part number
        /// </summary>
        public string PartNumber
        {
            get { return _PartNumber; }
            set { _PartNumber = value; RaisedPropertyChanged("PartNumber"); }
        }
        private string _PartNumber;

        /// <summary>
        /// contains part name (part being measured)
        /// </summary>
        public string PartName
        {
            get { return _PartName; }
            set { _PartName = value; RaisedPropertyChanged("PartName"); }
        }
        private string _PartName;

        /// <summary>
        /// to contain path to organization logo
        /// </summary>
        public string OrganizationLogoPath
        {
            get { return _OrganizationLogoPath; }
            set { _OrganizationLogoPath = value; RaisedPropertyChanged("OrganizationLogoPath"); }
        }
        private string _OrganizationLogoPath;

        /// <summary>
        /// command to change path to organization logo
        /// </summary>
        public ICommand OrganizationLogoPathCommand
        {
            get { return _OrganizationLogoPathCommand; }
        }
        private DelegateCommand _OrganizationLogoPathCommand;

        /// <summary>
        /// A null reportDisplayName hides the set-default panel. Any other value shows the panel
        /// with SetDefault already checked.
        /// </summary>
        public ReportDetails(ReportUserDetails reportDetails, string reportDisplayName = null, bool showDialog = false)
        {
            try
            {
                InitializeComponent();
                DataContext = this;
                dialogResult = null;

                SetDefaultVisibility = reportDisplayName == null ? Visibility.Collapsed : Visibility.Visible;

                if (reportDisplayName == null)
                {
                    SetDefaultVisibility = Visibility.Collapsed;
                }
                else
                {
                    SetDefaultVisibility = Visibility.Visible;
                    SetDefault = true;// setting default is opt out
                }

                reportName = reportDisplayName;
                isDialog = showDialog;
                reportUserDetails = reportDetails;
                // The command behind the logo picker; it replaces OrganizationLogoPath with the
                // chosen file.
                _OrganizationLogoPathCommand = new DelegateCommand(ChooseOrganizationLogoPath);

                // load data into details
                Operator = reportUserDetails.OperatorName;
                Organization = reportUserDetails.OrganizationName;
                Email = reportUserDetails.Email;
                PartNumber = reportUserDetails.PartNumber;
                PartName = reportUserDetails.PartName;
                OrganizationLogoPath = reportUserDetails.OrganizationLogoPath;
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        private void ChooseOrganizationLogoPath()
        {
            try
            {
                // The filter lists JPG, PNG, ico and all files, in that order.
                OrganizationLogoPath = CFileHandle.OpenFileDialogGetFullFileLocation("", "JPG Documents (.JPG)|*.JPG|PNG files (*.PNG)|*.PNG|ico files (*.ico)|*.ico|All files (*.*)|*.*", true, "");
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        /// <summary>
        /// event handler for save button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save reports the checkbox state, so the listener gets true or false here,
                // compared with null from Cancel.
                dialogResult = SetDefault;
                if (isDialog)
                {
                    // For a modal window, setting DialogResult to true ends ShowDialog with true.
                    DialogResult = true;
                }
                // Builds a fresh object from the bound fields, so the instance the constructor
                // received is never changed.
                reportUserDetails = new ReportUserDetails(Operator, Organization, Email, PartNumber, PartName, OrganizationLogoPath);
                DetailsDialogClosedAction(reportUserDetails, dialogResult, reportName);
                Close();
            }

            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passes the constructor's details unchanged and the still-null dialogResult, so
                // edits made before cancelling are not reported.
                DetailsDialogClosedAction(reportUserDetails, dialogResult, reportName);
                Close();
            }
            catch (Exception ex) { Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message); Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); }
        }

        #region PropertyChanged
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising the event safe when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
