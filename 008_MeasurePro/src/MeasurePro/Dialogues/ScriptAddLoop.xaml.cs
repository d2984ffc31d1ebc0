using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for ScriptAddLoop.xaml
	/// </summary>
	public partial class ScriptAddLoop : Window
	{
		/// <summary>
		/// Shows the layout only; no values are read back from its controls.
		/// </summary>
		public ScriptAddLoop()
		{
			InitializeComponent();
		}
	}
}
