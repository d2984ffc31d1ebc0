/*
 * A WPF user control for the reconstruction settings panel. Its one working method,
 * Enable_Settings, makes the whole form editable at once: it paints the panel border light gray
 * and turns on every named input control. Those controls are created by the XAML loaded in the
 * constructor, so Enable_Settings may only run after construction. The click handlers take the
 * standard routed-event signature; none of them reads or changes the controls or any shared state.
 */
using System.Windows;
using System.Windows.Controls;
using MeasurePro.DialoguesModels;
using System.Windows.Media;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using MeasurePro.Utilities;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for ReconstructSettingPanel.xaml
    /// </summary>
    public partial class ReconstructSettingPanel : UserControl
    {
        public ReconstructSettingPanel()
        {
            // InitializeComponent loads the XAML and assigns the named fields such as
            // ReconstructBorder and the Text controls; until it has run those fields are null, so
            // Enable_Settings must not be called before this point.
            InitializeComponent();
        }

        /// <summary>
        /// Sets IsEnabled to true on each listed control and disables none, so calling it again
        /// leaves the same state. It reads no values and checks no ranges or limits.
        /// </summary>
        private void Enable_Settings()
        {
            // Brushes.LightGray is a shared, frozen brush, so the same instance can be assigned
            // here without making a copy.
            ReconstructBorder.Background = Brushes.LightGray;

            // Only the IsEnabled flag changes; each control keeps whatever text or checked state
            // it already had.
            TextUseSSE.IsEnabled = true;
            TextUseAMP.IsEnabled = true;
            TextDisplayImage.IsEnabled = true;
            TextSubtractBkgd.IsEnabled = true;
            TextSparseCensusStep.IsEnabled = true;
            TextBilateralEdge.IsEnabled = true;
            // The BF window and sigma inputs are enabled together with TextBilateralEdge, so none
            // of this group is left read-only while the others can be edited.
            TextBFWindowSize.IsEnabled = true;
            TextBFSigmaColor.IsEnabled = true;
            TextBFSigmaSpace.IsEnabled = true;
            TextSWSMethod.IsEnabled = true;
            TextSWSSquareSigma.IsEnabled = true;
            TextSWSNoSquareSigma.IsEnabled = true;
            TextSWSTransferScale.IsEnabled = true;
            TextSWSCutThreshold.IsEnabled = true;
            TextSWSDTDeltaR.IsEnabled = true;
            TextSWSDTDeltaS.IsEnabled = true;
            TextSharpEdge.IsEnabled = true;
            Textsharpness.IsEnabled = true;
            TextCannyEdgeThd1.IsEnabled = true;
            TextCannyEdgeThd2.IsEnabled = true;
            TextCannyEdgeAperature.IsEnabled = true;
            TextParallelSplitBlock.IsEnabled = true;
            // The image and slide-window width and height become editable without any check that
            // the window fits inside the image.
            TextImageWidth.IsEnabled = true;
            TextImageHeight.IsEnabled = true;
            TextSlideWindowWidth.IsEnabled = true;
            TextSlideWindowHeight.IsEnabled = true;
            TextMaxDiffSAD.IsEnabled = true;
            TextSadCensusPercentage.IsEnabled = true;
            TextLRCThreshold.IsEnabled = true;
            TextRatioThreshold.IsEnabled = true;
            TextMinimumDisparity.IsEnabled = true;
            TextNumDisparity.IsEnabled = true;
            TextSpeckleSize.IsEnabled = true;
            TextSpeckleDiffrence.IsEnabled = true;
            TextLR_WindowSize.IsEnabled = true;
            TextTB_WindowSize.IsEnabled = true;
            TextIntensityAggrateThreshold.IsEnabled = true;
            TextOutputGPUTime.IsEnabled = true;
            TextDetectCircle.IsEnabled = true;
            TextDOUBLEWINDOWSIZE.IsEnabled = true;
            TextOutputDisparity.IsEnabled = true;
            TextSmoothSlideWindowCenter.IsEnabled = true;
            TextNormalizeCost.IsEnabled = true;
            TextConvert2TopFrame.IsEnabled = true;
            TextSmooth.IsEnabled = true;
            TextSmoothSize.IsEnabled = true;
            TextSmoothDc.IsEnabled = true;
            TextSmoothDs.IsEnabled = true;
            TextFillHole.IsEnabled = true;
            TextHoleEnhance.IsEnabled = true;
            TextLeftCircles.IsEnabled = true;
            TextRightCircles.IsEnabled = true;
            TextOverlapHolesEliminate.IsEnabled = true;
            TextBadCircleRemove.IsEnabled = true;
            TextNutHolesDetection.IsEnabled = true;
            TextSemiAutoHoleEnhance.IsEnabled = true;
            TextSubPixel.IsEnabled = true;
            TextManualAOI.IsEnabled = true;
            TextDisplayAOI.IsEnabled = true;
            // The AOI center, height and width inputs are enabled together with the manual and
            // display AOI switches above them.
            TextAOICenterX.IsEnabled = true;
            TextAOICenterY.IsEnabled = true;
            TextAOIHeight.IsEnabled = true;
            TextAOIWidth.IsEnabled = true;
            TextDumpDisp.IsEnabled = true;
            TextPointCloudsMode.IsEnabled = true;
            TextSphereCompensation.IsEnabled = true;
            TextGxGyGradientDenoise.IsEnabled = true;
            TextBoundaryMargin.IsEnabled = true;
            TextEdgeDetectionThreshold.IsEnabled = true;
            TextEdgeRatio.IsEnabled = true;
            TextGPUDeviceID.IsEnabled = true;
            TextLinePixelDiffThd.IsEnabled = true;
            TextBoundarySpeckleNoiseSize.IsEnabled = true;
            // This is the last control in the list; any control that is not named here keeps the
            // enabled state set by the XAML.
            TextReSample.IsEnabled = true;
        }

        private void Button_Click_Default_Setting(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_Smooth_Standard(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_Smooth_Open(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_Circle_Standard(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_Small_Circles(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_CloseAOI(object sender, RoutedEventArgs e)
        {
        }
        private void Button_Click_StandardAOI(object sender, RoutedEventArgs e)
        {
        }

        private void PoindCloudsMode1_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PoindCloudsMode2_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PoindCloudsMode3_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BoundaryDetection_Click(object sender, RoutedEventArgs e)
        {
        }

        private void NoiseRemoval_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ReSample_Click(object sender, RoutedEventArgs e)
        {
        }

       
    }
}
