/*
 * User control whose only logic is attaching a camera settings view model as its data context; the
 * constructor sets none, so SetDataContext must be called before bindings show anything.
 */
using RapidScanInterfaceCSharpWrapper;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RapidScanCameraSettings.xaml
    /// </summary>
    public partial class RapidScanCameraSettings : System.Windows.Controls.UserControl
    {
        public RapidScanCameraSettings()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Returns 0 in every case, so the result cannot signal a failure.
        /// </summary>
        public int SetDataContext(MeasurePro.DialoguesModels.RapidScanReconstructionCameraSettingsViewModel rapidScanReconstructionSettingsViewModel)
        {
            this.DataContext = rapidScanReconstructionSettingsViewModel;
            return 0;
        }
    }
}
