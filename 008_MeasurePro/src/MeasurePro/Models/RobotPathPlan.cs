/*
 * Defines the data of an automatically measured part. RobotStep is one step of a robot path with
 * joint values and a position. AutoPart, XML-serializable under the IntegrationSetting root, holds
 * the part's identity, program name, speed and steps. AutoPart.LoadRobotTeach fills four per-step
 * arrays from the RobotTeach.xml that NewPartGuide.DefineSkippedStep writes: skip flags, wait
 * times and two tracker jog values. Index i stands for step i+1, and values from the file replace
 * the defaults only when they pass range checks.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Configuration;
using System.Globalization;
using MeasurePro.Utilities;


namespace MeasurePro.Models
{
    class RobotPathPlan
    {
        public RobotPathPlan()
        {
      
        }

        /// <summary>
        /// Robot step
        /// A step in the robot path
        /// </summary>
        public class RobotStep
        {
            /// <summary>
            /// Step Name
            /// Name of the step
            /// </summary>
            public string StepName;

            /// <summary>
            /// Step Description
            /// Description of the step
            /// </summary>
            public string Description;

            public Decimal RepeatTolerance;

            /// <summary>
            /// Step Type
            /// Type of the step...applicable for automated robot
            /// </summary>
            public string StepType;
            public float joint1;
            public float joint2;
            public float joint3;
            public float joint4;
            public float joint5;
            public float joint6;
            public float X;
            public float Y;
            public float Z;
            public float i;
            public float j;
            public float k;

        }

       

        [XmlRoot("IntegrationSetting", Namespace = "http://www.partvendor.example", IsNullable = false)]

        /// <summary>
        /// Auto part
        /// Auto measurement project / Robot programmed part
        /// </summary>
        public class AutoPart
        {
            /// <summary>
            /// Part Name
            /// Nmae of the part
            /// </summary>
            public string PartName;

            /// <summary>
            /// Part Description
            /// Description of the part
            /// </summary>
            public string PartDescription;

            public string CustomerPartName;

            public string CustomerPartNumber;

            public string CreateDate;

            public string RobotProgramName;

            /// <summary>
            /// Robot Speed
            /// Robot travel speed between tracker measurement position
            /// </summary>
            public float RobotSpeed;
            /// <summary>
            /// The steps are serialized inside an element named Items.
            /// </summary>
            [XmlArray("Items")]
            public RobotStep[] StepItems;

            private char[] delimiterChars = { ',' };

            /// <summary>
            /// ChangeRobotTeach only sets this flag, and LoadRobotTeach does not read it.
            /// </summary>
            public bool UseRobotTeach = true;
            /// <summary>
            /// Working-directory default, captured when the AutoPart is created; LoadRobotTeach
            /// reassigns it on every call.
            /// </summary>
            private string sRobotTeachPath = Directory.GetCurrentDirectory() + "\\RobotTeach.xml";
            /// <summary>
            /// Each array has one entry per step, index i for step i+1, for up to 9999 steps.
            /// </summary>
            const int MAX_STEP = 9999;
            public bool[] RobotSkipStep = new bool[MAX_STEP];
            public int[] RobotStepWait = new int[MAX_STEP];
            public float[] TrackerJogAz = new float[MAX_STEP];
            public float[] TrackerJogEl = new float[MAX_STEP];
            public void ChangeRobotTeach(bool teach)
            {
                UseRobotTeach = teach;
            }

            /// <summary>
            /// Load robot teach XML
            /// Load Robot teach XML for an auto part.
            /// </summary>
            /// <param name="iPartId">The PArt ID</param>
            /// <returns>true if success, false otherwise.</returns>
            public bool LoadRobotTeach(int iPartId)
            {
                try
                {
                    // The part file is the working directory's parent plus the PartsFolder
                    // setting, Part and the id, for example Part3\RobotTeach.xml for id 3. When
                    // that file is missing, the working-directory copy is used.
                    string appPath = Directory.GetCurrentDirectory();
                    int lastInd = appPath.LastIndexOf('\\');
                    appPath = appPath.Substring(0, lastInd);
                    appPath += ConfigurationManager.AppSettings["PartsFolder"]+"Part"+iPartId.ToString()+"\\RobotTeach.xml";
                    if (File.Exists(appPath))
                        sRobotTeachPath = appPath;
                    else
                        sRobotTeachPath = Directory.GetCurrentDirectory() + "\\RobotTeach.xml";
                    if (!File.Exists(sRobotTeachPath))//No robot teach found. Default all steps
                    {
                        // A default file with PartRead -1 is saved where the copy was looked for,
                        // and also under Templates if none is there. The next load therefore finds
                        // a file but still returns false. If the Templates folder is missing, that
                        // save throws and the outer catch returns false.
                        XNamespace xn = "http://www.partvendor.example";
                        XElement xml = new XElement("Part",
                            new XAttribute(XNamespace.Xmlns + "name", xn),
                             new XElement("PartRead", "-1"),
                             new XElement("SkipStep", "0"),
                             new XElement("StepWait", new XAttribute("Step", "1"), "500"),
                             new XElement("TrackerJog", new XAttribute("Step", "0"), "0.00, 0.00"));
                        xml.Save(sRobotTeachPath);

                        string path = Directory.GetCurrentDirectory() + "\\Templates\\RobotTeach.xml";
                        if (!File.Exists(path))
                            xml.Save(path);
                        return false;
                    }

                    XElement xmlFile = XElement.Load(sRobotTeachPath);
                    // A missing PartRead element makes the cast throw, which also ends in false.
                    // On either early false, the arrays keep their previous contents.
                    if ((int)xmlFile.Element("PartRead") == -1)
                        return false;

                    // Defaults before reading: no skips, no wait, and 500 for both jog values of
                    // every step.
                    for (int i = 0; i < MAX_STEP; i++)
                    {
                        RobotSkipStep[i] = false;
                        RobotStepWait[i] = 0;
                        TrackerJogAz[i] = 500;
                        TrackerJogEl[i] = 500;
                    }

                    //Skip step
                    var skipStep = from ele in xmlFile.Elements("SkipStep")
                                   select ele;
                    // Each SkipStep value n from 1 to 9999 sets RobotSkipStep[n-1], and the
                    // default file's 0 is ignored. A non-numeric value throws to the outer catch,
                    // which returns false with the arrays partly filled.
                    foreach (var ss in skipStep)
                    {
                        if ((int)ss > 0 && (int)ss <= MAX_STEP)//Valid number
                            RobotSkipStep[(int)ss - 1] = true;
                    }
                    //Step wait
                    var stepWait = from ele in xmlFile.Elements("StepWait")
                                   select ele;
                    foreach (var sw in stepWait)
                    {
                        // The Step attribute is 1-based. Waits from 1 to 10000 are kept and any
                        // other value leaves 0; for example, Step 1 with 500 sets RobotStepWait[0]
                        // to 500.
                        int index = int.Parse(sw.Attribute("Step").Value) - 1;
                        if (index >= 0 && index <= MAX_STEP)
                        {
                            if ((int)sw > 0 && (int)sw <= 10000)//Valid number
                                RobotStepWait[index] = (int)sw;
                        }
                    }
                    //Tracker jog
                    var jog = from ele in xmlFile.Elements("TrackerJog")
                                   select ele;
                    foreach (var jg in jog)
                    {
                        int index = int.Parse(jg.Attribute("Step").Value) - 1;
                        if (index >= 0 && index <= MAX_STEP)
                        {
                            // The element's XML text is split at the comma, and the text after the
                            // last '>' and before the last '<' is parsed. For example, <TrackerJog
                            // Step="1">12.5,-3</TrackerJog> gives 12.5 and -3 at index 0. A
                            // missing comma or a bad number leaves that step at 500, and the
                            // default file's Step 0 gives index -1, so it is skipped.
                            string[] jogPos = (jg).ToString().Split(delimiterChars);
                            try {
                                int firstCloseBracket = jogPos[0].LastIndexOf('>');
                                int firstLength = jogPos[0].Length;
                                int secondOpenBracket = jogPos[1].LastIndexOf('<');
                                jogPos[0] = jogPos[0].Substring(firstCloseBracket + 1, firstLength - firstCloseBracket - 1);
                                jogPos[1] = jogPos[1].Substring(0, secondOpenBracket);
                                TrackerJogAz[index] = float.Parse(jogPos[0], CultureInfo.InvariantCulture);
                                TrackerJogEl[index] = float.Parse(jogPos[1], CultureInfo.InvariantCulture);
                            }
                            catch (Exception e) {}
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }
    }
}
