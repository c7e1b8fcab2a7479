using System;
using System.ComponentModel;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Base of the bootstrapper's view models: change notification, a late Initialize, and the
    /// handle of the window that shows the model, set by ExtractWindowhandleBehaviour.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IntPtr ViewWindowHandle { get; set; }

        public virtual void Initialize()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
