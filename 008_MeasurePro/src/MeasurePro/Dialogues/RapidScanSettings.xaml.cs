/*
 * Settings window backed by a model that receives the window itself, the starting configuration
 * and the main window model; after the dialog closes, callers read the edited parameters and the
 * confirmation flag.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using RapidScanInterfaceCSharpWrapper;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RapidScanSettings.xaml
    /// </summary>
    public partial class RapidScanSettings : System.Windows.Window
    {
        private RapidScanSettingsM rapid_scan_settings_;
        public RapidScanSettings(ConfigurationParameters configurationParameters, MainWindowM mainWindowM)
        {
            InitializeComponent();
            rapid_scan_settings_ = new RapidScanSettingsM(this, configurationParameters, mainWindowM);
            DataContext = rapid_scan_settings_;
        }

        /// <summary>
        /// Overwrites the caller's variable with the model's current parameters without checking
        /// confirmation, so check GetDialogClickOkConfirmation first to avoid keeping edits from a
        /// cancelled dialog.
        /// </summary>
        public void GetRapidscanSettings(ref ConfigurationParameters configurationParameters)
        {
            configurationParameters = rapid_scan_settings_.ConfigurationParameters;
        }

        /// <summary>
        /// Returns the model's Confirmed flag as is.
        /// </summary>
        public bool GetDialogClickOkConfirmation()
        {
            return rapid_scan_settings_.Confirmed;
        }
    }
}
