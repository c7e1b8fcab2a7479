using System;

namespace BriteMex.Utility
{
    /// <summary>
    /// Names the resource table (the base name of a .resx in the property's assembly) and the keys
    /// that give a property its display name, description and category in the property grid. The
    /// display name is the resource Name, the description the resource Name + "Description", the
    /// category the resource Category; a missing resource shows the key itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        public GlobalizedPropertyAttribute()
        {
        }

        public GlobalizedPropertyAttribute(string name)
        {
            Name = name;
        }

        /// <summary>Resource key of the display name; the property name when not given.</summary>
        public string Name { get; set; }

        /// <summary>Base name of the resource table.</summary>
        public string Table { get; set; }

        /// <summary>Resource key of the category.</summary>
        public string Category { get; set; }
    }

    /// <summary>
    /// Position of a property in the property grid (see PropertySorter); Hidden leaves it out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>The order of a property that the grid does not show.</summary>
        public const int Hidden = -1;

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }

    /// <summary>
    /// Decides at run time whether the property grid shows a property (see PropertyVisibleAttribute).
    /// </summary>
    public interface IPropertyVisibility
    {
        bool Visible { get; }
    }

    /// <summary>
    /// Shows a property while an IPropertyVisibility type says so; the type needs a public
    /// parameterless constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyVisibleAttribute : Attribute
    {
        public PropertyVisibleAttribute(Type visibility)
        {
            Visibility = visibility;
        }

        public Type Visibility { get; private set; }

        public bool Visible
        {
            get { return ((IPropertyVisibility)Activator.CreateInstance(Visibility)).Visible; }
        }
    }

    /// <summary>
    /// Visible when either of two visibilities is.
    /// </summary>
    public class PropertyVisible<T1, T2> : IPropertyVisibility
        where T1 : IPropertyVisibility, new()
        where T2 : IPropertyVisibility, new()
    {
        public bool Visible
        {
            get { return new T1().Visible || new T2().Visible; }
        }
    }
}

namespace BriteMex.Utility
{
    /// <summary>
    /// Visible when any of three visibilities is.
    /// </summary>
    public class PropertyVisible<T1, T2, T3> : IPropertyVisibility
        where T1 : IPropertyVisibility, new()
        where T2 : IPropertyVisibility, new()
        where T3 : IPropertyVisibility, new()
    {
        public bool Visible
        {
            get { return new T1().Visible || new T2().Visible || new T3().Visible; }
        }
    }

    /// <summary>
    /// Visible when any of four visibilities is.
    /// </summary>
    public class PropertyVisible<T1, T2, T3, T4> : IPropertyVisibility
        where T1 : IPropertyVisibility, new()
        where T2 : IPropertyVisibility, new()
        where T3 : IPropertyVisibility, new()
        where T4 : IPropertyVisibility, new()
    {
        public bool Visible
        {
            get { return new T1().Visible || new T2().Visible || new T3().Visible || new T4().Visible; }
        }
    }
}

namespace BriteMex.Utility
{
    /// <summary>
    /// Visible when any of five visibilities is.
    /// </summary>
    public class PropertyVisible<T1, T2, T3, T4, T5> : IPropertyVisibility
        where T1 : IPropertyVisibility, new()
        where T2 : IPropertyVisibility, new()
        where T3 : IPropertyVisibility, new()
        where T4 : IPropertyVisibility, new()
        where T5 : IPropertyVisibility, new()
    {
        public bool Visible
        {
            get { return new T1().Visible || new T2().Visible || new T3().Visible || new T4().Visible || new T5().Visible; }
        }
    }
}
