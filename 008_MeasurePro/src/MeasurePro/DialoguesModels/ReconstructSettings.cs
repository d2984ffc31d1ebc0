/*
 * Holds the reconstruction parameters stored in an XML file whose root is opencv_storage, and
 * writes them back to disk. Open loads the file into rootNode and hands it to ParseNode, which
 * copies each named child element into a property. Most values are kept as raw strings, and a few
 * are parsed to int or float. UpdateXMLTree clears that same tree and refills it from the
 * properties, interleaving descriptive XML comments, and SaveFile writes the result. A few string
 * setters also drive bool flags or numeric fields, and load failures are shown in a message box
 * and reported as false.
 */
using System;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using System.Windows;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// Settings model for a dialog. Setters that call the inherited RaisedPropertyChanged report
    /// their own change, while the plain auto-properties report nothing individually, so ParseNode
    /// raises one final notification with a null name once every value has been assigned.
    /// </summary>
    public class ReconstructSettings : MeasurePro.Models.WithNotification
    {
        /// <summary>
        /// Set only by Open, and only after XElement.Load succeeds, even if ParseNode then fails.
        /// SaveFile takes its own path and does not read this field.
        /// </summary>
        public string sourcePath;
        /// <summary>
        /// This is the tree loaded by Open, reused and cleared by UpdateXMLTree. It stays null
        /// until a load succeeds or UpdateXMLTree makes a new one.
        /// </summary>
        private XElement rootNode;

        /// <summary>
        /// Plain string properties hold element text exactly as read, with no validation. A missing
        /// element gives null, which UpdateXMLTree writes as an empty element, and that empty
        /// element reads back as "" rather than null on the next load.
        /// </summary>
        public String UseSSE { get; set; }
        public String UseAMP { get; set; }
        public String DisplayImage { get; set; }
        public String SubtractBkgd { get; set; }
        private String _PointCloudsMode;
        /// <summary>
        /// Stores the text, notifies, then maps the number onto one radio flag: 1 sets
        /// FeaturesChecked, 2 sets SurfaceChecked and 3 sets AllChecked. Only the matching flag is
        /// set true, and the other two keep whatever values they already had. Null, empty or
        /// non-numeric text makes int.Parse throw, the catch swallows it, and no flag changes.
        /// </summary>
        public String PointCloudsMode { get => _PointCloudsMode;
            set { _PointCloudsMode = value; RaisedPropertyChanged("PointCloudsMode");
                try
                {
                // Worked case: for "2" the first parse gives 2, which is not 1, and the second
                // parse gives 2, so SurfaceChecked becomes true. For "5" none of the branches
                // match and nothing is set.
                if (int.Parse(value) == 1) FeaturesChecked = true;
                else if (int.Parse(value) == 2) SurfaceChecked = true;
                else if (int.Parse(value) == 3) AllChecked = true;
                }
                catch (Exception){}
            }
        }
        private float _PointCloudResolution;
        /// <summary>
        /// Unlike most settings this one is a float, and it is the only one parsed with an explicit
        /// culture on load.
        /// </summary>
        public float PointCloudResolution { get => _PointCloudResolution; set { _PointCloudResolution= value; RaisedPropertyChanged("PointCloudResolution"); } }
        public String SparseCensusStep { get; set; }
        public String BilateralEdge { get; set; }
        public String BFWindowSize { get; set; }
        public String BFSigmaColor { get; set; }
        public String BFSigmaSpace { get; set; }
        public String SWSMethod { get; set; }
        public String SWSSquareSigma { get; set; }
        public String SWSNoSquareSigma { get; set; }
        public String SWSTransferScale { get; set; }
        public String SWSCutThreshold { get; set; }
        public String SWSDTDeltaR { get; set; }
        public String SWSDTDeltaS { get; set; }
        public String SharpEdge { get; set; }
        public String sharpness { get; set; }
        public String CannyEdgeThd1 { get; set; }
        public String CannyEdgeThd2 { get; set; }
        public String CannyEdgeAperature { get; set; }
        public String ParallelSplitBlock { get; set; }
        public String ImageWidth { get; set; }
        public String ImageHeight { get; set; }
        public String SlideWindowWidth { get; set; }
        public String SlideWindowHeight { get; set; }
        public String MaxDiffSAD { get; set; }
        public String SadCensusPercentage { get; set; }
        public String LRCThreshold { get; set; }
        public String RatioThreshold { get; set; }
        public String MinimumDisparity { get; set; }
        public String NumDisparity { get; set; }
        public String SpeckleSize { get; set; }
        public String SpeckleDiffrence { get; set; }
        public String LR_WindowSize { get; set; }
        public String TB_WindowSize { get; set; }
        public String IntensityAggrateThreshold { get; set; }
        public String OutputGPUTime { get; set; }
        public String DetectCircle { get; set; }
        public String DOUBLEWINDOWSIZE { get; set; }
        public String OutputDisparity { get; set; }
        public String SmoothSlideWindowCenter { get; set; }
        public String NormalizeCost { get; set; }
        public String Convert2TopFrame { get; set; }
        public String Smooth { get; set; }
        public String SmoothSize { get; set; }
        public String SmoothDc { get; set; }
        public String SmoothDs { get; set; }
        public String FillHole { get; set; }
        public String HoleEnhance { get; set; }
        public String LeftCircles { get; set; }
        public String RightCircles { get; set; }
        public String OverlapHolesEliminate { get; set; }
        public String BadCircleRemove { get; set; }
        public String DumpDisp { get; set; }
        public String SphereCompensation { get; set; }
        public String ScaleFactor { get; set; }
        public String PolyfitA { get; set; }
        public String PolyfitB { get; set; }
        public String PolyfitC { get; set; }
        public String MinDepth { get; set; }
        public String MaxDepth { get; set; }
        private String _GxGyGradientDenoise;
        /// <summary>
        /// Mirrors the text into GxGyDenoiseChecked: 0 clears it and 1 sets it. Any other number,
        /// or unparsable text whose exception is swallowed, leaves the flag as it was.
        /// </summary>
        public String GxGyGradientDenoise { get => _GxGyGradientDenoise;
            set { _GxGyGradientDenoise = value; RaisedPropertyChanged("GxGyGradientDenoise");
                try
                {
                    // For example "1" sets GxGyDenoiseChecked to true, and "2" leaves its previous
                    // value in place.
                    if (int.Parse(value) == 0) GxGyDenoiseChecked = false;
                    else if (int.Parse(value) == 1) GxGyDenoiseChecked = true;
                }
                catch (Exception) { }
            }
        }
        public String GxGyGradientThreshold { get; set; }
        public String DenoiseWinSize { get; set; }
        public String DenoiseThreshold { get; set; }
        public String EdgeRatio { get; set; }
        public String ManualAOI { get; set; }
        public String DisplayAOI { get; set; }
        public String AOICenterX { get; set; }
        public String AOICenterY { get; set; }
        public String AOIHeight { get; set; }
        public String AOIWidth { get; set; }
        public String NutHolesDetection { get; set; }
        public String SemiAutoHoleEnhance { get; set; }
        private String _SubPixel;
        /// <summary>
        /// Same pattern as GxGyGradientDenoise, driving SubPixelChecked: 0 gives false, 1 gives
        /// true, and anything else changes nothing.
        /// </summary>
        public String SubPixel { get => _SubPixel;
            set { _SubPixel = value; RaisedPropertyChanged("SubPixel");
                try
                {
                    if (int.Parse(value) == 0) SubPixelChecked = false;
                    else if (int.Parse(value) == 1) SubPixelChecked = true;
                }
                catch (Exception) { }
            }
        }
        public String EdgeDetectionThreshold { get; set; }
        public String BoundaryMargin { get; set; }
        public String GPUDeviceID { get; set; }
        public String LinePixelDiffThd { get; set; }
        public String BoundarySpeckleNoiseSize { get; set; }
        private String _ReSample;
        /// <summary>
        /// Same pattern again, driving ReSampleChecked from 0 or 1 and ignoring other values.
        /// </summary>
        public String ReSample { get => _ReSample;
            set { _ReSample = value; RaisedPropertyChanged("ReSample");
                try
                {
                    if (int.Parse(value) == 0) ReSampleChecked = false;
                    else if (int.Parse(value) == 1) ReSampleChecked = true;
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Private auto-property used as the backing store for PhotoGrammetryMatchThreshold.
        /// </summary>
        private String _PhotoGrammetryMatchThreshold { get; set; }
        public String PhotoGrammetryMatchThreshold
        {
            // The getter returns the original text, not the parsed float, so UpdateXMLTree saves
            // exactly what was loaded or typed.
            get => _PhotoGrammetryMatchThreshold;
            set
            {
                _PhotoGrammetryMatchThreshold = value; RaisedPropertyChanged("PhotoGrammetryMatchThreshold");
                try
                {
                    // Parses with invariant culture, so "0.75" yields 0.75f whatever the machine
                    // locale. When the parse fails, including for null, TryParse writes 0 to the
                    // field, so the initial -1.0f survives only until this setter first runs.
                    float.TryParse(_PhotoGrammetryMatchThreshold, NumberStyles.Float, CultureInfo.InvariantCulture, out photogrammetry_stitch_threshold_);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Backing fields for the bool properties declared at the end of the class. They are
        /// written by those setters and by the mode setters above.
        /// </summary>
        private bool _SurfaceChecked;
        private bool _FeaturesChecked;
        private bool _AllChecked;
        private bool _SubPixelChecked;
        private bool _GxGyDenoiseChecked;
        private bool _ReSampleChecked;
        private String _MMorInchString { get; set; }
        /// <summary>
        /// Unit setting, loaded from the element named "Unit". The setter raises no change
        /// notification.
        /// </summary>
        public String MMOrInchString
        {
            get => _MMorInchString;
            set
            {
                _MMorInchString = value;
                // Uses the current culture and, on failure, TryParse leaves MMOrInch at 0. For
                // instance "1" gives 1, while "mm" or a missing element gives 0.
                try { int.TryParse(_MMorInchString, out MMOrInch); }catch(Exception) { }
            }

        }
        /// <summary>
        /// Numeric form of MMOrInchString. UpdateXMLTree writes this int, not the string, so
        /// unparsable unit text is saved back as "0".
        /// </summary>
        public int MMOrInch;

        /// <summary>
        /// Holds -1.0f only until PhotoGrammetryMatchThreshold is first set. After that it holds
        /// the parsed value, or 0 when the text did not parse.
        /// </summary>
        public float photogrammetry_stitch_threshold_ = -1.0f;
        /// <summary>
        /// Backing fields for the int properties declared at the end of the class. ParseNode fills
        /// these with int.Parse, so their elements must be present and numeric.
        /// </summary>
        private int _Sunstate;
        private int _SunstateDebug;
        private int _DisconnectMidLines;
        private int _AOIStartRow;
        private int _AOIEndRow;
        private int _LineProfileFilterThd;
        private int _LineSmoothWindowSize;
        private int _MinLineLength;
        private int _BoundaryDetectionThreshold;
        private int _Stereoparam;
        private int _MarkerDetection;

        /// <summary>
        /// Leaves rootNode null, so calling UpdateXMLTree or SaveFile without a prior Open builds a
        /// fresh opencv_storage root.
        /// </summary>
        public ReconstructSettings() { }
        /// <summary>
        /// Returns true only when the file exists, parses as XML and passes ParseNode. Each failure
        /// path shows a message box before returning false.
        /// </summary>
        public bool Open(String path)
        {
            if (!File.Exists(path))
            {
                MessageBox.Show("The file doesn't exist!");
                return false;
            }
            try
            {
                // If Load throws, rootNode keeps the tree from any earlier successful load, and
                // the properties stay unchanged.
                rootNode = XElement.Load(path);
            }
            catch (Exception e)
            {
                MessageBox.Show(String.Format("Exception: {0}", e.ToString()));
                return false;
            }
            sourcePath = path;
            // ParseNode assigns properties one at a time, so a failure partway through leaves the
            // earlier properties holding the new file's values and the later ones holding the old
            // values.
            return ParseNode(rootNode);
        }
        /// <summary>
        /// Copies child elements into properties by name, so the order of elements in the file does
        /// not matter, and XML comments and unknown elements are ignored. Any exception shows its
        /// text in a message box and returns false, with no rollback of properties already set.
        /// </summary>
        public bool ParseNode(XElement node)
        {
            // The implicit string-to-XName conversion has no namespace, so a root named
            // opencv_storage inside a namespace fails this check.
            if (node.Name != "opencv_storage")
            {
                MessageBox.Show("The node name is not opencv_storage.");
                return false;
            }
            try
            {
                // The explicit string cast yields null for a missing element instead of throwing.
                // Every element read this way is therefore optional.
                UseSSE = (String)node.Element("UseSSE");
                UseAMP = (String)node.Element("UseAMP");
                DisplayImage = (String)node.Element("DisplayImage");
                SubtractBkgd = (String)node.Element("SubtractBkgd");
                // Assigning through the property runs the flag logic, so the radio flags update
                // during the load.
                PointCloudsMode = (String)node.Element("PointCloudsMode");
                // Uses .Value and float.Parse, so a missing element or a non-numeric value throws
                // and fails the whole load. Parsing uses the invariant culture.
                PointCloudResolution = float.Parse(node.Element("PointCloudResolution").Value, CultureInfo.InvariantCulture);
                SparseCensusStep = (String)node.Element("SparseCensusStep");
                BilateralEdge = (String)node.Element("BilateralEdge");
                BFWindowSize = (String)node.Element("BFWindowSize");
                BFSigmaColor = (String)node.Element("BFSigmaColor");
                BFSigmaSpace = (String)node.Element("BFSigmaSpace");
                SWSMethod = (String)node.Element("SWSMethod");
                SWSSquareSigma = (String)node.Element("SWSSquareSigma");
                SWSNoSquareSigma = (String)node.Element("SWSNoSquareSigma");
                SWSTransferScale = (String)node.Element("SWSTransferScale");
                SWSCutThreshold = (String)node.Element("SWSCutThreshold");
                SWSDTDeltaR = (String)node.Element("SWSDTDeltaR");
                SWSDTDeltaS = (String)node.Element("SWSDTDeltaS");
                SharpEdge = (String)node.Element("SharpEdge");
                sharpness = (String)node.Element("sharpness");
                CannyEdgeThd1 = (String)node.Element("CannyEdgeThd1");
                CannyEdgeThd2 = (String)node.Element("CannyEdgeThd2");
                CannyEdgeAperature = (String)node.Element("CannyEdgeAperature");
                ParallelSplitBlock = (String)node.Element("ParallelSplitBlock");
                ImageWidth = (String)node.Element("ImageWidth");
                ImageHeight = (String)node.Element("ImageHeight");
                SlideWindowWidth = (String)node.Element("SlideWindowWidth");
                SlideWindowHeight = (String)node.Element("SlideWindowHeight");
                MaxDiffSAD = (String)node.Element("MaxDiffSAD");
                SadCensusPercentage = (String)node.Element("SadCensusPercentage");
                LRCThreshold = (String)node.Element("LRCThreshold");
                RatioThreshold = (String)node.Element("RatioThreshold");
                MinimumDisparity = (String)node.Element("MinimumDisparity");
                NumDisparity = (String)node.Element("NumDisparity");
                SpeckleSize = (String)node.Element("SpeckleSize");
                SpeckleDiffrence = (String)node.Element("SpeckleDiffrence");
                LR_WindowSize = (String)node.Element("LR_WindowSize");
                TB_WindowSize = (String)node.Element("TB_WindowSize");
                IntensityAggrateThreshold = (String)node.Element("IntensityAggrateThreshold");
                OutputGPUTime = (String)node.Element("OutputGPUTime");
                DetectCircle = (String)node.Element("DetectCircle");
                DOUBLEWINDOWSIZE = (String)node.Element("DOUBLEWINDOWSIZE");
                OutputDisparity = (String)node.Element("OutputDisparity");
                SmoothSlideWindowCenter = (String)node.Element("SmoothSlideWindowCenter");
                NormalizeCost = (String)node.Element("NormalizeCost");
                Convert2TopFrame = (String)node.Element("Convert2TopFrame");
                Smooth = (String)node.Element("Smooth");
                SmoothSize = (String)node.Element("SmoothSize");
                SmoothDc = (String)node.Element("SmoothDc");
                SmoothDs = (String)node.Element("SmoothDs");
                FillHole = (String)node.Element("FillHole");
                HoleEnhance = (String)node.Element("HoleEnhance");
                LeftCircles = (String)node.Element("LeftCircles");
                RightCircles = (String)node.Element("RightCircles");
                OverlapHolesEliminate = (String)node.Element("OverlapHolesEliminate");
                BadCircleRemove = (String)node.Element("BadCircleRemove");
                NutHolesDetection = (String)node.Element("NutHolesDetection");
                DumpDisp = (String)node.Element("DumpDisp");
                SemiAutoHoleEnhance = (String)node.Element("SemiAutoHoleEnhance");
                // This is the last assignment before the first required element. If Sunstate is
                // missing, SubPixel and everything above it has already been updated when the
                // catch runs.
                SubPixel = (String)node.Element("SubPixel");
                // Elements read through .Value and int.Parse are required. A missing one gives a
                // NullReferenceException and text such as "1.5" gives a FormatException, and
                // either one fails the load.
                Sunstate = int.Parse(node.Element("Sunstate").Value);
                SunstateDebug = int.Parse(node.Element("SunstateDebug").Value);
                // Also read through .Value, so ManualAOI is required even though it stays a
                // string.
                ManualAOI = node.Element("ManualAOI").Value;
                AOIStartRow = int.Parse(node.Element("AOIStartRow").Value);
                AOIEndRow = int.Parse(node.Element("AOIEndRow").Value);
                DisconnectMidLines = int.Parse(node.Element("DisconnectMidLines").Value);
                DisplayAOI = (String)node.Element("DisplayAOI");
                AOICenterX = (String)node.Element("AOICenterX");
                AOICenterY = (String)node.Element("AOICenterY");
                AOIHeight = (String)node.Element("AOIHeight");
                AOIWidth = (String)node.Element("AOIWidth");
                SphereCompensation = (String)node.Element("SphereCompensation");
                ScaleFactor = (String)node.Element("ScaleFactor");
                PolyfitA = (String)node.Element("PolyfitA");
                PolyfitB = (String)node.Element("PolyfitB");
                PolyfitC = (String)node.Element("PolyfitC");
                MinDepth = (String)node.Element("MinDepth");
                MaxDepth = (String)node.Element("MaxDepth");
                GxGyGradientDenoise = (String)node.Element("GxGyGradientDenoise");
                GxGyGradientThreshold = (String)node.Element("GxGyGradientThreshold");
                DenoiseWinSize = (String)node.Element("DenoiseWinSize");
                DenoiseThreshold = (String)node.Element("DenoiseThreshold");
                EdgeRatio = (String)node.Element("EdgeRatio");
                EdgeDetectionThreshold = (String)node.Element("EdgeDetectionThreshold");
                BoundaryMargin = (String)node.Element("BoundaryMargin");
                GPUDeviceID = (String)node.Element("GPUDeviceID");
                LinePixelDiffThd = (String)node.Element("LinePixelDiffThd");
                LineProfileFilterThd = int.Parse(node.Element("LineProfileFilterThd").Value);
                LineSmoothWindowSize = int.Parse(node.Element("LineSmoothWindowSize").Value);
                MinLineLength = int.Parse(node.Element("MinLineLength").Value);
                BoundaryDetectionThreshold = int.Parse(node.Element("BoundaryDetectionThreshold").Value);
                BoundarySpeckleNoiseSize = (String)node.Element("BoundarySpeckleNoiseSize");
                ReSample = (String)node.Element("ReSample");
                MarkerDetection = int.Parse(node.Element("MarkerDetection").Value);
                Stereoparam = int.Parse(node.Element("Stereoparam").Value);
                // This setter also fills photogrammetry_stitch_threshold_ as a side effect.
                PhotoGrammetryMatchThreshold = (String)node.Element("PhotoGrammetryMatchThreshold");
                // The element name "Unit" differs from the property name. UpdateXMLTree writes it
                // back under "Unit" as well.
                MMOrInchString = (String)node.Element("Unit");
                // Sent once, after all assignments, to cover the plain auto-properties, which
                // raise no notification of their own.
                RaisedPropertyChanged(null);
            }
            catch (Exception e)
            {
                MessageBox.Show(String.Format("Exception: {0}", e.ToString()));
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Always returns rootNode, never null. RemoveNodes clears child elements and comments but
        /// keeps any attributes on the loaded root, so those survive a save.
        /// </summary>
        public XElement UpdateXMLTree()
        {
            // If Open never loaded a file, a new root with the name ParseNode expects is made.
            if(rootNode!= null) rootNode.RemoveNodes(); else rootNode = new XElement("opencv_storage");
            // Writing order differs from ParseNode's reading order. That is harmless because
            // ParseNode looks elements up by name.
            rootNode.Add(new XElement("UseSSE", UseSSE));
            rootNode.Add(new XElement("UseAMP", UseAMP));
            rootNode.Add(new XElement("GPUDeviceID", GPUDeviceID));
            rootNode.Add(new XElement("DisplayImage", DisplayImage));
            rootNode.Add(new XElement("SubtractBkgd", SubtractBkgd));
            rootNode.Add(new XElement("PointCloudsMode", PointCloudsMode));
            // The float is written through XElement's own conversion, which uses invariant
            // culture, matching the invariant-culture float.Parse in ParseNode, so the saved
            // value loads back the same way.
            rootNode.Add(new XElement("PointCloudResolution", PointCloudResolution));
            // These XComment nodes annotate the saved file for people reading it. ParseNode skips
            // them because Element matches only elements.
            rootNode.Add(new XComment("Implement sparse CENSUS match"));
            rootNode.Add(new XComment(" "));
            rootNode.Add(new XElement("SparseCensusStep", SparseCensusStep));
            rootNode.Add(new XComment("BilateralEdge is used to apply bilateralFilter to image"));
            rootNode.Add(new XElement("BilateralEdge", BilateralEdge));
            rootNode.Add(new XElement("BFWindowSize", BFWindowSize));
            rootNode.Add(new XElement("BFSigmaColor", BFSigmaColor));
            rootNode.Add(new XElement("BFSigmaSpace", BFSigmaSpace));
            rootNode.Add(new XComment("SWSMethod: 1 is used to apply Regular SWS"));
            rootNode.Add(new XComment("SWSMethod: 2 is used to apply squared SWS"));
            rootNode.Add(new XComment("SWSMethod: 3 is used to apply DT Aggregated SWS"));
            rootNode.Add(new XComment("SWSMethod: 4 is used to binalize edge, and use regular SWS"));
            rootNode.Add(new XElement("SWSMethod", SWSMethod));
            rootNode.Add(new XComment("Useful only if the SWSMethod ==2"));
            rootNode.Add(new XElement("SWSSquareSigma", SWSSquareSigma));
            rootNode.Add(new XComment("Useful only if the SWSMethod ==1"));
            rootNode.Add(new XElement("SWSNoSquareSigma", SWSNoSquareSigma));
            rootNode.Add(new XComment("Useful only if the SWSMethod ==1 or 2"));
            rootNode.Add(new XElement("SWSTransferScale", SWSTransferScale));
            rootNode.Add(new XElement("SWSCutThreshold", SWSCutThreshold));
            rootNode.Add(new XComment("Useful only if the SWSMethod ==3"));
            rootNode.Add(new XElement("SWSDTDeltaR", SWSDTDeltaR));
            rootNode.Add(new XComment("Useful only if the SWSMethod ==3"));
            rootNode.Add(new XElement("SWSDTDeltaS", SWSDTDeltaS));
            rootNode.Add(new XComment("Useful only if the SWSMethod == 4 to improve the canny filter quality"));
            rootNode.Add(new XElement("SharpEdge", SharpEdge));
            rootNode.Add(new XElement("sharpness", sharpness));
            rootNode.Add(new XElement("CannyEdgeThd1", CannyEdgeThd1));
            rootNode.Add(new XElement("CannyEdgeThd2", CannyEdgeThd2));
            rootNode.Add(new XElement("CannyEdgeAperature", CannyEdgeAperature));
            rootNode.Add(new XComment(" "));            
            rootNode.Add(new XComment("ParallelSplitBlock either 4 or 8 depends on the CPU core numbers"));
            rootNode.Add(new XElement("ParallelSplitBlock", ParallelSplitBlock));
            rootNode.Add(new XElement("ImageWidth", ImageWidth));
            rootNode.Add(new XElement("ImageHeight", ImageHeight));
            rootNode.Add(new XComment("CENSUS SAD first step window size"));
            rootNode.Add(new XElement("SlideWindowWidth", SlideWindowWidth));
            rootNode.Add(new XElement("SlideWindowHeight", SlideWindowHeight));
            rootNode.Add(new XComment("SAD cutoff and balance between CENSUS and SAD"));
            rootNode.Add(new XElement("MaxDiffSAD", MaxDiffSAD));
            rootNode.Add(new XElement("SadCensusPercentage", SadCensusPercentage));
            rootNode.Add(new XComment("disparity outlier removal"));
            rootNode.Add(new XElement("LRCThreshold", LRCThreshold));
            rootNode.Add(new XElement("RatioThreshold", RatioThreshold));
            rootNode.Add(new XComment("disparity depth"));
            rootNode.Add(new XElement("MinimumDisparity", MinimumDisparity));
            rootNode.Add(new XElement("NumDisparity", NumDisparity));
            rootNode.Add(new XComment("speckle outlier removal"));
            rootNode.Add(new XElement("SpeckleSize", SpeckleSize));
            rootNode.Add(new XElement("SpeckleDiffrence", SpeckleDiffrence));
            rootNode.Add(new XComment("Belief Propagation window size"));
            rootNode.Add(new XElement("LR_WindowSize", LR_WindowSize));
            rootNode.Add(new XElement("TB_WindowSize", TB_WindowSize));
            rootNode.Add(new XComment("BP cutoff"));
            rootNode.Add(new XElement("IntensityAggrateThreshold", IntensityAggrateThreshold));
            rootNode.Add(new XComment(" "));
            rootNode.Add(new XElement("OutputGPUTime", OutputGPUTime));
            rootNode.Add(new XElement("DetectCircle", DetectCircle));
            rootNode.Add(new XElement("DOUBLEWINDOWSIZE", DOUBLEWINDOWSIZE));
            rootNode.Add(new XElement("OutputDisparity", OutputDisparity));
            rootNode.Add(new XElement("SmoothSlideWindowCenter", SmoothSlideWindowCenter));
            rootNode.Add(new XElement("NormalizeCost", NormalizeCost));
            rootNode.Add(new XElement("Convert2TopFrame", Convert2TopFrame));
            rootNode.Add(new XElement("Smooth", Smooth));
            rootNode.Add(new XElement("SmoothSize", SmoothSize));
            rootNode.Add(new XElement("SmoothDc", SmoothDc));
            rootNode.Add(new XElement("SmoothDs", SmoothDs));
            rootNode.Add(new XElement("FillHole", FillHole));
            rootNode.Add(new XElement("HoleEnhance", HoleEnhance));
            rootNode.Add(new XElement("LeftCircles", LeftCircles));
            rootNode.Add(new XElement("RightCircles", RightCircles));
            rootNode.Add(new XElement("OverlapHolesEliminate", OverlapHolesEliminate));
            rootNode.Add(new XElement("BadCircleRemove", BadCircleRemove));
            rootNode.Add(new XElement("NutHolesDetection", NutHolesDetection));
            rootNode.Add(new XElement("SemiAutoHoleEnhance", SemiAutoHoleEnhance));
            rootNode.Add(new XElement("SubPixel", SubPixel));
            rootNode.Add(new XElement("DumpDisp", DumpDisp));
            rootNode.Add(new XElement("EdgeRatio", EdgeRatio));
            rootNode.Add(new XComment(" "));            
            rootNode.Add(new XComment("Sphere Compensation Parameters"));
            rootNode.Add(new XElement("SphereCompensation", SphereCompensation));
            rootNode.Add(new XElement("ScaleFactor", ScaleFactor));
            rootNode.Add(new XElement("PolyfitA", PolyfitA));
            rootNode.Add(new XElement("PolyfitB", PolyfitB));
            rootNode.Add(new XElement("PolyfitC", PolyfitC));
            rootNode.Add(new XElement("MinDepth", MinDepth));
            rootNode.Add(new XElement("MaxDepth", MaxDepth));
            rootNode.Add(new XComment("GxGy Gradient Denoise"));
            rootNode.Add(new XElement("GxGyGradientDenoise", GxGyGradientDenoise));
            rootNode.Add(new XElement("GxGyGradientThreshold", GxGyGradientThreshold));
            rootNode.Add(new XElement("DenoiseWinSize", DenoiseWinSize));
            rootNode.Add(new XElement("DenoiseThreshold", DenoiseThreshold));
            rootNode.Add(new XComment(" "));            
            rootNode.Add(new XElement("EdgeDetectionThreshold", EdgeDetectionThreshold));
            rootNode.Add(new XElement("BoundaryMargin", BoundaryMargin));
            rootNode.Add(new XElement("LinePixelDiffThd", LinePixelDiffThd));
            rootNode.Add(new XElement("LineProfileFilterThd", LineProfileFilterThd));
            rootNode.Add(new XElement("LineSmoothWindowSize", LineSmoothWindowSize));
            rootNode.Add(new XElement("MinLineLength", MinLineLength));
            rootNode.Add(new XElement("BoundaryDetectionThreshold", BoundaryDetectionThreshold));
            rootNode.Add(new XElement("BoundarySpeckleNoiseSize", BoundarySpeckleNoiseSize));
            rootNode.Add(new XElement("ReSample", ReSample));
            // Int properties are written through the XElement constructor, which formats them as
            // plain digits, so int.Parse can read them back on the next load.
            rootNode.Add(new XElement("MarkerDetection", MarkerDetection));
            rootNode.Add(new XElement("Stereoparam", Stereoparam));
            rootNode.Add(new XComment(" "));
            rootNode.Add(new XElement("PhotoGrammetryMatchThreshold", PhotoGrammetryMatchThreshold));
            // Saves the parsed int rather than MMOrInchString. A unit loaded as "2" round-trips as
            // "2", but any unparsable text becomes "0".
            rootNode.Add(new XElement("Unit", MMOrInch));
            rootNode.Add(new XComment(" "));
            rootNode.Add(new XElement("Sunstate", Sunstate));
            rootNode.Add(new XElement("SunstateDebug", SunstateDebug));
            rootNode.Add(new XElement("ManualAOI", ManualAOI));
            rootNode.Add(new XElement("AOIStartRow", AOIStartRow));
            rootNode.Add(new XElement("AOIEndRow", AOIEndRow));
            rootNode.Add(new XElement("DisconnectMidLines", DisconnectMidLines));
            rootNode.Add(new XElement("DisplayAOI", DisplayAOI));
            rootNode.Add(new XElement("AOICenterX", AOICenterX));
            rootNode.Add(new XElement("AOICenterY", AOICenterY));
            rootNode.Add(new XElement("AOIHeight", AOIHeight));
            rootNode.Add(new XElement("AOIWidth", AOIWidth));
            // The caller receives the same instance that this object keeps in rootNode, so later
            // calls here will clear and refill what the caller holds.
            return rootNode;
        }
        /// <summary>
        /// Nothing here catches exceptions, unlike Open, so IO or access errors from Delete, Save
        /// or the rewrite reach the caller.
        /// </summary>
        public void SaveFile(String path)
        {
            if (UpdateXMLTree() != null)
            {
                if (File.Exists(path))
                {
                    // The existing file is removed before writing. If the Save that follows fails,
                    // the old file is already gone.
                    File.Delete(path);
                }
                // XElement.Save writes an XML declaration and indented output.
                rootNode.Save(path);
                // Reading the lines back and writing them with File.WriteAllLines rewrites the
                // file as UTF-8 without a byte order mark, ending every line, the last one
                // included, with the platform newline.
                String[] lines = File.ReadAllLines(path);
                File.WriteAllLines(path, lines);
            }
        }
        /// <summary>
        /// Radio flags set by the PointCloudsMode setter. Each setter here only stores and
        /// notifies, so setting one does not clear the others.
        /// </summary>
        public bool SurfaceChecked { get { return _SurfaceChecked; } set { _SurfaceChecked = value; RaisedPropertyChanged("SurfaceChecked"); } }
        public bool FeaturesChecked { get { return _FeaturesChecked; } set { _FeaturesChecked = value; RaisedPropertyChanged("FeaturesChecked"); } }
        public bool AllChecked { get { return _AllChecked; } set { _AllChecked = value; RaisedPropertyChanged("AllChecked"); } }
        /// <summary>
        /// Mirror the 0/1 string settings SubPixel, GxGyGradientDenoise and ReSample. They are not
        /// written back into those strings, and UpdateXMLTree saves only the strings.
        /// </summary>
        public bool SubPixelChecked { get { return _SubPixelChecked; } set { _SubPixelChecked = value; RaisedPropertyChanged("SubPixelChecked"); } }
        public bool GxGyDenoiseChecked { get { return _GxGyDenoiseChecked; } set { _GxGyDenoiseChecked = value; RaisedPropertyChanged("GxGyDenoiseChecked"); } }
        public bool ReSampleChecked { get { return _ReSampleChecked; } set { _ReSampleChecked = value; RaisedPropertyChanged("ReSampleChecked"); } }
        /// <summary>
        /// Int settings loaded with int.Parse and saved as numbers. Each setter notifies by its own
        /// name.
        /// </summary>
        public int Sunstate { get { return _Sunstate; } set { _Sunstate = value; RaisedPropertyChanged("Sunstate"); } }
        public int SunstateDebug { get { return _SunstateDebug; } set { _SunstateDebug = value; RaisedPropertyChanged("SunstateDebug"); } }
        public int DisconnectMidLines { get { return _DisconnectMidLines; } set { _DisconnectMidLines = value; RaisedPropertyChanged("DisconnectMidLines"); } }
        public int AOIStartRow { get { return _AOIStartRow; } set { _AOIStartRow = value; RaisedPropertyChanged("AOIStartRow"); } }
        public int AOIEndRow { get { return _AOIEndRow; } set { _AOIEndRow = value; RaisedPropertyChanged("AOIEndRow"); } }
        public int LineProfileFilterThd { get { return _LineProfileFilterThd; } set { _LineProfileFilterThd = value; RaisedPropertyChanged("LineProfileFilterThd"); } }
        public int LineSmoothWindowSize { get { return _LineSmoothWindowSize; } set { _LineSmoothWindowSize = value; RaisedPropertyChanged("LineSmoothWindowSize"); } }
        public int MinLineLength { get { return _MinLineLength; } set { _MinLineLength = value; RaisedPropertyChanged("MinLineLength"); } }
        public int BoundaryDetectionThreshold { get { return _BoundaryDetectionThreshold; } set { _BoundaryDetectionThreshold = value; RaisedPropertyChanged("BoundaryDetectionThreshold"); } }
        public int Stereoparam { get { return _Stereoparam; } set { _Stereoparam = value; RaisedPropertyChanged("Stereoparam"); } }
        public int MarkerDetection { get { return _MarkerDetection; } set { _MarkerDetection = value; RaisedPropertyChanged("MarkerDetection"); } }
    }
}
