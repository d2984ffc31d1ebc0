/*
 * Hosts the input panel for the ThreePoints frame construction. It uses the ConstructFrameModel
 * handed in by ConstructFrame as its DataContext, the same instance the other panels use.
 */
using System;
using System.Windows.Controls;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    public partial class Construct3Points : UserControl
    {
        ConstructFrameModel ConstructFrameModel;

        public Construct3Points()
        {
            InitializeComponent();
        }

        public Construct3Points(ConstructFrameModel constructFrameModel)
        {
            // Errors are logged and swallowed, so a half-built panel can still end up in the
            // window's grid.
            try
            {
                InitializeComponent();
                ConstructFrameModel = constructFrameModel;
                DataContext = ConstructFrameModel;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }
    }
}
