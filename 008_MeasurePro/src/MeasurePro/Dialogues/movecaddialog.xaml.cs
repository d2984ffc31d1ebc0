/*
 * WPF dialog code-behind that loads its XAML and can take any object as its DataContext;
 * construction errors are not caught here, so they reach the caller.
 */
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for MoveCADDialog.xaml
    /// </summary>
    public partial class MoveCADDialog : UserControl
    {
        public MoveCADDialog()
        {
            InitializeComponent();
        }

        public MoveCADDialog(object viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
