using System.ComponentModel;

namespace MeasurePro.Models
{
    /// <summary>
    ///     Class that descend from this has facility to raised Property Change handler
    /// </summary>
    public class WithNotification : INotifyPropertyChanged
    {
        /// <summary>
        ///     Implement INotifyProperChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Pass the exact property name so bindings match (called without one, the calling
        /// property's name is used); nothing is raised when there are no subscribers.
        /// </summary>
        protected void RaisedPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
