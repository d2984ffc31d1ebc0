/*
 * User control that creates its own reconstruction settings view model in the constructor, binds
 * to it, and forwards configuration reads, writes and the scanner model to it.
 */
using RapidScanInterfaceCSharpWrapper;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RapidScanReconstructionSettings.xaml
    /// </summary>
    public partial class RapidScanReconstructionSettings : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Public field, so outside code can reach the view model directly; the other methods
        /// assume it is not replaced with null after construction.
        /// </summary>
        public RapidScanReconstructionCameraSettingsViewModel rapidScanReconstructionSettingsViewModel;
        public RapidScanReconstructionSettings()
        {
            InitializeComponent();
            rapidScanReconstructionSettingsViewModel = new RapidScanReconstructionCameraSettingsViewModel();
            this.DataContext = rapidScanReconstructionSettingsViewModel;
        }

        /// <summary>
        /// Pushes the parameters into the view model's bindings and passes its status code back
        /// unchanged.
        /// </summary>
        public int SetConfigurationParameters(RapidScanInterfaceCSharpWrapper.ConfigurationParameters configurationParameters)
        {
            return rapidScanReconstructionSettingsViewModel.InitializeBindings(configurationParameters);
        }

        /// <summary>
        /// Fills the caller's variable by reference from the view model's current values and
        /// returns the view model's status code.
        /// </summary>
        public int GetConfigurationParameters(ref RapidScanInterfaceCSharpWrapper.ConfigurationParameters configurationParameters)
        {
            return rapidScanReconstructionSettingsViewModel.GetConfigurationParameter(ref configurationParameters);
        }

        public void SetRS(MeasurePro.Models.RapidScanM _rapidScan)
        {
            rapidScanReconstructionSettingsViewModel.SetRS(_rapidScan);
        }
    }
}
