using System;

namespace BriteMex.Utility
{
    /// <summary>
    /// Decides at run time whether the property grid shows a property read-only (the type given
    /// to PropertyIsReadOnlyAttribute).
    /// </summary>
    public interface HasIsReadOnlyGetter
    {
        bool IsReadOnly { get; }
    }

    /// <summary>
    /// Shows a property read-only in the property grid: always, or while a HasIsReadOnlyGetter
    /// type says so (the type needs a public parameterless constructor).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyIsReadOnlyAttribute : Attribute
    {
        public PropertyIsReadOnlyAttribute()
        {
        }

        public PropertyIsReadOnlyAttribute(Type isReadOnlyGetter)
        {
            IsReadOnlyGetter = isReadOnlyGetter;
        }

        public Type IsReadOnlyGetter { get; private set; }

        public bool IsReadOnly
        {
            get { return IsReadOnlyGetter == null || ((HasIsReadOnlyGetter)Activator.CreateInstance(IsReadOnlyGetter)).IsReadOnly; }
        }
    }

    /// <summary>
    /// A visibility that never shows the property: kept in the settings, hidden from the grid.
    /// </summary>
    public class VisibilityHideAllways : IPropertyVisibility
    {
        public bool Visible
        {
            get { return false; }
        }
    }
}
