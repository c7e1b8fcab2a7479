/*
 * Shows, as a report element, a table of threshold points from the current audiogram for one ear
 * and one transducer, both chosen by the element's settings. The constructor registers
 * CurrentToneDataChanged with a ViewModelUpdater, so a change of the selected ToneId data model
 * rebuilds the table through UpdateData. Initialize and SettingsUpdated store the settings, and
 * ParseSettings turns them into the ear and transducer filter, rebuilds the header and triggers
 * the same rebuild. Resize and the monochrome switches only set properties. The header and display
 * texts come from the nested Lang class, which throws if a resource key is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using NorsaVel.Utilities;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable {
    [RegisterResource("ViewModel\\ToneThresholdTable\\Resources.xaml")]
    [RegisterType(typeof(IMonauralToneThresholdTableViewModel))]
    [GenerateLangText("Left", "Left ")]
    [GenerateLangText("Right", "Right ")]
    [GenerateLangText("Binaural", "Binaural")]
    [GenerateLangText("AirConductorTable", "Air Conductor Threshold Table")]
    [GenerateLangText("BoneConductorTable", "Bone Conductor Threshold Table")]
    [GenerateLangText("SoundFieldTable", "Sound Field Conductor Threshold Table")]
    [GenerateLangText("Name", "Monaural tone threshold table")]
    public class MonauralToneThresholdTableViewModel : ViewModelBase, IMonauralToneThresholdTableViewModel {
        /// <summary>
        /// Setting keys read in ParseSettings; EARSTATE_SETTING_KEY is also the key under which the
        /// EarState property is stored, so one string names both.
        /// </summary>
        public const string TRANSDUCER_SETTING_KEY = "SoundConductor";
        public const string EARSTATE_SETTING_KEY = "EarState";

        /// <summary>
        /// Source of the current audiogram, which UpdateData reads on every rebuild.
        /// </summary>
        private readonly ICurrentToneController _CurrentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Backing list that only this class changes; bindings see it through the ThresholdValues
        /// wrapper.
        /// </summary>
        private readonly ObservableCollection<MonauralToneThresholdPointViewModel> _thresholdValues;
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Set only in ParseSettings; picks both the header title and which tests UpdateData reads.
        /// </summary>
        private TransducerType _transducer;
        private IMessenger _messenger;

        /// <summary>
        /// A new Guid is made for each instance in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public string DisplayName { get { return Lang.Name(); } }
        public double MinWidth { get { return 300; } }
        public double MinHeight { get { return 100; } }
        /// <summary>
        /// NaN here gives no original size, the same value Initialize gives Width and Height.
        /// </summary>
        public double OriginalWidth { get { return double.NaN; } }
        public double OriginalHeight { get { return double.NaN; } }

        public double Width {
            get { return GetValue<double>("Width"); }
            private set { SetValue<double>("Width", value); }
        }

        public double Height {
            get { return GetValue<double>("Height"); }
            private set { SetValue<double>("Height", value); }
        }

        public Ears EarState {
            get { return GetValue<Ears>(EARSTATE_SETTING_KEY); }
            private set { SetValue<Ears>(EARSTATE_SETTING_KEY, value); }
        }

        public string HeaderText {
            get { return GetValue<string>("HeaderText"); }
            private set { SetValue<string>("HeaderText", value); }
        }

        public bool IsMonochrome {
            get { return GetValue<bool>("IsMonochrome"); }
            private set { SetValue<bool>("IsMonochrome", value); }
        }

        /// <summary>
        /// Wrapper is created once over _thresholdValues, so the Clear and Add calls made later
        /// show through it without replacing the collection.
        /// </summary>
        public ReadOnlyObservableCollection<MonauralToneThresholdPointViewModel> ThresholdValues { get; private set; }

        public MonauralToneThresholdTableViewModel(ICurrentToneController audiogramController, IGUIMessenger messenger) {
            _CurrentAudiogramController = audiogramController;
            _messenger = messenger;
            InstanceId = Guid.NewGuid();
            _thresholdValues = new ObservableCollection<MonauralToneThresholdPointViewModel>();
            ThresholdValues = new ReadOnlyObservableCollection<MonauralToneThresholdPointViewModel>(_thresholdValues);

            // The updater is bound to the messenger, and changes of the selected ToneId data model
            // on the controller call CurrentToneDataChanged.
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, audiogramController);
        }

        /// <summary>
        /// The event's content is not used; each notification causes a full rebuild from the
        /// current audiogram.
        /// </summary>
        private void CurrentToneDataChanged(EventBase<ToneId> obj) {
            UpdateData();
        }

        #region IReportElement

        public void Initialize(ReportElementSettingsVO settings) {
            SettingsUpdated(settings);

            UpdateHeaderText();

            // Size starts as NaN until Resize supplies real values.
            Width = double.NaN;
            Height = double.NaN;
        }

        /// <summary>
        /// Each settings change re-derives the ear and the transducer and refreshes the header and
        /// the table.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings) {
            _settings = settings;

            ParseSettings();
        }

        #endregion IReportElement

        #region IHandleResizeReportElement

        /// <summary>
        /// Stores the given size as is, with no checking or clamping.
        /// </summary>
        public void Resize(double newWidth, double newHeight) {
            Width = newWidth;
            Height = newHeight;
        }

        #endregion IHandleResizeReportElement

        #region IHandleMonochromeReportElement

        /// <summary>
        /// Only sets the flag; no other code in this class reads IsMonochrome.
        /// </summary>
        public void SwitchToMonochromeMode() {
            IsMonochrome = true;
        }

        public void SwitchToColorMode() {
            IsMonochrome = false;
        }

        #endregion IHandleMonochromeReportElement

        /// <summary>
        /// Enum.TryParse here is case-sensitive: "BoneConductorTransducer" selects bone, while a
        /// missing value or "bone" falls back to air; likewise the ear falls back to LeftEar.
        /// Numeric text is also accepted as the underlying value, so an undefined number matches no
        /// switch case, and that leaves its part of the header and the table empty.
        /// </summary>
        private void ParseSettings() {
            TransducerType transducerType;
            if (Enum.TryParse(_settings.GetStringSetting(TRANSDUCER_SETTING_KEY), out transducerType)) {
                _transducer = transducerType;
            }
            else {
                _transducer = TransducerType.AirConductorTransducer;
            }

            Ears earState;
            if (Enum.TryParse(_settings.GetStringSetting(EARSTATE_SETTING_KEY), out earState)) {
                EarState = earState;
            }
            else {
                EarState = Ears.LeftEar;
            }

            // The header is rebuilt only after both the ear and the transducer are set, and
            // TriggerUpdate then reruns the registered callback so the table uses the new filter.
            UpdateHeaderText();
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        /// <summary>
        /// Header is the ear text followed by the table title; if the resources hold the texts in
        /// the GenerateLangText attributes, LeftEar with bone gives "Left Bone Conductor Threshold
        /// Table". An ear or transducer value not matched adds nothing.
        /// </summary>
        private void UpdateHeaderText() {
            var sb = new StringBuilder();
            switch (EarState) {
                case Ears.LeftEar:
                    sb.Append(Lang.Left());
                    break;
                case Ears.RightEar:
                    sb.Append(Lang.Right());
                    break;
                case Ears.BinauralEar:
                    sb.Append(Lang.Binaural());
                    break;
            }
            switch (_transducer) {
                case TransducerType.AirConductorTransducer:
                    sb.Append(Lang.AirConductorTable());
                    break;
                case TransducerType.BoneConductorTransducer:
                    sb.Append(Lang.BoneConductorTable());
                    break;
                case TransducerType.OpenFieldTransducer:
                    sb.Append(Lang.SoundFieldTable());
                    break;
            }
            HeaderText = sb.ToString();
        }

        /// <summary>
        /// Adds one point view model per TonePoint in enumeration order without clearing, so the
        /// caller has to clear first; the deferred LINQ query from UpdateData is evaluated here.
        /// </summary>
        private void UpdateValues(IEnumerable<TonePoint> newValues) {
            foreach (var newValue in newValues) {
                var viewModel = new MonauralToneThresholdPointViewModel();
                viewModel.UpdateValues(newValue);
                _thresholdValues.Add(viewModel);
            }
        }

        private void UpdateData() {
            // Clearing first empties the table even when no audiogram is loaded and the method
            // returns early.
            _thresholdValues.Clear();
            if (_CurrentAudiogramController.CurrentAudiogram == null || _CurrentAudiogramController.CurrentAudiogram.Audiogram == null)
                return;

            // Keeps tests for the same ear and transducer, with threshold level and no aid;
            // SelectMany joins the points of all matching tests in test order, so two matching
            // tests give both point lists one after the other, and repeated points stay.
            IEnumerable<TonePoint> tonePoints = null;
            switch (_transducer) {
                case TransducerType.AirConductorTransducer:
                    tonePoints = _CurrentAudiogramController.CurrentAudiogram.Audiogram.Tests
                        .Where(x => x.Conditions.TargetEar == EarState && x.Conditions.TransducerType == TransducerType.AirConductorTransducer && x.Conditions.LevelType == LevelType.ThresholdLevel && x.Conditions.Aid == null)
                        .SelectMany(x => x.Points);
                    break;
                case TransducerType.BoneConductorTransducer:
                    tonePoints = _CurrentAudiogramController.CurrentAudiogram.Audiogram.Tests
                        .Where(x => x.Conditions.TargetEar == EarState && x.Conditions.TransducerType == TransducerType.BoneConductorTransducer && x.Conditions.LevelType == LevelType.ThresholdLevel && x.Conditions.Aid == null)
                        .SelectMany(x => x.Points);
                    break;
                case TransducerType.OpenFieldTransducer:
                    tonePoints = _CurrentAudiogramController.CurrentAudiogram.Audiogram.Tests
                        .Where(x => x.Conditions.TargetEar == EarState && x.Conditions.TransducerType == TransducerType.OpenFieldTransducer && x.Conditions.LevelType == LevelType.ThresholdLevel && x.Conditions.Aid == null)
                        .SelectMany(x => x.Points);
                    break;
            }
            // Still null only when _transducer matched none of the cases, which leaves the table
            // empty.
            if (tonePoints != null)
                UpdateValues(tonePoints);
        }

        /// <summary>
        /// Each method looks up its key with ResourceManager.GetString, which uses the current UI
        /// culture, and throws InvalidOperationException instead of returning null when the key is
        /// missing.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang {
            /// <summary>
            /// Created once, on first use of Lang, for the resources tied to the outer class's
            /// type.
            /// </summary>
            static readonly ResourceManager _rm = new ResourceManager(typeof(MonauralToneThresholdTableViewModel));

            public static string Left() {
                var ret = _rm.GetString("Left");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: Left"); }
                return ret;
            }

            public static string Right() {
                var ret = _rm.GetString("Right");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: Right"); }
                return ret;
            }

            public static string Binaural() {
                var ret = _rm.GetString("Binaural");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: Binaural"); }
                return ret;
            }

            public static string AirConductorTable() {
                var ret = _rm.GetString("AirConductorTable");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: AirConductorTable"); }
                return ret;
            }

            public static string BoneConductorTable() {
                var ret = _rm.GetString("BoneConductorTable");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: BoneConductorTable"); }
                return ret;
            }

            public static string SoundFieldTable() {
                var ret = _rm.GetString("SoundFieldTable");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: SoundFieldTable"); }
                return ret;
            }

            public static string Name() {
                var ret = _rm.GetString("Name");
                if (ret == null) { throw new InvalidOperationException("Could not find string resource with key: Name"); }
                return ret;
            }
        }
    }
}
