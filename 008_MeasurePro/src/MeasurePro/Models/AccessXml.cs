/*
 * Reads and writes two XML settings files: a camera settings file, whose path ReadExposure records
 * and UpdateExposure later rewrites, and a reconstruction settings file, whose path LoadReconXml
 * records for the Update* setters. The two path fields are the only shared state, so ReadExposure
 * must run before UpdateExposure, and LoadReconXml before the reconstruction setters. Otherwise
 * UpdateExposure's load of the empty path fails inside its catch and nothing is written, and the
 * setters return early because File.Exists is false. Exposure uses a base-3 log scale: slider
 * value s maps to 60·3^s for Expouse and 6·3^s for High, and ReadExposure applies the inverse.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;

namespace MeasurePro.Models
{
    class AccessXml
    {
        private string camSetFile = "";
        private string reconSetFile = "";

        /// <summary>
        /// Returns a slider position from the average of the left and right camera values: the
        /// Expouse elements by default, or the High elements for "Pattern". Example: Expouse 500
        /// and 580 average 540, 540/60 = 9, and log base 3 of 9 = 2. A missing file or any load or
        /// parse failure gives 1, and an unrecognised mode gives 10.
        /// </summary>
        public float ReadExposure(string sFile, string sExposure= "Expouse")
        {
            if (!File.Exists(sFile)) return 1;
            try
            {
                // The path is stored before loading, so UpdateExposure targets this file even if
                // the parsing below fails.
                camSetFile = sFile;
                XElement xe = XElement.Load(sFile);

                if (sExposure == "Expouse")
                {
                    var node_left = (int)xe.Element("cameraL").Element("Expouse");
                    var node_right = (int)xe.Element("cameraR").Element("Expouse");
                    return (float)Math.Log((node_left + node_right) / 2.0 / 60, 3);
                }
                else if (sExposure == "Pattern")
                {
                    var node_left = (int)xe.Element("cameraL").Element("High");
                    var node_right = (int)xe.Element("cameraR").Element("High");
                    // Example: High 54 on both cameras gives 54/6 = 9, which maps to slider
                    // position 2.
                    return (float)Math.Log((node_left + node_right) / 2.0 / 6, 3);
                }
                else return 10;
            }
            catch (Exception e)
            {
                return 1;
            }
        }

        /// <summary>
        /// Stores the path for the reconstruction setters even if loading fails. Returns 0 when
        /// RatioThreshold is at least 0.05 and 2 when it is lower; a missing file, missing element
        /// or unparsable value also yields 0.
        /// </summary>
        public int LoadReconXml(string sFile)
        {
            reconSetFile = sFile;
            try
            {
                XElement xe = XElement.Load(reconSetFile);
                var node_th = (float)xe.Element("RatioThreshold");
                return (node_th >= 0.05) ? 0 : 2;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts the slider value back to raw settings and writes them to the file last passed
        /// to ReadExposure. iMode 0 writes both groups, 1 writes only Expouse, 2 writes only
        /// High/Low, and any other value re-saves the file unchanged. Example: ExpSlider 2 gives
        /// Expouse 540, High 54 and Low 200; casts truncate, so 1.5 gives 60·5.196 = 311.7, stored
        /// as 311. The computed exposure is returned even when the file could not be loaded or
        /// saved.
        /// </summary>
        public int UpdateExposure(float ExpSlider, int iMode)
        {
            int iNewExposure = (int)(60 * Math.Pow(3, ExpSlider));
            string sValue = iNewExposure.ToString();

            string sPatternValue = ((int)(6 * Math.Pow(3, ExpSlider))).ToString();
            string sPatternLow = ((int)(100 * ExpSlider)).ToString();
            try
            {
                XElement xe = XElement.Load(camSetFile);
                if (iMode == 0 || iMode == 1)
                {
                    xe.Element("cameraL").Element("Expouse").Value = sValue;
                    xe.Element("cameraR").Element("Expouse").Value = sValue;
                }
                if (iMode == 0 || iMode == 2)
                {
                    xe.Element("cameraL").Element("High").Value = sPatternValue;
                    xe.Element("cameraR").Element("High").Value = sPatternValue;
                    xe.Element("cameraL").Element("Low").Value = sPatternLow;
                    xe.Element("cameraR").Element("Low").Value = sPatternLow;
                }
                xe.Save(camSetFile);
            }
            catch (Exception e)
            {
            }
            return iNewExposure;
        }

        /// <summary>
        /// Accepts only 2 to 8 inclusive; an out-of-range value or a missing reconstruction file
        /// leaves everything unchanged. The value is written with two decimals and invariant
        /// culture, so the separator is always a dot.
        /// </summary>
        public void UpdateEdgeDetectionMargin(float fValue)
        {
            if (fValue < 2 || fValue > 8) return;
            if (!File.Exists(reconSetFile)) return;
            try
            {
                XElement xe = XElement.Load(reconSetFile);
                xe.Element("EdgeDetectionThreshold").Value = fValue
                    .ToString("F2", CultureInfo.InvariantCulture);
                // UTF8Encoding(false) makes the rewritten file carry no byte-order mark; the same
                // save sequence is used by every reconstruction setter.
                using (XmlTextWriter writer = new XmlTextWriter
                    (reconSetFile, new UTF8Encoding(false)))
                {
                    xe.Save(writer);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Range 0.001 to 0.5 inclusive. F2 rounds to two decimals, so 0.1234 is stored as 0.12,
        /// and that stored value is what LoadReconXml later compares with 0.05.
        /// </summary>
        public void UpdateRatioThreshold(float fValue)
        {
            if (fValue < 0.001 || fValue > 0.5) return;
            if (!File.Exists(reconSetFile)) return;
            try
            {
                XElement xe = XElement.Load(reconSetFile);
                xe.Element("RatioThreshold").Value = fValue
                    .ToString("F2", CultureInfo.InvariantCulture);
                using (XmlTextWriter writer = new XmlTextWriter
                    (reconSetFile, new UTF8Encoding(false)))
                {
                    xe.Save(writer);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Accepts 1, 2 or 3 only and writes the integer as plain text.
        /// </summary>
        public void UpdatePointCloudMode(int iValue)
        {
            if (iValue < 1 || iValue > 3) return;
            if (!File.Exists(reconSetFile)) return;
            try
            {
                XElement xe = XElement.Load(reconSetFile);
                xe.Element("PointCloudMode").Value = iValue
                    .ToString();
                using (XmlTextWriter writer = new XmlTextWriter
                    (reconSetFile, new UTF8Encoding(false)))
                {
                    xe.Save(writer);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Accepts only 0 or 1.
        /// </summary>
        public void UpdateSubPixel(int iValue)
        {
            if (iValue <0|| iValue > 1) return;
            if (!File.Exists(reconSetFile)) return;
            try
            {
                XElement xe = XElement.Load(reconSetFile);
                xe.Element("SubPixel").Value = iValue
                    .ToString();
                using (XmlTextWriter writer = new XmlTextWriter
                    (reconSetFile, new UTF8Encoding(false)))
                {
                    xe.Save(writer);
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
