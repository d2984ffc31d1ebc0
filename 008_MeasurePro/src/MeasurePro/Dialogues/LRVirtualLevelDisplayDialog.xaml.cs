/*
 * Shows the first nine values of a float array as a read-only 3×3 matrix in a text box, formatted
 * once at construction; OK only closes the window.
 */
using System.Text;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LRVirtualLevelDisplayDialog.xaml
    /// </summary>
    public partial class LRVirtualLevelDisplayDialog : Window
    {
        public LRVirtualLevelDisplayDialog(float []frame_info)
        {
            InitializeComponent();
            UpdateTextBox(frame_info);
        }

        private void UpdateTextBox(float []frame_info)
        {
            StringBuilder str = new StringBuilder();
            // With i = 0, 3 and 6, each row takes elements i to i+2 at four decimals (1 becomes
            // "1.0000"). An array shorter than nine values throws.
            for(int i = 0; i < 9; i += 3)
            {
                str.AppendLine(frame_info[i].ToString("F4") + " , " + frame_info[i + 1].ToString("F4") + " , " + frame_info[i + 2].ToString("F4"));
            }
            VirtualLevelMatrix.Text = str.ToString();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
