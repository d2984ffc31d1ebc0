using API.Globals;
using HPS;


namespace MeasurePro.Hoops
{
   /// <summary>
    /// This file defines a structure of a hoops item
    /// </summary>
    public struct HoopsObjects
    {
        /// <summary>
        /// Item of the HOOPS tree: its kind, its name and its display colour.
        /// </summary>
        public HoopsSegmentKeyIdentifier objType;//type of objects
       
        public string sName;// name of this object
        public HPS.RGBAColor objColor;//color of objects
    }
}
