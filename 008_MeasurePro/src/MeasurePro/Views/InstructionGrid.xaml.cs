/*
 * Code-behind for a user control with no logic of its own; the constructor only loads the layout
 * and controls defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using MeasurePro.Models;
using MeasurePro.Utilities;



using System.ServiceModel.PeerResolvers;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for InstructionGrid.xaml
    /// </summary>
    public partial class InstructionGrid : UserControl
    {


        public InstructionGrid()
        {
            InitializeComponent();
        }
    }
}
