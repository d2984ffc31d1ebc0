using MeasurePro.Models;
using MeasurePro.Utilities;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Represents the dialog for managing feature profile settings in the MeasurePro application.
    /// </summary>
    public partial class FeatureProfileSettings : Window
    {
        /// <summary>
        /// Reference to the main window model.
        /// </summary>
        private MainWindowM MainWinM;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureProfileSettings"/> class.
        /// </summary>
        /// <param name="_MainWinM">The main window model.</param>
        public FeatureProfileSettings(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            // The delete list is filled once, at construction; a profile saved while the dialog is
            // open does not appear in it.
            foreach (string Item in MainWinM.RapidScanControl.FeatureProfile)
            {
                FeatureProfileBox.Items.Add(Item);
            }
        }

        /// <summary>
        /// Handles the click event for the save button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //  Validate profile name
            if (ProfileName.Text.Length > 20)
            {
                // The name limit is 3 to 20 characters, checked against Text.Length. For example,
                // "abc" passes and "ab" is rejected. Each failure shows a message and keeps the
                // dialog open.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopUpProfileNameCantBeLongerThen20Characters,
                Properties.Resources.PopupMeasureProFeatureProfileSettingHandle,
                MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_Click");
                return;
            }
            if(ProfileName.Text.Length < 3)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopUpProfileNameCantBeShorterThen3Characters,
                Properties.Resources.PopupMeasureProFeatureProfileSettingHandle,
                MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_Click");
                return;
            }
            // Spaces, dots and the characters \ / : * ? " < > | are refused, which keeps the name
            // usable as a Windows file name. Other characters that Windows rejects, such as
            // control characters, are not checked.
            if(ProfileName.Text.Contains("\\") || ProfileName.Text.Contains(".") || ProfileName.Text.Contains(" ") || ProfileName.Text.Contains("<") || ProfileName.Text.Contains(">") || ProfileName.Text.Contains(":") || ProfileName.Text.Contains("\"") || ProfileName.Text.Contains("?") || ProfileName.Text.Contains("*") || ProfileName.Text.Contains("|") || ProfileName.Text.Contains("/"))
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopUpProfileNameCantContainSpecialCharacters,
                Properties.Resources.PopupMeasureProFeatureProfileSettingHandle,
                MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_Click");
                return;
            }

            //  Validate profile comments
            if (ProfileComments.Text.Length > 40)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopUpProfileCommentsCantBeLongerThen40Characters,
                Properties.Resources.PopupMeasureProFeatureProfileSettingHandle,
                MessageBoxButton.OK, MessageBoxImage.Hand, false, "Button_Click");
                return;
            }
            // Saving happens only after every check passes, and the dialog closes straight after,
            // so a second save needs the dialog to be reopened.
            MainWinM.RapidScanControl.SaveProfileSettings(ProfileName.Text, ProfileComments.Text);
            Close();
        }

        /// <summary>
        /// Handles the click event for the cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the click event for deleting the selected profile.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Button_Click_Delete(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when nothing is chosen, so DeleteProfile receives null in that
            // case.
            string selectedProfile = (string)FeatureProfileBox.SelectedItem;
            MainWinM.RapidScanControl.DeleteProfile(selectedProfile);
            // The combo box entry is removed only after DeleteProfile returns; if that call
            // throws, the list keeps the entry.
            FeatureProfileBox.Items.Remove(FeatureProfileBox.SelectedItem);
        }
    }
}
