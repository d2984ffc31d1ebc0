/*
 * Modal picker that lists the first iIp entries of the given array. After it closes, SelectedIp
 * holds the chosen entry. It holds an empty string after Cancel, when nothing was selected, or
 * when the window was closed any other way.
 */
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// SelectionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectionWindow : Window
    {
        public string SelectedIp = "";
        public SelectionWindow(string[] Ip, int iIp)
        {
            InitializeComponent();
            for (int i = 0; i < iIp; i++)
            {
                IpBox.Items.Add(Ip[i]);
            }
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            SelectedIp = IpBox.SelectedItem?.ToString() ?? "";
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedIp = "";
            Close();
        }
    }
}
