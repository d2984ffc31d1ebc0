/*
 * Declares handler delegates for instrument and supporting-instrument connection updates, SDK
 * errors, task and script updates, PLC and SPC messages, and tool ball data and scans.
 */
using API.Globals;
using MeasurePro.Models.IxdaVia;
using System.Collections.Concurrent;

namespace MeasurePro.Models
{
    public delegate void InstrumentConnectionTaskUpdateDelegate(object sender, InstrumentConnectionTaskUpdateArgs e);
    public delegate void SupportingInstrumentConnectionTaskUpdateDelegate(object sender, SupportingInstrumentConnectionTaskUpdateArgs e);
    public delegate void InstrumentSDKErrorUpdateDelegate(object sender, InstrumentSDKErrorUpdateArgs e);
    public delegate void LDTaskUpdateDelegate(object sender, LDTaskUpdateArgs e);
    public delegate void ScriptUpdate(object sender, ScriptUpdateArgs e);
    /// <summary>
    /// The PLC and SPC delegates have no Delegate suffix and take payload objects directly as their
    /// second argument.
    /// </summary>
    public delegate void PLCCommUpdate(object sender, PLCCommProductIno e);
    public delegate void SPCCommUpdate(object sender, ScanResultPayload e);
    /// <summary>
    /// Handlers for tool ball data receive ToolBallScanCompletedArgs, while the next delegate
    /// receives LDTaskUpdateArgs.
    /// </summary>
    public delegate void ToolBallDataCompletedDelegate(object sender, ToolBallScanCompletedArgs e);
    public delegate void ToolBallScanCompletedDelegate(object sender, LDTaskUpdateArgs e);
}
