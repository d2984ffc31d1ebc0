/*
 * Holds one geometric tolerance callout (characteristic type, allowed tolerance, measured value,
 * optional bonus, material-condition modifier, ordered datums and angle) and turns it into display
 * text. Every method wraps its body in try/catch, logs message and stack trace, and falls back to
 * false or an empty string instead of throwing. Type, FeatureModifier, Datums and Angle are
 * settable only through the constructors, while Value, Tolerance, BonusTolerance and
 * RadialTolerance stay open for later updates. Comparison is split in two: EqualType matches the
 * callout's structure, and Equals adds the measured Value and Angle. The string builders share
 * GetTypeString and GetModifierString, and ToStringCollection chains ParamsToString and
 * TolToString with the unit conversion from UnitsConverter.
 */
using MeasurePro.ResourceConverters;
using System;
using System.Collections.Generic;

namespace API.Globals
{
    /// <summary>
    /// Marked serializable so instances, and the Datum list inside them, can be serialized along
    /// with their owners.
    /// </summary>
    [Serializable]
    public class GDT
    {
        //default constructor to allow for more initialization flexibility 
        public GDT() { }

        //constructors for each gdt type to allow for easier initialization of some gdt types 
        public GDT(GDTType gdtType, double tolerance)
        {
            try
            {
                this.Type = gdtType;
                this.Tolerance = tolerance;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the caller's list reference as is, so later changes to that list show up in this
        /// object.
        /// </summary>
        public GDT(GDTType gdtType, double tolerance, List<Datum> datums)
        {
            try
            {
                this.Type = gdtType;
                this.Tolerance = tolerance;
                this.Datums = datums;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Angle only appears in output when Type is Angularity; for other types it still takes
        /// part in Equals.
        /// </summary>
        public GDT(GDTType gdtType, double tolerance, List<Datum> datums, double angle)
        {
            try
            {
                this.Type = gdtType;
                this.Tolerance = tolerance;
                this.Datums = datums;
                this.Angle = angle;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public GDT(GDTType gdtType, double tolerance, List<Datum> datums, MaterialConditionModifier featureModifier)
        {
            try
            {
                this.Type = gdtType;
                this.Tolerance = tolerance;
                this.Datums = datums;
                this.FeatureModifier = featureModifier;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //copy constructor 
        public GDT(GDT other)
        {
            // If other is null the first read throws, the error is logged, and the new object
            // keeps its default values.
            try
            {
                this.Type = other.Type;
                this.Value = other.Value;
                this.Tolerance = other.Tolerance;
                this.BonusTolerance = other.BonusTolerance;
                this.RadialTolerance = other.RadialTolerance;
                this.FeatureModifier = other.FeatureModifier;
                // Only the datum list goes through DeepCopyAClass.DeepClone; every other member is
                // a value type or enum and is assigned directly.
                this.Datums = DeepCopyAClass.DeepClone(other.Datums);
                this.Angle = other.Angle;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public GDTType Type { get; private set; }

        // Either position, flatness, circularity 
        public double Value { get; set; }

        /// <summary>
        /// Stored in base length units; TolToString converts it for display.
        /// </summary>
        public double Tolerance { get; set; }
        public double BonusTolerance { get; set; }
        /// <summary>
        /// When true, the tolerance text gets a diameter-sign prefix.
        /// </summary>
        public bool RadialTolerance { get; set; }

        // M, L, or Blank 
        public MaterialConditionModifier FeatureModifier { get; private set; }

        /// <summary>
        /// Null unless a constructor that takes datums was used; EqualType and the datum-bearing
        /// string paths then throw, log and fall back.
        /// </summary>
        public List<Datum> Datums { get; private set; }
        public double Angle { get; private set; }

        public bool EqualType(GDT other)
        {
            try
            {
                // Tolerance values are deliberately not compared here, so two callouts with
                // different limits still count as the same type.
                if (!(this.Type == other.Type && this.FeatureModifier == other.FeatureModifier && this.Datums.Count == other.Datums.Count))
                    return false;
                // Datum order matters: the i-th datum of this must equal the i-th datum of other,
                // so datums A, B against B, A gives false.
                int i = 0;
                foreach (Datum d in this.Datums)
                {
                    if (other.Datums[i].Equals(d))
                        i++;
                    else
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        public bool Equals(GDT other)
        {
            try
            {
                // Tolerance, BonusTolerance and RadialTolerance are not compared, so two objects
                // differing only in those are equal.
                return (this.EqualType(other) && this.Value == other.Value && this.Angle == other.Angle);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// With forHTML the glyph comes back as a numeric character reference for HTML output;
        /// otherwise the Unicode glyph itself is returned.
        /// </summary>
        public string GetTypeString(bool forHTML = false)
        {
            try
            {
                switch (Type)
                {
                    case GDTType.Circularity:
                        return forHTML ? "&#x25EF"/*"◯"*/ : "◯";

                    case GDTType.Cylindricity:
                        return forHTML ? "&#x232D"/*"⌭"*/ : "⌭";

                    case GDTType.Flatness:
                        return forHTML ? "&#x23E5"/*"⏥"*/ : "⏥";

                    case GDTType.Straightness:
                        return forHTML ? "&#x23E4"/*"⏤"*/ : "⏤";

                    case GDTType.Parallelism:
                        return forHTML ? "&#x2225"/*"∥"*/ : "∥";

                    case GDTType.Perpendicularity:
                        return forHTML ? "&#x27C2"/*"⟂"*/ : "⟂";

                    case GDTType.Angularity:
                        return forHTML ? "&#x2220"/*"∠"*/ : "∠";

                    case GDTType.Position:
                        return forHTML ? "&#x2316"/*"⌖"*/ : "⌖";

                    // GDTType.None and any other unlisted type give an empty symbol.
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Static so datum modifiers can be rendered through the same mapping as the feature
        /// modifier; None yields an empty string.
        /// </summary>
        public static string GetModifierString(MaterialConditionModifier modifier, bool forHTML = false)
        {
            try
            {
                switch (modifier)
                {
                    case MaterialConditionModifier.LMC:
                        return forHTML ? "&#x24C1"/*"Ⓛ"*/ : "Ⓛ";

                    case MaterialConditionModifier.MMC:
                        return forHTML ? "&#x24C2"/*"Ⓜ"*/ : "Ⓜ";

                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Builds symbol, tolerance, feature modifier, datums and angle, joined by " | "; for
        /// example Angularity with display tolerance 0.1, datum A and Angle 30 gives "∠ | 0.1 | A |
        /// 30°".
        /// </summary>
        public string ParamsToString(bool includeBonusTol = true)
        {
            try
            {
                string s = this.GetTypeString() + " | " + this.TolToString();
                // Form types carry no modifier or datums in this output, so the string stops after
                // the tolerance.
                if (Type == GDTType.None || Type == GDTType.Cylindricity || Type == GDTType.Flatness || Type == GDTType.Straightness)
                    return s;
                // The feature modifier follows the tolerance with a space, inside the same
                // segment, unlike ParamsToStringWithoutTol.
                if (this.FeatureModifier != MaterialConditionModifier.None)
                    s += " " + GetModifierString(this.FeatureModifier);
                foreach (var d in this.Datums)
                {
                    s += " | " + d.DatumName + (d.DatumModifier != MaterialConditionModifier.None ? " " + GetModifierString(d.DatumModifier) : "");
                }
                if (Type == GDTType.Angularity)
                    s += " | " + this.Angle + "°";

                return s;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Same layout as ParamsToString without the tolerance segment, and every symbol honours
        /// forHTML.
        /// </summary>
        public string ParamsToStringWithoutTol(bool forHTML = false)
        {
            try
            {
                string s = this.GetTypeString(forHTML);
                if (Type == GDTType.None || Type == GDTType.Cylindricity || Type == GDTType.Flatness || Type == GDTType.Straightness)
                    return s;
                // Here the feature modifier becomes its own " | " segment because there is no
                // tolerance to attach it to.
                if (this.FeatureModifier != MaterialConditionModifier.None)
                    s += " | " + GetModifierString(this.FeatureModifier, forHTML);
                foreach (var d in this.Datums)
                {
                    s += " | " + d.DatumName + (d.DatumModifier != MaterialConditionModifier.None ? " " + GetModifierString(d.DatumModifier, forHTML) : "");
                }
                if (Type == GDTType.Angularity)
                    s += " | " + this.Angle + (forHTML ? "&#x00B0" : "°");

                return s;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        public string TolToString()
        {
            try
            {
                string s = RadialTolerance ? "⌀ " : "";
                // Converts the base-unit tolerance to the display unit before formatting.
                var convertedTol = UnitsConverter.ConvertLengthToDisplay(Tolerance);
                // Whole numbers get one decimal so they never show as bare integers: 2 becomes
                // "2.0", while 0.05 stays "0.05".
                s += Math.Floor(convertedTol) == convertedTol ? convertedTol.ToString("F1") : convertedTol.ToString();
                // Bonus text appears only with a material-condition modifier and a positive bonus,
                // e.g. " (B:…)" after the tolerance.
                if (this.FeatureModifier != MaterialConditionModifier.None && this.BonusTolerance > 0)
                    s += $" (B:{UnitsConverter.ConvertToSelectedLengthUnitAndToString(this.BonusTolerance)})";
                return s;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        public string ToStringCollection()
        {
            try
            {
                // Appends the measured Value, converted to the selected length unit, after the
                // full callout text.
                return this.ParamsToString() + ": " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(this.Value);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }
    }
}
