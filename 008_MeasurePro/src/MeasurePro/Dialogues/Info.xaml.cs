/*
 * Information window that binds to its own properties, each built from a localized label, a colon
 * and a value. The values are the executing assembly's version, then five tracker and accessory
 * details taken in order from the array passed to the constructor.
 */
using System.ComponentModel;
using System.Reflection;

namespace MeasurePro.Dialogues;

/// <summary>
/// Dialog box for Information
/// </summary>
public partial class Info {
    // Properties to keep tracker information, push to the xaml elements via binding.
    #region Properties

    public string SWVersion { get; set; }

    public string FMV { get; set; }

    public string SDKV { get; set; }

    public string TSN { get; set; }

    public string AT { get; set; }

    public string ASN { get; set; }

    #endregion

    #region Construction

    /// <summary>
    /// The array needs at least five entries, in this order: firmware version, SDK version, tracker
    /// serial number, accessory type, accessory serial number. A shorter array throws
    /// IndexOutOfRangeException, which is not caught here.
    /// </summary>
    public Info(string[] Info) {
        InitializeComponent();

        DataContext = this;

        SWVersion = string.Format(Properties.Resources.DialogueMeasureProVersion + Properties.Resources.Colon + "{0}",
            Assembly.GetExecutingAssembly().GetName().Version);
        FMV = Properties.Resources.DialogueTrackerFirmwareVersion + Properties.Resources.Colon + Info[0];
        SDKV = Properties.Resources.DialogueSDKVersion + Properties.Resources.Colon + Info[1];
        TSN = Properties.Resources.DialogueTrackerSerialNumber + Properties.Resources.Colon + Info[2];
        AT = Properties.Resources.DialogueAccessoryType + Properties.Resources.Colon + Info[3];
        ASN = Properties.Resources.DialogueAccessorySerialNumber + Properties.Resources.Colon + Info[4];
    }
    #endregion

    #region Event Handlers

    private void Window_Closing(object sender, CancelEventArgs e) {
        e.Cancel = true;
        Close();
    }
    #endregion
}
