/*
 * Holds the data shapes for the scan exchange with the PLC. There is a product-info record
 * extending the PLCCommProductIno base, and three payloads (start scan, scan result, scan
 * finished) whose nested info types carry product and model IDs, scan mode or status, and reason
 * lists. A small acknowledgement type is included as well. Parameterless constructors fill empty
 * strings, empty lists and empty nested objects, so those instances start with no null members.
 * ToParseString turns scan mode, or product ID and status, into text. GetJObject builds a
 * Newtonsoft JSON object carrying the product ID.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace MeasurePro.Models.IxdaVia
{
    /// <summary>
    /// ProductID and ModelID are inherited from the base. This class adds the part name, the
    /// payload that started the scan, and the scan mode.
    /// </summary>
    public class IxdaViadProdInfo : API.Globals.PLCCommProductIno
    {

        public string PartName { get; set; }

        public StartScanPayload StartScanPayload { get; set; }

        public string ScanMode { get; set; }

        /// <summary>
        /// The part ID is stored as ModelID. No payload is attached and the scan mode is left
        /// empty.
        /// </summary>
        public IxdaViadProdInfo(string productId, string partID, string partName) : base()
        {
            try
            {
                ProductID = productId;
                ModelID = partID;
                PartName = partName;
                this.StartScanPayload = null;
                ScanMode = string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Lifts the IDs and scan mode out of the payload, and leaves PartName empty. A null
        /// payload, or a null nested StartScan or ProductInfo, throws NullReferenceException, which
        /// is logged. Assignments made before the failure remain, and StartScanPayload is always
        /// assigned first.
        /// </summary>
        public IxdaViadProdInfo(StartScanPayload startScanPayload) : base()
        {
            try
            {
                this.StartScanPayload = startScanPayload;
                ProductID = startScanPayload.StartScan.ProductInfo.ProductID;
                ModelID = startScanPayload.StartScan.ProductInfo.ModelID;
                PartName = string.Empty;
                ScanMode = startScanPayload.StartScan.ScanMode;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public IxdaViadProdInfo() : base()
        {
            try
            {
                ProductID = string.Empty;
                ModelID = string.Empty;
                PartName = string.Empty;
                this.StartScanPayload = null;
                ScanMode = string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a two-level object whose keys are the ToString() text of the ProductInfo and
        /// ProductID identifiers. Only ProductID is sent; ModelID, PartName and ScanMode are left
        /// out. Returns null if building throws.
        /// </summary>
        public JObject GetJObject()
        {
            try
            {
                return new JObject()
                {
                    [PLCProtocolIdentifiers.ProductInfo.ToString()] =
                    new JObject()
                    {
                        [PLCProtocolIdentifiers.ProductID.ToString()] = ProductID
                    }
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


    }

    /// <summary>
    /// Shared by the start-scan and scan-finished payloads. The parameterless constructor leaves
    /// both IDs as empty strings.
    /// </summary>
    public class ProductInfo
    {
        public string ProductID { get; set; }
        public string ModelID { get; set; }

        public ProductInfo()
        {
            try
            {
                ProductID = string.Empty;
                ModelID = string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public ProductInfo(string productID, string modelID)
        {
            try
            {
                ProductID = productID;
                ModelID = modelID;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// StartScan is a public field, not a property. The parameterless constructor fills it with an
    /// empty StartScanInfo.
    /// </summary>
    public class StartScanPayload
    {
        public StartScanInfo StartScan;
        public StartScanPayload()
        {
            try
            {
                StartScan = new StartScanInfo();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Arguments pass straight into StartScanInfo, which handles a null reason list.
        /// </summary>
        public StartScanPayload(string scanMode, string productID, string modelID, List<string> reason)
        {
            try
            {
                StartScan = new StartScanInfo(scanMode, productID, modelID, reason);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        public class StartScanInfo
        {
            public string ScanMode { get; set; }
            public ProductInfo ProductInfo { get; set; }

            public List<string> Reason { get; set; }

            /// <summary>
            /// Starts with an empty mode, an empty ProductInfo and an empty reason list.
            /// </summary>
            public StartScanInfo()
            {
                try
                {
                    ScanMode = string.Empty;
                    ProductInfo = new ProductInfo();
                    Reason = new List<string>();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }

            public StartScanInfo(string scanMode, string productID, string modelID,
                                 List<string> reason)
            {
                try
                {
                    ScanMode = scanMode;
                    ProductInfo = new ProductInfo(productID, modelID);
                    Reason = new List<string>();
                    // A non-null list is stored by reference, not copied, so later changes by the
                    // caller show up in Reason. A null argument leaves the empty list.
                    if (reason != null)
                    {
                        Reason = reason;
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }

            /// <summary>
            /// The result is just ScanMode; for example, mode "Full" gives "Full". The value is
            /// logged at Warn level as a script name before being returned.
            /// </summary>
            public string ToParseString()
            {
                string parseString = string.Empty;
                try
                {
                    parseString = string.Format("{0}", ScanMode);


                    LogError.logger.Warn("Script Name :" + parseString);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                return parseString;
            }
        }
    }

    /// <summary>
    /// Pairs a message identifier with whether its acknowledgement arrived. It has no constructor
    /// logic.
    /// </summary>
    public class Ack
    {
        public string Identifier { get; set; }
        public bool AckReceived { get; set; }
    }

    /// <summary>
    /// ScanResult is a public field. The parameterless constructor fills it with an empty
    /// ScanResultInfo.
    /// </summary>
    public class ScanResultPayload
    {
        public ScanResultInfo ScanResult;

        public ScanResultPayload()
        {
            try
            {
                ScanResult = new ScanResultInfo();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public ScanResultPayload(string productID, string modelID, string scanStatus, List<string> reason)
        {
            try
            {
                ScanResult = new ScanResultInfo(productID, modelID, scanStatus, reason);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        public class ScanResultInfo
        {
            public string ProductID { get; set; }
            public string ModelID { get; set; }
            public string ScanStatus { get; set; }

            public List<string> Reason { get; set; }

            public ScanResultInfo()
            {
                try
                {
                    ProductID = string.Empty;
                    ModelID = string.Empty;
                    ScanStatus = string.Empty;
                    Reason = new List<string>();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }

            /// <summary>
            /// Like StartScanInfo, it keeps a non-null reason list by reference and falls back to
            /// an empty list when given null.
            /// </summary>
            public ScanResultInfo(string productID, string modelID, string scanStatus,
                                  List<string> reason)
            {
                try
                {
                    ProductID = productID;
                    ModelID = modelID;
                    ScanStatus = scanStatus;
                    Reason = new List<string>();
                    if (reason != null)
                    {
                        Reason = reason;
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }

            /// <summary>
            /// Only two statuses give output. For example, with ProductID "P7", the RedoScan status
            /// and Reason ["Blur"], the result is "P7_" + status text + "_Blur", using only the
            /// first reason. With the StartScan status the result is "P7_" + status text. Any other
            /// status, or RedoScan with no reasons, returns an empty string. A null Reason throws,
            /// which is logged, and an empty string is returned.
            /// </summary>
            public string ToParseString()
            {
                string parseString = string.Empty;
                try
                {
                    if (Reason.Count > 0)
                    {
                        if (ScanStatus == API.Globals.PLCProtocolIdentifiers.RedoScan.ToString())
                        {
                            parseString = string.Format("{0}_{1}_{2}", ProductID, ScanStatus,
                                                        Reason[0]);
                            return parseString;
                        }
                    }

                    if (ScanStatus == API.Globals.PLCProtocolIdentifiers.StartScan.ToString())
                    {
                        parseString = string.Format("{0}_{1}", ProductID, ScanStatus);
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                return parseString;
            }
        }
    }

    /// <summary>
    /// ScanFinished is a public field holding only the product and model IDs.
    /// </summary>
    public class FinishedScanSPCPayload
    {
        public ScanFinishedInfo ScanFinished;

        public FinishedScanSPCPayload()
        {
            try
            {
                ScanFinished = new ScanFinishedInfo();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public FinishedScanSPCPayload(string productID, string modelID)
        {
            try
            {
                ScanFinished = new ScanFinishedInfo(productID, modelID);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Wraps a single ProductInfo. The parameterless constructor gives it empty IDs.
        /// </summary>
        public class ScanFinishedInfo
        {
            public ProductInfo ProductInfo { get; set; }
            public ScanFinishedInfo()
            {
                try
                {
                    ProductInfo = new ProductInfo();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }

            public ScanFinishedInfo(string productID, string modelID)
            {
                try
                {
                    ProductInfo = new ProductInfo(productID, modelID);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }
    }

}
