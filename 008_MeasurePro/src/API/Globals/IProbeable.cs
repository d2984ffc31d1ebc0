using System.Windows;

namespace API.Globals
{
    /// <summary>
    /// For items the probing view can display. All three members are settable so the display can
    /// toggle and relabel the GD&amp;T value while probing.
    /// </summary>
    public interface IProbeable
    {
        // Current Probe Tool's GD&T Value' switch button visibility, on and off button need to control the Probe Tool's GDTValue
        Visibility TrackerGridGDT { get; set; }

        // Probe Tool's GD&T Value
        string GDTValue { get; set; }

        // Probe Tool's actual name will show as GD&T Value
        string GDTLabel { get; set; }
    }
}
