using HPS;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    ///HOOPS measurement operator 
    /// </summary>
    internal class MeasurementOperator : HPS.MeasurementOperator
    {
        MainWindowM mainWindow;
        readonly ModifierKeys ModifierKeys;

		/// <summary>
		/// Constructor for instanlizing the MeasurementOperator class
		/// </summary>
		/// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="modifierKeys">Modifier keys that can help trigger the operator.</param>
		/// <param name="mainWindow">Main window model.</param>
		public MeasurementOperator(MouseButtons in_mouse_trigger, ModifierKeys modifierKeys, MainWindowM mainWindow) : base(in_mouse_trigger, modifierKeys)
        {
            try
            {
                this.mainWindow = mainWindow;
                ModifierKeys = modifierKeys;
                // Edge-and-radius is the initial measurement type for this operator.
                SetMeasurementType(MeasurementType.EdgeAndRadius);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

		/// <summary>
		/// Event when mouse is pressed
		/// </summary>
		/// <param name="in_state">MouseState data</param>
		/// <returns>Boolean if the status was configured</returns>
		public override bool OnMouseDown(MouseState in_state)
        {
            try
            {
                // Only the exact modifier combination triggers a measurement. Extra or missing
                // keys make it fall through to false.
                if (IsMouseTriggered(in_state) && ModifierKeys.Equals(in_state.GetModifierKeys()))
                {
                    // Selection hinting is on only between press and release.
                    SetSelectionHinting(true);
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

		/// <summary>
		/// Event when mouse is released after click
		/// </summary>
		/// <param name="in_state">MouseState data</param>
		/// <returns>Boolean if the status was configured</returns>
		public override bool OnMouseUp(MouseState in_state)
        {
            try
            {
                SetSelectionHinting(false);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Always returns false, so other operators still receive the release.
            return false;
        }
    }
}
