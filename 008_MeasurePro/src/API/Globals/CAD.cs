/*
 * Holds one loaded CAD model's file identity, placement, tessellated mesh and the features
 * extracted from it. Callers fill the mesh through the AddTessalationData and
 * AppendTessalationData overloads, and register features through the AddExtracted overloads, which
 * give each one a numbered name and store a deep copy. When the model is moved,
 * UpdateFeaturesAndTessalationAfterCADMove pushes one transformation matrix into every stored
 * feature, point and normal. Only the file, unit, frame, visibility, edit flags and matrix take
 * part in serialization. Nearly every method catches and logs its own exceptions, so failures show
 * up as a default return value.
 */
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;


namespace API.Globals
{
    /// <summary>
    /// Serialized by the binary formatter, by MessagePack with property names as keys, and by
    /// Json.NET. Every member marked NonSerialized, IgnoreMember and JsonIgnore is left out of all
    /// three, so a deserialized instance comes back without its mesh, model handle, extracted
    /// features, contour paths or visibility map. Those must be rebuilt after loading.
    /// </summary>
    [Serializable]
    [MessagePackObject(keyAsPropertyName: true)]
    public class CAD : ICloneable, IAPIDataType, IReportable
    {
        public string FileName { get; set; }

        public string FileLocation { get; set; }

        /// <summary>
        /// Set from the internal_name argument of the constructors. It is stamped into each stored
        /// feature's NominalFeatureCADName, which links that feature back to this model.
        /// </summary>
        public string DisplayName { get; set; } // Internal Name
        /// <summary>
        /// Starts as an empty string rather than null and is carried over by the copy constructor.
        /// </summary>
        public string DevicePositionName { get; set; } = string.Empty;

        public string AlignmentFrameName { get; set; } = string.Empty;

        public string FileExtension { get; set; } // Same as file extension

        /// <summary>
        /// Unit the model was authored in, carried over by the copy constructor. Nothing in this
        /// class converts by it. AppendTessalationData takes its own scale argument instead.
        /// </summary>
        public LengthUnitType CADLenghthUnit { get; set; }

        /// <summary>
        /// Defaults to the global frame. The copy constructor falls back to the same default when
        /// the source frame is null.
        /// </summary>
        public Globals.CoordinateFrame CoordinateFrame { get; set; } = CoordinateFrame.GlobalCS();

        /// <summary>
        /// Mesh vertices. AddTessalationData replaces this list and AppendTessalationData grows it.
        /// Entries in CADTessalationFaceLists are indexes into it.
        /// </summary>
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public List<Point3D> CADTessalationPoints;

        /// <summary>
        /// One normal per vertex, filled only by the AppendTessalationData overload that also takes
        /// normals. That overload keeps it index-aligned with the points it adds.
        /// </summary>
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public List<Vector3D> CADTessalationPointsNormals;

        /// <summary>
        /// Flat list of vertex indexes, three per face after AppendTessalationData strips each
        /// group's leading entry. Indexes are already offset to point into the full
        /// CADTessalationPoints list.
        /// </summary>
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public List<int> CADTessalationFaceLists;

        /// <summary>
        /// Sixteen floats of a 4x4 matrix, stored column by column, so element (row r, column c)
        /// sits at index c*4 + r and a translation sits at indexes 12, 13 and 14. The constructors
        /// start it as identity. The copy constructor gives an empty list when the source has none.
        /// </summary>
        [JsonProperty("CurrentTransformationMatrixColumnMajor")]
        public List<float> CurrentTransformationMatrixColumnMajor { get; set; }

        public bool IsVisible { get; set; } = true;

