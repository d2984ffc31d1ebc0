/*
 * Shows measurement results, binding to any view model passed in. Copy puts the X, Y and Z result
 * labels on the clipboard as one comma-separated line. Releasing a key on the canvas panel ends
 * ellipse area selection and restores the arrow cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using API;
using API.Globals;
using MeasurePro.Hoops;
using MeasurePro.Hoops.Operators;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Views
{
    /// <summary>
    /// Measurement result panel.
    /// </summary>
    public partial class DROGrid : UserControl
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public DROGrid()
        {
            // No DataContext is set here, so bindings use whatever the parent supplies or the
            // caller assigns.
            InitializeComponent();
        }
        /// <summary>
        /// Constructor with default viewModel for binding.
        /// </summary>
        /// <param name="viewModel"> Target viewmodel (Object).</param>
        public DROGrid(object viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
        private void Copy_Clicked(object sender, RoutedEventArgs e)
        {
            // A null Content adds an empty part, so X 1.5, Y empty and Z 2 copy as "1.5, , 2".
            string coords = this.XResult.Content?.ToString() + ", " + this.YResult.Content?.ToString() + ", " + this.ZResult.Content?.ToString();
            Clipboard.SetText(coords);
        }
        private void _canvasPanel_KeyUp(object sender, KeyEventArgs e)
        {
            // This static flag belongs to SelectAreaEllipseOperImpl, so any key release here turns
            // off its selection mode.
            if (SelectAreaEllipseOperImpl.bSelectMode)
            {
                SelectAreaEllipseOperImpl.bSelectMode = false;
            }

            if (this.Cursor != Cursors.Arrow)
            {
                this.Cursor = Cursors.Arrow;
            }
        }
        private void _canvasPanel_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                ToolGridKeyboardPressArgs args = new ToolGridKeyboardPressArgs(e);

            }
            catch (Exception ex)
            {
                // Exceptions from building the keyboard args are logged with message and stack
                // trace and not rethrown to WPF input handling.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
