/*
 * Relationship panel that only binds to a RelationshipViewModel. The constructor that takes one
 * stores it in a field and makes it the DataContext. Construction errors are logged, not rethrown.
 */
using MeasurePro.ViewModels;
using System;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RelationshipMainUserControl.xaml
    /// </summary>
    public partial class RelationshipMainUserControl : UserControl
    {
        private RelationshipViewModel RelationshipViewModel;

        /// <summary>
        /// No DataContext is set here, so under WPF rules the control inherits its parent's
        /// DataContext.
        /// </summary>
        public RelationshipMainUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public RelationshipMainUserControl(RelationshipViewModel relationshipViewModel)
        {
            try
            {
                // InitializeComponent runs first; if it throws, neither the field nor DataContext
                // is assigned.
                InitializeComponent();
                RelationshipViewModel = relationshipViewModel;
                this.DataContext = RelationshipViewModel;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
