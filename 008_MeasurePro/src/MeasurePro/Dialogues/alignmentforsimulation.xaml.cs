/*
 * Reads a 4x4 matrix typed into the boxes M11 to M44 and shows the pitch, yaw and roll it encodes,
 * in degrees, in AngleX, AngleY and AngleZ. Each text-input event first filters the typed
 * characters. If they pass, ValidateTransformationMatrix checks the upper-left 3x3. Only after
 * that check passes does MatrixDecomposeYawPitchRoll turn the matrix into angles. A failed check
 * writes N/A into the three angle boxes, and parse or math errors are logged while the angle boxes
 * keep their previous text.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using System.Diagnostics;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// AlignmentForSimulation.xaml 的交互逻辑
    /// </summary>
    public partial class AlignmentForSimulation : Window
    {
        /// <summary>
        /// Builds the window from its XAML; an exception there is logged and swallowed, so the
        /// caller still gets an instance.
        /// </summary>
        public AlignmentForSimulation()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        } //End of (Public) AlignmentForSimulation(==Constructor==)

        private void Button_CopyClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_CancelClick(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Rejects input that holds any character other than digits, '.' or '-'; for accepted input
        /// it recomputes the angles from the text the matrix boxes currently hold.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Matches a run of characters outside 0-9, '.' and '-'; for example "a" or "1e"
                // match, while "-3.5" does not.
                Regex regex = new Regex("[^0-9.-]+");
                // Handled marks the event as consumed for later handlers on the route, and the
                // same flag decides whether the prompt below is shown.
                e.Handled = regex.IsMatch(e.Text);
                if (e.Handled)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                    Properties.Resources.PopupPleaseInputANumber, Properties.Resources.PopUpMeasureProScriptHandle,
                    MessageBoxButton.YesNo, MessageBoxImage.Information, false, "NumberValidationTextBox", true);
                }
                else
                {
                    //update the angle result
                    try
                    {
                        // Only the rotation part is parsed first; double.Parse throws on an empty
                        // box or a partial entry such as "-" or "1.2.3", and the inner catch then
                        // logs it.
                        double[,] rotation = new double[3, 3] {
                            { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text)},
                            { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text)},
                            { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text)} };
                        //check whether the matrix is a valid transformation matrix or not
                        if (!ValidateTransformationMatrix(rotation))
                        {
                            AngleX.Text = "N/A";
                            AngleY.Text = "N/A";
                            AngleZ.Text = "N/A";
                            return;
                        }
                        // The fourth row and column are parsed as well, so a non-number there also
                        // ends in the catch, although the decomposition reads only the upper-left
                        // 3x3.
                        double[,] transformationMatrix = new double[4, 4] {
                            { double.Parse(M11.Text), double.Parse(M12.Text), double.Parse(M13.Text), double.Parse(M14.Text)},
                            { double.Parse(M21.Text), double.Parse(M22.Text), double.Parse(M23.Text), double.Parse(M24.Text)},
                            { double.Parse(M31.Text), double.Parse(M32.Text), double.Parse(M33.Text), double.Parse(M34.Text)},
                            { double.Parse(M41.Text), double.Parse(M42.Text), double.Parse(M43.Text), double.Parse(M44.Text)}};
                        MatrixDecomposeYawPitchRoll(transformationMatrix);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Exception Message: " + ex.Message);
                        logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Returns true only when each row has length 1 and each pair of rows is orthogonal, each
        /// within the threshold; any exception also yields false.
        /// </summary>
        private bool ValidateTransformationMatrix(double[,] rotation)
        {
            try
            {
                //check it's a valid transformation matrix
                //then it should satisfy six equations
                double first = Math.Abs(rotation[0, 0] * rotation[0, 0] + rotation[0, 1] * rotation[0, 1] + rotation[0, 2] * rotation[0, 2] - 1); //a1*a1+a2*a2+a3*a3=1
                double second = Math.Abs(rotation[1, 0] * rotation[1, 0] + rotation[1, 1] * rotation[1, 1] + rotation[1, 2] * rotation[1, 2] - 1); //b1*b1+b2*b2+b3*b3=1
                double third = Math.Abs(rotation[2, 0] * rotation[2, 0] + rotation[2, 1] * rotation[2, 1] + rotation[2, 2] * rotation[2, 2] - 1); //c1*c1+c2*c2+c3*c3=1
                double fourth = Math.Abs(rotation[0, 0] * rotation[1, 0] + rotation[0, 1] * rotation[1, 1] + rotation[0, 2] * rotation[1, 2]); //ab
                double fifth = Math.Abs(rotation[0, 0] * rotation[2, 0] + rotation[0, 1] * rotation[2, 1] + rotation[0, 2] * rotation[2, 2]); //ac
                double sixth = Math.Abs(rotation[1, 0] * rotation[2, 0] + rotation[1, 1] * rotation[2, 1] + rotation[1, 2] * rotation[2, 2]); //bc
                // Example: the identity gives six zeros and passes; a first row of (1.01, 0, 0)
                // gives first = |1.0201 - 1| = 0.0201, which fails.
                double threshold = 1e-2f;
                if ((first < threshold) && (second < threshold) && (third < threshold) &&
                    (fourth < threshold) && (fifth < threshold) && (sixth < threshold))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Reads only the entries [0..2, 0..2]; atan2 keeps the quadrant of yaw and roll, and all
        /// three angles are converted from radians to degrees before display.
        /// </summary>
        private void MatrixDecomposeYawPitchRoll(double[,] Matrix)
        {
            try
            {
                // Asin gives pitch in [-90°, 90°]; because of the minus sign, Matrix[2,0] = -1
                // gives a pitch of +90°.
                double sp = -System.Math.Asin(Matrix[2, 0]);
                double sh;
                double sb;
                // Away from ±90° pitch, yaw and roll separate; for rows (0,-1,0), (1,0,0),
                // (0,0,1), sp = 0, sh = atan2(1, 0) = 90° and sb = atan2(0, 1) = 0.
                if (System.Math.Cos(sp) > 0.0001)
                {
                    
                    sh = System.Math.Atan2(Matrix[1, 0], Matrix[0, 0]);
                    sb = System.Math.Atan2(Matrix[2, 1], Matrix[2, 2]);                    
                }
                else
                {
                    // Near ±90° pitch, yaw and roll turn about the same axis, so yaw is fixed at 0
                    // and the whole turn goes into roll, read from row 0; sp within 0.1 rad of
                    // +90° picks the first sign form.
                    sh = 0.0;
                    if (System.Math.Abs(sp - Math.PI / 2) < 0.1)
                    {
                        sb = Math.Atan2(Matrix[0, 1], Matrix[0, 2]);
                    }
                    else
                    {
                        sb = Math.Atan2(-Matrix[0, 1], -Matrix[0, 2]);
                    }
                }
                sp = sp / Math.PI * 180;       // pitch
                sh = sh / Math.PI * 180;       // yaw
                sb = sb / Math.PI * 180;       // roll

                // The format string is built at run time; a precision of 3 gives "{0:f3}", which
                // shows 12.34567 as 12.346.
                AngleX.Text = String.Format("{0:f" + MPSettings.DisplayPrecisionOrientation + "}", sp);
                AngleY.Text = String.Format("{0:f" + MPSettings.DisplayPrecisionOrientation + "}", sh);
                AngleZ.Text = String.Format("{0:f" + MPSettings.DisplayPrecisionOrientation + "}", sb);
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    } //End of Class AlignmentForSimulation        
} //End of namespace MeasurePro.Dialogues
