/*
 * Code-behind for a view with two image panes inside scroll viewers, bound to
 * MainWinM.RapidScanControl, which also holds the zoom levels these handlers read and write. The
 * mouse wheel zooms a pane by scaling its image, and a left-button drag pans it. While AreaEnhance
 * is checked, a right-button drag on the left pane draws a rubber-band ROI rectangle and records
 * the area in camera pixel coordinates. Areas go into sAreaSelected, which AreaEnhance_Click must
 * create before any area is recorded, and SaveAreaButton_Click writes that array to a text file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using MeasurePro.Models;
using MeasurePro.Utilities;
using Microsoft.Win32;


namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for InstrumentGrid.xaml
    /// </summary>
    public partial class InstrumentGrid : UserControl
    {
        private MainWindowM MainWinM;

        /// <summary>
        /// Created with 10 slots when AreaEnhance is checked and set to null when it is unchecked;
        /// slot 0 holds the area count as text, and slots 1 to 9 hold "x y width height" in camera
        /// pixels.
        /// </summary>
        public string[] sAreaSelected;   //Area number is 0-9

        /// <summary>
        /// Number of areas recorded so far, from 0 to 9; reset to 0 when AreaEnhance is unchecked.
        /// </summary>
        public int iAreaNum;

        #region MouseDrag and Area Select variables    
        /// <summary>
        /// Mouse position at the last button press, shared by both panes and by both panning and
        /// area selection; HorizontalOff1 and VerticalOff1 hold the matching scroll offsets.
        /// </summary>
        Point scrollMousePoint = new Point();
        private bool bLeftDrag = false;
        private bool bRightDrag = false;
        private bool bAreaSelect = false;

        /// <summary>
        /// Start corner of the current selection in camera pixels, set on right-button down.
        /// </summary>
        double dPreX, dPreY;
        /// <summary>
        /// topLeftX and topLeftY hold the start corner of the on-screen ROI rectangle in scroll
        /// viewer coordinates.
        /// </summary>
        private double topLeftX;
        private double topLeftY;
        private double bottomRightX;
        private double bottomRightY;
        /// <summary>
        /// Displayed image size at zoom 1 (aRoiW by aRoiH) and the camera frame size, used to scale
        /// screen positions to camera pixels; the constructor changes them for RAPIDSCAN_2_PLUS.
        /// </summary>
        int aRoiH = 410;
        int aRoiW = 550;
        int CamWidth = 2048;
        int CameHeight = 1536;


        #endregion

        public InstrumentGrid()
        {
            InitializeComponent();
        }

        public InstrumentGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            // For RAPIDSCAN_2_PLUS, panes, overlays and the ROI canvas narrow to 487, the dot
            // patterns are hidden, and the pixel mapping switches to a 2432 by 2048 frame at a
            // display width of 487.
            if (RapidScanM.RapidScanType == UNIT_TYPE.RAPIDSCAN_2_PLUS)
            {
                //update the screen control parameter
                LeftScrollViewer.Width = 487;
                RightScrollViewer.Width = 487;
                imageL.Width = 487;
                imageR.Width = 487;
                BlackRectLeft.Width = 487;
                BlackRectRight.Width = 487;

                LeftScrollViewer.Margin = new Thickness(35, 10, 0, 0);
                RightScrollViewer.Margin = new Thickness(35, 10, 0, 0);
                BlackRectLeft.Margin = new Thickness(35, 10, 0, 0);
                BlackRectRight.Margin = new Thickness(35, 10, 0, 0);

                ROICanvas.Margin = new Thickness(35, 10, 0, 0);

                AllPatterns.Visibility = Visibility.Collapsed;
                DotsPattern1.Visibility = Visibility.Collapsed;
                DotsPattern2.Visibility = Visibility.Collapsed;
                DotsPattern3.Visibility = Visibility.Collapsed;
                DotsPattern4.Visibility = Visibility.Collapsed;
                ROICanvas.Width = 487;
                ROI.MaxWidth = 487;

                aRoiW = 487;
                CamWidth = 2432;
                CameHeight = 2048;

            }

            // XAML bindings resolve against RapidScanControl, the same object whose zoom values
            // the wheel handlers change.
            this.DataContext = MainWinM.RapidScanControl;
        }


        #region image_display/appearence and audio/video settings

        private void UIElement_OnMouseWheelLeft(object sender, MouseWheelEventArgs e)
        {
            // Each wheel step changes zoom by 0.1, clamped to the range 0.8 to 20; for example,
            // 0.85 minus 0.1 gives 0.75, which is raised to 0.8.
            if (e.Delta > 0)
            {
                MainWinM.RapidScanControl.ZoomValueLeft += 0.1f;
                if (MainWinM.RapidScanControl.ZoomValueLeft >= 20)
                {
                    MainWinM.RapidScanControl.ZoomValueLeft = 20f;
                }
            }
            else
            {
                MainWinM.RapidScanControl.ZoomValueLeft -= 0.1f;
                if (MainWinM.RapidScanControl.ZoomValueLeft <= 0.8)
                {
                    MainWinM.RapidScanControl.ZoomValueLeft = 0.8f;
                }
            }

            UpdateLeft(MainWinM.RapidScanControl.ZoomValueLeft);

            // Marks the event handled so no handler further up the tree also acts on it.
            e.Handled = true;
        }

        /// <summary>
        /// A LayoutTransform, unlike a render transform, changes the image's layout size, so the
        /// scroll viewer's extent grows with zoom and panning can reach the whole image.
        /// </summary>
        public void UpdateLeft(float value)
        {
            var scaleTransform = new ScaleTransform(value, value);
            imageL.LayoutTransform = scaleTransform;
        }



        /// <summary>
        /// Uses the same step and clamping as the left pane, with the scale applied inline to
        /// imageR.
        /// </summary>
        private void UIElement_OnMouseWheelRight(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                MainWinM.RapidScanControl.ZoomValueRight += 0.1f;

                if (MainWinM.RapidScanControl.ZoomValueRight >= 20)
                {
                    MainWinM.RapidScanControl.ZoomValueRight = 20f;
                }
            }
            else
            {
                MainWinM.RapidScanControl.ZoomValueRight -= 0.1f;
                if (MainWinM.RapidScanControl.ZoomValueRight <= 0.8)
                {
                    MainWinM.RapidScanControl.ZoomValueRight = 0.8f;
                }
            }

            var scaleTransform = new ScaleTransform(MainWinM.RapidScanControl.ZoomValueRight, MainWinM.RapidScanControl.ZoomValueRight);

            imageR.LayoutTransform = scaleTransform;

            e.Handled = true;
        }

        private void SetExpSl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        #endregion

        #region mouse action


        private double HorizontalOff1 = 1;
        private double VerticalOff1 = 1;

        /// <summary>
        /// Starts a pan by recording the press point and the current offsets, so each later move is
        /// measured from them.
        /// </summary>
        private void imageL_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            scrollMousePoint = e.GetPosition(LeftScrollViewer);

            HorizontalOff1 = LeftScrollViewer.HorizontalOffset;
            VerticalOff1 = LeftScrollViewer.VerticalOffset;

            bLeftDrag = true;
        }

        private void imageL_MouseMove(object sender, MouseEventArgs e)
        {
            // Panning moves the offsets opposite to the mouse: a start offset of 100, a press at X
            // 300 and the mouse now at X 250 give offset 150, so the image follows the cursor.
            if (bLeftDrag == true)
            {
                LeftScrollViewer.ScrollToHorizontalOffset((HorizontalOff1
                                                           + (scrollMousePoint.X - e.GetPosition(LeftScrollViewer).X)));
                LeftScrollViewer.ScrollToVerticalOffset(VerticalOff1 +
                                                        (scrollMousePoint.Y - e.GetPosition(LeftScrollViewer).Y));
            }

            // The ROI rectangle spans the start corner and the cursor in any drag direction: a
            // start of (100, 80) and a cursor at (60, 120) give a 40 by 40 rectangle at margin
            // (60, 80).
            if (bAreaSelect == true)
            {
                Point currentPoint = e.GetPosition(LeftScrollViewer);

                ROI.Width = Math.Abs((int)(currentPoint.X - topLeftX));
                ROI.Height = Math.Abs((int)(currentPoint.Y - topLeftY));
                double newTopLeftX = 0.0;
                double newTopLeftY = 0.0;

                if (currentPoint.X > topLeftX)
                {
                    newTopLeftX = topLeftX;
                }
                else
                {
                    newTopLeftX = currentPoint.X;
                }

                if (currentPoint.Y > topLeftY)
                {
                    newTopLeftY = topLeftY;
                }
                else
                {
                    newTopLeftY = currentPoint.Y;
                }

                ROI.Margin = new Thickness(newTopLeftX, newTopLeftY, 0, 0);
            }
        }

        private void imageL_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bLeftDrag = false;
        }

        //enable the area selection

        private void imageL_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Area selection only starts while AreaEnhance is checked.
            if (AreaEnhance.IsChecked == true)
            {
                scrollMousePoint = e.GetPosition(LeftScrollViewer);

                HorizontalOff1 = LeftScrollViewer.HorizontalOffset;
                VerticalOff1 = LeftScrollViewer.VerticalOffset;


                // Screen to camera pixels is (point + scroll offset) / (display size × zoom) ×
                // frame size; for example, X 275, offset 0, zoom 1, width 550 and frame 2048 give
                // 1024.
                dPreX = (scrollMousePoint.X + HorizontalOff1) / (aRoiW * MainWinM.RapidScanControl.ZoomValueLeft) * CamWidth;
                dPreY = (scrollMousePoint.Y + VerticalOff1) / (aRoiH * MainWinM.RapidScanControl.ZoomValueLeft) * CameHeight;


                bAreaSelect = true;
                topLeftX = scrollMousePoint.X;
                topLeftY = scrollMousePoint.Y;

            }

        }

        /// <summary>
        /// Ending a selection always hides the rubber band; an area is recorded only when
        /// AreaEnhance is checked and fewer than 9 areas exist.
        /// </summary>
        private void imageL_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            
            bAreaSelect = false;
            ROI.Height = 0;
            ROI.Width = 0;

            if (AreaEnhance.IsChecked == true)
            {
                MainWinM.RapidScanControl.AreaInfoVisibility = Visibility.Hidden;

                if (iAreaNum < 9)//here we choose up to 9 regions
                {

                    // Areas fill slots 1 to 9, and slot 0 is overwritten with the new count each
                    // time.
                    iAreaNum++;
                    AreaNumber.Content = iAreaNum.ToString();       //set the area number

                    sAreaSelected[0] = iAreaNum.ToString();



                    scrollMousePoint = e.GetPosition(LeftScrollViewer);
                    HorizontalOff1 = LeftScrollViewer.HorizontalOffset;
                    VerticalOff1 = LeftScrollViewer.VerticalOffset;
                    double gbCurX= (scrollMousePoint.X + HorizontalOff1) / (aRoiW* MainWinM.RapidScanControl.ZoomValueLeft) * CamWidth;
                    double gbCurY= (scrollMousePoint.Y + VerticalOff1) / (aRoiH * MainWinM.RapidScanControl.ZoomValueLeft) * CameHeight;

                    // Width and height are taken before the start corner moves to the smaller
                    // coordinate, so a drag from X 1000 back to X 800 stores x 800 and width 200.
                    double width = Math.Abs(gbCurX - dPreX);
                    double height = Math.Abs(gbCurY - dPreY);
                    if (gbCurX < dPreX)
                    {
                        dPreX = gbCurX;
                    }
                    if (gbCurY < dPreY)
                    {
                        dPreY = gbCurY;
                    }


                    // Values are truncated to whole pixels and joined with spaces.
                    sAreaSelected[iAreaNum] = ((int)dPreX).ToString() + " " + ((int)dPreY).ToString() + " " + ((int)width).ToString() + " " + ((int)height).ToString();

                }

            }

        }

        /// <summary>
        /// Leaving the left pane cancels both panning and selection without recording an area.
        /// </summary>
        private void imageL_MouseLeave(object sender, MouseEventArgs e)
        {
            bLeftDrag = false;
            bAreaSelect = false;
            ROI.Height = 0;
            ROI.Width = 0;
        }

        /// <summary>
        /// The right pane pans the same way as the left but has no area selection.
        /// </summary>
        private void imageR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            scrollMousePoint = e.GetPosition(RightScrollViewer);

            HorizontalOff1 = RightScrollViewer.HorizontalOffset;
            VerticalOff1 = RightScrollViewer.VerticalOffset;

            bRightDrag = true;
        }

        private void imageR_MouseMove(object sender, MouseEventArgs e)
        {
            if (bRightDrag == true)
            {
                RightScrollViewer.ScrollToHorizontalOffset((HorizontalOff1
                                                            + (scrollMousePoint.X - e.GetPosition(RightScrollViewer).X)));
                RightScrollViewer.ScrollToVerticalOffset(VerticalOff1 +
                                                         (scrollMousePoint.Y - e.GetPosition(RightScrollViewer).Y));

            }
        }

        private void imageR_MouseLeave(object sender, MouseEventArgs e)
        {
            bRightDrag = false;
        }

        private void imageR_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bRightDrag = false;
        }


        #endregion


        #region Area_Save_Load_Button
        private void SaveAreaButton_Click(object sender, RoutedEventArgs e)
        {
            // There is nothing to save until AreaEnhance has created the array.
            if (sAreaSelected == null)
                return;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = RapidScanUtility.GetOpenFolder(null, "LineAOI");
            saveFileDialog.Title = "Save Line AOI file";
            saveFileDialog.DefaultExt = "txt";
            saveFileDialog.FileName = "LineAois.txt";

            if (saveFileDialog.ShowDialog() == true)
            {
                RapidScanUtility.GetOpenFolder(saveFileDialog.FileName, "LineAOI");
                using (StreamWriter file = new StreamWriter(saveFileDialog.FileName))
                {
                    // Writes all 10 slots one per line, the count first and then each area;
                    // unfilled slots come out as empty lines.
                    foreach (var item in sAreaSelected)
                    {
                        file.WriteLine(item);
                    }
                }
            }
        }

        /// <summary>
        /// Checking starts a fresh empty array and discards earlier areas; unchecking drops the
        /// array and resets the count and its label.
        /// </summary>
        private void AreaEnhance_Click(object sender, RoutedEventArgs e)
        {
            if (AreaEnhance.IsChecked == true)
            {
                sAreaSelected = new string[10];   //Area number is 0-9
                MainWinM.RapidScanControl.AreaInfoVisibility = Visibility.Visible;

            }
            else
            {
                sAreaSelected = null;
                iAreaNum = 0;
                AreaNumber.Content = "0";
                MainWinM.RapidScanControl.AreaInfoVisibility = Visibility.Hidden;
            }
        }


        #endregion


    }
}
