// Stand-in for Unity.Configuration (not served): the unity section's aliases and container registrations, with property values.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Unity.Injection;

namespace Unity.Configuration
{
    /// <summary>
    /// The unity section of a configuration file, kept as read.
    /// </summary>
    public class UnityConfigurationSection : ConfigurationSection
    {
        public const string SectionName = "unity";

        internal XElement Xml { get; private set; }

        protected override void DeserializeSection(XmlReader reader)
        {
            Xml = XElement.Load(reader);
        }
    }

    public static class UnityConfigurationExtensions
    {
        /// <summary>
        /// Applies the registrations of the section's unnamed container: each register element maps
        /// its type to mapTo under its name, and sets the values of its property elements.
        /// </summary>
        public static IUnityContainer LoadConfiguration(this IUnityContainer container, UnityConfigurationSection section)
        {
            var aliases = section.Xml.Elements().Where(e => e.Name.LocalName == "alias")
                .ToDictionary(e => (string)e.Attribute("alias"), e => (string)e.Attribute("type"));
            Func<string, Type> typeOf = name => Type.GetType(aliases.TryGetValue(name, out var full) ? full : name, true);

            var unnamed = section.Xml.Elements().FirstOrDefault(e => e.Name.LocalName == "container" && e.Attribute("name") == null);
            foreach (var register in unnamed?.Elements().Where(e => e.Name.LocalName == "register") ?? Enumerable.Empty<XElement>())
            {
                Type from = typeOf((string)register.Attribute("type"));
                Type to = register.Attribute("mapTo") == null ? from : typeOf((string)register.Attribute("mapTo"));
                var members = register.Elements().Where(e => e.Name.LocalName == "property").Select(p =>
                {
                    string name = (string)p.Attribute("name");
                    var converter = TypeDescriptor.GetConverter(to.GetProperty(name).PropertyType);
                    return (InjectionMember)new InjectionProperty(name, converter.ConvertFromInvariantString((string)p.Attribute("value")));
                }).ToArray();
                container.RegisterType(from, to, (string)register.Attribute("name"), null, members);
            }
            return container;
        }
    }
}
