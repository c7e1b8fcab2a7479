/*
 * Maps element type strings to the registered definition providers, and uses them to create report
 * elements and to prepare default settings for a new element. The constructor fills a dictionary
 * keyed by each provider's ElementType once, and every later lookup reads that dictionary. When no
 * provider matches, creation falls back to an UnknownElementVM, but settings preparation throws.
 * Settings are built on a factory-created object that is seeded with the definition's defaults and
 * adjusted by the provider, then turned back into a value object.
 */
using System;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    [RegisterType(typeof(IReportElementProvider))]
    public class ReportElementProvider : IReportElementProvider, ISingletonInScopeDependency
    {
        /// <summary>
        /// Keyed by each provider's ElementType and written only in the constructor, so lookups see
        /// exactly the providers injected at construction.
        /// </summary>
        private readonly Dictionary<string, IReportElementDefinitionProvider> _reportElementDefinitionProviders;
        private readonly IObjectFactory<IReportElementSettingsInternal> _settingsFactory;

        public ReportElementProvider(IReportElementDefinitionProvider[] elementDefinitionProviders, IObjectFactory<IReportElementSettingsInternal> settingsFactory)
        {
            _reportElementDefinitionProviders = new Dictionary<string, IReportElementDefinitionProvider>();
            _settingsFactory = settingsFactory;

            // Must run before any lookup, since every public method reads the dictionary it fills.
            PopulateDefinitionsDictionary(elementDefinitionProviders);
        }

        public bool TryCreateReportElement(string elementType, out IReportElement reportElement)
        {
            IReportElementDefinitionProvider definitionProvider;
            if (_reportElementDefinitionProviders.TryGetValue(elementType, out definitionProvider))
            {
                reportElement = definitionProvider.CreateElement();
            }
            else
            {
                reportElement = new UnknownElementVM();
            }

            // An unmatched type still gets an UnknownElementVM placeholder, so this returns false
            // only when a matched provider's CreateElement returns null.
            return reportElement != null;
        }

        public bool PrepareReportElementSettings(ReportElementDefinition elementDefinition, out ReportElementSettingsVO defaultSettings)
        {
            IReportElementDefinitionProvider provider;
            // An unknown type is reported by the exception below, not by the return value; false
            // means the provider declined.
            if (_reportElementDefinitionProviders.TryGetValue(elementDefinition.ElementType, out provider) && provider != null)
            {
                var settings = _settingsFactory.CreateInstance();
                settings.Initialize(elementDefinition.DefaultSettings);
                // The provider may edit the settings object in place, and those edits are captured
                // in the value object only when it returns true.
                if (provider.PrepareCreateElement(elementDefinition, settings))
                {
                    defaultSettings = settings.ToValueObject();
                    return true;
                }

                defaultSettings = null;
                return false;
            }

            throw new InvalidOperationException("The requested element definition is not loaded: " + elementDefinition);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when two providers report the same ElementType,
        /// and ArgumentNullException for a null one, so either case makes construction fail.
        /// </summary>
        private void PopulateDefinitionsDictionary(IEnumerable<IReportElementDefinitionProvider> elementDefinitions)
        {
            foreach (IReportElementDefinitionProvider definitionsProvider in elementDefinitions)
                _reportElementDefinitionProviders.Add(definitionsProvider.ElementType, definitionsProvider);
        }

        /// <summary>
        /// There is no placeholder fallback here: an unknown type returns false, and TryGetValue
        /// leaves the out value null.
        /// </summary>
        public bool TryGetReportElementProviderType(string elementType, out IReportElementDefinitionProvider definitionProvider)
        {
            if (_reportElementDefinitionProviders.TryGetValue(elementType, out definitionProvider))
            {
                return true;
            }
                    
            return false;
        }
    }

    /// <summary>
    /// Implements the interface with members that return false and set every out value to null,
    /// without consulting any provider.
    /// </summary>
    internal abstract class IReportElementProviderContract: IReportElementProvider, ISingletonInScopeDependency
    {
        bool IReportElementProvider.TryCreateReportElement(string elementDefinitionId, out IReportElement reportElement)
        {
            reportElement = null;
            return false;
        }

        bool IReportElementProvider.PrepareReportElementSettings(ReportElementDefinition elementDefinition, out ReportElementSettingsVO defaultSettings)
        {
            defaultSettings = null;
            return false;
        }

        public bool TryGetReportElementProviderType(string elementType, out IReportElementDefinitionProvider definitionProvider)
        {
            definitionProvider = null;
            return false;
        }
    }
}
