/*
 * Enumerates command identifiers, with CommandNone as zero and the rest following declaration
 * order.
 */
namespace MeasurePro.CommandManager
{
    public enum CommandID
    {
        CommandNone,
        CommandRS,
        CommandTKR,
        CommandWork,
        CommandGeneral,
        CommandRSConnect,
        CommandRSCapture,
        CommandRSReconstructAlone,
        CommandRSReconstructIxtevio,
        CommandRSGetPosition,
    }
}
