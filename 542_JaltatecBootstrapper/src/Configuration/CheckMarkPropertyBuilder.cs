/*
 * Turns a package property's XML elements into a checkmark property. The base builder fills the
 * common fields and checks the editor type, the default attribute's text then sets the initial
 * check state or a condition expression, and Initialize runs last.
 */
using System.Linq;
using System.Xml.Linq;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class CheckMarkPropertyBuilder<T> : PropertyBuilderBase<T> where T : class, ICheckMarkProperty, new()
    {
        public CheckMarkPropertyBuilder(System.Func<T> factoryFunc, IInstallerEngine engine) : base(factoryFunc, engine)
        {
        }

        protected override EditorType EditorType { get { return SolviVan.EditorType.checkmark; } }

        public ICheckMarkProperty Build(string packageId,IQueryable<XElement> element)
        {
            var property = base.Build(packageId, element) as T;
            if (property == null) return null;

            var selectedvalue = DefaultProperty.Attribute(PropertyAttributeNames.PropertyDefault)?.Value;
            // Example: "true" gives IsSelected true with no expression. "false" or a missing
            // attribute gives false with no expression. Any other text, such as a condition,
            // leaves IsSelected false and is kept as Expression.
            property.IsSelected = selectedvalue == "true";
            property.Expression = selectedvalue == "true"
                ? null
                : selectedvalue == "false"
                    ? null
                    : selectedvalue;
            property.Initialize();
            return property;
        }
    }
}
