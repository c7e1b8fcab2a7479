/*
 * Holds the manual/automatic choice for reflex threshold search. The initial state comes from the
 * settings repository. Toggling does not write the settings; it sends a set-settings command
 * through the messenger. `IsManualSelected` changes only when a settings-updated event arrives and
 * the handler rereads the settings object held since construction.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Presentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// Registered with the DI container under `IThresholdMeasurementTypeVm`.
    /// </summary>
    [RegisterType(typeof(IThresholdMeasurementTypeVm))]
    public class ThresholdMeasurementTypeVm : ViewModelBase, IThresholdMeasurementTypeVm
    {
        private readonly IMessenger _messenger;
        private readonly IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;

        public ThresholdMeasurementTypeVm(IMessenger messenger, ISettingsRepository settingsRepository)
        {
            _messenger = messenger;
            _messenger.Register<ReflexThresholdMeasurementSettingsUpdatedEvent>(this, HandleEvent);

            _reflexThresholdMeasurementSettings =
                (IReflexThresholdMeasurementSettings)settingsRepository.GetSettings(
                    ReflexThresholdMeasurementSettingsModelId.UniqueId);
            IsManualSelected = _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual;

            // Starts enabled. Nothing in this class changes it afterwards, but the public setter
            // lets others do so.
            IsEnabled = true;

            ToggleThresholdSearchCommand = new DelegateCommand<bool>(ToggleThresholdSearchCommandExecute);
        }

        private void HandleEvent(ReflexThresholdMeasurementSettingsUpdatedEvent ev)
        {
            // Reacts only to updates that carry a threshold-search change; updates to other
            // settings are ignored.
            if (ev.GetThresholdSearch() != null)
            {
                IsManualSelected = _reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual;
            }
        }

        public bool IsManualSelected
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool IsEnabled
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public System.Windows.Input.ICommand ToggleThresholdSearchCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// The bound command passes the requested state, `true` for Manual. The displayed state is
        /// not changed here; it waits for the settings-updated event.
        /// </summary>
        private void ToggleThresholdSearchCommandExecute(bool isManualSelected)
        {
            UpdateThresholdSearch(isManualSelected);
        }

        private void UpdateThresholdSearch(bool isManualSelected)
        {
            // This reads as (current search is Manual) == requested. For example, if the setting
            // is Manual and `true` is requested, nothing is sent, so repeated toggles to the same
            // state send no command.
            if (_reflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual == isManualSelected)
            {
                return;
            }

            var dict = new Dictionary<ReflexThresholdMeasurementSettingId, object>();

            var thresholdSearch = isManualSelected ? ThresholdSearch.Manual : ThresholdSearch.Auto;
            dict.Add(ReflexThresholdMeasurementSettingId.ThresholdSearch, thresholdSearch);

            // Each request gets a new `TransactionId`. The dictionary holds only the
            // threshold-search entry, so no other setting is touched.
            var c = new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), dict);
            _messenger.Send(c);
        }
    }
}
