using System;
using System.Collections.Generic;
using MeasurePro.Hoops.Operators;
using MeasurePro.Views;
using Xunit;

namespace MeasurePro.Tests
{
    /// <summary>
    /// The 3-D view's mouse jobs whose operators load without WPF. Each operator goes on the view's operator stack as
    /// ToolGrid.PushOperators puts it, and the mouse comes in through the window as ToolGrid hands it on (window space
    /// -1..1, y up) over a 10 x 10 square fitted to the window. The tests check what the operators decide (click count,
    /// modifier keys), not where the renderer puts or zooms things. The pick jobs (PickFeaturesOperator holds a WPF
    /// Canvas), Move CAD (TransformItemsOperator holds its WPF dialog) and the point-cloud selections and wheel zoom
    /// (they read MainWindowM) are followed through the code.
    /// </summary>
    public class ViewOperatorTests
    {
        static readonly HPS.ModifierKeys None = new HPS.ModifierKeys();

        static HPS.View Square(out HPS.WindowKey window)
        {
            var scene = new SprocketControl(IntPtr.Zero, "test");
            scene.RootSegmentKey.InsertShell(new[] { new HPS.Point(0, 0, 0), new HPS.Point(10, 0, 0), new HPS.Point(10, 10, 0), new HPS.Point(0, 10, 0) }, new[] { 4, 0, 1, 2, 3 });
            window = scene.Canvas.GetWindowKey();
            return scene.Canvas.GetFrontView().FitWorld();
        }

        static void Mouse(HPS.WindowKey window, HPS.MouseEvent.Action action, float x, float y, HPS.MouseButtons button, HPS.ModifierKeys modifiers, ulong clicks = 1)
        {
            window.GetEventDispatcher().InjectEvent(new HPS.MouseEvent(action, new HPS.WindowPoint(x, y), button, modifiers, clicks));
        }

        static void Click(HPS.WindowKey window, float x, float y, HPS.ModifierKeys modifiers, ulong clicks = 1)
        {
            Mouse(window, HPS.MouseEvent.Action.ButtonDown, x, y, HPS.MouseButtons.ButtonLeft(), modifiers, clicks);
            Mouse(window, HPS.MouseEvent.Action.ButtonUp, x, y, HPS.MouseButtons.ButtonLeft(), modifiers);
        }

        static List<HPS.TextKey> Texts(HPS.SegmentKey segment)
        {
            var texts = new List<HPS.TextKey>();
            segment.Find(HPS.Search.Type.Text, HPS.Search.Space.Subsegments, out HPS.SearchResults found);
            for (HPS.SearchResultsIterator it = found.GetIterator(); it.IsValid(); it.Next())
                texts.Add((HPS.TextKey)it.GetItem());
            return texts;
        }

        [Fact]
        public void ADoubleClickOnAFaceAnnotatesIt()
        {
            HPS.View view = Square(out HPS.WindowKey window);
            view.GetOperatorControl().Push(new FeatureAnnotationOperator(HPS.MouseButtons.ButtonLeft(), None, null, view));
            HPS.SegmentKey model = view.GetAttachedModel().GetSegmentKey();

            Click(window, 0.3f, -0.4f, None);
            Assert.Empty(Texts(model));

            Click(window, 0.3f, -0.4f, None, 2);
            Assert.Single(Texts(model));
        }

        [Fact]
        public void TwoAltClicksMeasureAndTheHandlerWritesTheResultIntoTheView()
        {
            HPS.View view = Square(out HPS.WindowKey window);
            HPS.Database.GetEventDispatcher().Subscribe(new MeasurementOperatorHandler(), HPS.Object.ClassID<HPS.MeasurementOperator.MeasurementEvent>());
            view.GetOperatorControl().Push(new MeasurementOperator(HPS.MouseButtons.ButtonLeft(), HPS.ModifierKeys.KeyAlt(), null));

            Click(window, -0.2f, 0, None);
            Click(window, -0.2f, 0, HPS.ModifierKeys.KeyAlt());
            Assert.True(view.GetSegmentKey().Subsegment("measurement 1", false).Empty());

            Click(window, 0.4f, 0.1f, HPS.ModifierKeys.KeyAlt());
            HPS.SegmentKey measurement = view.GetSegmentKey().Subsegment("measurement 1", false);
            Assert.Equal(new[] { "The entity under the red cross", "is selected and highlighted in orange" }, Texts(measurement).ConvertAll(t => { t.ShowText(out string s); return s; }));
        }

        [Fact]
        public void ACtrlMiddleDragZoomsTheViewIntoTheBox()
        {
            HPS.View view = Square(out HPS.WindowKey window);
            view.GetOperatorControl().Push(new ZoomBoxOperator(HPS.MouseButtons.ButtonMiddle(), HPS.ModifierKeys.KeyControl()));
            void Drag(HPS.ModifierKeys modifiers)
            {
                Mouse(window, HPS.MouseEvent.Action.ButtonDown, 0, 0, HPS.MouseButtons.ButtonMiddle(), modifiers);
                Mouse(window, HPS.MouseEvent.Action.Move, 0.5f, 0.5f, HPS.MouseButtons.ButtonMiddle(), modifiers);
                Mouse(window, HPS.MouseEvent.Action.ButtonUp, 0.5f, 0.5f, HPS.MouseButtons.ButtonMiddle(), modifiers);
            }

            HPS.Point Target()
            {
                view.GetSegmentKey().ShowCamera(out HPS.CameraKit camera);
                camera.ShowTarget(out HPS.Point target);
                return target;
            }
            HPS.Point fitted = Target();

            // the held keys must be the configured ones exactly
            Drag(HPS.ModifierKeys.KeyControl().Shift(true));
            Assert.Equal(fitted, Target());

            Drag(HPS.ModifierKeys.KeyControl());
            Assert.NotEqual(fitted, Target());
        }
    }
}
