/*
 * A modal password prompt that binds to itself. Both constructors set DataContext to the window,
 * so the XAML bindings read its properties. The two-argument constructor sets the header text,
 * seeds the user name with "Admin" and makes the user-name panel visible when passwordOnly is
 * false. OK copies the PasswordBox text into Password, sets OkClicked and closes. Cancel clears
 * OkClicked, so callers check OkClicked before trusting Password. Errors in the constructors and
 * handlers are logged, not rethrown, so a failed InitializeComponent still yields a window object.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for InpuPasswordDialog.xaml
    /// </summary>
    public partial class InpuPasswordDialog : Window, INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// Read by the caller after the window closes. It becomes true only when OK passed the
        /// empty-password check.
        /// </summary>
        public bool OkClicked = false; // To check if ok was pressed.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Stays "" unless OK succeeded. Cancel and closing from the title bar leave it empty.
        /// </summary>
        public string Password { get; private set; } = "";
        private string _UserNameTextBox;
       
        #endregion

        #region Propertychanged
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion

        #region Constructors
        /// <summary>
        /// Contructor
        /// </summary>
        public InpuPasswordDialog()
        {
            try
            {
                InitializeComponent();
                // Pointing DataContext at this window lets XAML bind directly to UserNameTextBox.
                DataContext = this;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public InpuPasswordDialog(bool passwordOnly, string title)
        {
            try
            {
                InitializeComponent();
                DataContext = this;

                DialogHeader.Content = title;
                // The value goes through the setter, so PropertyChanged fires and a bound box
                // shows "Admin".
                UserNameTextBox = "Admin";


                // When passwordOnly is true, the panel keeps whatever visibility the XAML gives
                // it.
                if (!passwordOnly)
                {
                    UserNameDetails.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        #endregion Constructors

        #region Variables

        public string UserNameTextBox
        {
            get { return _UserNameTextBox; }
            set
            {
                // Null or empty input shows an error box and returns. The old value is kept and no
                // change is raised, so the field is never set to empty.
                if (string.IsNullOrEmpty(value))
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopuUpUserNameCannotBeEmpty,
                        Properties.Resources.PopupMeasureProInputHandle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        false, "UserNameTextBox", true
                        );
                    return;
                }
                _UserNameTextBox = value;
                RaisedPropertyChanged(nameof(UserNameTextBox));

            }
        }
        #endregion Variables

        #region Functions

        /// <summary>
        /// Ok Click function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // PasswordBox is read directly here, because its Password property is not a
                // bindable dependency property in WPF.
                if (string.IsNullOrEmpty(PasswordBox.Password))
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopupPasswordCannotBeEmpty,
                        Properties.Resources.PopupMeasureProInputHandle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        true, "OkButton_Click", true
                        );
                    return;
                }
                // Both values are set before Close, because the caller reads them after ShowDialog
                // returns.
                OkClicked = true;
                Password = PasswordBox.Password;
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OkClicked = false;
                Close();

                // This logging runs after Close has already begun tearing the window down.
                LogError.logger.Info("Dialog Cancelled.");

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion Functions

    }
}
