/*
 * Builds a directory-path property: once the base builder has filled the common fields and
 * confirmed the dir editor type, the default attribute's raw text becomes the selected path and
 * the property is initialized.
 */
using System.Linq;
using System.Xml.Linq;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class PathPropertyBuilder<T> : PropertyBuilderBase<T> where T : class, IPathProperty, new()
    {
        public PathPropertyBuilder(System.Func<T> factoryFunc, IInstallerEngine engine) : base(factoryFunc, engine)
        {
        }

        protected override EditorType EditorType { get { return SolviVan.EditorType.dir; } }

        public IPathProperty Build(string packageId, IQueryable<XElement> elements)
        {
            var property = base.Build(packageId,elements) as T;
            if(property == null)
                return null;

            // Null when the default element was found only through its DefaultDir attribute and
            // has no PropertyDefault.
            property.SelectedPath  = DefaultProperty.Attribute(PropertyAttributeNames.PropertyDefault)?.Value;
            property.Initialize();
            return property;
        }
    }
}
