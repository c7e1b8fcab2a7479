/*
 * Builds a table of hearing thresholds for the current audiogram, one row per frequency, with the
 * left-ear and right-ear points of a single transducer type side by side. The report settings
 * choose the transducer, and an unusable setting falls back to air conduction. Parsing the
 * settings sets the header text and asks the updater to raise a ToneId update. Each ToneId event
 * from the controller rebuilds the table from scratch. A rebuild clears the rows and the frequency
 * lookup, then passes left points and then right points to UpdateValues, which creates a row the
 * first time a frequency appears and otherwise fills that row's other side. The view sees the rows
 * only through a read-only wrapper.
 */
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataModel;
    using NorsaVel.Utilities;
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
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Jalvetro.Tools.CustomTool.Interface;

    /// <summary>
    /// Each GenerateLangText key matches a key read by the nested Lang class below, and that class
    /// throws if the key is missing from the compiled resources.
    /// </summary>
    [RegisterType(typeof(IBinauralToneThresholdTableViewModel))]
    [RegisterResource(@"ViewModel\ToneThresholdTable\Resources.xaml")]

    [GenerateLangText("Name", "Tone threshold table")]
    [GenerateLangText("AirConductorTable", "Air Conductor Threshold Table")]
    [GenerateLangText("BoneConductorTable", "Bone Conductor Threshold Table")]
    [GenerateLangText("SoundFieldTable", "Sound Field Conductor Threshold Table")]
    public class BinauralToneThresholdTableViewModel : ViewModelBase, IBinauralToneThresholdTableViewModel
    {
        /// <summary>
        /// The value under this key is parsed with Enum.TryParse into a TransducerType, and any
        /// value that fails to parse, including a missing one, selects air conduction.
        /// </summary>
        public const string TRANSDUCER_SETTING_KEY = "SoundConductor";

        private readonly ICurrentToneController _CurrentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Rows stay in the order their frequencies first appeared: left points in test order, then
        /// frequencies that only the right ear has; they are not sorted by frequency.
        /// </summary>
        private readonly ObservableCollection<BinauralToneThresholdPointViewModel> _leftRightValues;
        /// <summary>
        /// Maps a frequency to its row so that left and right points at the same frequency share
        /// one row; keys must match exactly as doubles, so 1000 and 1000.0001 give two rows.
        /// </summary>
        private readonly Dictionary<double, BinauralToneThresholdPointViewModel> _frequenciesAdded;

        private IMessenger _messenger;
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Until the settings are first parsed, this holds the enum's default value.
        /// </summary>
        private TransducerType _transducer;

        public Guid InstanceId { get; private set; }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public double MinWidth
        {
            get { return 300; }
        }

        public double MinHeight
        {
            get { return 100; }
        }

        public double OriginalWidth
        {
            get { return double.NaN; }
        }

        public double OriginalHeight
        {
            get { return double.NaN; }
        }

        public double Width
        {
            get { return GetValue<double>("Width"); }
            set { SetValue("Width", value); }
        }

        public double Height
        {
            get { return GetValue<double>("Height"); }
            set { SetValue("Height", value); }
        }

        public string HeaderText
        {
            get { return GetValue<string>("HeaderText"); }
            private set { SetValue("HeaderText", value); }
        }

        public bool IsMonochrome
        {
            get { return GetValue<bool>("IsMonochrome"); }
            private set { SetValue("IsMonochrome", value); }
        }

        public ReadOnlyObservableCollection<BinauralToneThresholdPointViewModel> LeftRightValues { get; private set; }

        /// <summary>
        /// The collections are created before the update callback is registered, because that
        /// callback's UpdateData clears and fills them.
        /// </summary>
        public BinauralToneThresholdTableViewModel(ICurrentToneController audiogramController, IGUIMessenger messenger)
        {
            _CurrentAudiogramController = audiogramController;

            _messenger = messenger;
            InstanceId = Guid.NewGuid();

            _frequenciesAdded = new Dictionary<double, BinauralToneThresholdPointViewModel>();
            _leftRightValues = new ObservableCollection<BinauralToneThresholdPointViewModel>();
            LeftRightValues = new ReadOnlyObservableCollection<BinauralToneThresholdPointViewModel>(_leftRightValues);

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Routes ToneId update events for the controller's selected data to
            // CurrentToneDataChanged.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, audiogramController);
        }

        /// <summary>
        /// The event payload is ignored, so any event rebuilds the whole table from the
        /// controller's current audiogram.
        /// </summary>
        private void CurrentToneDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<ToneId> obj)
        {
            UpdateData();
        }

        /// <summary>
        /// After settings are applied, both sizes are set to NaN, which replaces any size given
        /// earlier through Resize.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
            UpdateTableHeader();

            Width = Double.NaN;
            Height = Double.NaN;
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        public void Resize(double newWidth, double newHeight)
        {
            Width = newWidth;
            Height = newHeight;
        }

        public void SwitchToMonochromeMode()
        {
            IsMonochrome = true;
        }

        public void SwitchToColorMode()
        {
            IsMonochrome = false;
        }

        /// <summary>
        /// Example: a setting of "BoneConduction" selects bone conduction and its header, while
        /// "xyz" or no value selects air conduction.
        /// </summary>
        private void ParseSettings()
        {
            TransducerType transducer;
            if (Enum.TryParse(_settings.GetStringSetting(TRANSDUCER_SETTING_KEY), out transducer))
            {
                _transducer = transducer;
            }
            else
            {
                _transducer = TransducerType.AirConduction;
            }

            UpdateTableHeader();
            
            // Raises a ToneId update so the rows are rebuilt for the transducer just chosen, not
            // only when the tone data next changes.
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }
        
        private void UpdateTableHeader()
        {
            // A transducer value outside these three cases leaves HeaderText as it was.
            switch (_transducer)
            {
                case TransducerType.AirConduction:
                    HeaderText = Lang.AirConductorTable();
                    break;
                case TransducerType.BoneConduction:
                    HeaderText = Lang.BoneConductorTable();
                    break;
                case TransducerType.SoundField:
                    HeaderText = Lang.SoundFieldTable();
                    break;
            }
        }

        /// <summary>
        /// Clearing both the rows and the lookup first keeps rows from an earlier audiogram or
        /// transducer from lingering; when there is no audiogram, the table stays empty.
        /// </summary>
        private void UpdateData()
        {
            _leftRightValues.Clear();
            _frequenciesAdded.Clear();

            if (_CurrentAudiogramController.CurrentAudiogram != null && _CurrentAudiogramController.CurrentAudiogram.Audiogram != null)
            {
                IEnumerable<TonePoint> leftValues = null;
                IEnumerable<TonePoint> rightValues = null;

                // Each case keeps only unaided, hearing-level tests for one ear and the selected
                // transducer, and flattens the points of all matching tests; any other transducer
                // leaves both sequences null and the table empty.
                switch (_transducer)
                {
                    case TransducerType.AirConduction:
                        leftValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Left && x.Conditions.TransducerType == TransducerType.AirConduction && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x=>x.Points);

                        rightValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Right && x.Conditions.TransducerType == TransducerType.AirConduction && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x => x.Points);
                        break;
                    case TransducerType.BoneConduction:
                        leftValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Left && x.Conditions.TransducerType == TransducerType.BoneConduction && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x => x.Points);

                        rightValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Right && x.Conditions.TransducerType == TransducerType.BoneConduction && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x => x.Points);
                        break;
                    case TransducerType.SoundField:
                        leftValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Left && x.Conditions.TransducerType == TransducerType.SoundField && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x => x.Points);

                        rightValues = _CurrentAudiogramController
                            .CurrentAudiogram
                            .Audiogram
                            .Tests
                            .Where(x => x.Conditions.TargetEar == Ears.Right && x.Conditions.TransducerType == TransducerType.SoundField && x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.Aid == null)
                            .SelectMany(x => x.Points);
                        break;
                }

                // Left points go first, so they create the rows and set the row order, and right
                // points then merge into rows at matching frequencies.
                if (leftValues != null)
                {
                    UpdateValues(leftValues, true);
                }

                if (rightValues != null)
                {
                    UpdateValues(rightValues, false);
                }
            }
        }
        
        /// <summary>
        /// Example: left points at 500 and 1000 Hz and right points at 1000 and 2000 Hz give three
        /// rows: 500 with only a left value, 1000 with both, and 2000 with only a right value. If
        /// two tests for the same ear share a frequency, the later point goes through that ear's
        /// update on the existing row.
        /// </summary>
        private void UpdateValues(IEnumerable<TonePoint> newValues, bool areLeftValues)
        {
            foreach (TonePoint tonePoint in newValues)
            {
                BinauralToneThresholdPointViewModel rowViewModel;
                if (!_frequenciesAdded.TryGetValue(tonePoint.Frequency, out rowViewModel) || rowViewModel == null)
                {
                    rowViewModel = new BinauralToneThresholdPointViewModel();
                    rowViewModel.Initialize(
                        tonePoint.Frequency,
                        areLeftValues ? tonePoint : null,
                        !areLeftValues ? tonePoint : null);

                    _frequenciesAdded.Add(tonePoint.Frequency, rowViewModel);
                    _leftRightValues.Add(rowViewModel);

                    // Skips the update calls, since Initialize already placed this point on its
                    // side of the new row.
                    continue;
                }

                if(areLeftValues)
                    rowViewModel.UpdateLeftValues(tonePoint);
                else
                    rowViewModel.UpdateRightValues(tonePoint);
            }
            
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the full type name, and the resources are looked up in this class's
            /// own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable.BinauralToneThresholdTableViewModel", typeof(BinauralToneThresholdTableViewModel).Assembly);
            
            /// <summary>
            /// Each accessor reads a string for the current UI culture and throws
            /// InvalidOperationException instead of returning null when the key is absent.
            /// </summary>
            public static string Name()
            {
                string str = _rm.GetString("Name");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                }

                return str;
            }

            public static string AirConductorTable()
            {
                string str = _rm.GetString("AirConductorTable");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: AirConductorTable");
                }

                return str;
            }

            public static string BoneConductorTable()
            {
                string str = _rm.GetString("BoneConductorTable");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: BoneConductorTable");
                }

                return str;
            }

            public static string SoundFieldTable()
            {
                string str = _rm.GetString("SoundFieldTable");
                if (str == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: SoundFieldTable");
                }

                return str;
            }
        }
    }
}
