using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace MeasurePro.Dialogues
{
    /// <summary> 
    /// Lets the user choose one feature for comparison from the given feature names.
    /// </summary>
    public partial class FeatureComparisonSelection : Window
    {
        public string featureSelected;

        public FeatureComparisonSelection(string[] feaItems)
        {
            InitializeComponent();
            
            // The items are added in array order; a null array throws here.
            foreach (string item in feaItems)
            {
                FeatureSelectComboBox.Items.Add(item);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If nothing is selected, featureSelected is set to null, and the window closes
            // anyway, so callers must check for null.
            featureSelected = FeatureSelectComboBox.SelectedValue?.ToString();
            this.Close();
        }
    }
}
