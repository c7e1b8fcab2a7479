using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NorsaVel.WpfMvvm
{
    /// <summary>
    /// Keeps the property values of a view model by property name and raises PropertyChanged when
    /// a value changes. The forms here take the name from the calling property; ViewModelBase adds
    /// the forms that name the property.
    /// </summary>
    public abstract class PropertyBag : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A property that was never set reads as default(T).
        /// </summary>
        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            object value;
            lock (_values)
            {
                if (!_values.TryGetValue(propertyName, out value))
                {
                    return default(T);
                }
            }
            return (T)value;
        }

        /// <summary>
        /// Returns false, and raises nothing, when the property already holds an equal value.
        /// </summary>
        protected bool SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            lock (_values)
            {
                object old;
                if (_values.TryGetValue(propertyName, out old) && EqualityComparer<T>.Default.Equals((T)old, value))
                {
                    return false;
                }
                _values[propertyName] = value;
            }
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Lets go of every PropertyChanged listener (views, commands), so a torn-down view model
        /// keeps nothing alive and tells nobody of later changes.
        /// </summary>
        public virtual void Teardown()
        {
            PropertyChanged = null;
        }
    }
}
