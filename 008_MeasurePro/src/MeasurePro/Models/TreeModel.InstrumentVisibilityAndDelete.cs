/*
 * Instrument visibility, deletion, renaming and lookup for the tree model, all working on
 * InstrumentsContainer. Each delete reads what it needs from the container entry (type, supporting
 * type, active device position) while the entry is still present, then calls Remove. After that it
 * updates the MPSettings added-type lists, saves the tree with SaveTreeDetails, deletes the
 * instrument's project file, removes its graphic segments and raises DataModifiedTaskUpdateEvent
 * through InvokeUIAction. No public method lets an exception escape: each one logs the message and
 * stack trace, then reports failure as -1, MP_TASK_FAILED, false or null.
 */
using API.Globals;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace MeasurePro.Models
{
	public partial class TreeModel
	{
		#region Member Functions
		// This is currently super hardcoded implementation, but only works for one instrument and one range at a time.
		public int ShowOrHideInstrument(bool showOrHide, string name)
		{
			// Returns 0 on success and -1 when the name is not in the container or when any
			// exception is caught.
			try
			{
				if (!InstrumentsContainer.IsDataPresent(name))
				{
					return -1;
				}
				// Only a show request writes IsRangeInfoVizualized. A hide request hides the
				// segments but leaves the stored flag as it was.
				if (showOrHide)
				{
					InstrumentsContainer.GetData(name).IsRangeInfoVizualized = showOrHide;
				}
				// The utility takes parallel lists, one entry per instrument, so the single name
				// is wrapped in one-element lists. For example "LT1" with 3 range circles and
				// show=true gives ["LT1"], [3], [true].
				VisualizeUtilities.ShowOrHideInstrumentSegments(
					new List<string>() { name }, showOrHide,
					new List<int>() { InstrumentsContainer.GetData(name).NumberOfRangeCircles },
					new List<bool>() { showOrHide });

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return -1;
			}
			return 0;
		}

		public MPError.ErrorCode ShowOrHideInstrumentRange(bool showOrHide, string name)
		{
			// Starts as failed, so an exception caught below still returns MP_TASK_FAILED.
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				// A null or empty container is reported as not enough data, which is kept apart
				// from an unknown name, reported as an invalid parameter.
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
				}
				if (!InstrumentsContainer.IsDataPresent(name))
				{
					return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}
				// The flag is stored before drawing. If ShowHideRangeViz throws, the flag keeps
				// the new value while the method returns MP_TASK_FAILED.
				InstrumentsContainer.GetData(name).IsRangeInfoVizualized = showOrHide;
				int numRangeCircles = this.InstrumentsContainer.GetData(name).NumberOfRangeCircles;
				int numValidRangeCircles = this.InstrumentsContainer.GetData(name).NumberOfValidRangeCircles;
				// Both the total and the valid range-circle counts are passed so the visualizer
				// can treat the two sets of circles separately.
				VisualizeUtilities.ShowHideRangeViz(name, showOrHide, numRangeCircles, numValidRangeCircles);
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return retVal;
		}

		public bool IsRangeInfoVizualized(string name)
		{
			// There is no IsDataPresent check here, so an unknown name goes straight to GetData.
			// Any exception that raises is logged and reported as false.
			try
			{
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return false;
				}
				return InstrumentsContainer.GetData(name).IsRangeInfoVizualized;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}

		}

		public int DeleteInstrument(string name)
		{
			// -1 is returned from every early exit; 0 is set only after every step below has
			// finished.
			int retVal = -1;
			try
			{
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return retVal;
				}
				if (!InstrumentsContainer.IsDataPresent(name))
				{
					LogError.logger.Warn($"Instrument by name {name} not found.");
					return retVal;
				}
				// Every device position attached to the instrument is deleted before the
				// instrument itself. The first failure returns -1 with the instrument still
				// present, but positions deleted earlier in the loop stay deleted.
				foreach (string device_name in InstrumentsContainer.GetData(name).DevicePositionNames)
				{
					if(DeleteDevicePositionNode(device_name, false) != 0)
					{
						LogError.logger.Warn($"Could not delete device position :{device_name}. So instrument cannot be deleted.");
						return retVal;
					}
				}
				
				// DRO windows are keyed by instrument name plus " DRO", e.g. "LT1 DRO".
				MainWindowModel.MainWin.DeleteDROWindow(name + " DRO");
				// Removes this instrument's measured-data reference from its active device
				// position while the container entry still exists.
				UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.INSTRUMENTS, InstrumentsContainer.GetData(name).ActiveDevicePositionName, name, "");
				// Type and supporting type are captured before Remove because the settings lists
				// and the event below still need them.
				InstrumentType type = InstrumentsContainer.GetData(name).InstrumentType;
				int numInstrumentType = GetNumberOfInstrumentsAddedInThisType(type);

				SupportingInstrumentType type1 = InstrumentsContainer.GetData(name).SupportingInstrumentType;

				if (InstrumentsContainer.Remove(name, false) != 0)
				{
					LogError.logger.Warn($"Error deleting Instrument: {name}");
					return retVal;
				}

				// AutoDetect is skipped. Any other type is removed from
				// MPSettings.InstrumentsAdded, and the supporting type is handled the same way
				// below.
				if (type != InstrumentType.AutoDetect)
				{
					MPSettings.InstrumentsAdded.Remove(type);
				}

				if (type1 != SupportingInstrumentType.AutoDetect)
				{
					MPSettings.SupportingInstrumentsAdded.Remove(type1);
				}

				// The tree is saved after the container change and before the instrument's project
				// file is deleted.
				SaveTreeDetails();
				DeleteInstrumentProjectFile(name);
				// Graphics are stored under two keys per instrument, INSTRUMENTS and FRAME, and
				// both are removed by name.
				VisualizeUtilities.DeleteSegments(new List<string>() { name }, HoopsSegmentKeyIdentifier.INSTRUMENTS);
				VisualizeUtilities.DeleteSegments(new List<string>() { name }, HoopsSegmentKeyIdentifier.FRAME);


				// Every InstrumentType that now has no instruments has its GUI entry switched off.
				// Types that still have instruments are not touched.
				foreach (InstrumentType type12 in Enum.GetValues(typeof(InstrumentType)))
				{
					if (GetNumberOfInstrumentsOfType(type12) < 1)
					{
						MainWindowModel.UpdateInstrumentsGUI(type12, false);
					}
				}

				// Subscribers are notified through InvokeUIAction with true, so the handlers run
				// through the UI action helper rather than directly on this thread.
				MeasureProUtilities.InvokeUIAction(() =>
				{
					DataModifiedTaskUpdateEvent?.Invoke(this, new DataModifiedTaskUpdateArgs(API.Globals.DataEditOperations.Delete, NodeType.InstrumentParentNode, name, type));
				}, true);

				retVal = 0;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}


			return retVal;
		}


		public int DeleteRadianiLTInstrument(string name)
		{
			// Unlike DeleteInstrument, attached device positions are not deleted first. Only the
			// active device position is considered, and only after the instrument is gone.
			int retVal = -1;
			try
			{
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return retVal;
				}
				if (InstrumentsContainer == null || !InstrumentsContainer.IsDataPresent(name))
				{
					LogError.logger.Warn($"Instrument is empty or {name} not found.");
					return retVal;
				}
				MainWindowModel.MainWin.DeleteDROWindow(name + " DRO");

				// The active device position name is saved before Remove, because the emptiness
				// check below still needs it.
				string device_position_node_name = InstrumentsContainer.GetData(name).ActiveDevicePositionName;
				UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.INSTRUMENTS, InstrumentsContainer.GetData(name).ActiveDevicePositionName, name, "");
				InstrumentType type = InstrumentsContainer.GetData(name).InstrumentType;
				int numInstrumentType = GetNumberOfInstrumentsAddedInThisType(type);


				if (InstrumentsContainer.Remove(name, false) != 0)
				{
					LogError.logger.Warn($"Error deleting Instrument: {name}");
					return retVal;
				}
				// numInstrumentType was counted before removal, so < 2 means this was the last
				// instrument of its type. With two of the type the count is 2 and the type stays
				// registered.
				if (MPSettings.InstrumentsAdded.Contains(type) && numInstrumentType < 2)
				{
					MPSettings.InstrumentsAdded.Remove(type);
				}

				SaveTreeDetails();
				DeleteInstrumentProjectFile(name);

				// The device position is deleted only if more than one exists, it is still
				// present, and it holds one frame and no associated data. Otherwise it is kept and
				// a warning logged; neither case changes the return value.
				if (DevicePositionsContainer.Count > 1 &&
					DevicePositionsContainer.IsDataPresent(device_position_node_name) &&
					DevicePositionsContainer.GetData(device_position_node_name).IsThisEmptyWithOneFrameAndNoAssociatedData())
				{
					DeleteDevicePositionNode(device_position_node_name, false);
				}
				else
				{
					LogError.logger.Warn($"Could Not Delete Device Position {device_position_node_name} Associated With Instrument {name}");
				}

				VisualizeUtilities.DeleteSegments(new List<string>() { name }, HoopsSegmentKeyIdentifier.INSTRUMENTS);
				VisualizeUtilities.DeleteSegments(new List<string>() { name }, HoopsSegmentKeyIdentifier.FRAME);
				// The event fires first and the tree node is removed in the same UI action, so
				// subscribers are notified before the node disappears.
				MeasureProUtilities.InvokeUIAction(() =>
				{
					DataModifiedTaskUpdateEvent?.Invoke(this,
							new DataModifiedTaskUpdateArgs(API.Globals.DataEditOperations.Delete, NodeType.InstrumentParentNode, name, type));
					DeleteTreeviewNode(name);
				}, true);

				retVal = 0;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return retVal;
		}

		public MPError.ErrorCode DeleteAllInstruments(List<string> segment_names, bool UpdateProjectDirectory = true)
		{
			// Skipped names (unknown, connected, or failed Remove) do not change the result; only
			// an exception makes the batch return MP_TASK_FAILED.
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				Stopwatch stopwatch1 = Stopwatch.StartNew();
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
				// Segment names are collected across the whole batch and deleted in one call after
				// the loop.
				List<string> all_instrument_names = new List<string>();
				foreach (string segment_name in segment_names)
				{
					if (InstrumentsContainer.IsDataPresent(segment_name))
					{
						// A connected instrument is never deleted: the user is shown a disconnect
						// message and the loop moves to the next name.
						if (this.InstrumentsContainer.GetData(segment_name).IsDeviceConnected)
						{
							MeasureProUtilities.DisplayMessageBox(
								System.Reflection.MethodBase.GetCurrentMethod().Name,
								Properties.Resources.PopUpPleaseDisconnectInstrument + ": " + segment_name + " " + Properties.Resources.AndTryAgain,
								Properties.Resources.PopUpMeasureProInstrumentHandle, MessageBoxButton.OK, MessageBoxImage.Hand,
								false, "DeleteAllInstruments", true);
							continue;
						}
						else
						{
							LogError.logger.Info("Instrument: " + segment_name + ", Is Not Connected. Deleting!");
							InstrumentType type = InstrumentsContainer.GetData(segment_name).InstrumentType;
							SupportingInstrumentType supportingType = InstrumentsContainer.GetData(segment_name).SupportingInstrumentType;

							int numInstrumentType = GetNumberOfInstrumentsAddedInThisType(type);

							UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.INSTRUMENTS, InstrumentsContainer.GetData(segment_name).ActiveDevicePositionName, segment_name, "");
							// For a ComboLTLD, the keys of the wrapper's Instrument dictionary are
							// added too, so the member instruments' segments are removed along
							// with the combo's.
							if (type == InstrumentType.ComboLTLD)
							{
								InstrumentWrapper combo_instrument = InstrumentsContainer.GetData(segment_name) as InstrumentWrapper;
								if (combo_instrument != null)
								{
									foreach(KeyValuePair<string, Instrument> pair in combo_instrument.Instrument)
									{
										all_instrument_names.Add(pair.Key);
									}
								}
							}
							// A failed Remove skips all remaining cleanup for this name, so its
							// DRO window, settings entries, files and segments are left in place.
							if (this.InstrumentsContainer.Remove(segment_name, false) != 0)
							{
								LogError.logger.Warn("Could not delete Instrument: " + segment_name);
								continue;
							}

							MainWindowModel.MainWin.DeleteDROWindow(segment_name + " DRO");

							if (type != InstrumentType.AutoDetect)
							{
								MPSettings.InstrumentsAdded.Remove(type);
							}

							if (supportingType != SupportingInstrumentType.AutoDetect)
							{
								MPSettings.SupportingInstrumentsAdded.Remove(supportingType);
							}

							// The tree is saved once per deleted instrument inside the loop, not
							// once per batch.
							SaveTreeDetails();
							
							DeleteInstrumentProjectFile(segment_name);

							all_instrument_names.Add(segment_name);
							// Each instrument owns a coordinate frame named after it plus "
							// Reference", e.g. "LT1 Reference", which is deleted with it.
							DeleteCoordinateFrames(new List<string>() { segment_name + " Reference"});

							// One instrument can raise two delete events: one with its
							// InstrumentType and one with its SupportingInstrumentType, each only
							// when that type is not AutoDetect.
							if (type != InstrumentType.AutoDetect)
							{
								MeasureProUtilities.InvokeUIAction(() =>
								{
									DataModifiedTaskUpdateEvent?.Invoke(this, new DataModifiedTaskUpdateArgs(API.Globals.DataEditOperations.Delete, NodeType.InstrumentParentNode, segment_name, type));
								}, true);
							}

							if (supportingType != SupportingInstrumentType.AutoDetect)
							{
								MeasureProUtilities.InvokeUIAction(() =>
								{
									DataModifiedTaskUpdateEvent?.Invoke(this, new DataModifiedTaskUpdateArgs(API.Globals.DataEditOperations.Delete, NodeType.InstrumentParentNode, segment_name, supportingType));
								}, true);
							}
						}
					}
				}

				// All collected names, including combo members, are removed from both graphic keys
				// in one pass.
				VisualizeUtilities.DeleteSegments(all_instrument_names, HoopsSegmentKeyIdentifier.INSTRUMENTS);
				VisualizeUtilities.DeleteSegments(all_instrument_names, HoopsSegmentKeyIdentifier.FRAME);
				stopwatch1.Stop();
				LogError.logger.Warn("Delete all took " + stopwatch1.ElapsedMilliseconds + " ms");
				MeasureProUtilities.ForceGarbageCollector();

				// Same pass as in DeleteInstrument: GUI entries for types with no remaining
				// instruments are switched off once the whole batch is done.
				foreach (InstrumentType type in Enum.GetValues(typeof(InstrumentType)))
				{
					if (GetNumberOfInstrumentsOfType(type) < 1)
					{
						MainWindowModel.UpdateInstrumentsGUI(type, false);
					}
				}

				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return retVal;
		}

		public MPError.ErrorCode DeleteAllInstrumentsAndNode(List<string> segment_names, bool UpdateProjectDirectory = true)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				Stopwatch stopwatch1 = Stopwatch.StartNew();
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));
				
				foreach (string segment_name in segment_names)
				{
					// The segment list is built fresh for each name, so each instrument's graphics
					// are removed within its own iteration.
					List<string> all_instrument_names = new List<string>() { segment_name };
					if (InstrumentsContainer.IsDataPresent(segment_name))
					{
						// At least one instrument must remain. When only one is left, the method
						// returns MP_TASK_FAILED and leaves later names unprocessed. For example,
						// deleting ["A","B"] from a project holding only A and B deletes A, then
						// stops at B.
						if (this.GetAllInstrumentNames().Count == 1)
						{
							MeasureProUtilities.DisplayMessageBox(
								System.Reflection.MethodBase.GetCurrentMethod().Name,
								"Cannot Delete Instrument: " + segment_name + ". Atleast One Instrument Is Needed.",
								Properties.Resources.PopUpMeasureProInstrumentHandle, MessageBoxButton.OK, MessageBoxImage.Hand,
								false, "DeleteAllInstrumentsAndNode", false);
							return retVal;
						}
						// Connected instruments are skipped with a message and do not stop the
						// rest of the batch.
						if (this.InstrumentsContainer.GetData(segment_name).IsDeviceConnected)
						{
							MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
								Properties.Resources.PopUpPleaseDisconnectInstrument + ": " + segment_name + " " + Properties.Resources.AndTryAgain, Properties.Resources.PopUpMeasureProInstrumentHandle,
								MessageBoxButton.OK, MessageBoxImage.Hand, false, "DeleteAllInstrumentsAndNode", false);
							continue;
						}
						else
						{

							// The loop runs over a ToList copy, so changes the deletions make to
							// DevicePositionNames do not disturb it. Names no longer in
							// DevicePositionsContainer are skipped; a real delete failure aborts
							// the whole batch.
							foreach (string device_position_name in InstrumentsContainer.GetData(segment_name).DevicePositionNames.ToList())
							{
								if(DevicePositionsContainer.IsDataPresent(device_position_name) &&
									DeleteDevicePositionNode(device_position_name, true) != 0)
								{
									LogError.logger.Warn($"Could not delete device position :{device_position_name}. So instrument cannot be deleted.");
									return retVal;
								}
							}

							InstrumentType type = InstrumentsContainer.GetData(segment_name).InstrumentType;

							int numInstrumentType = GetNumberOfInstrumentsAddedInThisType(type);

							SupportingInstrumentType supportingType = InstrumentsContainer.GetData(segment_name).SupportingInstrumentType;

							// A reference to the entry is kept so the combo members can still be
							// read after Remove.
							var instrument = this.InstrumentsContainer.GetData(segment_name);

							UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.INSTRUMENTS, InstrumentsContainer.GetData(segment_name).ActiveDevicePositionName, segment_name, "");
							if (type == InstrumentType.ComboLTLD)
							{
								InstrumentWrapper combo_instrument = InstrumentsContainer.GetData(segment_name) as InstrumentWrapper;
								if (combo_instrument != null)
								{
									foreach (KeyValuePair<string, Instrument> pair in combo_instrument.Instrument)
									{
										all_instrument_names.Add(pair.Key);
									}
								}
								// Combo instruments also have a stitching label in the main
								// window, removed on the UI side.
								MeasureProUtilities.InvokeUIAction(() => { MainWindowModel.MainWin.DeleteComboStitchingLabel(segment_name); });
							}
							// Unlike the other delete paths, a failed Remove only skips the DRO,
							// settings and file steps. The active-instrument change, frame
							// deletion, event, ribbon, segments and tree node below still run.
							if (this.InstrumentsContainer.Remove(segment_name, false) != 0)
							{
								LogError.logger.Warn($"Could not delete Instrument: {segment_name}");
							}
							else
							{
								MeasureProUtilities.InvokeUIAction(() => { MainWindowModel.MainWin.DeleteDROWindow(segment_name + " DRO"); }, true);

								if (type != InstrumentType.AutoDetect)
								{
									MPSettings.InstrumentsAdded.Remove(type);
								}

								if (supportingType != SupportingInstrumentType.AutoDetect)
								{
									MPSettings.SupportingInstrumentsAdded.Remove(supportingType);
								}

								SaveTreeDetails();

								DeleteInstrumentProjectFile(segment_name);
							}

							// Picks the first remaining instrument with a concrete InstrumentType
							// and an AutoDetect supporting type. If none matches, an empty name is
							// passed to SetInstrumentActive.
							string firstInstName = string.Empty;
							foreach(var inst in this.InstrumentsContainer.GetAllData())
							{
								if(inst.InstrumentType != InstrumentType.AutoDetect && inst.SupportingInstrumentType == SupportingInstrumentType.AutoDetect)
								{
									firstInstName = inst.DisplayName;
									break;
								}
							}

							TreeViewModel.SetInstrumentActive(firstInstName, true);

							DeleteCoordinateFrames(new List<string>() { segment_name + " Reference" });

							MeasureProUtilities.InvokeUIAction(() =>
							{
								DataModifiedTaskUpdateEvent?.Invoke(this, new DataModifiedTaskUpdateArgs(DataEditOperations.Delete, NodeType.InstrumentParentNode, segment_name, type));
							}, true);

							// For a combo, each member name in InstrumentTypesAndNamesInCombo has
							// its ribbon tab and DRO window removed. Any other instrument has only
							// its own ribbon tab removed here, since its DRO went above.
							if (type == InstrumentType.ComboLTLD)
							{
								InstrumentWrapper combo_instrument = instrument as InstrumentWrapper;
								if (combo_instrument != null)
								{
									foreach (string comboInts in combo_instrument.InstrumentTypesAndNamesInCombo.Values.ToList())
									{
										MeasureProUtilities.InvokeUIAction(() => 
										{
											MainWindowModel.MainWin.DeleteRibbonTab(comboInts);
											MainWindowModel.MainWin.DeleteDROWindow(comboInts + " DRO");
										});
									}
								}
							}
							else
							{
								MainWindowModel.MainWin.DeleteRibbonTab(segment_name);
							}

							VisualizeUtilities.DeleteSegments(all_instrument_names, HoopsSegmentKeyIdentifier.INSTRUMENTS);
							VisualizeUtilities.DeleteSegments(all_instrument_names, HoopsSegmentKeyIdentifier.FRAME);


							// The tree node is removed last, after the graphics and the event.
							DeleteTreeviewNode(segment_name);

						}
					}
				}
				stopwatch1.Stop();
				LogError.logger.Warn("Delete all took " + stopwatch1.ElapsedMilliseconds + " ms");
				MeasureProUtilities.ForceGarbageCollector();
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return retVal;
		}

		public void DeleteInstrumentUI(List<string> segment_names, bool ignore_connection = false)
		{
			// Only switches off the GUI entry for each named instrument's type; nothing is
			// deleted. Unknown names are ignored, and connected instruments are skipped unless
			// ignore_connection is true. The type is switched off even if other instruments of
			// that type remain.
			try
			{
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				foreach (string segment_name in segment_names)
				{
					Instrument instrument = GetInstrument(segment_name);
					if(instrument != null)
					{
						if(ignore_connection || !instrument.IsDeviceConnected)
						{
							MainWindowModel.UpdateInstrumentsGUI(instrument.InstrumentType, false);
						}
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Info("Exception Input Details: Names: " + segment_names.ToString2(","));
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

		}

		public MPError.ErrorCode RenameInstrument(string old_name, string new_name)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;

			try
			{
				if (InstrumentsContainer == null || !InstrumentsContainer.IsDataPresent(old_name))
				{
					LogError.logger.Warn("No Point Clouds available");
					return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
				}
				// The container performs the rename. A nonzero result means failure, and nothing
				// else is changed.
				if (InstrumentsContainer.Rename(old_name, new_name) != 0)
				{
					LogError.logger.Warn("Rename unsuccessful. old_name: " + old_name + ", new_name: " + new_name);
					return retVal;
				}
				// Only reached when Rename succeeded, so new_name is registered in the container.
				InstrumentsContainer.GetData(new_name).DisplayName = new_name;
				// The tree is saved right after the container rename, and again after the saved
				// file and the INSTRUMENTS graphic segment have been renamed.
				SaveTreeDetails();
				RenameInstrumentSavedFile(old_name, new_name);
				VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.INSTRUMENTS, old_name, new_name);
				SaveTreeDetails();
				LogError.logger.Warn("Rename Successful. old_name: " + old_name + ", new_name: " + new_name);
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Input Details: old_name: " + old_name + ", new_name: " + new_name);
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return retVal;
		}

		public Instrument GetInstrument(InstrumentType type, string ipAddress = "")
		{
			// Returns the first active instrument whose type matches and, when ipAddress is
			// non-empty, whose ConnectionIPAddress compares equal. An empty ipAddress matches any
			// address. Each top-level entry is checked before the members of a combo wrapper.
			try
			{
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return null;
				}
				foreach (Instrument inst in InstrumentsContainer.GetAllData())
				{
					if (inst.InstrumentType == type)
					{
						if (string.IsNullOrEmpty(ipAddress) || string.Compare(inst.ConnectionIPAddress, ipAddress) == 0)
						{
							if (inst.IsActiveInstrument)
							{
								return inst;
							}
						}
					}
					// A ComboLTLD entry is cast directly to InstrumentWrapper. If the cast fails,
					// the exception is caught and the method returns null.
					if (inst.InstrumentType == InstrumentType.ComboLTLD)
					{
						foreach (Instrument instrument in ((InstrumentWrapper)inst).Instrument.Values)
						{

							if (instrument.InstrumentType == type)
							{
								if (string.IsNullOrEmpty(ipAddress) || string.Compare(instrument.ConnectionIPAddress, ipAddress) == 0)
								{
									if (instrument.IsActiveInstrument)
									{
										return instrument;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString() + ", ipAddress: " + ipAddress);
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return null;
		}


		public Instrument GetInstrument(SupportingInstrumentType type, string ipAddress = "")
		{
			// Returns the first entry whose SupportingInstrumentType matches. ipAddress and
			// IsActiveInstrument are ignored here (ipAddress is only logged), and combo members
			// are not searched.
			try
			{
				if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
				{
					LogError.logger.Warn("No Instruments Added.");
					return null;
				}
				foreach (Instrument inst in InstrumentsContainer.GetAllData())
				{
					if (inst.SupportingInstrumentType == type)
					{
						return inst;
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Input Details: InstrumentType: " + type.ToString() + ", ipAddress: " + ipAddress);
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}

			return null;
		}

		#endregion
	}
}
