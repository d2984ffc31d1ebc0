/*
 * Holds robot connection settings and Cartesian and joint move step values, and converts them to
 * and from Json.NET objects. The default, copy and JToken constructors call Initialize first and
 * then overwrite fields, so any value that is not supplied keeps its default. The five-argument
 * constructor sets every property directly and does not call Initialize. GetJObject writes the
 * keys that the JToken constructor reads, storing the robot type as quoted enum text, so saved
 * objects load back. Exceptions in the constructors and in ToString are logged instead of thrown.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace API.Globals
{
    [Serializable]
    public class RobotSettings : IAPISettings
    {

        public string RobotIP { get; set; }
        /// <summary>
        /// This port is kept as a string, unlike the int ports in the PLC and SPC settings, so JSON
        /// stores and reads it as text such as "7000".
        /// </summary>
        public string RobotPort { get; set; }
        public double RobotCartesianMoveStepValue { get; set; }
        public double RobotJointMoveStepValue { get; set; }

        public RobotType RobotType { get; set; }


        public RobotSettings()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A null rhs throws on the first read; the exception is caught and logged, and the object
        /// keeps the Initialize defaults.
        /// </summary>
        public RobotSettings(RobotSettings rhs)
        {
            try
            {
                Initialize();
                this.RobotIP = rhs.RobotIP;
                this.RobotPort = rhs.RobotPort;
                this.RobotType = rhs.RobotType;
                this.RobotCartesianMoveStepValue = rhs.RobotCartesianMoveStepValue;
                this.RobotJointMoveStepValue = rhs.RobotJointMoveStepValue;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Skips Initialize because it assigns all five properties itself. Unlike the JToken
        /// constructor, it writes no Info log line.
        /// </summary>
        public RobotSettings(string robotIP, string robotPort, double cartesianMoveStep, double jointMoveStep, RobotType robotType)
        {
            try
            {
                this.RobotIP = robotIP;
                this.RobotPort = robotPort;
                this.RobotType = robotType;
                this.RobotCartesianMoveStepValue = cartesianMoveStep;
                this.RobotJointMoveStepValue = jointMoveStep;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        public RobotSettings(JToken val)
        {
            try
            {
                this.Initialize();
                if (val != null)
                {
                    if (val["RobotIP"] != null)
                        this.RobotIP = val["RobotIP"].Value<string>();
                    if (val["RobotPort"] != null)
                        this.RobotPort = val["RobotPort"].Value<string>();
                    if (val["RobotCartesianMoveStepValue"] != null)
                        this.RobotCartesianMoveStepValue = val["RobotCartesianMoveStepValue"].Value<double>();
                    if (val["RobotJointMoveStepValue"] != null)
                        this.RobotJointMoveStepValue = val["RobotJointMoveStepValue"].Value<double>();
                    // Value<string> returns the stored JSON text, such as "\"FANUC\"", and
                    // DeserializeObject parses that quoted string into the enum.
                    if (val["RobotType"] != null)
                        this.RobotType = JsonConvert.DeserializeObject<RobotType>(val["RobotType"].Value<string>());
                }
                LogError.logger.Info(this.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// This method has no try block, so exceptions reach the caller.
        /// </summary>
        public JObject GetJObject()
        {
            JObject jsonObject = new JObject();
            jsonObject.Add("RobotIP", this.RobotIP);
            jsonObject.Add("RobotPort", this.RobotPort);
            jsonObject.Add("RobotCartesianMoveStepValue", this.RobotCartesianMoveStepValue);
            jsonObject.Add("RobotJointMoveStepValue", this.RobotJointMoveStepValue);
            // StringEnumConverter makes SerializeObject emit the enum name inside quotes. The JSON
            // value is therefore a string that contains JSON, which is the form the JToken
            // constructor expects.
            jsonObject.Add("RobotType", JsonConvert.SerializeObject(this.RobotType, new StringEnumConverter()));
            return jsonObject;
        }

        public override string ToString()
        {
            string printData = "";
            try
            {
                printData = string.Format("RobotSettings:- Robot Type: {0},IP: {1},Port: {2},Joint Step: {3},Cartesian Step: {4}\n",
                  this.RobotType.ToString(), RobotIP, RobotPort, this.RobotJointMoveStepValue, this.RobotCartesianMoveStepValue);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return printData;
        }

        /// <summary>
        /// Supplies the defaults used by every constructor except the five-argument one. Calling it
        /// later overwrites all five properties.
        /// </summary>
        public void Initialize()
        {
            try
            {
                this.RobotIP = "192.168.0.1";
                this.RobotPort = "7000";
                this.RobotType = API.Globals.RobotType.FANUC;
                this.RobotCartesianMoveStepValue = 10;
                this.RobotJointMoveStepValue = 2;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
