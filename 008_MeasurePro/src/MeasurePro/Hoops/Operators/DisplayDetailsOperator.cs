/*
 * Opens a details view for whatever the user clicks in the 3D view. The press must use the
 * configured button and exactly the configured modifier keys, and the base selection must succeed.
 * The clicked item is then resolved on the UI dispatcher and routed by segment kind: point clouds
 * go to the details and filtering dialog, relationships to relationship details, and everything
 * else to feature details on the main window's tree model. Exceptions are logged, and the press is
 * then reported as unhandled.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using API.Globals;

namespace MeasurePro.Hoops.Operators
{
    class DisplayDetailsOperator : HPS.SelectOperator
    {
        MainWindowM MainWinM;
        /// <summary>
        /// Stored so the press can be matched against the exact modifier set given at construction,
        /// in addition to the base trigger test.
        /// </summary>
        HPS.ModifierKeys modifierKeys;

        public DisplayDetailsOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                this.MainWinM = _MainWinM;
                this.modifierKeys = in_modifier_trigger;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public override bool OnMouseDown(HPS.MouseState in_state)
        {
            try
            {
                // An extra or missing held key makes the comparison fail, so the details lookup is
                // skipped and only the base handler below runs.
                if (IsMouseTriggered(in_state) && modifierKeys.Equals(in_state.GetModifierKeys()))
                {
                    if (base.OnMouseDown(in_state))
                    {

                        FeatureSelectedOnVizEventArgs ret = null;
                        // The lookup and the dialog calls run through
                        // MeasureProUtilities.InvokeUIAction at Normal dispatcher priority,
                        // because they touch window and tree state.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ret = VisualizeSelection.GetSelectedFeatureName((HPS.Point)in_state.GetLocation());
                            if (ret != null)
                            {
                                if (ret.HoopsSegmentKeyIdentifier == HoopsSegmentKeyIdentifier.POINT_CLOUD)
                                {
                                    // For point clouds, the display name is passed as both
                                    // arguments.
                                    MainWinM.TreeModel.OpenPointCloudDetailsAndFilteringDialog(ret.DisplayName, ret.DisplayName);
                                }
                                else if (ret.HoopsSegmentKeyIdentifier == HoopsSegmentKeyIdentifier.RELATIONSHIPS)
                                {
                                    MainWinM.TreeModel.DisplayRelationshipDetails(ret.DisplayName);
                                }
                                else
                                {
                                    MainWinM.TreeModel.DisplayFeaturesDetails(ret.DisplayName, ret.DisplayName);
                                }
                            }
                        }, true, DispatcherPriority.Normal);
                    }
                }
                // The base handler runs here on every path, including after the details branch,
                // and its result is what this method returns.
                return base.OnMouseDown(in_state);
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
