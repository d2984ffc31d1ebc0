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
        /// Pass the exact property name so bindings match; nothing is raised when there are no
        /// subscribers.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// RaisedPropertyChanged for the property whose setter calls it (the compiler fills in its name).
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            RaisedPropertyChanged(propertyName);
        }
    }
}
