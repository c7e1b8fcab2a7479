/*
 * Exposes the reflex decay view options through IConfigurationBase. Reads come from an
 * IReflexDecayViewOptions object fetched once from the settings repository, and writes are sent
 * through the messenger as SetReflexDecayViewOptionsCommand messages that carry values unchanged.
 * Reading an unmapped id returns null rather than throwing.
 */
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ReflexDecayViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        private readonly IReflexDecayViewOptions _reflexDecayViewOptions;

        public ReflexDecayViewOptionsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The repository result is cast directly, so a different stored type throws
            // InvalidCastException.
            _reflexDecayViewOptions = (IReflexDecayViewOptions)
                settingsRepository.GetSettings(ReflexDecayViewOptionModelId.UniqueId);
        }

        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            // PID must be exactly ReflexDecayViewOptionId, or the unboxing cast throws.
            var configurationId = (ReflexDecayViewOptionId)(object)genericConfigurationId;

            return GetPropertyInLocalFormat(configurationId);
        }

        private object GetPropertyInLocalFormat(ReflexDecayViewOptionId configurationId)
        {
            switch (configurationId)
            {
                case ReflexDecayViewOptionId.AlwaysShowDecayFrequencies:
                    // Returned as a bool array rather than as the stored SortedList.
                    return GetAlwaysShowFrequencies(_reflexDecayViewOptions.AlwaysShowDecayFrequencies);
                case ReflexDecayViewOptionId.DisplayScale:
                    return _reflexDecayViewOptions.DeflectionScale;
                // Unknown and any other unmapped id yield null.
                case ReflexDecayViewOptionId.Unknown:
                default:
                    return null;
            }
        }

        /// <summary>
        /// The array is sized from the list count, but only the first two slots are filled: slot 0
        /// from Frequency500 and slot 1 from Frequency1000, and any later slots stay false. Both
        /// keys must be present, or the SortedList indexer throws KeyNotFoundException.
        /// </summary>
        private bool[] GetAlwaysShowFrequencies(System.Collections.Generic.SortedList<IxbeVel.Immittance.Interface.ReflexSignalType, bool> alwaysShowFrequencies)
        {
            var retVal = new bool[alwaysShowFrequencies.Count];

            retVal[0] = alwaysShowFrequencies[IxbeVel.Immittance.Interface.ReflexSignalType.Frequency500];
            retVal[1] = alwaysShowFrequencies[IxbeVel.Immittance.Interface.ReflexSignalType.Frequency1000];
            return retVal;
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ReflexDecayViewOptionId)(object)genericConfigurationId;
            ConvertToDestinationFormat(configurationId, newValue);

            // The command carries newValue exactly as received, in a one-entry dictionary with a
            // fresh TransactionId.
            var command = new SetReflexDecayViewOptionsCommand(new TransactionId(), new System.Collections.Generic.Dictionary<ReflexDecayViewOptionId, object> { { configurationId, newValue } });
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value unchanged for every id.
        /// </summary>
        private object ConvertToDestinationFormat(ReflexDecayViewOptionId configurationId, object newValue)
        {
            return newValue;
        }

        void IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            // Keys are cast to ReflexDecayViewOptionId, and all changes are sent together in one
            // command.
            var destinationProperties = DictionaryHelper.ToDictionary(
                DictionaryHelper.CastKey<ReflexDecayViewOptionId>(genericChangedProperties)
                    .Select(x =>
                        new System.Collections.Generic.KeyValuePair<ReflexDecayViewOptionId, object>(x.Key,
                            ConvertToDestinationFormat(x.Key, x.Value))));

            _messenger.Send(new SetReflexDecayViewOptionsCommand(new TransactionId(), destinationProperties));
        }
    }
}
