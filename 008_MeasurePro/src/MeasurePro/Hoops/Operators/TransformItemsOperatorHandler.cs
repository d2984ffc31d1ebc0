/*
 * Event handler for HPS GeometryTransformedEvent. It matches events by class ID, wraps the event
 * and reads the transformed segment's name, then reports Handled. Every other event is NotHandled.
 * The finalizer calls Shutdown.
 */
using System;
using HPS;
using MeasurePro.ViewModels;
using MeasurePro.Models;
using static HPS.HandlesOperator;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using Microsoft.Win32;

namespace MeasurePro.Hoops.Operators
{
    public class TransformItemsOperatorHandler: HPS.EventHandler
    {
        public TransformItemsOperatorHandler()
        {

        }
        ~TransformItemsOperatorHandler()
        {
            this.Shutdown();
        }

        public override HPS.EventHandler.HandleResult Handle(Event in_event)
        {
            if(in_event.GetClassID() == HPS.Object.ClassID<GeometryTransformedEvent>())
            {
                GeometryTransformedEvent geoEvent = new GeometryTransformedEvent(in_event);
                geoEvent.segment_key.Name();

                return HandleResult.Handled;
            }

            return HandleResult.NotHandled;
        }
    }
}
