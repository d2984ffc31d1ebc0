using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.MpRobotSimulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static MeasurePro.Views.ToolGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MeasurePro.Hoops
{
	/// <summary>
	/// All state here is static, so every window interaction shares one drag state, one selection
	/// dictionary and one set of highlight options.
	/// </summary>
	internal class VisualizeSelection
	{
		//selected point clouds

		public enum MOVING_AXIS
		{
			/// <summary>
			/// X, Y and Z drag the end effector along its own axis columns, and X_ROT, Y_ROT and
			/// Z_ROT turn it about them. NONE tells CalculateSimRobotMove to ignore the drag.
			/// </summary>
			X = 0,
			Y,
			Z,
			X_ROT,
			Y_ROT,
			Z_ROT,
			NONE
		}

		/// <summary>
		/// Robot segment name taken three levels above the picked handle geometry; only
		/// GetSelectedSimulation writes it.
		/// </summary>
		private static string MovingSimRobotName = null;
		/// <summary>
		/// Set by GetSelectedSimulation and read by CalculateSimRobotMove and
		/// GetEndEffectorWorldPoint, which branch on it for every drag step.
		/// </summary>
		private static MOVING_AXIS MovingSimRobotAxis;
		/// <summary>
		/// Window position of the previous drag event. Each move measures the mouse delta from it
		/// and then overwrites it, so consecutive drag steps chain together without overlap.
		/// </summary>
		private static HPS.Point preSimPoint;
		/// <summary>
		/// End-effector pose as 16 doubles. Entries 0-2, 4-6 and 8-10 are read as the X, Y and Z
		/// direction columns and 12-14 as the position. For translation drags it stays at the
		/// drag-start pose for the whole drag.
		/// </summary>
		private static double[] desiredPosition = new double[16];
		/// <summary>
		/// Sum of every step's projected drag since firstPosition was last true. Translations apply
		/// this total to the start pose, while rotation drags only display it.
		/// </summary>
		private static double accumulateMovement = 0;
		/// <summary>
		/// Current point-cloud selection, keyed by the name of the segment that directly owns the
		/// cloud's shell. Each value holds that shell and the set of selected vertex indices. The
		/// field is public, so callers outside the class read and share it.
		/// </summary>
		public static Dictionary<string, SelectedPointCloudDetails> selectedPC = new Dictionary<string, SelectedPointCloudDetails>();
		/// <summary>
		/// Serialises the picking entry points that take it, so two picks never walk selection
		/// results or change drag state at the same time.
		/// </summary>
		private static readonly object _object = new object();
		/// <summary>
		/// Samples per brush stamp outline; 32 points sit 2π/32 = 11.25 degrees apart around the
		/// ellipse.
		/// </summary>
		private static int iSep = 32;
		/// <summary>
		/// Filled once in the static constructor and passed to every highlight and unhighlight
		/// call. All selected vertices therefore share one style, and unhighlighting matches what
		/// highlighting drew.
		/// </summary>
		private static HPS.HighlightOptionsKit highlight_options;
		/// <summary>
        /// If we select a CAD simultaneously, when we rotate / pan/ zoom around.
        /// Considerably slow for huge models with many CAD features. So we record
        /// if previously we had shown CAD feature, keep track of it and show / remove accordingly
        /// </summary>
        public static string PreviouslyShownHoveredCADFeature = string.Empty;
		/// <summary>
		/// Creates a portfolio holding a named style whose vertex colour is the configured
		/// selection colour, then pushes that portfolio onto the canvas window so the style name in
		/// highlight_options resolves there. It reads HoopsSprocketControl.Canvas, so the canvas
		/// must already be in place the first time any member of this class is used.
		/// </summary>
		static VisualizeSelection()
		{
			var port = HPS.Database.CreatePortfolio();
			highlight_options = new HPS.HighlightOptionsKit();
			HPS.SegmentKey scenebuilder = HPS.Database.CreateRootSegment();
			// The style's source is a fresh root segment. Only its vertex colour is set, which is
			// the attribute point-cloud vertices show when highlighted with this style.
			port.DefineNamedStyle("myHighlightStyle", scenebuilder).GetSource().GetMaterialMappingControl().SetVertexColor(MeasureProSetting.MPSettings.VisualizeSettings.PointCloudSelectedHighlightColor.GetColorAsHoopsColorRGBAStruct());
			// Subentity highlighting lets single vertices of a shell be highlighted by index,
			// which the per-vertex Highlight calls further down rely on.
			highlight_options.SetStyleName("myHighlightStyle").SetOverlay(HPS.Drawing.Overlay.Default).SetSubentityHighlighting(true);
			HoopsSprocketControl.Canvas.GetWindowKey().GetPortfolioControl().Push(port);
		}		

		/// <summary>
		/// Press handler for robot dragging: picks at the mouse point and inspects only the first
		/// result. That result counts as a drag handle when the hit geometry's parent segment is
		/// named XDir, YDir, ZDir, XRot, YRot or ZRot and its grandparent is the end-effector
		/// segment; the robot name and axis are then stored. Any other first hit, an empty pick, or
		/// an exception while reading ancestors leaves the axis at NONE.
		/// </summary>
		public static void GetSelectedSimulation(HPS.Point mousePoint)
		{
			lock (_object)
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				// Stored before the pick, with z zeroed, so the first drag step measures from the
				// press position.
				preSimPoint = new HPS.Point(mousePoint.x, mousePoint.y, 0);
				HPS.SelectionResults results;
				hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
				HPS.SelectionResultsIterator iter = results.GetIterator();
				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					try
					{
						// All three ancestor levels (handle, end effector, robot) must exist
						// before their names are read.
						if (selectedKey.Up() != null && selectedKey.Up().Up() != null && selectedKey.Up().Up().Up() != null)
						{
							if (selectedKey.Up().Name() == "XDir" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.X;
								// The first matching handle wins; the axis and robot name stay set
								// until the next press.
								return;
							}
							if (selectedKey.Up().Name() == "YDir" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.Y;
								return;
							}
							if (selectedKey.Up().Name() == "ZDir" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.Z;
								return;
							}
							if (selectedKey.Up().Name() == "XRot" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.X_ROT;
								return;
							}
							if (selectedKey.Up().Name() == "YRot" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.Y_ROT;
								return;
							}
							if (selectedKey.Up().Name() == "ZRot" && selectedKey.Up().Up().Name() == MpRobotModel.robotEndEffectorName)
							{
								MovingSimRobotName = selectedKey.Up().Up().Up().Name();
								MovingSimRobotAxis = MOVING_AXIS.Z_ROT;
								return;
							}
						}
					}
					catch (Exception)
					{

					}

					// Reached when the first hit is not a handle or its ancestors could not be
					// read; later results are never tried.
					MovingSimRobotAxis = MOVING_AXIS.NONE;
					return;
				}
			}
			// Also reached when the pick returned nothing at all.
			MovingSimRobotAxis = MOVING_AXIS.NONE;
		}

		/// <summary>
		/// Applies one mouse-move step of a handle drag. The handle's axis is projected into the
		/// window, the mouse delta is projected onto it, and the result is converted back to world
		/// units. Translations add the accumulated distance to the drag-start pose, while rotations
		/// turn the current pose by this step only. The candidate pose goes to ReverseAnalysis, and
		/// joints are redrawn and the current matrix committed only if the solve succeeds. The
		/// method also fills the drag readout on the main window model.
		/// </summary>
		public static void CalculateSimRobotMove(HPS.Point mousePoint, MpRobotModel rbtModel, MainWindowM MainWinM, bool firstPosition)
		{
			if (MovingSimRobotAxis == MOVING_AXIS.NONE)
			{
				return;
			}
			HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
			// On the first move of a drag, the start pose is captured and the running total
			// restarts. Callers pass true on the first move of each drag so the offset does not
			// build on an older pose.
			if (firstPosition == true)
			{
				//read current
				desiredPosition = rbtModel.GetDesiredMatrix(6);
				accumulateMovement = 0;
			}

			if (MovingSimRobotAxis == MOVING_AXIS.X_ROT || MovingSimRobotAxis == MOVING_AXIS.Y_ROT || MovingSimRobotAxis == MOVING_AXIS.Z_ROT)
			{
				// Rotation steps re-read the model's desired matrix every time. Each increment
				// therefore turns whatever pose the model holds now, not the drag-start pose.
				desiredPosition = rbtModel.GetDesiredMatrix(6);
			}

			// get the endEffector display position
			int scale = 100;
			// The handle's far point lies scale = 100 world units from the effector origin. The
			// same scale later turns window distances back into world units.
			HPS.Point endEft;
			HPS.Point endDir;
			GetEndEffectorWorldPoint(desiredPosition, scale, out endEft, out endDir);
			HPS.Point endEftWin;
			HPS.Point endDirWin;
			// Both end points are projected into window-like coordinates so the handle can be
			// compared with the mouse motion.
			GetEndEffectorWindowPoint(endEft, endDir, out endEftWin, out endDirWin);

			// Mouse motion since the previous event, in the same window coordinates the pick used.
			HPS.Point2D mouseDir = new HPS.Point2D(mousePoint.x - preSimPoint.x, mousePoint.y - preSimPoint.y);
			HPS.Point2D realDir = new HPS.Point2D(endDirWin.x - endEftWin.x, endDirWin.y - endEftWin.y);
			// realDir becomes a unit vector, and its original length is how long 100 world units
			// of the handle look on screen. Example: a projected handle of (0.3, 0.4) has length
			// 0.5 and unit direction (0.6, 0.8).
			float realDirLen = (float)Math.Sqrt(Math.Pow(realDir.x, 2) + Math.Pow(realDir.y, 2));
			realDir.x = realDir.x / realDirLen;
			realDir.y = realDir.y / realDirLen;

			// Only the part of the mouse motion along the handle counts. Example: unit direction
			// (0.6, 0.8) and mouse delta (0.05, 0) give 0.03; divided by the length 0.5 and
			// multiplied by 100, that adds 6 world units to the total.
			float dotValue = mouseDir.x * realDir.x + mouseDir.y * realDir.y;
			accumulateMovement = accumulateMovement + (dotValue / realDirLen * scale);
			float moveScale = (float)accumulateMovement;
			// Rotation steps use only this step's amount, not the running total, because their
			// base pose is re-read on each call.
			if (MovingSimRobotAxis == MOVING_AXIS.X_ROT || MovingSimRobotAxis == MOVING_AXIS.Y_ROT || MovingSimRobotAxis == MOVING_AXIS.Z_ROT)
			{
				moveScale = (dotValue / realDirLen * scale);
			}

			// Edits go into a copy, so a failed solve leaves the drag-start pose in
			// desiredPosition untouched for the next step.
			double[] tmpDesPostion = (double[])desiredPosition.Clone();

            // Translation moves the position along the pose's own X column. Example: X column
            // (1,0,0), start position (500,0,300) and total 6 give (506,0,300).
            if (MovingSimRobotAxis == MOVING_AXIS.X)
            {
                tmpDesPostion[12] = tmpDesPostion[12] + (moveScale * tmpDesPostion[0]);
                tmpDesPostion[13] = tmpDesPostion[13] + (moveScale * tmpDesPostion[1]);
                tmpDesPostion[14] = tmpDesPostion[14] + (moveScale * tmpDesPostion[2]);

                // Shows the drag readout: the axis name, its display colour, and the total with
                // two decimals and a millimetre suffix.
                MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtSimMovVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtDragAxis = "X Axis";
                MainWinM.RbtDragColor = "Red";
                MainWinM.RbtDragDeviation = moveScale.ToString("F2") + " mm";
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Y)
            {
                // Y uses the second column, entries 4-6, and Z below uses entries 8-10. The
                // position entries 12-14 are the only ones a translation changes.
                tmpDesPostion[12] = tmpDesPostion[12] + (moveScale * tmpDesPostion[4]);
                tmpDesPostion[13] = tmpDesPostion[13] + (moveScale * tmpDesPostion[5]);
                tmpDesPostion[14] = tmpDesPostion[14] + (moveScale * tmpDesPostion[6]);

                MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtSimMovVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtDragAxis = "Y Axis";
                MainWinM.RbtDragColor = "Green";
                MainWinM.RbtDragDeviation = moveScale.ToString("F2") + " mm";
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Z)
            {
                tmpDesPostion[12] = tmpDesPostion[12] + (moveScale * tmpDesPostion[8]);
                tmpDesPostion[13] = tmpDesPostion[13] + (moveScale * tmpDesPostion[9]);
                tmpDesPostion[14] = tmpDesPostion[14] + (moveScale * tmpDesPostion[10]);

                MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtSimMovVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtDragAxis = "Z Axis";
                MainWinM.RbtDragColor = "Blue";
                MainWinM.RbtDragDeviation = moveScale.ToString("F2") + " mm";
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.X_ROT)
            {
                // Rotation steps are halved and then clamped to ±180 degrees. Example: a step of
                // 50 becomes 25 degrees, while a step of 500 becomes 250 and is clamped to 180.
                moveScale /= 2;
                if (moveScale > 180)
                {
                    moveScale = 180;
                }
                if (moveScale < -180)
                {
                    moveScale = -180;
                }

                double[] newVectorValue = new double[9];
				// X_ROT turns the frame about its own X column (entries 0-2); Y_ROT and Z_ROT
				// below pass the Y and Z columns as the axis.
				newVectorValue = CalculateNewDirection(moveScale, tmpDesPostion[0], tmpDesPostion[1], tmpDesPostion[2], tmpDesPostion);
				// The nine rotated values are written back column by column. Entries 12-14 are not
				// touched, so the effector turns in place about its own origin.
				tmpDesPostion[0] = newVectorValue[0];
				tmpDesPostion[1] = newVectorValue[1];
				tmpDesPostion[2] = newVectorValue[2];
				tmpDesPostion[4] = newVectorValue[3];
				tmpDesPostion[5] = newVectorValue[4];
				tmpDesPostion[6] = newVectorValue[5];
				tmpDesPostion[8] = newVectorValue[6];
				tmpDesPostion[9] = newVectorValue[7];
				tmpDesPostion[10] = newVectorValue[8];
				MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
				MainWinM.RbtSimRotVisibility = System.Windows.Visibility.Visible;
                MainWinM.RbtDragAxis = "X Rotation";
                MainWinM.RbtDragColor = "Red";
                // The readout shows the running total of unhalved, unclamped steps, not the angle
                // just applied.
                MainWinM.RbtDragDeviation = accumulateMovement.ToString("F2") + " Deg";
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Y_ROT)
            {
                moveScale /= 2;
                if (moveScale > 180)
                {
                    moveScale = 180;
                }
                if (moveScale < -180)
                {
                    moveScale = -180;
                }
                double[] newVectorValue = new double[9];
				newVectorValue = CalculateNewDirection(moveScale, tmpDesPostion[4], tmpDesPostion[5], tmpDesPostion[6], tmpDesPostion);
				tmpDesPostion[0] = newVectorValue[0];
				tmpDesPostion[1] = newVectorValue[1];
				tmpDesPostion[2] = newVectorValue[2];
				tmpDesPostion[4] = newVectorValue[3];
				tmpDesPostion[5] = newVectorValue[4];
				tmpDesPostion[6] = newVectorValue[5];
				tmpDesPostion[8] = newVectorValue[6];
				tmpDesPostion[9] = newVectorValue[7];
				tmpDesPostion[10] = newVectorValue[8];
				MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
				MainWinM.RbtSimRotVisibility = System.Windows.Visibility.Visible;
				MainWinM.RbtDragAxis = "Y Rotation";
                MainWinM.RbtDragColor = "Green";
                MainWinM.RbtDragDeviation = accumulateMovement.ToString("F2") + " Deg";
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Z_ROT)
            {
                moveScale /= 2;
                if (moveScale > 180)
                {
                    moveScale = 180;
                }
                if (moveScale < -180)
                {
                    moveScale = -180;
                }
                double[] newVectorValue = new double[9];
				newVectorValue = CalculateNewDirection(moveScale, tmpDesPostion[8], tmpDesPostion[9], tmpDesPostion[10], tmpDesPostion);
				tmpDesPostion[0] = newVectorValue[0];
				tmpDesPostion[1] = newVectorValue[1];
				tmpDesPostion[2] = newVectorValue[2];
				tmpDesPostion[4] = newVectorValue[3];
				tmpDesPostion[5] = newVectorValue[4];
				tmpDesPostion[6] = newVectorValue[5];
				tmpDesPostion[8] = newVectorValue[6];
				tmpDesPostion[9] = newVectorValue[7];
				tmpDesPostion[10] = newVectorValue[8];
				MainWinM.RbtDragVisibility = System.Windows.Visibility.Visible;
				MainWinM.RbtSimRotVisibility = System.Windows.Visibility.Visible;
				MainWinM.RbtDragAxis = "Z Rotation";
                MainWinM.RbtDragColor = "Blue";
                MainWinM.RbtDragDeviation = accumulateMovement.ToString("F2") + " Deg";
            }

            // The inverse solve decides whether the candidate pose is reachable; the robot frames
            // are redrawn whether or not it is.
            bool success = rbtModel.ReverseAnalysis(tmpDesPostion, rbtModel.robotName); //check it is valid ?
            rbtModel.ShowRobotFrames(rbtModel.robotName); //to show axis
            if (success)
            {
                // Each visual part is moved from its joint's current matrix to the new desired
                // one. The dictionary value is what GetCurrentMatrix and GetDesiredMatrix take to
                // name the joint.
                foreach (var partJoint in rbtModel.robotPartJoint)
                {
                    VisualizeUtilities.RotateDefinedModel(rbtModel.robotName, partJoint.Key,
                        rbtModel.GetCurrentMatrix(partJoint.Value), rbtModel.GetDesiredMatrix(partJoint.Value));
                }

                rbtModel.UpdateCurrentMatrix(); //if not reach the point, we should not change our current position
            }
            // Updated whether or not the solve succeeded, so the next step measures only new mouse
            // motion.
            preSimPoint = mousePoint;
        }

        /// <summary>
        /// Gives the effector origin and a second point scale units away, along the direction in
        /// which a drag is measured. Translations use the moving axis itself. Rotations use the
        /// difference of the other two axes, which is at right angles to the rotation axis when the
        /// columns are orthonormal: X_ROT uses Z − Y, Y_ROT uses X − Z, and Z_ROT uses Y − X.
        /// Example: an identity pose at the origin with X_ROT gives endDir (0, −100, 100). With
        /// NONE both points stay at zero.
        /// </summary>
        private static void GetEndEffectorWorldPoint(double[] matrix, int scale, out HPS.Point endEft, out HPS.Point endDir)
        {
            if (MovingSimRobotAxis == MOVING_AXIS.X)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)matrix[0],
                    (float)matrix[13] + scale * (float)matrix[1],
                    (float)matrix[14] + scale * (float)matrix[2]);
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Y)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)matrix[4],
                    (float)matrix[13] + scale * (float)matrix[5],
                    (float)matrix[14] + scale * (float)matrix[6]);
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Z)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)matrix[8],
                    (float)matrix[13] + scale * (float)matrix[9],
                    (float)matrix[14] + scale * (float)matrix[10]);
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.X_ROT)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)(matrix[8] - matrix[4]),
                    (float)matrix[13] + scale * (float)(matrix[9] - matrix[5]),
                    (float)matrix[14] + scale * (float)(matrix[10] - matrix[6]));
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Y_ROT)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)(matrix[0] - matrix[8]),
                    (float)matrix[13] + scale * (float)(matrix[1] - matrix[9]),
                    (float)matrix[14] + scale * (float)(matrix[2] - matrix[10]));
            }
            else if (MovingSimRobotAxis == MOVING_AXIS.Z_ROT)
            {
                endEft = new HPS.Point((float)matrix[12],
                    (float)matrix[13],
                    (float)matrix[14]);
                endDir = new HPS.Point((float)matrix[12] + scale * (float)(matrix[4] - matrix[0]),
                    (float)matrix[13] + scale * (float)(matrix[5] - matrix[1]),
                    (float)matrix[14] + scale * (float)(matrix[6] - matrix[2]));
            }
            else
            {
                endEft = new HPS.Point();
                endDir = new HPS.Point();
            }
        }

		/// <summary>
		/// Projects the two world points with the front view's camera. camVertical = view direction
		/// × up serves as the window x axis, and the up vector serves as y. Each offset from the
		/// camera is scaled by its depth along the view divided by the camera-to-target distance,
		/// then by 2 over the field width or height. The caller uses only the direction and length
		/// of the result. If anything throws, both outputs stay at zero.
		/// </summary>
		private static void GetEndEffectorWindowPoint(HPS.Point endEft, HPS.Point endDir, out HPS.Point endEftWin, out HPS.Point endDirWin)
		{
			endEftWin = new HPS.Point();
			endDirWin = new HPS.Point();
			try
			{
				HPS.SegmentKey fv = HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey();
				HPS.CameraKit camKit = new HPS.CameraKit();
				fv.ShowCamera(out camKit);
				HPS.Point camPosition = new HPS.Point();
				HPS.Point camTarget = new HPS.Point();
				HPS.Vector camGround = new HPS.Vector();
				camKit.ShowPosition(out camPosition);
				camKit.ShowTarget(out camTarget);
				camKit.ShowUpVector(out camGround);
				float width = 0;
				float height = 0;
				camKit.ShowField(out width, out height);
				//get vertical direction
				HPS.Vector camDir = new HPS.Vector(camTarget.x - camPosition.x, camTarget.y - camPosition.y, camTarget.z - camPosition.z);
				camDir.Normalize();
				HPS.Vector camVertical = camDir.Cross(camGround);
				//get view port near distance
				HPS.Vector pEftPos = new HPS.Vector(endEft.x - camPosition.x, endEft.y - camPosition.y, endEft.z - camPosition.z);
				HPS.Vector pEftDir = new HPS.Vector(endDir.x - camPosition.x, endDir.y - camPosition.y, endDir.z - camPosition.z);
				float worldNear = (float)Math.Sqrt(Math.Pow(camTarget.x - camPosition.x, 2) +
					Math.Pow(camTarget.y - camPosition.y, 2) + Math.Pow(camTarget.z - camPosition.z, 2));
				// Depth ratio: 1 for a point at the target's depth and 2 at twice that depth.
				// Example: a point 5 units along camVertical at target depth, with a field width
				// of 20, gives window x = 5 × 1 / 20 × 2 = 0.5.
				float eftNear = pEftPos.Dot(camDir) / worldNear;
				float dirNear = pEftDir.Dot(camDir) / worldNear;
				//get window postion from camera vertical direction
				float windowX1 = (pEftPos.Dot(camVertical) * eftNear / width) * 2;
				float windowY1 = (pEftPos.Dot(camGround) * eftNear / height) * 2;
				float windowX2 = (pEftDir.Dot(camVertical) * dirNear / width) * 2;
				float windowY2 = (pEftDir.Dot(camGround) * dirNear / height) * 2;
				endEftWin.x = windowX1;
				endEftWin.y = windowY1;
				endDirWin.x = windowX2;
				endDirWin.y = windowY2;
			}
			catch (Exception)
			{

			}
		}

        /// <summary>
        /// Rotates the frame's three direction columns by moveScale degrees about the axis (nx, ny,
        /// nz) and returns nine values in the order X column, Y column, Z column. m1 is the
        /// axis-angle (Rodrigues) rotation matrix for the angle −moveScale, which is a pure
        /// rotation only when the axis has unit length. Example: axis (0,0,1) and moveScale 90 give
        /// cos 0 and sin −1, so m1 has rows (0,1,0), (−1,0,0) and (0,0,1).
        /// </summary>
        private static double[] CalculateNewDirection(double moveScale, double nx, double ny, double nz, double[] M)
        {
            double[] retM = new double[] { M[0], M[1], M[2], M[4], M[5], M[6], M[8], M[9], M[10] };
            double angle = Math.Cos(-moveScale * Math.PI / 180);
            double sangle = Math.Sin(-moveScale * Math.PI / 180);
            double[] m1 =
                 {
                    nx * nx * (1 - angle) + angle, nx * ny * (1 - angle) - nz * sangle,nx * nz * (1 - angle) + ny * sangle,
                    nx * ny * (1 - angle) + nz * sangle, ny * ny * (1 - angle) + angle, ny*nz*(1-angle) - nx * sangle,
                    nx * nz * (1 - angle) - ny * sangle, ny * nz * (1 - angle) + nx * sangle, nz * nz * (1 - angle) + angle,
                };
            // How the flat nine-value arrays are read as rows or columns is defined by
            // MatrixMultiplication33; m1 is its left operand.
            retM = VisualizeGeometry.MatrixMultiplication33(m1, retM);
            return retM;


        }

		/// <summary>
		/// Brush selection. Each SelectionPosition is one stamp: an ellipse around (x, y) with
		/// radii xMultiplier and yMultiplier, sampled at iSep points. Stamps are merged into
		/// polygons, each polygon is picked in the window, and the hits go to SelectPointsBy2D or
		/// SelectPointsBy3D, which add to selectedPC and highlight. An empty SP list picks nothing.
		/// Exceptions are logged and not rethrown.
		/// </summary>
		public static void GetSelectedResults(List<SelectionPosition> SP, bool PointCloudSelectionModeOn)
		{
			HPS.SelectionResults results = null;
			try
			{
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					List<List<HPS.Point>> ptList = new List<List<HPS.Point>>();
					int idx = 0;
					for (int spIndex = 0; spIndex < SP.Count; spIndex++)
					{
						//approximate the brush circle with iSep points
						HPS.Point[] cirPts = new HPS.Point[iSep];
						for (int i = 0; i < iSep; i++)
						{
							// Example: centre (0.2, 0.1) with radii 0.05 puts sample 0 at (0.25,
							// 0.1) and sample 8, a quarter turn on, at (0.2, 0.15).
							cirPts[i].x = SP[spIndex].x + SP[spIndex].xMultiplier * (float)Math.Cos(2 * Math.PI / iSep * i);
							cirPts[i].y = SP[spIndex].y + SP[spIndex].yMultiplier * (float)Math.Sin(2 * Math.PI / iSep * i);
							cirPts[i].z = 0;
						}
						// The first stamp starts polygon 0, and each later stamp is merged into
						// the polygon at idx, the most recently started one.
						if (ptList.Count == 0)
						{
							ptList.Add(cirPts.ToList());
						}
						else
						{
							int ret = 1;
							try
							{
								ret = IntersectionInsert(ref ptList, idx, cirPts, SP[spIndex]);
							}
							catch (Exception ex)
							{
								LogError.logger.Error("Exception Message: " + ex.Message);
								LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
							}
							// A new polygon is started only when the merge does not report 1, for
							// instance when IntersectionInsert fails and returns −1. idx then
							// moves to the new polygon so later stamps merge into it.
							if (ret != 1)
							{
								ptList.Add(cirPts.ToList());
								idx++;
							}
						}
					}
					foreach (List<HPS.Point> polygon in ptList)
					{
						hoopsWindowKey.GetSelectionControl().SelectByPolygon(polygon.ToArray(), ref results);
						HPS.SelectionResultsIterator iter = results.GetIterator();
						// Surface-only picking is used only when the caller's mode flag is on and
						// the depth setting is SurfaceOnly2D. Otherwise every hit vertex through
						// the full depth is taken.
						if (PointCloudSelectionModeOn && MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.SurfaceOnly2D)
						{
							SelectPointsBy2D(iter, results);
						}
						else
						{
							SelectPointsBy3D(iter, results);
						}
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}

		/// <summary>
		/// Brush deselection: builds the same merged stamp polygons as GetSelectedResults, then
		/// removes the hit vertices from selectedPC and from the highlight through
		/// DeselectPointsBy2D or DeselectPointsBy3D, using the same mode test.
		/// </summary>
		public static void GetDeSelectedResults(List<SelectionPosition> SP, bool PointCloudSelectionModeOn)
		{
			HPS.SelectionResults results = null;
			try
			{
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					List<List<HPS.Point>> ptList = new List<List<HPS.Point>>();
					int idx = 0;
					for (int spIndex = 0; spIndex < SP.Count; spIndex++)
					{
						//approximate the brush circle with iSep points
						HPS.Point[] cirPts = new HPS.Point[iSep];
						for (int i = 0; i < iSep; i++)
						{
							cirPts[i].x = SP[spIndex].x + SP[spIndex].xMultiplier * (float)Math.Cos(2 * Math.PI / iSep * i);
							cirPts[i].y = SP[spIndex].y + SP[spIndex].yMultiplier * (float)Math.Sin(2 * Math.PI / iSep * i);
							cirPts[i].z = 0;
						}
						if (ptList.Count == 0)
						{
							ptList.Add(cirPts.ToList());
						}
						else
						{
							int ret = 1;
							try
							{
								ret = IntersectionInsert(ref ptList, idx, cirPts, SP[spIndex]);
							}
							catch (Exception ex)
							{
								LogError.logger.Error("Exception Message: " + ex.Message);
								LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
							}
							if (ret != 1)
							{
								ptList.Add(cirPts.ToList());
								idx++;
							}
						}
					}
					foreach (List<HPS.Point> polygon in ptList)
					{
						hoopsWindowKey.GetSelectionControl().SelectByPolygon(polygon.ToArray(), ref results);
						HPS.SelectionResultsIterator iter = results.GetIterator();
						if (PointCloudSelectionModeOn && MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.SurfaceOnly2D)
						{
							DeselectPointsBy2D(iter, results);
						}
						else
						{
							DeselectPointsBy3D(iter, results);
						}
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}

		/// <summary>
		/// Picks four window points with GetSingleSelectedPoint. Entries 0 and 1 become out_points,
		/// and entries 2 and 3 become out_points_remaining_edge, with the top-left and bottom-right
		/// variables reused for the last two picks. Whether each pick hit is not checked, so a miss
		/// contributes the zero point GetSingleSelectedPoint starts from. Fewer than four entries
		/// make the indexing throw, which is logged and returns false; out_points may already be
		/// filled by then.
		/// </summary>
		public static bool GetRectangleCoordinate(List<HPS.WindowPoint> pixel_start, out List<Point3D> out_points, out List<Point3D> out_points_remaining_edge)
		{
			HPS.Point cwr_point_top_left = new HPS.Point();
			HPS.Point cwr_point_bottom_right = new HPS.Point();
			HPS.RGBColor cwr_color_top_left = new HPS.RGBColor();
			HPS.RGBColor cwr_color_bottom_right = new HPS.RGBColor();
			out_points = null;
			out_points_remaining_edge = null;

			try
			{
				string segment_key_name_top_left;
				HPS.Vector point_normal_top_left;
				bool normal_avialable_top_left;

				VisualizeSelection.GetSingleSelectedPoint(
					 pixel_start[0].x,
					 pixel_start[0].y,
					 pixel_start[0].z,
					 out cwr_point_top_left,
					 out cwr_color_top_left,
					 out segment_key_name_top_left,
					 out point_normal_top_left,
					 out normal_avialable_top_left);


				HPS.Vector point_normal_bottom_right;
				bool normal_avialable_bottom_right;

				VisualizeSelection.GetSingleSelectedPoint(
					 pixel_start[1].x,
					 pixel_start[1].y,
					 pixel_start[1].z,
					 out cwr_point_bottom_right,
					 out cwr_color_bottom_right,
					 out segment_key_name_top_left,
					 out point_normal_bottom_right,
					 out normal_avialable_bottom_right);

				out_points = new List<Point3D>() {
					 new Point3D(cwr_point_top_left.x, cwr_point_top_left.y, cwr_point_top_left.z),
					 new Point3D(cwr_point_bottom_right.x, cwr_point_bottom_right.y, cwr_point_bottom_right.z)
				};

				HPS.Vector point_normal_bottom_left;
				bool normal_avialable_bottom_left;

				VisualizeSelection.GetSingleSelectedPoint(
					 pixel_start[2].x,
					 pixel_start[2].y,
					 pixel_start[2].z,
					 out cwr_point_top_left,
					 out cwr_color_top_left,
					 out segment_key_name_top_left,
					 out point_normal_bottom_left,
					 out normal_avialable_bottom_left);

				HPS.Vector point_normal_top_right;
				bool normal_avialable_top_right;

				VisualizeSelection.GetSingleSelectedPoint(
					 pixel_start[3].x,
					 pixel_start[3].y,
					 pixel_start[3].z,
					 out cwr_point_bottom_right,
					 out cwr_color_bottom_right,
					 out segment_key_name_top_left,
					 out point_normal_top_right,
					 out normal_avialable_top_right);

				out_points_remaining_edge = new List<Point3D>() {
					 new Point3D(cwr_point_top_left.x, cwr_point_top_left.y, cwr_point_top_left.z),
					 new Point3D(cwr_point_bottom_right.x, cwr_point_bottom_right.y, cwr_point_bottom_right.z)
				};

				return true;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}

		//GET SINGLE SELECTED POINT
		/*[return] : whether is success?
		 * [in]pixel_x : mouse clicked x
		 * [in]pixel_y : mouse clicked y
		 * [in]pixel_z : mouse clicked z
		 * 
		 * [out]point : return the selected point
		 * [out]point_color : return  the color of the point
		 * [out]segment_key_name : the segment key name of the selected point. 
		 * [out]point_normal : the normal of the vertex (3D Point Cloud). bool normal_avialable can verify if point normal is returned.
		 * [out]normal_avialable : whether return point normal is avalaible
		 */
		public static bool GetSingleSelectedPoint(
				  float pixel_x,
				  float pixel_y,
				  float pixel_z,
				  out HPS.Point point,
				  out HPS.RGBColor point_color,
				  out string segment_key_name,
				  out HPS.Vector point_normal,
				  out bool normal_avialable)
		{
			// Results are walked in order and the first usable hit wins. For a shell (or MSVC_Only
			// key), a vertex hit returns that vertex's position, colour and normal; otherwise a
			// face hit returns the exact hit position and the face's net normal. For a marker or
			// sphere, segment_key_name becomes the owner segment's name, and the vertex test is
			// tried first, then the hit position. Outputs start empty, so a miss returns false
			// with zero values.
			point = new HPS.Point();
			point_normal = new HPS.Vector();
			normal_avialable = false;
			segment_key_name = string.Empty;
			point_color = new HPS.RGBColor();

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey(); 
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectionResults results;
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(true);
				HPS.Point mousePointForPointSelection = new HPS.Point() { x = pixel_x, y = pixel_y, z = pixel_z };

				// Proximity 0.1 makes this pick looser than the 0.01 used by
				// GetSingleSelectedPointCAD. Subentity level makes items report individual
				// vertices and faces.
				okit.SetProximity(0.1f);
				okit.SetGranularity(HPS.Selection.Granularity.Detailed);
				okit.SetLevel(HPS.Selection.Level.Subentity);
				okit.SetSelectability(hoopsSelectablityKits);
				ulong num_selection = hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePointForPointSelection, okit, out results);

				bool is_success = false;

				if(num_selection > 0)
				{
					HPS.SelectionResultsIterator iter = results.GetIterator();
					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							// Rewritten for every item visited, so after a miss it holds the
							// grandparent name of the last item examined. A throw here is logged
							// and the item is still tested below.
							segment_key_name = selectedKey.Up().Up().Name();
							string nameKey = "";
							if(selectedKey is HPS.SegmentKey)
							{
								nameKey = (selectedKey as HPS.SegmentKey).Name();
							}

							Console.WriteLine("segment_key_name : " + segment_key_name + ", nameKey: " + nameKey);
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}

						//GetVertices() under HPS active only under MSVC compile
						if (selectedKey.Type() == HPS.Type.ShellKey ||
							 selectedKey.Type() == HPS.Type.MSVC_Only )
						{
							ulong[] verticesKeys = null;
							if (item.ShowVertices(ref verticesKeys)) //1.This is for point cloud, check if point cloud
							{
								HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
								// Only the first picked vertex is kept, so the point, colour and
								// normal arrays below each describe that one vertex.
								Array.Resize(ref verticesKeys, 1);

								HPS.Point[] points = null;
								shk.ShowPointsByList(verticesKeys, ref points);

								HPS.RGBColor[] colors = null;
								HPS.Material.Type[] types = null;
								HPS.RGBAColor[] rgbAColors = null;
								float[] floats = null;
								shk.ShowVertexColorsByList(verticesKeys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);
								HPS.Vector[] normals;
								bool[] b;
								shk.ShowVertexNormalsByList(verticesKeys, out b, out normals);

								if (points != null && points.Length > 0)
								{
									point = points[0];
									point_color = colors[0];
									is_success = true;

									if (normals != null && normals.Length > 0)
									{
										point_normal = normals[0];
										normal_avialable = true;
									}
									break;
								}
							}
							else if (item.ShowSelectionPosition(out HPS.WorldPoint worldPoint)) //mesh cloud
							{
								point = new HPS.Point(worldPoint.x, worldPoint.y, worldPoint.z);

								ulong[] faces;
								item.ShowFaces(out faces);
								HPS.Vector[] normals;
								((HPS.ShellKey)selectedKey).ShowNetFaceNormalsByList(faces, out normals);
								if (normals != null && normals.Length > 0)
								{
									point_normal = normals[0];
									normal_avialable = true;
								}


								is_success = true;
								break;
							}
						}
            //2.Applicable for point cloud with index (Point Cloud / CAD)
            if (selectedKey.Type() == HPS.Type.MarkerKey  ||
                    selectedKey.Type() == HPS.Type.SphereKey)
            {
                try
                {
                    HPS.SegmentKey owner = selectedKey.Owner();
                    if (owner != null)
                    {
                      string owner_name = owner.Name();
                      segment_key_name = owner_name;
                      ulong[] vertices_keys = null;
                      if (item.ShowVertices(ref vertices_keys)) //1.This is for point cloud, check if point cloud
                      {
                          HPS.ShellKey shk = (HPS.ShellKey)selectedKey;

                          Array.Resize(ref vertices_keys, 1);
                          HPS.Point[] points = null;
                          shk.ShowPointsByList(vertices_keys, ref points);

                          HPS.RGBColor[] colors = null;
                          HPS.Material.Type[] types = null;
                          HPS.RGBAColor[] rgbAColors = null;
                          float[] floats = null;
                          shk.ShowVertexColorsByList(vertices_keys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);
                          HPS.Vector[] normals;
                          bool[] b;
                          shk.ShowVertexNormalsByList(vertices_keys, out b, out normals);
                          if (points != null && points.Length > 0)
                          {
                              point = points[0];
                              point_color = colors[0];
                              is_success = true;
                              if (normals != null && normals.Length > 0)
                              {
                                  point_normal = normals[0];
                                  normal_avialable = true;
                              }
                              break;
                          }
                      }
                      // A sphere hit reports only the hit position; normal_avialable stays false.
                      if (item.ShowSelectionPosition(out HPS.WorldPoint worldPoint)) //sphere cloud for CAD
                      {
                          point = new HPS.Point(worldPoint.x, worldPoint.y, worldPoint.z);

                          ulong[] faces;
                          item.ShowFaces(out faces);
                          HPS.SphereKey sh = (HPS.SphereKey)selectedKey;
                          normal_avialable = false;
                          is_success = true;
                          break;
                      }
                    }
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
            }
						// Items that yield nothing move the iterator on, while a success leaves
						// through break with the outputs already set.
						iter.Next();
					}
				}
				return is_success;

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}



		// For selecting CAD singular point
		public static bool GetSingleSelectedPointCAD(
		  float pixel_x,
		  float pixel_y,
		  float pixel_z,
		  out HPS.Point point,
		  out HPS.RGBColor point_color,
		  out string segment_key_name,
		  out HPS.Vector point_normal,
		  out bool normal_avialable)
		{
			// Same shell handling as GetSingleSelectedPoint, but with a tighter proximity of 0.01
			// and no marker or sphere branch. Only shell vertices or shell faces can succeed.
			point = new HPS.Point();
			point_normal = new HPS.Vector();
			normal_avialable = false;
			segment_key_name = string.Empty;
			point_color = new HPS.RGBColor();

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectionResults results;
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(true);
				HPS.Point mousePointForPointSelection = new HPS.Point() { x = pixel_x, y = pixel_y, z = pixel_z };

				okit.SetProximity(0.01f);
				okit.SetGranularity(HPS.Selection.Granularity.Detailed);
				okit.SetLevel(HPS.Selection.Level.Subentity);
				okit.SetSelectability(hoopsSelectablityKits);
				ulong num_selection = hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePointForPointSelection, okit, out results);

				bool is_success = false;

				if (num_selection > 0)
				{
					HPS.SelectionResultsIterator iter = results.GetIterator();
					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);

						try
						{
							segment_key_name = selectedKey.Up().Up().Name();
							string nameKey = "";
							if (selectedKey is HPS.SegmentKey)
							{
								nameKey = (selectedKey as HPS.SegmentKey).Name();
							}

							Console.WriteLine("segment_key_name : " + segment_key_name + ", nameKey: " + nameKey);
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}


						//GetVertices() under HPS active only under MSVC compile
						if (selectedKey.Type() == HPS.Type.ShellKey ||
							 selectedKey.Type() == HPS.Type.MSVC_Only)
						{
							ulong[] verticesKeys = null;
							if (item.ShowVertices(ref verticesKeys))
							{
								HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
								Array.Resize(ref verticesKeys, 1);

								HPS.Point[] points = null;
								shk.ShowPointsByList(verticesKeys, ref points);

								HPS.RGBColor[] colors = null;
								HPS.Material.Type[] types = null;
								HPS.RGBAColor[] rgbAColors = null;
								float[] floats = null;
								shk.ShowVertexColorsByList(verticesKeys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);
								HPS.Vector[] normals;
								bool[] b;
								shk.ShowVertexNormalsByList(verticesKeys, out b, out normals);

								if (points != null && points.Length > 0)
								{
									point = points[0];
									point_color = colors[0];
									is_success = true;

									if (normals != null && normals.Length > 0)
									{
										point_normal = normals[0];
										normal_avialable = true;
									}
									break;
								}
							}
							else if (item.ShowSelectionPosition(out HPS.WorldPoint worldPoint))
							{
								point = new HPS.Point(worldPoint.x, worldPoint.y, worldPoint.z);

								ulong[] faces;
								item.ShowFaces(out faces);
								HPS.Vector[] normals;
								((HPS.ShellKey)selectedKey).ShowNetFaceNormalsByList(faces, out normals);
								if (normals != null && normals.Length > 0)
								{
									point_normal = normals[0];
									normal_avialable = true;
								}


								is_success = true;
								break;
							}
						}
						iter.Next();
					}
				}
				return is_success;

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		//GET SINGLE SELECTED POINT
		/*[return] : whether is success?
		 * [in]pixel_x : mouse clicked x
		 * [in]pixel_y : mouse clicked y
		 * [in]pixel_z : mouse clicked z
		 * 
		 * [out]point : return the selected point
		 * [out]point_color : return  the color of the point
		 * [out]segment_key_name : the segment key name of the selected point. 
		 * [out]point_normal : the normal of the vertex (3D Point Cloud). bool normal_avialable can verify if point normal is returned.
		 * [out]normal_avialable : whether return point normal is avalaible
		 * [out]selectedVertexIndex : the index of the selected vertex in the point cloud
		 */
		public static bool GetSingleSelectedPointVertexIndex(
				  float pixel_x,
				  float pixel_y,
				  float pixel_z,
				  out HPS.Point point,
				  out HPS.RGBColor point_color,
				  out string segment_key_name,
				  out HPS.Vector point_normal,
				  out bool normal_avialable,
				  out ulong selectedVertexIndex)
		{
			// Like GetSingleSelectedPoint, but it accepts only shells whose grandparent segment is
			// named POINT_CLOUD, and it also returns the picked vertex's index within the shell.
			// Here segment_key_name is the shell's parent segment, the cloud's own segment, and
			// the grandparent name serves only the POINT_CLOUD test.
			point = new HPS.Point();
			point_normal = new HPS.Vector();
			normal_avialable = false;
			segment_key_name = string.Empty;
			selectedVertexIndex = 0;
			point_color = new HPS.RGBColor();

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectionResults results;
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(true);
				HPS.Point mousePointForPointSelection = new HPS.Point() { x = pixel_x, y = pixel_y, z = pixel_z };

				okit.SetProximity(0.1f);
				okit.SetGranularity(HPS.Selection.Granularity.Detailed);
				okit.SetLevel(HPS.Selection.Level.Subentity);
				okit.SetSelectability(hoopsSelectablityKits);
				ulong num_selection = hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePointForPointSelection, okit, out results);

				bool is_success = false;

				if (num_selection > 0)
				{
					HPS.SelectionResultsIterator iter = results.GetIterator();
					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						string nameKey = "";
						item.ShowSelectedItem(out selectedKey);
						try
						{
							// If the grandparent name cannot be read, nameKey stays empty and the
							// POINT_CLOUD test below rejects the item.
							nameKey = selectedKey.Up().Up().Name();
							HPS.SegmentKey owner = selectedKey.Up();
							segment_key_name = owner.Name();
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}

						if (selectedKey.Type() == HPS.Type.ShellKey)
						{
							// Shells outside the POINT_CLOUD branch are skipped entirely, even
							// when they carry vertices.
							if (nameKey == HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
							{
								ulong[] verticesKeys = null;
								if (item.ShowVertices(ref verticesKeys))
								{
									HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
									Array.Resize(ref verticesKeys, 1);

									HPS.Point[] points = null;
									shk.ShowPointsByList(verticesKeys, ref points);

									HPS.RGBColor[] colors = null;
									HPS.Material.Type[] types = null;
									HPS.RGBAColor[] rgbAColors = null;
									float[] floats = null;
									shk.ShowVertexColorsByList(verticesKeys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);
									HPS.Vector[] normals;
									bool[] b;
									shk.ShowVertexNormalsByList(verticesKeys, out b, out normals);

									if (points != null && points.Length > 0)
									{
										point = points[0];
										// The kept vertex key is the point's index within the
										// shell. It is set only on this vertex path, so a face hit
										// below returns index 0.
										selectedVertexIndex = verticesKeys[0];
										point_color = colors[0];
										is_success = true;

										if (normals != null && normals.Length > 0)
										{
											point_normal = normals[0];
											normal_avialable = true;
										}
										break;
									}
								}
								else if (item.ShowSelectionPosition(out HPS.WorldPoint worldPoint))
								{
									point = new HPS.Point(worldPoint.x, worldPoint.y, worldPoint.z);

									ulong[] faces;
									item.ShowFaces(out faces);
									HPS.Vector[] normals;
									((HPS.ShellKey)selectedKey).ShowNetFaceNormalsByList(faces, out normals);
									if (normals != null && normals.Length > 0)
									{
										point_normal = normals[0];
										normal_avialable = true;
									}


									is_success = true;
									break;
								}
							}
						}
						iter.Next();
					}
				}
				return is_success;

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		/// <summary>
		/// This is the main method to get push pull. Works well for sketch on CAD.
		/// (not hovered CAD as hovered will be a segment key instead of a point)
		/// </summary>
		/// <param name="searchRadius">this result is in m</param>
		public static bool GetSingleSelectedPoint(Point3D input_point, out PointFeature corresponding_cad_point, out bool point_found, float searchRadius = 0.05f)
		{
			// Looks for a CAD surface point near a 3D position with a volume pick around it. The
			// pick is restricted to faces under the CAD_MODEL subsegment, with proximity sorting
			// and the visual algorithm. A hit with a vertex sets the return value to true and ends
			// the walk. A face hit returns at once with the hit position, plus the face normal
			// when one can be read, and with point_found true.
			ulong[] verticesKeys = null;
			HPS.Point[] points = null;
			HPS.RGBColor[] colors = null;
			HPS.Material.Type[] types = null;
			HPS.RGBAColor[] rgbAColors = null;
			float[] floats = null;
            corresponding_cad_point = null;
			point_found = false;
			bool is_success = false;
            try
            {
                HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
                HPS.SprocketPath sprocketCanvas = new HPS.SprocketPath(HoopsSprocketControl.Canvas);



                HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
                HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
                // Only faces are selectable, so edges, markers and lines near the point are
                // ignored.
                hoopsSelectablityKits.SetEverything(false);
                hoopsSelectablityKits.SetFaces(true);
                //It is best to select using volume instead of proxmity point to point,
                //as Picked point from other CAD point represenation (mesh) is off by a little and 
                //not registered otherwise

                okit.SetLevel(HPS.Selection.Level.Subentity)
                          .SetInternalLimit(1000)
                                 .SetRelatedLimit(100)
                                  .SetSorting(HPS.Selection.Sorting.Proximity)
                                   .SetSelectability(hoopsSelectablityKits)
                                   .SetAlgorithm(HPS.Selection.Algorithm.Visual)
                                   .SetScope(HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false));
				HPS.SelectionResults results = new HPS.SelectionResults();

                // The pick volume is the box that encloses a sphere of searchRadius around the
                // input point; a radius of 0.05 gives a cube 0.1 on a side.
                HPS.SimpleSphere simpleSphere = new HPS.SimpleSphere(new HPS.Point(
                    (float)input_point.X, (float)input_point.Y, (float)input_point.Z), searchRadius);

                HPS.SimpleCuboid simpleCuboid = new HPS.SimpleCuboid(simpleSphere);

                // Puts a temporary shell built from the search sphere under the root segment for the pick.
                HPS.SphereKit pt = new HPS.SphereKit();
                pt.SetCenter(input_point.ToHPSPoints).SetRadius(searchRadius);
                HPS.SegmentKey pick_pt_segment = HPS.Database.CreateRootSegment();
                HPS.SphereKey pick_pt_center_key = pick_pt_segment.InsertSphere(pt);
                HPS.ShellKey pick_pt_shell_key = HoopsSprocketControl.RootSegmentKey.InsertShellFromGeometry(pick_pt_center_key);

                hoopsWindowKey.GetSelectionControl().SelectByVolume(simpleCuboid, okit, out results);
                // Both temporary objects are removed right after the pick, before any result is
                // read.
                pick_pt_shell_key.Delete();
                pick_pt_segment.Delete();

				HPS.SelectionResultsIterator iter = results.GetIterator();
				List<PointFeature> corresponding_points = new List<PointFeature>();

				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();
					string name = string.Empty;

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					if (selectedKey.Type() == HPS.Type.MSVC_Only ||
							 selectedKey.Type() == HPS.Type.ShellKey)
                    {
						// Hits arrive in the order the proximity sorting set above gives them, so
						// the first shell item that yields a point ends the search.
						HPS.ShellKey shk = (HPS.ShellKey)selectedKey; 
						if (item.ShowVertices(ref verticesKeys))
						{
							Array.Resize(ref verticesKeys, 1);
							shk.ShowPointsByList(verticesKeys, ref points);

			
							shk.ShowVertexColorsByList(verticesKeys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);

							if (points != null && points.Length > 0)
							{
								corresponding_cad_point = new PointFeature(new Point3D(points[0].x, points[0].y, points[0].z));
								is_success = true;
								break;
							}
						}
						else if (item.ShowSelectionPosition(out HPS.WorldPoint point))
						{
							// The feature is first created without a normal, so a failure while
							// reading the face normal still leaves a usable point. A normal that
							// is found replaces it.
							corresponding_cad_point = new PointFeature(new Point3D(point));
							point_found = true;
							try
							{
								item.ShowFaces(out ulong[] faces);
								shk.ShowNetFaceNormalsByList(faces, out HPS.Vector[] normals);
								if (normals != null && normals.Length > 0)
								{
									var normal = normals[0];
									corresponding_cad_point = new PointFeature(new Point3D(point), new SpatialVector3d(normal));
								}
							}
							catch (Exception)
							{

							}
							// Returns right away, so later hits and the closest-point step below
							// are skipped on this path.
							return is_success;
						}
					}

					iter.Next();
				}
				corresponding_cad_point = input_point.ClosestPoint(corresponding_points);
				// point_found follows whether the feature returned by ClosestPoint has a centre.
				if(corresponding_cad_point.Center != null)
				{
					point_found = true;
				}
				return is_success;
			}
			catch(Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		/// <summary>
		/// Hitting an surface gives us more than one point. In actualy work, (look at CADQ) to
		/// decide what to do, in some cases we might need to highlight all the points.
		/// </summary>
		/// <param name="corresponding_cad_point">The range of points on a surface hit by a sphere</param>
		public static bool GetSingleSelectedPoint(Point3D input_point, out List<PointFeature> corresponding_cad_point, out bool point_found, float searchRadius = 0.05f)
		{
			// Collects one surface point with its normal for every CAD shell hit inside a cube of
			// half-width searchRadius around input_point. For each hit with a position, the first
			// picked face is located in the shell's face list, and that face's first vertex is
			// reported with the face normal, not the exact hit position. point_found is set as
			// soon as any hit has a position.
			corresponding_cad_point = new List<PointFeature>();
			point_found = false;
			bool is_success = false;


			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SprocketPath sprocketCanvas = new HPS.SprocketPath(HoopsSprocketControl.Canvas);



				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(false);
				hoopsSelectablityKits.SetFaces(true);
				//It is best to select using volume instead of proxmity point to point,
				//as Picked point from other CAD point represenation (mesh) is off by a little and 
				//not registered otherwise

				okit.SetLevel(HPS.Selection.Level.Subentity)
						  .SetInternalLimit(1000)
								 .SetRelatedLimit(100)
								  .SetSelectability(hoopsSelectablityKits)
								   .SetAlgorithm(HPS.Selection.Algorithm.Visual)
								   .SetScope(HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false));
				HPS.SelectionResults results = new HPS.SelectionResults();
				// The cube spans input ± searchRadius on every axis. For the point (1,2,3) and
				// radius 0.05 it runs from (0.95,1.95,2.95) to (1.05,2.05,3.05).
				HPS.SimpleCuboid simpleCuboid = new HPS.SimpleCuboid(
					new HPS.Point(
						-1 * searchRadius + input_point.ToHPSPoints.x,
						-1 * searchRadius + input_point.ToHPSPoints.y,
						-1 * searchRadius + input_point.ToHPSPoints.z
					),
					 new HPS.Point(
						searchRadius + input_point.ToHPSPoints.x,
						searchRadius + input_point.ToHPSPoints.y,
						searchRadius + input_point.ToHPSPoints.z
					)
				);

				hoopsWindowKey.GetSelectionControl().SelectByVolume(simpleCuboid, okit, out results);


				HPS.SelectionResultsIterator iter = results.GetIterator();
				List<PointFeature> outputPoints = new List<PointFeature>();
				int count = 0;
				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();
					string name = string.Empty;

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					if (selectedKey.Type() == HPS.Type.MSVC_Only ||
							 selectedKey.Type() == HPS.Type.ShellKey)
                    {
						HPS.ShellKey part = (HPS.ShellKey)selectedKey;
						if (item.ShowSelectionPosition(out HPS.WorldPoint point))
						{
							// point_found is set before the face lookup, so it is true even when
							// reading the face data then fails.
							try
							{
								point_found = true;
								item.ShowFaces(out ulong[] faces);
								part.ShowFacelist(out int[] kFacelistInt);
								part.ShowNetFaceNormalsByList(faces, out HPS.Vector[] normals);
								if (normals != null && normals.Length > 0)
								{
									//Calculate the surface normal with its corresponding point
									ulong face = faces[0];
									ulong idx = 0;
									//Go through the array to find the index that corresponds to a point
									//Structure of this array is as follows
									//{
									//   NumberOfVerticsOfFaceForTheFirstFace, Points Indices for the face (end of 1st face index)..... 
									//}
									while (idx < (ulong)kFacelistInt.Length)
									{
										// Skips whole faces until the wanted one is reached.
										// Example: face list {3,0,1,2, 4,2,3,4,5} and face 1. idx
										// moves from 0 by 3 + 1 to 4, face reaches 0, and the
										// first vertex index is the entry at 5, which is 2.
										if(face == 0)
										{
											break; //this is the one face
										}
										//We don't care about the first element, as the point index is kFacelistInt[idx+1]
										//idx points to the start of face index
										face = face - 1; //as the index starts at 0.
										idx = idx + (ulong)kFacelistInt[idx] + 1; //'+1' as we don't care about the first element in each row

									}

									// The face's first vertex stands in for the whole face; its
									// position plus the face normal define the reported point.
									int indexOfPoint = kFacelistInt[idx + 1];
									HPS.Point[] pointLocation = null;
									if (part.ShowPointsByList(new ulong[] { (ulong)indexOfPoint }, ref pointLocation) == true)
									{
										Point3D pointOn3dSurface = new Point3D(pointLocation[0]);
										SpatialVector3d surfaceNormal = new SpatialVector3d(normals[0]);
										Plane3d planeOn3dsurface = new Plane3d(pointOn3dSurface, surfaceNormal);

										point_found = true;
										corresponding_cad_point.Add(new PointFeature(pointOn3dSurface, surfaceNormal));
									}

								}
							}
							catch (Exception)
							{

							}
						}
					}
					iter.Next();
					count++;
				}
				return is_success;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		/// <summary>
		/// Clears selectedPC, then fills it with every vertex inside the box enclosing a sphere of
		/// radius around centrePoint. Vertices are taken only from shells whose parent segment name
		/// is in availablePointCloudName. The pick is scoped to the front view's segment, with very
		/// large internal and related limits so dense clouds are not cut short. Nothing is
		/// highlighted here. Returns true when at least one vertex was collected; exceptions are
		/// logged and give false.
		/// </summary>
		public static bool SelectPointCloudsFromFeatureDetails(Point3D centrePoint, double radius, List<string> availablePointCloudName, APIFeatureBase feature)
		{
			bool  isSucceed = false;
			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SprocketPath sprocketCanvas = new HPS.SprocketPath(HoopsSprocketControl.Canvas);

				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				okit.SetLevel(HPS.Selection.Level.Subentity)
						  .SetInternalLimit(1000000000)
								 .SetRelatedLimit(10000000000)
								 .SetScope(HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey());
				HPS.SelectionResults results = new HPS.SelectionResults();
				HPS.SimpleSphere simpleSphere = new HPS.SimpleSphere(new HPS.Point(
					(float)centrePoint.X, (float)centrePoint.Y, (float)centrePoint.Z), (float)radius);
				HPS.SimpleCuboid simpleCuboid = new HPS.SimpleCuboid(simpleSphere);
				hoopsWindowKey.GetSelectionControl().SelectByVolume(simpleCuboid, okit, out results);
				HPS.SelectionResultsIterator iter = results.GetIterator();
				// Clearing first makes this call replace any earlier selection instead of adding
				// to it.
				selectedPC.Clear();
				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();
					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						// The shell's parent segment names the cloud, matching the keys the other
						// selectors store in selectedPC.
						HPS.SegmentKey part = selectedKey.Up(); //this is the segment key. 
						ulong[] outVertices = null;
						// The vertex list of each hit item holds the cloud indices found inside
						// the volume.
						item.ShowVertices(ref outVertices);
						HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
						HPS.Point[] points = null;
						shk.ShowPointsByList(outVertices, ref points);
						string segmentKeyName = part.Name();
						//addition conditions	
						if (availablePointCloudName.Contains(segmentKeyName))
						{
							// A cloud hit by several items has its vertex sets merged, so each
							// index is stored only once.
							if (selectedPC.ContainsKey(part.Name()))
							{
								selectedPC[part.Name()].PointsIndices.UnionWith(new HashSet<ulong>(outVertices));
							}
							else
							{
								selectedPC.Add(part.Name(), new SelectedPointCloudDetails(shk, new HashSet<ulong>(outVertices)));
							}
						}
						else Utilities.ErrorHandle.LogError.logger.Debug(segmentKeyName + " is not a Point Cloud");
					}
					iter.Next();
				}
				if (selectedPC.Count > 0)
				{
					// Counts the stored indices across all clouds; an entry with no vertices does
					// not by itself count as success.
					int totalSelection = 0;
					foreach (KeyValuePair<string, SelectedPointCloudDetails> keyValue in selectedPC)
					{
						totalSelection += keyValue.Value.PointsIndices.Count;
					}
					if (totalSelection > 0)
					{
						isSucceed = true;
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

		/// <summary>
		/// Like SelectPointCloudsFromFeatureDetails, but it picks with a polygon made from the
		/// first four vertices of feature. feature must be a PolygonFeature with at least four
		/// vertices; otherwise the cast or the indexing throws and false is returned.
		/// </summary>
		public static bool SelectPointCloudsFromFeatureDetailsTest(APIFeatureBase feature, double radius, List<string> availablePointCloudName)
		{
			bool isSucceed = false;
			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				HPS.SprocketPath sprocketCanvas = new HPS.SprocketPath(HoopsSprocketControl.Canvas);

				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				okit.SetLevel(HPS.Selection.Level.Subentity)
						  .SetInternalLimit(1000000000)
								 .SetRelatedLimit(10000000000)
								 .SetScope(HoopsSprocketControl.Canvas.GetFrontView().GetSegmentKey());
				HPS.SelectionResults results = new HPS.SelectionResults();
				HPS.Point[] polygonPoints = new HPS.Point[] { (feature as PolygonFeature).Vertices[0].ToHPSPoints, (feature as PolygonFeature).Vertices[1].ToHPSPoints, (feature as PolygonFeature).Vertices[2].ToHPSPoints, (feature as PolygonFeature).Vertices[3].ToHPSPoints };
				hoopsWindowKey.GetSelectionControl().SelectByPolygon(polygonPoints, okit, out results);
				HPS.SelectionResultsIterator iter = results.GetIterator();
				selectedPC.Clear();
				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();
					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						HPS.SegmentKey segmentKeyOwnerPart = selectedKey.Up(); //this is a segmentKey Owner of the Shell
						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);
						HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
						HPS.Point[] points = null;
						shk.ShowPointsByList(outVertices, ref points);
						string segmentKeyName = segmentKeyOwnerPart.Name();
						//addition conditions	
						if (availablePointCloudName.Contains(segmentKeyName))
						{
							if (selectedPC.ContainsKey(segmentKeyOwnerPart.Name()))
							{
								selectedPC[segmentKeyOwnerPart.Name()].PointsIndices.UnionWith(new HashSet<ulong>(outVertices));
							}
							else
							{
								selectedPC.Add(segmentKeyOwnerPart.Name(), new SelectedPointCloudDetails(shk, new HashSet<ulong>(outVertices)));
							}
						}
						else Utilities.ErrorHandle.LogError.logger.Debug(segmentKeyName + " is not a Point Cloud");
					}
					iter.Next();
				}
				if (selectedPC.Count > 0)
				{
					int totalSelection = 0;
					foreach (KeyValuePair<string, SelectedPointCloudDetails> keyValue in selectedPC)
					{
						totalSelection += keyValue.Value.PointsIndices.Count;
					}
					if (totalSelection > 0)
					{
						isSucceed = true;
					}
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

		/// <summary>
		/// selecting points from Point cloud with some default parameters
		/// </summary>
		public static bool SelectPointsFromPC(HPS.Rectangle selectedRec)
		{
			// Rectangle selection: an analytic, subentity-level area pick, then SelectPointsBy3D
			// when the depth setting is FullDepth3D and SelectPointsBy2D for any other value.
			// Unlike the brush path, no mode flag is involved in this choice.
			bool isSucceed = false;

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();


				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				okit.SetAlgorithm(HPS.Selection.Algorithm.Analytic)
				.SetLevel(HPS.Selection.Level.Subentity);

				HPS.SelectionResults results;
				hoopsWindowKey.GetSelectionControl().SelectByArea(selectedRec, okit, out results);
				HPS.SelectionResultsIterator iter = results.GetIterator();

				if (MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.FullDepth3D)
                {
                     SelectPointsBy3D(iter, results);

                }
                else
                { 
                    SelectPointsBy2D(iter,results);
                }
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

        /// <summary>
        /// Rectangle deselection with the same pick and the same depth test, routed to
        /// DeselectPointsBy3D or DeselectPointsBy2D.
        /// </summary>
        public static bool DeSelectPointsFromPC(HPS.Rectangle selectedRec)
        {
            bool isSucceed = false;

            try
            {
                HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();


                HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
                okit.SetAlgorithm(HPS.Selection.Algorithm.Analytic)
                .SetLevel(HPS.Selection.Level.Subentity);

                HPS.SelectionResults results;
                hoopsWindowKey.GetSelectionControl().SelectByArea(selectedRec, okit, out results);
                HPS.SelectionResultsIterator iter = results.GetIterator();

                if (MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.FullDepth3D)
                {
                    DeselectPointsBy3D(iter, results);

                }
                else
                {
                    DeselectPointsBy2D(iter, results);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return isSucceed;
        }
        /// <summary>
        /// Polygon selection: the list is used as the window polygon of an analytic,
        /// subentity-level pick. The hits are then sent to the 3D or 2D selector by the same depth
        /// test as SelectPointsFromPC.
        /// </summary>
        public static bool SelectPointsByPolyFromPC(List<HPS.Point> pointArray)
		{
			bool isSucceed = false;

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();


				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				okit.SetAlgorithm(HPS.Selection.Algorithm.Analytic)
				.SetLevel(HPS.Selection.Level.Subentity);

				HPS.SelectionResults results;
				hoopsWindowKey.GetSelectionControl().SelectByPolygon(pointArray.ToArray(), okit, out results);
				HPS.SelectionResultsIterator iter = results.GetIterator();


				if (MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.FullDepth3D)
				{

					SelectPointsBy3D(iter, results);

				}
				else
				{
					SelectPointsBy2D(iter, results);
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

		/// <summary>
		/// Polygon deselection, mirroring SelectPointsByPolyFromPC but using the deselect helpers.
		/// </summary>
		public static bool DeSelectPointsByPolyFromPC(List<HPS.Point> pointArray)
        {
            bool isSucceed = false;

            try
            {
                HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();


                HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
                okit.SetAlgorithm(HPS.Selection.Algorithm.Analytic)
                .SetLevel(HPS.Selection.Level.Subentity);

                HPS.SelectionResults results;
                hoopsWindowKey.GetSelectionControl().SelectByPolygon(pointArray.ToArray(), okit, out results);
                HPS.SelectionResultsIterator iter = results.GetIterator();


                if (MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepth == PointCloudSelectionDepth.FullDepth3D)
                {

                    DeselectPointsBy3D(iter, results);

                }
                else
                {
                    DeselectPointsBy2D(iter, results);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return isSucceed;
        }


        /// <summary>
        /// Highlights or unhighlights the given vertex indices on the first shell found directly in
        /// POINT_CLOUD/pcName; the segments are looked up without being created. Returns false when
        /// that segment holds no shell. Only the highlight changes; selectedPC is not touched. On
        /// success the view is refreshed and the call is recorded with its arguments through
        /// CommandFinished.
        /// </summary>
        public static bool HighlightPointsFromPC(string pcName, ulong[] indices, bool highlightOrNot)
        {
            try
            {
                HPS.SegmentKey pointCloudSk = HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false).Subsegment(pcName, false);

                HPS.SearchResults results = null;
                // SegmentOnly keeps the search to this segment, so shells in its subsegments are
                // not considered.
                pointCloudSk.Find(new HPS.Search.Type[] { HPS.Search.Type.MeshData }, HPS.Search.Space.SegmentOnly, out results);
                HPS.SearchResultsIterator iter = results.GetIterator();
                HPS.ShellKey pointToHighlight = null;
                while (iter.IsValid() && pointToHighlight == null)
                {
                    HPS.Key selected = iter.GetItem();

                    if (selected.Type() == HPS.Type.ShellKey)
                    {
                        pointToHighlight = new HPS.ShellKey(selected);
                    }
                    iter.Next();
                }
                if (pointToHighlight == null)
                {
                    return false;
                }
                if (highlightOrNot)
                {
                    HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().Highlight(pointToHighlight, highlight_options, indices, new ulong[0], new ulong[0], new ulong[0]);
                }
                else
                {
                    HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().Unhighlight(pointToHighlight, highlight_options, indices, new ulong[0], new ulong[0], new ulong[0]);
                }
                VisualizeUtilities.RefreshHoopsView(); //for hoops to take
                MeasureProCommandManager.CommandFinished("Highlight Points in Pointcloud", new object[] { pcName, indices, highlightOrNot }, true);
                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }


        /// <summary>
        /// Marks named point features by setting their segment's marker colour to the selection
        /// colour, without using highlight_options. Each name is looked up under FEATURE_POINT
        /// without being created. One refresh and one command record cover the whole list.
        /// </summary>
        public static bool HighlightPointFeatures(List<string> pointNames)
		{
			try
			{
				foreach (string pointName in pointNames)
				{
					HPS.SegmentKey pointSk = HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString(), false).Down(pointName, false);
					pointSk.GetMaterialMappingControl().SetMarkerColor(MeasureProSetting.MPSettings.VisualizeSettings.PointCloudSelectedHighlightColor.GetColorAsHoopsColorRGBAStruct());
				} //for hoops to take
				VisualizeUtilities.RefreshHoopsView();
				MeasureProCommandManager.CommandFinished("Highlight Point Features", new object[] { pointNames }, true);
				return true;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Reverses HighlightPointFeatures by setting each point's marker colour back according to
		/// its nominal type. Nominal points get the nominal colour, and every other type gets the
		/// measured colour.
		/// </summary>
		public static bool UnhighlightPointFeatures(List<PointFeature> points)
		{
			try
			{
				foreach (PointFeature point in points)
				{
					HPS.SegmentKey pointSk = HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString(), false).Down(point.FeatureDetails.FeatureName, false);
					if(point.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
					{
						pointSk.GetMaterialMappingControl().SetMarkerColor(Constants.ColorNominal.GetColorAsHoopsColorRGBAStruct());
					}
					else
					{
						pointSk.GetMaterialMappingControl().SetMarkerColor(Constants.ColorMeasured.GetColorAsHoopsColorRGBAStruct());
					}
				} //for hoops to take
				VisualizeUtilities.RefreshHoopsView();
				MeasureProCommandManager.CommandFinished("Unhighlight Point Features", new object[] { points }, true);
				return true;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}


		/// <summary>
		/// Same walk as GetSingleSelectedPoint, applied to results the caller already has. The
		/// first shell item with a vertex gives that vertex's position and colour; otherwise its
		/// hit position is used. No normal is reported and no new pick is made.
		/// </summary>
		public static bool GetSingleSelectedPoint(HPS.SelectionResults selectionResults,out HPS.Point point,out  HPS.RGBColor point_color, out string segment_key_name)
        {
			point = new HPS.Point();
			segment_key_name = string.Empty;
			point_color = new HPS.RGBColor();

			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();

				bool is_success = false;
				HPS.SelectionResultsIterator iter = selectionResults.GetIterator();
				while (iter.IsValid())
				{
					HPS.SelectionItem item = iter.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);
					try
					{
						segment_key_name = selectedKey.Up().Up().Name();
					}
					catch (Exception e)
					{
						LogError.logger.Error("Exception Message: " + e.Message);
						LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
					}

					if (selectedKey.Type() == HPS.Type.ShellKey ||
						 selectedKey.Type() == HPS.Type.MSVC_Only)
					{
						ulong[] verticesKeys = null;
						if (item.ShowVertices(ref verticesKeys))
						{
							HPS.ShellKey shk = (HPS.ShellKey)selectedKey;
							Array.Resize(ref verticesKeys, 1);

							HPS.Point[] points = null;
							shk.ShowPointsByList(verticesKeys, ref points);

							HPS.RGBColor[] colors = null;
							HPS.Material.Type[] types = null;
							HPS.RGBAColor[] rgbAColors = null;
							float[] floats = null;
							shk.ShowVertexColorsByList(verticesKeys, HPS.Shell.Component.Vertices, ref types, ref colors, ref rgbAColors, ref floats);


							if (points != null && points.Length > 0)
							{
								point = points[0];
								point_color = colors[0];
								is_success = true;
								break;
							}
						}
						else if (item.ShowSelectionPosition(out HPS.WorldPoint worldPoint))
						{
							point = new HPS.Point(worldPoint.x, worldPoint.y, worldPoint.z);

							is_success = true;
							break;
						}
					}
					iter.Next();
				}
				return is_success;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		/// <summary>
		/// Returns the world hit position of the first result that has one, picked with proximity
		/// 0.05 and everything selectable. If the grandparent name of an item cannot be read, the
		/// method returns false at once without trying later items.
		/// </summary>
		public static bool Get3DPointFromCanvasCoordinate(HPS.Point cirPt, out Point3D point3D, out string segment_name)
		{
			//inialise the list of detected points
			point3D = new Point3D();
			bool isSucceed = false;
			segment_name = string.Empty;

			try
			{
				//Let's get current window key from the server
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				//Let's make our selection options
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectionResults results;
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(true);
				okit.SetProximity(0.05f);
				okit.SetGranularity(HPS.Selection.Granularity.Detailed);
				okit.SetLevel(HPS.Selection.Level.Subentity);
				okit.SetSelectability(hoopsSelectablityKits);
				ulong num_selection = hoopsWindowKey.GetSelectionControl().SelectByPoint(cirPt, okit, out results);

				//Let's see if we found something, and loop over the selected items
				if (num_selection > 0)
				{
					HPS.SelectionResultsIterator iter = results.GetIterator();
					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							segment_name = selectedKey.Up().Up().Name();
						}
						catch (Exception)
						{
							return isSucceed;
						}

						if (item.ShowSelectionPosition(out HPS.WorldPoint point))
						{
							point3D = new Point3D(point.x, point.y, point.z);
							isSucceed = true;
							break;
						}
						//try with the next key
						iter.Next();
					}
				}
				return isSucceed;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return isSucceed;
			}

		}

		/// <summary>
		/// Picks with proximity 0.05 and visits every result. segment_key_name ends as the
		/// grandparent name of the last item whose type is not None.
		/// </summary>
		public static bool GetSelectedPointSegmentName(float pixel_x, float pixel_y, float pixel_z,out string segment_key_name)
		{
			segment_key_name = string.Empty;

			try
			{
				//Let's get current window key from the server
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				//Let's make our selection options
				HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
				HPS.SelectionResults results;
				HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
				hoopsSelectablityKits.SetEverything(true);
				HPS.Point mousePointForPointSelection = new HPS.Point() { x = pixel_x, y = pixel_y, z = pixel_z };
				okit.SetProximity(0.05f);
				okit.SetGranularity(HPS.Selection.Granularity.Detailed);
				okit.SetLevel(HPS.Selection.Level.Subentity);
				okit.SetSelectability(hoopsSelectablityKits);
				ulong num_selection = hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePointForPointSelection, okit, out results);

				bool isSucceed = false;
				//Let's see if we found something, and loop over the selected items
				if (num_selection > 0)
				{
					HPS.SelectionResultsIterator iter = results.GetIterator();
					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);

						try
						{
							if (selectedKey.Type() != HPS.Type.None)
							{
								segment_key_name = selectedKey.Up().Up().Name();
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						iter.Next();
					}
				}
				return isSucceed;

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}
		//Select or deselect all the points in a segment.
		public static bool SelectAllPointsOfASegment(string segment_name,int count)
		{
			// Marks a whole cloud as selected. Its selectedPC entry is replaced by indices 0 to
			// count − 1 with no shell key stored (null), and the whole segment is highlighted.
			// count has to match the cloud's point count, because these indices stand for its
			// vertices. The view then fits the cloud.
			try
			{
				HPS.View frontView = HoopsSprocketControl.Canvas.GetFrontView();
				HPS.SegmentKey ps = HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString(), false).Subsegment(segment_name, false);
				//Highlight
				if (selectedPC.ContainsKey(segment_name))
				{
							selectedPC.Remove(segment_name);
				}
				ulong[] outVertices = new ulong[count];
				for (ulong pointIndex = 0; pointIndex < (ulong)count; pointIndex++)
				{
					outVertices[pointIndex] = pointIndex;
				}
				HashSet<ulong> changedPoints = new HashSet<ulong>(outVertices);
				selectedPC.Add(segment_name, new SelectedPointCloudDetails(null, changedPoints));

				// Highlighting the segment as a whole covers every vertex at once instead of
				// passing count separate indices.
				HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().Highlight(ps, highlight_options);
				HoopsSprocketControl.Canvas.GetFrontView().Update();
				HoopsSprocketControl.Canvas.GetFrontView().FitWorld(ps);
				MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", new object[] { segment_name }, true);
				return (true);
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false);
				return false;
			}
		}

		/// <summary>
		/// does the selection by considering all the points in 3D (Uses raw points)
		/// </summary>
		public static bool SelectPointsBy3D(HPS.SelectionResultsIterator srIterator, HPS.SelectionResults selectionResults)
		{
			// Full-depth selection. Every vertex returned for a shell whose grandparent segment is
			// named POINT_CLOUD is added to that cloud's entry in selectedPC, keyed by the shell's
			// parent segment name; the entry is created on first use. If anything was added, the
			// results set is highlighted in one call after the loop. The iterator is consumed, and
			// the method always returns true.
			bool isSucceed = true;

			try
            {
				bool is_pc_select = false;

				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					//if ownernam is not point cloud, then continue. ideally we should check with name of all
					// registered point clouds. 
					
                    if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 
						// Shells outside the point-cloud branch, such as CAD geometry, are skipped
						// without touching selectedPC.
						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}
                       
						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);

						// Items that report no vertices add nothing and do not count as a
						// point-cloud hit.
						if (outVertices.Length > 0)
						{
							HPS.ShellKey shk = (HPS.ShellKey)selectedKey; 
							if (selectedPC.ContainsKey(ss.Name()))
							{
								selectedPC[ss.Name()].PointsIndices.UnionWith(new HashSet<ulong>(outVertices));
							}
							else
							{
								selectedPC.Add(ss.Name(), new SelectedPointCloudDetails(shk, new HashSet<ulong>(outVertices)));
							}

							is_pc_select = true;
						}
					}

					srIterator.Next();
				}
				if (is_pc_select)
				{
					// Highlighting is done once for the whole results set after the loop, not per
					// cloud.
					hoopsWindowKey.GetHighlightControl().Highlight(selectionResults, highlight_options, false);
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		    return isSucceed;
		}

		/// <summary>
		/// does the selection by considering all the points in 2D 
		/// </summary>
		public static bool SelectPointsBy2D(HPS.SelectionResultsIterator srIterator, HPS.SelectionResults selectionResults)
		{
			// Surface-only selection in two passes over the same iterator. Pass one finds the
			// smallest distance of any hit point-cloud vertex from the plane through the camera
			// position, whose normal is the view direction; that is the vertex nearest the viewer.
			// Pass two keeps only vertices whose distance exceeds that minimum by less than the
			// configured threshold, highlights them shell by shell and adds them to selectedPC.
			// Always returns true.
			bool isSucceed = true;
			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();




                HPS.Point cam1 = new HPS.Point();
                // The camera comes from the canvas's attached layout's view. Its position and
                // target give the view direction used as the plane normal.
                HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView().GetSegmentKey().GetCameraControl().ShowPosition(ref cam1);
                HPS.Point cam2 = new HPS.Point();
                HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView().GetSegmentKey().GetCameraControl().ShowTarget(ref cam2);
                HPS.Vector direction = new HPS.Vector(cam2.x - cam1.x, cam2.y - cam1.y, cam2.z - cam1.z);
       
                HPS.Plane projectToPlane = new HPS.Plane(direction, cam1);

                // indicator marks that no distance has been seen yet, so the first vertex seeds
                // closestDistance instead of being compared with 0.
                double closestDistance=0.0;
                bool indicator = true;
				//First, get the distance of closet point to Viewplane
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					//if ownernam is not point cloud, then continue. ideally we should check with name of all
					// registered point clouds. 

					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						HPS.ShellKey shk = new HPS.ShellKey(selectedKey);
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 

						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}

						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);
                        HPS.Point [] selectedPoints = null;
                        shk.ShowPointsByList(outVertices, ref selectedPoints);
                        for (int i = 0; i< selectedPoints.Length; i++)
                        {
                           // Point-to-plane distance |ax + by + cz + d| / √(a² + b² + c²); the
                           // division makes it independent of the normal's length.
                           double tempDistance= Math.Abs(selectedPoints[i].x * projectToPlane.a + selectedPoints[i].y * projectToPlane.b + selectedPoints[i].z * projectToPlane.c + projectToPlane.d) / Math.Sqrt(projectToPlane.a * projectToPlane.a + projectToPlane.b * projectToPlane.b + projectToPlane.c * projectToPlane.c);
                            //Initialise
                            if (indicator || tempDistance<closestDistance)
                            {
                                closestDistance = tempDistance;
                                if (indicator)
                                {
                                    indicator = false;
                                }
                               
                            }
                        }
					}

					srIterator.Next();
				}

				// The threshold is measured from the nearest vertex. Example: with the nearest
				// vertex at 1000 and a threshold of 5, vertices closer than 1005 to the camera
				// plane are kept and the far side of the cloud is dropped.
				float range =(float) MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepthSurfaceDeptThreshold;
				//Second, my selection criteria is distance
				srIterator.Reset();
				// The iterator was reset, so the second pass sees the same items in the same order
				// as the first.
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						HPS.ShellKey shk = new HPS.ShellKey(selectedKey);
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 
						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}
						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);
						HPS.Point[] selectedPoints = null;
						shk.ShowPointsByList(outVertices, ref selectedPoints);
						List<ulong> selectedPointIndices = new List<ulong>();
						for (int i = 0; i < selectedPoints.Length; i++)
						{
                            //while converting from 2d to 3d points.
                            //Consider the closest distance from view projection plane as 0 and points which lies within the threshold margin is considered as undetected points
							double tempDistance = Math.Abs(selectedPoints[i].x * projectToPlane.a + selectedPoints[i].y * projectToPlane.b + selectedPoints[i].z * projectToPlane.c + projectToPlane.d) / Math.Sqrt(projectToPlane.a * projectToPlane.a + projectToPlane.b * projectToPlane.b + projectToPlane.c * projectToPlane.c);
							// outVertices[i] is the shell index of selectedPoints[i], since both
							// come from the same vertex list in the same order.
							if((tempDistance-closestDistance)< range)
							{
								selectedPointIndices.Add(outVertices[i]);
							
							}
						}
						if (selectedPointIndices.Count > 0)
						{

							// Only this shell's surface-near vertices are highlighted, one shell
							// at a time, then merged into that cloud's selection set.
							ulong[] indexesToHighlight = selectedPointIndices.ToArray();
                            //higlight
							hoopsWindowKey.GetHighlightControl().Highlight(shk, highlight_options, indexesToHighlight, new ulong[0], new ulong[0], new ulong[0], true);

		
							HPS.ShellKey hsk = (HPS.ShellKey)selectedKey;
	
							if (selectedPC.ContainsKey(ss.Name()))
							{
								selectedPC[ss.Name()].PointsIndices.UnionWith(new HashSet<ulong>(indexesToHighlight));
							}
							else
							{
								selectedPC.Add(ss.Name(), new SelectedPointCloudDetails(hsk, new HashSet<ulong>(indexesToHighlight)));
							}
						}
					}

					srIterator.Next();
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

		/// <summary>
		/// does the deselection by considering all the points in 3D (Uses raw points)
		/// </summary>
		public static bool DeselectPointsBy3D(HPS.SelectionResultsIterator srIterator, HPS.SelectionResults selectionResults)
		{
			// Full-depth deselection. Every vertex returned for a point-cloud shell is removed
			// from that cloud's set in selectedPC. Clouds with no entry are left alone, and
			// emptied sets stay in the dictionary. If any point-cloud vertices were hit, the whole
			// results set is unhighlighted once. Always returns true.
			bool isSucceed = true;


			try
			{
				bool is_pc_deselect = false;
				
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					//if ownernam is not point cloud, then continue. ideally we should check with name of all
					// registered point clouds. 

					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 


						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}

						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);

						if (outVertices.Length > 0)
						{
      
							if (selectedPC.ContainsKey(ss.Name()))
							{
								// ExceptWith ignores indices that were not selected, so
								// deselecting an unselected region leaves the set unchanged.
								selectedPC[ss.Name()].PointsIndices.ExceptWith(new HashSet<ulong>(outVertices));
							}
							is_pc_deselect = true;
						}
					}

					srIterator.Next();
				}
				if (is_pc_deselect)
				{
					hoopsWindowKey.GetHighlightControl().Unhighlight(selectionResults, highlight_options);
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}

		/// <summary>
		/// does the deselection by considering all the points in 2D 
		/// </summary>
		public static bool DeselectPointsBy2D(HPS.SelectionResultsIterator srIterator, HPS.SelectionResults selectionResults)
		{
			// Surface-only deselection using the same two-pass depth filter as SelectPointsBy2D.
			// The kept vertices are unhighlighted and removed only for clouds that already have an
			// entry in selectedPC.
			bool isSucceed = true;
			try
			{
				HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();




				HPS.Point cam1 = new HPS.Point();
				HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView().GetSegmentKey().GetCameraControl().ShowPosition(ref cam1);
				HPS.Point cam2 = new HPS.Point();
				HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView().GetSegmentKey().GetCameraControl().ShowTarget(ref cam2);
				HPS.Vector direction = new HPS.Vector(cam2.x - cam1.x, cam2.y - cam1.y, cam2.z - cam1.z);

				HPS.Plane projectToPlane = new HPS.Plane(direction, cam1);

				double closestDistance = 0.0;
				bool indicator = true;
				//First, get the distance of closet point to Viewplane
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					//if ownernam is not point cloud, then continue. ideally we should check with name of all
					// registered point clouds. 

					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						HPS.ShellKey shk = new HPS.ShellKey(selectedKey);
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 

						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}

						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);
						HPS.Point[] selectedPoints = null;
						shk.ShowPointsByList(outVertices, ref selectedPoints);
						for (int i = 0; i < selectedPoints.Length; i++)
						{
							double tempDistance = Math.Abs(selectedPoints[i].x * projectToPlane.a + selectedPoints[i].y * projectToPlane.b + selectedPoints[i].z * projectToPlane.c + projectToPlane.d) / Math.Sqrt(projectToPlane.a * projectToPlane.a + projectToPlane.b * projectToPlane.b + projectToPlane.c * projectToPlane.c);
							//Initialise
							if (indicator || tempDistance < closestDistance)
							{
								closestDistance = tempDistance;
								if (indicator)
								{
									indicator = false;
								}

							}
						}
					}

					srIterator.Next();
				}

				// Same threshold setting as the 2D selector, so a deselect stroke reaches the same
				// depth band a select stroke would.
				float range = (float)MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionDepthSurfaceDeptThreshold;
				//Second, my selection criteria is distance
				srIterator.Reset();
				while (srIterator.IsValid())
				{
					HPS.SelectionItem item = srIterator.GetItem();

					HPS.Key selectedKey;
					item.ShowSelectedItem(out selectedKey);


					if (selectedKey.Type() == HPS.Type.ShellKey)
					{
						HPS.ShellKey shk = new HPS.ShellKey(selectedKey);
						var ss = selectedKey.Up();
						string pointcloudName = ss.Name(); //ss is the segment key that contains a single segment 

						if (selectedKey.Up().Up().Name() != HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString())
						{
							srIterator.Next();
							continue;
						}

						ulong[] outVertices = null;
						item.ShowVertices(ref outVertices);
						HPS.Point[] selectedPoints = null;
						shk.ShowPointsByList(outVertices, ref selectedPoints);
						List<ulong> selectedPointIndices = new List<ulong>();
						for (int i = 0; i < selectedPoints.Length; i++)
						{
							//while converting from 2d to 3d points.
							//Consider the closest distance from view projection plane as 0 and points which lies within the threshold margin is considered as undetected points
							double tempDistance = Math.Abs(selectedPoints[i].x * projectToPlane.a + selectedPoints[i].y * projectToPlane.b + selectedPoints[i].z * projectToPlane.c + projectToPlane.d) / Math.Sqrt(projectToPlane.a * projectToPlane.a + projectToPlane.b * projectToPlane.b + projectToPlane.c * projectToPlane.c);
							if ((tempDistance - closestDistance) < range)
							{
								selectedPointIndices.Add(outVertices[i]);

							}
						}
						if (selectedPointIndices.Count > 0)
						{

							ulong[] indexesToHighlight = selectedPointIndices.ToArray();
						
							HPS.ShellKey hsk = (HPS.ShellKey)selectedKey;

							if (selectedPC.ContainsKey(ss.Name()))
							{
								// Unhighlighting and set removal happen together, keeping the
								// drawn highlight and selectedPC in step.
								hoopsWindowKey.GetHighlightControl().Unhighlight(shk, highlight_options, indexesToHighlight, new ulong[0], new ulong[0], new ulong[0]);
								selectedPC[ss.Name()].PointsIndices.ExceptWith(new HashSet<ulong>(indexesToHighlight));
							}
						}
					}

					srIterator.Next();
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return isSucceed;
		}


		/// <summary>
		/// Used to find if a point exists in a boundary stored as a list of  HPS.Points 
		/// </summary>
		private static int IntersectionInsert(ref List<List<HPS.Point>> ptList, int idx, HPS.Point[] cirPts, SelectionPosition cirCenter)
		{
			// Merges a brush stamp into polygon idx. The polygon is replaced in place by the
			// convex hull of its own points and the stamp's points, in window coordinates with z
			// set to 0, and 1 is returned. Because the result is convex, a curved stroke fills in
			// its inner side. Example: two overlapping circles become one capsule-shaped outline.
			// On an exception it logs and returns −1.
			try
			{
				int ret = 0;
				bool ptStart = false;
				bool cirStart = false;
				bool cirEnd = false;

				for (int i = 0; i < cirPts.Length; i++)
				{
					if (CheckPtinBoundary(ptList[idx].Count, ptList[idx].ToArray(), cirPts[i]) == true)
					{
						if (i == 0) { cirStart = true; }
						if (i == (cirPts.Length - 1)) { cirEnd = true; }

						if (ptStart == false)
						{
							ret++;
							ptStart = true;
						}
					}
					else
					{
						ptStart = false;
					}
				}
				if (cirStart && cirEnd) { ret--; }

				ret = 1;
				if (ret == 1)
				{
					//Inclusive. Returns lowestpoint,highest point, going counter clock wise
					List<System.Windows.Point> Arr = new List<System.Windows.Point>();
					foreach (HPS.Point pt in ptList[idx])
					{
						Arr.Add(new System.Windows.Point(pt.x, pt.y));
					}

					foreach (HPS.Point pt in cirPts)
					{
						Arr.Add(new System.Windows.Point(pt.x, pt.y));
					}


					// The hull is computed from a copy of Arr, and the old polygon is cleared only
					// after the hull is ready.
					var r = ComputeConvexHull(Arr);
					ptList[idx].Clear();
					foreach (System.Windows.Point pt in r)
					{
						ptList[idx].Add(new HPS.Point((float)pt.X, (float)pt.Y, 0));
					}

					ret = 1;
				}
				return ret;

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return -1;
			}

		}

		/// <summary>
		/// Even-odd ray test: a ray from checkPt towards +x is checked against each edge (i, j),
		/// and each crossing flips the result. The y-straddle test runs first, so the division
		/// never sees two equal y values. Example: square (0,0),(1,0),(1,1),(0,1) and point
		/// (0.5,0.5); only the edge at x = 1 is crossed to the right, so the result is true. ptNum
		/// must not exceed Bound's length.
		/// </summary>
		private static bool CheckPtinBoundary(int ptNum, HPS.Point[] Bound, HPS.Point checkPt)
		{
			try
			{
				bool result = false;
				int i, j;
				for (i = 0, j = ptNum - 1; i < ptNum; j = i++)
				{
					if ((Bound[i].y > checkPt.y) != (Bound[j].y > checkPt.y) &&
						checkPt.x < (Bound[j].x - Bound[i].x) * (checkPt.y - Bound[i].y) /
						 (Bound[j].y - Bound[i].y) + Bound[i].x)
					{

						result = !result;
					}
				}
				return result;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Get the convex hull shape.   Sorted in counter clock wise manner,starting with the lowest
		/// </summary>
		public static Loyc.Collections.IListSource<System.Windows.Point> ComputeConvexHull(List<System.Windows.Point> points,
			bool sortInPlace = false)
		{
			// Andrew's monotone chain over points sorted by X, then Y, walked from the largest
			// down. One deque holds both chains: the lower chain grows at the back (k points) and
			// the upper chain at the front (t points). A point making a non-strict turn is popped,
			// so collinear points are dropped. The first visited point is pushed once, and the
			// last visited ends up at both ends until one copy is removed.
			Loyc.Collections.DList<System.Windows.Point> hull = new Loyc.Collections.DList<System.Windows.Point>();

			try
			{
				// Sorting a copy by default leaves the caller's list order untouched.
				if (!sortInPlace)
					points = new List<System.Windows.Point>(points);

				// Ties on X are ordered by Y, so equal X values still give a total order for the
				// chains.
				points.Sort((a, b) => a.X != b.X ? (a.X > b.X ? 1 : -1) : a.Y.CompareTo(b.Y));

				// Andrew's monotone chain algorithm. 

				int k = 0;
				int t = 0;

				for (int i = (points.Count - 1); i >= 0; i--)
				{
					System.Windows.Point p = points[i];

					// Build lower hull 
					while (k >= 2 && System.Windows.Vector.CrossProduct(hull.Last - hull[hull.Count - 2], p - hull.Last) >= 0)
					{
						// Pops the back while the cross product of the last edge and the edge to p
						// is zero or positive; a zero also pops, which removes collinear points.
						hull.RemoveAt(hull.Count - 1);
						k--;
					}

					hull.PushLast(p);
					k++;

					// Build upper hull
					while (t >= 2 && System.Windows.Vector.CrossProduct(hull.First - hull[1], p - hull.First) <= 0)
					{
						// Mirror test at the front with the opposite sign, where zero or negative
						// pops.
						hull.RemoveAt(0);
						t--;
					}

					// The very first point is already in the deque from the lower-chain push, so
					// it is not pushed again; t still counts it.
					if (t != 0) hull.PushFirst(p);
					t++;
				}

				// The last point visited was pushed at both ends; one copy is dropped so it
				// appears only once.
				hull.RemoveAt(hull.Count - 1);


				return hull;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return hull;
			}

		}		

		////For feature identification from CAD and interaction
		public static int GetSelectedFeatures(HPS.Point mousePoint, TreeModel tree, API.Globals.ExtractFeaturesEnum featureType = API.Globals.ExtractFeaturesEnum.None)
		{
			//if -1 means nothing found
			//if 1 means continue
			//if 0 means stop
			int result = -1;
			// Click-to-extract: picks edges, vertices, lines and geometry near the mouse,
			// front-most first. For each hit it reads the grandparent segment name and an Id five
			// levels up. The first feature word found in the name (Circle, Sphere, Cylinder, Slot,
			// Rectangle, Cone, Plane, tested in that order) is added to the tree if featureType
			// names it or is All; featureType None falls back to the picker view model's type. A
			// tree result of 0 stops the walk and is returned. Otherwise the last add's result is
			// returned, or −1 if nothing was added.
			try
			{
				if(featureType == API.Globals.ExtractFeaturesEnum.None)
				{
					featureType = PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic;
				}
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
					hoopsSelectablityKits.SetEverything(false);
					hoopsSelectablityKits.SetEdges(true).SetVertices(true).SetLines(true).SetGeometry(true);
					okit.SetProximity(.05f);
					okit.SetLevel(HPS.Selection.Level.Entity);
					okit.SetSelectability(hoopsSelectablityKits);
					// ZSorting puts the hit nearest the viewer first, so when a result of 0 stops
					// the walk the front-most feature is the one added.
					okit.SetSorting(HPS.Selection.Sorting.ZSorting);
					HPS.SelectionResults results;
					hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							if(selectedKey.Up() != null && selectedKey.Up().Up() != null)
							{
								string name = selectedKey.Up().Up().Name();
								// A missing level here throws; the catch logs it and the walk
								// moves on to the next hit.
								string Id = selectedKey.Up().Up().Up().Up().Up().Name();
								if (name.Contains("Circle") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Circle || 
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddCircleFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Sphere") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Sphere ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddSphereFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Cylinder") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Cylinder ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddCylinderFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Slot") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Slot ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddSlotFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Rectangle") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Rectangle ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddPolygonFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Cone") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Cone ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddConeFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
								else if (name.Contains("Plane") &&
									(featureType == API.Globals.ExtractFeaturesEnum.Plane ||
									featureType == API.Globals.ExtractFeaturesEnum.All))
								{
									result = tree.AddPlaneFeatureFromCADNew(Id, name, check_hidden_before_add: false);
								}
							}
							// Only a result of 0 ends the walk early; any other result lets later
							// hits add their features too.
							if( result == 0)
							{
								return result;
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						//// skip to the next key
						iter.Next();
					}
					return result;
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return result;
			}
		}
		/// <summary>
		/// Gets the annotation selected on the view port
		/// </summary>
		/// <param name="mousePoint">x,y coordinates of point selected</param>
		public static HPS.SegmentKey GetSelectedAnnotation(HPS.Point mousePoint)
		{
			// Finds an annotation frame under the mouse. The hit must be a shell in a segment
			// named Rectangle, inside one named Annotation, whose owner carries the ANNOTATIONS
			// identifier name; that owning segment is returned. The pick uses proximity 0.30 with
			// only geometry selectable. Returns null when no result matches.
			try
			{
				lock (_object)
				{
					HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
					hoopsSelectablityKits.SetEverything(false);
					hoopsSelectablityKits.SetGeometry(true);
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					okit.SetProximity(.30f);
					okit.SetLevel(HPS.Selection.Level.Entity);
					okit.SetSelectability(hoopsSelectablityKits);
					HPS.SelectionResults results;
					HoopsSprocketControl.Canvas.GetWindowKey().GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							// HasOwner is checked before each step up the chain, so every name
							// test has a segment to read.
							if (selectedKey.Type() == HPS.Type.ShellKey && selectedKey.HasOwner() && selectedKey.Owner().Name() == "Rectangle"
								&& (selectedKey.Owner()).HasOwner() && (selectedKey.Owner()).Owner().Name() == "Annotation" &&
								(selectedKey.Owner()).Owner().HasOwner())
							{
								//if the direct parent is the annotation segment, return it
								if ((selectedKey.Owner()).Owner().Owner().Name() == HoopsSegmentKeyIdentifier.ANNOTATIONS.ToString())
								{
									return new HPS.SegmentKey((selectedKey.Owner()).Owner().Owner());
								}
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						//try with the next key
						iter.Next();
					}
				}

			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// To select a CAD model or instrument using the CAD selectionmode
		/// </summary>
		/// <returns>the name of the selected CAD model or instrument, empty if nothing was found</returns>
		public static string GetSelectedCAD(HPS.Point mousePoint, TreeModel tree, out HoopsSegmentKeyIdentifier hoopsSegmentKeyIdentifier)
		{
			// Segment-level pick of geometry, front-most first. For each hit it scans the hit's
			// key path for attribute-control keys and tests each owning segment's name, then tests
			// the hit key itself. A name found in tree.GetAllCADName returns as CAD_MODEL before
			// tree.GetAllInstrumentNames is checked for INSTRUMENTS. The first match returns its
			// name; otherwise the method returns an empty string with NONE.
			string selectedName = string.Empty;
			hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.NONE;
			try
			{
				lock (_object)
				{

					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
					hoopsSelectablityKits.SetEverything(false);
					hoopsSelectablityKits.SetGeometry(true);
					okit.SetProximity(.05f);
					okit.SetLevel(HPS.Selection.Level.Segment);
					okit.SetSelectability(hoopsSelectablityKits);
					okit.SetSorting(HPS.Selection.Sorting.ZSorting);
					HPS.SelectionResults results;
					hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();
						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							HPS.KeyPath keyPath;
							// The key path lists the keys the hit was reached through, so a CAD or
							// instrument segment above the hit can match.
							item.ShowPath(out keyPath);
							HPS.Key[] keys;
							keyPath.ShowKeys(out keys);
							int l = keys.Length;
							// A failure on a single key is ignored, so the rest of the path is
							// still scanned.
							foreach (HPS.Key k in keys)
							{
								try
								{
									if (k.Type() == HPS.Type.DrawingAttributeControl)
									{
										string name = k.Owner().Name();
										System.Console.WriteLine("namea: " + name);

										System.Collections.Generic.List<string> cadnames = tree.GetAllCADName();
										if (cadnames != null && cadnames.Contains(name))
										{
											hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.CAD_MODEL;
											return name;
										}
										System.Collections.Generic.List<string> instruments = tree.GetAllInstrumentNames();
										if (instruments != null && instruments.Contains(name))
										{
											hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.INSTRUMENTS;
											return name;
										}
									}
								}
								catch (Exception)
								{

								}
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						try
						{
							// Fallback when the path gave no match: the hit key itself is tested,
							// by its own name if it is a segment key or by its owner's name
							// otherwise.
							if (selectedKey.Type() == HPS.Type.DrawingAttributeControl)
							{
								HPS.SegmentKey selectedSegmentKey = selectedKey as HPS.SegmentKey;
								if (selectedSegmentKey != null)
								{
									string name = selectedSegmentKey.Name();
									System.Collections.Generic.List<string> cadnames = tree.GetAllCADName();
									if (cadnames != null && cadnames.Contains(name))
									{
										hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.CAD_MODEL;
										return name;
									}
									System.Collections.Generic.List<string> instruments = tree.GetAllInstrumentNames();
									if (instruments != null && instruments.Contains(name))
									{
										hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.INSTRUMENTS;
										return name;
									}
								}
								else
								{
									string name = selectedKey.Owner().Name();
									System.Console.WriteLine("namea 2: " + name);

									System.Collections.Generic.List<string> cadnames = tree.GetAllCADName();
									if (cadnames != null && cadnames.Contains(name))
									{
										hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.CAD_MODEL;
										return name;
									}
									System.Collections.Generic.List<string> instruments = tree.GetAllInstrumentNames();
									if (instruments != null && instruments.Contains(name))
									{
										hoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.INSTRUMENTS;
										return name;
									}
								}
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						//because it was not a valid selection, but something else. We skip to the next key
						iter.Next();
					}
					return selectedName;
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return selectedName;
			}
		}

		/// <summary>
		/// Right-click lookup: picks edges, vertices, lines, text, markers and faces within 0.3 and
		/// names the first suitable hit by its ancestor segments. The tests run in order:
		/// grandparent containing FEATURE_POINT, great-grandparent containing FEATURE, grandparent
		/// containing POINT_CLOUD, then RELATIONSHIP, then FEATURE. Returns null when nothing
		/// matches.
		/// </summary>
		public static FeatureSelectedOnVizEventArgs GetSelectedFeatureName(HPS.Point mousePoint)
		{
			FeatureSelectedOnVizEventArgs featureSelectedOnViz = null;
			try
			{
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
					hoopsSelectablityKits.SetEverything(false);
					hoopsSelectablityKits.SetEdges(true).SetVertices(true).SetLines(true).SetText(true).SetMarkers(true).SetVertices(true).SetFaces(true);
					okit.SetProximity(.3f);
					okit.SetLevel(HPS.Selection.Level.Entity);
					okit.SetSelectability(hoopsSelectablityKits);
					HPS.SelectionResults results;
					hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{
							if (selectedKey.Up() != null)
							{
								FeatureSelectedOnVizEventArgs fs = new FeatureSelectedOnVizEventArgs();

								string name = selectedKey.Up().Up().Name();
								// FEATURE_POINT is tested before the plain FEATURE checks because
								// that name also contains FEATURE. For a point, the display name
								// is the point's own segment name.
								if (name.Contains(HoopsSegmentKeyIdentifier.FEATURE_POINT.ToString()))
								{
									fs.DisplayName = selectedKey.Up().Name();
									fs.FeatureType = FeatureType.Point;
									fs.VizClickIdentifier = VizClickIdentifier.RightClick;
									return fs;
								}
								else if (selectedKey.Up().Up().Up().Name().Contains("FEATURE"))
								{
									// Here the feature sits one level deeper, so its grandparent
									// name is shown and the great-grandparent name is converted to
									// the segment identifier.
									fs.DisplayName = name;
									fs.VizClickIdentifier = VizClickIdentifier.RightClick;
									fs.HoopsSegmentKeyIdentifier = MeasureProUtilities.ToEnumByName<HoopsSegmentKeyIdentifier>(selectedKey.Up().Up().Up().Name());
									return fs;
								}
								else if (name.Contains("POINT_CLOUD"))
								{
									fs.DisplayName = selectedKey.Up().Name();
									fs.VizClickIdentifier = VizClickIdentifier.RightClick;
									fs.HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.POINT_CLOUD;
									return fs;
								}
								else if (name.Contains("RELATIONSHIP"))
								{
									fs.DisplayName = selectedKey.Up().Name();
									fs.VizClickIdentifier = VizClickIdentifier.RightClick;
									fs.HoopsSegmentKeyIdentifier = HoopsSegmentKeyIdentifier.RELATIONSHIPS;
									return fs;
								}
								else if (name.Contains("FEATURE"))
								{
									fs.DisplayName = selectedKey.Up().Name();
									fs.VizClickIdentifier = VizClickIdentifier.RightClick;
									fs.HoopsSegmentKeyIdentifier = MeasureProUtilities.ToEnumByName<HoopsSegmentKeyIdentifier>(name);
									return fs;
								}
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						//try with the next key
						iter.Next();
					}
					return featureSelectedOnViz;
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return featureSelectedOnViz;
			}
		}

		/// <summary>
		/// Picks at segment level and, for each hit, climbs from its parent segment to the first
		/// segment with a non-empty name.
		/// </summary>
		public static string GetHighlightedCADName(HPS.Point mousePoint, TreeModel tree)
		{
			string selectedName = string.Empty;
			try
			{
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					okit.SetProximity(.3f);
					okit.SetLevel(HPS.Selection.Level.Segment);
					HPS.SelectionResults results;
					hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();

						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						HPS.SegmentKey owner_ss = selectedKey.Up();
						string owner_ss_name = string.Empty;
						try
						{
							while (string.IsNullOrEmpty(owner_ss_name))
							{
								owner_ss_name = owner_ss.Name();
								owner_ss = owner_ss.Up();
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						iter.Next();
					}
					return selectedName;
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return selectedName;
			}
		}

		/// <summary>
		/// Hover preview of CAD features: picks edges and vertices within 0.3 and looks only at
		/// sphere, circle and marker keys. Their grandparent name is compared with
		/// PreviouslyShownHoveredCADFeature, and the same name returns −1 at once, so nothing is
		/// redrawn while the mouse stays on one feature. A new name is recorded and, for Circle,
		/// Sphere or Cylinder names, shown through tree.ShowHoveredCADFeatures with the Id from
		/// five levels up.
		/// </summary>
		public static int DisplayHoveredFeatures(HPS.Point mousePoint, TreeModel tree)
		{
			//if -1 means nothing found
			//if 1 means continue
			//if 0 means stop
			int result = -1;
			try
			{
				lock (_object)
				{
					HPS.WindowKey hoopsWindowKey = HoopsSprocketControl.Canvas.GetWindowKey();
					HPS.SelectionOptionsKit okit = new HPS.SelectionOptionsKit();
					HPS.SelectabilityKit hoopsSelectablityKits = new HPS.SelectabilityKit();
					hoopsSelectablityKits.SetEverything(false);
					hoopsSelectablityKits.SetEdges(true).SetVertices(true);
					okit.SetProximity(.3f);
					okit.SetLevel(HPS.Selection.Level.Entity);
					okit.SetSelectability(hoopsSelectablityKits);
					HPS.SelectionResults results;
					hoopsWindowKey.GetSelectionControl().SelectByPoint(mousePoint, okit, out results);
					HPS.SelectionResultsIterator iter = results.GetIterator();

					while (iter.IsValid())
					{
						HPS.SelectionItem item = iter.GetItem();
						HPS.Key selectedKey;
						item.ShowSelectedItem(out selectedKey);
						try
						{

							if (selectedKey.Up() != null && selectedKey.Up().Up() != null)
							{
								if (selectedKey.Type() == HPS.Type.SphereKey || selectedKey.Type() == HPS.Type.CircleKey || selectedKey.Type() == HPS.Type.MarkerKey)
								{
									string selectedKeyName = selectedKey.Up().Up().Name();
									if(PreviouslyShownHoveredCADFeature == selectedKeyName)
									{
										return -1; //already previously found
									}
									else
									{
										PreviouslyShownHoveredCADFeature = selectedKeyName;
									}
									// Id is read five levels above the hit, the same depth
									// GetSelectedFeatures uses.
									string Id = selectedKey.Up().Up().Up().Up().Up().Name();
									API.Globals.ExtractFeaturesEnum featureName = API.Globals.ExtractFeaturesEnum.None;
									if (selectedKeyName.Contains("Circle"))
									{									
										featureName = API.Globals.ExtractFeaturesEnum.Circle;
										tree.ShowHoveredCADFeatures(featureName, selectedKeyName, true, Id);

									}
									else if (selectedKeyName.Contains("Sphere"))
									{
										featureName = API.Globals.ExtractFeaturesEnum.Sphere;
										tree.ShowHoveredCADFeatures(featureName, selectedKeyName, true, Id);

									}
									else if (selectedKeyName.Contains("Cylinder"))
									{
										featureName = API.Globals.ExtractFeaturesEnum.Cylinder;
										tree.ShowHoveredCADFeatures(featureName, selectedKeyName, true, Id);

									} 
									else
									{
										// Reached for a name containing none of the three words.
										// The record was just set to that name, so a non-empty
										// name clears it again and ShowHoveredCADFeatures is
										// called with false and type None.
										if(PreviouslyShownHoveredCADFeature != string.Empty)
										{
											PreviouslyShownHoveredCADFeature = string.Empty;
											tree.ShowHoveredCADFeatures(featureName, selectedKeyName, false, Id);

										}
										//Have not coded up Slot, Plane, Rectangle, etc. 
									}

								}
							}
							if (result == 0)
							{
								return result;
							}
						}
						catch (Exception e)
						{
							LogError.logger.Error("Exception Message: " + e.Message);
							LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
						}
						//// skip to the next key
						iter.Next();
					}
					return result;
				}
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return result;
			}
		}


		//Clean off selections
		public static void CleanSelection()
		{
			// Full reset of selection: removes every highlight, clears the selection rectangle,
			// empties selectedPC and refreshes the view, so the visuals and the stored selection
			// stay in step.
			try
			{
				HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().UnhighlightEverything();
                VisualizeUtilities.ClearRectangle();
				selectedPC.Clear();
				VisualizeUtilities.RefreshHoopsView(); //for hoops to take
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}
		/// <summary>
		/// Removes highlights only. selectedPC keeps its entries, so a later reverse or delete
		/// still acts on them.
		/// </summary>
		public static void UnhighLightEverything()
		{
			try
			{
				HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().UnhighlightEverything();
				HoopsSprocketControl.Canvas.GetFrontView().Update();
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
			}
		}
		//Delete Selection Points
		public static void DeleteSelectionPoints(TreeModel tree)
		{
			// Deletes every selected vertex from each cloud in selectedPC. For each cloud it reads
			// the unselected vertices' points, normals and colours, empties the shell, and inserts
			// them back from index 0; it then asks the tree to drop the selected indices from its
			// data. Example: 5 points with {1, 3} selected keep {0, 2, 4}, so the shell ends with
			// 3 points. Vertex indices shift, so selectedPC is cleared afterwards. Success or
			// failure is reported through CommandFinished.
			try
			{
				HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().UnhighlightEverything();

				foreach (var cls in selectedPC)
				{
					// Delete the points from hoops model
					int totalCount = tree.GetPointCloud(cls.Key).Points.Count;
					// The full index range comes from the tree's point count, which has to equal
					// the shell's vertex count for the kept set to line up.
					ulong[] indexArray = new ulong[totalCount];
					for (ulong pointIndex = 0; pointIndex < (ulong)totalCount; pointIndex++)
					{
						indexArray[pointIndex] = pointIndex;
					}

					// Kept indices are all indices minus the selected ones. The same unchanged set
					// feeds the point, normal and colour reads, so the three arrays stay aligned.
					HashSet<ulong> cachePoints = new HashSet<ulong>(indexArray);
					cachePoints.ExceptWith(cls.Value.PointsIndices);

					HPS.Point[] pointList = null;
					HPS.Material.Type[] type = null;
					HPS.RGBColor[] color = null;
					HPS.RGBAColor[] rgbaColor = null;
					float[] closeness = null;
					cls.Value.PointKey.ShowPointsByList(cachePoints.ToArray(), ref pointList);
					cls.Value.PointKey.ShowVertexNormalsByList(cachePoints.ToArray(), out bool[] b, out HPS.Vector[] normals);
					cls.Value.PointKey.ShowVertexColorsByList(cachePoints.ToArray(), HPS.Shell.Component.Vertices, ref type, ref color, ref rgbaColor, ref closeness);
					// All points are removed before the kept ones are reinserted; the kept data
					// was already read out above.
					cls.Value.PointKey.EditPointsByDeletion(0, (ulong)totalCount);
					cls.Value.PointKey.EditPointsByInsertion(0, pointList);
					cls.Value.PointKey.SetVertexNormalsByRange(0, normals);
					cls.Value.PointKey.SetVertexRGBColorsByRange(0,color);
					// Delete the points from the global variables
					tree.DeleteSelectedPoints(cls.Key, cls.Value.PointsIndices);
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
				
				selectedPC.Clear();
				MeasureProCommandManager.CommandFinished("Delete Selection", true);
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				MeasureProCommandManager.CommandFinished("Delete Selection", false);
			}
		}

		/// <summary>
		/// Trims a cloud back to its first startIndex points, in both the shell and the tree. For
		/// each shell directly in POINT_CLOUD/name holding at least startIndex points, indices
		/// startIndex to count − 1 are removed from the tree. The shell is then emptied and
		/// refilled from the tree's remaining points that have coordinates. Example: 10 points and
		/// startIndex 6 remove indices 6 to 9. The view then fits the cloud.
		/// </summary>
		public static void DeletePoincloudPoints(TreeModel tree,string name, int startIndex)
		{
			try
			{
				HPS.SegmentKey pointCloudSk = HoopsSprocketControl.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.POINT_CLOUD.ToString()).Subsegment(name);
				HPS.SearchResults results = null;
				pointCloudSk.Find(HPS.Search.Type.MeshData, HPS.Search.Space.SegmentOnly, out results);
				HPS.SearchResultsIterator iter = results.GetIterator();
				while (iter.IsValid())
				{
					HPS.Key selected = iter.GetItem();

					if (selected.Type() == HPS.Type.ShellKey )
					{
						HPS.ShellKey pointsShellKey = new HPS.ShellKey(selected);						
						ulong count = pointsShellKey.GetPointCount();
						// Shells with fewer than startIndex points are skipped. A shell with
						// exactly startIndex points gives an empty removal set.
						if( count < (ulong)startIndex)
                        {
							iter.Next();
							continue;
                        }
						LogError.logger.Info("Pointcloud Found");
						// The array holds count − startIndex slots, filled so that slot i −
						// startIndex holds index i.
						ulong[] arrayofIndicesToBedeleted = new ulong[count - (ulong)startIndex];
						for (ulong i = 0; i < count; i++)
						{
							if (i < (ulong)startIndex)
							{
								continue;
							}
							else
							{
								arrayofIndicesToBedeleted[i - (ulong)startIndex] = i;
							}
						}
						HashSet<ulong> cachePointsToBeDeleted = new HashSet<ulong>(arrayofIndicesToBedeleted);

						// delete points in 3d graph
						pointsShellKey.EditPointsByDeletion(0, count);


                        // The tree is updated before the shell is refilled, because the shell is
                        // rebuilt from the tree's remaining points.
                        tree.DeleteSelectedPoints(name, cachePointsToBeDeleted);

						API.Globals.APIPointClouds apiPoints = tree.GetPointCloud(name);
                        
                        // Points without coordinates are left out, so the shell can end with fewer
                        // vertices than the tree holds.
                        List<HPS.Point> availablePoints = new List<HPS.Point>(apiPoints.Points.Count);

                        foreach(PointInPointCloud point in apiPoints.Points)
                        {
                            if(point.CoordinatePoint != null)
                                availablePoints.Add(new HPS.Point
                                 ((float)point.CoordinatePoint.X, (float)point.CoordinatePoint.Y, (float)point.CoordinatePoint.Z));
                        }

                        // reinsert opints in 3d graphics; 
                        pointsShellKey.EditPointsByInsertion(0, availablePoints.ToArray());
					
					}
					iter.Next();
				}


                VisualizeUtilities.FitView(pointCloudSk);
				
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				MeasureProCommandManager.CommandFinished("Delete Selection", false);
			}
		}

		//Reverse Selection Points
		public static void ReverseSelectionPoints(TreeModel tree)
		{
			// Inverts the selection within each cloud already in selectedPC: every unselected
			// index becomes selected and the old ones are dropped. Example: 5 points with {1, 3}
			// selected become {0, 2, 4}. Clouds with no entry stay unselected. Highlights are
			// cleared first and redrawn from the new sets, and the result is reported through
			// CommandFinished.
			try
			{
				UnhighLightEverything();
				foreach (var cls in selectedPC)
				{

					int totalCount = tree.GetPointCloud(cls.Key).Points.Count;
					ulong[] indexArray = new ulong[totalCount];
					for (ulong pointIndex = 0; pointIndex < (ulong)totalCount; pointIndex++)
					{
						indexArray[pointIndex] = pointIndex;
					}
					// The index range comes from the tree's point count. The complement is stored
					// back into the entry and then highlighted on that entry's shell key.
					HashSet<ulong> cachePoints = new HashSet<ulong>(indexArray);
					cachePoints.ExceptWith(cls.Value.PointsIndices);

					//Update the global variable
					cls.Value.PointsIndices = cachePoints;

					//Update Hoops model
					HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().Highlight(cls.Value.PointKey, highlight_options, cachePoints.ToArray(), new ulong[0], new ulong[0], new ulong[0]);
				}
				HoopsSprocketControl.Canvas.GetFrontView().Update();
				MeasureProCommandManager.CommandFinished("Reverse Selection", true);
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				MeasureProCommandManager.CommandFinished("Reverse Selection", false);
			}
		}



		//Save Selection
		public static int SaveSelectionPoints(string sDirectory, bool bGetVolume)
		{
			return 0;
		}
		#region World Helpers

		/// <summary>
		/// because sometimes our calculated values (especially temperature) are so off, 
		/// it is show to reach the max, so precalculating min and max from a range of known values
		/// helps increase the reliability of a color to value mapping.
		/// </summary>
		private static HPS.RGBColor GetColorMap(double distance, double colorMapScale = 0.2, double min = 0, double max = 100)
		{
			//I need a reasonable maped value between 0 and 1
			HPS.RGBColor vColor = new HPS.RGBColor(0, 0, 0);
			// Maps distance onto a stepped blue-to-red scale after scaling it to s = (distance −
			// min) / (max − min). The bands are: above 0.9, red; above 0.7, (1, 1 − s, 0); above
			// 0.5, (s, 1, 0); above 0.3, (0, 1, s); otherwise (0, s, 1). Example: distance 80 on
			// 0..100 gives s = 0.8 and the colour (1, 0.2, 0).
			try
			{
				// s is not clamped: values above 0.9 stay red, and values below 0 fall in the blue
				// band with green below 0. When max equals min, the division gives infinity, which
				// maps to red, or NaN when distance equals min, which matches no band and stays
				// black.
				float scaledValueForHue = (float)(((distance - min) / (max - min)));

				if (scaledValueForHue > 0.9)
				{
					vColor = new HPS.RGBColor(1, 0, 0);
				}
				else if (scaledValueForHue <= 0.9 && scaledValueForHue > 0.7)
				{
					vColor = new HPS.RGBColor(1, 1 - scaledValueForHue, 0);
				}
				else if (scaledValueForHue <= 0.7 && scaledValueForHue > 0.5)
				{
					vColor = new HPS.RGBColor(scaledValueForHue, 1, 0);
				}
				else if (scaledValueForHue <= 0.5 && scaledValueForHue > 0.3)
				{
					vColor = new HPS.RGBColor(0, 1, Math.Abs(scaledValueForHue));
				}
				else if (scaledValueForHue <= 0.3)
				{
					vColor = new HPS.RGBColor(0, 0 + scaledValueForHue, 1);
				}
				return vColor;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return vColor;
			}

		}
		/// <summary>
		/// because sometimes our calculated values (especially temperature) are so off, 
		/// it is show to reach the max, so precalculating min and max from a range of known values
		/// helps increase the reliability of a color to value mapping.
		/// </summary>
		public static HPS.RGBColor GetColorMap(double distance, double min = 0, double max =100)
		{
			//I need a reasonable maped value between 0 and 1
			HPS.RGBColor vColor = new HPS.RGBColor(0, 0, 0);
			// Same stepped mapping as the private overload. Colours jump at the band edges instead
			// of blending: at s = 0.3 the colour is (0, 0.3, 1), but just above it the colour is
			// about (0, 1, 0.3).
			try
			{
				float scaledValueForHue = (float)(((distance - min) / (max - min)));

				if (scaledValueForHue > 0.9)
				{
					vColor = new HPS.RGBColor(1, 0, 0);
				}
				else if (scaledValueForHue <= 0.9 && scaledValueForHue > 0.7)
				{
					vColor = new HPS.RGBColor(1, 1 - scaledValueForHue, 0);
				}
				else if (scaledValueForHue <= 0.7 && scaledValueForHue > 0.5)
				{
					vColor = new HPS.RGBColor(scaledValueForHue, 1, 0);
				}
				else if (scaledValueForHue <= 0.5 && scaledValueForHue > 0.3)
				{
					vColor = new HPS.RGBColor(0, 1, Math.Abs(scaledValueForHue));
				}
				else if (scaledValueForHue <= 0.3)
				{
					vColor = new HPS.RGBColor(0, 0 + scaledValueForHue, 1);
				}				
				return vColor;
			}
			catch (Exception e)
			{
				LogError.logger.Error("Exception Message: " + e.Message);
				LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
				return vColor;
			}
		}
		#endregion
	}
}
