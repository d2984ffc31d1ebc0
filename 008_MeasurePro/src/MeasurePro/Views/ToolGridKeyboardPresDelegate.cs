/*
 * Event-style delegate for tool grid key presses, taking a sender and ToolGridKeyboardPressArgs.
 */
using API.Globals;

namespace MeasurePro.Views
{
    public delegate void ToolGridKeyboardPresDelegate(object sender, ToolGridKeyboardPressArgs e);
}
