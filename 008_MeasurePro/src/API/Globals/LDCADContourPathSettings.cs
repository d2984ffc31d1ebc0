/*
 * Holds three LDCAD contour path settings (a minimum distance, a maximum distance and an incidence
 * angle) and copies them between objects, JSON and text. The default, copy and JToken constructors
 * start from the Initialize defaults and then overwrite them, while the three-argument constructor
 * sets the values directly. GetJObject and the JToken constructor use the same three keys, so the
 * settings round-trip through JSON. Errors in the constructors, Update, Initialize and ToString
 * are logged and swallowed rather than thrown.
 */
using Newtonsoft.Json.Linq;
using System;

using MeasurePro.Utilities.ErrorHandle;

#region LDCADContourPath
namespace API.Globals
{
    [Serializable]
    public class LDCADContourPathSettings : IAPISettings
    {
        public float LDMinimumDistance { get; set; }
        public float LDMaximumDistance { get; set; }
        /// <summary>
        /// Stored as a double, while the three-argument constructor and Update take a float, so
        /// values set through those paths are widened from float; only the JToken constructor reads
        /// a full double.
        /// </summary>
        public double LDIncidenceAngle { get; set; }


        public LDCADContourPathSettings()
        {
            try
            {
                Initialize();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// A null rhs makes the first property read throw after Initialize, so the copy is left
        /// with the defaults and the error is logged.
        /// </summary>
        public LDCADContourPathSettings(LDCADContourPathSettings rhs)
        {
            try
            {
                Initialize();
                this.LDMinimumDistance = rhs.LDMinimumDistance;
                this.LDMaximumDistance = rhs.LDMaximumDistance;
                this.LDIncidenceAngle = rhs.LDIncidenceAngle;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Missing keys or a null token leave the defaults in place. A key whose value cannot
        /// convert ends the load at that key, so keys before it keep their JSON values and keys
        /// after it stay at defaults.
        /// </summary>
        public LDCADContourPathSettings(JToken val)
        {
            try
            {
                Initialize();
                if (val != null)
                {
                    if (val["LDMinimumDistance"] != null)
                    {
                        LDMinimumDistance = val["LDMinimumDistance"].Value<float>();
                    }
                    if (val["LDMaximumDistance"] != null)
                    {
                        LDMaximumDistance = val["LDMaximumDistance"].Value<float>();
                    }
                    if (val["LDIncidenceAngle"] != null)
                    {
                        LDIncidenceAngle = val["LDIncidenceAngle"].Value<double>();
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
        /// The float angle is widened to double on assignment: 80.5f stays exactly 80.5, but 0.1f
        /// becomes about 0.1000000015.
        /// </summary>
        public LDCADContourPathSettings(float LDMinimumDistance, float LDMaximumDistance, float LDIncidenceAngle)
        {
            try
            {
                this.LDMinimumDistance = LDMinimumDistance;
                this.LDMaximumDistance = LDMaximumDistance;
                this.LDIncidenceAngle = LDIncidenceAngle;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// The angle is written as a double, so JSON written here and read back by the JToken
        /// constructor keeps the stored value unchanged.
        /// </summary>
        public JObject GetJObject()
        {
            JObject val = new JObject();
            val.Add("LDMinimumDistance", LDMinimumDistance);
            val.Add("LDMaximumDistance", LDMaximumDistance);
            val.Add("LDIncidenceAngle", LDIncidenceAngle);
            return val;
        }

        /// <summary>
        /// Overwrites all three values on the existing object; nothing is reset to defaults first.
        /// </summary>
        public void Update(float LDMinimumDistance, float LDMaximumDistance, float LDIncidenceAngle)
        {
            try
            {
                this.LDMinimumDistance = LDMinimumDistance;
                this.LDMaximumDistance = LDMaximumDistance;
                this.LDIncidenceAngle = LDIncidenceAngle;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The default, copy and JToken constructors start from these values: minimum 1000, maximum
        /// 15000 and angle 80.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.LDMinimumDistance = 1000;
                this.LDMaximumDistance = 15000;
                this.LDIncidenceAngle = 80;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Returns the three values as name and value pairs with a trailing space, or an empty
        /// string if formatting throws.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return string.Format("LDMinimumDistance:{0},LDMaximumDistance:{1},LDIncidenceAngle:{2} ", this.LDMinimumDistance, this.LDMaximumDistance, this.LDIncidenceAngle);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return string.Empty;
        }
    }
}

#endregion LDCADContourPath
