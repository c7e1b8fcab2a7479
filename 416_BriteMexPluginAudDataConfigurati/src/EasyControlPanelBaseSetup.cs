/*
 * Holds the choices an easy-mode control panel offers: five observable lists (stimulus
 * transducers, masking transducers, signal types, tone tests, speech tests) and four flags.
 * OptionChanged fires on flag changes, on list assignments and on list edits once Initialize has
 * attached the handlers. Initialize either clones another instance's lists or, when that instance
 * lacks a required list, calls SetToDefault, which the tone, speech and pediatric subclasses each
 * override to refill the lists in place. The WithoutSideEffects setters let SetToDefault set the
 * cycle flags without raising events.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Utility;



namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class EasyControlPanelBaseSetup
    {
        private ObservableCollection<TransducerSelectionWithAided> _selectableStimulusTransducers = new ObservableCollection<TransducerSelectionWithAided>();
        private ObservableCollection<TransducerSelection> _selectableMaskingTransducers = new ObservableCollection<TransducerSelection>();
        private ObservableCollection<Signal> _selectableSignalTypes = new ObservableCollection<Signal>();
        private ObservableCollection<ToneMeasurementType> _selectableToneTests = new ObservableCollection<ToneMeasurementType>();
        private ObservableCollection<SpeechMeasurementType> _selectableSpeechTests = new ObservableCollection<SpeechMeasurementType>();

        private bool _cycleRouting;
        private bool _cycleSignalType;
        private bool _cycleTests;

        private bool _selectableBinaural;

        /// <summary>
        /// Turns any add, remove or clear on a subscribed list into OptionChanged.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnOptionChanged();
        }

        /// <summary>
        /// The base class has no defaults, so Initialize or FillEmptyLists on a plain base instance
        /// throws whenever a required list is empty.
        /// </summary>
        protected virtual void SetToDefault()
        {
            throw new Exception("Override this");
        }

        public event EventHandler OptionChanged;
        private void OnOptionChanged()
        {
            if (OptionChanged != null)
                OptionChanged(this, new EventArgs());
        }

        /// <summary>
        /// Handlers are attached after the branch because the copy path replaces the list
        /// instances, and the new ones need the subscription.
        /// </summary>
        public void Initialize(EasyControlPanelBaseSetup initialObject)
        {
            if (initialObject.HasEmptyList)
            {
                // Defaults are written into the current lists, so an empty source gives this
                // instance the subclass defaults instead of copying the gaps.
                SetToDefault();
            }
            else
            {
                // The fields are assigned directly, so no event fires for each list; the single
                // OnOptionChanged at the end reports the whole copy.
                _selectableStimulusTransducers = initialObject.SelectableStimulusTransducers.CloneValueCollection();
                _selectableMaskingTransducers = initialObject.SelectableMaskingTransducers.CloneValueCollection();
                _selectableSignalTypes = initialObject.SelectableSignalTypes.CloneValueCollection();
                _selectableToneTests = initialObject.SelectableToneTests.CloneValueCollection();
                _selectableSpeechTests = initialObject.SelectableSpeechTests.CloneValueCollection();
                _cycleRouting = initialObject.CycleRouting;
                _cycleSignalType = initialObject.CycleSignalType;
                _cycleTests = initialObject.CycleTests;
                // Unlike the three cycle flags, this one goes through its property and raises
                // OptionChanged if the value differs.
                SelectableBinaural = initialObject.SelectableBinaural;
            }
            _selectableMaskingTransducers.CollectionChanged += CollectionChanged;
            _selectableStimulusTransducers.CollectionChanged += CollectionChanged;
            _selectableSignalTypes.CollectionChanged += CollectionChanged;
            _selectableToneTests.CollectionChanged += CollectionChanged;
            _selectableSpeechTests.CollectionChanged += CollectionChanged;
            OnOptionChanged();
        }

        bool HasEmptyList
        {
            get
            {
                // A setup counts as incomplete if any of the first three lists is empty, or if
                // both test lists are empty. For example, the tone defaults have an empty speech
                // list but two tone tests, so they count as complete.
                return SelectableStimulusTransducers.Count == 0 || SelectableMaskingTransducers.Count == 0 ||
                       SelectableSignalTypes.Count == 0 || (SelectableToneTests.Count == 0 && SelectableSpeechTests.Count == 0);
            }
        }

        /// <summary>
        /// This method involves events so please use it with caution during initialization process
        /// </summary>
        public void FillEmptyLists()
        {
            // Defaults are refilled in place, so any CollectionChanged handlers already attached
            // fire once for each Clear and Add.
            if (HasEmptyList)
            {
                SetToDefault();
            }
        }

        /// <summary>
        /// Used by SetToDefault so the flag changes without raising OptionChanged.
        /// </summary>
        protected void SetCycleRoutingWithoutSideEffects(bool newValue)
        {
            _cycleRouting = newValue;
        }


        public bool CycleRouting
        {
            get { return _cycleRouting; }
            set
            {
                // Assigning the current value raises nothing.
                if (_cycleRouting != value)
                {
                    _cycleRouting = value;
                    OnOptionChanged();
                }
            }
        }

        protected void SetCycleSignalTypeWithoutSideEffects(bool newValue)
        {
            _cycleSignalType = newValue;
        }
        
        public bool CycleSignalType
        {
            get { return _cycleSignalType; }
            set
            {
                if (_cycleSignalType != value)
                {
                    _cycleSignalType = value;
                    OnOptionChanged();
                }
            }
        }

        protected void SetCycleTestsWithoutSideEffects(bool newValue)
        {
            _cycleTests = newValue;
        }

        public bool CycleTests
        {
            get { return _cycleTests; }
            set
            {
                if (_cycleTests != value)
                {
                    _cycleTests = value;
                    OnOptionChanged();
                }
            }
        }

        public bool SelectableBinaural
        {
            get { return _selectableBinaural; }
            set
            {
                if (_selectableBinaural != value)
                {
                    _selectableBinaural = value;
                    OnOptionChanged();
                }
            }
        }


        public ObservableCollection<TransducerSelectionWithAided> SelectableStimulusTransducers
        {
            get { return _selectableStimulusTransducers; }
            // The event fires even when the same instance is assigned again, and the new
            // collection's CollectionChanged is not subscribed here; only Initialize attaches that
            // handler.
            set { _selectableStimulusTransducers = value; OnOptionChanged(); }
        }

        public ObservableCollection<TransducerSelection> SelectableMaskingTransducers
        {
            get { return _selectableMaskingTransducers; }
            set { _selectableMaskingTransducers = value; OnOptionChanged(); }
        }


        public ObservableCollection<Signal> SelectableSignalTypes
        {
            get { return _selectableSignalTypes; }
            set
            {
                // The comparison is by reference, so a different collection with the same items
                // still raises OptionChanged.
                if (_selectableSignalTypes != value)
                {
                    _selectableSignalTypes = value;
                    OnOptionChanged();
                }
            }
        }
        public ObservableCollection<ToneMeasurementType> SelectableToneTests
        {
            get { return _selectableToneTests; }
            set
            {
                if (_selectableToneTests != value)
                {
                    _selectableToneTests = value;
                    OnOptionChanged();
                }
            }
        }
        /// <summary>
        /// XmlSerializer checks this ShouldSerialize method and leaves the element out when the
        /// list is empty.
        /// </summary>
        public bool ShouldSerializeSelectableToneTests()
        {
            return SelectableToneTests.Count > 0;
        }
        public ObservableCollection<SpeechMeasurementType> SelectableSpeechTests
        {
            get { return _selectableSpeechTests; }
            set
            {
                if (_selectableSpeechTests != value)
                {
                    _selectableSpeechTests = value;
                    OnOptionChanged();
                }
            }
        }
        public bool ShouldSerializeSelectableSpeechTests()
        {
            return SelectableSpeechTests.Count > 0;
        }
    }


    #region EasyControlPanelToneSetup

    /// <summary>
    /// Tone defaults: phone, insert phone and bone stimulus; phone and insert masking; 1 and 2 kHz
    /// warble; Manual and Bekesy tests; no speech tests; all cycle flags on.
    /// </summary>
    public class EasyControlPanelToneSetup : EasyControlPanelBaseSetup
    {
        protected override void SetToDefault()
        {
            // Default setup
            SelectableStimulusTransducers.Clear();
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.Phone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.InsertPhone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.BoneConductor);

            SelectableMaskingTransducers.Clear();
            SelectableMaskingTransducers.Add(TransducerSelection.Phone);
            SelectableMaskingTransducers.Add(TransducerSelection.InsertPhone);

            SelectableSignalTypes.Clear();
            SelectableSignalTypes.Add(Signal.Warble1KHz);
            SelectableSignalTypes.Add(Signal.Warble2KHz);

            SelectableToneTests.Clear();
            SelectableToneTests.Add(ToneMeasurementType.Manual);
            SelectableToneTests.Add(ToneMeasurementType.Bekesy);

            SelectableSpeechTests.Clear();

            // The cycle flags are set silently, while SelectableBinaural uses its property and
            // raises an event only if it was true.
            SetCycleRoutingWithoutSideEffects(true);
            SetCycleSignalTypeWithoutSideEffects(true);
            SetCycleTestsWithoutSideEffects(true);
            SelectableBinaural = false;
        }
    }
    #endregion

    #region EasyControlPanelSpeechSetup

    /// <summary>
    /// Speech defaults leave the tone-test list empty, which still passes HasEmptyList because five
    /// speech tests are present.
    /// </summary>
    public class EasyControlPanelSpeechSetup : EasyControlPanelBaseSetup
    {
        protected override void SetToDefault()
        {
            // Default setup
            SelectableStimulusTransducers.Clear();
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.Phone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.InsertPhone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundField);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundFieldAided1);

            SelectableMaskingTransducers.Clear();
            SelectableMaskingTransducers.Add(TransducerSelection.Phone);
            SelectableMaskingTransducers.Add(TransducerSelection.InsertPhone);
            SelectableMaskingTransducers.Add(TransducerSelection.NoiseSpeaker);

            SelectableSignalTypes.Clear();
            SelectableSignalTypes.Add(Signal.SimpleSpeech);
            SelectableSignalTypes.Add(Signal.SimpleLooping);
            SelectableSignalTypes.Add(Signal.ComplexLooping);

            SelectableToneTests.Clear();

            SelectableSpeechTests.Clear();
            SelectableSpeechTests.Add(SpeechMeasurementType.DoubleStairsWords);
            SelectableSpeechTests.Add(SpeechMeasurementType.DoubleStairsSentences);
            SelectableSpeechTests.Add(SpeechMeasurementType.DoubleStairsAuditoryVisual);
            SelectableSpeechTests.Add(SpeechMeasurementType.SingleStairsWords);
            SelectableSpeechTests.Add(SpeechMeasurementType.SingleStairsSentences);

            SetCycleRoutingWithoutSideEffects(true);
            SetCycleSignalTypeWithoutSideEffects(true);
            SetCycleTestsWithoutSideEffects(true);
            SelectableBinaural = false;
        }
    }

    #endregion

    #region EasyControlPanelPediatricSetup

    /// <summary>
    /// Pediatric defaults combine tone and speech signals and are the only ones that turn
    /// CycleSignalType off.
    /// </summary>
    public class EasyControlPanelPediatricSetup : EasyControlPanelBaseSetup
    {
        protected override void SetToDefault()
        {
            // Default setup
            SelectableStimulusTransducers.Clear();
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.Phone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.InsertPhone);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.BoneConductor);
            SelectableStimulusTransducers.Add(TransducerSelectionWithAided.SoundField);

            SelectableMaskingTransducers.Clear();
            SelectableMaskingTransducers.Add(TransducerSelection.Phone);
            SelectableMaskingTransducers.Add(TransducerSelection.NoiseSpeaker);

            SelectableSignalTypes.Clear();
            SelectableSignalTypes.Add(Signal.Warble1KHz);
            SelectableSignalTypes.Add(Signal.Warble2KHz);
            SelectableSignalTypes.Add(Signal.Warble3KHz);
            SelectableSignalTypes.Add(Signal.SimpleSpeech);

            SelectableToneTests.Clear();
            SelectableToneTests.Add(ToneMeasurementType.Manual);

            SelectableSpeechTests.Clear();

            SetCycleRoutingWithoutSideEffects(true);
            SetCycleSignalTypeWithoutSideEffects(false);
            SetCycleTestsWithoutSideEffects(true);
            SelectableBinaural = false;
        }
    }
    #endregion
}
