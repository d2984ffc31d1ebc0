using HPS;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Hoops.Operators
{
    /// <summary>
    /// HOOPS measurement Operator Handler
    /// </summary>
    public class MeasurementOperatorHandler : EventHandler
    {
		/// <summary>
		/// Constructor for MeasurementOperatorHandler class
		/// </summary>
		public MeasurementOperatorHandler()
		{
		}
		/// <summary>
		/// Destructor function to shutdown (Event Listeners Disconnect)
		/// </summary>
		~MeasurementOperatorHandler()
		{
			//Event Listeners Disconnect
			base.Shutdown(); // overridden member in Base Class EventHandler
		}
		/// <summary>
		/// Handler for mouse measurement related tasks
		/// </summary>
		/// <param name="in_event">Mouse state data</param>
		/// <returns>Handle Status</returns>
		public override HandleResult Handle(Event in_event)
        {
            // Only measurement events are handled here. Everything else is passed on to other
            // handlers.
            if (in_event.GetClassID() == ClassID<HPS.MeasurementOperator.MeasurementEvent>())
            {
                HPS.MeasurementOperator.MeasurementEvent measureevent = new HPS.MeasurementOperator.MeasurementEvent(in_event);

                var key = measureevent.segment_key;
                // The result of Name() is discarded.
                key.Name();
                // A new subsegment is made for each measurement event, so the overlay text is
                // inserted again every time.
                SegmentKey subsegkey = key.Subsegment();

                // Depth range 0–0.1 draws the overlay in front of the model geometry.
                subsegkey.GetDrawingAttributeControl()
                    .SetDepthRange(0.0f, 0.1f);

                // In this subsegment only text is visible.
                subsegkey.GetVisibilityControl()
                    .SetEverything(false)
                    .SetText(true);

                // Fixed stretched camera, so the text positions stay in a 2×2 field whatever the
                // model view is.
                subsegkey.GetCameraControl()
                    .SetPosition(new Point(0.0f, 0.0f, -5.0f))
                    .SetTarget(new Point(0.3f, 0.0f, 0.0f))
                    .SetUpVector(new Vector(0.0f, 1.0f, 0.0f))
                    .SetField(2.0f, 2.0f)
                    .SetProjection(Camera.Projection.Stretched);

                subsegkey.GetTextAttributeControl()
                    .SetSize(0.02f, Text.SizeUnits.SubscreenRelative)
                    .SetAlignment(Text.Alignment.CenterRight, Text.ReferenceFrame.WorldAligned, Text.Justification.Center);

                // These y offsets, -0.85 and -0.90, place the two lines near the bottom of the
                // field, one below the other.
                subsegkey.InsertText(new Point(0.0f, -0.85f, 0.0f), "The entity under the red cross");
                subsegkey.InsertText(new Point(0.0f, -0.90f, 0.0f), "is selected and highlighted in orange");

                return HandleResult.Handled; //Does Not Receives any other handle events.
            }
            else
            {
                return HandleResult.NotHandled; //Tells Handler manager this class cannot handle this event. //Receives other handle events.
            }
        }
    }
}
