/*
 * Supplies the shared first step of every property builder. It picks the element that carries the
 * default, checks that its editor type matches the subclass's EditorType, creates the property
 * through the factory delegate and fills the fields all kinds share. Subclasses call base Build,
 * return null when it does, then read DefaultProperty for their own fields; their Build hides this
 * one rather than overriding it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using GalaSoft.MvvmLight;
using SolviVan;
using Jaltatec.Bootstrapper.Configuration.Editors;
using Jaltatec.Bootstrapper.Configuration.Interfaces;
using CommonServiceLocator;

namespace Jaltatec.Bootstrapper.Configuration
{
    public abstract class PropertyBuilderBase<T> where T : class, IPropertyBase, new()
    {
        private readonly Func<T> _factoryFunc;
        /// <summary>
        /// Overwritten by each Build call and read by subclasses right after base.Build returns, so
        /// it belongs to the latest build.
        /// </summary>
        protected XElement DefaultProperty;
        private readonly IInstallerEngine _engine;

        protected abstract EditorType EditorType { get; }


        public PropertyBuilderBase( Func<T> factoryFunc, IInstallerEngine engine)
        {
            _factoryFunc = factoryFunc;
            _engine = engine;
        }

        public IPropertyBase Build(string packageId,IQueryable<XElement> elements)
        {
            // Prefers the first element with a PropertyDefault attribute and falls back to the
            // first with DefaultDir. A null or empty sequence leaves it null and ends in the
            // exception below.
            DefaultProperty = elements?.FirstOrDefault(e => e.Attribute(PropertyAttributeNames.PropertyDefault) != null) ??
                              elements?.FirstOrDefault(e => e.Attribute(PropertyAttributeNames.DefaultDir) != null);
            if (DefaultProperty == null)
            {
                throw new InvalidDataException($"The property {elements?.FirstOrDefault()?.Attribute(PropertyAttributeNames.PropertyName)?.Value} does not have a required 'PropertyDefault'");
            }

            EditorType editorType = 0;
            // A failed parse or a different editor type yields null rather than an exception,
            // which each subclass's null check relies on.
            if (!EnumParse.TryParse(DefaultProperty,ref editorType) || editorType != EditorType)
            {
                return null;
            }

            var property = _factoryFunc();
            property.PackageId = packageId;
            property.PropertyName = DefaultProperty?.Attribute(PropertyAttributeNames.PropertyName)?.Value;
            property.DisplayValue = DefaultProperty?.Attribute(PropertyAttributeNames.DisplayValue)?.Value;
            property.Description = DefaultProperty?.Attribute(PropertyAttributeNames.Description)?.Value;
            property.IsVisible = DefaultProperty?.Attribute(PropertyAttributeNames.IsVisible)?.Value ?? "true";
            // "true" or "false" leave the expression null, while any other text, such as a
            // condition, is kept as the expression. A missing attribute counts as "true", and
            // IsReadonly below defaults to "false".
            property.IsVisibleExpression = property.IsVisible == "true"
                ? null
                : property.IsVisible == "false"
                    ? null
                    : property.IsVisible;
            property.IsReadonly = DefaultProperty?.Attribute(PropertyAttributeNames.IsReadonly)?.Value ?? "false";
            property.IsReadonlyExpression = property.IsReadonly == "true"
                ? null
                : property.IsReadonly == "false"
                    ? null
                    : property.IsReadonly;
            return property;
        }



        /// <summary>
        /// The result is lazy; subclasses call ToList before adding the options to their items.
        /// </summary>
        public static IEnumerable<Option> BuildOptions(IEnumerable<XElement> options)
        {
            return options.Select(o => new Option()
            {
                DisplayValue = o?.Attribute(PropertyAttributeNames.DisplayValue)?.Value,
                Description = o?.Attribute(PropertyAttributeNames.Description)?.Value,
                Value = o?.Attribute(PropertyAttributeNames.PropertyOption)?.Value
            });
        }
    }
}
