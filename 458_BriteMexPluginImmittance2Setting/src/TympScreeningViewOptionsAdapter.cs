/*
 * Exposes the tymp-screening view options through IConfigurationBase. Reads come from a
 * view-options object that the constructor fetches once from the settings repository, and nullable
 * options fall back to defaults held in this class. Writes never touch that object. Each
 * SetProperty or SetPropertyList call packs its changes into one
 * SetTympScreeningViewOptionsCommand with a new TransactionId and sends it through the messenger
 * resolved from the DI container.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class TympScreeningViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        private readonly ITympScreeningViewOptions _tympScreeningViewOptions;
        /// <summary>
        /// These fields are the fallbacks GetPropertyInLocalFormat uses when the matching option is
        /// null. Fields without an initializer hold their type's default value, which is false or
        /// the enum's zero value.
        /// </summary>
        private bool _defaultAutoScale;
        private bool _defaultShowNormArea = true;
        private BaselineCompensation _defaultBaselineCompensation;
        private VerticalTympScale _defaultVerticalTympScaleBaselined;
        private VerticalTympScale _defaultVerticalTympScaleNotBaselined = VerticalTympScale.Scale70To34;

        /// <summary>
        /// Both dependencies are resolved from the global DiContainerClass instance, so that
        /// container must be able to supply IMessenger and ISettingsRepository by the time this
        /// object is created.
        /// </summary>
        public TympScreeningViewOptionsAdapter()
        {
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var viewOptionsSettingsRepository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            _tympScreeningViewOptions =
                (ITympScreeningViewOptions)
                    viewOptionsSettingsRepository.GetSettings(TympScreeningViewOptionsModelId.UniqueId);
        }

        /// <summary>
        /// The index argument is ignored. The id is boxed and then unboxed to
        /// TympScreeningViewOptionId, so callers are expected to pass ids of that type.
        /// </summary>
        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (TympScreeningViewOptionId)(object)genericConfigurationId;

            return GetPropertyInLocalFormat(configurationId);
        }

        private object GetPropertyInLocalFormat(TympScreeningViewOptionId configurationId)
        {
            // Nullable options are coalesced with the defaults above. For example, a null
            // VerticalTympScaleNotBaselined yields Scale70To34 and a null ShowNormArea yields
            // true. Every other option is returned exactly as stored.
            switch (configurationId)
            {
                case TympScreeningViewOptionId.AffectScreeningFrequencies:
                    return _tympScreeningViewOptions.AlwaysShowScreeningFrequencies;
                case TympScreeningViewOptionId.AutoScale:
                    return _tympScreeningViewOptions.UseAutoScale ?? _defaultAutoScale;
                case TympScreeningViewOptionId.Was70MmH2O:
                    return _tympScreeningViewOptions.UseTympanicWidth;
                case TympScreeningViewOptionId.Was200DaPa:
                    return _tympScreeningViewOptions.UseDefaultPressureScale;
                case TympScreeningViewOptionId.ShowNormArea:
                    return _tympScreeningViewOptions.ShowNormArea ?? _defaultShowNormArea;
                case TympScreeningViewOptionId.TympCurvePresentation:
                    return _tympScreeningViewOptions.TympCurvePresentation;
                case TympScreeningViewOptionId.BaselineCompensation:
                    return _tympScreeningViewOptions.BaselineCompensation ?? _defaultBaselineCompensation;
                case TympScreeningViewOptionId.BaselineReference:
                    return _tympScreeningViewOptions.BaselineReference;
                case TympScreeningViewOptionId.VerticalTympScaleBaselined:
                    return _tympScreeningViewOptions.VerticalTympScaleBaselined ??
                           _defaultVerticalTympScaleBaselined;
                case TympScreeningViewOptionId.VerticalTympScaleNotBaselined:
                    return _tympScreeningViewOptions.VerticalTympScaleNotBaselined ??
                           _defaultVerticalTympScaleNotBaselined;
                case TympScreeningViewOptionId.UseBinauralView:
                    return _tympScreeningViewOptions.UseBinauralView;
            }

            // An id with no case in the switch yields null rather than an exception.
            return null;
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (TympScreeningViewOptionId)(object)genericConfigurationId;

            ConvertToDestinationFormat(configurationId, newValue);

            // Each single change is sent as its own one-entry command. For example, setting
            // AutoScale to true sends a dictionary holding only AutoScale mapped to true.
            var newSettings = new Dictionary<TympScreeningViewOptionId, object>
            {
                {configurationId, newValue}
            };
            var command = new SetTympScreeningViewOptionsCommand(new TransactionId(), newSettings, null);
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value unchanged. SetPropertyList passes every value through this method
        /// before the command is built.
        /// </summary>
        private object ConvertToDestinationFormat(TympScreeningViewOptionId configurationId, object newValue)
        {
            return newValue;
        }

        void IConfigurationBase.SetPropertyList(Dictionary<object, object> genericChangedProperties)
        {
            var changedProperties =
                DictionaryHelper.ToDictionary(
                    DictionaryHelper.CastKey<TympScreeningViewOptionId>(genericChangedProperties)
                        .Select(
                            x =>
                                new KeyValuePair<TympScreeningViewOptionId, object>(x.Key,
                                    ConvertToDestinationFormat(x.Key, x.Value))));

            // All changes in the batch go out in one command, so several ids produce a single
            // message. The command is sent even when the dictionary passed in is empty.
            var command = new SetTympScreeningViewOptionsCommand(new TransactionId(), changedProperties, null);
            _messenger.Send(command);
        }
    }
}
