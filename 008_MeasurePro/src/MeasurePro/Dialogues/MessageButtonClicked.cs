/*
 * Enumerates which of three dialog choices was clicked.
 */
namespace MeasurePro.Dialogues
{
    public enum MessageButtonClicked
    {
        OfflineSelected,
        OnlineSelected,
        Cancel
    }
}
