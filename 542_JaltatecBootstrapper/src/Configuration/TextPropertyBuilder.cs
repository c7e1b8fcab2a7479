/*
 * Builds a text property through the shared base builder, then sets its initial text from the
 * PropertyDefault attribute. It returns null when the base builder produces nothing of type T,
 * which lets PropertyCollectionBuilder end its chain.
 */
using System;
using System.Linq;
using SolviVan;

namespace Jaltatec.Bootstrapper.Configuration
{
    using Interfaces;
    using System.Xml.Linq;

    public class TextPropertyBuilder<T> : PropertyBuilderBase<T>
        where T : class, ITextProperty, new()
    {
        #region Constructors

        public TextPropertyBuilder(Func<T> factoryFunc, IInstallerEngine engine)
        : base(factoryFunc, engine)
        { }

        #endregion

        #region Methods

        protected override EditorType EditorType => EditorType.TextBox;

        public ITextProperty Build(string packageId, IQueryable<XElement> elements)
        {
            var prop = base.Build(packageId, elements) as T;

            if (prop == null || EditorType != EditorType.TextBox)
                return null;

            // A missing PropertyDefault attribute leaves Text null, and TextPropertyVM.Value then
            // reports "".
            prop.Text = DefaultProperty.Attribute(PropertyAttributeNames.PropertyDefault)?.Value;
            return prop;
        }
        #endregion
    }
}
