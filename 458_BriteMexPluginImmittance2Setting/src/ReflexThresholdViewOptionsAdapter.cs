/*
 * Exposes the reflex threshold view options through the generic configuration interface, in the
 * same way the measurement settings adapter works. Reads come from an options object fetched once
 * from the settings repository. Writes are sent as a SetReflexThresholdViewOptionsCommand through
 * the messenger. Only two options give a value on read. The always-show flags are reshaped from a
 * sorted list keyed by signal type into a fixed bool array. SetProperty and SetPropertyList are
 * public members that also implement the interface.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ReflexSignalType = IxbeVel.Immittance.Interface.ReflexSignalType;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ReflexThresholdViewOptionsAdapter : Configuration.IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// The options object is fetched once in the constructor and read on every GetProperty
        /// call.
        /// </summary>
        private readonly IReflexThresholdViewOptions _reflexThresholdViewOptions;
        public ReflexThresholdViewOptionsAdapter()
        {
            _messenger = DiContainer.DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepository = DiContainer.DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The cast requires the repository to return an IReflexThresholdViewOptions for this
            // model ID, otherwise it throws InvalidCastException.
            _reflexThresholdViewOptions = (IReflexThresholdViewOptions)settingsRepository
                .GetSettings(ReflexThresholdViewOptionModelId.UniqueId);
        }

        /// <summary>
        /// The PID is unboxed to ReflexThresholdViewOptionId, so an incompatible type throws here.
        /// The index argument is not used.
        /// </summary>
        object Configuration.IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (ReflexThresholdViewOptionId)(object)genericConfigurationId;
            return GetPropertyInLocalFormat(configurationId);
        }

        /// <summary>
        /// Only AlwaysShowThresholdFrequenciesValue and DeflectionScale have read mappings.
        /// TraceSelection and any unknown ID return null rather than throwing.
        /// </summary>
        private object GetPropertyInLocalFormat(ReflexThresholdViewOptionId configurationId)
        {
            switch (configurationId)
            {
                case ReflexThresholdViewOptionId.AlwaysShowThresholdFrequenciesValue:
                        return GetAlwaysShowFrequencies(_reflexThresholdViewOptions.AlwaysShowThresholdFrequencies);
                
                case ReflexThresholdViewOptionId.DeflectionScale:
                        return _reflexThresholdViewOptions.DeflectionScale;

                case ReflexThresholdViewOptionId.TraceSelection: 
                    return null;

                default:
                    return null;
            }
        }


        /// <summary>
        /// Returns the flags as an array in the order of the plug-in's options (455
        /// ReflexThresholdAlwaysShowFrequencies): 500 Hz, 1, 2, 4 kHz, BBN, LBN, HBN.
        /// The array is sized from the list's count, so fewer than seven entries throws
        /// IndexOutOfRange, and a missing key throws KeyNotFoundException.
        /// </summary>
        private bool[] GetAlwaysShowFrequencies(SortedList<ReflexSignalType, bool> alwaysShowFrequencies)
        {
            // Slots after index 6 stay false. For example, a list of nine entries gives an array
            // of nine, with indexes 7 and 8 left false.
            var returnValue = new bool[alwaysShowFrequencies.Count];
            returnValue[0] = alwaysShowFrequencies[ReflexSignalType.Freq500Hz];
            returnValue[1] = alwaysShowFrequencies[ReflexSignalType.Freq1kHz];
            returnValue[2] = alwaysShowFrequencies[ReflexSignalType.Freq2kHz];
            returnValue[3] = alwaysShowFrequencies[ReflexSignalType.Freq4kHz];
            returnValue[4] = alwaysShowFrequencies[ReflexSignalType.BBN];
            returnValue[5] = alwaysShowFrequencies[ReflexSignalType.LBN];
            returnValue[6] = alwaysShowFrequencies[ReflexSignalType.HBN];
            return returnValue;
        }

        /// <summary>
        /// Sends a single-entry command with a fresh TransactionId. The value goes into the command
        /// exactly as given.
        /// </summary>
        public void SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ReflexThresholdViewOptionId)(object)genericConfigurationId;
            var convertedValue = ConvertToDestinationFormat(configurationId, newValue);
            var transactionId = new TransactionId();
            var command = new SetReflexThresholdViewOptionsCommand(
                transactionId,
                new System.Collections.Generic.Dictionary<ReflexThresholdViewOptionId, object>()
                {
                    {configurationId, newValue}
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value unchanged, whatever the ID.
        /// </summary>
        private object ConvertToDestinationFormat(ReflexThresholdViewOptionId configurationId, object newValue)
        {
                return newValue;
        }
        /// <summary>
        /// Casts every key to ReflexThresholdViewOptionId and passes the values through unchanged.
        /// All changes go in one command with one new TransactionId.
        /// </summary>
        public void SetPropertyList(Dictionary<object, object> genericChangedProperties)
        {
            var changedProperties = DictionaryHelper.ToDictionary(DictionaryHelper.CastKey<ReflexThresholdViewOptionId>(genericChangedProperties).Select(
                (x) => new System.Collections.Generic.KeyValuePair<ReflexThresholdViewOptionId, object>(x.Key, ConvertToDestinationFormat(
                        x.Key, x.Value))));

            _messenger.Send(new SetReflexThresholdViewOptionsCommand(
                new TransactionId(),
                changedProperties)
            );
        }
    }
}
