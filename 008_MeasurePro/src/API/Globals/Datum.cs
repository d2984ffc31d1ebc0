/*
 * Holds datum identities for geometric features. DatumName pairs a type string with a name, and
 * Datum pairs a name with a material condition modifier that is RFS when only a name is given.
 * Both types compare by value: every stored field must match, and a null or an object of a
 * different runtime type is unequal, so a subclass instance never equals a base instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    /// <summary>
    /// Represents a geometric feature element Datum with a Name and Type.
    /// </summary>
    [Serializable]
    public class DatumName
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public override bool Equals(object other)
        {
            if (other == null || GetType() != other.GetType())
            {
                return false;
            }
            // String == is an ordinal, case-sensitive comparison, so "A" and "a" differ, while two
            // null Types or two null Names count as equal.
            return this.Type == ((DatumName)other).Type && this.Name == ((DatumName)other).Name;
        }
        public DatumName() { }
    }

    /// <summary>
    /// Represents a geometric feature element Datum with a Name and a Material Condition.
    /// </summary>
    [Serializable]
    public class Datum
    {
        public string DatumName { get; set; }
        public MaterialConditionModifier DatumModifier { get; set; }

        /// <summary>
        /// The single-argument form is the way to get the RFS default; the two-argument form stores
        /// whatever modifier it is given.
        /// </summary>
        public Datum(string name)
        {
            try
            {
                DatumName = name;
                this.DatumModifier = MaterialConditionModifier.RFS;
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so construction returns normally.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public Datum(string name, MaterialConditionModifier modifier)
        {
            try
            {
                DatumName = name;
                this.DatumModifier = modifier;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public override bool Equals(object other)
        {
            try
            {
                if (other == null || GetType() != other.GetType())
                {
                    return false;
                }
                // Both the name and the modifier must match, so datum "A" at RFS and datum "A"
                // with another modifier are unequal.
                return this.DatumName == ((Datum)other).DatumName && this.DatumModifier == ((Datum)other).DatumModifier;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }
    }
}
