using System.Globalization;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Asks for the voxel size and the number of iterations of the selection smoothing
    /// (MainWindowM.SmoothSelection reads fVoxelSize and iVoxelIteration after OK).
    /// </summary>
    public partial class SmoothSettings : Window
    {
        public float fVoxelSize = 0.5f;
        public int iVoxelIteration = 0;

        public SmoothSettings()
        {
            InitializeComponent();
            VoxelSizeTextBox.Text = fVoxelSize.ToString(CultureInfo.CurrentCulture);
            VoxelIterationTextBox.Text = iVoxelIteration.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Closes with DialogResult true only when both fields parse; otherwise the window stays open.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (!float.TryParse(VoxelSizeTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out float size) ||
                !int.TryParse(VoxelIterationTextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int iteration))
                return;
            fVoxelSize = size;
            iVoxelIteration = iteration;
            DialogResult = true;
        }
    }
}
