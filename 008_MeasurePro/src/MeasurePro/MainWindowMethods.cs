/*
 * Keeps each laser tracker's instrument tab on the ribbon in step with that device's state. It
 * finds the tab whose name is "InstrumentTab" plus the device display name, then the group named
 * after a group enum member plus that name, then the button by name or by type. It then sets the
 * button's label, icon or checked state, shows or hides the whole group, or rebuilds the SMR
 * probing drop-down. Because the display name is appended to every control name, it is the only
 * key linking a device to its controls. The camera-search toggle handlers pass the button's
 * checked state to the main view model, and a PropertyChanged event lets bindings observe the
 * window.
 */
using API;
using API.Globals;
using MathNet.Numerics;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Newtonsoft.Json;
using OpenTK;
using OpenTK.Graphics;
using RapidScanInterfaceCSharpWrapper;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Management;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MeasurePro
{
    public partial class MainWindow
    {
        #region "Common Methods for LaserTrackers and SMRs"

        #region "LaserTracker Menu Item Methods"
        /// <summary>
        /// Applies one state change to one ribbon control. displayName selects the tracker, the
        /// group enum selects the branch, and the button enum selects the control.
        /// inputDependingOnOperationAndRibbonButton[0] carries the new state: a bool for on/off
        /// buttons, or a Visibility when the button enum is None. Each branch returns as soon as it
        /// updates a control, so at most one control changes per call. If no tab, group or button
        /// matches, nothing happens.
        /// </summary>
        public void UpdateLTRibbonButtons(string displayName, LTRibbonTabNames ltRibbonTabNames, LTRibbonTabGroupNames lTRibbonTabGroupNames, params object[] inputDependingOnOperationAndRibbonButton)
        {
            // Every exception, including a missing or non-bool first argument reaching a (bool)
            // cast, is logged below and not rethrown. The caller gets no signal, and the control
            // keeps its previous state.
            try
            {
                // Tabs are matched by exact name. With displayName "LaserTracker1" only the tab
                // named "InstrumentTabLaserTracker1" is searched.
                foreach (RibbonTab ribbonTabItem in RibbonWin.Items)
                {
                    if (ribbonTabItem.Name == "InstrumentTab" + displayName)
                    {
                        foreach (RibbonGroup ribbonGroup in ribbonTabItem.Items)
                        {
                            // Enum ToString yields the member name, so RibbonGroupSMR with
                            // "LaserTracker1" must match a group named
                            // "RibbonGroupSMRLaserTracker1". The null check covers items that are
                            // not RibbonGroups, because the loop variable comes from a direct
                            // cast.
                            if (ribbonGroup != null && ribbonGroup.Name == lTRibbonTabGroupNames.ToString() + displayName)
                            {
                                // The Basic and SMR branches do not look for a Visibility
                                // argument. Passing None with a Visibility for these two groups
                                // therefore changes nothing.
                                if (lTRibbonTabGroupNames == LTRibbonTabGroupNames.RibbonGroupBasic)
                                {
                                    foreach (object item in ribbonGroup.Items)
                                    {
                                        var ribbonButtonLTTrackerBasic = item as RibbonButton;
                                        // The button must both carry the Connect name for this
                                        // tracker and be requested as RibbonButtonConnect. Any
                                        // other button enum passes through this group without
                                        // effect.
                                        if (ribbonButtonLTTrackerBasic != null && ribbonButtonLTTrackerBasic.Name == ltRibbonTabNames.ToString() + displayName && ltRibbonTabNames == LTRibbonTabNames.RibbonButtonConnect)
                                        {
                                            // The bool describes the connection state. When it is
                                            // true the tracker is connected, so the button shows
                                            // the disconnect icon and label. When it is false, it
                                            // shows the connect icon and label.
                                            if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                            {
                                                ribbonButtonLTTrackerBasic.LargeImageSource = new BitmapImage(new Uri("pack://application:,,/src/Images/RibbonIcons/RadianTab/disconnect.png"));
                                                ribbonButtonLTTrackerBasic.Label = Properties.Resources.Disconnect;
                                            }
                                            else
                                            {
                                                ribbonButtonLTTrackerBasic.LargeImageSource = new BitmapImage(new Uri("pack://application:,,/src/Images/RibbonIcons/RadianTab/connect.png"));
                                                ribbonButtonLTTrackerBasic.Label = Properties.Resources.Connect;
                                            }

                                            // Stops at the first matching button so later items in
                                            // the group are not examined.
                                            return;
                                        }
                                    }
                                }
                                else if (lTRibbonTabGroupNames == LTRibbonTabGroupNames.RibbonGroupSMR)
                                {//RibbonGroupSMR group
                                    // The SMR group mixes toggle buttons and a split button. Each
                                    // item is tested first as a toggle button, then as a split
                                    // button, and finally again as a toggle button for the TTL
                                    // case.
                                    foreach (object item in ribbonGroup.Items)
                                    {
                                        var ribbonToggleButtonLTSMRStablePoint = item as RibbonToggleButton;
                                        // The stable-point update checks only the requested enum,
                                        // not the button name. The first toggle button in the
                                        // group's item order receives the update.
                                        if (ribbonToggleButtonLTSMRStablePoint != null)
                                        {
                                            //Checking for RibbonToggleButtonLTSMRStablePoint
                                            if (ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint)
                                            {
                                                // Label and IsChecked are both set here, so the
                                                // toggle state follows the device even when the
                                                // change did not come from a click.
                                                if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                                {
                                                    ribbonToggleButtonLTSMRStablePoint.Label = Properties.Resources.StopStableDataCollection;
                                                    ribbonToggleButtonLTSMRStablePoint.IsChecked = true;
                                                }
                                                else
                                                {
                                                    ribbonToggleButtonLTSMRStablePoint.Label = Properties.Resources.StableDataCollection;
                                                    ribbonToggleButtonLTSMRStablePoint.IsChecked = false;
                                                }
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // Reached only for items that are not toggle buttons.
                                            // The split button must carry this tracker's probing
                                            // name before either probing state is applied.
                                            var ribbonSplitButtonLTSMRProbing = item as RibbonSplitButton;
                                            //Checking for RibbonSplitButtonLTSMRProbing
                                            if (ribbonSplitButtonLTSMRProbing != null && ribbonSplitButtonLTSMRProbing.Name == LTRibbonTabNames.RibbonSplitButtonLTSMRProbing.ToString() + displayName)
                                            {
                                                // Stopping probing restores the start label and the
                                                // Temporal/Spatial choices. Those choices are
                                                // removed while probing runs, see below.
                                                if (ltRibbonTabNames == LTRibbonTabNames.RibbonButtonLTStopProbing)
                                                {
                                                    ribbonSplitButtonLTSMRProbing.Label = Properties.Resources.StartSMRProbing;
                                                    // Holds the optional shortcut suffix appended to
                                                    // both tooltips. It is reset before each use, so a
                                                    // missing gesture leaves no stale text.
                                                    string shortcutGeture = string.Empty;

                                                    StackPanel StartProbingButtonToolTipStackPanelOne = new StackPanel();
                                                    TextBlock StartProbingButtonToolTipTextBlockOne = new TextBlock();
                                                    TextBlock StartProbingButtonToolTipTextBlockTwo = new TextBlock();

                                                    // Both child buttons send the tab header text as the
                                                    // command parameter, so the command learns which
                                                    // tracker to probe from the header. Their names
                                                    // repeat the enum plus displayName convention.
                                                    RibbonButton ribbonButtonTemporalProbing = new RibbonButton()
                                                    {
                                                        Name = LTRibbonTabNames.RibbonButtonLTSMRTemporalProbing.ToString() + displayName,
                                                        Label = Properties.Resources.Temporal,
                                                        LargeImageSource = new BitmapImage(new Uri("pack://application:,,/src/Images/RibbonIcons/RadianTab/smrprobing.png")),
                                                        Width = 80,
                                                        Command = MainWinM.LaserTrackerTemporalProbingCommand,
                                                        CommandParameter = ribbonTabItem.Header.ToString()
                                                    };
                                                    // Tooltip building is guarded on its own. If it
                                                    // fails, the error is logged, and the button is
                                                    // still added below, possibly without a tooltip.
                                                    try
                                                    {
                                                        // The gesture is looked up under the key "NA". When
                                                        // the key is absent the tooltip shows no shortcut.
                                                        // When it is present, a gesture G is rendered as " (
                                                        // G ) " after the bold title.
                                                        if (MainWinM.ShortcutsHandleM.ShortcutGesturesPair.ContainsKey("NA"))
                                                        {
                                                            shortcutGeture = " ( " + MainWinM.ShortcutsHandleM.ShortcutGesturesPair["NA"].ToString() + " ) ";
                                                        }
                                                        else
                                                        {
                                                            shortcutGeture = string.Empty;
                                                        }
                                                        // Each tooltip is a vertical panel holding a bold
                                                        // title line and a plain description line.
                                                        StartProbingButtonToolTipStackPanelOne = new StackPanel() { Orientation = Orientation.Vertical };
                                                        StartProbingButtonToolTipTextBlockOne = new TextBlock() { FontWeight = FontWeights.Bold, Text = Properties.Resources.TooltipProbingBasedOnTemporalCriteria + shortcutGeture };
                                                        StartProbingButtonToolTipTextBlockTwo = new TextBlock() { Text = Properties.Resources.TooltipStartStopsProbingBasedOnTemporalCriteria };
                                                        StartProbingButtonToolTipStackPanelOne.Children.Add(StartProbingButtonToolTipTextBlockOne);
                                                        StartProbingButtonToolTipStackPanelOne.Children.Add(StartProbingButtonToolTipTextBlockTwo);
                                                        ribbonButtonTemporalProbing.ToolTip = StartProbingButtonToolTipStackPanelOne;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Logs both the message and the stack trace, which
                                                        // is the same pattern every catch in this file uses.
                                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                                    }

                                                    // Built the same way as the temporal button, but
                                                    // bound to the spatial probing command with spatial
                                                    // tooltip text.
                                                    RibbonButton ribbonButtonSpatialProbing = new RibbonButton()
                                                    {
                                                        Name = LTRibbonTabNames.RibbonButtonLTSMRSpatialProbing.ToString() + displayName,
                                                        Label = Properties.Resources.Spatial,
                                                        LargeImageSource = new BitmapImage(new Uri("pack://application:,,/src/Images/RibbonIcons/RadianTab/smrprobing.png")),
                                                        Width = 80,
                                                        Command = MainWinM.LaserTrackerSpacialProbingCommand,
                                                        CommandParameter = ribbonTabItem.Header.ToString()
                                                    };
                                                    // Same shortcut lookup and tooltip layout as the
                                                    // temporal button. The shared locals are replaced,
                                                    // not reused, so each button gets its own tooltip
                                                    // panel.
                                                    try
                                                    {
                                                        if (MainWinM.ShortcutsHandleM.ShortcutGesturesPair.ContainsKey("NA"))
                                                        {
                                                            shortcutGeture = " ( " + MainWinM.ShortcutsHandleM.ShortcutGesturesPair["NA"].ToString() + " ) ";
                                                        }
                                                        else
                                                        {
                                                            shortcutGeture = string.Empty;
                                                        }
                                                        StartProbingButtonToolTipStackPanelOne = new StackPanel() { Orientation = Orientation.Vertical };
                                                        StartProbingButtonToolTipTextBlockOne = new TextBlock() { FontWeight = FontWeights.Bold, Text = Properties.Resources.TooltipProbingBasedOnSpatialCriteria + shortcutGeture };
                                                        StartProbingButtonToolTipTextBlockTwo = new TextBlock() { Text = Properties.Resources.TooltipStartStopsProbingBasedOnSpatialCriteria };
                                                        StartProbingButtonToolTipStackPanelOne.Children.Add(StartProbingButtonToolTipTextBlockOne);
                                                        StartProbingButtonToolTipStackPanelOne.Children.Add(StartProbingButtonToolTipTextBlockTwo);
                                                        ribbonButtonSpatialProbing.ToolTip = StartProbingButtonToolTipStackPanelOne;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                                    }

                                                    // Clearing first prevents duplicate children when
                                                    // stop is reported more than once. After this the
                                                    // drop-down always holds exactly Temporal then
                                                    // Spatial.
                                                    ribbonSplitButtonLTSMRProbing.Items.Clear();
                                                    ribbonSplitButtonLTSMRProbing.Items.Add(ribbonButtonTemporalProbing);
                                                    ribbonSplitButtonLTSMRProbing.Items.Add(ribbonButtonSpatialProbing);
                                                    return;
                                                }
                                                else if (ltRibbonTabNames == LTRibbonTabNames.RibbonButtonLTSMRTemporalProbing || ltRibbonTabNames == LTRibbonTabNames.RibbonButtonLTSMRSpatialProbing)
                                                {
                                                    // While either probing mode runs, the split button
                                                    // offers only stop. Its drop-down is emptied so no
                                                    // second mode can be started until a stop call
                                                    // rebuilds it.
                                                    ribbonSplitButtonLTSMRProbing.Label = Properties.Resources.StopProbing;
                                                    ribbonSplitButtonLTSMRProbing.Items.Clear();
                                                    return;
                                                }
                                            }
                                        }

                                        // A toggle button that did not match the stable-point case
                                        // falls through to here. The TTL toggle is found by name,
                                        // and a split button casts to null and is skipped.
                                        var ribbonToggleButtonTTLMeasument = item as RibbonToggleButton;
                                        //Checking for RibbonToggleButtonTTLMeasurement
                                        if (ribbonToggleButtonTTLMeasument != null && ribbonToggleButtonTTLMeasument.Name == ltRibbonTabNames.ToString() + displayName)
                                        {
                                            if (ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement)
                                            {
                                                // As with stable points, the label and checked state
                                                // are both driven from the bool.
                                                if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                                {
                                                    ribbonToggleButtonTTLMeasument.Label = Properties.Resources.StopTTLMeasurement;
                                                    ribbonToggleButtonTTLMeasument.IsChecked = true;
                                                }
                                                else
                                                {
                                                    ribbonToggleButtonTTLMeasument.Label = Properties.Resources.StartTTLMeasurement;
                                                    ribbonToggleButtonTTLMeasument.IsChecked = false;
                                                }
                                                return;
                                            }
                                        }
                                    }
                                }
                                else if(lTRibbonTabGroupNames == LTRibbonTabGroupNames.RibbonGroupSTS)
                                {//RibbonGroupSTS group
                                    // A None button enum together with a Visibility argument shows
                                    // or hides the whole STS group instead of changing a button.
                                    // The int casts compare the enum values directly.
                                    if((int)ltRibbonTabNames == (int)LTRibbonTabNames.None && inputDependingOnOperationAndRibbonButton[0] is Visibility)
                                    {
                                        ribbonGroup.Visibility = (Visibility)inputDependingOnOperationAndRibbonButton[0];
                                        return;
                                    }
                                    // As in the stable-point case, the first toggle button in the
                                    // group receives the dynamic-collection update, with no name
                                    // check.
                                    foreach (object item in ribbonGroup.Items)
                                    {
                                        var ribbonToggleButtonLTSTSDynaDataCollection = item as RibbonToggleButton;
                                        //Checking for RibbonToggleButtonLTSTSDynaDataCollection
                                        if (ribbonToggleButtonLTSTSDynaDataCollection != null && ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection)
                                        {
                                            // When true, only the label changes and IsChecked is
                                            // left as it is. When false, the toggle is also
                                            // unchecked, so a stop reported by the device releases
                                            // the button. The Probe and iScan3D groups follow the
                                            // same pattern.
                                            if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                            {
                                                ribbonToggleButtonLTSTSDynaDataCollection.Label = Properties.Resources.StopDynamicDataSTS;
                                            }
                                            else
                                            {
                                                ribbonToggleButtonLTSTSDynaDataCollection.Label = Properties.Resources.StartDynamicDataSTS;
                                                ribbonToggleButtonLTSTSDynaDataCollection.IsChecked = false;
                                            }
                                            return;
                                        }
                                    }
                                }
                                else if(lTRibbonTabGroupNames == LTRibbonTabGroupNames.RibbonGroupProbe)
                                {//RibbonGroupProbe group
                                    // Same None plus Visibility rule as the STS group, here for
                                    // the probe group.
                                    if ((int)ltRibbonTabNames == (int)LTRibbonTabNames.None && inputDependingOnOperationAndRibbonButton[0] is Visibility)
                                    {
                                        ribbonGroup.Visibility = (Visibility)inputDependingOnOperationAndRibbonButton[0];
                                        return;
                                    }
                                    // The probe group holds two toggle buttons told apart by name,
                                    // so each requested enum updates only its own button.
                                    foreach (object item in ribbonGroup.Items)
                                    {
                                        var ribbonToggleButtonContiProbing = item as RibbonToggleButton;
                                        if (ribbonToggleButtonContiProbing != null)
                                        {
                                            // Matches the continuous-probing toggle for this
                                            // tracker. Its idle label is the single-point probing
                                            // text.
                                            if (ribbonToggleButtonContiProbing.Name == LTRibbonTabNames.RibbonToggleButtonLTContiProbing.ToString() + displayName)
                                            {
                                                //Checking for RibbonToggleButtonLTContiProbing
                                                if (ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTContiProbing)
                                                {
                                                    if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                                    {
                                                        ribbonToggleButtonContiProbing.Label = Properties.Resources.StopProbing;
                                                    }
                                                    else
                                                    {
                                                        ribbonToggleButtonContiProbing.Label = Properties.Resources.SinglePointProbing;
                                                        ribbonToggleButtonContiProbing.IsChecked = false;
                                                    }
                                                    return;
                                                }
                                            }
                                        }
                                        // The same item is tested again against the probe-scanning
                                        // name. The first test returns only when both name and
                                        // enum match, so a scan request reaches this check.
                                        var ribbonToggleButtonProbeScan = item as RibbonToggleButton;
                                        if (ribbonToggleButtonProbeScan != null)
                                        {
                                            if (ribbonToggleButtonProbeScan.Name == LTRibbonTabNames.RibbonToggleButtonLTProbeScanning.ToString() + displayName)
                                            {
                                                //Checking for RibbonToggleButtonLTProbeScanning
                                                if (ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTProbeScanning)
                                                {
                                                    if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                                    {
                                                        ribbonToggleButtonProbeScan.Label = Properties.Resources.StopContinuousProbing;
                                                    }
                                                    else
                                                    {
                                                        ribbonToggleButtonProbeScan.Label = Properties.Resources.ContinuousProbing;
                                                        ribbonToggleButtonProbeScan.IsChecked = false;
                                                    }
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if(lTRibbonTabGroupNames == LTRibbonTabGroupNames.RibbonGroupIscan3D)
                                {//RibbonGroupIscan3D group
                                    // Same None plus Visibility rule, here for the iScan3D group.
                                    if ((int)ltRibbonTabNames == (int)LTRibbonTabNames.None && inputDependingOnOperationAndRibbonButton[0] is Visibility)
                                    {
                                        ribbonGroup.Visibility = (Visibility)inputDependingOnOperationAndRibbonButton[0];
                                        return;
                                    }
                                    foreach (object item in ribbonGroup.Items)
                                    {
                                        var ribbonToggleButtonStartStopIScan3D = item as RibbonToggleButton;
                                        // As in the STS group, the enum alone selects the first
                                        // toggle button in the group.
                                        if (ribbonToggleButtonStartStopIScan3D != null && ltRibbonTabNames == LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D)
                                        {
                                            if ((bool)inputDependingOnOperationAndRibbonButton[0])
                                            {
                                                ribbonToggleButtonStartStopIScan3D.Label = Properties.Resources.StopScan;
                                            }
                                            else
                                            {
                                                ribbonToggleButtonStartStopIScan3D.Label = Properties.Resources.StartScan;
                                                ribbonToggleButtonStartStopIScan3D.IsChecked = false;
                                            }
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the walk lands here, so one bad control cannot break the caller's
                // update sequence.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Raised when a tracker's camera-search toggle is released. It tells the view model to
        /// stop camera search for that tracker.
        /// </summary>
        private void RibbonButtonLTCameraSearch_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // e.OriginalSource is used, not sender, so the button that raised the routed event
                // is the one read. Any other source type is ignored.
                RibbonToggleButton RibbonButton = e.OriginalSource as RibbonToggleButton;
                if (RibbonButton != null)
                {
                    // The button name and the "RibbonToggleButtonLTCameraSearch" prefix go to
                    // getBetween, and its result is used as the tracker display name.
                    string deviceDisplayName = getBetween(RibbonButton.Name, "RibbonToggleButtonLTCameraSearch");
                    // false requests that camera search stop for the named tracker.
                    MainWinM.LaserTrackerSingleSMRCameraSearch(deviceDisplayName, false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Counterpart of the Unchecked handler. It resolves the tracker the same way and requests
        /// that camera search start.
        /// </summary>
        private void RibbonButtonLTCameraSearch_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RibbonToggleButton RibbonButton = e.OriginalSource as RibbonToggleButton;
                if (RibbonButton != null)
                {
                    string deviceDisplayName = getBetween(RibbonButton.Name, "RibbonToggleButtonLTCameraSearch");
                    // true requests that camera search start for the named tracker.
                    MainWinM.LaserTrackerSingleSMRCameraSearch(deviceDisplayName, true);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region "Test Methods Used in Testing"
        /// <summary>
        /// Adds a tracker tab with the fixed display name "LaserTracker1". Its controls will then
        /// be named with that suffix, as UpdateLTRibbonButtons expects.
        /// </summary>
        public void Testing1()
        {
            AddLaserTrackerRibbonTab("LaserTracker1");
        }
        #endregion

        #endregion 

        /// <summary>
        /// Change notification for bindings on this window. No handler is attached in this file.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Listeners receive this window as sender and the given property name. Passing a name that
        /// does not match a real property will not update any binding.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising safe when no handler is attached, and
            // nothing happens then.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

    }
}