        [field: NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public int NumberOfPartAssemble { get; set; }

        /// <summary>
        /// Handle to the loaded model object. It is never copied by the copy constructor and is
        /// excluded from serialization.
        /// </summary>
        [field: NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public HPS.Exchange.CADModel CADModel { get; set; }

        /// <summary>
        /// Starts empty. The four-argument constructor seeds it with FileLocation. The copy
        /// constructor gives the copy its own list with the same paths.
        /// </summary>
        [field: NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public List<string> AssembleFilesPathToCopy { get; set; } = new List<string>();

        /// <summary>
        /// Keyed by the generated name, for example "Circle3", which also becomes the stored
        /// feature's FeatureName. The other Extracted dictionaries below follow the same scheme for
        /// their feature type.
        /// </summary>
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, Circle3d> ExtractedCirclesFeature = new Dictionary<string, Circle3d>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, Sphere> ExtractedSpheresFeature = new Dictionary<string, Sphere>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, CylinderFeature> ExtractedCylindersFeature = new Dictionary<string, CylinderFeature>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, ConeFeature> ExtractedConesFeature = new Dictionary<string, ConeFeature>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, SlotFeature> ExtractedSlotsFeature = new Dictionary<string, SlotFeature>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, PolygonFeature> ExtractedPolygonFeature = new Dictionary<string, PolygonFeature>();
        [NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, Plane3d> ExtractedPlanesFeature = new Dictionary<string, Plane3d>();
        /// <summary>
        /// Null until AddCADContourScanPathGenerationDetails first creates it. Rename, Remove and
        /// Update return early while it is null.
        /// </summary>
        [field: NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<string, CADContourPathDetails> CADContourPathDetails { get; set; }

        /// <summary>
        /// Starts with entries for All, Sphere, Circle, Cylinder, Slot and Plane, all true.
        /// ToggleExtractedFeaturesVisibility writes the value it is given, and adds a missing key
        /// through the indexer when a type such as Cone is toggled alone.
        /// </summary>
        [field: NonSerialized]
        [IgnoreMember]
        [JsonIgnore]
        public Dictionary<ExtractFeaturesEnum, bool> AutoExtractFeatureVisibleHidden { get; private set; } = new Dictionary<ExtractFeaturesEnum, bool> { { ExtractFeaturesEnum.All, true }, { ExtractFeaturesEnum.Sphere, true }, { ExtractFeaturesEnum.Circle, true }, { ExtractFeaturesEnum.Cylinder, true }, { ExtractFeaturesEnum.Slot, true }, { ExtractFeaturesEnum.Plane, true } };

        /// <summary>
        /// Both flags start false, are set only from outside this class and are not carried over by
        /// the copy constructor.
        /// </summary>
        public bool WasEdited { get; set; }

        public bool IsSavedInProject { get; set; }

        /// <summary>
        /// Leaves FileExtension null and AssembleFilesPathToCopy empty. Only the four-argument
        /// overload records the file path for copying.
        /// </summary>
        public CAD(string file_name, string internal_name, string file_location)
        {
            try
            {
                this.FileName = file_name;
                this.FileLocation = file_location;
                this.DisplayName = internal_name;
                // Identity matrix, so a freshly loaded model is unmoved. Row-major and
                // column-major layouts of identity are the same list.
                this.CurrentTransformationMatrixColumnMajor = new List<float>() { 1, 0, 0, 0,
                                                                              0, 1, 0, 0,
                                                                              0, 0, 1, 0,
                                                                              0, 0, 0, 1  };

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The only constructor that sets FileExtension and queues FileLocation in
        /// AssembleFilesPathToCopy.
        /// </summary>
        public CAD(string file_name, string internal_name, string file_location, string fileExtension)
        {
            try
            {
                this.FileName = file_name;
                this.FileLocation = file_location;
                this.DisplayName = internal_name;
                this.FileExtension = fileExtension;
                // Adds to the list created by the property initializer. The initializer runs
                // before this body, so the list is never null here.
                this.AssembleFilesPathToCopy.Add(this.FileLocation);
                this.CurrentTransformationMatrixColumnMajor = new List<float>() { 1, 0, 0, 0,
                                                                              0, 1, 0, 0,
                                                                              0, 0, 1, 0,
                                                                              0, 0, 0, 1  };

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// For a model with no file on disk. FileLocation becomes an empty string rather than null.
        /// </summary>
        public CAD(string file_name, string internal_name)
        {
            try
            {
                this.FileName = file_name;
                this.FileLocation = "";
                this.DisplayName = internal_name;
                this.CurrentTransformationMatrixColumnMajor = new List<float>() { 1, 0, 0, 0,
                                                                              0, 1, 0, 0,
                                                                              0, 0, 1, 0,
                                                                              0, 0, 0, 1  };

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies identity, naming, unit, frame, copy paths and matrix into new objects. It does
        /// not copy the mesh, the extracted features, the contour paths, CADModel, IsVisible,
        /// WasEdited or IsSavedInProject, so those keep their defaults: null, empty, or true for
        /// IsVisible. A null rhs throws inside the try, and the exception is logged, which leaves a
        /// partly built object.
        /// </summary>
        public CAD(CAD rhs)
        {
            try
            {
                this.FileName = rhs.FileName;
                this.FileLocation = rhs.FileLocation;
                this.DisplayName = rhs.DisplayName;
                this.FileExtension = rhs.FileExtension;

                this.DevicePositionName = rhs.DevicePositionName;
                this.AlignmentFrameName = rhs.AlignmentFrameName;
                this.CADLenghthUnit = rhs.CADLenghthUnit;
                // Copy() is used so that moving the copy's frame cannot move the source's frame.
                if (rhs.CoordinateFrame == null)
                {
                    this.CoordinateFrame = Globals.CoordinateFrame.GlobalCS();
                }
                else
                {
                    this.CoordinateFrame = rhs.CoordinateFrame.Copy();
                }
                if (rhs.AssembleFilesPathToCopy != null)
                {
                    // Select(x => x).ToList() builds a new list. Adding paths to the copy later
                    // does not change the source. The strings themselves are shared, which is
                    // harmless because strings are immutable.
                    this.AssembleFilesPathToCopy = rhs.AssembleFilesPathToCopy.Select(x => x).ToList();
                }
                else
                {
                    this.AssembleFilesPathToCopy = new List<string>();
                }

                if (rhs.CurrentTransformationMatrixColumnMajor != null)
                {
                    this.CurrentTransformationMatrixColumnMajor = rhs.CurrentTransformationMatrixColumnMajor.Select(x => x).ToList();
                }
                else
                {

                    // An empty list, not identity, when the source had no matrix. Code that
                    // expects sixteen entries must handle this case.
                    this.CurrentTransformationMatrixColumnMajor = new List<float>();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// MemberwiseClone copies only references. The clone shares every list and dictionary,
        /// including the mesh and the extracted features, with this instance, so changing a
        /// collection through one is seen by both.
        /// </summary>
        public CAD ShallowCopy()
        {
            return (CAD)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns the name the next circle would get, the prefix plus the current count plus one,
        /// without storing anything. With two circles stored, "Circle" gives "Circle3". The
        /// FeatureDetails built below does not leave the method.
        /// </summary>
        public string AddExtractedCircle(string name, MeasurePro.Wrappers.Circle circleDetails)
        {
            int numberOfExtractedCircle = this.ExtractedCirclesFeature.Count;
            string circleName = name + ++numberOfExtractedCircle;
            FeatureDetails featureDetails = new FeatureDetails(name, FeatureType.Circle, FeatureNominalType.Nominal);
            featureDetails.NominalFeatureCADName = this.DisplayName;
            return circleName;
        }

        /// <summary>
        /// Returns prefix plus the current sphere count plus one. The sphere dictionary is not
        /// changed.
        /// </summary>
        public string AddExtractedSphere(string name, MeasurePro.Wrappers.Sphere sphereDetails)
        {
            int numberOfExtractedSphere = this.ExtractedSpheresFeature.Count;
            return name + ++numberOfExtractedSphere;
        }

        /// <summary>
        /// Returns prefix plus the current cylinder count plus one. The cylinder dictionary is not
        /// changed.
        /// </summary>
        public string AddExtractedCylinder(string name, MeasurePro.Wrappers.Cylinder2Centers cylinderDetails)
        {
            int numberOfExtractedCylinder = this.ExtractedCylindersFeature.Count;
            return name + ++numberOfExtractedCylinder;
        }

        public string AddExtractedCone(string name, MeasurePro.Wrappers.Cone2Centers coneDetails)
        {
            return "";
        }

        /// <summary>
        /// Returns prefix plus the current slot count plus one. The slot dictionary is not changed.
        /// </summary>
        public string AddExtractedSlot(string name, MeasurePro.Wrappers.Slot slot)
        {
            int numberOfExtractedSlot = this.ExtractedSlotsFeature.Count;
            return name + ++numberOfExtractedSlot;
        }

        /// <summary>
        /// Names the circle after the count of circles already stored, writes that name and this
        /// model's DisplayName into the caller's own FeatureDetails, then stores a deep clone under
        /// the name. Later edits to the argument do not reach the stored copy, but the argument
        /// keeps the new names. Returns the name, or an empty string if anything throws, for
        /// example a null feature or a key already in the dictionary.
        /// </summary>
        public string AddExtractedCircle(string name, Circle3d circleFeature)
        {
            try
            {
                int numberOfExtractedCircle = this.ExtractedCirclesFeature.Count;
                // The suffix comes from the count, not from a running counter. With "Circle1" and
                // "Circle2" stored, the next name is "Circle3".
                string circleName = name + ++numberOfExtractedCircle;

                circleFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                circleFeature.FeatureDetails.FeatureName = circleName;

                // Dictionary.Add throws on a duplicate key. That exception is caught below and
                // turned into the empty-string return.
                this.ExtractedCirclesFeature.Add(circleName, circleFeature.DeepClone());
                return circleName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same naming, stamping and deep-clone storage as the circle overload, applied to the
        /// sphere dictionary.
        /// </summary>
        public string AddExtractedSphere(string name, Sphere sphereFeature)
        {
            try
            {
                int numberOfExtractedSphere = this.ExtractedSpheresFeature.Count;
                string sphereName = name + ++numberOfExtractedSphere;

                sphereFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                sphereFeature.FeatureDetails.FeatureName = sphereName;

                this.ExtractedSpheresFeature.Add(sphereName, sphereFeature.DeepClone());
                return sphereName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the circle overload, applied to cylinders.
        /// </summary>
        public string AddExtractedCylinder(string name, CylinderFeature cylinderFeature)
        {
            try
            {
                int numberOfExtractedCylinder = this.ExtractedCylindersFeature.Count;
                string cylinderName = name + ++numberOfExtractedCylinder;

                cylinderFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                cylinderFeature.FeatureDetails.FeatureName = cylinderName;

                this.ExtractedCylindersFeature.Add(cylinderName, cylinderFeature.DeepClone());
                return cylinderName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the circle overload, applied to cones. Cones are counted separately from
        /// the other types, so "Cone1" and "Circle1" can exist together.
        /// </summary>
        public string AddExtractedCone(string name, ConeFeature coneFeature)
        {
            try
            {
                int numberOfExtractedCone = this.ExtractedConesFeature.Count;
                string coneName = name + ++numberOfExtractedCone;

                coneFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                coneFeature.FeatureDetails.FeatureName = coneName;

                this.ExtractedConesFeature.Add(coneName, coneFeature.DeepClone());
                return coneName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the circle overload, applied to slots.
        /// </summary>
        public string AddExtractedSlot(string name, SlotFeature slotFeature)
        {
            try
            {
                int numberOfExtractedSlot = this.ExtractedSlotsFeature.Count;
                string slotName = name + ++numberOfExtractedSlot;

                slotFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                slotFeature.FeatureDetails.FeatureName = slotName;

                this.ExtractedSlotsFeature.Add(slotName, slotFeature.DeepClone());
                return slotName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the circle overload, applied to polygons. GetAllAutoExtractedCADFeatures
        /// reads these back under ExtractFeaturesEnum.Rectangle.
        /// </summary>
        public string AddExtractedPolygon(string name, PolygonFeature polygonFeature)
        {
            try
            {
                int numberOfExtractedPolygon = this.ExtractedPolygonFeature.Count;
                string polygonName = name + ++numberOfExtractedPolygon;

                polygonFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                polygonFeature.FeatureDetails.FeatureName = polygonName;

                this.ExtractedPolygonFeature.Add(polygonName, polygonFeature.DeepClone());
                return polygonName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as the circle overload, applied to planes.
        /// </summary>
        public string AddExtractedPlane(string name, Plane3d planeFeature)
        {
            try
            {
                int numberOfExtractedPlane = this.ExtractedPlanesFeature.Count;
                string planeName = name + ++numberOfExtractedPlane;

                planeFeature.FeatureDetails.NominalFeatureCADName = this.DisplayName;
                planeFeature.FeatureDetails.FeatureName = planeName;

                this.ExtractedPlanesFeature.Add(planeName, planeFeature.DeepClone());
                return planeName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces any earlier points with these, unscaled, and sizes the list to the input length
        /// up front. Normals and face lists are left as they are. A null array throws before the
        /// assignment, so the old points survive.
        /// </summary>
        public void AddTessalationData(MeasurePro.Wrappers.CADTessalationPoint[] val)
        {
            try
            {
                this.CADTessalationPoints = new List<Point3D>(val.Length);
                for (int i = 0; i < val.Length; i++)
                {
                    this.CADTessalationPoints.Add(new Point3D(val[i].x_, val[i].y_, val[i].z_));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same replacement as the overload above, reading the x, y and z of HPS points.
        /// </summary>
        public void AddTessalationData(HPS.Point[] points)
        {
            try
            {
                this.CADTessalationPoints = new List<Point3D>(points.Length);
                for (int i = 0; i < points.Length; i++)
                {
                    this.CADTessalationPoints.Add(new Point3D(points[i].x, points[i].y, points[i].z));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds scaled points after any already stored, creating the list on first use. For
        /// example, scale 0.001 turns (1000, 0, 0) into (1, 0, 0). Normals and face lists are not
        /// touched.
        /// </summary>
        public void AppendTessalationData(HPS.Point[] points, double scale = 1)
        {
            try
            {
                if (this.CADTessalationPoints == null)
                {
                    this.CADTessalationPoints = new List<Point3D>();
                }

                for (int i = 0; i < points.Length; i++)
                {
                    this.CADTessalationPoints.Add(new Point3D(points[i].x * scale, points[i].y * scale, points[i].z * scale));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends one part's mesh: scaled points, their normals unscaled, and its face indexes
        /// rebased onto the combined point list. Calling it once per part builds a single mesh in
        /// which every face entry indexes CADTessalationPoints.
        /// </summary>
        public void AppendTessalationData(HPS.Point[] points, HPS.Vector[] normals, int[] faceList, double scale = 1)
        {
            try
            {
                // Points and normals must pair one to one. On a mismatch nothing is appended, not
                // even the face list.
                if (points.Length != normals.Length)
                {
                    return;
                }
                if (this.CADTessalationPoints == null)
                {
                    this.CADTessalationPoints = new List<Point3D>();
                }

                // Captured before the new points are added. With 100 points already stored, this
                // part's local index 0 becomes 100.
                int pointOffset = this.CADTessalationPoints.Count;

                if (this.CADTessalationPointsNormals == null)
                {
                    this.CADTessalationPointsNormals = new List<Vector3D>();
                }

                for (int i = 0; i < points.Length; i++)
                {
                    this.CADTessalationPoints.Add(new Point3D(points[i].x * scale, points[i].y * scale, points[i].z * scale));
                    // Normals are not multiplied by scale, because a uniform scale does not change
                    // a direction.
                    this.CADTessalationPointsNormals.Add(new Vector3D(normals[i]));
                }

                if (this.CADTessalationFaceLists == null)
                {
                    this.CADTessalationFaceLists = new List<int>();
                }

                for (int i = 0; i < faceList.Length; i++)
                {
                    // Drops the entry at every index divisible by 4 and keeps the other three in
                    // each group of four, shifted by the number of points already stored. For
                    // example, with no earlier points, 3,0,1,2,3,2,3,4 becomes 0,1,2,2,3,4.
                    if (i % 4 != 0)
                    {
                        this.CADTessalationFaceLists.Add(faceList[i] + pointOffset);
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }   

        /// <summary>
        /// Registers contour-path data for a shell under an identifier and creates the dictionary
        /// on first use. Returns true only when a new entry was added. An identifier that is
        /// already present leaves the old entry in place and returns false.
        /// </summary>
        public bool AddCADContourScanPathGenerationDetails(string identifier, HPS.ShellKey shellKey, bool loadingFromProject = false)
        {
            bool status = false;
            try
            {
                if (this.CADContourPathDetails == null)
                {
                    this.CADContourPathDetails = new Dictionary<string, CADContourPathDetails>();
                }

                if (!this.CADContourPathDetails.ContainsKey(identifier))
                {
                    this.CADContourPathDetails.Add(identifier, new CADContourPathDetails(shellKey, loadingFromProject));
                    status = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Moves an entry to a new key by removing it and adding it again. The stored
        /// CADContourPathDetails object is kept, not rebuilt. An unknown identifier changes
        /// nothing.
        /// </summary>
        public bool RenameCADContourScanPathGenerationDetails(string identifier, string newIdentifierName)
        {
            bool status = false;
            try
            {
                if (this.CADContourPathDetails == null)
                {
                    return status;
                }

                if (this.CADContourPathDetails.ContainsKey(identifier))
                {
                    CADContourPathDetails contourPathDetails = this.CADContourPathDetails[identifier];
                    this.CADContourPathDetails.Remove(identifier);
                    this.CADContourPathDetails.Add(newIdentifierName, contourPathDetails);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Deletes the entry if it exists. An unknown identifier or a dictionary that was never
        /// created changes nothing.
        /// </summary>
        public bool RemoveCADContourScanPathGenerationDetails(string identifier)
        {
            bool status = false;
            try
            {
                if (this.CADContourPathDetails == null)
                {
                    return status;
                }

                if (this.CADContourPathDetails.ContainsKey(identifier))
                {                  
                    this.CADContourPathDetails.Remove(identifier);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Returns false while the dictionary has never been created, so
        /// AddCADContourScanPathGenerationDetails must run first.
        /// </summary>
        public bool UpdateCADContourScanPathGenerationDetails(string identifier, HPS.ShellKey shellKey, bool loadingFromProject = false)
        {
            bool status = false;
            try
            {
                if (this.CADContourPathDetails == null)
                {                   
                    return false;
                }

                // Writes only when the identifier is absent, and returns true in that case. An
                // identifier that already exists keeps its current details, and the method returns
                // false.
                if (!this.CADContourPathDetails.ContainsKey(identifier))
                {
                    this.CADContourPathDetails[identifier] = new CADContourPathDetails(shellKey, loadingFromProject);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Stores is_hidden as the value for one feature type, or for every key already in the map
        /// when All is passed.
        /// </summary>
        public void ToggleExtractedFeaturesVisibility(bool is_hidden, ExtractFeaturesEnum extractFeaturesEnum = ExtractFeaturesEnum.All)
        {
            try
            {
                if (this.AutoExtractFeatureVisibleHidden == null)
                {
                    return;
                }

                if (extractFeaturesEnum == ExtractFeaturesEnum.All)
                {
                    // The keys are copied to a list first because assigning through the indexer
                    // while enumerating Keys would invalidate the enumerator.
                    List<ExtractFeaturesEnum> extractFeaturesEnums = this.AutoExtractFeatureVisibleHidden.Keys.ToList();
                    foreach(ExtractFeaturesEnum extractFeaturesEnumItem in extractFeaturesEnums)
                    {
                        this.AutoExtractFeatureVisibleHidden[extractFeaturesEnumItem] = is_hidden;
                    }
                }
                else
                {
                    this.AutoExtractFeatureVisibleHidden[extractFeaturesEnum] = is_hidden;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks featureName up by key in the circle, sphere, cylinder, cone and slot dictionaries
        /// and returns true on the first match. Polygons and planes are not searched. The
        /// extractFeaturesEnum argument does not narrow the search.
        /// </summary>
        public bool CheckIfExtractedFeatureIsPresent(ExtractFeaturesEnum extractFeaturesEnum, string featureName)
        {
            bool status = false;
            try
            {
                // Short-cut: when all five searched dictionaries are empty, no lookup can succeed.
                if (this.ExtractedCirclesFeature.Count < 1 && this.ExtractedSpheresFeature.Count < 1 && this.ExtractedCylindersFeature.Count < 1 && this.ExtractedConesFeature.Count < 1 && this.ExtractedSlotsFeature.Count < 1)
                {
                    return false;
                }

                if (this.ExtractedCirclesFeature.ContainsKey(featureName))
                {
                    return true;
                }
                if (this.ExtractedSpheresFeature.ContainsKey(featureName))
                {
                    return true;
                }
                if (this.ExtractedCylindersFeature.ContainsKey(featureName))
                {
                    return true;
                }
                if (this.ExtractedConesFeature.ContainsKey(featureName))
                {
                    return true;
                }
                if (this.ExtractedSlotsFeature.ContainsKey(featureName))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Collects circles, spheres, cylinders and slots in that order. Cones, polygons and planes
        /// are left out; the enum overload includes them. The list holds the stored instances
        /// themselves, so changing them changes this model's features.
        /// </summary>
        public List<APIFeatureBase> GetAllAutoExtractedCADFeatures()
        {
            List<APIFeatureBase> extractedFeatures = new List<APIFeatureBase>();
            try
            {
                extractedFeatures.AddRange(this.ExtractedCirclesFeature.Values.ToList());
                extractedFeatures.AddRange(this.ExtractedSpheresFeature.Values.ToList());
                extractedFeatures.AddRange(this.ExtractedCylindersFeature.Values.ToList());
                extractedFeatures.AddRange(this.ExtractedSlotsFeature.Values.ToList());

                LogError.logger.Info("Found " + extractedFeatures.Count + " number of auto extracted features");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return extractedFeatures;
        }

        /// <summary>
        /// Picks the dictionary for one feature type, or all seven for All. A value with no case
        /// here, for example one not in the switch, gives an empty list. The count is logged either
        /// way.
        /// </summary>
        public List<APIFeatureBase> GetAllAutoExtractedCADFeatures(ExtractFeaturesEnum extractFeaturesEnum)
        {
            List<APIFeatureBase> extractedFeatures = new List<APIFeatureBase>();
            try
            {
                switch (extractFeaturesEnum)
                {
                    case ExtractFeaturesEnum.Circle:
                        extractedFeatures.AddRange(this.ExtractedCirclesFeature.Values.ToList());
                        break;
                    case ExtractFeaturesEnum.Sphere:
                        extractedFeatures.AddRange(this.ExtractedSpheresFeature.Values.ToList());
                        break;
                    case ExtractFeaturesEnum.Cylinder:
                        extractedFeatures.AddRange(this.ExtractedCylindersFeature.Values.ToList());
                        break;
                    case ExtractFeaturesEnum.Slot:
                        extractedFeatures.AddRange(this.ExtractedSlotsFeature.Values.ToList());
                        break;
                    // Rectangle maps to the polygon dictionary. There is no separate rectangle
                    // store.
                    case ExtractFeaturesEnum.Rectangle:
                        extractedFeatures.AddRange(this.ExtractedPolygonFeature.Values.ToList());
                        break;
                    case ExtractFeaturesEnum.Plane:
                        extractedFeatures.AddRange(this.ExtractedPlanesFeature.Values.ToList());
                        break;
                    case ExtractFeaturesEnum.Cone:
                        extractedFeatures.AddRange(this.ExtractedConesFeature.Values.ToList());
                        break;
                    // Order of the combined result: circles, spheres, cylinders, cones, polygons,
                    // slots, planes.
                    case ExtractFeaturesEnum.All:
                        extractedFeatures.AddRange(this.ExtractedCirclesFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedSpheresFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedCylindersFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedConesFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedPolygonFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedSlotsFeature.Values.ToList());
                        extractedFeatures.AddRange(this.ExtractedPlanesFeature.Values.ToList());
                        break;
                    default:
                        break;
                }
                LogError.logger.Info("Found " + extractedFeatures.Count + " number of auto extracted features");
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return extractedFeatures;
        }

        /// <summary>
        /// Applies one transformation to everything derived from the model. It converts each
        /// feature dictionary and every tessellation point through ConvertToFrame, and rotates each
        /// normal through RotateToThisFrame. Every collection has its own try, so a failure in one,
        /// say circles, is logged and the rest are still moved.
        /// CurrentTransformationMatrixColumnMajor and CoordinateFrame are not changed here.
        /// </summary>
        public bool UpdateFeaturesAndTessalationAfterCADMove(double[] transformationMatrix)
        {
            bool status = false;
            try
            {
                // One frame object, built once from the raw matrix, is shared by every conversion
                // below. An empty string is passed for its name.
                AlignmentFrame alignmentFrame = new AlignmentFrame(transformationMatrix, string.Empty);

                //circles
                try
                {
                    // A null dictionary is logged as a warning and skipped. A dictionary that
                    // exists is converted in place, one value at a time.
                    if (ExtractedCirclesFeature == null || ExtractedCirclesFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedCirclesFeature is null");
                    }
                    else
                    {
                        // Each value is converted in place through its own ConvertToFrame, so the
                        // dictionary keys and the feature objects stay the same.
                        foreach (var circle in ExtractedCirclesFeature)
                        {
                            circle.Value.ConvertToFrame(alignmentFrame);

                        }
                    }
                }
                catch (Exception e)
                {
                    LogError.logger.Error("NominalCircle Exception Message: " + e.Message); LogError.logger.Error("NominalCircle Exception Stack Trace: " + e.StackTrace);
                }
                //Sphere
                try
                {
                    if (ExtractedSpheresFeature == null || ExtractedSpheresFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedSpheresFeature is null");

                    }
                    else
                    {
                        foreach (var sphere in ExtractedSpheresFeature)
                        {
                            sphere.Value.ConvertToFrame(alignmentFrame);

                        }

                    }
                }
                catch (Exception e) { LogError.logger.Error("NominalSpheres Exception Message: " + e.Message); LogError.logger.Error("NominalSpheres Exception Stack Trace: " + e.StackTrace); }

                //cylinder
                try
                {
                    if (ExtractedCylindersFeature == null || ExtractedCylindersFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedCylindersFeature is null");

                    }
                    else
                    {
                        foreach (var cylinder in ExtractedCylindersFeature)
                        {
                            cylinder.Value.ConvertToFrame(alignmentFrame);
                        }

                    }
                }
                catch (Exception e) { LogError.logger.Error("NominaCylinder Exception Message: " + e.Message); LogError.logger.Error("NominaCylinder Exception Stack Trace: " + e.StackTrace); }

                //Cone
                try
                {
                    if (ExtractedConesFeature == null || ExtractedConesFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedConesFeature is null");
                    }
                    else
                    {
                        foreach (var cone in ExtractedConesFeature)
                        {
                            cone.Value.ConvertToFrame(alignmentFrame);
                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("NominalCones Exception Message: " + e.Message); LogError.logger.Error("NominalCones Exception Stack Trace: " + e.StackTrace); }

                ////Slot
                try
                {
                    if (ExtractedSlotsFeature == null || ExtractedSlotsFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedSlotsFeature is null");
                    }
                    else
                    {
                        foreach (var slot in ExtractedSlotsFeature)
                        {
                            slot.Value.ConvertToFrame(alignmentFrame);

                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("NominalSlots Exception Message: " + e.Message); LogError.logger.Error("NominalSlots Exception Stack Trace: " + e.StackTrace); }

                try
                {
                    if (ExtractedPolygonFeature == null || ExtractedPolygonFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedPolygonFeature is null");
                    }
                    else
                    {
                        foreach (var polygon in ExtractedPolygonFeature)
                        {
                            polygon.Value.ConvertToFrame(alignmentFrame);
                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("NominalPolygon Exception Message: " + e.Message); LogError.logger.Error("NominalPolygon Exception Stack Trace: " + e.StackTrace); }

                try
                {
                    if (ExtractedPlanesFeature == null || ExtractedPlanesFeature.Count < 0)
                    {
                        LogError.logger.Warn("ExtractedPlanesFeature is null");
                    }
                    else
                    {
                        foreach (var plane in ExtractedPlanesFeature)
                        {
                            plane.Value.ConvertToFrame(alignmentFrame);
                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("NominalPlanes Exception Message: " + e.Message); LogError.logger.Error("NominalPlanes Exception Stack Trace: " + e.StackTrace); }

                // Runs after the feature blocks. Points are converted through ConvertToFrame, the
                // same call the features use.
                try
                {
                    if (CADTessalationPoints == null || CADTessalationPoints.Count < 0)
                    {
                        LogError.logger.Warn("CADTessalationPoints is null");
                    }
                    else
                    {
                        foreach (var point in CADTessalationPoints)
                        {
                            point.ConvertToFrame(alignmentFrame);
                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("CADTesslationPoints Exception Message: " + e.Message); LogError.logger.Error("CADTesslationPoints Exception Stack Trace: " + e.StackTrace); }

                try
                {
                    if (CADTessalationPointsNormals == null || CADTessalationPointsNormals.Count < 0)
                    {
                        LogError.logger.Warn("CADTessalationPointsNormals is null");
                    }
                    else
                    {
                        foreach (var normal in CADTessalationPointsNormals)
                        {
                            // Normals go through RotateToThisFrame instead of ConvertToFrame. They
                            // are directions, so applying a translation to them would distort
                            // them.
                            normal.RotateToThisFrame(alignmentFrame);
                        }
                    }
                }
                catch (Exception e) { LogError.logger.Error("CADTesslationPNormals Exception Message: " + e.Message); LogError.logger.Error("CADTesslationPNormals Exception Stack Trace: " + e.StackTrace); }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// ICloneable implementation. Like ShallowCopy, it returns a memberwise copy that shares
        /// every collection with this instance. Use the copy constructor for independent lists and
        /// frame.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public (System.Windows.Controls.Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            return (null, string.Empty);
        }

        public string AllToString(string delimiter = ",")
        {
            return string.Empty;
        }
    }
}
