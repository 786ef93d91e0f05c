// Stand-in for Telerik UI for WPF, written for this project: ViewModelBase.
// It uses no WPF type, so code built on it (InfoElementField) loads where WPF cannot run.

using System.ComponentModel;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Base of view models: raises PropertyChanged for the property a derived class names.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
