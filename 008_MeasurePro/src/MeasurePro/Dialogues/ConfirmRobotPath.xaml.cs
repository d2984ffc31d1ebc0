/*
 * Dialog that confirms either the current robot path or, when bRobotId is true, the current part
 * ID. Both values are read and written through static members of NewPartGuide. The constructor
 * picks the mode and prefills the text box. OK writes the edited value back and sets DialogResult
 * true, and it fails only when a part ID does not parse as an integer.
 */
using System.Reflection;
using System.Windows;
using MeasurePro.Models;
using MeasurePro.Utilities;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ConfirmRobotPath.xaml
    /// </summary>
    public partial class ConfirmRobotPath : Window
    {
        private NewPartGuide NewGuide;
        /// <summary>
        /// Chooses which static member OK writes: the part ID when true, the robot path otherwise.
        /// </summary>
        private bool bSetId = false;

        public ConfirmRobotPath(NewPartGuide _newGuide, bool bRobotId = false)
        {
            InitializeComponent();
            if (bRobotId == true)
            {
                bSetId = true;
                MainLabel.Content = "Confirm Path ID:";
                MainTitle.Content = "Please confirm the part ID: ";
            }
            NewGuide = _newGuide;
            if (bRobotId == true)
                RobotPathText.Text = NewPartGuide.iCurrentPartId.ToString();
            else
                RobotPathText.Text = NewPartGuide.CurrentRobotPath;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (bSetId == true)
            {
                try
                {

                    // The ID must be an integer, with no range check. On a parse failure
                    // iCurrentPartId keeps its old value and the dialog stays open.
                    NewPartGuide.iCurrentPartId = int.Parse(RobotPathText.Text);
                }
                catch
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupInputShouldBeAnInteger,
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "btnOK_Click", true);
                    return;
                }
            }
            else
            {
                // The path is stored as typed, with no validation, so empty text is accepted.
                NewPartGuide.CurrentRobotPath = RobotPathText.Text;
            }

            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
