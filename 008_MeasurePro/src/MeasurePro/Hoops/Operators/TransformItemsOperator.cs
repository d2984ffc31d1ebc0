/*
 * In the Movecad operation mode, a double-click picks an item, places axis arrows, rotation arcs,
 * plane squares and a center sphere at its origin, and opens a move dialog. Dragging a handle
 * turns the mouse ray into incremental translation or rotation steps. Each step is applied to the
 * handles and to a preview segment that includes the item, and draws a trailing line or arc with
 * readouts. A still click off the handles commits the preview matrix to the tree model, records it
 * for Z-key undo and removes the handles. OnViewAttached must run before any input, because it
 * creates the segments every step shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using HPS;
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using API.Globals;
using Key = HPS.Key;
using ModifierKeys = HPS.ModifierKeys;
using Type = HPS.Type;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// Mouse operator that acts only while the application is in the Movecad operation mode. It
    /// shows transform handles on a picked item and moves a preview of it. It is also handed to the
    /// MoveCADDialog it opens, and raises PropertyChanged for each readout value it sets so that
    /// dialog's bindings refresh.
    /// </summary>
    public class TransformItemsOperator : HPS.HandlesOperator, INotifyPropertyChanged
    {
        /// <summary>
        /// World position where the handles were placed on the last double-click. It is the picked
        /// point, replaced by the translation of the item's modelling matrix when that can be read.
        /// InsertHandles translates the handle segment by this offset from the origin.
        /// </summary>
        private WorldPoint handles_origin_point;

        /// <summary>
        /// Where the current drag step began, in world space. InputDown sets it to the picked point
        /// on the handle, and each step replaces it with that step's result, so the next step moves
        /// only by the new difference. The dialog's step buttons read and advance it too.
        /// </summary>
        private WorldPoint movement_start_point;

        /// <summary>
        /// Projection read from the view's camera when a handle is pressed; InputMove uses it to
        /// choose the window depths of the two points that form the mouse ray.
        /// </summary>
        private Camera.Projection camera_projection;

        /// <summary>
        /// Window location of the last single click made while handles were shown; InputUp compares
        /// it with the release location to tell a still click, which dismisses the handles, from a
        /// drag.
        /// </summary>
        private Point input_down_position { get; set; }

        // MainWindow RefrenceObjects
        private MainWindowM mainWindow { get; set; }

        private ModifierKeys modifierKeys { get; set; }

        /// <summary>
        /// Canvases of the attached view's owning layouts. OnViewAttached overwrites it once per
        /// layout, so it ends up holding those of the last layout. The fade and unfade loops in
        /// InputDown and InputUp run over each of these canvases.
        /// </summary>
        private Canvas[] canvases { get; set; }
        private View last_attached_view { get; set; }

        /// <summary>
        /// Name under which style_segment is registered on the view's portfolio; highlight_options
        /// refers to the orange hover style only through this name.
        /// </summary>
        private string style_name { get; set; }

        /// <summary>
        /// True while a hovered handle is highlighted, so HighlightHandles knows it must remove the
        /// highlight once the pointer leaves every handle.
        /// </summary>
        private bool something_is_highlighted { get; set; }

        private RGBAColor highlight_color { get; set; }

        /// <summary>
        /// Handle currently hover-highlighted; set back to an empty Key when the highlight is
        /// removed.
        /// </summary>
        private Key highlighted_handle { get; set; }

        /// <summary>
        /// True from InsertHandles until DismissHandles or a new OnViewAttached. It separates the
        /// double-click that places handles from the single clicks that drag or dismiss them.
        /// </summary>
        private bool are_handles_on { get; set; }

        /// <summary>
        /// Set on every single click while handles are shown and cleared once the click lands on a
        /// handle. If it is still set at release with the pointer unmoved, InputUp dismisses the
        /// handles, which commits the move.
        /// </summary>
        private bool remove_handles { get; set; }

        /// <summary>
        /// Kind of drag in progress, chosen from the pressed handle. None means no drag, which
        /// makes OnMouseMove hover-highlight instead of moving anything; InputUp sets it back to
        /// None at the end of a press.
        /// </summary>
        private Movement move_geometry { get; set; }

        /// <summary>
        /// Kind of the last drag; a new translation that follows a translation starts its trail
        /// line where the previous line ended.
        /// </summary>
        private Movement previous_movement { get; set; }

        /// <summary>
        /// Axis in the handles' local frame: the translation direction for an arrow, the rotation
        /// axis for an arc. InputMove maps it to world space through the handle segment's matrix
        /// before using it.
        /// </summary>
        private Vector movement_direction { get; set; }

        /// <summary>
        /// Plane used for square and center drags, given as a, b, c, d with the normal first. For
        /// square drags it is in the handles' local frame; for center drags it is already in world
        /// space.
        /// </summary>
        private Plane movement_plane { get; set; }

        private Vector base_vector { get; set; }

        /// <summary>
        /// Base sizes of the handle geometry. InsertAxisTranslationHandles uses twice
        /// handles_length as arrow length and twice handles_radius as shaft radius, so the defaults
        /// give arrows 0.16 long and 0.005 thick; tip_size is the share of points that form an
        /// arrowhead.
        /// </summary>
        private float handles_length { get; set; }

        private float handles_radius { get; set; }

        private float arc_offset { get; set; }

        private float arc_angle { get; set; }

        /// <summary>
        /// Number of points along each arrow. It also sets the number of points along each rotation
        /// arc, whose radii list is fixed at 30 entries, so the two counts agree only when this is
        /// 29 or 30.
        /// </summary>
        private uint arc_points { get; set; }

        private float tip_size { get; set; }

        private float plane_offset { get; set; }

        private float plane_length { get; set; }

        private float center_radius { get; set; }

        /// <summary>
        /// When false, drags still move the handles and the preview but draw no trailing line, arc,
        /// marker or readout text.
        /// </summary>
        private bool display_trailing_geometry { get; set; }

        /// <summary>
        /// Start of the trail line drawn during translation drags. It begins at the handle origin
        /// and is later shifted by square or center drags, or carried to the end of the previous
        /// line.
        /// </summary>
        private Point trailing_line_start { get; set; }

        /// <summary>
        /// Start of the trailing arc, set to the pressed point on each handle press; every arc
        /// drawn during a rotation drag runs from here to the rotated end.
        /// </summary>
        private Point trailing_circle_start { get; set; }

        /// <summary>
        /// Center of the trailing arc. It starts at the handle origin and is shifted along with
        /// every translation, so it stays on the handle origin.
        /// </summary>
        private Point trailing_circle_center { get; set; }

        private Vector trailing_rotation { get; set; }

        /// <summary>
        /// Sign from the previous arc step (cross product dotted with the axis). When the new
        /// step's sign disagrees with it, InputMove may recompute the arc's middle point.
        /// DismissHandles resets it to 0.
        /// </summary>
        private float rotation_direction { get; set; }

        /// <summary>
        /// Undo history: for each item name, the preview matrices committed by CommitChanges, in
        /// order. Undo applies the inverse of the last one and removes it.
        /// </summary>
        private Dictionary<string, List<MatrixKit>> PreviousPositions { get; set; }

        /// <summary>
        /// Category of the picked item. Its string form names the subsegment of the tool grid root
        /// under which the item's segment lives, and CAD_MODEL selects the CAD-specific commit and
        /// undo paths.
        /// </summary>
        private API.Globals.HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier { get; set; }
        private string nameSegmentKey { get; set; } = "";
        /// <summary>
        /// Container segment under the view's construction segments that holds the handle,
        /// reference and trail subsegments.
        /// </summary>
        private SegmentKey handles = new SegmentKey();
        /// <summary>
        /// Segment whose modelling matrix places and moves all handle geometry. Drags translate or
        /// rotate this matrix, and DismissHandles clears it.
        /// </summary>
        private SegmentKey handles_segment = new SegmentKey();
        /// <summary>
        /// Holds the arrows, arcs and squares. A selected key whose owner is this segment, or
        /// center_sphere, counts as a handle in the hit tests.
        /// </summary>
        private SegmentKey handles_geometry = new SegmentKey();
        private SegmentKey center_sphere = new SegmentKey();
        /// <summary>
        /// Parent of the preview segment. When it has a modelling matrix, drag offsets are
        /// converted into that frame before they are applied to the preview.
        /// </summary>
        private SegmentKey reference_segment = new SegmentKey();
        /// <summary>
        /// The picked item's own segment, found by category and name under the tool grid root. The
        /// preview only includes it, so its own matrix is left alone during drags.
        /// </summary>
        private SegmentKey segment_to_move = new SegmentKey();
        /// <summary>
        /// Preview: a child of reference_segment that includes segment_to_move. Every drag step and
        /// dialog step adds to its modelling matrix, which CommitChanges hands to the tree model
        /// before deleting the segment.
        /// </summary>
        private SegmentKey temporary_segment_to_move = new SegmentKey();
        /// <summary>
        /// Segment for the trail marker, line, arc and readout text. It is made visible when a
        /// handle is pressed and hidden when the drag ends.
        /// </summary>
        private SegmentKey handles_trail = new SegmentKey();
        private KeyPath path_to_segment_to_move = new KeyPath();

        private KeyPath complete_referenced_path = new KeyPath();


        // std::vector<bool>
        private List<bool> requested_handle_type = new List<bool>();

        // std::vector<bool>
        private List<bool> current_handle_type = new List<bool>();

        // SelectionOptionKit
        private SelectionOptionsKit geometry_selection_options = new SelectionOptionsKit();

        // SelectionOptionKit
        private SelectionOptionsKit handles_selection_options = new SelectionOptionsKit();

        // HighlightOptionsKit
        private HighlightOptionsKit hide_highlight_options = new HighlightOptionsKit();

        // HighlightOptionsKit
        private HighlightOptionsKit partial_transparency_options = new HighlightOptionsKit();

        // HighlightOptionsKit
        private HighlightOptionsKit highlight_options = new HighlightOptionsKit();

        // StyleSegmentKey
        private SegmentKey style_segment = new SegmentKey();

        // StyleSegmentKey
        private SegmentKey transparency_style_segment = new SegmentKey();

        // std::vector<MaterialKit>
        private List<MaterialKit> handles_colors = new List<MaterialKit>();
        // CylinderKey
        private CylinderKey x = new CylinderKey();

        // CylinderKey
        private CylinderKey y = new CylinderKey();

        // CylinderKey
        private CylinderKey z = new CylinderKey();

        // CylinderKey
        private CylinderKey arc_x = new CylinderKey();

        // CylinderKey
        private CylinderKey arc_y = new CylinderKey();

        // CylinderKey
        private CylinderKey arc_z = new CylinderKey();

        // ShellKey
        private ShellKey xy = new ShellKey();

        // ShellKey
        private ShellKey xz = new ShellKey();

        // ShellKey
        private ShellKey yz = new ShellKey();

        // SphereKey
        private SphereKey center = new SphereKey();

        // MarkerKey
        private MarkerKey trail_marker = new MarkerKey();

        // LineKey
        private LineKey trailing_line = new LineKey();
        #region RT_DATA
        // TextKit
        private TextKit TextKitMove = new TextKit();
        /// <summary>
        /// Name of the last item picked by a double-click. It is empty until one is found, and it
        /// is the key into PreviousPositions.
        /// </summary>
        private string SelectedCADName { get; set; } = string.Empty;
        // TextKey
        private TextKey TextKeyMove { get; set; }
        #endregion
        /// <summary>
        /// Arc shown during rotation drags; InputMove treats a Type other than None as an arc left
        /// by earlier steps of the drag.
        /// </summary>
        private CircularArcKey trailing_circle = new CircularArcKey();

        /// <summary>
        /// Stores the trigger and the window model, then builds every kit and attaches to the front
        /// view through Initialize. After that it subscribes to the tool grid's key event for undo
        /// and creates the dialog commands. An exception at any point is logged and leaves the
        /// operator only partly set up.
        /// </summary>
        public TransformItemsOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger, MainWindowM _MainWinM) : base(in_mouse_trigger)
        {
            try
            {
                modifierKeys = in_modifier_trigger;
                mainWindow = _MainWinM;
                PreviousPositions = new Dictionary<string, List<MatrixKit>>();
                Initialize();
                ToolGrid.ToolGridKeyboardPressEvent += ToolGrid_ToolGridKeyboardPressEvent;
                InitializeRTDataBindings();
            }
            catch(Exception e)
            {
            LogError.logger.Error(("Exception Message: " + e.Message));
            LogError.logger.Error(("Exception Stack Trace: " + e.StackTrace));
            }
        }

        /// <summary>
        /// Any Z key press the tool grid reports runs Undo; modifier keys are not checked here.
        /// </summary>
        private void ToolGrid_ToolGridKeyboardPressEvent(object sender, API.Globals.ToolGridKeyboardPressArgs e)
        {
            try
            {
                if(e.e.Key==System.Windows.Input.Key.Z)
                {
                    Undo();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
            }
        }

        #region initiazlize contents
        /// <summary>
        /// Sets defaults for every flag, size and kit, and builds the two selection setups, the
        /// highlight and transparency styles, the nine-entry handle palette and the readout text
        /// kit. It then attaches to the canvas's front view. It must run before any input, since
        /// OnViewAttached creates the segments the handlers use.
        /// </summary>
        private void Initialize()
        {
            try
            {
                /******************************************************************
                 Numeric & String properties initialization
                 *****************************************************************/
                style_name = "handles_operator_highlight_style";  // string data type
                something_is_highlighted = false;   // bool data type
                are_handles_on = false;  // bool data type
                remove_handles = false;     // bool data type

                move_geometry = Movement.None;     //Movement enum data type
                previous_movement = Movement.None;     // Movement enum data type

                /******************************************************************
                 Numeric properties initialization
                 *****************************************************************/
                handles_length = 0.08f;        // float data type
                handles_radius = 0.08f / 32.0f;    // float data type
                arc_offset = 0.045f;       // float data type
                arc_angle = 25.0f;        // float data type
                arc_points = 30;            // uint data type
                tip_size = 0.15f;        // float data type
                plane_offset = 0.3f;    // float data type
                plane_length = 1.5f;    // float data type
                center_radius = 0.3f;    // float data type

                /******************************************************************
                 Bool properties initialization
                 *****************************************************************/
                display_trailing_geometry = true;
                /******************************************************************
                 Numeric properties initialization
                 *****************************************************************/
                rotation_direction = 0.0f;    // float data type

                /******************************************************************
                 Vector/Vector2d/Vector3d/Container data types initialization
                 *****************************************************************/
                handles_colors = new List<MaterialKit>();

                // std::vector<bool>
                requested_handle_type = new List<bool>();

                // std::vector<bool>
                current_handle_type = new List<bool>();

                // HighlightOptionsKit
                highlight_options = new HighlightOptionsKit();

                // HighlightOptionsKit
                hide_highlight_options = new HighlightOptionsKit();

                // HighlightOptionsKit
                partial_transparency_options = new HighlightOptionsKit();
                complete_referenced_path = new KeyPath();

                // Ten entries, indices 0 to 9: 0-2 rotation arcs, 3-5 axis arrows, 6-8 plane
                // squares, 9 the center sphere. All are requested by default, and none is current
                // until InsertHandles copies the requested flags over.
                for (int i = 0; i <= 9; ++i)
                {
                    requested_handle_type.Add(true);
                    current_handle_type.Add(false);
                }

                //SelectionOptionsKit
                geometry_selection_options = new SelectionOptionsKit();
                // Item picking works on whole segments with the visual algorithm, so the
                // double-click returns the segment that was hit rather than a single shell.
                geometry_selection_options.SetLevel(Selection.Level.Segment)
                                        .SetRelatedLimit(0)
                                        .SetAlgorithm(Selection.Algorithm.Visual)
                                        .SetProximity(0.0f);

                //SelectionOptionsKit
                handles_selection_options = new SelectionOptionsKit();
                // Handle picking works on single entities analytically. The related limit of 6
                // lets further hits come back behind the nearest one, so the loops can skip hits
                // that are not handles.
                handles_selection_options.SetLevel(Selection.Level.Entity)
                                         .SetRelatedLimit(6)
                                         .SetSorting(Selection.Sorting.Default)
                                         .SetAlgorithm(Selection.Algorithm.Analytic)
                                         .SetProximity(0.0f);

                /******************************************************************
                SegmentKey
                 *****************************************************************/
                style_segment = Database.CreateRootSegment();
                // The hover style lives in its own root segment with an orange face color.
                // OnViewAttached registers it as a named style; it is never drawn directly.
                highlight_color = new RGBAColor(1.0f, 0.55f, 0.0f);
                style_segment.GetMaterialMappingControl().SetFaceColor(highlight_color);

                // Second style segment, for faded handles: face alpha 0.2, applied through
                // partial_transparency_options to the handles not being dragged.
                transparency_style_segment = Database.CreateRootSegment();
                transparency_style_segment.GetMaterialMappingControl().SetFaceAlpha(0.2f);

                // Palette entries 0-2 are red, green and blue, and the same three materials are
                // added twice more as entries 3-5 and 6-8. Arrows color their vertices with 0-2,
                // arcs with 3-5 and squares their faces with 6-8.
                MaterialKit red = new MaterialKit();
                red.SetDiffuseColor(new RGBAColor(0.658f, 0.219f, 0.231f));
                handles_colors.Add(red);

                MaterialKit green = new MaterialKit();
                green.SetDiffuseColor(new RGBAColor(0.376f, 0.652f, 0.196f));
                handles_colors.Add(green);

                MaterialKit blue = new MaterialKit();
                blue.SetDiffuseColor(new RGBAColor(0.16f, 0.317f, 0.727f));
                handles_colors.Add(blue);

                // For plane handles
                handles_colors.Add(red);
                handles_colors.Add(green);
                handles_colors.Add(blue);

                handles_colors.Add(red);
                handles_colors.Add(green);
                handles_colors.Add(blue);


                // Readout text drawn beside the trail: black 10-pixel Verdana, centered on its
                // position.
                TextKitMove = new TextKit();
                TextKitMove.SetFont("verdana");
                TextKitMove.SetColor(new RGBAColor(0, 0, 0));
                TextKitMove.SetSize(10.0f, Text.SizeUnits.Pixels);
                TextKitMove.SetAlignment(Text.Alignment.Center);

                MaterialKit _material = new MaterialKit();
                _material.SetDiffuseColor(new RGBAColor(1.0f, 1.0f, 1.0f));

                // Attaches to the front view of the tool grid's canvas, so the handle segments
                // exist before any mouse event arrives.
                OnViewAttached(ToolGrid.HoopsSprocketControl.Canvas.GetFrontView());
            }
            catch (Exception e)
            {
                LogError.logger.Error(("Exception Message: " + e.Message));
                LogError.logger.Error(("Exception Stack Trace: " + e.StackTrace));
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the state tied to a view: the handle, reference and trail subsegments under its
        /// construction segments, the named styles and palette on its portfolio, and the canvas
        /// list. It clears are_handles_on because handles_segment now refers to the new view's
        /// segment.
        /// </summary>
        public override void OnViewAttached(View in_attached_view)
        {
            try
            {
                are_handles_on = false;
                last_attached_view = in_attached_view;

                handles = last_attached_view.GetSegmentKey().Subsegment("construction segments").Subsegment("handles");
                handles_segment = handles.Subsegment("handles");
                // The handles and the trail are drawn with the default overlay setting, apart from
                // the model's normal drawing.
                handles_segment.GetDrawingAttributeControl().SetOverlay(Drawing.Overlay.Default);

                reference_segment = handles.Subsegment("handles_reference_geometry");
                handles_trail = handles.Subsegment("handles_trailing_geometry");
                handles_trail.GetDrawingAttributeControl().SetOverlay(Drawing.Overlay.Default);
                handles_trail.GetVisibilityControl().SetMarkers(true).SetLines(true);

                handles_trail.GetMaterialMappingControl()
                             .SetLineColor(new RGBAColor(1.0f, 0.55f, 0.0f))
                             .SetMarkerColor(new RGBAColor(1.0f, 0.55f, 0.0f));

                // The styles and the palette must be defined on the portfolio before highlighting
                // or index colors use them, because the option kits and handles_segment refer to
                // them only by name.
                PortfolioKey portfolio = last_attached_view.GetPortfolioKey();
                portfolio.DefineNamedStyle(style_name, style_segment);
                portfolio.DefineMaterialPalette("HPS_handles_material_map", handles_colors.ToArray());

                highlight_options.SetStyleName(style_name).SetOverlay(Drawing.Overlay.Default);
                hide_highlight_options.SetStyleName("sprk_view_attribute_hide").SetOverlay(Drawing.Overlay.InPlace);
                portfolio.DefineNamedStyle("HPS_handles_transparency", transparency_style_segment);
                partial_transparency_options.SetStyleName("HPS_handles_transparency").SetOverlay(Drawing.Overlay.Default);

                // canvases is replaced on each pass, so when several layouts own the view only the
                // last layout's canvases are kept.
                Layout[] owning_layouts = last_attached_view.GetOwningLayouts();

                foreach (Layout _layout in owning_layouts)
                {
                    Canvas[] _canvases = _layout.GetOwningCanvases();
                    canvases = _canvases;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(("Exception Message: " + e.Message));
                LogError.logger.Error(("Exception Stack Trace: " + e.StackTrace));
            }
        }

        /// <summary>
        /// Acts only in the Movecad mode, for the trigger button with exactly the trigger
        /// modifiers. A multi-click with no handles shown first picks an item, points the preview
        /// at it and opens the move dialog. Every matching press then goes to InputDown, whose
        /// result is returned; anything else returns false.
        /// </summary>
        public override bool OnMouseDown(MouseState in_state)
        {
            try
            {
                if (TreeModel.MPCurrentOperationMode == MPOperationMode.Movecad)
                {
                    if (IsMouseTriggered(in_state))
                    {
                        if (GetModifierTrigger().Equals(in_state.GetModifierKeys()))
                        {
                            // A multi-click with handles already shown skips picking and goes
                            // straight to InputDown.
                            if (in_state.GetActiveEvent().ClickCount > 1 && !are_handles_on)
                            {
                                string SelectedCADName;
                                API.Globals.HoopsSegmentKeyIdentifier hoopsIdentifier;
                                // Picks the item under the pointer; its category comes back
                                // through hoopsIdentifier, and an empty name means nothing was
                                // hit, which ends the press with false.
                                SelectedCADName = VisualizeSelection.GetSelectedCAD((Point)in_state.GetLocation(), mainWindow.TreeModel, out hoopsIdentifier);
                                LogError.logger.Info($"cadName: {SelectedCADName}, hoopsIdentifier: {hoopsIdentifier}");

                                if (!string.IsNullOrEmpty(SelectedCADName))
                                {
                                    this.SelectedCADName = SelectedCADName;
                                    this.HoopsSegmentKeyIdentifier = hoopsIdentifier;
                                    if (HoopsSegmentKeyIdentifier == API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL)
                                    {
                                        // For CAD items, the model held by the tree model is
                                        // passed to SetCADModel first when there is one.
                                        if (mainWindow.TreeModel.GetCAD(this.SelectedCADName).CADModel != null)
                                        {
                                            SetCADModel(mainWindow.TreeModel.GetCAD(this.SelectedCADName).CADModel);
                                        }
                                    }
                                    // The preview is a subsegment of reference_segment that
                                    // includes the item's segment. Drags transform this included
                                    // copy, while the item's own matrix keeps its value until
                                    // CommitChanges.
                                    segment_to_move = ToolGrid.RootSegmentKey.Subsegment(hoopsIdentifier.ToString(), false).Subsegment(this.SelectedCADName, false);
                                    temporary_segment_to_move = reference_segment.Subsegment("HPS_handles_temporary_segment");
                                    temporary_segment_to_move.IncludeSegment(segment_to_move);
                                    // The angle total shown in the readout text starts again at
                                    // zero for each newly picked item.
                                    TotalAngleMoved = 0;
                                    // The dialog receives this operator, so its bindings read the
                                    // readouts and commands defined below; CADName is set here for
                                    // it to show.
                                    MeasureProUtilities.InvokeUIAction(() =>
                                    {
                                        MoveCADDialog = new MoveCADDialog(this);
                                        CADName = this.SelectedCADName;
                                        mainWindow.MainWin.AddDROWindow(MoveCADDialog, "Move CAD Dialog", 500, 400);
                                        mainWindow.MainWin.ShowOrHideDROWindow("Move CAD Dialog", true);
                                    }, true);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            // Reached for single clicks and multi-clicks alike; InputDown itself
                            // decides from the click count and the handle state what the press
                            // means.
                            return InputDown(in_state.GetActiveEvent().ClickCount,in_state.GetEventSource(), in_state.GetEventPath(), (Point)in_state.GetLocation());
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                // Any failure in the press is logged and swallowed, and the handler then returns
                // false.
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
            return false;
        }

        /// <summary>
        /// While a drag is in progress and the trigger is held, each move goes to InputMove.
        /// Otherwise, with handles shown, the pointer only hover-highlights. The handler returns
        /// false outside the Movecad mode or on error.
        /// </summary>
        public override bool OnMouseMove(MouseState in_state)
        {
            try
            {
                if (TreeModel.MPCurrentOperationMode == MPOperationMode.Movecad)
                {
                    if (IsMouseTriggered(in_state))
                    {
                        if (move_geometry != Movement.None)
                        {
                            // The event path lets InputMove convert window points to world space
                            // through the same view chain the event came from.
                            KeyPath path_to_segment = new KeyPath(in_state.GetEventPath());
                            return InputMove(path_to_segment, (Point)in_state.GetLocation());
                        }
                    }
                    if (are_handles_on)
                    {
                        WindowKey source = in_state.GetEventSource();
                        return HighlightHandles(source, in_state.GetEventPath(), (Point)in_state.GetLocation());
                    }
                }
                
            }
            catch (Exception ex)
            {
                
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
                
            }
            return false;
        }

        /// <summary>
        /// Acts only when the trigger button is no longer reported down, and lets InputUp finish a
        /// drag or dismiss the handles. It returns false in every case, so the release is never
        /// consumed.
        /// </summary>
        public override bool OnMouseUp(MouseState in_state)
        {
            try
            {
                if (TreeModel.MPCurrentOperationMode == MPOperationMode.Movecad)
                {
                    if (!IsMouseTriggered(in_state))
                    {
                        InputUp((Point)in_state.GetLocation());
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
            return false;
        }

        /// <summary>
        /// Decides what a press means. A double-click with no handles picks an item and places the
        /// handles on it. A single click with handles either hits a handle, which starts a drag of
        /// the matching kind and fades the other handles, or misses, which leaves remove_handles
        /// set for InputUp. Returns true when handles were placed or a drag started, otherwise
        /// false.
        /// </summary>
        private bool InputDown(ulong in_click_count, WindowKey in_window, Key[] in_event_path, Point in_location)
        {
            try
            {
                if (!are_handles_on && in_click_count == 2)
                {
                    SelectionResults results;
                    // SelectByPoint returns the number of hits. Zero hits leaves the press
                    // unhandled, and only the first hit is used.
                    if (in_window.GetSelectionControl().SelectByPoint(in_location, geometry_selection_options, out results) > 0)
                    {
                        SelectionResultsIterator iterator = results.GetIterator();

                        SelectionItem selection_item = iterator.GetItem();

                        Key selected_key;

                        selection_item.ShowSelectedItem(out selected_key);

                        MatrixKit handles_origin;
                        // The handles start at the picked point. When the item's modelling matrix
                        // yields a translation they go to that origin instead, and rotations later
                        // turn about this point.
                        ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(SelectedCADName, false).ShowModellingMatrix(out handles_origin);
                        selection_item.ShowSelectionPosition(out handles_origin_point);
                        if (VisualizeUtilities.GetTranslationFromHoopsMatrix(handles_origin, out Point position))
                        {
                            handles_origin_point = new WorldPoint(position);
                        }

                        // The trail line and the arc center both begin at the handle origin.
                        trailing_line_start = (Point)handles_origin_point;
                        trailing_circle_center = (Point)handles_origin_point;

                        // When no handle type is requested, the press counts as handled but
                        // nothing is drawn.
                        bool is_trigger_mode = true;
                        foreach (var item in requested_handle_type)
                        {
                            if (item)
                            {
                                is_trigger_mode = false;
                                break;
                            }
                        }

                        if (is_trigger_mode)
                        {
                            return true;
                        }
                        // InsertHandles builds the requested handles and sets are_handles_on;
                        // Update makes them appear.
                        InsertHandles();
                        last_attached_view.Update();
                        return true;
                    }
                }
                else if (in_click_count == 1 && are_handles_on)
                {
                    // The click is treated as off the handles until a hit proves otherwise;
                    // InputUp reads this flag together with the saved position.
                    remove_handles = true;
                    input_down_position = in_location;

                    KeyPath path = new KeyPath();
                    // The scope is the handles segment followed by the event path, so only handle
                    // geometry in this view can be hit.
                    path.PushBack(handles_segment).PushBack(in_event_path);

                    handles_selection_options.SetScope(path);

                    SelectionResults results;
                    if (in_window.GetSelectionControl().SelectByPoint(in_location, handles_selection_options, out results) > 0)
                    {
                        SelectionResultsIterator iterator = results.GetIterator();
                        while (iterator.IsValid())
                        {
                            Key selected_key;
                            iterator.GetItem().ShowSelectedItem(out selected_key);

                            // Hits owned by any segment other than the geometry segment or the
                            // center sphere segment are skipped, and the next hit is tried.
                            SegmentKey owner = selected_key.Owner();
                            if (owner == handles_geometry || owner == center_sphere)
                            {
                                // The projection is kept so InputMove can choose the ray depths
                                // for this drag.
                                last_attached_view.GetSegmentKey().GetCameraControl().ShowProjection(ref camera_projection);

                                remove_handles = false;
                                iterator.GetItem().ShowSelectionPosition(out movement_start_point);

                                // Arrows translate along their own axis. Each arc rotates about
                                // the normal of the plane its points lie in: arc_x (XZ plane)
                                // about Y, arc_y (XY plane) about Z, arc_z (YZ plane) about X.
                                if (selected_key == x)
                                {
                                    move_geometry = Movement.Translation;
                                    movement_direction = Vector.XAxis();
                                }
                                else if (selected_key == y)
                                {
                                    move_geometry = Movement.Translation;
                                    movement_direction = Vector.YAxis();
                                }
                                else if (selected_key == z)
                                {
                                    move_geometry = Movement.Translation;
                                    movement_direction = Vector.ZAxis();
                                }
                                else if (selected_key == arc_x)
                                {
                                    move_geometry = Movement.Rotation;
                                    movement_direction = Vector.YAxis();
                                    base_vector = Vector.XAxis();
                                }
                                else if (selected_key == arc_y)
                                {
                                    move_geometry = Movement.Rotation;
                                    movement_direction = Vector.ZAxis();
                                    base_vector = Vector.YAxis();
                                }
                                else if (selected_key == arc_z)
                                {
                                    move_geometry = Movement.Rotation;
                                    movement_direction = Vector.XAxis();
                                    base_vector = Vector.ZAxis();
                                }
                                else if (selected_key == xy)
                                {
                                    // Squares drag within their own plane, so the normal is the
                                    // axis missing from the name: Z for xy, X for yz, Y for xz.
                                    move_geometry = Movement.PlaneTranslation;
                                    movement_plane = new Plane(0.0f, 0.0f, 1.0f, 0.0f);
                                }
                                else if (selected_key == yz)
                                {
                                    move_geometry = Movement.PlaneTranslation;
                                    movement_plane = new Plane(1.0f, 0.0f, 0.0f, 0.0f);
                                }
                                else if (selected_key == xz)
                                {
                                    move_geometry = Movement.PlaneTranslation;
                                    movement_plane = new Plane(0.0f, 1.0f, 0.0f, 0.0f);
                                }
                                else if (selected_key == center)
                                {
                                    // The center sphere drags in the plane facing the camera. Its
                                    // normal is the unit vector from the camera position to the
                                    // target, so the item moves parallel to the screen.
                                    move_geometry = Movement.ViewPlaneTranslation;
                                    CameraKit camera = new CameraKit();
                                    GetAttachedView().GetSegmentKey().ShowCamera(out camera);
                                    camera.ShowTarget(out Point target_position);
                                    camera.ShowPosition(out Point camera_position);
                                    Vector normal_vector = new Vector(target_position - camera_position);
                                    normal_vector = normal_vector.Normalize(false, 1e-020f);
                                    movement_plane = new Plane(normal_vector.x, normal_vector.y, normal_vector.z, 0.0f);
                                }


                                // On each canvas, every current handle other than the pressed one
                                // is faded with the transparency style; InputUp later removes the
                                // same highlights.
                                foreach (Canvas _canvas in canvases)
                                {
                                    HighlightControl highlight_control = _canvas.GetWindowKey().GetHighlightControl();
                                    if (current_handle_type[3] && selected_key != x)
                                    {
                                        highlight_control.Highlight(x, partial_transparency_options);
                                    }

                                    if (current_handle_type[4] && selected_key != y)
                                    {
                                        highlight_control.Highlight(y, partial_transparency_options);
                                    }

                                    if (current_handle_type[5] && selected_key != z)
                                    {
                                        highlight_control.Highlight(z, partial_transparency_options);
                                    }

                                    if (current_handle_type[0] && selected_key != arc_x)
                                    {
                                        highlight_control.Highlight(arc_x, partial_transparency_options);
                                    }

                                    if (current_handle_type[1] && selected_key != arc_y)
                                    {
                                        highlight_control.Highlight(arc_y, partial_transparency_options);
                                    }

                                    if (current_handle_type[2] && selected_key != arc_z)
                                    {
                                        highlight_control.Highlight(arc_z, partial_transparency_options);
                                    }

                                    if (current_handle_type[6] && selected_key != xy)
                                    {
                                        highlight_control.Highlight(xy, partial_transparency_options);
                                    }

                                    if (current_handle_type[7] && selected_key != yz)
                                    {
                                        highlight_control.Highlight(yz, partial_transparency_options);
                                    }

                                    if (current_handle_type[8] && selected_key != xz)
                                    {
                                        highlight_control.Highlight(xz, partial_transparency_options);
                                    }

                                    if (current_handle_type[9] && selected_key != center)
                                    {
                                        highlight_control.Highlight(center, partial_transparency_options);
                                    }
                                }

                                // for the trailing geometry
                                handles_trail.GetVisibilityControl().SetEverything(true);
                                // Any old arc is deleted, and the next arc starts at the pressed
                                // point, with the drag axis as its rotation.
                                trailing_circle.Delete();
                                trailing_circle_start = (Point)movement_start_point;
                                trailing_rotation = movement_direction;

                                // When a translation follows a translation, the new line starts
                                // where the old line ended instead of at the handle origin.
                                if (previous_movement == Movement.Translation && !trailing_line.Empty())
                                {
                                    trailing_line.ShowPoints(out Point[] poitn);
                                    trailing_line_start = poitn[1];
                                }

                                // Stored so the next press can tell whether it follows a
                                // translation.
                                previous_movement = move_geometry;

                                return true;
                            }
                            iterator.Next();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Turns one mouse move into one incremental step of the current drag. A world-space ray
        /// through the pointer is cut with the drag plane, or brought as close as possible to the
        /// arrow axis, giving movement_result. The step from movement_start_point to that result
        /// moves the handles and the preview and updates the trail, then becomes the new start, and
        /// the readouts are refreshed. Returns true after a step, false after a NaN angle or an
        /// error.
        /// </summary>
        private bool InputMove(KeyPath in_path, Point in_location)
        {
            try
            {
                // Two window points at the pointer with different depths form the ray: 0 and 0.5
                // for an orthographic camera, -10000 and 10000 otherwise. Both are converted to
                // world space along the event path.
                Point a = in_location, b = in_location;
                if (camera_projection == Camera.Projection.Orthographic)
                {
                    a.z = 0.0f;
                    b.z = 0.5f;
                }
                else
                {
                    a.z = -10000.0f;
                    b.z = 10000.0f;
                }
                in_path.ConvertCoordinate(Coordinate.Space.Window, a, Coordinate.Space.World, out a);
                in_path.ConvertCoordinate(Coordinate.Space.Window, b, Coordinate.Space.World, out b);

                MatrixKit handles_origin = MatrixKit.GetDefault();
                // The handle segment's current matrix gives the world axis and the handle origin
                // that every branch below uses.
                handles_segment.ShowModellingMatrix(out handles_origin);

                Vector movement = movement_direction;
                movement = handles_origin.Transform(movement_direction);

                Point movement_result;
                if (move_geometry == Movement.Rotation)
                {
                    // For a rotation the ray is cut with the plane through the drag start whose
                    // normal is the world axis, so the result stays in the rotation plane.
                    Plane plane = new Plane(movement, (Point)movement_start_point);
                    movement_result = plane.IntersectLineSegment2(a, b);
                }
                else if (move_geometry == Movement.PlaneTranslation || move_geometry == Movement.ViewPlaneTranslation)
                {
                    // Square planes are local and are mapped through the handle matrix; the
                    // center's plane is already in world space. Either way the plane is moved to
                    // pass through the drag start before the ray is cut with it.
                    Plane plane = movement_plane;
                    if (move_geometry == Movement.PlaneTranslation)
                    {
                        plane = handles_origin.Transform(plane);
                    }
                    plane = new Plane(new Vector(plane), (Point)movement_start_point);
                    movement_result = plane.IntersectLineSegment2(a, b);
                }
                else
                {
                    // For an arrow, the result is the point on the pointer ray closest to the
                    // segment from the handle origin to the origin plus the world axis.
                    Point handles_origin_point = new Point(0.0f, 0.0f, 0.0f);
                    handles_origin_point = handles_origin.Transform(handles_origin_point);
                    Point handles_movement_point = handles_origin_point + movement;

                    ClosestPointLineLine(a, b, handles_origin_point, handles_movement_point, out movement_result, out Point temp);
                }

                // Only the part of the step along the world axis is kept: the dot product with the
                // world axis gives its length, which is applied to the local axis and mapped back
                // through the handle matrix. Example with an identity handle matrix and the X
                // arrow: a raw step of (3,1,0) becomes (3,0,0).
                if (move_geometry == Movement.Translation)
                {
                    Vector movement_vector = movement_result - (Point)movement_start_point;
                    Vector movement_move = movement_vector.Dot(movement) * movement_direction;
                    movement_move = handles_origin.Transform(movement_move);

                    // The handles and the arc center follow the same world offset.
                    handles_segment.GetModellingMatrixControl().Translate(movement_move.x, movement_move.y, movement_move.z);
                    trailing_circle_center += movement_move;

                    // The trail end is the old line's end moved by this step, or, on the first
                    // step with no line yet, the line start plus the step.
                    if (display_trailing_geometry)
                    {
                        Point movement_end_point;
                        if (!trailing_line.Empty())
                        {
                            trailing_line.ShowPoints(out Point[] old_points);
                            movement_end_point = old_points[1];
                            movement_end_point = movement_end_point + movement_move;
                        }
                        else
                        {
                            float _length = (float)movement_move.Length();
                            Vector _vec = movement_move;
                            movement_end_point = trailing_line_start + _vec.Normalize(false, 1e-020f) * _length;
                        }

                        // The trail pieces are deleted and redrawn on every step rather than
                        // edited: a marker at the line start and a line to the new end.
                        trailing_circle.Delete();
                        trailing_line.Delete();
                        trailing_line.Reset();
                        trail_marker.Delete();

                        trail_marker = handles_trail.InsertMarker(trailing_line_start);
                        trailing_line = handles_trail.InsertLine(trailing_line_start, movement_end_point);

                        try
                        {
                            // The text shows the start-to-end distance in the selected length unit
                            // at the line's midpoint. An existing text is deleted first, so only
                            // one is shown.
                            if (TextKeyMove == null)
                            {
                                TextKitMove.SetText(UnitsConverter.ConvertToSelectedLengthUnitAndToString(VisualizeUtilities.DistanceBetween2HPSPoints(trailing_line_start, movement_end_point)));
                                TextKitMove.SetPosition(Point.Midpoint(trailing_line_start, movement_end_point));
                                TextKeyMove = handles_trail.InsertText(TextKitMove);
                            }
                            else
                            {
                                TextKeyMove.Delete();
                                TextKitMove.SetText(UnitsConverter.ConvertToSelectedLengthUnitAndToString(VisualizeUtilities.DistanceBetween2HPSPoints(trailing_line_start, movement_end_point)));
                                TextKitMove.SetPosition(Point.Midpoint(trailing_line_start, movement_end_point));
                                TextKeyMove = handles_trail.InsertText(TextKitMove);
                            }

                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception While Adding Text Message: " + e.Message);
                            LogError.logger.Error("Exception While Adding Text Stack Trace: " + e.StackTrace);
                        }
                    }

                    // When reference_segment has a matrix, the world step is brought into its
                    // frame through the inverse. Each component is then multiplied by the squared
                    // length of the matching axis read from that inverse. With only a uniform
                    // scale of 2 on the reference, a step of (4,0,0) becomes (2,0,0) and then
                    // (0.5,0,0).
                    if (reference_segment.ShowModellingMatrix(out MatrixKit reference_matrix))
                    {
                        reference_matrix = reference_matrix.Invert();
                        movement_move = reference_matrix.Transform(movement_move);
                        if (reference_matrix.ShowElements(out float[] reference_matrix_elements))
                        {
                            Vector reference_x_axis = new Vector(reference_matrix_elements[0], reference_matrix_elements[1], reference_matrix_elements[2]);
                            Vector reference_y_axis = new Vector(reference_matrix_elements[4], reference_matrix_elements[5], reference_matrix_elements[6]);
                            Vector reference_z_axis = new Vector(reference_matrix_elements[8], reference_matrix_elements[9], reference_matrix_elements[10]);
                            movement_move.x *= (float)reference_x_axis.LengthSquared();
                            movement_move.y *= (float)reference_y_axis.LengthSquared();
                            movement_move.z *= (float)reference_z_axis.LengthSquared();
                        }
                    }
                    // Only the preview moves; the item's own segment keeps its matrix until the
                    // commit.
                    temporary_segment_to_move.GetModellingMatrixControl().Translate(movement_move.x, movement_move.y, movement_move.z);

                    // The result becomes the next step's start, so each call applies only the new
                    // part of the drag.
                    movement_start_point = new WorldPoint(movement_result);
                    last_attached_view.Update();
                }
                else if (move_geometry == Movement.PlaneTranslation || move_geometry == Movement.ViewPlaneTranslation)
                {
                    // Square and center drags take the full step within the plane, with no
                    // projection onto an axis.
                    Vector movement_vector = movement_result - (Point)movement_start_point;

                    handles_segment.GetModellingMatrixControl().Translate(movement_vector.x, movement_vector.y, movement_vector.z);
                    // These drags draw no trail. The arc, marker and line are removed, while the
                    // next line start and the arc center are shifted by the step, so later drags
                    // start from the moved handles.
                    trailing_circle.Delete();
                    trail_marker.Delete();

                    if (!trailing_line.Empty())
                    {
                        trailing_line.ShowPoints(out Point[] old_points);
                        old_points[1] = new Point(old_points[1].x + movement_vector.x,
                            old_points[1].y + movement_vector.y, old_points[1].z + movement_vector.z);
                        trailing_line_start = old_points[1];
                    }
                    else
                    {
                        trailing_line_start = new Point(trailing_line_start.x + movement_vector.x,
                          trailing_line_start.y + movement_vector.y, trailing_line_start.z + movement_vector.z);
                    }

                    trailing_circle_center = new Point(trailing_circle_center.x + movement_vector.x,
                        trailing_circle_center.y + movement_vector.y, trailing_circle_center.z + movement_vector.z);

                    trailing_line.Delete();
                    trailing_line.Reset();
                    trailing_rotation = Vector.Zero();

                    if (reference_segment.ShowModellingMatrix(out MatrixKit reference_matrix))
                    {
                        reference_matrix = reference_matrix.Invert();
                        movement_vector = reference_matrix.Transform(movement_vector);
                        if (reference_matrix.ShowElements(out float[] reference_matrix_elements))
                        {
                            Vector reference_x_axis = new Vector(reference_matrix_elements[0], reference_matrix_elements[1], reference_matrix_elements[2]);
                            Vector reference_y_axis = new Vector(reference_matrix_elements[4], reference_matrix_elements[5], reference_matrix_elements[6]);
                            Vector reference_z_axis = new Vector(reference_matrix_elements[8], reference_matrix_elements[9], reference_matrix_elements[10]);
                            movement_vector.x *= (float)reference_x_axis.LengthSquared();
                            movement_vector.y *= (float)reference_y_axis.LengthSquared();
                            movement_vector.z *= (float)reference_z_axis.LengthSquared();
                        }
                    }
                    temporary_segment_to_move.GetModellingMatrixControl().Translate(movement_vector.x,
                        movement_vector.y, movement_vector.z);

                    movement_start_point = new WorldPoint(movement_result);
                    last_attached_view.Update();
                }
                else if (move_geometry == Movement.Rotation)
                {
                    // Elements 12 to 14 of the handle matrix are its translation, the handle
                    // origin in world space, which serves as the rotation center.
                    handles_origin.ShowElements(out float[] handles_origin_elements);
                    Vector handles_origin_location = new Vector(handles_origin_elements[12], handles_origin_elements[13], handles_origin_elements[14]);
                    Vector start_vector = new Vector(movement_start_point.x - handles_origin_location.x, movement_start_point.y - handles_origin_location.y, movement_start_point.z - handles_origin_location.z);
                    start_vector = start_vector.Normalize(false, 1e-020f);

                    Vector end_vector = new Vector(movement_result - handles_origin_location);
                    end_vector = end_vector.Normalize(false, 1e-020f);

                    // The sign comes from the cross product of the start and end directions dotted
                    // with the world axis, so turning one way gives a positive angle and the other
                    // way a negative one.
                    float rotation_dir = start_vector.Cross(end_vector).Dot(movement);

                    // The Acos result in radians is multiplied by 25 and used as the rotation
                    // angle. Example: a start/end dot product of 0.99985 gives about 0.0173, and
                    // an angle of about 0.433.
                    float rotation_angle = (float)System.Math.Acos(end_vector.Dot(start_vector));
                    rotation_angle = (float)25 * rotation_angle;
                    if (rotation_dir < 0)
                    {
                        rotation_angle = -rotation_angle;
                    }
                    // A dot product that rounding pushes just past 1 makes Acos return NaN. The
                    // step is then dropped: nothing moves and false is returned.
                    if (double.IsNaN(rotation_angle))
                    {
                        return false;
                    }
                    System.Console.WriteLine("angle: " + rotation_angle);

                    // Rotates about the world axis through the handle origin: move the origin to
                    // zero, rotate, move back. The result is concatenated onto the handle matrix,
                    // so the steps accumulate.
                    MatrixKit rotation_matrix = new MatrixKit();
                    rotation_matrix.Translate(-handles_origin_location.x, -handles_origin_location.y, -handles_origin_location.z);
                    rotation_matrix.RotateOffAxis(movement, rotation_angle);
                    rotation_matrix.Translate(handles_origin_location.x, handles_origin_location.y, handles_origin_location.z);
                    handles_segment.GetModellingMatrixControl().Concatenate(rotation_matrix);

                    if (display_trailing_geometry)
                    {
                        Point circle_end, circle_middle;
                        // With an arc already drawn, its end is carried round by this step and its
                        // middle is kept. When the new sign disagrees with the last step's while
                        // the end is within 90 degrees of the start, the middle is recomputed from
                        // the end's offset from the center instead.
                        if (trailing_circle.Type() != HPS.Type.None)
                        {
                            trailing_circle.ShowEnd(out circle_end);
                            circle_end = rotation_matrix.Transform(circle_end);
                            trailing_circle.ShowMiddle(out circle_middle);

                            Vector end_to_center = new Vector(circle_end - trailing_circle_center);
                            Vector end_to_center_normalized = end_to_center;

                            Vector start_to_center = new Vector(trailing_circle_start - trailing_circle_center);

                            end_to_center = end_to_center.Normalize(false, 1e-020f);
                            start_to_center = start_to_center.Normalize(false, 1e-020f);

                            Vector cross = end_to_center.Cross(start_to_center);
                            float rotationDir = cross.Dot(movement);

                            if (rotationDir * rotation_direction <= 0 && end_to_center.Dot(start_to_center) > 0)
                            {
                                circle_middle = ComputeMiddlePoint(ref end_to_center_normalized, trailing_circle_start, trailing_circle_center);
                            }
                            rotation_direction = (float)rotationDir;
                        }
                        else
                        {
                            circle_end = rotation_matrix.Transform(trailing_circle_start);
                            Vector start_to_end = circle_end - trailing_circle_start;
                            circle_middle = ComputeMiddlePoint(ref start_to_end, trailing_circle_start, trailing_circle_center);

                            Vector start_to_center = trailing_circle_start - trailing_circle_center;
                            start_to_center = start_to_center.Normalize(false, 1e-020f);
                            Vector cross = start_to_end.Cross(start_to_center);

                            rotation_direction = (float)cross.Dot(movement);
                        }

                        // All trail pieces are rebuilt: a marker at the arc start and a
                        // three-point arc through start, middle and end.
                        trailing_line.Delete();
                        trailing_line.Reset();
                        trailing_circle.Delete();
                        trail_marker.Delete();

                        trail_marker = handles_trail.InsertMarker(trailing_circle_start);
                        trailing_circle = handles_trail.InsertCircularArc(trailing_circle_start, circle_middle, circle_end);
                        try
                        {
                            // The angle text shows the running total since the item was picked, in
                            // the selected angle unit. The first text sits at the arc center, and
                            // later ones at the midpoint of the arc's start and end.
                            TotalAngleMoved = TotalAngleMoved + rotation_angle;
                            if (TextKeyMove == null)
                            {
                                TextKitMove.SetText(UnitsConverter.ConvertToSelectedAngleUnitAndToString(TotalAngleMoved));
                                TextKitMove.SetPosition(trailing_circle_center);
                                TextKeyMove = handles_trail.InsertText(TextKitMove);
                            }
                            else
                            {
                                TextKeyMove.Delete();
                                TextKitMove.SetText(UnitsConverter.ConvertToSelectedAngleUnitAndToString(TotalAngleMoved));
                                TextKitMove.SetPosition(Point.Midpoint(trailing_circle_start, circle_end));
                                TextKeyMove = handles_trail.InsertText(TextKitMove);
                            }

                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception While Adding Text Message: " + e.Message);
                            LogError.logger.Error("Exception While Adding Text Stack Trace: " + e.StackTrace);
                        }
                    }

                    // With a reference matrix, the rotation is rebuilt in that frame: the center
                    // and the axis go through the inverse reference matrix, then the same
                    // translate-rotate-translate is formed. Without one, the world rotation is
                    // applied to the preview as it is.
                    if (reference_segment.ShowModellingMatrix(out MatrixKit reference_matrix))
                    {
                        rotation_matrix = MatrixKit.GetDefault();
                        MatrixKit inverse_reference = reference_matrix.Invert();
                        Point rotation_origin = new Point(handles_origin_location.x, handles_origin_location.y, handles_origin_location.z);
                        rotation_origin = inverse_reference.Transform(rotation_origin);

                        movement = inverse_reference.Transform(movement);

                        rotation_matrix.Translate(-rotation_origin.x, -rotation_origin.y, -rotation_origin.z);
                        rotation_matrix.RotateOffAxis(movement, rotation_angle);
                        rotation_matrix.Translate(rotation_origin.x, rotation_origin.y, rotation_origin.z);
                    }
                    temporary_segment_to_move.GetModellingMatrixControl().Concatenate(rotation_matrix);

                    movement_start_point = new WorldPoint(movement_result);
                    last_attached_view.Update();
                }

                // The readouts reflect the whole preview matrix since the pick, not just this
                // step. X, Y and Z come from the first vector Decompose returns, and Rx, Ry, Rz
                // from Euler angles of the row-major form. A failure here is only logged, and the
                // step still returns true.
                try
                {
                    temporary_segment_to_move.ShowModellingMatrix(out MatrixKit txntmpappliedmat);
                    Vector txMoved = default(Vector), ryMoved = default(Vector);
                    Quaternion rzMoved = default(Quaternion);
                    txntmpappliedmat.Decompose(ref txMoved, ref ryMoved, ref rzMoved);

                    RTDataX = UnitsConverter.ConvertLengthToDisplay(txMoved.x);
                    RTDataY = UnitsConverter.ConvertLengthToDisplay(txMoved.y);
                    RTDataZ = UnitsConverter.ConvertLengthToDisplay(txMoved.z);

                    txntmpappliedmat.ShowElements(out float[] movedElements);
                    RPW anglesMoved = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(movedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                    RTDataRx = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Roll);
                    RTDataRy = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Pitch);
                    RTDataRz = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Yaw);
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Updating DRO Message: " + e.Message);
                    LogError.logger.Error("Exception Updating DRO Stack Trace: " + e.StackTrace);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
            return false;
        }

        /// <summary>
        /// Returns a point on the circle around center through start, in the direction of start
        /// plus half of the given vector; the vector is normalized in place through ref. Example:
        /// start (1,0,0), center at the origin, vector (-1,1,0): halfway point (0.5,0.5,0),
        /// direction (0.707,0.707,0), result (0.707,0.707,0) at radius 1. On an exception the
        /// origin is returned.
        /// </summary>
        private Point ComputeMiddlePoint(ref Vector end_to_start, Point start, Point center)
        {
            try { 
            float length = (float)end_to_start.Length();
            end_to_start = end_to_start.Normalize(false, 1e-020f);
            Point extrapolated_point = start + (end_to_start) * (length / 2.0f);

            var opposite_side = (float)new Vector(start - center).Length();
            var ex_center=new Vector(extrapolated_point - center) ;
            ex_center = ex_center.Normalize(false, 1e-020f);
            return center + (ex_center) * opposite_side;
            }
            catch(Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
            return new Point(0.0f, 0.0f, 0.0f);
        }
        /// <summary>
        /// Ends a press. A click that missed every handle dismisses the handles and commits, but
        /// only when released at the press location. After a drag, the faded handles are restored
        /// on every canvas and the trail is hidden. move_geometry goes back to None on every path
        /// that reaches the end, including after an error.
        /// </summary>
        private void InputUp(Point in_location)
        {
            try
            {
                if (are_handles_on && remove_handles)
                {
                    // The comparison is exact, so a release even one pixel away counts as a drag:
                    // it clears the flag and leaves the handles up.
                    if (in_location != input_down_position)
                    {
                        remove_handles = false;
                        return;
                    }
                    else
                    {
                        DismissHandles();
                    }
                }
                else if (are_handles_on && move_geometry != Movement.None)
                {
                    // Removes the fades InputDown added, guided by current_handle_type so only
                    // handles that were built are touched.
                    foreach (Canvas _canvas in canvases)
                    {
                        HighlightControl highlight_control = _canvas.GetWindowKey().GetHighlightControl();
                        if (current_handle_type[3])
                        {
                            highlight_control.Unhighlight(x, partial_transparency_options);
                        }
                        if (current_handle_type[4])
                        {
                            highlight_control.Unhighlight(y, partial_transparency_options);
                        }
                        if(current_handle_type[5])
                        {
                            highlight_control.Unhighlight(z, partial_transparency_options);
                        }

                        if (current_handle_type[0])
                        {
                            highlight_control.Unhighlight(arc_x, partial_transparency_options);
                        }
                        if (current_handle_type[1])
                        {
                            highlight_control.Unhighlight(arc_y, partial_transparency_options);
                        }
                        if(current_handle_type[2])
                        {
                            highlight_control.Unhighlight(arc_z, partial_transparency_options);
                        }

                        if (current_handle_type[6])
                        {
                            highlight_control.Unhighlight(xy, partial_transparency_options);
                        }
                        if (current_handle_type[7])
                        {
                            highlight_control.Unhighlight(yz, partial_transparency_options);
                        }
                        if (current_handle_type[8])
                        {
                            highlight_control.Unhighlight(xz, partial_transparency_options);
                        }

                        if (current_handle_type[9])
                        {
                            highlight_control.Unhighlight(center, partial_transparency_options);
                        }
                    }

                    handles_trail.GetVisibilityControl().SetEverything(false);

                    last_attached_view.Update();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
            move_geometry = Movement.None;
        }
        /// <summary>
        /// Builds the requested handle sets in handles_geometry and records which ones exist in
        /// current_handle_type. It then turns off visual effects and bounding for the handles, and
        /// moves the whole handle segment to handles_origin_point. All handle geometry is made
        /// around the local origin, so this translation is what places it.
        /// </summary>
        private void InsertHandles()
        {
            try { 
            handles_segment.SetMaterialPalette("HPS_handles_material_map");
            handles_geometry = handles_segment.Subsegment("handles_geometry");

            Point origin = new Point(0.0f, 0.0f, 0.0f);
            Vector vector_to_handles = (Point)handles_origin_point - origin;

            // Indices 3-5 request the X, Y and Z arrows; a set is built only if at least one of
            // its three flags is on.
            if (requested_handle_type[3] ||
                requested_handle_type[4] ||
                requested_handle_type[5])
            {
                InsertAxisTranslationHandles(requested_handle_type[3],
                                             requested_handle_type[4],
                                             requested_handle_type[5]);
            }

            if (requested_handle_type[0] ||
                requested_handle_type[1] ||
                requested_handle_type[2])
            {
                InsertRotationHandles(requested_handle_type[0],
                                      requested_handle_type[1],
                                      requested_handle_type[2]);
            }

            if (requested_handle_type[6] ||
                requested_handle_type[7] ||
                requested_handle_type[8])
            {
                InsertPlaneTranslationHandles(requested_handle_type[6],
                                              requested_handle_type[7],
                                              requested_handle_type[8]);
            }

            if (requested_handle_type[9])
            {
                InsertCenterPoint();
            }

            // InputDown and InputUp fade and unfade handles by current_handle_type, so it must
            // match what was just built.
            for (int i = 0; i <= 9; ++i)
            {
                current_handle_type[i] = requested_handle_type[i];
            }

            handles_segment.GetVisualEffectsControl().SetSimpleReflection(false)
                                                     .SetSimpleShadow(false)
                                                     .SetSilhouetteEdgesEnabled(false)
                                                     .SetPostProcessEffectsEnabled(false);
            // Bounding exclusion keeps the handles out of the segment's bounding calculations.
            handles_segment.GetBoundingControl().SetExclusion(true);

            handles_segment.GetModellingMatrixControl().Translate(vector_to_handles.x, vector_to_handles.y, vector_to_handles.z);
            // The transform mask is set for camera scale and camera perspective scale on the
            // geometry segment, masking those parts of the camera transform from the handle
            // shapes.
            handles_geometry.GetTransformMaskControl().SetCameraScale(true).SetCameraPerspectiveScale(true);
            are_handles_on = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Builds each requested arrow as a variable-radius cylinder along a local axis from the
        /// origin. With the defaults the length is 0.16, the shaft radius 0.005 and there are 30
        /// points. The last ceil(30 x 0.15) = 5 points form the head, with radii from 0.0125 down
        /// to 0 in steps of 0.003125. Vertex colors pick palette entries 0, 1 and 2.
        /// </summary>
        private void InsertAxisTranslationHandles(bool in_x, bool in_y, bool in_z)
        {
            try { 
            //To create the main translate axis handles
            Point origin = new Point(0.0f, 0.0f, 0.0f);
            float length = handles_length * 2.0f;
            float arrowBase = handles_radius * 2.0f;

            // One radius per point; the tail of the list is overwritten with the head's falling
            // radii, starting at 2.5 times the shaft radius.
            List<float> radiiList = Enumerable.Repeat(arrowBase, (int)arc_points).ToList();
            int num_tip_points = (int)Math.Ceiling(arc_points * tip_size);
            int start = radiiList.Count - num_tip_points;
            // The step divides by num_tip_points - 1, so the head needs at least two points.
            float tipradius_step = arrowBase * 2.5f / (num_tip_points - 1);

            for (var i = 0; i < num_tip_points; ++i)
                radiiList[start + i] = tipradius_step * (num_tip_points - 1 - i);

            // One kit serves all three arrows: the radii stay, and only the points are replaced
            // before each insert.
            CylinderKit cyl = new CylinderKit();
            cyl.SetCaps(Cylinder.Capping.Both).SetRadii(radiiList.ToArray());

            if (in_x)
            {
                List<Point> pts = new List<Point>();
                // Points are spaced by length / arc_points from the origin, so the last one is at
                // 29/30 of the length with the defaults.
                for (var i = 0; i < (int)arc_points; ++i)
                    pts.Add(new Point(origin + Vector.XAxis() * length * i / (int)arc_points));
                cyl.SetPoints(pts.ToArray());
                x = handles_geometry.InsertCylinder(cyl);
                x.SetVertexIndexColorsByRange(0, Enumerable.Repeat(0f, (int)arc_points).ToArray());

            }
            if (in_y)
            {
                List<Point> pts = new List<Point>();
                for (var i = 0; i < (int)arc_points; ++i)
                    pts.Add(new Point(origin + Vector.YAxis() * length * (float)i / (int)arc_points));
                cyl.SetPoints(pts.ToArray());
                y = handles_geometry.InsertCylinder(cyl);
                y.SetVertexIndexColorsByRange(0, Enumerable.Repeat(1f, (int)arc_points).ToArray());
            }
            if (in_z)
            {
                List<Point> pts = new List<Point>();
                for (var i = 0; i < (int)arc_points; ++i)
                    pts.Add(new Point(origin + Vector.ZAxis() * length * (float)i / (int)arc_points));
                cyl.SetPoints(pts.ToArray());
                z = handles_geometry.InsertCylinder(cyl);
                z.SetVertexIndexColorsByRange(0, Enumerable.Repeat(2f, (int)arc_points).ToArray());
            }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Builds each requested rotation arc as a cylinder bent along a circle of radius 0.16 +
        /// 0.045 = 0.205, tapered to a point at both ends. The same angles feed three circles, one
        /// per coordinate plane. Vertex colors pick palette entries 3, 4 and 5.
        /// </summary>
        private void InsertRotationHandles(bool in_x, bool in_y, bool in_z)
        {
            try {
                Point origin = new Point(0.0f, 0.0f, 0.0f);
                int segment_number = 30;
                float arc_offset = handles_length * 2.0f + this.arc_offset;

                // With arc_points at 30 this is 15, giving 30 points for i from -15 to 14.
                int half_segment_number = (int)Math.Ceiling((double)((int)this.arc_points / 2.0f) );

                List<Point> points_list_a = new List<Point>();
                List<Point> points_list_b = new List<Point>();
                List<Point> points_list_c = new List<Point>();

                for (int i = -half_segment_number; i < half_segment_number; ++i)
                {
                    // Angle in radians: i x 10.5 / (15 x 25) = i x 0.028, so the arc spans from
                    // -0.42 to 0.392 radians.
                    float alpha = i / (float)(half_segment_number * arc_angle) * 10.5f;
                    points_list_a.Add(new Point(origin.x + arc_offset * (float)(Math.Cos(alpha)), origin.y, origin.z + arc_offset * (float)(Math.Sin(alpha))));
                    points_list_b.Add(new Point(origin.x + arc_offset * (float)(Math.Sin(alpha)), origin.y + arc_offset * (float)(Math.Cos(alpha)), origin.z));
                    points_list_c.Add(new Point(origin.x, origin.y + arc_offset * (float)(Math.Sin(alpha)), origin.z + arc_offset * (float)(Math.Cos(alpha))));
                }

                // Five tip points at segment_number 30: radii 0, 0.003125 and so on up to 0.0125
                // at the start, mirrored at the end, with the shaft radius 0.005 in between.
                int num_tip_points = (int)Math.Ceiling(segment_number * tip_size);

                float cylRadius = handles_radius * 2.0f;

                float tipradius_step = cylRadius * 2.5f / (num_tip_points - 1);

                List<float> radii_list = Enumerable.Repeat(cylRadius, segment_number).ToList();

                for (int i = 0; i < num_tip_points; ++i)
                {
                    radii_list[i] = tipradius_step * i;
                }


                int index = segment_number - 1;
                for (int i = 0; i < num_tip_points; ++i)
                {
                    radii_list[index] = tipradius_step * i;
                    --index;
                }

                CylinderKit cylinder = new CylinderKit();
                cylinder.SetRadii(radii_list.ToArray()).SetCaps(Cylinder.Capping.Both);

                // The flags map to arcs as written: in_y builds arc_x in the XZ plane, in_z builds
                // arc_y in the XY plane, and in_x builds arc_z in the YZ plane.
                if (in_y)
                {
                    cylinder.SetPoints(points_list_a.ToArray());
                    arc_x = handles_geometry.InsertCylinder(cylinder);
                    arc_x.SetVertexIndexColorsByRange(0, Enumerable.Repeat(3.0f, half_segment_number * 2).ToArray());
                }

                if (in_z)
                {
                    cylinder.SetPoints(points_list_b.ToArray());
                    arc_y = handles_geometry.InsertCylinder(cylinder);
                    arc_y.SetVertexIndexColorsByRange(0, Enumerable.Repeat(4.0f, half_segment_number * 2).ToArray());
                }

                if (in_x)
                {
                    cylinder.SetPoints(points_list_c.ToArray());
                    arc_z = handles_geometry.InsertCylinder(cylinder);
                    arc_z.SetVertexIndexColorsByRange(0, Enumerable.Repeat(5.0f, half_segment_number * 2).ToArray());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }

        }
        /// <summary>
        /// Builds each requested square as one four-sided shell face of side 0.08 x 1.5 = 0.12, set
        /// off from both axes by 0.08 x 0.3 = 0.024, so it spans 0.024 to 0.144 in its plane. Face
        /// colors: xy uses palette entry 7, xz entry 6, yz entry 8.
        /// </summary>
        private void InsertPlaneTranslationHandles(bool in_x, bool in_y, bool in_z)
        {
            try { 
            Point origin = new Point(0.0f, 0.0f, 0.0f);
            float length = 0.08F;
            float offset = length * plane_offset;
            float plane_length = length * this.plane_length;

            List<Point> polygon_points = new List<Point>();
            // Facelist: one face of 4 vertices, indices 0 to 3 in order.
            int[] polygon_faces = new int[] { 4, 0, 1, 2, 3 };

            ShellKit shell = new ShellKit();
            shell.SetFacelist(polygon_faces);
            if (in_x)
            {
                polygon_points.Add(new Point(offset, offset, 0.0f));
                polygon_points.Add(new Point(offset + plane_length, offset, 0.0f));
                polygon_points.Add(new Point(offset + plane_length, offset + plane_length, 0.0f));
                polygon_points.Add(new Point(offset, offset + plane_length, 0.0f));
                shell.SetPoints(polygon_points.ToArray());
                xy = handles_geometry.InsertShell(shell);
                xy.SetFaceIndexColorsByRange(0, 1, 7.0f);
            }
            if (in_z)
            {
                polygon_points.Clear();
                polygon_points.Add(new Point(offset, 0.0f, offset));
                polygon_points.Add(new Point(offset + plane_length, 0.0f, offset));
                polygon_points.Add(new Point(offset + plane_length, 0.0f, offset + plane_length));
                polygon_points.Add(new Point(offset, 0.0f, offset + plane_length));
                shell.SetPoints(polygon_points.ToArray());
                xz = handles_geometry.InsertShell(shell);
                xz.SetFaceIndexColorsByRange(0, 1, 6.0f);
            }
            if (in_y)
            {
                polygon_points.Clear();
                polygon_points.Add(new Point(0.0f, offset, offset));
                polygon_points.Add(new Point(0.0f, offset + plane_length, offset));
                polygon_points.Add(new Point(0.0f, offset + plane_length, offset + plane_length));
                polygon_points.Add(new Point(0.0f, offset, offset + plane_length));
                shell.SetPoints(polygon_points.ToArray());
                yz = handles_geometry.InsertShell(shell);
                yz.SetFaceIndexColorsByRange(0, 1, 8.0f);
            }

            // Perimeter edges outline the squares; the setting applies to the whole geometry
            // segment.
            handles_geometry.GetVisibilityControl().SetPerimeterEdges(true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }

        }

        /// <summary>
        /// Builds the center sphere, radius 0.08 x 0.3 = 0.024, in its own subsegment; InputDown
        /// and HighlightHandles recognize it through that owner. Its face material is palette index
        /// 9.
        /// </summary>
        private void InsertCenterPoint()
        {
            try { 
            Point origin = new Point(0.0f, 0.0f, 0.0f);
            float radius = 0.08f * center_radius;

            SphereKit sphere = new SphereKit();
            sphere.SetCenter(origin).SetRadius(radius).SetBasis(Vector.XAxis(), Vector.YAxis());

            center_sphere = handles_geometry.Subsegment("center");
            center = center_sphere.InsertSphere(sphere);
            center_sphere.GetMaterialMappingControl().SetFaceMaterialByIndex(9f);

            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }

        }

        /// <summary>
        /// Finds the closest points between the line through p1 and q1 (c1, unbounded parameter sc)
        /// and the segment from p2 to q2 (c2, parameter tc held to 0..1). Example: p1 (0,0,-1), q1
        /// (0,0,1), p2 (-1,1,0), q2 (1,1,0) give a = c = 4, e = 2, f = -2 and u·v = 0, so sc = 8/16
        /// = 0.5 and tc = 0.5, c1 (0,0,0), c2 (0,1,0).
        /// </summary>
        private void ClosestPointLineLine(Point p1, Point q1, Point p2, Point q2, out Point c1, out Point c2)
        {
            c1 = new Point();
            c2 = new Point();

            try { 
            Vector u = q1 - p1,
                    v = q2 - p2,
                    w = p1 - p2;

            float a = u.Dot(u),         // always >= 0
                  c = v.Dot(v),         // always >= 0
                  e = v.Dot(w);
            float denom = 0.0f;
            float sc = 0.0f, tc = 0.0f, num = 0.0f;
            // Squared direction lengths at or below 1e-8 count as degenerate.
            float acc = 1e-8f;

            if (a <= acc && c<=acc)
            {                
                sc = tc = 0.0f;
                c1 = p1; c2 = p2;
            }
            if (a <= acc)
            {
                // first line degenerates to a point
                sc = 0.0f;
                tc = e / c;
            }
            else
            {
                float f = u.Dot(w);
                if (c <= acc)
                {
                    // second line degenerates to a point
                    tc = 0.0f;
                    sc = -f / a;
                }
                else
                {
                    // get the difference of the two closest points
                    //in_u.Dot(in_u) is not zero => general case
                    //if in_u.Dot(in_v) is zero then it is orthogonal
                    float dist_uv = u.Dot(v);

                    // A zero denominator means the directions are parallel; sc is then 0 and tc
                    // follows from the clamping below.
                    denom = a * c - dist_uv * dist_uv;
                    if (denom != 0)
                    {
                        sc = (dist_uv * e - f * c) / denom;
                    }
                    else
                    {
                        sc = 0.0f;
                    }

                    num = dist_uv * sc + e;
                    // When the closest point on the segment would fall before p2 or past q2, tc is
                    // clamped to 0 or 1 and sc is recomputed for that endpoint.
                    if (num < 0.0f)
                    {
                        tc = 0.0f;
                        sc = -f / a;
                    }
                    else if (num > c)
                    {
                        tc = 1.0f;
                        sc = (dist_uv - f) / a;
                    }
                    else
                    {
                        tc = num / c;
                    }
                }
            }
            c1 = p1 + u * sc;
            c2 = p2 + v * tc;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Hover highlighting. The first hit owned by the handle geometry or the center sphere
        /// replaces any previous highlight with the orange style and returns false. With no handle
        /// hit, an existing highlight is removed and true is returned; otherwise the result is
        /// false.
        /// </summary>
        private bool HighlightHandles(WindowKey in_window, Key[] in_event_path, Point in_location)
        {
            KeyPath path = new KeyPath();
            path.PushBack(handles_segment).PushBack(in_event_path);

            handles_selection_options.SetScope(path);

            SelectionResults results;
            if (in_window.GetSelectionControl().SelectByPoint(in_location, handles_selection_options, out results) > 0)
            {
                SelectionResultsIterator iterator = results.GetIterator();
                while (iterator.IsValid())
                {
                    Key selected_key;
                    iterator.GetItem().ShowSelectedItem(out selected_key);

                    SegmentKey owner = selected_key.Owner();
                    if ((owner == handles_geometry || owner == center_sphere))
                    {
                        if (highlighted_handle != null && !highlighted_handle.Empty())
                        {
                            in_window.GetHighlightControl().Unhighlight(highlighted_handle, highlight_options);
                        }
                        in_window.GetHighlightControl().Highlight(selected_key, highlight_options);
                        highlighted_handle = selected_key;
                        last_attached_view.Update();

                        something_is_highlighted = true;
                        return false;
                    }
                    iterator.Next();
                }
            }
            if (something_is_highlighted)
            {
                something_is_highlighted = false;
                in_window.GetHighlightControl().Unhighlight(highlighted_handle, highlight_options);
                highlighted_handle = new Key();
                last_attached_view.Update();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With handles shown, it commits the preview to the tree model and removes the handle
        /// geometry together with the handle matrix and mask. It then resets the drag and trail
        /// state and closes the move dialog through InvokeUIAction. The view is updated either way.
        /// </summary>
        public void DismissHandles(bool updateNominalFeatures=false)
        {
            try { 
            if (are_handles_on)
            {
                CommitChanges();

                // Flushing only geometry, through subsegments and includes, removes every handle
                // shape but keeps the subsegments themselves.
                handles_segment.Flush(Search.Type.Geometry, Search.Space.SubsegmentsAndIncludes);

                handles_segment.GetModellingMatrixControl().UnsetEverything();
                handles_segment.GetTransformMaskControl().UnsetEverything();
                are_handles_on = false;
                remove_handles = false;

                trailing_rotation = HPS.Vector.Zero();
                trailing_circle.Delete();

                trailing_line.Delete();
                trailing_line.Reset();

                trail_marker.Delete();

                rotation_direction = 0.0f;

                move_geometry = Movement.None;

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        mainWindow.MainWin.DeleteDROWindow("Move CAD Dialog");
                    }, true);
                }

            last_attached_view.Update();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Applies the preview's accumulated matrix to the picked item: for CAD_MODEL through
        /// TreeModel.MoveCAD, otherwise through the device-position call with the matrix in
        /// row-major order. The loading animation covers the call. The matrix is then appended to
        /// the item's undo history. The preview is emptied and deleted and the reference segment
        /// flushed, even when no item name is set.
        /// </summary>
        private void CommitChanges()
        {
            try { 
            temporary_segment_to_move.GetModellingMatrixControl().Show(out MatrixKit transform);

            if (!string.IsNullOrEmpty(SelectedCADName))
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                transform.ShowElements(out float[] TranslateMatrix);
                if(HoopsSegmentKeyIdentifier==API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL)
                {
                    mainWindow.TreeModel.MoveCAD(HoopsSegmentKeyIdentifier, this.SelectedCADName, transform);
                    last_attached_view.Update();
                }
                else
                {
                    mainWindow.TreeModel.AddDevicePositionOrFrameWithInstrumentCADMove(SelectedCADName, MeasureProUtilities.GetRowMajorFromColumnMajor(TranslateMatrix));
                }
                LoadingAnimationModel.Instance.HideAnimation();
                // The first commit for a name creates its history list; later commits append to
                // it.
                if (PreviousPositions.ContainsKey(SelectedCADName))
                {
                    PreviousPositions[SelectedCADName].Add(transform);
                }
                else
                {
                    PreviousPositions.Add(SelectedCADName, new List<MatrixKit>(1) { transform });
                }
            }
            else
            {
                LogError.logger.Warn("SelectedCADName is Null Or Empty");
            }

            temporary_segment_to_move.Flush(Search.Type.Geometry, Search.Space.SubsegmentsAndIncludes);
            temporary_segment_to_move.Delete();

            reference_segment.Flush();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Accepts length and radius only in (0, 1] and stores half of each, so an in_length of
        /// 0.16 gives handles_length 0.08. Out-of-range values keep the old size, while arc_points
        /// is taken as given. New sizes affect only handles built afterwards.
        /// </summary>
        private void SetHandlesAppearance(float in_length, float in_radius, uint in_arc_points)
        {
            try { 
            //check input validity
            if (in_length > 0.0f && in_length <= 1.0f)
            {
                handles_length = in_length / 2.0f;
            }
            if (in_radius > 0.0f && in_radius <= 1.0f)
            {
                handles_radius = in_radius / 2.0f;
            }
            arc_points = in_arc_points;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Reverts the last commit for the current item. For CAD_MODEL, the inverse of its recorded
        /// matrix is concatenated onto the item's segment and the features are updated; otherwise
        /// the inverse goes to the device-position call. The record is then removed. A name with no
        /// history, or an empty list, throws inside the try and is only logged.
        /// </summary>
        private void Undo()
        {
            try
            {
                if (TreeModel.MPCurrentOperationMode == MPOperationMode.Movecad)
                {
                    var UpdatedHoopsModelMatrix = PreviousPositions[SelectedCADName].Last();
                    if (UpdatedHoopsModelMatrix != null)
                    {
                        UpdatedHoopsModelMatrix = UpdatedHoopsModelMatrix.Invert();
                        UpdatedHoopsModelMatrix.ShowElements(out var TranslateMatrix);
                        LoadingAnimationModel.Instance.ShowAnimation(false, false);
                        if (HoopsSegmentKeyIdentifier == API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL)
                        {
                            ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.ToString(), false).Subsegment(SelectedCADName, false).GetModellingMatrixControl().Concatenate(UpdatedHoopsModelMatrix);
                            mainWindow.TreeModel.GetCAD(SelectedCADName).UpdateFeaturesAndTessalationAfterCADMove(MeasureProUtilities.GetRowMajorFromColumnMajor(TranslateMatrix));
                        }
                        else
                        {
                            mainWindow.TreeModel.AddDevicePositionOrFrameWithInstrumentCADMove(SelectedCADName, MeasureProUtilities.GetRowMajorFromColumnMajor(TranslateMatrix));
                        }
                        LoadingAnimationModel.Instance.HideAnimation();
                        last_attached_view.Update();
                        PreviousPositions[SelectedCADName].RemoveAt(PreviousPositions[SelectedCADName].Count - 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Gathers the points and vertex normals of the shells found by a search over the picked
        /// CAD item's subsegments, mapped through that segment's modelling matrix, into local
        /// lists.
        /// </summary>
        private void DumpTest(string namePrefix)
        {
            try { 
            SegmentKey SelectedSegment = ToolGrid.RootSegmentKey.Subsegment(API.Globals.HoopsSegmentKeyIdentifier.CAD_MODEL.ToString(), false).Subsegment(SelectedCADName, false);
            SelectedSegment.Find(HPS.Search.Type.Shell, HPS.Search.Space.Subsegments, out SearchResults results);
            var it = results.GetIterator();
            List<HPS.Point> points = new List<Point>();
            List<Vector> normals = new List<Vector>();

            SelectedSegment.GetModellingMatrixControl().Show(out MatrixKit transform);
            transform.ShowElements(out float[] FloatArray);
            while (it.IsValid())
            {
                var Selected = it.GetItem();
                if (Selected.Type() == HPS.Type.ShellKey)
                {
                    var meshData = new ShellKey(Selected);
                    meshData.ShowPoints(out Point[] pointsEX);
                    meshData.ShowFacelist(out var facesEx);
                    meshData.ShowVertexNormals(out var normalExist, out var normalsEx);
                    pointsEX = transform.Transform(pointsEX);
                    normalsEx = transform.Transform(normalsEx);
                    points.AddRange(pointsEX);
                    normals.AddRange(normalsEx);
                }

                it.Next();
            }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Applies a translation or rotation step toward a given world point the same way InputMove
        /// does for an arrow or arc drag, trail included, with intersection_point used as the
        /// step's end. It ends by refreshing the readouts from the preview matrix.
        /// </summary>
        private void ManualMove1(Movement movementType, Point intersection_point)
        {
            try
            {
                MatrixKit handles_origin = MatrixKit.GetDefault();
                handles_segment.ShowModellingMatrix(out handles_origin);

                Vector movement = movement_direction;
            movement = handles_origin.Transform(movement_direction);

            // The translation branch matches InputMove's arrow step, without the distance text.
            if (movementType == Movement.Translation)
            {
                Vector movement_vector = intersection_point - (Point)movement_start_point;
                Vector movement_move = movement_vector.Dot(movement) * movement_direction;
                movement_move = handles_origin.Transform(movement_move);

                handles_segment.GetModellingMatrixControl().Translate(movement_move.x, movement_move.y, movement_move.z);
                trailing_circle_center += movement_move;

                if (display_trailing_geometry)
                {
                    Point movement_end_point;
                    if (!trailing_line.Empty())
                    {
                        trailing_line.ShowPoints(out Point[] old_points);
                        movement_end_point = old_points[1];
                        movement_end_point = movement_end_point + movement_move;
                    }
                    else
                    {
                        float _length = (float)movement_move.Length();
                        Vector _vec = movement_move;
                        movement_end_point = trailing_line_start + _vec.Normalize(false, 1e-020f) * _length;
                    }

                    trailing_circle.Delete();
                    trailing_line.Delete();
                    trailing_line.Reset();
                    trail_marker.Delete();

                    trail_marker = handles_trail.InsertMarker(trailing_line_start);
                    trailing_line = handles_trail.InsertLine(trailing_line_start, movement_end_point);
                }

                if (reference_segment.ShowModellingMatrix(out MatrixKit reference_matrix))
                {
                    reference_matrix = reference_matrix.Invert();
                    movement_move = reference_matrix.Transform(movement_move);
                    if (reference_matrix.ShowElements(out float[] reference_matrix_elements))
                    {
                        Vector reference_x_axis = new Vector(reference_matrix_elements[0], reference_matrix_elements[1], reference_matrix_elements[2]);
                        Vector reference_y_axis = new Vector(reference_matrix_elements[4], reference_matrix_elements[5], reference_matrix_elements[6]);
                        Vector reference_z_axis = new Vector(reference_matrix_elements[8], reference_matrix_elements[9], reference_matrix_elements[10]);
                        movement_move.x *= (float)reference_x_axis.LengthSquared();
                        movement_move.y *= (float)reference_y_axis.LengthSquared();
                        movement_move.z *= (float)reference_z_axis.LengthSquared();
                    }
                }
                temporary_segment_to_move.GetModellingMatrixControl().Translate(movement_move.x, movement_move.y, movement_move.z);

                movement_start_point = new WorldPoint(intersection_point);
                last_attached_view.Update();
            }
            else if (movementType == Movement.Rotation)
            {
                handles_origin.ShowElements(out float[] handles_origin_elements);
                Vector handles_origin_location = new Vector(handles_origin_elements[12], handles_origin_elements[13], handles_origin_elements[14]);
                Vector start_vector = new Vector(movement_start_point.x - handles_origin_location.x, movement_start_point.y - handles_origin_location.y, movement_start_point.z - handles_origin_location.z);
                start_vector = start_vector.Normalize(false, 1e-020f);

                Vector end_vector = new Vector(intersection_point - handles_origin_location);
                end_vector = end_vector.Normalize(false, 1e-020f);

                float rotation_dir = start_vector.Cross(end_vector).Dot(movement);

                float rotation_angle = (float)System.Math.Acos(end_vector.Dot(start_vector));
                rotation_angle = (float)25 * rotation_angle;
                if (rotation_dir < 0)
                {
                    rotation_angle = -rotation_angle;
                }
                if (double.IsNaN(rotation_angle))
                {
                    return;
                }
                System.Console.WriteLine("angle: " + rotation_angle);

                MatrixKit rotation_matrix = new MatrixKit();
                rotation_matrix.Translate(-handles_origin_location.x, -handles_origin_location.y, -handles_origin_location.z);
                rotation_matrix.RotateOffAxis(movement, rotation_angle);
                rotation_matrix.Translate(handles_origin_location.x, handles_origin_location.y, handles_origin_location.z);
                handles_segment.GetModellingMatrixControl().Concatenate(rotation_matrix);

                if (display_trailing_geometry)
                {
                    Point circle_end, circle_middle;
                    if (trailing_circle.Type() != HPS.Type.None)
                    {
                        trailing_circle.ShowEnd(out circle_end);
                        circle_end = rotation_matrix.Transform(circle_end);
                        trailing_circle.ShowMiddle(out circle_middle);

                        Vector end_to_center = new Vector(circle_end - trailing_circle_center);
                        Vector end_to_center_normalized = end_to_center;

                        Vector start_to_center = new Vector(trailing_circle_start - trailing_circle_center);

                        end_to_center = end_to_center.Normalize(false, 1e-020f);
                        start_to_center = start_to_center.Normalize(false, 1e-020f);

                        Vector cross = end_to_center.Cross(start_to_center);
                        float rotationDir = cross.Dot(movement);

                        if (rotationDir * rotation_direction <= 0 && end_to_center.Dot(start_to_center) > 0)
                        {
                            circle_middle = ComputeMiddlePoint(ref end_to_center_normalized, trailing_circle_start, trailing_circle_center);
                        }
                        rotation_direction = (float)rotationDir;
                    }
                    else
                    {
                        circle_end = rotation_matrix.Transform(trailing_circle_start);
                        Vector start_to_end = circle_end - trailing_circle_start;
                        circle_middle = ComputeMiddlePoint(ref start_to_end, trailing_circle_start, trailing_circle_center);

                        Vector start_to_center = trailing_circle_start - trailing_circle_center;
                        start_to_center = start_to_center.Normalize(false, 1e-020f);
                        Vector cross = start_to_end.Cross(start_to_center);

                        rotation_direction = (float)cross.Dot(movement);
                    }

                    trailing_line.Delete();
                    trailing_line.Reset();
                    trailing_circle.Delete();
                    trail_marker.Delete();

                    trail_marker = handles_trail.InsertMarker(trailing_circle_start);
                    trailing_circle = handles_trail.InsertCircularArc(trailing_circle_start, circle_middle, circle_end);
                }

                if (reference_segment.ShowModellingMatrix(out MatrixKit reference_matrix))
                {
                    rotation_matrix = MatrixKit.GetDefault();
                    MatrixKit inverse_reference = reference_matrix.Invert();
                    Point rotation_origin = new Point(handles_origin_location.x, handles_origin_location.y, handles_origin_location.z);
                    rotation_origin = inverse_reference.Transform(rotation_origin);

                    movement = inverse_reference.Transform(movement);

                    rotation_matrix.Translate(-rotation_origin.x, -rotation_origin.y, -rotation_origin.z);
                    rotation_matrix.RotateOffAxis(movement, rotation_angle);
                    rotation_matrix.Translate(rotation_origin.x, rotation_origin.y, rotation_origin.z);
                }
                temporary_segment_to_move.GetModellingMatrixControl().Concatenate(rotation_matrix);

                movement_start_point = new WorldPoint(intersection_point);
                last_attached_view.Update();
            }

            try
            {
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit txntmpappliedmat);
                Vector txMoved = default(Vector), ryMoved = default(Vector);
                Quaternion rzMoved = default(Quaternion);
                txntmpappliedmat.Decompose(ref txMoved, ref ryMoved, ref rzMoved);

                RTDataX = UnitsConverter.ConvertLengthToDisplay(txMoved.x);
                RTDataY = UnitsConverter.ConvertLengthToDisplay(txMoved.y);
                RTDataZ = UnitsConverter.ConvertLengthToDisplay(txMoved.z);

                txntmpappliedmat.ShowElements(out float[] movedElements);
                RPW anglesMoved = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(movedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                RTDataRx = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Roll);
                RTDataRy = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Pitch);
                RTDataRz = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Yaw);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Updating DRO Message: " + e.Message);
                LogError.logger.Error("Exception Updating DRO Stack Trace: " + e.StackTrace);
            }
            

            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }

        /// <summary>
        /// Applies one step from the move dialog to the preview only; the handles and the trail
        /// stay where they are. A translation moves the preview by the difference between the given
        /// point and movement_start_point, then advances the start point. A rotation turns the
        /// preview by angleMultiplier about rotationDirec through the origin of the preview's
        /// frame. Both then refresh the readouts.
        /// </summary>
        private void ManualMove(Movement movementType, Point intersection_point, Vector rotationDirec = new Vector(), double angleMultiplier = 0)
        {
            try
            {
                MatrixKit handles_origin = MatrixKit.GetDefault();
                handles_segment.ShowModellingMatrix(out handles_origin);

                Vector movement = movement_direction;
                movement = handles_origin.Transform(movement_direction);
                if (movementType == Movement.Translation)
                {
                    Vector movement_vector = intersection_point - (Point)movement_start_point;
                    temporary_segment_to_move.GetModellingMatrixControl().Translate(movement_vector.x, movement_vector.y, movement_vector.z);
                    movement_start_point = new WorldPoint(intersection_point);
                    last_attached_view.Update();
                }
                else if (movementType == Movement.Rotation)
                {
                    MatrixKit rotation_matrix = new MatrixKit();
                    // With no matrix on the preview yet, as right after selection, this rotation
                    // is applied as it is.
                    rotation_matrix.RotateOffAxis(rotationDirec, (float)angleMultiplier);
                    if (temporary_segment_to_move.ShowModellingMatrix(out MatrixKit reference_matrix))
                    {
                        rotation_matrix = MatrixKit.GetDefault();
                        MatrixKit inverse_reference = reference_matrix.Invert();

                        rotation_matrix.RotateOffAxis(rotationDirec, (float)angleMultiplier);
                    }
                    temporary_segment_to_move.GetModellingMatrixControl().Concatenate(rotation_matrix);


                    movement_start_point = new WorldPoint(intersection_point);
                    last_attached_view.Update();
                }
                try
                {
                    temporary_segment_to_move.ShowModellingMatrix(out MatrixKit txntmpappliedmat);
                    Vector txMoved = default(Vector), ryMoved = default(Vector);
                    Quaternion rzMoved = default(Quaternion);
                    txntmpappliedmat.Decompose(ref txMoved, ref ryMoved, ref rzMoved);

                    RTDataX = UnitsConverter.ConvertLengthToDisplay(txMoved.x);
                    RTDataY = UnitsConverter.ConvertLengthToDisplay(txMoved.y);
                    RTDataZ = UnitsConverter.ConvertLengthToDisplay(txMoved.z);

                    txntmpappliedmat.ShowElements(out float[] movedElements);
                    RPW anglesMoved = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(movedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                    RTDataRx = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Roll);
                    RTDataRy = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Pitch);
                    RTDataRz = UnitsConverter.ConvertAngleToDisplay(anglesMoved.Yaw);
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Updating DRO Message: " + e.Message);
                    LogError.logger.Error("Exception Updating DRO Stack Trace: " + e.StackTrace);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Creates one command per dialog button and starts the readouts: step 100, position from
        /// movement_start_point as it stands at construction, and all angles 0.
        /// </summary>
        private void InitializeRTDataBindings()
        {
            try
            {
                _XPositiveClick = new DelegateCommand(XPositiveClickFunc);
                _XNegativeClick = new DelegateCommand(XNegativeClickFunc);
                _YPositiveClick = new DelegateCommand(YPositiveClickFunc);
                _YNegativeClick = new DelegateCommand(YNegativeClickFunc);
                _ZPositiveClick = new DelegateCommand(ZPositiveClickFunc);
                _ZNegativeClick = new DelegateCommand(ZNegativeClickFunc);
                _RxPositiveClick = new DelegateCommand(RxPositiveClickFunc);
                _RxNegativeClick = new DelegateCommand(RxNegativeClickFunc);
                _RyPositiveClick = new DelegateCommand(RyPositiveClickFunc);
                _RyNegativeClick = new DelegateCommand(RyNegativeClickFunc);
                _RzPositiveClick = new DelegateCommand(RzPositiveClickFunc);
                _RzNegativeClick = new DelegateCommand(RzNegativeClickFunc);
                _XJogToClick = new DelegateCommand(XJogToClickFunc);
                _YJogToClick = new DelegateCommand(YJogToClickFunc);
                _ZJogToClick = new DelegateCommand(ZJogToClickFunc);
                _RxJogToClick = new DelegateCommand(RxJogToClickFunc);
                _RyJogToClick = new DelegateCommand(RyJogToClickFunc);
                _RzJogToClick = new DelegateCommand(RzJogToClickFunc);
                StepValueText = 100;
                RTDataX = movement_start_point.x;
                RTDataY = movement_start_point.y;
                RTDataZ = movement_start_point.z;
                RTDataRx = 0;
                RTDataRy = 0;
                RTDataRz = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        #region PropertyChangedEvents
        /// <summary>
        /// Raised by every readout setter below, so the bound dialog refreshes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region RT RTData
        private double _StepValueText;
        /// <summary>
        /// Amount used by the step buttons: added to a coordinate for X, Y and Z steps and used as
        /// the angle for Rx, Ry and Rz steps. It starts at 100.
        /// </summary>
        public double StepValueText
        {
            get { return _StepValueText; }
            set { _StepValueText = value; RaisedPropertyChanged("StepValueText"); }
        }

        private string _CADName;
        /// <summary>
        /// Name of the picked item, set when the dialog opens.
        /// </summary>
        public string CADName
        {
            get { return _CADName; }
            set { _CADName = value; RaisedPropertyChanged("CADName"); }
        }

        private double _RTDataX;
        /// <summary>
        /// Preview translation along X in display length units, written after each drag or step.
        /// The jog buttons read an edited value back as a target.
        /// </summary>
        public double RTDataX
        {
            get { return _RTDataX; }
            set { _RTDataX = value; RaisedPropertyChanged("RTDataX"); }
        }

        private double _RTDataY;
        public double RTDataY
        {
            get { return _RTDataY; }
            set { _RTDataY = value; RaisedPropertyChanged("RTDataY"); }
        }

        private double _RTDataZ;
        public double RTDataZ
        {
            get { return _RTDataZ; }
            set { _RTDataZ = value; RaisedPropertyChanged("RTDataZ"); }
        }

        private double _RTDataRx;
        /// <summary>
        /// Rotation readouts in display angle units, from the Euler angles of the preview matrix:
        /// Rx from roll, Ry from pitch, Rz from yaw.
        /// </summary>
        public double RTDataRx
        {
            get { return _RTDataRx; }
            set { _RTDataRx = value; RaisedPropertyChanged("RTDataRx"); }
        }

        private double _RTDataRY;
        public double RTDataRy
        {
            get { return _RTDataRY; }
            set { _RTDataRY = value; RaisedPropertyChanged("RTDataRy"); }
        }

        private double _RTDataRz;
        public double RTDataRz
        {
            get { return _RTDataRz; }
            set { _RTDataRz = value; RaisedPropertyChanged("RTDataRz"); }
        }
        /// <summary>
        /// Sum of drag angles since the item was picked, shown in the angle text and reset on each
        /// pick.
        /// </summary>
        private double TotalAngleMoved = 0.0;
        /// <summary>
        /// Dialog opened on a pick; it receives this operator as its binding source.
        /// </summary>
        private MoveCADDialog MoveCADDialog;

        #endregion

        #region CommandBinding
        /// <summary>
        /// Each command wraps one handler below. InitializeRTDataBindings creates them, so these
        /// getters return null before it has run.
        /// </summary>
        private DelegateCommand _XPositiveClick;
        public ICommand XPositiveClick
        {
            get { return _XPositiveClick; }
        }

        private DelegateCommand _XNegativeClick;
        public ICommand XNegativeClick
        {
            get { return _XNegativeClick; }
        }

        private DelegateCommand _YPositiveClick;
        public ICommand YPositiveClick
        {
            get { return _YPositiveClick; }
        }

        private DelegateCommand _YNegativeClick;
        public ICommand YNegativeClick
        {
            get { return _YNegativeClick; }
        }

        private DelegateCommand _ZPositiveClick;
        public ICommand ZPositiveClick
        {
            get { return _ZPositiveClick; }
        }

        private DelegateCommand _ZNegativeClick;
        public ICommand ZNegativeClick
        {
            get { return _ZNegativeClick; }
        }

        private DelegateCommand _RxPositiveClick;
        public ICommand RxPositiveClick
        {
            get { return _RxPositiveClick; }
        }

        private DelegateCommand _RxNegativeClick;
        public ICommand RxNegativeClick
        {
            get { return _RxNegativeClick; }
        }

        private DelegateCommand _RyPositiveClick;
        public ICommand RyPositiveClick
        {
            get { return _RyPositiveClick; }
        }

        private DelegateCommand _RyNegativeClick;
        public ICommand RyNegativeClick
        {
            get { return _RyNegativeClick; }
        }

        private DelegateCommand _RzPositiveClick;
        public ICommand RzPositiveClick
        {
            get { return _RzPositiveClick; }
        }

        private DelegateCommand _RzNegativeClick;
        public ICommand RzNegativeClick
        {
            get { return _RzNegativeClick; }
        }

        private DelegateCommand _XJogToClick;
        public ICommand XJogToClick
        {
            get { return _XJogToClick; }
        }

        private DelegateCommand _YJogToClick;
        public ICommand YJogToClick
        {
            get { return _YJogToClick; }
        }

        private DelegateCommand _ZJogToClick;
        public ICommand ZJogToClick
        {
            get { return _ZJogToClick; }
        }

        private DelegateCommand _RxJogToClick;
        public ICommand RxJogToClick
        {
            get { return _RxJogToClick; }
        }

        private DelegateCommand _RyJogToClick;
        public ICommand RyJogToClick
        {
            get { return _RyJogToClick; }
        }
        private DelegateCommand _RzJogToClick;
        public ICommand RzJogToClick
        {
            get { return _RzJogToClick; }
        }
        #endregion

        /// <summary>
        /// Steps the preview by StepValueText along +X. The target is movement_start_point shifted
        /// by the step, so a start of (10,0,0) and a step of 100 make ManualMove translate by
        /// (100,0,0). The step is added to world coordinates as is, with no unit conversion.
        /// </summary>
        private void XPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x + (float)StepValueText, movement_start_point.y,
                movement_start_point.z));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Same as the +X step, with the step subtracted.
        /// </summary>
        private void XNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x - (float)StepValueText, movement_start_point.y,
                    movement_start_point.z));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// The Y and Z steps follow the same pattern on their own coordinate.
        /// </summary>
        private void YPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x, movement_start_point.y + (float)StepValueText,
                    movement_start_point.z));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void YNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x, movement_start_point.y - (float)StepValueText,
                    movement_start_point.z));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void ZPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x, movement_start_point.y,
                  movement_start_point.z + (float)StepValueText));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void ZNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Translation, new Point(movement_start_point.x, movement_start_point.y,
                  movement_start_point.z - (float)StepValueText));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Turns the preview by +StepValueText about the X axis through ManualMove; the point
        /// passed is built from the current angle readouts.
        /// </summary>
        private void RxPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(1, 0, 0), (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Negative counterpart: the angle is minus StepValueText.
        /// </summary>
        private void RxNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(1, 0, 0), -1 * (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
            }
        }
        /// <summary>
        /// The Y and Z rotation steps follow the same pattern, with axes (0,1,0) and (0,0,1).
        /// </summary>
        private void RyPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 1, 0), (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void RyNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 1, 0), -1 * (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void RzPositiveClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 0, 1), 1 * (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void RzNegativeClickFunc()
        {
            try
            {
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 0, 1), -1 * (float)StepValueText);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Moves the preview so its translation matches all three position readouts. Example: with
        /// an X readout of 50 and the applied X translation displayed as 20, the target x is the
        /// start x plus 30, and Y and Z are handled likewise.
        /// </summary>
        private void XJogToClickFunc()
        {
            try
            {
                // The readouts show the move since selection, so the preview moves by how far they
                // differ from its matrix; ManualMove applies that difference from the start point.
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                ManualMove(Movement.Translation, new Point(movement_start_point.x + (float)(RTDataX - UnitsConverter.ConvertLengthToDisplay(appliedElements[12])),
                    movement_start_point.y + (float)(RTDataY - UnitsConverter.ConvertLengthToDisplay(appliedElements[13])),
                    movement_start_point.z + (float)(RTDataZ - UnitsConverter.ConvertLengthToDisplay(appliedElements[14]))));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Identical to the X jog: each of the three jog buttons applies the differences on all
        /// three axes at once.
        /// </summary>
        private void YJogToClickFunc()
        {
            try
            {
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                ManualMove(Movement.Translation, new Point(movement_start_point.x + (float)(RTDataX - UnitsConverter.ConvertLengthToDisplay(appliedElements[12])),
                    movement_start_point.y + (float)(RTDataY - UnitsConverter.ConvertLengthToDisplay(appliedElements[13])),
                    movement_start_point.z + (float)(RTDataZ - UnitsConverter.ConvertLengthToDisplay(appliedElements[14]))));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        private void ZJogToClickFunc()
        {
            try
            {
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                ManualMove(Movement.Translation, new Point(movement_start_point.x + (float)(RTDataX - UnitsConverter.ConvertLengthToDisplay(appliedElements[12])),
                    movement_start_point.y + (float)(RTDataY - UnitsConverter.ConvertLengthToDisplay(appliedElements[13])),
                    movement_start_point.z + (float)(RTDataZ - UnitsConverter.ConvertLengthToDisplay(appliedElements[14]))));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Example: an Rx readout of 30 with the matrix's roll displayed as 10 turns the preview by
        /// 20 about X; the difference goes to ManualMove as the angle.
        /// </summary>
        private void RxJogToClickFunc()
        {
            try
            {
                // The readout angle is where the preview should end up, so it turns by how far the
                // readout differs from the angle in its matrix.
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                RPW appliedAngles = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(appliedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(1, 0, 0), RTDataRx - UnitsConverter.ConvertAngleToDisplay(appliedAngles.Roll));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Same as the X jog, comparing the Ry readout with the pitch of the preview matrix.
        /// </summary>
        private void RyJogToClickFunc()
        {
            try
            {
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                RPW appliedAngles = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(appliedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 1, 0), RTDataRy - UnitsConverter.ConvertAngleToDisplay(appliedAngles.Pitch));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Same as the X jog, comparing the Rz readout with the yaw of the preview matrix.
        /// </summary>
        private void RzJogToClickFunc()
        {
            try
            {
                temporary_segment_to_move.ShowModellingMatrix(out MatrixKit appliedMatrix);
                appliedMatrix.ShowElements(out float[] appliedElements);
                RPW appliedAngles = new Matrix3d(MeasureProUtilities.GetRowMajorFromColumnMajor(appliedElements)).ToEulerAngles(EulerType.EulerRxRyRz);
                ManualMove(Movement.Rotation, new Point((float)RTDataRx, (float)RTDataRy, (float)RTDataRz), new Vector(0, 0, 1), RTDataRz - UnitsConverter.ConvertAngleToDisplay(appliedAngles.Yaw));
            }
            catch (Exception ex)
            {
                LogError.logger.Error(("Exception Message: " + ex.Message));
                LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));

            }
        }
        /// <summary>
        /// Pair of a matrix and a moved flag. Each constructor first gives both fields a value,
        /// then creates the matrix kit inside a try, so a failure leaves the matrix null and logs
        /// the error.
        /// </summary>
        private struct MovedCADDetails
        {
            public MatrixKit LastUpdatedMatrixKit;
            public bool CADMoved;
            public MovedCADDetails()
            {
                LastUpdatedMatrixKit = null;
                CADMoved = false;
                try
                {
                    LastUpdatedMatrixKit = new MatrixKit();
                    CADMoved = false;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error(("Exception Message: " + ex.Message));
                    LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
                }
            }

            /// <summary>
            /// Builds its matrix as a new MatrixKit from the given one, and takes the flag as
            /// given.
            /// </summary>
            public MovedCADDetails(MatrixKit lastUpdatedMatrixKit, bool cADMoved)
            {
                LastUpdatedMatrixKit = null;
                CADMoved = false;
                try
                {
                    LastUpdatedMatrixKit = new MatrixKit(lastUpdatedMatrixKit);
                    CADMoved = cADMoved;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error(("Exception Message: " + ex.Message));
                    LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
                }
            }
            /// <summary>
            /// Creates a default matrix kit and takes the flag as given.
            /// </summary>
            public MovedCADDetails(bool cADMoved)
            {
                LastUpdatedMatrixKit = null;
                CADMoved = false;
                try
                {
                    LastUpdatedMatrixKit = new MatrixKit();
                    CADMoved = cADMoved;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error(("Exception Message: " + ex.Message));
                    LogError.logger.Error(("Exception Stack Trace: " + ex.StackTrace));
                }
            }
        }
    }
}
