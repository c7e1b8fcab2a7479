using System;

namespace BriteMex.Utility
{
    /// <summary>
    /// Shows an option class (a page of options) while an IPropertyVisibility type says so; the
    /// type needs a public parameterless constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ClassVisibleAttribute : Attribute
    {
        public ClassVisibleAttribute(Type visibility)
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
    /// Position of a property's category among the categories of its option class: Order of
    /// Count (1 comes first).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(int order, int count)
        {
            Order = order;
            Count = count;
        }

        public int Order { get; private set; }

        public int Count { get; private set; }
    }
}
