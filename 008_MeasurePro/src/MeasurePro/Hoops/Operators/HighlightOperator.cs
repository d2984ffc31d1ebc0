/*
 * Extends the library highlight operator so that a triggered click in GenerateContourFromCAD mode
 * re-highlights the current selection in place. The base operator handles the click and builds the
 * active selection first. HighlightCommon then clears earlier highlights and walks each selected
 * item, looking up the owning CAD model and reading shell geometry. Each item is guarded
 * separately. Finally it applies the "highlight_style" highlight to the window, raises a
 * HighlightEvent for other listeners and redraws the canvas.
 */
using HPS;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// Class for HOOPS Highlight Operator 
    /// </summary>
    internal class HighlightOperator : HPS.HighlightOperator
    {
        /// <summary>
        /// Main window model; HighlightCommon reads the loaded CAD models from its tree model.
        /// </summary>
        MainWindowM mainWindow;
        readonly ModifierKeys ModifierKeys;

		/// <summary>
		/// Constructor for instanlizing HighlightOperator class
		/// </summary>
		/// <param name="in_mouse_trigger">Mouse buttons that trigger the operator.</param>
		/// <param name="modifierKeys">Modifier keys that can help trigger the operator.</param>
		/// <param name="mainWindow">Main window model.</param>
		public HighlightOperator(MouseButtons in_mouse_trigger, ModifierKeys modifierKeys, MainWindowM mainWindow) : base(in_mouse_trigger, modifierKeys)
        {
            try
            {
                this.mainWindow = mainWindow;
                // Kept alongside the modifier keys given to the base constructor.
                ModifierKeys = modifierKeys;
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

                ModifierKeys mod_keys = in_state.GetModifierKeys();
                // Short-circuit order matters: the base operator runs only for a triggered click,
                // and it runs in any mode, so it may select and highlight even when this method
                // returns false.
                if (IsMouseTriggered(in_state) && base.OnMouseDown(in_state))
                {
                    // Outside GenerateContourFromCAD mode, a handled click still returns false and
                    // the custom highlighting is skipped.
                    if (TreeModel.MPCurrentOperationMode == API.Globals.MPOperationMode.GenerateContourFromCAD)
                    {
                        WindowPoint click_point = in_state.GetLocation();
                        HighlightCommon(click_point);
                        return true;
                    }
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
		/// Common highlight operation in a given view.
		/// </summary>
		/// <param name="click_point">The point clicked where entity has to highlighted</param>
		private void HighlightCommon(WindowPoint click_point)
        {
            try
            {
                // Previous highlights are cleared first, so an empty selection leaves nothing
                // highlighted after the update below.
                ToolGrid.Unhighlight();
                SelectionResults selection = GetActiveSelection();
                // The whole highlight step applies only to a non-empty selection; with zero items,
                // only the canvas update runs.
                if (selection.GetCount() > 0)
                {
					HighlightOptionsKit hoptions = new HighlightOptionsKit("highlight_style");
					SelectionResultsIterator iterator = selection.GetIterator();
                    bool bFound = false;
                    while (iterator.IsValid())
                    {
                        SelectionItem item = iterator.GetItem();
                        var name = string.Empty;
                        item.ShowSelectedItem(out var owner);
                        var partkey = owner.Up();
                        var subparentname = GetName();
                        var CADNames = mainWindow.TreeModel.GetAllCADName();
                        var CADS = mainWindow.TreeModel.GetAllCAD();
                        try
                        {
                            // bFound turns true at the first item whose component path is
                            // non-empty in any loaded CAD model; after that, later items skip the
                            // search entirely.
                            if (!bFound)
                            {
                                foreach (var referenceModel in CADS)
                                {
                                    var model = (CADModel)referenceModel.CADModel;

                                    var path = model.GetComponentPath(iterator.GetItem());
                                    if (!path.Empty())
                                    {
                                        var parentName = referenceModel.DisplayName;
                                        bFound = true;
                                    }
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            LogError.logger.Error("Exception Message: " + Ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                        }
                        try
                        {
							//verify if the segments is that of meshparenet, meshbody, mesh are correct  using the type of it.
							if(partkey.Type() != HPS.Type.None)
							{
								ShellKey shell_key = (ShellKey)owner;
								shell_key.ShowPoints(out Point[] points);
								shell_key.ShowFacelist(out int[] facelist);
							}							
                        }
                        catch (Exception Ex)
                        {
                            LogError.logger.Error("Exception Message: " + Ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                        }
                        // Next sits outside both inner try blocks, so a failing item cannot stall
                        // the iterator or end the loop early.
                        iterator.Next();
                    }

                    // InPlace overlay is set after the loop, just before the options are used for
                    // the whole selection at once.
                    hoptions.SetOverlay(Drawing.Overlay.InPlace);
                    ToolGrid.HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().Highlight(selection, hoptions);
                    // Injecting the event lets other event handlers react to the same selection
                    // and options, beyond the direct highlight on the window key.
                    Database.GetEventDispatcher().InjectEvent(new HighlightEvent(HighlightEvent.Action.Highlight, selection, hoptions));
                }
                // Runs even for an empty selection so that the earlier Unhighlight is drawn.
                ToolGrid.HoopsSprocketControl.Canvas.Update();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
