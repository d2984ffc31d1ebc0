/*
 * Code-behind for a settings user control whose constructor only loads its XAML layout; a failure
 * there is logged rather than thrown, so the control is still created.
 */
using System;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues;

/// <summary>
/// Interaction logic for FeaturesSettingsUserControl.xaml
/// </summary>
public partial class FeaturesSettingsUserControl {
    #region Construction

    public FeaturesSettingsUserControl() {
        try {
            InitializeComponent();
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
        }
    }
    #endregion
}
