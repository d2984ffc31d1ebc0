using System;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// The Zoom Box Operator dynamically zooms into the selected rectangle or
    /// zooms into the scene when no rectangle is selected.
    /// </summary>
    class ZoomBoxOperator : HPS.ZoomBoxOperator
    {
        /// <summary>
        /// Stored so OnMouseDown can require the held keys to match this exact set, not just
        /// include it.
        /// </summary>
        private HPS.ModifierKeys modifierKeys;

        /// <summary>
        /// Initializes the Operator
        /// </summary>
        /// <param name="in_mouse_trigger">Mouse buttons that will activate the 
        /// operator</param>
        /// <param name="in_modifier_trigger">Keyboard keys that will activate the 
        /// operator</param>
        public ZoomBoxOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger)
            : base(in_mouse_trigger, in_modifier_trigger)
        {           
            try
            {
                modifierKeys = in_modifier_trigger;
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Starts the zoom box when the triggering mouse buttons are pressed
        /// together with exactly the configured modifier keys.
        /// </summary>
        /// <param name="in_state">Event state describing modifier keys and the location
        /// of the cursor when the event was triggered.</param>
        /// <returns>True if the event was handled; false if the event
        /// was ignored by the operator.</returns>
        public override bool OnMouseDown(HPS.MouseState in_state)
        {
            try
            {
                HPS.ModifierKeys modifierKeys_ = in_state.GetModifierKeys();
                // Equals compares the whole key set, so holding an extra key, such as Ctrl+Shift
                // when only Ctrl is configured, leaves the press unhandled.
                if (this.IsMouseTriggered(in_state) && modifierKeys.Equals(in_state.GetModifierKeys()))
                {
                    return base.OnMouseDown(in_state);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Unmatched presses and presses that threw are both reported as not handled.
            return false;
        }
    }
}
