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
