/*
 * Contracts for the API's data objects: display and project-state flags with a delimited text
 * dump, settings that initialize and export as a JSON object, annotations inserted into a display
 * segment key, circular and axial geometry, and deep cloning. Reportable data objects also inherit
 * IReportable.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace API.Globals
{
    public interface IAPIDataType : IReportable
    {
        #region PROPERTIES
        string DisplayName { get; set; }
        string DevicePositionName { get; set; }
        string AlignmentFrameName { get; set; }
        bool IsVisible { get; set; }
        bool WasEdited { get; set; }
        bool IsSavedInProject { get; set; }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// The "," default applies only when a caller omits the delimiter while calling through
        /// this interface.
        /// </summary>
        string AllToString(string delimiter = ",");
        #endregion METHODS
    }

    public interface IAPISettings
    {
        #region Methods
        void Initialize();
        JObject GetJObject();
        /// <summary>
        /// Redeclaring ToString makes it an interface member, and a class's public override of
        /// object.ToString satisfies it.
        /// </summary>
        new string ToString();
        #endregion Methods
    }

    public interface IAnnotationable
    {
        #region Properties
        AnnotationMovement AnnotationMovement { get; set; }
        bool HasNominal { get; }
        bool IsAnnotationVisible { get; set; }
        Dictionary<ReportItemProperty, bool> AnnotationFields { get; set; }
        #endregion Properties

        #region Methods
        void InitializeAnnotationFields();
        void AllToAnnotationString(HPS.SegmentKey keyToInsert, bool updateLocation = true);
        #endregion Methods
    }

    public interface ICircularObject
    {
        #region Properties
        double Radius { get; }
        Point3D Center { get; }
        double DiameterTolerance { get; set; }
        #endregion Properties
    }

    public interface IAxial
    {
        #region Properties
        Vector3D Axis { get; }
        #endregion Properties
    }

    public interface IDeepCloneable
    {
        #region Methods
        object DeepClone();
        #endregion Methods
    }

    public interface IDeepCloneable<T> : IDeepCloneable
    {
        #region Methods
        /// <summary>
        /// Hides the object-returning DeepClone, so an implementer supplies both, often one of them
        /// explicitly; callers holding IDeepCloneable&lt;T&gt; get a T without a cast.
        /// </summary>
        new T DeepClone();
        #endregion Methods
    }
}
