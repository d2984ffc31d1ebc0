/*
 * Dialog that asks for a numeric part ID and returns it as text in PartIDEntered. The constructors
 * set the title and seed the value through TextValue, whose setter keeps only IDs from 1 to
 * 999998. OK parses the text box again and sets DialogResult true only if the typed value passes
 * the same range check. Otherwise it shows an error and the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using MeasurePro.Utilities;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ConfirmRobotPart.xaml
    /// </summary>
    public partial class ConfirmRobotPart : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays empty until TextValue or OK accepts a value in the range 1 to 999998.
        /// </summary>
        public string PartIDEntered = String.Empty;

        public ConfirmRobotPart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A current_id that is not numeric or is outside the range is ignored here, so
        /// PartIDEntered stays empty.
        /// </summary>
        public ConfirmRobotPart(string title_text, string current_id)
        {
            InitializeComponent();
            MainTitle.Content = title_text;
            TextValue = current_id;
        }

        public ConfirmRobotPart(string title_text, int current_id)
        {
            InitializeComponent();
            MainTitle.Content = title_text;
            TextValue = current_id.ToString();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Validates the text box itself, not TextValue. int.Parse throws on non-numeric
                // text, and the catch below reports it.
                int iTemp = int.Parse(RobotPathText.Text);
                if (iTemp > 0 && iTemp < 999999)
                {
                    // Stores the text as typed, not the parsed number, so "007" passes as 7 but is
                    // kept as "007".
                    PartIDEntered = RobotPathText.Text;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupInputShouldBeBetween1And999999,
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "btnOK_Click", true);
                    return;
                }

            }
            catch
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupInputShouldBeAnInteger,
                    Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "btnOK_Click", true);
                return;
            }
            // Reached only after a valid ID has been stored. Setting DialogResult closes a window
            // that was opened with ShowDialog.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        public string TextValue
        {
            get { return PartIDEntered; }
            set
            {
                bool bTemp = false;
                int iTemp = 0;
                try
                {
                    bTemp = int.TryParse(value, out iTemp);
                }
                catch (Exception)
                {
                }

                // An invalid value is dropped and the previous PartIDEntered is kept.
                // PropertyChanged is still raised, so listeners re-read the kept value.
                if (bTemp && iTemp > 0 && iTemp < 999999)
                {
                    PartIDEntered = value;
                }
                RaisedPropertyChanged("TextValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisedPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
