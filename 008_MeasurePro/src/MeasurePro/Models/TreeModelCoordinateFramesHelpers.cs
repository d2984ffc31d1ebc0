/*
 * Manages the tree model's coordinate frames: adding, loading from a project, editing, showing or
 * hiding, deleting, renaming, resizing and switching the active frame. Frames are kept in
 * CoordinateFramesContainer keyed by display name, and ActiveCoordinateFrame is shared state that
 * several methods set or clear. New frames pass through the string-returning
 * InsertCoordinateFrame, which takes the final name from the tree view on the UI thread, stores
 * and draws the frame, raises the added/deleted delegate and saves it. Activation changes go
 * through SetActiveCoordinateFrame, which deactivates the previous frame and then refreshes point
 * clouds and annotations via UpdateDataForNewActiveFrame. Most methods catch and log exceptions
 * instead of rethrowing, and return a failure code, an empty string or null.
 */
using System.Collections.Generic;
using MeasurePro;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using System.Linq;
using MeasurePro.Utilities;
using System;
using System.Windows;
using System.Windows.Threading;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.CommandManager;

namespace MeasurePro.Models
{
	public partial class TreeModel
	{
		/// <summary>
		/// Builds a frame from a raw transformation matrix. Unlike the CoordinateFrame overload, it
		/// refuses to add anything when the container is null or empty and returns
		/// MP_PROJECT_NOT_ENOUGH_DATA.
		/// </summary>
		public MPError.ErrorCode InsertCoordinateFrame(double[] transformationMatrix, AlignmentInfo alignmentInformation)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				// A null alignment info is replaced with defaults so the property reads below
				// cannot throw.
				if (alignmentInformation == null)
				{
					alignmentInformation = new AlignmentInfo();
				}
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					retVal = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
					LogError.logger.Error(retVal.ToEnumString<MPError.ErrorCode>());
					return retVal;
				}
				// Falls back to "Frame" when no alignment name is given; this is only the
				// requested name, since the tree view may hand back a different one.
				string displyName = string.IsNullOrEmpty(alignmentInformation.AlignmentName) ? "Frame" : alignmentInformation.AlignmentName;
				CoordinateFrame frame = new CoordinateFrame(transformationMatrix, displyName, alignmentInformation.MakeNewFrameActive);
				// An invalid matrix is rejected before any tree, container or scene change is
				// made.
				if (!frame.IsValid())
				{
					return MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX;
				}
				// The variable now holds the name actually assigned; "" means the inner insert
				// failed, reported here as MP_TASK_FAILED.
				displyName = InsertCoordinateFrame(frame);
				if (displyName == "")
				{
					return retVal;
				}
				if (alignmentInformation.AddToReport)
				{
					AddCoordinateFramesToReport(new List<string>() { displyName }, true);
				}
				// The final name is stored as the script variable "Frame Name"; the Frame3d
				// overload does not do this.
				MainWindowModel.ScriptHandle.StoreVariable("Frame Name", displyName);
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// Same flow as the matrix overload, but the frame is built from a Frame3d, the active flag
		/// is set after construction instead of through the constructor, and no script variable is
		/// stored.
		/// </summary>
		public MPError.ErrorCode InsertCoordinateFrame(Frame3d frame3d, AlignmentInfo alignmentInformation)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (alignmentInformation == null)
				{
					alignmentInformation = new AlignmentInfo();
				}
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					retVal = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
					LogError.logger.Error(retVal.ToEnumString<MPError.ErrorCode>());
					return retVal;
				}
				string displyName = string.IsNullOrEmpty(alignmentInformation.AlignmentName) ? "Frame" : alignmentInformation.AlignmentName;
				CoordinateFrame frame = new CoordinateFrame(frame3d, displyName);
				if (!frame.IsValid())
				{
					return MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX;
				}
				frame.IsThisActive = alignmentInformation.MakeNewFrameActive;
				displyName = InsertCoordinateFrame(frame);
				if (displyName == "")
				{
					return retVal;
				}
				if (alignmentInformation.AddToReport)
				{
					AddCoordinateFramesToReport(new List<string>() { displyName }, true);
				}
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// Core insertion used by both overloads. Returns the name the frame was stored under, or
		/// "" when the frame is null, invalid or an exception occurs.
		/// </summary>
		public string InsertCoordinateFrame(CoordinateFrame frame)
		{
			try
			{

				if (frame == null || !frame.IsValid())
				{
					return "";
				}
				// An empty container is replaced with a new one here, so this method, unlike the
				// overloads, can add the very first frame.
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
				}
				string frameName = frame.DisplayName;
				// The lambda overwrites the captured frameName with the name
				// TreeViewModel.AddFrame returns, and that name is then used as the container key,
				// the DisplayName and the name passed for activation.
				MeasureProUtilities.InvokeUIAction(new Action(() =>
				{
					frameName = TreeViewModel.AddFrame(frameName, frame.IsThisActive);
				}), true);
				// DisplayName is kept equal to the container key because lookups, activation and
				// deletion all go by name.
				frame.DisplayName = frameName;
				CoordinateFramesContainer.Add(frameName, frame);
				// Activation comes after Add because SetActiveCoordinateFrame looks the frame up
				// in the container; while a project is loading that call returns without doing
				// anything.
				if (frame.IsThisActive)
				{
					SetActiveCoordinateFrame(frameName);
				}
				VisualizeUtilities.AddFrame(frame);
				CoordinateFrameAddedDeletedArgs arg = new CoordinateFrameAddedDeletedArgs
				{
					FrameName = frame.DisplayName,
					AddedOrDeleted = true
				};
				// Subscribers learn of the new frame with AddedOrDeleted set to true.
				CoordinateFrameAddedDeletedDelegate?.Invoke(this, arg);
				LogError.logger.Info("Added new frame: " + frame?.ToString());
				SaveCoordinateDetails(frameName);
				SaveTreeDetails();
				return frameName;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return "";
			}
		}

		/// <summary>
		/// Adds a frame read from a project. Unlike InsertCoordinateFrame it skips validation, the
		/// tree view, the added event and saving, and sets ActiveCoordinateFrame directly rather
		/// than through SetActiveCoordinateFrame. A frame with a null or empty name is only logged.
		/// </summary>
		public void AddCoordinateFrameFromProject(CoordinateFrame frame)
		{
			try
			{
				if (CoordinateFramesContainer == null)
				{
					CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
				}
				if (!string.IsNullOrEmpty(frame.DisplayName))
				{
					CoordinateFramesContainer.Add(frame.DisplayName, frame);
					if (frame.IsThisActive)
					{
						ActiveCoordinateFrame = frame;
						MainWindowModel.ToolGrid.RotateAxisControlToActiveCoord();
					}
					// "World Frame" is drawn with AddOriginalFrame; every other name goes through
					// AddFrame.
					if (frame.DisplayName == "World Frame")
					{
						VisualizeUtilities.AddOriginalFrame(frame);
					}
					else
					{
						VisualizeUtilities.AddFrame(frame);
					}
				}
				else
				{
					LogError.logger.Warn("Tree could not add this coordinate frame. Frame name is null or empty.");
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// prevFrame is the state before the edit and frame the replacement; frame's DisplayName
		/// must already be a key in the container, so a name change has to go through
		/// RenameCoordinateFrame.
		/// </summary>
		public MPError.ErrorCode EditCoordinateFrame(CoordinateFrame prevFrame, CoordinateFrame frame, bool addToReport)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (frame == null || CoordinateFramesContainer == null || !CoordinateFramesContainer.IsDataPresent(frame.DisplayName))
				{
					return retVal;
				}
				if (!frame.IsValid())
				{
					return MPError.ErrorCode.MP_COORDINATE_FRAME_INVALID_TRANSFORMATION_MATRIX;
				}
				// The stored instance is replaced by the edited object before the active state is
				// compared.
				CoordinateFramesContainer.SetData(frame.DisplayName, frame);
				// Four cases: active before but not now makes "World Frame" active in tree and
				// model; inactive before but active now activates this frame; active in both
				// re-points ActiveCoordinateFrame; inactive in both changes nothing here.
				if (prevFrame.IsThisActive != frame.IsThisActive)
				{
					if (prevFrame.IsThisActive)
					{
						TreeViewModel.SetCoordinateFrameActive("World Frame");
						SetWorldFrameAsActiveFrame();
					}
					else
					{
						TreeViewModel.SetCoordinateFrameActive(frame.DisplayName);
						SetActiveCoordinateFrame(frame.DisplayName);
					}
				}
				else if (frame.IsThisActive)
				{
					// Needed because SetData swapped the instance; without it
					// ActiveCoordinateFrame would still refer to the old object and dependents
					// would not be refreshed.
					ActiveCoordinateFrame = frame;
					UpdateDataForNewActiveFrame();
				}
				VisualizeUtilities.UpdateFrame(frame);
				if (addToReport)
				{
					AddCoordinateFramesToReport(new List<string> { frame.DisplayName }, true);
				}
				LogError.logger.Info("Edited frame: " + frame);
				SaveCoordinateDetails(frame.DisplayName);
				SaveTreeDetails();
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// Names not in the container are skipped for the flag and the per-frame save, but the
		/// whole list is still passed to ShowOrHideFrameSegments. A null container throws, and the
		/// catch turns that into MP_TASK_FAILED.
		/// </summary>
		public MPError.ErrorCode ShowOrHideCoordinateFrames(bool showOrHide, List<string> names)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LogError.logger.Info("Input Details: " + "Names: " + names.ToString2<string>());
				foreach (var name in names)
				{
					if (CoordinateFramesContainer.IsDataPresent(name))
					{
						GetCoordinateFrame(name).IsVisible = showOrHide;
						SaveCoordinateDetails(name);
					}
				}
				VisualizeUtilities.ShowOrHideFrameSegments(names, showOrHide);
				SaveTreeDetails();
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Info("Exception Input Details: " + "Names: " + names.ToString2<string>());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// Removes frames from the model, their project files and the scene, but not their tree
		/// view nodes. "World Frame" is always skipped, and names not in the container are ignored.
		/// A null or empty list returns MP_INPUTS_SIZE_NOT_SAME.
		/// </summary>
		public MPError.ErrorCode DeleteCoordinateFrames(List<string> names)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			try
			{
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					LogError.logger.Error("No frames available.");
					return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
				}
				if (names == null || names.Count < 1)
				{
					LogError.logger.Error("Input is null or empty.");
					return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
				}
				LogError.logger.Info("Input Details: " + "Names: " + names.ToString2<string>());
				bool IsActiveFrameDeleted = false;
				foreach (var framename in names)
				{
					if (framename == "World Frame")
					{
						continue;
					}
					if (CoordinateFramesContainer.IsDataPresent(framename))
					{
						// Checked before removal; the flag is used after the loop to clear
						// ActiveCoordinateFrame, which is left null rather than switched to
						// another frame.
						if (ActiveCoordinateFrame?.DisplayName == framename)
						{
							IsActiveFrameDeleted = true;
						}
						// A non-zero result from Remove is only logged; the deleted event and
						// project file removal still run for that name.
						if (CoordinateFramesContainer.Remove(framename, false) != 0)
						{
							LogError.logger.Error("Frame Could not deleted. Name: " + framename);
						}
						CoordinateFrameAddedDeletedArgs arg = new CoordinateFrameAddedDeletedArgs
						{
							FrameName = framename,
							AddedOrDeleted = false
						};
						CoordinateFrameAddedDeletedDelegate?.Invoke(this, arg);
						DeleteCoordinateProjectFile(framename, "", update_last: false);
					}
				}
				// Scene segments are removed in one call for every requested name except "World
				// Frame", including names that were not in the container.
				VisualizeUtilities.DeleteSegments(names.Where(n => n != "World Frame").ToList(), HoopsSegmentKeyIdentifier.FRAME, false);
				if (IsActiveFrameDeleted)
				{
					ActiveCoordinateFrame = null;
				}
				SaveTreeDetails();
				return retVal;
			}
			catch (Exception ex)
			{
				LogError.logger.Info("Input Details: " + "Names: " + names.ToString2<string>());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return MPError.ErrorCode.MP_THREW_EXCEPTION;
			}
		}

		/// <summary>
		/// Same steps as DeleteCoordinateFrames, followed by removal of each tree view node.
		/// </summary>
		public MPError.ErrorCode DeleteCoordinateFramesAndNodes(List<string> names)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			try
			{
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					LogError.logger.Error("No frames available.");
					return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
				}
				if (names == null || names.Count < 1)
				{
					LogError.logger.Error("Input is null or empty.");
					return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
				}
				LogError.logger.Info("Input Details: " + "Names: " + names.ToString2<string>());
				bool IsActiveFrameDeleted = false;
				foreach (var framename in names)
				{
					if (framename == "World Frame")
					{
						continue;
					}
					if (CoordinateFramesContainer.IsDataPresent(framename))
					{
						if (ActiveCoordinateFrame?.DisplayName == framename)
						{
							IsActiveFrameDeleted = true;
						}
						if (CoordinateFramesContainer.Remove(framename, false) != 0)
						{
							LogError.logger.Error("Frame Could not deleted. Name: " + framename);
						}
						CoordinateFrameAddedDeletedArgs arg = new CoordinateFrameAddedDeletedArgs
						{
							FrameName = framename,
							AddedOrDeleted = false
						};
						CoordinateFrameAddedDeletedDelegate?.Invoke(this, arg);
						DeleteCoordinateProjectFile(framename, "", update_last: false);
					}
				}
				VisualizeUtilities.DeleteSegments(names.Where(n => n != "World Frame").ToList(), HoopsSegmentKeyIdentifier.FRAME, false);
				if (IsActiveFrameDeleted)
				{
					ActiveCoordinateFrame = null;
				}
				// Tree nodes are removed only after the model changes; on the first
				// DeleteTreeviewNode failure it returns MP_TASK_FAILED at once, with the frames
				// already removed and SaveTreeDetails not called.
				foreach (var item in names)
				{
					if (item == "World Frame")
					{
						continue;
					}
					if (!DeleteTreeviewNode(item))
					{
						return MPError.ErrorCode.MP_TASK_FAILED;
					}
				}
				SaveTreeDetails();
				return retVal;
			}
			catch (Exception ex)
			{
				LogError.logger.Info("Input Details: " + "Names: " + names.ToString2<string>());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return MPError.ErrorCode.MP_THREW_EXCEPTION;
			}
		}

		/// <summary>
		/// Makes the named frame the single active one. While ProjectLoadingInProgress is set it
		/// returns success without changing anything.
		/// </summary>
		public MPError.ErrorCode SetActiveCoordinateFrame(string coordinateFrameName)
		{
			if (ProjectLoadingInProgress)
			{
				return MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				LogError.logger.Info(nameof(coordinateFrameName) + ": " + coordinateFrameName);
				if (CoordinateFramesContainer == null ||
					CoordinateFramesContainer.Count < 1)
				{
					retVal = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
					LogError.logger.Error(retVal.ToEnumString<MPError.ErrorCode>());
					return retVal;
				}
				CoordinateFrame coordinateFrame = CoordinateFramesContainer.GetData(coordinateFrameName);
				if (coordinateFrame == null)
				{
					retVal = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
					LogError.logger.Error(retVal.ToEnumString<MPError.ErrorCode>());
					LogError.logger.Error(nameof(coordinateFrame) + ": " + coordinateFrame + " is null. Input position name: " + coordinateFrameName);
					return retVal;
				}
				// The previous active frame is cleared, redrawn and saved first, so only one frame
				// carries IsThisActive. Choosing the frame that is already active clears it and
				// then sets it again.
				if (ActiveCoordinateFrame != null)
				{
					ActiveCoordinateFrame.IsThisActive = false;
					VisualizeUtilities.UpdateFrame(ActiveCoordinateFrame);
					SaveCoordinateDetails(ActiveCoordinateFrame.DisplayName);
				}
				coordinateFrame.IsThisActive = true;
				ActiveCoordinateFrame = coordinateFrame;
				VisualizeUtilities.UpdateFrame(ActiveCoordinateFrame);
				UpdateDataForNewActiveFrame();
				SaveCoordinateDetails(coordinateFrameName);
				SaveTreeDetails();
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
				// The command manager is told of completion only on this path; the early returns
				// above skip CommandFinished.
				MeasureProCommandManager.CommandFinished("Set Active Frame", new object[] { coordinateFrameName }, retVal == MPError.ErrorCode.MP_TASK_SUCCESS);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// Refreshes everything that depends on the active frame: point cloud details, the
		/// annotations of features, point features and relationships, the axis control, and
		/// ActiveFrameChangedEvent. If ActiveCoordinateFrame is null, building the event args
		/// throws and the exception is only logged, so the event is not raised.
		/// </summary>
		private void UpdateDataForNewActiveFrame()
		{
			try
			{
				foreach (var item in PointCloudContainer.GetAllData())
				{
					item.ReupdatePointCloudDetailsIfUpdated();
				}
				List<IAnnotationable> annotations = new List<IAnnotationable>();
				annotations.AddRange(FeatureContainer.GetAllData());
				annotations.AddRange(PointFeatureContainer.GetAllData());
				annotations.AddRange(RelationshipContainer.GetAllData());
				foreach (var annot in annotations)
				{
					VisualizeUtilities.UpdateNewAnnotation(annot, false);
				}
				MainWindowModel.ToolGrid.RotateAxisControlToActiveCoord();
				ActiveFrameChangedArgs arg = new ActiveFrameChangedArgs
				{
					ActiveFrame = ActiveCoordinateFrame,
					FrameName = ActiveCoordinateFrame.DisplayName
				};
				ActiveFrameChangedEvent?.Invoke(this, arg);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Returns MP_TASK_STARTED whether or not "World Frame" exists, and ignores the result of
		/// SetActiveCoordinateFrame. CommandFinished is called here only when an exception is
		/// caught.
		/// </summary>
		public MPError.ErrorCode SetWorldFrameAsActiveFrame()
		{
			try
			{
				if (CoordinateFramesContainer == null)
				{
					CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
				}

				if (CoordinateFramesContainer.IsDataPresent("World Frame"))
				{
					SetActiveCoordinateFrame("World Frame");
				}
				return MPError.ErrorCode.MP_TASK_STARTED;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Set World Frame As Active Frame", false);
				return MPError.ErrorCode.MP_TASK_FAILED;
			}
		}

		/// <summary>
		/// Opens the FrameDetails dialog modally on the UI thread. An unknown name returns
		/// MP_INPUTS_INVALID_PARAMETER; a null container throws and ends as MP_TASK_FAILED.
		/// </summary>
		public MPError.ErrorCode DisplayCoordinateFrameDetails(string internalName)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (!CoordinateFramesContainer.IsDataPresent(internalName))
				{
					return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}
				var currentFrame = CoordinateFramesContainer.GetData(internalName);
				MeasureProUtilities.InvokeUIAction(new Action(() =>
				{
					FrameDetails window = new FrameDetails(currentFrame);
					window.SetAvailableFrames(GetAllCoordinateFrameNames());
					window.ShowDialog();
				}), true);
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// true multiplies FrameDisplaySize by Constants.FrameSizeMultiplier and false divides by
		/// it. Shrinking is refused only once the size is already below 1.0, so a size just above
		/// 1.0 can be divided one more time, ending under 1.0, after which further decreases are
		/// ignored.
		/// </summary>
		public void UpdateFrameSize(bool increase_decrease)
		{
			try
			{
				if (CoordinateFramesContainer == null)
				{
					LogError.logger.Warn("RenameFrame: Frames is empty");
				}
				if (increase_decrease)
				{
					VisualizeUtilities.FrameDisplaySize *= Constants.FrameSizeMultiplier;
				}
				else
				{
					if (VisualizeUtilities.FrameDisplaySize < 1.0f)
					{
						return;
					}
					VisualizeUtilities.FrameDisplaySize /= Constants.FrameSizeMultiplier;
				}
				foreach (var framename in CoordinateFramesContainer.GetAllData())
				{
					VisualizeUtilities.UpdateFrame(framename);
				}

				// Alignment frames held by device positions are redrawn too, so they follow the
				// new display size.
				foreach (var positions in DevicePositionsContainer.GetAllData())
				{
					VisualizeUtilities.UpdateAlignmentFrame(positions.FramesInThisPosition.Values.ToList());
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public CoordinateFrame GetActiveFrame()
		{
			return ActiveCoordinateFrame;
		}

		/// <summary>
		/// Returns null when the container is null or empty; otherwise whatever GetData returns for
		/// the name.
		/// </summary>
		public CoordinateFrame GetCoordinateFrame(string name)
		{
			if (CoordinateFramesContainer == null ||
				CoordinateFramesContainer.Count < 1)
			{
				return null;
			}
			return CoordinateFramesContainer.GetData(name);
		}

		/// <summary>
		/// Steps run in order: container key, DisplayName, reports, tree save, saved file, and
		/// scene segment. The tree view is not touched here. A null container or unknown old name
		/// returns MP_INPUTS_INVALID_PARAMETER.
		/// </summary>
		public MPError.ErrorCode RenameCoordinateFrame(string old_name, string new_name)
		{
			MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (CoordinateFramesContainer == null || !CoordinateFramesContainer.IsDataPresent(old_name))
				{
					LogError.logger.Error("RenameFrame: Frames is empty");
					return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}
				CoordinateFramesContainer.Rename(old_name, new_name);
				CoordinateFramesContainer.GetData(new_name).DisplayName = new_name;
				RenameItemInReports(typeof(CoordinateFrame), old_name, new_name);
				SaveTreeDetails();
				RenameCoordinateSavedFile(old_name, new_name);
				VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.FRAME, old_name, new_name, HoopsSegmentKeyIdentifier.NONE);
				retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return retVal;
		}

		/// <summary>
		/// The keys are the frames' display names; returns an empty list when there is no container
		/// and null on an exception.
		/// </summary>
		public List<string> GetAllCoordinateFrameNames()
		{
			try
			{
				if (CoordinateFramesContainer == null)
				{
					LogError.logger.Warn("No Frames available");
					return new List<string>();
				}
				return CoordinateFramesContainer.Keys.ToList();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Builds a new list: each point is wrapped in a new PointInPointCloud made from the input,
		/// and when existingCoord is given that new point is converted with the inverse of
		/// existingCoord's 4d matrix. Null pts gives an empty list, a null existingCoord gives
		/// unconverted copies, and an exception gives null.
		/// </summary>
		public List<PointInPointCloud> ConvertPtsInPCToOrigCoordNew(List<PointInPointCloud> pts, CoordinateFrame existingCoord)
		{
			try
			{
				List<PointInPointCloud> newPts = new List<PointInPointCloud>();
				if (pts != null)
				{
					foreach (var pt in pts)
					{
						PointInPointCloud point = new PointInPointCloud(pt);
						if (existingCoord != null)
						{
							point.ConvertToCoord(existingCoord.GetInverse4d());
						}
						newPts.Add(point);
					}
				}
				return newPts;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return null;
		}
	}
}
