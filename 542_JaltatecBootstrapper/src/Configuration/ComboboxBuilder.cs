/*
 * Builds a combobox property from a package property's XML elements. The base builder sets the
 * common fields and returns null for other editor types. Every element carrying an option
 * attribute then becomes an item, and the default attribute picks the selected one.
 */
using System.Linq;
using System.Xml.Linq;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class ComboboxBuilder<T> : PropertyBuilderBase<T> where T : class, IComboboxProperty, new()
    {
        public ComboboxBuilder(System.Func<T> factoryFunc, IInstallerEngine engine) : base(factoryFunc, engine)
        {
        }

        protected override EditorType EditorType { get { return SolviVan.EditorType.combobox; } }

        public IComboboxProperty Build(string packageId, IQueryable<XElement> elements)
        {
            var property = base.Build(packageId, elements) as T;
            if(property == null)
                return null;

            BuildOptions(elements.Where(e => e.Attribute(PropertyAttributeNames.PropertyOption) != null))
                .ToList().ForEach(e => property.Items.Add(e));
            var selectedvalue = DefaultProperty.Attribute(PropertyAttributeNames.PropertyDefault)?.Value;
            // Matching is by exact string Value, so if no item's Value equals the default, or the
            // default attribute is absent, SelectedItem stays null.
            property.SelectedItem = property.Items.FirstOrDefault(i => i.Value == selectedvalue);
            property.Initialize();
            return property;
        }
    }
}
