/*
 * Code-behind for a WPF control that loads its XAML layout. When it is constructed with a
 * PickFeaturesFromCADViewModel, it keeps that model in a private field and also sets it as the
 * DataContext. Exceptions during setup are sent to the shared error logger and swallowed.
 */
using System.Windows.Controls;
using MeasurePro.ViewModels;
using API.Globals;


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PickFeaturesFromCADUserControl.xaml
    /// </summary>
    public partial class PickFeaturesFromCADUserControl : UserControl
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, or when InitializeComponent
        /// throws before the assignment.
        /// </summary>
        private PickFeaturesFromCADViewModel PickFeaturesFromCADViewModel;

        public PickFeaturesFromCADUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

            }
        }
        public PickFeaturesFromCADUserControl(PickFeaturesFromCADViewModel pickFeaturesFromCADViewModel)
        {
            try
            {
                InitializeComponent();
                PickFeaturesFromCADViewModel = pickFeaturesFromCADViewModel;
                // This is the same instance as the field, so code here and the XAML bindings share
                // one view model.
                DataContext = PickFeaturesFromCADViewModel;
            }
            catch (System.Exception e)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void Initialize(ref FeatureType featureType)
        {
        }


    }
}
