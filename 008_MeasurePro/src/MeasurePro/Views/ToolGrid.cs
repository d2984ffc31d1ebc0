using API.Globals;
using MeasurePro.Hoops.Operators;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MeasurePro.Views
{
    /// <summary>
    /// The 3-D scene as HPS builds it for the viewer: canvas -> layout -> view -> model. The model's
    /// segment is the root every visualised item is put under (ToolGrid.RootSegmentKey).
    /// </summary>
    public class SprocketControl
    {
        public HPS.Canvas Canvas { get; }
        public HPS.SegmentKey RootSegmentKey { get; }

        public SprocketControl(IntPtr windowHandle, string name)
        {
            Canvas = HPS.Factory.CreateCanvas(windowHandle, name);
            HPS.View view = HPS.Factory.CreateView(name + "View");
            HPS.Model model = HPS.Factory.CreateModel(name + "Model");
            view.AttachModel(model);
            Canvas.AttachViewAsLayout(view);
            RootSegmentKey = model.GetSegmentKey();
        }
    }

    /// <summary>
    /// The visualisation panel of the main window: hosts the scene (HoopsSprocketControl), the
    /// overlay where area / polygon selections and the brush are drawn (ShowSelectPanel), the
    /// orientation axes of the active frame, and the extra point cloud / CAD views of best-fit
    /// picking. Key presses in it are passed on through ToolGridKeyboardPressEvent; mouse presses,
    /// moves, releases and wheel turns go to the operators of the view (PushOperators).
    /// </summary>
    public class ToolGrid : Grid
    {
        public static SprocketControl HoopsSprocketControl { get; private set; }
        public static HPS.SegmentKey RootSegmentKey => HoopsSprocketControl?.RootSegmentKey;

        /// <summary>Model point under the mouse, kept by the hover and pick operators.</summary>
        public static HPS.Point MouseHoverPoint { get; set; }

        public static event ToolGridKeyboardPresDelegate ToolGridKeyboardPressEvent;

        /// <summary>Overlay for the selection shapes and the brush outline.</summary>
        public Canvas ShowSelectPanel { get; } = new Canvas { IsHitTestVisible = false, Background = Brushes.Transparent };

        /// <summary>Corners of the polygon being drawn by the polygon selection.</summary>
        public PointCollection PolygonSelectionPoints { get; set; } = new PointCollection();

        /// <summary>Diameter of the selection brush in pixels.</summary>
        public float selectScale = 120;

        /// <summary>Width and height of the view in pixels (UpdateHoopsViewBoxDimensions).</summary>
        public float borderW = 1;
        public float borderH = 1;

        public TransformItemsOperator TransformItemsOperator { get; }

        /// <summary>Writes the result of each measurement of the MeasurementOperator into the view.</summary>
        private readonly MeasurementOperatorHandler measurementHandler = new MeasurementOperatorHandler();

        private readonly Ellipse brush = new Ellipse { Stroke = Brushes.Yellow, StrokeThickness = 1, Visibility = Visibility.Collapsed };
        private const string AxisSegmentName = "ACTIVE_FRAME_AXES";

        public ToolGrid(MainWindowM mainWinM)
        {
            Focusable = true;
            Background = Brushes.Black;
            HoopsSprocketControl = new SprocketControl(IntPtr.Zero, "MeasureProCanvas");
            ShowSelectPanel.Children.Add(brush);
            Children.Add(ShowSelectPanel);
            // The model's guidance over the scene: the licence message and each mode's steps.
            var steps = new TextBlock { IsHitTestVisible = false, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10), HorizontalAlignment = HorizontalAlignment.Center };
            foreach (var (property, path) in new (DependencyProperty, string)[]
            {
                (TextBlock.TextProperty, nameof(mainWinM.VizStepsContent)), (TextBlock.ForegroundProperty, nameof(mainWinM.VizStepsContentFontForeground)),
                (TextBlock.FontSizeProperty, nameof(mainWinM.VizStepsContentSize)), (VisibilityProperty, nameof(mainWinM.VizOverlayContentVis)),
            })
                steps.SetBinding(property, new Binding(path) { Source = mainWinM });
            Children.Add(steps);
            // The view's shortcuts (fit view, selection, DRO, simulation, and the way out of the current mode), off without a licence.
            var shortcuts = new VizShortcuts(mainWinM) { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
            shortcuts.SetBinding(IsEnabledProperty, new Binding(nameof(mainWinM.EnableUI)) { Source = mainWinM });
            Children.Add(shortcuts);
            TransformItemsOperator = new TransformItemsOperator(HPS.MouseButtons.ButtonLeft(), new HPS.ModifierKeys(), mainWinM);
            PushOperators(mainWinM);
            SizeChanged += (s, e) => UpdateHoopsViewBoxDimensions();
            MouseDown += (s, e) => InjectMouse(HPS.MouseEvent.Action.ButtonDown, e, Button(e.ChangedButton), (ulong)e.ClickCount);
            MouseUp += (s, e) => InjectMouse(HPS.MouseEvent.Action.ButtonUp, e, Button(e.ChangedButton), 0);
            MouseMove += (s, e) =>
            {
                MoveBrush(e.GetPosition(ShowSelectPanel));
                InjectMouse(HPS.MouseEvent.Action.Move, e, new HPS.MouseButtons().Left(e.LeftButton == MouseButtonState.Pressed)
                    .Right(e.RightButton == MouseButtonState.Pressed).Middle(e.MiddleButton == MouseButtonState.Pressed), 0);
            };
            MouseWheel += (s, e) => HoopsSprocketControl.Canvas.GetWindowKey().GetEventDispatcher().InjectEvent(
                new HPS.MouseEvent(HPS.MouseEvent.Action.Scroll, e.Delta, Location(e), Modifiers()));
            CreateAxes();
        }

        /// <summary>
        /// Puts the operators on the view's stack, bottom first, so the last ones get an event first.
        /// Each checks the current mode, the pick / selection flags or its own trigger, so all go on
        /// at start. Left: the Move CAD handles, point-cloud selections, simulated robot, moving
        /// annotations, annotating (double click), highlighting; right or Ctrl + left: picking;
        /// Shift + left: the selection brush; Alt + left: measuring; Ctrl + middle: zoom box; the
        /// wheel zooms. Ctrl + right (details) and Shift + right (LADAR area on the CAD) sit above
        /// the pickers, which take a press with other modifiers whenever something is under it.
        /// </summary>
        private void PushOperators(MainWindowM mainWinM)
        {
            HPS.View view = HoopsSprocketControl.Canvas.GetFrontView();
            HPS.MouseButtons left = HPS.MouseButtons.ButtonLeft(), right = HPS.MouseButtons.ButtonRight();
            HPS.ModifierKeys none = new HPS.ModifierKeys(), shift = HPS.ModifierKeys.KeyLeftShift(), control = HPS.ModifierKeys.KeyControl();
            view.GetOperatorControl()
                .Push(new MouseWheelZoomOperator(mainWinM))
                .Push(new CADHoverOperator(left, none, mainWinM))
                .Push(new HighlightOperator(left, none, mainWinM))
                .Push(new FeatureAnnotationOperator(left, none, mainWinM, view))
                .Push(new MoveAnnotationOperator(left, none, mainWinM))
                .Push(new SimulationOperator(left, none, mainWinM))
                .Push(new PointCSelectAreaVolumeOperImpl(left, mainWinM))
                .Push(new PointCPolygonSelectOperImpl(left, mainWinM))
                .Push(new SelectAreaEllipseOperImpl(left, shift, mainWinM))
                .Push(new MeasurementOperator(left, HPS.ModifierKeys.KeyAlt(), mainWinM))
                .Push(new ZoomBoxOperator(HPS.MouseButtons.ButtonMiddle(), control))
                .Push(new PickFeaturesOperator(left, control, mainWinM))
                .Push(new PickFeaturesOperator(right, none, mainWinM))
                .Push(new DisplayDetailsOperator(right, control, mainWinM))
                .Push(new CADAreaSelectOperator(right, shift, mainWinM))
                .Push(TransformItemsOperator);
            HPS.Database.GetEventDispatcher().Subscribe(measurementHandler, HPS.Object.ClassID<HPS.MeasurementOperator.MeasurementEvent>());
        }

        /// <summary>Hands a mouse event to the window, which passes it to the operators of the view under the pointer.</summary>
        private void InjectMouse(HPS.MouseEvent.Action action, MouseEventArgs e, HPS.MouseButtons buttons, ulong clickCount)
        {
            HoopsSprocketControl.Canvas.GetWindowKey().GetEventDispatcher().InjectEvent(new HPS.MouseEvent(action, Location(e), buttons, Modifiers(), clickCount));
        }

        /// <summary>The pointer in the window space of the view: x and y from -1 to 1, y up.</summary>
        private HPS.WindowPoint Location(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            return new HPS.WindowPoint(2 * (float)p.X / borderW - 1, 1 - 2 * (float)p.Y / borderH);
        }

        private static HPS.MouseButtons Button(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left: return HPS.MouseButtons.ButtonLeft();
                case MouseButton.Right: return HPS.MouseButtons.ButtonRight();
                case MouseButton.Middle: return HPS.MouseButtons.ButtonMiddle();
                default: return new HPS.MouseButtons();
            }
        }

        private static HPS.ModifierKeys Modifiers()
        {
            System.Windows.Input.ModifierKeys held = Keyboard.Modifiers;
            return new HPS.ModifierKeys().Shift((held & System.Windows.Input.ModifierKeys.Shift) != 0)
                .Control((held & System.Windows.Input.ModifierKeys.Control) != 0).Alt((held & System.Windows.Input.ModifierKeys.Alt) != 0);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ToolGridKeyboardPressEvent?.Invoke(this, new ToolGridKeyboardPressArgs(e));
        }

        public void UpdateHoopsViewBoxDimensions()
        {
            borderW = (float)Math.Max(ActualWidth, 1);
            borderH = (float)Math.Max(ActualHeight, 1);
        }

        public void SetCursorShape(WindowCursors windowCursors)
        {
            brush.Visibility = Visibility.Collapsed;
            switch (windowCursors)
            {
                case WindowCursors.Pen:
                    Cursor = Cursors.Pen;
                    break;
                case WindowCursors.Cross:
                    Cursor = Cursors.Cross;
                    break;
                default:
                    Cursor = Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// The mouse becomes a circle of the given diameter (the brush of the circular selection).
        /// </summary>
        public void CreateCursorForEllipse(int size)
        {
            selectScale = size;
            brush.Width = size;
            brush.Height = size;
            brush.Visibility = Visibility.Visible;
            Cursor = Cursors.None;
        }

        private void MoveBrush(Point position)
        {
            Canvas.SetLeft(brush, position.X - brush.Width / 2);
            Canvas.SetTop(brush, position.Y - brush.Height / 2);
        }

        /// <summary>
        /// Three unit lines (X red, Y green, Z blue) showing the orientation of the active frame.
        /// </summary>
        private void CreateAxes()
        {
            HPS.SegmentKey axes = RootSegmentKey.Subsegment(AxisSegmentName);
            axes.Subsegment("X").InsertLine(new HPS.Point(0, 0, 0), new HPS.Point(1, 0, 0));
            axes.Subsegment("X").GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(1, 0, 0));
            axes.Subsegment("Y").InsertLine(new HPS.Point(0, 0, 0), new HPS.Point(0, 1, 0));
            axes.Subsegment("Y").GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(0, 1, 0));
            axes.Subsegment("Z").InsertLine(new HPS.Point(0, 0, 0), new HPS.Point(0, 0, 1));
            axes.Subsegment("Z").GetMaterialMappingControl().SetLineColor(new HPS.RGBAColor(0, 0, 1));
        }

        /// <summary>
        /// Turns the axes to the rotation of the active coordinate frame (translation left out).
        /// </summary>
        public void RotateAxisControlToActiveCoord()
        {
            try
            {
                CoordinateFrame frame = TreeModel.ActiveCoordinateFrame;
                if (frame == null)
                    return;
                double[] m = frame.GetTransformationMatrix();
                float[] rotation = new float[16];
                for (int row = 0; row < 3; row++)
                    for (int col = 0; col < 3; col++)
                        rotation[row * 4 + col] = (float)m[row * 4 + col];
                rotation[15] = 1;
                RootSegmentKey.Subsegment(AxisSegmentName).SetModellingMatrix(new HPS.MatrixKit(rotation));
                HoopsSprocketControl.Canvas.Update();
            }
            catch (Exception ex)
            {
                LogError.MeasureProErrorHandler(ex);
            }
        }

        public static void Unhighlight()
        {
            HoopsSprocketControl.Canvas.GetWindowKey().GetHighlightControl().UnhighlightEverything();
        }

        /// <summary>
        /// Releases the scene when the program closes.
        /// </summary>
        public void Destroy()
        {
            HoopsSprocketControl?.Canvas.GetFrontView()?.Delete();
            HoopsSprocketControl?.Canvas.Delete();
            HoopsSprocketControl = null;
        }

        #region Best-fit picking views

        /// <summary>
        /// Puts two views in front of the main one for best-fit picking: layer 0 shows the point cloud
        /// (right half), layer 1 the CAD (left half, where PickFeaturesOperator picks on the CAD); the
        /// main view becomes layer 2 and its operators take the clicks.
        /// </summary>
        public static void CreateViews(MainWindowM mainWindowM, string pointCloudName, string cadName)
        {
            HPS.Layout layout = HoopsSprocketControl.Canvas.GetAttachedLayout();
            layout.AttachViewFront(PickingView("BestFitCAD", FindSegment(HoopsSegmentKeyIdentifier.CAD_MODEL, cadName)), new HPS.Rectangle(-1, 0, -1, 1));
            layout.AttachViewFront(PickingView("BestFitPointCloud", FindSegment(HoopsSegmentKeyIdentifier.POINT_CLOUD, pointCloudName)), new HPS.Rectangle(0, 1, -1, 1));
        }

        private static HPS.View PickingView(string name, HPS.SegmentKey shown)
        {
            HPS.View view = HPS.Factory.CreateView(name);
            HPS.Model model = HPS.Factory.CreateModel(name + "Model");
            view.AttachModel(model);
            if (shown != null)
                model.GetSegmentKey().IncludeSegment(shown);
            view.FitWorld();
            return view;
        }

        /// <summary>
        /// The segment of the named item under a root group (CAD_MODEL, POINT_CLOUD ...), searched
        /// through the group's subsegments; the whole group when no segment has that name.
        /// </summary>
        private static HPS.SegmentKey FindSegment(HoopsSegmentKeyIdentifier group, string name)
        {
            HPS.SegmentKey groupKey = RootSegmentKey.Subsegment(group.ToString());
            HPS.SegmentKey found = FindByName(groupKey, name);
            return found ?? groupKey;
        }

        private static HPS.SegmentKey FindByName(HPS.SegmentKey parent, string name)
        {
            parent.ShowSubsegments(out HPS.SegmentKey[] children);
            foreach (HPS.SegmentKey child in children ?? new HPS.SegmentKey[0])
            {
                if (child.Name() == name)
                    return child;
                HPS.SegmentKey deeper = FindByName(child, name);
                if (deeper != null)
                    return deeper;
            }
            return null;
        }

        /// <summary>
        /// Removes the picking views again, leaving the main view alone in the layout.
        /// </summary>
        public static void DistroyViews(MainWindowM mainWindowM)
        {
            HPS.Layout layout = HoopsSprocketControl.Canvas.GetAttachedLayout();
            while (layout.GetLayerCount() > 1)
            {
                HPS.View view = layout.GetAttachedView(0);
                layout.DetachLayer(0);
                view.Delete();
            }
            HoopsSprocketControl.Canvas.Update();
        }

        /// <summary>
        /// Deletes the points inserted while picking (those at the collected point cloud and CAD picks).
        /// </summary>
        public static void DistroyInsertPoints(MainWindowM mainWindowM)
        {
            var picks = BestFitAlignmentViewModel.pcPointsCollected.Concat(BestFitAlignmentViewModel.cadPointsCollected).ToList();
            foreach (string name in mainWindowM.TreeModel.GetAllPointName())
            {
                PointFeature point = mainWindowM.TreeModel.GetPointFeature(name);
                if (point != null && picks.Any(p => p.DistanceTo(point.Center) < 1e-6))
                    mainWindowM.TreeModel.DeletePoints(name);
            }
        }

        #endregion
    }
}
