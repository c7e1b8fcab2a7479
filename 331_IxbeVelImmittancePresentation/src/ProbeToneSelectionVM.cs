/*
 * Manages the choice of probe tone among 226, 678, 800 and 1000 Hz, and which of those tones the
 * user lets into the selectable list. Availability comes from the capabilities read model and the
 * active probe type. The enabled flags come from configuration settings and user toggles. A
 * sorted, filtered view over a fixed list exposes only tones that are both available and enabled.
 * Selecting a tone only raises ProbeToneChangeRequested; the shown tone changes through
 * Initialize, SetProbeTone or a settings-updated event. Capability and probe changes recompute
 * availability, reapply the enabled flags and fall back to the first available tone if the current
 * one is gone.
 */
using System;
using NorsaVel.FeatureLicense.Util;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxbeVel.Immittance.Presentation
{
    public sealed class ProbeToneSelectionVM : ViewModelBase
    {
        // Hold this reference, else the object will be garbage collected.
        private ObservableCollection<int> _stepList;

        /// <summary>
        /// This view is what StepList enumerates, so consumers see the tones sorted and filtered,
        /// not the raw list.
        /// </summary>
        private readonly ListCollectionView _stepListView;
        private readonly IGUIMessenger _messenger;
        private readonly IConfigurationSettings _configurationsSettings;
        private readonly ICapabilitiesReadModel _featuresReadModel;
        private readonly IDeviceDetails _deviceDetails;

        public event EventHandler<ProbeToneChangeRequestedEventArgs> ProbeToneChangeRequested;

        public ProbeToneSelectionVM(IGUIMessenger messenger, IConfigurationSettings configurationSettings, ICapabilitiesReadModel featuresReadModel, IDeviceDetails deviceDetails)
        {
            _messenger = messenger;
            _configurationsSettings = configurationSettings;
            _featuresReadModel = featuresReadModel;
            _deviceDetails = deviceDetails;

            // All tones start enabled, so until configuration is applied the filter depends only
            // on availability.
            Is226HzEnabled = true;
            Is678HzEnabled = true;
            Is800HzEnabled = true;
            Is1000HzEnabled = true;
            IsEnabled = true;

            // This only sets properties, which is why it can run before the collection view
            // exists.
            UpdateProbeToneAvailability();
            // The list is deliberately out of order. The sort with an empty property name orders
            // by the items themselves, giving 226, 678, 800, 1000.
            _stepList = new ObservableCollection<int> { 226, 800, 678, 1000 };
            _stepListView = CollectionViewSource.GetDefaultView(_stepList) as ListCollectionView;
            _stepListView.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            // The filter reads the Is*Available and Is*Enabled properties, but changing them does
            // not re-run it, hence the explicit Refresh calls after each update.
            _stepListView.Filter = FilterFrequencies;

            SelectProbeToneCommand = new DelegateCommand<int>(SelectProbeToneCommandExecute);
            UpdateProbeToneListCommand = new DelegateCommand<int>(UpdateProbeToneListCommandExecute);
            ValueChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(ValueChangedCommandExecute);
            _messenger.Register<ConfigurationSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            _messenger.Register<CapabilitiesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<ActiveProbeChangedEvent>(this, HandleEvent);
        }

        /// <summary>
        /// An unsupported frequency throws inside SetProbeTone, so no command is sent for it. The
        /// enabled flags are reapplied before the active frequency is announced.
        /// </summary>
        public void Initialize(int freq)
        {
            SetProbeTone(freq);
            EnableOrDisableFrequencies();
            var setfreq = new SetActiveProbeToneFrequencyCommand(freq);
            _messenger.Send(setfreq);
        }

        /// <summary>
        /// With two or fewer usable tones every tone is forced enabled. Otherwise the configured
        /// toggles are applied. If the configuration has no toggle dictionary, the flags stay as
        /// they are and no refresh happens here.
        /// </summary>
        private void EnableOrDisableFrequencies()
        {
            if (!MakeItPossibleToDisableFrequencies)
            {
                EnableAllFrequencies();
                _stepListView.Refresh();
            }
            else if (_configurationsSettings.ProbeToneFrequenciesAvailableForToggle != null)
            {
                // Entries are applied in dictionary order against the current flags, so the
                // last-enabled guard keeps one tone. For example, with all four flags true and all
                // four entries false, 226, 678 and 800 are disabled in turn and 1000 stays
                // enabled. Keys other than the four tones throw ArgumentException.
                foreach (var item in _configurationsSettings.ProbeToneFrequenciesAvailableForToggle)
                {
                    UpdateProbeToneList(item.Key, item.Value);
                }

                _stepListView.Refresh();
            }
        }

        private void EnableAllFrequencies()
        {
            Is226HzEnabled = Is678HzEnabled = Is800HzEnabled = Is1000HzEnabled = true;
        }

        private void HandleEvent(ConfigurationSettingsUpdatedEvent ev)
        {
            if (ev.HasNewProbeToneFrequencyForToggleAvailable())
            {
                EnableOrDisableFrequencies();
            }
        }

        /// <summary>
        /// A probe tone outside the four supported values makes SetProbeTone throw.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            if (ev.HasNewProbeTone())
            {
                var freq = ev.GetProbeTone();
                SetProbeTone(freq);
            }
        }

        /// <summary>
        /// Availability must be recomputed first, because both the enabled-flag rules and the
        /// fallback choice read it. The fallback only changes local state; it sends no command and
        /// raises no event.
        /// </summary>
        private void HandleEvent(CapabilitiesUpdatedEvent ev)
        {
            UpdateProbeToneAvailability();
            EnableOrDisableFrequencies();
            _stepListView.Refresh();
            UpdateProbeTone();
        }

        private void HandleEvent(ActiveProbeChangedEvent ev)
        {
            UpdateProbeToneAvailability();
            EnableOrDisableFrequencies();
            _stepListView.Refresh();
            UpdateProbeTone();
        }

        private void UpdateProbeToneAvailability()
        {
            Is226HzAvailable = _featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone226);
            Is678HzAvailable = _featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone678);
            Is800HzAvailable = _featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone800);
            Is1000HzAvailable = _featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone1000);

            // 226 and 1000 Hz count whenever their capability is enabled, while 678 and 800 Hz
            // count only for an IH probe. For example, all four capabilities on a non-IH probe
            // give 2, so the button is shown but toggling is off; on an IH probe the count is 4.
            // The per-tone availability flags above ignore the probe type.
            var probeToneCount = GetProbeToneCount(_featuresReadModel, _deviceDetails);
            MakeItPossibleToDisableFrequencies = probeToneCount > 2;
            ShowOrHideProbeToneButton = probeToneCount > 1;
        }

        private static int GetProbeToneCount(ICapabilitiesReadModel featuresReadModel, IDeviceDetails deviceDetails)
        {
            int count = 0;
            if (featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone226))
                count++;

            if (featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone1000))
                count++;

            if (deviceDetails.ActiveProbe != ProbeType.IH)
                return count;

            if (featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone678))
                count++;
            if (featuresReadModel.IsCapabilityEnabled(Capability.ImmProbeTone800))
                count++;
            return count;
        }

        private void ValueChangedCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            // Values that are not ints are ignored without any request.
            if (eventArgs.NewValue is int probeTone)
            {
                RequestProbeToneChange(probeTone);
            }
        }

        private void SelectProbeToneCommandExecute(int probetone)
        {
            RequestProbeToneChange(probetone);
        }

        /// <summary>
        /// Only a request is raised. Freq and the Use flags stay unchanged until SetProbeTone is
        /// called, and with no subscribers nothing happens at all.
        /// </summary>
        private void RequestProbeToneChange(int probeTone)
        {
            ProbeToneChangeRequested?.Invoke(this, new ProbeToneChangeRequestedEventArgs(probeTone));
        }

        /// <summary>
        /// Clearing all four flags first leaves exactly one of them true afterwards. An unsupported
        /// value throws after the clearing, leaving every Use flag false and Freq unchanged.
        /// </summary>
        public void SetProbeTone(int probeTone)
        {
            Use226Hz = false;
            Use678Hz = false;
            Use800Hz = false;
            Use1000Hz = false;

            switch (probeTone)
            {
                case 226:
                    Use226Hz = true;
                    break;
                case 678:
                    Use678Hz = true;
                    break;
                case 800:
                    Use800Hz = true;
                    break;
                case 1000:
                    Use1000Hz = true;
                    break;
                default:
                    throw new ArgumentException("Illegal probe tone freqency.");
            }

            Freq = probeTone;
        }

        /// <summary>
        /// The current tone is kept if it is still available. Otherwise the first available tone in
        /// ascending order is chosen, and if none is available nothing changes. Enabled flags are
        /// not considered here.
        /// </summary>
        private void UpdateProbeTone()
        {
            if (Use226Hz && Is226HzAvailable)
                return;
            if (Use678Hz && Is678HzAvailable)
                return;
            if (Use800Hz && Is800HzAvailable)
                return;
            if (Use1000Hz && Is1000HzAvailable)
                return;

            if (Is226HzAvailable)
                SetProbeTone(226);
            else if (Is678HzAvailable)
                SetProbeTone(678);
            else if (Is800HzAvailable)
                SetProbeTone(800);
            else if (Is1000HzAvailable)
                SetProbeTone(1000);
        }

        private bool FilterFrequencies(object item)
        {
            // The item is unboxed as an int. Values other than the four tones are filtered out.
            var number = (int)item;
            switch (number)
            {
                case 226:
                    if (Is226HzAvailable && Is226HzEnabled)
                        return true;
                    break;
                case 678:
                    if (Is678HzAvailable && Is678HzEnabled)
                        return true;
                    break;
                case 800:
                    if (Is800HzAvailable && Is800HzEnabled)
                        return true;
                    break;
                case 1000:
                    if (Is1000HzAvailable && Is1000HzEnabled)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// A click turns an enabled tone off unless it is the only enabled one. In every other case
        /// the flag ends up true. For example, if only 678 is enabled, clicking 678 keeps it
        /// enabled, and clicking a disabled 800 enables it. The configuration command is sent even
        /// when no flag changed.
        /// </summary>
        private void UpdateProbeToneListCommandExecute(int freq)
        {
            switch (freq)
            {
                case 226:
                    if (Is226HzEnabled && !IsLastDeselected(freq))
                        Is226HzEnabled = false;
                    else
                    {
                        Is226HzEnabled = false;
                        Is226HzEnabled = true;
                    }
                    break;
                case 678:
                    if (Is678HzEnabled && !IsLastDeselected(freq))
                        Is678HzEnabled = false;
                    else
                    {
                        Is678HzEnabled = false;
                        Is678HzEnabled = true;
                    }
                    break;
                case 800:
                    if (Is800HzEnabled && !IsLastDeselected(freq))
                        Is800HzEnabled = false;
                    else
                    {
                        Is800HzEnabled = false;
                        Is800HzEnabled = true;
                    }
                    break;
                case 1000:
                    if (Is1000HzEnabled && !IsLastDeselected(freq))
                        Is1000HzEnabled = false;
                    else
                    {
                        Is1000HzEnabled = false;
                        Is1000HzEnabled = true;
                    }
                    break;
                default:
                    throw new ArgumentException("Illegal probe tone freqency.");
            }
            _stepListView.Refresh();
            // The array order is 226, 678, 800, 1000, which differs from the order of the backing
            // list.
            var tonChangedSettings = new Dictionary<ConfigurationSettingId, object>
                {
                    {ConfigurationSettingId.ProbeToneFrequenciesToToggle, new bool[] {Is226HzEnabled, Is678HzEnabled, Is800HzEnabled, Is1000HzEnabled}}
                };

            var configCommand = new SetConfigurationSettingsCommand(new TransactionId(), tonChangedSettings);
            _messenger.Send(configCommand);
        }

        /// <summary>
        /// This follows the same guard as the click handler, but it is driven by the requested
        /// state instead of toggling. A disable request for the only enabled tone leaves it
        /// enabled.
        /// </summary>
        private void UpdateProbeToneList(int freq, bool enabled)
        {
            switch (freq)
            {
                case 226:
                    if (!enabled && !IsLastDeselected(freq))
                        Is226HzEnabled = false;
                    else
                    {
                        Is226HzEnabled = false;
                        Is226HzEnabled = true;
                    }
                    break;
                case 678:
                    if (!enabled && !IsLastDeselected(freq))
                        Is678HzEnabled = false;
                    else
                    {
                        Is678HzEnabled = false;
                        Is678HzEnabled = true;
                    }
                    break;
                case 800:
                    if (!enabled && !IsLastDeselected(freq))
                        Is800HzEnabled = false;
                    else
                    {
                        Is800HzEnabled = false;
                        Is800HzEnabled = true;
                    }
                    break;
                case 1000:
                    if (!enabled && !IsLastDeselected(freq))
                        Is1000HzEnabled = false;
                    else
                    {
                        Is1000HzEnabled = false;
                        Is1000HzEnabled = true;
                    }
                    break;
                default:
                    throw new ArgumentException("Illegal probe tone freqency.");
            }
        }

        /// <summary>
        /// Returns true when no tone other than freq is enabled, so disabling freq would leave
        /// none. An unknown frequency also returns true.
        /// </summary>
        private bool IsLastDeselected(int freq)
        {
            switch (freq)
            {
                case 226:
                    return !Is678HzEnabled && !Is800HzEnabled && !Is1000HzEnabled;
                case 678:
                    return !Is226HzEnabled && !Is800HzEnabled && !Is1000HzEnabled;
                case 800:
                    return !Is226HzEnabled && !Is678HzEnabled && !Is1000HzEnabled;
                case 1000:
                    return !Is226HzEnabled && !Is678HzEnabled && !Is800HzEnabled;
            }

            return true;
        }

        public ICommand UpdateProbeToneListCommand
        {
            get { return GetValue<ICommand>("UpdateProbeToneListCommand"); }
            set { SetValue("UpdateProbeToneListCommand", value); }
        }

        public ICommand SelectProbeToneCommand
        {
            get { return GetValue<ICommand>("SelectProbeToneCommand"); }
            set { SetValue("SelectProbeToneCommand", value); }
        }
        public ICommand ValueChangedCommand
        {
            get { return GetValue<ICommand>("ValueChangedCommand"); }
            set { SetValue("ValueChangedCommand", value); }
        }
        /// <summary>
        /// The view is enumerated on every read, and this property raises no change notification of
        /// its own.
        /// </summary>
        public IEnumerable<int> StepList => _stepListView.OfType<int>();

        public int Freq
        {
            get { return GetValue<int>("Freq"); }
            set { SetValue("Freq", value); }
        }

        public bool Use226Hz
        {
            get { return GetValue<bool>("Use226Hz"); }
            set { SetValue("Use226Hz", value); }
        }

        public bool Use678Hz
        {
            get { return GetValue<bool>("Use678Hz"); }
            set { SetValue("Use678Hz", value); }
        }

        public bool Use800Hz
        {
            get { return GetValue<bool>("Use800Hz"); }
            set { SetValue("Use800Hz", value); }
        }

        public bool Use1000Hz
        {
            get { return GetValue<bool>("Use1000Hz"); }
            set { SetValue("Use1000Hz", value); }
        }

        public bool Is226HzEnabled
        {
            get { return GetValue<bool>("Is226HzEnabled"); }
            set { SetValue("Is226HzEnabled", value); }
        }

        public bool Is678HzEnabled
        {
            get { return GetValue<bool>("Is678HzEnabled"); }
            set { SetValue("Is678HzEnabled", value); }
        }

        public bool Is800HzEnabled
        {
            get { return GetValue<bool>("Is800HzEnabled"); }
            set { SetValue("Is800HzEnabled", value); }
        }

        public bool Is1000HzEnabled
        {
            get { return GetValue<bool>("Is1000HzEnabled"); }
            set { SetValue("Is1000HzEnabled", value); }
        }

        public bool Is226HzAvailable
        {
            get { return GetValue<bool>("Is226HzAvailable"); }
            set { SetValue("Is226HzAvailable", value); }
        }

        public bool Is678HzAvailable
        {
            get { return GetValue<bool>("Is678HzAvailable"); }
            set { SetValue("Is678HzAvailable", value); }
        }

        public bool Is800HzAvailable
        {
            get { return GetValue<bool>("Is800HzAvailable"); }
            set { SetValue("Is800HzAvailable", value); }
        }

        public bool Is1000HzAvailable
        {
            get { return GetValue<bool>("Is1000HzAvailable"); }
            set { SetValue("Is1000HzAvailable", value); }
        }

        public bool ShowOrHideProbeToneButton
        {
            get { return GetValue<bool>("ShowOrHideProbeToneButton"); }
            set { SetValue("ShowOrHideProbeToneButton", value); }
        }

        public bool MakeItPossibleToDisableFrequencies
        {
            get { return GetValue<bool>("MakeItPossibleToDisableFrequencies"); }
            set { SetValue("MakeItPossibleToDisableFrequencies", value); }
        }

        public bool IsEnabled
        {
            get { return GetValue<bool>("IsEnabled"); }
            set { SetValue("IsEnabled", value); }
        }
    }

    /// <summary>
    /// Carries the tone the user asked for; it is set only through the constructor.
    /// </summary>
    public class ProbeToneChangeRequestedEventArgs : EventArgs
    {
        public int ProbeTone { get; private set; }

        public ProbeToneChangeRequestedEventArgs(int probeTone)
        {
            ProbeTone = probeTone;
        }
    }

}
