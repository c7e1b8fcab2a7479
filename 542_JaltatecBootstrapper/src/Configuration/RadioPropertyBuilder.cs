/*
 * Builds a radio-button property. Once the base builder confirms the radio editor type, the
 * elements carrying an option attribute become the items. The default value, passed through the
 * installer engine's FormatString, then picks the selected item.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using SolviVan;

namespace Jaltatec.Bootstrapper.Configuration
{
    public class RadioPropertyBuilder<T> : PropertyBuilderBase<T> where T : class, IRadioProperty, new()
    {
        private readonly IInstallerEngine _engine;

        public RadioPropertyBuilder(System.Func<T> factoryFunc, IInstallerEngine engine) : base(factoryFunc, engine)
        {
            _engine = engine;
        }

        protected override EditorType EditorType { get { return SolviVan.EditorType.radio; } }

        public IRadioProperty Build(string packageId, IQueryable<XElement> elements)
        {
            var property = base.Build(packageId, elements) as T;
            if (property == null)
                return null;
            
            var options = elements.Where(e => e.Attribute(PropertyAttributeNames.PropertyOption) != null);
            // A radio property without any option element is rejected with null, even though the
            // base property was already created.
            if (DefaultProperty == null || !options.Any())
            {
                return null;
            }

            BuildOptions(options)
                .ToList().ForEach(e => property.Items.Add(e));
            // Unlike the combobox builder, the engine formats the default before matching, so the
            // option values are compared to the formatted text.
            var selectedvalue = _engine.FormatString(DefaultProperty?.Attribute(PropertyAttributeNames.PropertyDefault)?.Value);
            property.SelectedItem = property.Items.FirstOrDefault(i => i.Value == selectedvalue);
            property.Initialize();
            return property;
        }
    }
}
