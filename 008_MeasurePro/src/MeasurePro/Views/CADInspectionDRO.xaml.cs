/*
 * Hosts the CAD inspection readout, binding the control to the CADInspectionModel given at
 * construction and keeping that model in a private field.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    /// <summary>
    /// DRO for CAD Inspection Mode
    /// </summary>
    public partial class CADInspectionDRO : UserControl
    {
        private CADInspectionModel CADInspectionModel;
        public CADInspectionDRO(CADInspectionModel model)
        {
            InitializeComponent();

            this.CADInspectionModel = model;
           
            // Bindings in the XAML resolve against this model.
            this.DataContext = model;
        }
    }
}
