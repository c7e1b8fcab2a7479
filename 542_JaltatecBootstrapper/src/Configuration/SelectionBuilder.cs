/*
 * Builds a multi-select property. Once the base builder confirms the selection editor type,
 * elements with an option attribute become items, and elements with a selection attribute mark
 * which of those items start selected.
 */
using System.Linq;
using System.Xml.Linq;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class SelectionBuilder<T> : PropertyBuilderBase<T> where T : class, ISelectionProperty, new()
    {
        public SelectionBuilder(System.Func<T> factoryFunc, IInstallerEngine engine) : base(factoryFunc, engine)
        {
        }

        protected override EditorType EditorType { get { return SolviVan.EditorType.selection; } }

        public ISelectionProperty Build(string packageId, IQueryable<XElement> elements)
        {
            var property = base.Build(packageId, elements) as T;
            if (property == null) return null;

            var options = elements.Where(e => e.Attribute(PropertyAttributeNames.PropertyOption) != null);
            var selections = elements.Where(e => e.Attribute(PropertyAttributeNames.PropertySelection) != null);
            
            BuildOptions(options)
                .ToList().ForEach(e => property.Items.Add(e));
            // Join pairs each item with every selection element whose selection value equals the
            // item's Value. An item named twice is therefore added twice, and a selection naming
            // no option is ignored.
            property.Items.Join(selections, o => o.Value, s => s.Attribute(PropertyAttributeNames.PropertySelection)?.Value, (o, s) => o)
                .ToList().ForEach(selected => property.SelectedItems.Add(selected));
            property.Initialize();

            return property;
        }
    }
}
