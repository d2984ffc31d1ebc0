/*
 * Asks the user for a sphere radius and resolution with two sliders. The caller reads bConfirm,
 * fRadius and fResolution after the window closes; the slider values are copied only on confirm.
 */
using System.Windows;
using System.Windows.Controls;



using MeasurePro.Models;
using Application = System.Windows.Application;
using System.Security.Cryptography;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for SphereScan.xaml
    /// </summary>
    public partial class SphereScan : Window
    {

        private MainWindowM MainWinM;
        public float fRadius = 1.0f;
        public float fResolution = 1.0f;
        /// <summary>
        /// False unless the confirm handler runs; without it fRadius and fResolution keep 1.0.
        /// </summary>
        public bool bConfirm;

        public SphereScan()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Closes without setting bConfirm or reading the sliders.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            bConfirm = true;
            fRadius = (float)RadiusSlider.Value;
            fResolution = (float)ResolutionSlider.Value;


            Close();
        }
    }
}
