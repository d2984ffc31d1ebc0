/*
 * Serializable record that ties a linear rail or rotary table setting and a name to a graphics
 * segment and to the alignment frame in effect when the objects were added. Every constructor
 * first resets all four properties through Initialize and then overwrites them, catching and
 * logging any failure. IsFrameAddedAndCurrentFrameSame reads the segment's current modelling
 * matrix and compares it with the stored frame.
 */
using API.Globals;
using HPS;
using MeasurePro.Utilities;
using System;

namespace MeasurePro.Simulation
{
    [Serializable]
    public class LinkedObjects
    {


        public API.Globals.LinearRailOrRotaryTable LinearRailOrRotaryTable { get; set; }
        public string CADName { get; set; }
        /// <summary>
        /// Applied to the auto-property's backing field, so serialization skips the segment key and
        /// a deserialized instance has a null SegmentKey; the frame comparison then fails inside
        /// its try and reports false.
        /// </summary>
        [field: NonSerialized]
        public HPS.SegmentKey SegmentKey { get; set; }
        public AlignmentFrame FrameObjectsWasAdded { get; set; }
        public LinkedObjects()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }



        }

        /// <summary>
        /// The instrumentName argument is stored as CADName.
        /// </summary>
        public LinkedObjects(API.Globals.LinearRailOrRotaryTable linearRailOrRotaryTable, string instrumentName, HPS.SegmentKey segmentKey, API.Globals.AlignmentFrame frameObjectsWasAdded)
        {
            try
            {


                Initialize();
                LinearRailOrRotaryTable = linearRailOrRotaryTable;
                CADName = instrumentName;
                SegmentKey = segmentKey;
                // If any step throws, the exception is logged; properties assigned before the
                // failure keep their new values and the rest keep Initialize's defaults.
                FrameObjectsWasAdded = frameObjectsWasAdded.Copy();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes the rail setting, name and segment key from rhs as they are, while the frame is
        /// taken through Copy.
        /// </summary>
        public LinkedObjects(LinkedObjects rhs)
        {
            try
            {
                Initialize();
                LinearRailOrRotaryTable = rhs.LinearRailOrRotaryTable;
                CADName = rhs.CADName;
                if (rhs.SegmentKey != null)
                    SegmentKey = rhs.SegmentKey;
                FrameObjectsWasAdded = rhs.FrameObjectsWasAdded.Copy();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Initialize()
        {
            try
            {
                // Defaults used before any argument is applied: linear rail, empty name, no
                // segment and no frame.
                LinearRailOrRotaryTable = API.Globals.LinearRailOrRotaryTable.Linear_Rail;
                CADName = string.Empty;
                SegmentKey = null;
                FrameObjectsWasAdded = null;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public bool IsFrameAddedAndCurrentFrameSame()
        {
            // Starts false, so a missing segment, a missing frame or any other exception reports
            // the frames as different.
            bool res = false;
            try
            {
                HPS.MatrixKit matrixKit;
                // Reads the modelling matrix currently set on the linked segment.
                SegmentKey.ShowModellingMatrix(out matrixKit);
                float[] matrixKeyElements;
                matrixKit.ShowElements(out matrixKeyElements);
                // The matrix elements pass through GetRowMajorFromColumnMajor before they build an
                // unnamed AlignmentFrame, and AreFrameEquals compares that frame with the one
                // stored when the objects were added.
                res = FrameObjectsWasAdded.AreFrameEquals(new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(matrixKeyElements),""));

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return res;
        }
    }
}
