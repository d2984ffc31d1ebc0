/*
 * Declares a report method returning a WPF Grid paired with a string.
 */
using System.Windows.Controls;

namespace API.Globals
{
    public interface IReportable
    {
        (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false);
    }
}
