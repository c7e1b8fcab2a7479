namespace NorsaVel.WpfMvvm
{
    /// <summary>
    /// Base of the view models: property values kept by name, GetValue&lt;T&gt;("Name") /
    /// SetValue("Name", value), or the name-less forms inside a property.
    /// </summary>
    /// <remarks>
    /// SetValue("Name", value) stands in this class and SetValue(value) in its base: a call with
    /// two arguments then always binds here, also when the value is a string.
    /// </remarks>
    public abstract class ViewModelBase : PropertyBag
    {
        protected bool SetValue<T>(string propertyName, T value)
        {
            return SetValue(value, propertyName);
        }
    }
}
