/*
 * Loads a six-axis robot's Denavit–Hartenberg parameters, part colours and mesh data from a JSON
 * file, then keeps a chain of per-joint frame matrices that forward kinematics recomputes whenever
 * joint angles change. The constructor fixes the order: ReadJsonRobotModel fills robotDhModel, the
 * frame array is sized from the axis count, InitializeAlignment sets frame 0 to identity, and
 * CalculateRobotFrames composes each link onto its parent. ChangeJoints stores new angles and is
 * also where ReverseAnalysis lands after solving inverse kinematics from a target pose. Each frame
 * carries a desired matrix, rebuilt on every recalculation, and a current matrix that is seeded
 * once from it and afterwards changes only through UpdateCurrentMatrix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MeasurePro.MpRobotSimulation
{
    /// <summary>
    /// An instance exists only if loading succeeded, because a failed JSON read rethrows out of the
    /// constructor.
    /// </summary>
    public class MpRobotModel
    {
        /// <summary>
        /// Names passed to VisualizeUtilities.AddRobotFrame for the base and end-effector markers;
        /// being static, every model instance shares them.
        /// </summary>
        public static string robotEndEffectorName = "Frame_EndEffector";
        public static string robotBaseFrameName = "Frame_Base";
        /// <summary>
        /// Set only when the JSON model string is "M10-iA"; for any other model it stays null.
        /// </summary>
        public string robotName = null;

        /// <summary>
        /// Filled entirely by ReadJsonRobotModel; joint entries are indexed 1..num_axes, with index
        /// 0 reserved as the world joint.
        /// </summary>
        private MpRobotSimDhModel robotDhModel;
        /// <summary>
        /// Index 0 is the fixed base frame and index i the frame after joint i; the length is
        /// num_axes + 1, which ShowRobotFrames and CalculateRobotFrames check before use.
        /// </summary>
        private MpRobotSimFrame[] robotFrames;
        /// <summary>
        /// Per-part colour and attached joint, keyed by the part number from each PartInfo entry.
        /// </summary>
        public Dictionary<int, DefinedModelProperties> modelPro = null;
        /// <summary>
        /// Part number to joint number; the same pairs are also stored inside modelPro.
        /// </summary>
        public Dictionary<int, int> robotPartJoint = null;
        /// <summary>
        /// One flattened x, y, z float list per mesh; element k pairs with robotCoordIdx element k
        /// because both come from the ModelPoints{k} and ModelIndex{k} keys, which are read
        /// together.
        /// </summary>
        public List<List<float>> robotCoord = null;
        /// <summary>
        /// Flattened groups of four integers per mesh, parallel to robotCoord.
        /// </summary>
        public List<List<int>> robotCoordIdx = null;
        private MainWindowM MainWinM;
        /// <summary>
        /// Holds 16 values and is the identity unless robot_tool_frame holds exactly 16 numbers;
        /// GetToolMatrix multiplies it after frame 6.
        /// </summary>
        private double[] robotToolMatrix; // TCP Tool Frame coordinate

        /// <summary>
        /// Order matters: the DH model must be read before the frame array can be sized, and frame
        /// 0 must be initialized before CalculateRobotFrames multiplies onto it.
        /// </summary>
        public MpRobotModel(MainWindowM _MainWinM, string jsonFile)
        {
            this.MainWinM = _MainWinM;

            this.ReadJsonRobotModel(jsonFile);

            // If reading the JSON failed, ReadJsonRobotModel has already reported the error and
            // rethrown it, so construction stops before this line.
            this.robotFrames = new MpRobotSimFrame[this.robotDhModel.rDhAxisNum + 1];
            this.InitializeAlignment();

            this.CalculateRobotFrames();
        }

        /// <summary>
        /// Draws only the base frame at size 300 and frame 6 as the end effector at size 200. Any
        /// exception from drawing is swallowed, so a failure leaves nothing shown and raises no
        /// message. The parameter, not the robotName field, is what gets passed on.
        /// </summary>
        public void ShowRobotFrames(string robotName)
        {
            try
            {
                // Skips drawing when the frame array does not match the axis count.
                if (robotFrames.Length != this.robotDhModel.rDhAxisNum + 1) return;

                VisualizeUtilities.AddRobotFrame(robotName, MpRobotModel.robotBaseFrameName, this.robotFrames[0], 300, false);
                VisualizeUtilities.AddRobotFrame(robotName, MpRobotModel.robotEndEffectorName, this.robotFrames[6], 200, true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Takes angles in degrees for joints 1–6 in order and recomputes every frame; an array
        /// that is not exactly six long is ignored with no change. With bUpdate true, the six
        /// values are also pushed to the robot view model as F3 strings, e.g. 12.3456 shows as
        /// 12.346, using the current culture's decimal separator.
        /// </summary>
        public void ChangeJoints(double[] joints, bool bUpdate = false)
        {
            if (joints.Length != 6) return;

            for (int j = 0; j < 6;j++)
            {
                // Frame 0 is the fixed base, so joint j is stored on frame j + 1.
                robotFrames[j + 1].fJoint = joints[j];
            }
            
            // Recalculation must follow the stores, because desired matrices are derived only from
            // fJoint.
            CalculateRobotFrames();
            if(bUpdate)
            {
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint1 = joints[0].ToString("F3");
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint2 = joints[1].ToString("F3");
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint3 = joints[2].ToString("F3");
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint4 = joints[3].ToString("F3");
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint5 = joints[4].ToString("F3");
                MainWinM.RobotControl.RobotViewModel.RobotSimJoint6 = joints[5].ToString("F3");
            }
        }

        #region ======== Read Robot DH Model from json file ========
        /// <summary>
        /// Fills every model field from the JSON file. On any failure it shows a message box and
        /// logs the error, then rethrows the exception.
        /// </summary>
        private void ReadJsonRobotModel(string jsonFile)
        {
            try
            {
                // The file is parsed once into a tree, and every read below indexes it by key.
                JObject srcJson = (JObject)JToken.ReadFrom(new JsonTextReader(File.OpenText(jsonFile)));

                // Every collection is replaced with a new one before parsing, so nothing from an
                // earlier read is kept.
                this.robotPartJoint = new Dictionary<int, int>();
                this.modelPro = new Dictionary<int, DefinedModelProperties>();
                this.robotDhModel = new MpRobotSimDhModel();
                this.robotCoord = new List<List<float>>();
                this.robotCoordIdx = new List<List<int>>();
                

                // Read DH model parameters.
                this.robotDhModel.rDhAxisNum = srcJson["num_axes"].Value<uint>();
                // Has one extra slot so joint numbers can be used directly as indices: slot 0 is
                // the world and J1 goes in slot 1.
                this.robotDhModel.rDhJoints = new MpRobotSimJoint[this.robotDhModel.rDhAxisNum + 1];


                robotToolMatrix = new double[16];

                /* Read the axes type */
                JArray valueArray = JArray.Parse(srcJson["axes_type"].ToString());
                this.robotDhModel.rDhAxisType = new string[valueArray.Count];
                for (int i = 0; i < valueArray.Count; i++)
                {
                    this.robotDhModel.rDhAxisType[i] = valueArray[i].ToString();
                }

                /* Read the home positions */
                valueArray = JArray.Parse(srcJson["home"].ToString());
                this.robotDhModel.rDhHome = new double[valueArray.Count];
                for (int i = 0; i < valueArray.Count; i++)
                {
                    this.robotDhModel.rDhHome[i] = double.Parse(valueArray[i].ToString());
                }

                this.robotDhModel.rDhEuler = srcJson["euler"].Value<string>();

                this.robotDhModel.rDhJointBehavior = srcJson["joint_behavior"].Value<string>();
                this.robotDhModel.rDhController = srcJson["controller"].Value<string>();
                // Only the exact string "M10-iA" selects the Fanuc type and sets robotName;
                // anything else falls back to DEFAULT and leaves robotName null.
                if (srcJson["model"].Value<string>() == "M10-iA")
                {
                    this.robotDhModel.rDhModel = MpRobotType.FANUC_M10;
                    robotName = "Fanuc M10-iA";
                }
                else
                {
                    this.robotDhModel.rDhModel = MpRobotType.DEFAULT;
                }

                // Slot 0 is the world joint, zeroed in every parameter including its limits, so
                // CheckJointInLimit(0, v) accepts only 0.
                robotDhModel.rDhJoints[0].jNumber = 0;
                robotDhModel.rDhJoints[0].jTheta = 0;
                robotDhModel.rDhJoints[0].jD = 0;
                robotDhModel.rDhJoints[0].jA = 0;
                robotDhModel.rDhJoints[0].jAlpha = 0;
                robotDhModel.rDhJoints[0].jOffest = 0;
                robotDhModel.rDhJoints[0].qLimitMax = 0;
                robotDhModel.rDhJoints[0].qLimitMin = 0;
                /* J0 is the world. And make rDhJoints[1] to rDhJoints[6] as J1 - J6 */
                for (int i = 1; i < this.robotDhModel.rDhJoints.Count(); i++)
                {
                    // Reads J1, J2, … up to J{num_axes}. Each must exist under "joints" with
                    // Theta, D, A, Alpha, Offset and a two-element qlim; a missing one throws and
                    // fails the whole load.
                    JObject jointObj = JObject.Parse(srcJson["joints"]["J" + i.ToString()].ToString());
                    this.robotDhModel.rDhJoints[i].jNumber = (uint)i;
                    this.robotDhModel.rDhJoints[i].jTheta = double.Parse(jointObj["Theta"].ToString());
                    this.robotDhModel.rDhJoints[i].jD = double.Parse(jointObj["D"].ToString());
                    this.robotDhModel.rDhJoints[i].jA = double.Parse(jointObj["A"].ToString());
                    this.robotDhModel.rDhJoints[i].jAlpha = double.Parse(jointObj["Alpha"].ToString());
                    this.robotDhModel.rDhJoints[i].jOffest = double.Parse(jointObj["Offset"].ToString());
                    
                    var joints = jointObj["qlim"];
                    // qlim is read as [min, max], each converted to int.
                    this.robotDhModel.rDhJoints[i].qLimitMin = joints[0].Value<int>();
                    this.robotDhModel.rDhJoints[i].qLimitMax = joints[1].Value<int>();
                }

                /* Read base matrix and make up as Matrix */

                valueArray = JArray.Parse(srcJson["base"].ToString());
                this.robotDhModel.rDhBase = new double[valueArray.Count];
                for (int i = 0; i < valueArray.Count; i++)
                {
                    this.robotDhModel.rDhBase[i] = double.Parse(valueArray[i].ToString());
                }

                /* Read tool matrix and make up as Matrix */
                valueArray = JArray.Parse(srcJson["tool"].ToString());
                this.robotDhModel.rDhTool = new double[valueArray.Count];
                for (int i = 0; i < valueArray.Count; i++)
                {
                    this.robotDhModel.rDhTool[i] = double.Parse(valueArray[i].ToString());
                }

                /* Read base height of Robot J1 */
                this.robotDhModel.rDhF1Height = srcJson["f1Height"].Value<bool>();

                // If ture, move the robot distal segment with the external axis
                this.robotDhModel.rDhExternTrack = srcJson["extern_track"].Value<bool>();
                // If ture, turntable aixs included
                this.robotDhModel.rDhExternTurntable = srcJson["extern_turntable"].Value<bool>();

                // type of matrix convention, either standard or modified DH matrix
                this.robotDhModel.rDhMdh = srcJson["mdh"].Value<bool>();

                // Read Part info to File Properties Structure Dictionary. (Part No; Attached to Joint No; Color R 0-1; G 0-1; B 0-1)
                valueArray = JArray.Parse(srcJson["PartInfo"].ToString());
                // Each entry is text split on commas, semicolons, spaces or tabs, with empty
                // pieces dropped, so "1, 2, 0.5, 0.5, 0.5" and "1;2 0.5 0.5 0.5" give the same
                // five tokens.
                char[] delimiterChars = { ',', ';', ' ', '\t' };
                for (int i = 0; i < valueArray.Count; i++)
                {
                    var dataInfo = valueArray[i].ToString();
                    var words = dataInfo.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    // Entries that do not have exactly five tokens are skipped silently. A
                    // repeated part number makes Dictionary.Add throw, which fails the whole load.
                    if (words.Length == 5)
                    {
                        DefinedModelProperties dmp = new DefinedModelProperties();
                        int no = int.Parse(words[0]);
                        dmp.joints = int.Parse(words[1]);
                        this.robotPartJoint.Add(no, dmp.joints);

                        dmp.colorR = float.Parse(words[2]);
                        dmp.colorG = float.Parse(words[3]);
                        dmp.colorB = float.Parse(words[4]);
                        modelPro.Add(no, dmp);
                    }
                }

                /* Read Robot model coordinates and indexies */


                int num = 0;
                // Meshes are read as numbered pairs from 0 upward and stop at the first number
                // where either key is absent; e.g. with only ModelPoints0, ModelIndex0 and
                // ModelPoints1 present, just mesh 0 is loaded.
                while (srcJson.ContainsKey("ModelPoints" + num) && srcJson.ContainsKey("ModelIndex" + num))
                {
                    List<float> points = new List<float>();
                    List<int> index = new List<int>();

                    valueArray = JArray.Parse(srcJson["ModelPoints" + num].ToString());
                    for (int i = 0; i < valueArray.Count; i++)
                    {
                        var dataInfo = valueArray[i].ToString();
                        var words = dataInfo.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        // Each point entry must split into exactly three numbers; others are
                        // dropped, so the flat list always holds a multiple of three values.
                        if (words.Length == 3)
                        {
                            points.Add(float.Parse(words[0]));
                            points.Add(float.Parse(words[1]));
                            points.Add(float.Parse(words[2]));
                        }
                    }

                    valueArray = JArray.Parse(srcJson["ModelIndex" + num].ToString());
                    for (int i = 0; i < valueArray.Count; i++)
                    {
                        var dataInfo = valueArray[i].ToString();
                        var words = dataInfo.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                        // Entries without exactly four tokens are dropped, so the index list grows
                        // in steps of four.
                        if (words.Length == 4)
                        {
                            index.Add(int.Parse(words[0]));
                            index.Add(int.Parse(words[1]));
                            index.Add(int.Parse(words[2]));
                            index.Add(int.Parse(words[3]));
                        }
                    }

                    this.robotCoord.Add(points);
                    this.robotCoordIdx.Add(index);
                    num++;
                }

                // A 16-element array is copied in order; any other length falls back to the
                // identity matrix below.
                valueArray = JArray.Parse(srcJson["robot_tool_frame"].ToString());
                if (valueArray != null)
                {
                    if (valueArray.Count == 16)
                    {
                        for (int i = 0; i < valueArray.Count; i++)
                        {
                            robotToolMatrix[i] = double.Parse(valueArray[i].ToString());
                        }
                    }
                    else
                    {
                        // Builds the identity: ones at 0, 5, 10 and 15, the diagonal of a 4×4
                        // matrix stored in 16 slots.
                        for (int i = 0; i < 16; i++)
                        {
                            robotToolMatrix[i] = 0;
                        }
                        robotToolMatrix[0] = 1;
                        robotToolMatrix[5] = 1;
                        robotToolMatrix[10] = 1;
                        robotToolMatrix[15] = 1;
                    }
                }
                else
                {
                    for (int i = 0; i < 16; i++)
                    {
                        robotToolMatrix[i] = 0;
                    }
                    robotToolMatrix[0] = 1;
                    robotToolMatrix[5] = 1;
                    robotToolMatrix[10] = 1;
                    robotToolMatrix[15] = 1;
                }

            }
            catch (Exception e)
            {
                // The message box and both log entries come before the rethrow, so the user sees
                // the error even though the constructor then fails.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Read Robot model threw exception. Ex: " + e.Message, "MeasurePro Robot Model Handle",
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "ReadJsonRobotModel", true);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
        #endregion

        #region ======== Initialize base frame ========
        /// <summary>
        /// Frame 0 is the root that every later frame is multiplied onto: identity axes at the
        /// origin. The desired matrix is a clone, so the two arrays are independent.
        /// </summary>
        private void InitializeAlignment()
        {
            this.robotFrames[0].fX = new double[] { 1, 0.0, 0.0 };
            this.robotFrames[0].fY = new double[] { 0.0, 1, 0.0 };
            this.robotFrames[0].fZ = new double[] { 0.0, 0.0, 1 };
            this.robotFrames[0].fCenter = new double[] { 0.0, 0.0, 0.0 };

            this.robotFrames[0].fCurrentMatrix = new double[16] {1, 0.0, 0.0, 0.0,
                                                                0.0, 1, 0.0, 0.0,
                                                                0.0, 0.0, 1, 0.0,
                                                                0.0, 0.0, 0.0, 1};

            this.robotFrames[0].fDesiredMatrix = new double[16];
            this.robotFrames[0].fDesiredMatrix = (double[])(this.robotFrames[0].fCurrentMatrix.Clone());
        }
        #endregion

        #region ======== Calculate frames according DH model ========
        /// <summary>
        /// Forward kinematics: walks joints 1..num_axes in order, builds each link's transform from
        /// its angle and DH row, and multiplies it onto the parent's desired matrix. Frame i is
        /// therefore only right if frame i-1 was computed earlier in the same pass. Any exception
        /// is swallowed, which can leave later frames holding values from the previous pass.
        /// </summary>
        private void CalculateRobotFrames()
        {
            try
            {
                // Does nothing if the frame array and the DH model disagree on the axis count.
                if (robotFrames.Length != this.robotDhModel.rDhAxisNum + 1) return;

                for (int i = 1; i < this.robotDhModel.rDhAxisNum + 1; i++)
                {
                    double jointValue = this.robotFrames[i].fJoint;

                    // Fanuc specific axis angle algorithm
                    if (this.robotDhModel.rDhJointBehavior == "Fanuc")
                    {
                        // With Fanuc behaviour, joint 3 is measured relative to joint 2 and joints
                        // 4 onward turn the other way; e.g. J2 = 10 and J3 = 20 give -20 - 10 =
                        // -30 for the matrix, and J5 = 15 gives -15.
                        if (i == 3) jointValue = (-this.robotFrames[i].fJoint) - this.robotFrames[i - 1].fJoint;
                        else if (i > 3) jointValue = -this.robotFrames[i].fJoint;
                    }

                    /* The Denavit-Hartenberg matrix convention (https://en.wikipedia.org/wiki/Denavit%E2%80%93Hartenberg_parameters).
                     * θ is taken as joint value + rDhJoints[x].jTheta, α as rDhJoints[x].jAlpha, A as rDhJoints[x].jA and D as rDhJoints[x].jD.
                    */
                    double[] nextFrame = new double[16] {Math.Cos((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180), 
                                                                    Math.Sin((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180) * Math.Cos(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180),
                                                                    Math.Sin((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180) * Math.Sin(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180),
                                                                    0,
                                                                    -Math.Sin((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180), 
                                                                    Math.Cos((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180) * Math.Cos(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180),
                                                                    Math.Cos((jointValue + this.robotDhModel.rDhJoints[i].jTheta)*Math.PI/180) * Math.Sin(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180),
                                                                    0,
                                                                    0,
                                                                    -Math.Sin(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180), 
                                                                    Math.Cos(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180),
                                                                    0,
                                                                    this.robotDhModel.rDhJoints[i].jA,
                                                                    -Math.Sin(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180) * this.robotDhModel.rDhJoints[i].jD,
                                                                    Math.Cos(this.robotDhModel.rDhJoints[i].jAlpha*Math.PI/180) * this.robotDhModel.rDhJoints[i].jD,
                                                                    1};

                    for (int j=0; j<16; j++) // make sure the small distortions of angles of the right two columns of the DH matrix are zero.
                    {
                        // Rounding to seven decimals turns values like cos(90°) ≈ 6.1e-17 into an
                        // exact 0, while keeping sines and cosines accurate to about 1e-7.
                        nextFrame[j] = Math.Round(nextFrame[j], 7);
                    }
                    /* Compose the joints to the frame matrix */
                    if (this.robotFrames[i].fDesiredMatrix == null)
                    {
                        this.robotFrames[i].fDesiredMatrix = new double[16];
                    }
                    // Parent first: frame i's pose is the parent's desired matrix composed with
                    // this link, so a change in any earlier joint carries through to every later
                    // frame.
                    this.robotFrames[i].fDesiredMatrix = VisualizeGeometry.MatrixMultiplication(this.robotFrames[i - 1].fDesiredMatrix, nextFrame);

                    void initializeCurrentMatrix()
                    {
                        this.robotFrames[i].fCurrentMatrix = new double[16];
                        this.robotFrames[i].fCurrentMatrix = (double[])(this.robotFrames[i].fDesiredMatrix.Clone());
                    }

                    // The current matrix is seeded from desired only the first time. Later passes
                    // leave it alone until UpdateCurrentMatrix copies desired over it.
                    if (this.robotFrames[i].fCurrentMatrix == null)
                    {
                        initializeCurrentMatrix();
                    }

                    // The 16 values are stored column by column, which matches the modified DH
                    // transform built above: 0–2, 4–6 and 8–10 hold the x, y and z axes, and 12–14
                    // the origin.
                    this.robotFrames[i].fX = new double[3] { this.robotFrames[i].fDesiredMatrix[0], this.robotFrames[i].fDesiredMatrix[1], this.robotFrames[i].fDesiredMatrix[2] };
                    this.robotFrames[i].fY = new double[3] { this.robotFrames[i].fDesiredMatrix[4], this.robotFrames[i].fDesiredMatrix[5], this.robotFrames[i].fDesiredMatrix[6] };
                    this.robotFrames[i].fZ = new double[3] { this.robotFrames[i].fDesiredMatrix[8], this.robotFrames[i].fDesiredMatrix[9], this.robotFrames[i].fDesiredMatrix[10] };
                    this.robotFrames[i].fCenter = new double[3] { this.robotFrames[i].fDesiredMatrix[12], this.robotFrames[i].fDesiredMatrix[13], this.robotFrames[i].fDesiredMatrix[14] };

                }
            }
            catch(Exception)
            {

            }
        }
        #endregion

        #region ======== Backward analysis, joint angle calculation ========
        /// <summary>
        /// Closed-form inverse kinematics: takes a target pose in the same column layout as the
        /// frame matrices and builds eight candidate joint sets from two shoulder, two elbow and
        /// two wrist choices. It converts them to this model's joint convention in degrees and
        /// applies the one closest to the current joints through ChangeJoints, updating the view
        /// model. It returns false when the chosen set contains NaN or when an exception occurs,
        /// and then nothing changes. It reads rDhJoints 1 to 6 directly.
        /// </summary>
        public bool ReverseAnalysis(double[] endEffectorMatrix, string robotName)
        {
            // Elements 0–2, 4–6 and 8–10 are the target's x, y and z axes and 12–14 its position,
            // so x31..x33 is the tool z axis.
            double x11 = endEffectorMatrix[0];
            double x12 = endEffectorMatrix[1];
            double x13 = endEffectorMatrix[2];
            double x21 = endEffectorMatrix[4];
            double x22 = endEffectorMatrix[5];
            double x23 = endEffectorMatrix[6];
            double x31 = endEffectorMatrix[8];
            double x32 = endEffectorMatrix[9];
            double x33 = endEffectorMatrix[10];
            double x41 = endEffectorMatrix[12];
            double x42 = endEffectorMatrix[13];
            double x43 = endEffectorMatrix[14];

            // All DH angles are converted from degrees to radians once, here.
            double theta1 = this.robotDhModel.rDhJoints[1].jTheta *Math.PI/180;
            double theta2 = this.robotDhModel.rDhJoints[2].jTheta * Math.PI / 180;
            double theta3 = this.robotDhModel.rDhJoints[3].jTheta * Math.PI / 180;
            double theta4 = this.robotDhModel.rDhJoints[4].jTheta * Math.PI / 180;
            double theta5 = this.robotDhModel.rDhJoints[5].jTheta * Math.PI / 180;
            double theta6 = this.robotDhModel.rDhJoints[6].jTheta * Math.PI / 180;

            double d1 = this.robotDhModel.rDhJoints[1].jD;
            double d2 = this.robotDhModel.rDhJoints[2].jD;
            double d3 = this.robotDhModel.rDhJoints[3].jD;
            double d4 = this.robotDhModel.rDhJoints[4].jD;
            double d5 = this.robotDhModel.rDhJoints[5].jD;
            double d6 = this.robotDhModel.rDhJoints[6].jD;

            double a1 = this.robotDhModel.rDhJoints[1].jA;
            double a2 = this.robotDhModel.rDhJoints[2].jA;
            double a3 = this.robotDhModel.rDhJoints[3].jA;
            double a4 = this.robotDhModel.rDhJoints[4].jA;
            double a5 = this.robotDhModel.rDhJoints[5].jA;
            double a6 = this.robotDhModel.rDhJoints[6].jA;

            double alpha1 = this.robotDhModel.rDhJoints[1].jAlpha * Math.PI / 180;
            double alpha2 = this.robotDhModel.rDhJoints[2].jAlpha * Math.PI / 180;
            double alpha3 = this.robotDhModel.rDhJoints[3].jAlpha * Math.PI / 180;
            double alpha4 = this.robotDhModel.rDhJoints[4].jAlpha * Math.PI / 180;
            double alpha5 = this.robotDhModel.rDhJoints[5].jAlpha * Math.PI / 180;
            double alpha6 = this.robotDhModel.rDhJoints[6].jAlpha * Math.PI / 180;

            // Eight rows of six joint angles; row r = 4·s + 2·e + w, where s picks the joint 1
            // solution, e the joint 3 solution and w the wrist flip.
            double[][] backAnalysisFormulation = new double[8][];
            for (int i = 0; i < 8; i++)
            {
                backAnalysisFormulation[i] = new double[6];
                
            }
            /* Backward positional analysis */
            try
            {
                double[] solution1ResultOfTheta1 = new double[2];

                // The wrist centre is the target position stepped back by d6 along the tool z
                // axis. Joint 1 points at it, or away from it, so the two values differ by π.
                solution1ResultOfTheta1[0] = Math.Atan2(x42 - d6 * x32, x41 - d6 * x31);
                solution1ResultOfTheta1[1] = Math.Atan2(-x42 + d6 * x32, -x41 + d6 * x31);

                for (int i = 0; i < 4; i++)
                {
                    backAnalysisFormulation[i][0] = solution1ResultOfTheta1[0];
                }

                for (int i = 4; i < 8; i++)
                {
                    backAnalysisFormulation[i][0] = solution1ResultOfTheta1[1];
                }

                double solution1Of3;
                double solution2Of3;
                double[] sqrt2 = new double[4];

                // n1..n3 is that wrist centre.
                double n1 = x41 - d6 * x31;
                double n2 = x42 - d6 * x32;
                double n3 = x43 - d6 * x33;
                double A1 = -2 * a3 * d4;
                double A2 = 2 * a4 * a3;

                // Joint 3 satisfies A1·sinθ + A2·cosθ = K, where K is the squared wrist-centre
                // distance from joint 2, in the arm plane, minus the squared link terms. One K is
                // computed per joint 1 solution.
                solution1Of3 = Math.Pow(n3 - d1, 2.0) + Math.Pow(Math.Cos(theta1 + solution1ResultOfTheta1[0]) * n1 + Math.Sin(theta1 + solution1ResultOfTheta1[0]) * n2 - a2, 2.0)
                                    - a3 * a3 - d4 * d4 - a4 * a4;
                solution2Of3 = Math.Pow(n3 - d1, 2.0) + Math.Pow(Math.Cos(theta1 + solution1ResultOfTheta1[1]) * n1 + Math.Sin(theta1 + solution1ResultOfTheta1[1]) * n2 - a2, 2.0)
                                    - a3 * a3 - d4 * d4 - a4 * a4;
                
                // Each K gives two roots from the ± square root. If K² exceeds A1² + A2², the
                // target is out of reach, Math.Sqrt returns NaN and those candidates become NaN.
                sqrt2[0] = Math.Atan2(-A2 * Math.Sqrt(A2 * A2 + A1 * A1 - solution1Of3 * solution1Of3) + A1 * solution1Of3
                ,A1 * Math.Sqrt(A2 * A2 + A1 * A1 - solution1Of3 * solution1Of3) + solution1Of3 * A2);
                sqrt2[1] = Math.Atan2(A2 * Math.Sqrt(A2 * A2 + A1 * A1 - solution1Of3 * solution1Of3) + A1 * solution1Of3
                ,-A1 * Math.Sqrt(A2 * A2 + A1 * A1 - solution1Of3 * solution1Of3) + solution1Of3 * A2);
                sqrt2[2] = Math.Atan2(-A2 * Math.Sqrt(A2 * A2 + A1 * A1 - solution2Of3 * solution2Of3) + A1 * solution2Of3, A1 * Math.Sqrt(A2 * A2 + A1 * A1 - solution2Of3 * solution2Of3) + solution2Of3 * A2);
                sqrt2[3] = Math.Atan2(A2 * Math.Sqrt(A2 * A2 + A1 * A1 - solution2Of3 * solution2Of3) + A1 * solution2Of3, -A1 * Math.Sqrt(A2 * A2 + A1 * A1 - solution2Of3 * solution2Of3) + solution2Of3 * A2);
                for (int i = 0; i < 4; i++)
                {
                    // sqrt2[0] and sqrt2[1] fill rows 0–3, which use the first joint 1 value;
                    // sqrt2[2] and sqrt2[3] fill rows 4–7. Each root is copied into both rows of a
                    // wrist pair.
                    backAnalysisFormulation[i * 2][2] = sqrt2[i];
                    backAnalysisFormulation[i * 2 + 1][2] = sqrt2[i];
                }

                for (int i = 0; i < 4; i++)
                {
                    double theta3Tmp;
                    theta3Tmp = theta3 + backAnalysisFormulation[i * 2][2];
                    double theta1Tmp = theta1 + backAnalysisFormulation[i * 2][0];
                    double n4 = Math.Cos(theta1Tmp) * n1 + Math.Sin(theta1Tmp) * n2 - a2;
                    double n5 = n3 - d1;
                    // Joint 2 follows from joints 1 and 3 by projecting the wrist centre into the
                    // arm plane (n4 radial, n5 vertical) and taking atan2; both rows of the wrist
                    // pair share it.
                    backAnalysisFormulation[i * 2][1] = Math.Atan2(n4 * (a3 - d4 * Math.Sin(theta3Tmp) + a4 * Math.Cos(theta3Tmp)) - n5 * (d4 * Math.Cos(theta3Tmp) + a4 * Math.Sin(theta3Tmp)),
                    n5 * (a3 - d4 * Math.Sin(theta3Tmp) + a4 * Math.Cos(theta3Tmp)) + n4 * (d4 * Math.Cos(theta3Tmp) + a4 * Math.Sin(theta3Tmp)));
                    backAnalysisFormulation[i * 2 + 1][1] = backAnalysisFormulation[i * 2][1];
                }

                /* Backward orientation analysis */
                for (int i = 0; i < 4; i++)
                {
                    double theta1Tmp = theta1 + backAnalysisFormulation[i * 2][0];
                    double theta2Tmp = theta2 + backAnalysisFormulation[i * 2][1];
                    double theta3Tmp = theta3 + backAnalysisFormulation[i * 2][2];
                    // The rotation up to joint 3 is rebuilt from fixed-form matrices, using the
                    // candidate angles plus each joint's theta offset.
                    double[] R03_T = new double[9] {  Math.Cos(theta1Tmp), Math.Sin(theta1Tmp), 0,
                                                    -Math.Sin(theta1Tmp), Math.Cos(theta1Tmp), 0,
                                                    0, 0, 1};

                    double[] R46R56R6 = new double[9] { Math.Cos(theta2Tmp), 0, -Math.Sin(theta2Tmp),
                                                      -Math.Sin(theta2Tmp), 0, -Math.Cos(theta2Tmp),
                                                      0, 1, 0};

                    double[] R7T = new double[9] { Math.Cos(theta3Tmp), Math.Sin(theta3Tmp), 0,
                                                 -Math.Sin(theta3Tmp), Math.Cos(theta3Tmp), 0,
                                                 0, 0, 1};

                    double[] R47_T = new double[9];
                    R47_T = VisualizeGeometry.MatrixMultiplication33(VisualizeGeometry.MatrixMultiplication33(R03_T, R46R56R6), R7T);

                    double[] R7 = new double[9] { x11, x12, x13,
                                                 x21, x22, x23,
                                                 x31, x32, x33};
                    double[] R46R56R7_T = new double[9];

                    // The index order 0,3,6,1,4,7,2,5,8 transposes the joints 1–3 rotation, which
                    // inverts it, so the product is the rotation the wrist joints must supply.
                    R46R56R7_T = VisualizeGeometry.MatrixMultiplication33(new double[] { R47_T[0], R47_T[3], R47_T[6],
                        R47_T[1], R47_T[4], R47_T[7],
                        R47_T[2], R47_T[5], R47_T[8] }, R7);

                    double[] solution1Of2 = new double[2];

                    // Joint 5 is ±acos of element 7, written as atan2(±√(1−r²), r); the + root
                    // goes to the even row of the pair and the − root to the odd row.
                    solution1Of2[0] = Math.Atan2(Math.Sqrt(1 - R46R56R7_T[7] * R46R56R7_T[7]), R46R56R7_T[7]);
                    solution1Of2[1] = Math.Atan2(-Math.Sqrt(1 - R46R56R7_T[7] * R46R56R7_T[7]), R46R56R7_T[7]);
                    backAnalysisFormulation[i * 2][4] = solution1Of2[0];
                    backAnalysisFormulation[i * 2 + 1][4] = solution1Of2[1];

                    double[] theta56Tmp = new double[2];
                    for (int j = 0; j < 2; j++)
                    {
                        theta56Tmp[j] = theta5 + solution1Of2[j];
                        // When the sine of joint 5 is exactly zero, joints 4 and 6 turn about the
                        // same axis, so joint 4 is fixed at 0 and joint 6 takes the whole
                        // rotation.
                        if (Math.Sin(theta56Tmp[j]) != 0)
                        {
                            backAnalysisFormulation[i * 2 + j][3] =
                                Math.Atan2(R46R56R7_T[8] / Math.Sin(theta56Tmp[j]),
                                -(R46R56R7_T[6]) / Math.Sin(theta56Tmp[j]));
                            backAnalysisFormulation[i * 2 + j][5] =
                            Math.Atan2(-(R46R56R7_T[4]) / Math.Sin(theta56Tmp[j]),
                            R46R56R7_T[1] / Math.Sin(theta56Tmp[j]));
                        }
                        else
                        {
                            backAnalysisFormulation[i * 2 + j][3] = 0;
                            backAnalysisFormulation[i * 2 + j][5] = Math.Atan2(Math.Sin(theta4) * R46R56R7_T[0] + Math.Cos(theta4) * R46R56R7_T[2],
                            -Math.Sin(theta4) * R46R56R7_T[2] + Math.Cos(theta4) * R46R56R7_T[0]);
                        }
                    }

                }

                
                /* Output the eight sets of joint angles and choose the right group */
                int solutionChoose = 0;
                // Starts larger than any realistic squared difference, so the first scored
                // candidate wins.
                double diffSolution = 9999999999.0;
                double JIn = 1;
                for (int i = 0; i < 8; i++)
                {
                    // Each candidate is mapped back to the joint convention: joints 4–6 are
                    // negated and joint 3 becomes −θ3 − θ2, undoing the Fanuc mapping in
                    // CalculateRobotFrames. It is then converted to degrees and scored against the
                    // current joints.
                    backAnalysisFormulation[i][3] = -backAnalysisFormulation[i][3];
                    backAnalysisFormulation[i][4] = -backAnalysisFormulation[i][4];
                    backAnalysisFormulation[i][5] = -backAnalysisFormulation[i][5];
                    backAnalysisFormulation[i][2] = -backAnalysisFormulation[i][2] - backAnalysisFormulation[i][1];
                    double diff = 0.0;
                    for (int j = 0; j < 6; j++)
                    {
                        JIn = 1;
                        backAnalysisFormulation[i][j] = backAnalysisFormulation[i][j] * 180.0 / Math.PI;
                        // Joints 1–3 weigh 8 times as much; e.g. a 10° gap on J1 scores 800, but
                        // on J4 only 100, so keeping the arm configuration is preferred over
                        // keeping the wrist.
                        if (j < 3) JIn = 8;
                        diff += Math.Pow((backAnalysisFormulation[i][j] - this.robotFrames[j + 1].fJoint), 2.0) * JIn;

                    }
                    // A NaN score never passes this strict comparison, so NaN candidates are never
                    // chosen, and ties keep the earlier row. If every score is NaN, row 0 stays
                    // selected and the check below rejects it.
                    if (diffSolution > diff)
                    {
                        solutionChoose = i;
                        diffSolution = diff;
                    }
                }

                foreach (var item in backAnalysisFormulation[solutionChoose])
                {
                    // Any NaN in the chosen set aborts without touching the frames.
                    if(float.IsNaN((float)item))
                    {
                        return false;
                    }
                }

                // Applies the chosen angles in degrees, recomputes all frames and updates the six
                // view-model joint fields.
                this.ChangeJoints(backAnalysisFormulation[solutionChoose], true);
                
                return true;
            }
            catch (Exception e)
            {
                // Unlike ReadJsonRobotModel, this catch does not rethrow; it shows the error and
                // falls through to return false.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Robot reverse kinematics calculation exception. Ex: " + e.Message, "MeasurePro Robot Model Handle",
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "ReverseAnalysis", true);

            }

            return false;
            
        }
        #endregion

        #region ======== Check each robot joint value in limited range acoording to DH model ========
        /// <summary>
        /// iJoint is a DH index, where 1 is the first axis and 0 is the world slot whose limits are
        /// both 0. Bounds are inclusive: with qlim [-170, 170], 170 passes and 170.01 fails.
        /// </summary>
        public bool CheckJointInLimit(int iJoint, double value)
        {
            double qLimitMin = this.robotDhModel.rDhJoints[iJoint].qLimitMin;
            double qLimitMax = this.robotDhModel.rDhJoints[iJoint].qLimitMax;

            if (value <= qLimitMax && value >= qLimitMin)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// jointsValues[i] is checked against joint i + 1, and every element is tested even after a
        /// failure, so each flag gets filled. Flags default to false, so a length other than
        /// num_axes returns false with all flags false.
        /// </summary>
        public bool CheckJointInLimit(double[] jointsValues, out bool[] jointInRange)
        {
            int sz = jointsValues.Length;
            jointInRange = new bool[sz];
            bool isInLimit = true;

            if (sz != this.robotDhModel.rDhAxisNum) return false;
            for (int i = 0; i < sz; i++)
            {
                if (CheckJointInLimit(i + 1, jointsValues[i]))
                {
                    jointInRange[i] = true;
                }
                else
                {
                    isInLimit = false;
                }
            }

            return isInLimit;
        }
        #endregion

        #region ======== Get robot frame matrix ========
        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller writing into it changes this
        /// frame. It returns null before the frame is first computed.
        /// </summary>
        public double[] GetCurrentMatrix(int iJoint)
        {
            if (this.robotFrames[iJoint].fCurrentMatrix != null)
            {
                return this.robotFrames[iJoint].fCurrentMatrix;
            }

            return null;
        }

        /// <summary>
        /// Works like GetCurrentMatrix, but returns the stored desired array.
        /// </summary>
        public double[] GetDesiredMatrix(int iJoint)
        {
            if (this.robotFrames[iJoint].fDesiredMatrix != null)
            {
                return this.robotFrames[iJoint].fDesiredMatrix;
            }

            return null;
        }

        /// <summary>
        /// Returns the tool centre point pose: frame 6 composed with robotToolMatrix. When no
        /// 16-value tool frame was given, that matrix is the identity, so the result equals frame
        /// 6.
        /// </summary>
        public double[] GetToolMatrix()
        {
            if(this.robotFrames[6].fDesiredMatrix != null)
            {
                return VisualizeGeometry.MatrixMultiplication(this.robotFrames[6].fDesiredMatrix, this.robotToolMatrix);
            }

            return null;
        }

        /// <summary>
        /// Commits the last forward-kinematics result: for joints 1–6, current takes a clone of
        /// desired, so the two arrays stay independent. Frame 0 is not touched.
        /// </summary>
        public void UpdateCurrentMatrix()
        {
            for(int i=1;i<7;i++)
            {
                this.robotFrames[i].fCurrentMatrix = (double[])(this.robotFrames[i].fDesiredMatrix.Clone());
            }
        }
        #endregion
    }
}
