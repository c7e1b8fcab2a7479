/*
 * Adapts the general view options to the generic configuration interface. Reads come from a
 * settings object fetched once from the repository, and writes are sent as a
 * SetGeneralViewOptionsCommand through the messenger. Only ids whose runtime type is
 * GeneralViewOptionId are accepted by the single-value methods; any other type throws
 * NotImplementedException. The unit is the only option actually converted, and the conversion is
 * an identity in both directions.
 */
using BriteMex.Plugin.Immittance2.Configuration;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.DiContainer;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class GeneralViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        private IGeneralViewOptions _viewSettings;

        public GeneralViewOptionsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepo = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            _viewSettings =
                (IGeneralViewOptions)settingsRepo.GetSettings((SettingsModelId)GeneralViewOptionModelId.UniqueId);
        }

        object IConfigurationBase.GetProperty<PID>(PID configurationId, int index)
        {
            // The runtime type check on the boxed id turns a wrong id type into
            // NotImplementedException instead of an invalid cast.
            if (configurationId.GetType() == typeof(GeneralViewOptionId))
            {
                return GetPropertyInLocalFormat((GeneralViewOptionId)(object)configurationId);
            }

            throw new System.NotImplementedException();
        }

        private object GetPropertyInLocalFormat(GeneralViewOptionId configurationId)
        {
            switch (configurationId)
            {
                case GeneralViewOptionId.ViewLayout:
                    // The view layout is not served here and always reads as null.
                    return null;
                case GeneralViewOptionId.Unit:
                    // A missing unit in the stored settings reads as Mmhos.
                    return UnitInLocalFormat(_viewSettings.Unit ?? AdmittanceUnit.Mmhos);
                default:
                    break;
            }

            throw new System.NotImplementedException();
        }

        private object UnitInLocalFormat(AdmittanceUnit unit)
        {
            return unit;
        }

        void IConfigurationBase.SetProperty<PID>(PID configurationId, object newValue, int index)
        {
            if (configurationId.GetType() == typeof(GeneralViewOptionId))
            {
                var settingsScreenId = (GeneralViewOptionId)(object)configurationId;
                // Only Unit has a conversion case, so setting ViewLayout or any other id throws
                // before a command is built.
                var convertedValue = ConvertToDestinationFormat(settingsScreenId, newValue);
                var command = new SetGeneralViewOptionsCommand(new TransactionId(),
                                                             new Dictionary<GeneralViewOptionId, object>()
                                                             {
                                                                 {settingsScreenId, convertedValue}
                                                             });
                _messenger.Send(command);
                return;
            }

            throw new System.NotImplementedException();
        }

        private object ConvertToDestinationFormat(GeneralViewOptionId configurationId, object newValue)
        {
            switch (configurationId)
            {
                case GeneralViewOptionId.Unit:
                    // The cast throws InvalidCastException unless the value is an AdmittanceUnit.
                    return UnitInDestinationFormat((AdmittanceUnit)newValue);
            }

            throw new System.NotImplementedException();
        }

        private object UnitInDestinationFormat(AdmittanceUnit newValue)
        {
            return newValue;
        }

        void IConfigurationBase.SetPropertyList(Dictionary<object, object> changedProperties)
        {
            // Entries whose key is not a GeneralViewOptionId are silently dropped, and the
            // remaining values are not passed through ConvertToDestinationFormat. If every key is
            // dropped, a command with an empty dictionary is still sent.
            var settingsToSend =
                changedProperties.Where(x => x.Key.GetType() == typeof (GeneralViewOptionId))
                    .ToDictionary()
                    .CastKey<GeneralViewOptionId>();
            var command = new SetGeneralViewOptionsCommand(new TransactionId(), settingsToSend);
            _messenger.Send(command);
        }
    }
}
