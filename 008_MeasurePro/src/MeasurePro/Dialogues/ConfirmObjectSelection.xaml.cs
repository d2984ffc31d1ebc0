/*
 * Both buttons only close the window and leave DialogResult unset, so OK and Cancel have the same
 * effect on the caller.
 */
using System.Windows;
using MeasurePro.Models;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ConfirmObjectSelection.xaml
    /// </summary>
    public partial class ConfirmObjectSelection : Window
    {
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
