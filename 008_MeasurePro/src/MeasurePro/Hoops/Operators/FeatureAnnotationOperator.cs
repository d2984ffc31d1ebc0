using HPS;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;

namespace MeasurePro.Hoops.Operators
{
	/// <summary>
	/// HOOPS feature annotation operator
	/// </summary>
	internal class FeatureAnnotationOperator : AnnotationOperator
	{
		MainWindowM MainWinM;

		/// <summary>
		/// This field is never assigned, and the constructor ignores in_attached_view.
		/// </summary>
		HPS.View AttachedView;

		/// <summary>
		/// Constructor for initializing FeatureAnnotationOperator class
		/// </summary>
		/// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="in_modifier_trigger">Modifier keys that can help trigger the operator.</param>
		/// <param name="_MainWinM">Main window model.</param>
		/// <param name="in_attached_view">View to which the operator is attached.</param>
		public FeatureAnnotationOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger, MainWindowM _MainWinM, HPS.View in_attached_view) : base(in_mouse_trigger, in_modifier_trigger)
		{
			MainWinM = _MainWinM;
		}

		/// <summary>
		/// Handle when a mouse is pressed
		/// </summary>
		/// <param name="in_state">MouseState data.</param>
		/// <returns>Boolean status for configuration.</returns>
		public override bool OnMouseDown(MouseState in_state)
		{
			try
			{
				// Only a double or higher multi-click on the trigger button passes to the base
				// annotation operator. Single clicks are not handled.
				if (IsMouseTriggered(in_state) && in_state.GetActiveEvent().ClickCount > 1)
				{
					return base.OnMouseDown(in_state);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return false;
		}
	}
}
