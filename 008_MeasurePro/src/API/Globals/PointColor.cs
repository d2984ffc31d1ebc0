/*
 * Holds a colour as three bytes, defaulting to 255,204,0, and serialises them through MessagePack
 * under fixed integer keys. The constructors take bytes, doubles or floats. Fractional inputs are
 * scaled by 255 unless a format other than NormalizedValues marks them as already 8-bit. Each
 * constructor that takes three channel values rejects all-zero input with a warning and keeps the
 * defaults. The getters turn the stored bytes back into lists or HPS colour structs, dividing by
 * 255 where fractions are needed.
 */
using System;
using System.Collections.Generic;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;

namespace API.Globals
{
    [Serializable]
    [MessagePackObject]

    public class PointColor
    {
        /// <summary>
        /// Keys 0, 1 and 2 fix where each channel sits in the serialised MessagePack data, so
        /// renumbering them changes how existing data is read back.
        /// </summary>
        [Key(0)]
        public byte R { get; set; } = 255;
        [Key(1)]
        public byte G { get; set; } = 204;
        /// <summary>
        /// B has no initialiser, so it starts at 0 and a parameterless instance is 255,204,0.
        /// </summary>
        [Key(2)]
        public byte B { get; set; }


        public PointColor() { }

        public PointColor(PointColor rhs)
        {
            try
            {
                // A null source only logs a warning and leaves the defaults in place.
                if (rhs != null)
                {
                    R = rhs.R;
                    G = rhs.G;
                    B = rhs.B;
                }
                else
                {
                    LogError.logger.Warn("rhs is null");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        public PointColor(byte r, byte g, byte b)
        {
            try
            {
                // Black cannot be built here: 0,0,0 returns early with the defaults 255,204,0, and
                // the warning prints the default R rather than the input.
                if (r == 0 && b == 0 && g == 0)
                {
                    LogError.logger.Warn("R,G and B is 0. R:" + R.ToString());
                    return;
                }
                R = r;
                G = g;
                B = b;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public PointColor(double r, double g, double b)
        {
            try
            {
                if (r == 0 && b == 0 && g == 0)
                {
                    LogError.logger.Warn("R,G and B is 0");
                    return;
                }
                // Each cast truncates rather than rounds, so an input of 0.5 gives 127.5 and then
                // 127.
                R = (byte)(r * 255.0); G = (byte)(g * 255.0); B = (byte)(b * 255.0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public PointColor(double r, double g, double b, ColorFormat color_format)
        {
            try
            {
                if (r == 0 && b == 0 && g == 0)
                {
                    LogError.logger.Warn("R,G and B is 0");
                    return;
                }
                // Only NormalizedValues scales by 255; any other format casts the value straight
                // to a byte, so 204.0 stays 204.
                if (color_format == ColorFormat.NormalizedValues)
                {
                    R = (byte)(r * 255.0); G = (byte)(g * 255.0); B = (byte)(b * 255.0);
                }
                else { R = (byte)r; G = (byte)g; B = (byte)b; }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public PointColor(float r, float g, float b)
        {
            try
            {
                if (r == 0 && b == 0 && g == 0)
                {
                    LogError.logger.Warn("R,G and B is 0");
                    return;
                }
                // This uses the same truncating scale by 255 as the double overload, done in float
                // arithmetic.
                R = (byte)(r * 255.0f); G = (byte)(g * 255.0f); B = (byte)(b * 255.0f);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public PointColor(float r, float g, float b, ColorFormat color_format)
        {
            try
            {
                if (r == 0 && b == 0 && g == 0)
                {
                    LogError.logger.Warn("R,G and B is 0");
                    return;
                }
                if (color_format == ColorFormat.NormalizedValues)
                {
                    R = (byte)(r * 255.0f); G = (byte)(g * 255.0f); B = (byte)(b * 255.0f);
                }
                else { R = (byte)r; G = (byte)g; B = (byte)b; }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the channels in R, G, B order, as fractions of 255 for NormalizedValues (G 204
        /// gives 0.8). A caught exception returns whatever was added before the failure.
        /// </summary>
        public List<double> GetColorAsList(ColorFormat color_format = ColorFormat.NormalizedValues)
        {
            List<double> colors = new List<double>();
            try
            {
                // NormalizedValues divides by 255; any other format returns the raw 0 to 255
                // values as doubles.
                if (color_format == ColorFormat.NormalizedValues)
                {
                    colors.Add(R / 255.0); colors.Add(G / 255.0); colors.Add(B / 255.0);
                }
                else { colors.Add(R); colors.Add(G); colors.Add(B); };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return colors;
        }

        /// <summary>
        /// A call with no arguments binds to this overload rather than the optional-parameter one
        /// and returns bytes, so callers wanting doubles must pass a ColorFormat.
        /// </summary>
        public List<byte> GetColorAsList() => new List<byte>() { R, G, B };
        public HPS.RGBAColor GetColorAsHoopsColorRGBAStruct()
        {
            try
            {
                // Dividing by 255 maps each byte into 0 to 1, so 204 becomes 0.8. If construction
                // throws, 1,1,1 is returned instead.
                return new HPS.RGBAColor((float)(R / 255.0f), (float)(G / 255.0f), (float)(B / 255.0f));
            }
            catch (Exception)
            {
                return new HPS.RGBAColor(1, 1, 1);
            }
        }

        public HPS.RGBColor GetColorAsHoopsColorRGBStruct()
        {
            try
            {
                // Uses the same mapping and 1,1,1 fallback as the RGBA version, for the
                // three-channel struct.
                return new HPS.RGBColor((float)(R / 255.0f), (float)(G / 255.0f), (float)(B / 255.0f));
            }
            catch (Exception)
            {
                return new HPS.RGBColor(1, 1, 1);
            }
        }

        public void SetRGB8Bit(float r, float g, float b)
        {
            try
            {
                // Unlike the float constructors, this neither scales by 255 nor rejects 0,0,0, so
                // it takes 8-bit values and can store black. Fractional parts are truncated.
                R = (byte)r;
                G = (byte)g;
                B = (byte)b;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the bytes comma-separated, so a default instance gives 255,204,0.
        /// </summary>
        public override string ToString() => $"{R},{G},{B}";
    }
}
