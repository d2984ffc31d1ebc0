/*
 * Lets the user drag an annotation table in the 3D view. While the static canAnnotationMove switch
 * is on, a triggering press on an annotation collects the shells, lines and texts under its
 * segment, copies their points, and enters move mode. Every fifth mouse move then shifts all that
 * geometry by the scaled cursor delta and refreshes the view. Releasing the button saves the
 * latest bottom-left corner on the owning feature or relationship and leaves move mode. The three
 * key lists and their point lists are parallel and are rebuilt on each press.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using API.Globals;
using HPS;
using MeasurePro.Views;
using System.Media;
using Point = HPS.Point;


namespace MeasurePro.Hoops.Operators
{
    public class MoveAnnotationOperator : HPS.SelectOperator
    {
        MainWindowM MainWinM;
        HPS.ModifierKeys modifierKeys;
        /// <summary>
        /// Static, so one switch governs every instance; while it is false, presses are ignored.
        /// </summary>
        public static bool canAnnotationMove = false;
        /// <summary>
        /// Set by a press that hits an annotation and cleared on mouse up; the move and up handlers
        /// act only while it is true.
        /// </summary>
        public bool annotationMoveMode = false;
        /// <summary>
        /// Window coordinates of the last two sampled cursor positions; their difference is the
        /// drag step.
        /// </summary>
        private float prevX, prevY, currX, currY;
        private HPS.SegmentKey annotationKey;
        /// <summary>
        /// Taken from the first corner of the first rectangle after each applied step, and saved to
        /// the model on mouse up. It is never reset between drags.
        /// </summary>
        private Point annotationBottomLeft;
        /// <summary>
        /// Counts move events since the last applied step, so only every fifth move changes the
        /// geometry.
        /// </summary>
        private int moveCounter;
        /// <summary>
        /// Entry i of rectangleKeys owns rectanglePoints[i]; lineKeys and linePoints, and textKeys
        /// and textPositions, pair up the same way.
        /// </summary>
        private List<ShellKey> rectangleKeys;
        private List<Point[]> rectanglePoints;
        private List<LineKey> lineKeys;
        private List<Point[]> linePoints;
        private List<TextKey> textKeys;
        private List<Point> textPositions;

        public MoveAnnotationOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger, in_modifier_trigger)
        {
            try
            {
                this.modifierKeys = in_modifier_trigger;
                this.MainWinM = _MainWinM;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// While the ribbon's Move Annotation toggle is on, a press on an annotation table takes its
        /// rectangles, lines and texts into the point and key lists and starts move mode.
        /// </summary>
        public override bool OnMouseDown(HPS.MouseState in_state)
        {
            try
            {
                // All three must hold: the global switch, the trigger button, and modifier keys
                // equal to the stored ones.
                if (canAnnotationMove && IsMouseTriggered(in_state) && modifierKeys.Equals(in_state.GetModifierKeys()))
                {
                    annotationKey = SelectAnnotation((Point)in_state.GetLocation());
                    if (annotationKey != null)
                    {
                        rectangleKeys = new List<ShellKey>();
                        rectanglePoints = new List<Point[]>();
                        lineKeys = new List<LineKey>();
                        linePoints = new List<Point[]>();
                        textKeys = new List<TextKey>();
                        textPositions = new List<Point>();
                        // Searches the annotation segment and its subsegments for shells, lines
                        // and text.
                        annotationKey.Find(Search.Type.Shell | Search.Type.Line | Search.Type.Text, Search.Space.Subsegments, out SearchResults results);
                        for (SearchResultsIterator iterator = results.GetIterator(); iterator.IsValid(); iterator.Next())
                        {
                            HPS.Key key = iterator.GetItem();
                            // A key is added only when its points or position can be read, so each
                            // key list stays index-aligned with its point list.
                            if (key.Type() == HPS.Type.ShellKey && ((ShellKey)key).ShowPoints(out Point[] corners))
                            {
                                rectangleKeys.Add((ShellKey)key);
                                rectanglePoints.Add(corners);
                            }
                            else if (key.Type() == HPS.Type.LineKey && ((LineKey)key).ShowPoints(out Point[] ends))
                            {
                                lineKeys.Add((LineKey)key);
                                linePoints.Add(ends);
                            }
                            else if (key.Type() == HPS.Type.TextKey && ((TextKey)key).ShowPosition(out Point position))
                            {
                                textKeys.Add((TextKey)key);
                                textPositions.Add(position);
                            }
                        }
                        // The press location becomes the first reference point for the delta of
                        // the first step.
                        currX = in_state.GetLocation().x;
                        currY = in_state.GetLocation().y;
                        moveCounter = 0;
                        annotationMoveMode = true;
                        // A press that finds no annotation falls through and returns false.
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

        public override bool OnMouseMove(HPS.MouseState in_state)
        {
            try
            {
                if (annotationMoveMode)
                {
                    moveCounter++;
                    // Example: moves one to four only count, and the fifth applies a step and
                    // resets the counter. A drag of 12 moves therefore makes two steps and leaves
                    // the counter at 2.
                    if (moveCounter == 5)
                    {
                        moveCounter = 0;
                        // The delta is measured between two sampled events, not against the drag
                        // start; the first step after entering move mode is taken from the press.
                        prevX = currX;
                        prevY = currY;
                        currX = in_state.GetLocation().x;
                        currY = in_state.GetLocation().y;
                        // A fixed factor of 200 turns the window delta into model units. For
                        // example, a cursor change of 0.01 in x shifts every point by 2 in x; z is
                        // never changed.
                        float windowToModelScale = 200;
                        float xDiff = ((currX - prevX) * windowToModelScale);
                        float yDiff = ((currY - prevY) * windowToModelScale);
                        for (int i = 0; i < rectanglePoints.Count(); i++)
                        {
                            Point[] points = rectanglePoints.ElementAt(i);
                            for (int j = 0; j < points.Count(); j++)
                            {
                                Point point = points[j];
                                // Each point is replaced with a shifted copy and the array is
                                // written back to the shell, so the stored copy and the geometry
                                // match for the next step.
                                points[j] = new Point((float)(point.x + xDiff), (float)(point.y + yDiff), point.z);
                            }
                            rectanglePoints[i] = points;
                            rectangleKeys[i].SetPoints(points);
                        }
                        // This index needs at least one rectangle. With none, it throws, the catch
                        // logs the error, and the lines, texts and refresh of that step are not
                        // reached.
                        annotationBottomLeft = rectanglePoints[0][0];
                        for (int i = 0; i < linePoints.Count(); i++)
                        {
                            Point[] points = linePoints.ElementAt(i);
                            for (int j = 0; j < points.Count(); j++)
                            {
                                Point point = points[j];
                                points[j] = new Point((float)(point.x + xDiff), (float)(point.y + yDiff), point.z);
                            }
                            linePoints[i] = points;
                            lineKeys[i].SetPoints(points);
                        }
                        for (int i = 0; i < textPositions.Count(); i++)
                        {
                            Point point = textPositions.ElementAt(i);
                            textPositions[i] = new Point((float)(point.x + xDiff), (float)(point.y + yDiff), point.z);
                            textKeys[i].SetPosition(textPositions[i]);
                        }

                        // A single refresh after every key is updated draws the whole step at
                        // once.
                        VisualizeUtilities.RefreshHoopsView();
                    }
                    // In move mode every move is claimed as handled, including the four counted
                    // ones between steps.
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        public override bool OnMouseUp(HPS.MouseState in_state)
        {
            try
            {
                if (annotationMoveMode)
                {

                    // The owner segment's name identifies the annotated item. It is looked up
                    // first as a feature and then as a relationship.
                    var annotationKeyOwnerName = annotationKey.Owner().Name();

                    IAnnotationable feature = MainWinM.TreeModel.GetFeature(annotationKeyOwnerName);

                    if (feature == null)
                        feature = MainWinM.TreeModel.GetRelationship(annotationKeyOwnerName);

                    var annotationMovement = feature.AnnotationMovement;

                    // The existing translation is kept and only the bottom-left corner is
                    // replaced. If fewer than five moves happened since the press, the corner
                    // still holds the value from an earlier drag.
                    feature.AnnotationMovement = new AnnotationMovement()
                    {
                        Translation = annotationMovement.Translation,
                        AnnotationBottomLeft = new Point3D(annotationBottomLeft)
                    };

                    // Cleared only after the save; if the save throws, the catch logs it and move
                    // mode stays on.
                    annotationMoveMode = false;
                    return true;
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
        /// Runs the annotation hit test through InvokeUIAction at Normal priority and returns the
        /// segment it reports. The result stays null if the call throws.
        /// </summary>
        private HPS.SegmentKey SelectAnnotation(Point mousePoint)
        {
            HPS.SegmentKey ret = null;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {

                    ret = VisualizeSelection.GetSelectedAnnotation(mousePoint);

                }, true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }


    }
}
