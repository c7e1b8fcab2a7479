/*
 * Drives the tone audiogram test modality, linking audiometer events, stored audiograms and view
 * options to the tone view and its audiometer panel. The tone UI and its symbol provider are built
 * lazily on first activation. The audiometer panel helper is created when the modality activates
 * or when the audiometer connects. Device events (measurement settings, sound status, patient
 * response, connection) are forwarded to that helper and to the view. Option changes flow through
 * UpdateState, which pulls current device settings and pushes view options into the UI. A
 * first-activation flag ties the start of options tracking to the first activation in each
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Specialises ProcessBase for tone audiometry, adding masking-assistant rules, frequency-range
    /// widening, notes text and tone-specific commands on top of the base process flow.
    /// </summary>
    public sealed class ToneProcess : ProcessBase
    {

        #region Private members

        /// <summary>
        /// Created once in the constructor and never replaced, so tracking state survives across
        /// sessions and is restarted through NewSession and StartTracking.
        /// </summary>
        private readonly TrackToneFeaturesHelper _tracker;
        private ToneTestModalityUI _toneTestModalityUi;
        private AudiometerPanelToneProcess _audiometerPanelToneProcess;
        private IToneViewOptions _toneViewOptions;
        /// <summary>
        /// True until the first activation in a session has done its one-time setup; NewSession
        /// sets it back to true only when the modality is inactive.
        /// </summary>
        private bool _firstActivateTm = true;
        #endregion

        #region Construction and destruction

        public ToneProcess()
        {
            _tracker = new TrackToneFeaturesHelper();
        }


        #endregion


        #region Protected and internal methods

        /// <summary>
        /// The derived particular TestModality UI object.
        /// </summary>
        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return _toneTestModalityUi; }
            // The setter casts, so assigning any IAudTestModalityUI that is not a
            // ToneTestModalityUI throws InvalidCastException.
            set { _toneTestModalityUi = (ToneTestModalityUI) value; }
        }

        protected internal override TM TMType
        {
            get { return TM.Tone; }
        }

        /// <summary>
        /// Releases the panel helper and the shared symbol provider, and removes the event
        /// subscriptions made in the ToneViewOptions getter and in ActivateTM, before the base
        /// class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteInfo("Disposing ToneProcess - BEGIN");

            if (disposing)
            {
                _audiometerPanelToneProcess = null;
                ToneSymbolProvider.Dispose();

                if (_toneViewOptions != null)
                {
                    _toneViewOptions.OptionsChanged -= ToneViewOptions_OptionsChanged;
                    // This unsubscription runs only when _toneViewOptions was created, even though
                    // the subscription it undoes is made in ActivateTM.
                    PluginConfiguration.IdentifiedOptionChanged -= PluginConfiguration_IdentifiedOptionChanged;
                    _toneViewOptions = null;
                }
            }

            base.Dispose(disposing);

            OdsTrace.Instance.WriteInfo("Disposing ToneProcess - END");
        }


        protected override void Service_ActiveTestModalityChanged(object sender, EventArgs<string> e)
        {
            // The comparison is exact and case-sensitive: only "ToneAudiogram" activates, and
            // every other modality name deactivates this one.
            ActivateTM(e.Value == "ToneAudiogram");
        }

        /// <summary>
        /// Resets tracking for the new session. If the modality is already active, tracking
        /// restarts at once and the first-activation flag stays false. Otherwise the flag is set so
        /// the next ActivateTM does the one-time setup.
        /// </summary>
        protected override void NewSession()
        {
            base.NewSession();

            _tracker.NewSession();
            if (Active)
            {
                // start tracking
                _tracker.StartTracking(Configuration.ToneViewOptions);
                return;
            }

            _firstActivateTm = true;
        }

        /// <summary>
        /// The options of the options dialog box.
        /// changed.
        /// </summary>
        protected internal override void UI_OptionsChanged(object sender, EventArgs e)
        {
            // After the base handling, shows a yellow manual-entry banner when manual entry is on,
            // then redraws markers when the look-patient-in-the-eye option changes.
            base.UI_OptionsChanged(sender, e);

            //set manual interface colors
            IMeasurementSettings measurementSettingsNow;
            if (Configuration.GeneralMeasurementSettings.ManualEntry && _toneTestModalityUi != null)
            {
                // The earphone manual-entry type gets its own text; every other manual-entry type
                // shows the generic manual-entry text.
                var specialText = Configuration.GeneralMeasurementSettings.ManualEntryType == ManualEntryType.EarphoneManualEntryMode ? StringResource.ManualEntryEpMode : StringResource.ManualEntryMode;
                _toneTestModalityUi.ToneTestModality.AudiometerPanel.SetSpecialText(new
                    SpecialText(specialText, ReasonForSpecialText.YellowText));
            }

            //when LookPatientInTheEye_1 option is changed, draw again plugs and muffs.
            //as we don't get messages from the audiometer at this point, we need to get the current state
            if (sender is IGeneralMeasurementSettings && 
                ((BriteMex.Plugin.EventArgs<AudNotificationID>)e).Value == AudNotificationID.LookPatientInTheEye_1)
            {
                // The audiometer sends no settings message for this option, so the current
                // settings are read directly. This is done only while a device is connected.
                if (Service.Audiometer != null && Service.Audiometer.Connected)
                {
                    Service.Audiometer.GetMeasurementSettings(out measurementSettingsNow);
                    DrawStimMarkerAndMaskingDisk(measurementSettingsNow.MeasCond,
                        measurementSettingsNow.TonePoint, false);
                }
            }
        }

        /// <summary>
        /// Activates or deactivates the Tone Test Modality.
        /// </summary>
        /// <param name="activate"></param>
        protected override void ActivateTM(bool activate)
        {
            // Activating builds the tone UI on first use, wires the view to the service's actions
            // and audiograms, ensures the panel helper exists, and runs first-session setup.
            // Deactivating only defers to the base class.
            var methodBase = MethodBase.GetCurrentMethod();

            if (methodBase != null)
            {
                OdsTrace.Instance.WriteVerbose(methodBase.Name + " enter");
            }

            if (activate)
            {
                if (_toneTestModalityUi == null)
                {
                    // The symbol provider must exist before the UI is constructed, because the UI
                    // receives ToneSymbolProvider.Instance.
                    ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
                    _toneTestModalityUi = new ToneTestModalityUI(Service, ToneSymbolProvider.Instance,
                        LanguageSpecificSettings, 
                        ToneViewOptions,
                        Configuration.ToneMeasurementSettings);
                    PluginConfiguration.IdentifiedOptionChanged += PluginConfiguration_IdentifiedOptionChanged;
                }

                // Added on every activation, not only when the UI is first built.
                EventContainer.Add(_toneTestModalityUi.ToneTestModality, "ViewChanged", new EventHandler(ToneTestModality_ViewChanged));
                _toneTestModalityUi.ToneView.AllActions = Service.AllActions;
                _toneTestModalityUi.ToneView.CurrentAudiograms = Service.Audiogram;

                // Needs _toneTestModalityUi to be non-null, which the block above guarantees.
                CreateAudiometerPanelToneProcess();

                _audiometerPanelToneProcess.PossiblyPatientResponse(Configuration.RuntimeState.LeftResponseOn, Configuration.RuntimeState.RightResponseOn);

                // One-time setup per session: begin tracking, pick the newest action if none is
                // checked, compute the masking-assistant flag, then run the audiogram-changed
                // logic with null arguments so range widening is applied to the loaded audiogram.
                if (_firstActivateTm)
                {
                   // start tracking before any manipulation is done to the set of settings
                    _tracker.StartTracking(Configuration.ToneViewOptions);
                    _toneTestModalityUi.ToneView.SetNewestActionCheckedIfNone();
                    _firstActivateTm = false;
                    Configuration.RuntimeState.MaskingAssistantEnabled = MaskingAssistantValid( ((AudioMeasurementBase)Service.Audiogram).Tone.Audiograms);
                    Service_AudiogramChanged(null, null);
                }

                // Reads Service.Audiometer.Connected, so an audiometer object must be present when
                // activating.
                _toneTestModalityUi.ToneTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
            }


            base.ActivateTM(activate);

            OdsTrace.Instance.WriteVerboseWithCallingMethod("exit", null);
        }

        private void PluginConfiguration_IdentifiedOptionChanged(object sender, EventArgs<ConfigNotificationID> e)
        {
            // The enum is compared as an integer. IDs 20 through 33 inclusive, 45 and 46 do not
            // refresh the state, while neighbours such as 19, 34 and 47 do call UpdateState.
            var notificationId = (int)e.Value;

            if ((notificationId < 20 || notificationId > 33) && notificationId != 45 && notificationId != 46)
            {
                UpdateState();
            }
        }

        /// <summary>
        /// Handler for tone test modality view changed event.
        /// </summary>
        private void ToneTestModality_ViewChanged(object sender, EventArgs e)
        {
            // Re-binds the tone curves from the current measurement each time the view changes,
            // then refreshes the notes.
            if (Service.Audiogram != null)
                _toneTestModalityUi.ToneView.ToneAudiograms = ((AudioMeasurementBase)Service.Audiogram).Tone.Audiograms;

            UpdateNotes();
        }

        /// <summary>
        /// Looks at the channel opposite the stimulus. Left stimulus checks Intensity2, right
        /// stimulus checks Intensity1, and any other stimulus channel gives false. One point whose
        /// value differs from -short.MaxValue is enough to return true.
        /// </summary>
        private static bool HasMasking(IToneAudiogram toneAudiogram)
        {
            var signal_channel = MeasCondHelper.GetStimulusChannel(toneAudiogram.MeasCond);

            foreach (ITonePoint tp in toneAudiogram.Curve)
            {
                if (signal_channel == Channel.CHAN_LEFT && tp.Intensity2 != -short.MaxValue)
                {
                    return true;
                }
                if (signal_channel == Channel.CHAN_RIGHT && tp.Intensity1 != -short.MaxValue)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool isTSignalOutput_CompatibleWith_MaskingAssistant(TSignalOutput tSignalOutput)
        {
            // Signal outputs External and PIMOReceiver are excluded from the masking-assistant
            // check; every other output counts.
            if (tSignalOutput.Equals(TSignalOutput.External) || tSignalOutput.Equals(TSignalOutput.PIMOReceiver))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if masking assistant can be enabled or not.
        /// </summary>
        /// <param name="audiograms">List of tone audiograms.</param>
        /// <returns></returns>
        private static bool MaskingAssistantValid(IList<IToneAudiogram> audiograms)
        {
            // A null or empty list leaves the assistant enabled.
            if (audiograms == null)
                return true;

            if (audiograms.Count <= 0)
                return true;

            var foundANoNoMasking = false;
            var foundANoMasking = false;

            // Only audiograms with at least one point, a compatible output and the SeesawMasked
            // type are inspected. The rest never affect the result.
            foreach (var toneAudiogram in audiograms)
            {
                if (toneAudiogram.Curve.Count > 0)
                {
                    if (isTSignalOutput_CompatibleWith_MaskingAssistant(toneAudiogram.MeasCond.SignalOutput1)
                        && toneAudiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.SeesawMasked)
                    {
                        if (toneAudiogram.MeasCond.MaskingWarningsSupported == false)
                        {
                            foundANoNoMasking = true;
                        }
                        else
                        {
                            foundANoMasking = true;
                        }
                    }
                }
            }

            // Returns false only when some inspected audiogram lacks masking-warning support and
            // none has it. For example, one unsupported curve plus one supported curve gives true,
            // while two unsupported curves give false.
            if (foundANoNoMasking && foundANoMasking == false)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the notes text from an air-conduction part followed by a bone-conduction part.
        /// Each part is built the same way in its own loop.
        /// </summary>
        protected override string NotesMeasCondString()
        {
            if (Service.Audiogram == null)
                return string.Empty;

            string notes = string.Empty;

            foreach (var toneAudiogram in Service.ToneAudiograms)
            {
                var hasMasking = HasMasking(toneAudiogram);

                if (toneAudiogram.Curve.Count > 0)
                {
                    if (toneAudiogram.MeasCond.SignalOutput1.IsAir())
                    {
                        // The first air audiogram with points fills the text. Once it is
                        // non-empty, a later air audiogram replaces it only if it has masking, so
                        // the last masked one wins.
                        if (string.IsNullOrEmpty(notes) || hasMasking)
                        {
                            notes = TransducerTypeString(StringResource.ACShort, toneAudiogram.MeasCond, hasMasking);
                        }
                    }
                }
            }

            var notesBoneConduction = string.Empty;

            foreach (var toneAudiogram in Service.ToneAudiograms)
            {
                var hasMasking = HasMasking(toneAudiogram);

                if (toneAudiogram.Curve.Count > 0)
                {
                    if (toneAudiogram.MeasCond.SignalOutput1.IsBone())
                    {
                        // Same rule as the air loop: the first bone audiogram sets the text and
                        // later masked ones overwrite it.
                        if (string.IsNullOrEmpty(notesBoneConduction) || hasMasking)
                        {
                            notesBoneConduction = TransducerTypeString(StringResource.BCShort, toneAudiogram.MeasCond, hasMasking);
                        }
                    }
                }
            }

            // Air text always comes first and bone text is appended directly, with no separator
            // added here.
            notes += notesBoneConduction;

            return notes;
        }

        protected internal override void CreateCommands()
        {
            #region Add Start Value

            // Registers the base commands first, then adds tone-specific factories keyed by
            // command type.
            base.CreateCommands();

            #endregion

            // State commands
            Commands.Add(typeof(SplitViewCommand),
                () => new SplitViewCommand(ToneViewOptions));
            Commands.Add(typeof(CombinedViewCommand),
                () => new CombinedViewCommand(ToneViewOptions));
            Commands.Add(typeof(ToggleViewCommand),
                () => new ToggleViewCommand(ToneViewOptions));
            Commands.Add(typeof(ToggleLegendCommand),
                () => new ToggleLegendCommand(ToneViewOptions));
            Commands.Add(typeof(MaskingAssistantToggleCommand),
                () => new MaskingAssistantToggleCommand(ToneViewOptions));
            Commands.Add(typeof(PicturesToggleCommand),
                () => new PicturesToggleCommand(ToneViewOptions));
            Commands.Add(typeof(SeverityToggleCommand),
                () => new SeverityToggleCommand(ToneViewOptions));
            Commands.Add(typeof(SpeechBananaToggleCommand),
                () => new SpeechBananaToggleCommand(ToneViewOptions));
            Commands.Add(typeof(SpeechLettersToggleCommand),
                () => new SpeechLettersToggleCommand(ToneViewOptions));
            Commands.Add(typeof(UnusableAreaToggleCommand),
                () => new UnusableAreaToggleCommand(ToneViewOptions));


            // Frequency range commands
            Commands.Add(typeof(FrequencyRangeSetNormalCommand),
                () => new FrequencyRangeSetNormalCommand(ToneViewOptions));
            Commands.Add(typeof(FrequencyRangeSetFullCommand),
                () => new FrequencyRangeSetFullCommand(ToneViewOptions));
            Commands.Add(typeof(FrequencyRangeSetZoomedHighCommand),
                () => new FrequencyRangeSetZoomedHighCommand(ToneViewOptions));

            // Test Modality commands
            Commands.Add(typeof(WeberCommand), () => new WeberCommand(Service));
            Commands.Add(typeof(RinneCommand), () => new RinneCommand(Service));
            Commands.Add(typeof(ToneDecayCommand), () => new ToneDecayCommand(Service));

            // The resolution commands act on the general measurement settings.
            Commands.Add(typeof(SetResolutionStandardFrequenciesCommand),
                () => new SetResolutionStandardFrequenciesCommand(Configuration.GeneralMeasurementSettings));
            Commands.Add(typeof(SetResolutionOctave6Command),
                () => new SetResolutionOctave6Command(Configuration.GeneralMeasurementSettings));
            Commands.Add(typeof(SetResolutionOctave12Command),
                () => new SetResolutionOctave12Command(Configuration.GeneralMeasurementSettings));
            Commands.Add(typeof(SetResolutionOctave24Command),
                () => new SetResolutionOctave24Command(Configuration.GeneralMeasurementSettings));
            Commands.Add(typeof(SetResolutionOctave48Command),
                () => new SetResolutionOctave48Command(Configuration.GeneralMeasurementSettings));
            Commands.Add(typeof(SetResolution1HzCommand),
                () => new SetResolution1HzCommand(Configuration.GeneralMeasurementSettings));
        }

        /// <summary>
        /// The active audiogram has changed.
        /// </summary>
        protected internal override void Service_AudiogramChanged(object sender, EventArgs e)
        {
            // Recomputes the masking-assistant flag, widens the frequency range if stored points
            // fall outside it, and selects the newest action. ActivateTM also calls this with null
            // sender and args.
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);

            if (Service.Audiogram != null)
            {
                Configuration.RuntimeState.MaskingAssistantEnabled =
                    MaskingAssistantValid(((AudioMeasurementBase)Service.Audiogram).Tone.Audiograms);
            }

            if (Service.Audiogram != null)
            {
                // Widening only moves toward ExtendedRange. A point with Freq1 of 10000 under
                // FullRange switches the range. A point at exactly 8000 triggers neither this
                // check nor the low-frequency check.
                if (ToneViewOptions.FrequencyRange == BriteMex.Plugin.Aud.FrequencyRange.FullRange)
                {
                    if (AnyHFPoints())
                    {
                        ToneViewOptions.FrequencyRange = BriteMex.Plugin.Aud.FrequencyRange.ExtendedRange;
                    }
                }

                if (ToneViewOptions.FrequencyRange == BriteMex.Plugin.Aud.FrequencyRange.NarrowHighRange)
                {
                    if (AnyLFPoints())
                    {
                        ToneViewOptions.FrequencyRange = BriteMex.Plugin.Aud.FrequencyRange.ExtendedRange;
                    }
                }
            }

            // Runs whether or not an audiogram is present, and needs the tone UI to exist.
            _toneTestModalityUi.ToneView.SetNewestActionChecked();

            base.Service_AudiogramChanged(sender, e);
        }

        /// <summary>
        /// The list of all actions has changed.
        /// </summary>
        protected internal override void Service_AllActionsChanged(object sender, EventArgs e)
        {
            base.Service_AllActionsChanged(sender, e);
            // Keeps the view's action list in step with the service after the base class has
            // handled the change.
            _toneTestModalityUi.ToneView.AllActions = Service.AllActions;
        }

        /// <summary>
        /// The audiometer connection state has changed.
        /// </summary>
        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            // On connect, the panel helper is created if missing. On disconnect, the stimulus
            // marker is cleared in offline mode, the ear selection is reset to both ears and the
            // output to bone.
            if (Service.Audiometer.Connected)
            {
                CreateAudiometerPanelToneProcess();
            }
            else
            {
                OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name + ": Removing events");

                // clear the stim marker, set the default ear
                DrawStimMarkerAndMaskingDisk(null, null, true);
                _toneTestModalityUi.ToneView.SelectedEar = EarStates.LeftAndRight;
                _toneTestModalityUi.ToneView.CurrentSignalOutput = TSignalOutput.Bone;
            }

            // The status panel is shown exactly while the device is connected.
            _toneTestModalityUi.ToneTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;

            base.Service_ConnectedChanged(sender, e);
        }

        private void CreateAudiometerPanelToneProcess()
        {
            // Creates the helper at most once. It is bound to the tone UI's audiometer panel, so
            // the tone UI must already exist.
            if(_audiometerPanelToneProcess == null)
            {
            _audiometerPanelToneProcess = new AudiometerPanelToneProcess(
                _toneTestModalityUi.ToneTestModality.AudiometerPanel, ToneSymbolProvider.Instance, Service.FeatureLicenseCntrl);
            }
        }

        /// <summary>
        /// The device issued a patient response event.
        /// </summary>
        protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            base.Audiometer_PatientResponse(sender, e);
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);

            // Forwards the response flags from the runtime state after the base class has handled
            // the event; the panel helper must already exist.
            _audiometerPanelToneProcess.PatientResponse(Service.Configuration.RuntimeState.LeftResponseOn, Service.Configuration.RuntimeState.RightResponseOn);
        }

        private bool AnyHFPoints()
        {
            if (Service.Audiogram == null)
            {
                return false;
            }

            // Flattens every curve of every tone audiogram and reports whether any point has Freq1
            // above 8000.
            return ((System.Collections.Generic.IEnumerable<IToneAudiogram>)((AudioMeasurementBase)Service.Audiogram).Tone.Audiograms).SelectMany(a => a.Curve).Any(tp => tp.Freq1 > 8000);
        }

        private bool AnyLFPoints()
        {
            if (Service.Audiogram == null)
            {
                return false;
            }

            // Mirror of AnyHFPoints: true if any point has Freq1 below 8000.
            return ((System.Collections.Generic.IEnumerable<IToneAudiogram>)((AudioMeasurementBase)Service.Audiogram).Tone.Audiograms).SelectMany(a => a.Curve).Any(tp => tp.Freq1 < 8000);
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            // Settings can arrive before the helper exists, for example before the first
            // activation; they are ignored until it is created.
            if (_audiometerPanelToneProcess == null)
            {
                return;
            }
            OdsTrace.Instance.WriteInfo("ToneProcess: " + MethodBase.GetCurrentMethod().Name);

            _audiometerPanelToneProcess.CurrentSettings(e.Full, Configuration);

            ControlPanelProcess.UpdateControl(e.Full, e.Delta);

            // Dual-tone mode needs stimulus on both channels together with contralateral routing;
            // anything less clears it.
            _toneTestModalityUi.ToneView.DualToneMode = e.Full.IsCh1Stimulus() && e.Full.IsCh2Stimulus() &&
                                                        MeasCondHelper.IsContralateralRouting(e.Full.MeasCond);

            // When the panel shows advanced-stimulus or orange text, the marker is drawn in
            // offline mode and the ear selection falls back to both ears.
            if (ShouldWeDrawStimMarkerAndMaskingDisk())
            {
                DrawStimMarkerAndMaskingDisk(e.Full.MeasCond, e.Full.TonePoint, false);
            }
            else
            {
                DrawStimMarkerAndMaskingDisk(e.Full.MeasCond, e.Full.TonePoint, true);

                _toneTestModalityUi.ToneView.SelectedEar = EarStates.LeftAndRight;
            }

            _toneTestModalityUi.ToneView.UpdateView(e.Full.MeasCond);
            _toneTestModalityUi.ToneView.CurrentSignalOutput = MeasCondHelper.GetStimulusOutput(e.Full.MeasCond);

            // Copied after the view update, so it picks up any reset of SelectedEar made above.
            _toneTestModalityUi.CurrentEarTF = _toneTestModalityUi.ToneView.SelectedEar;

           // The tone UI is updated first, then its test modality, both with the same full and
           // delta settings.
           _toneTestModalityUi.UpdateControl(e.Full, e.Delta);


            _toneTestModalityUi.ToneTestModality.UpdateControl(e.Full, e.Delta);
        }

        private bool ShouldWeDrawStimMarkerAndMaskingDisk()
        {
            // Yellow text and unknown-reason text allow normal drawing. Advanced-stimulus-on,
            // orange and advanced-stimulus-off text suppress it. Any other reason also allows
            // drawing.
            var reasonForSpecialText = 
                _toneTestModalityUi.ToneTestModality.AudiometerPanel.GetReasonForSpecialText();

            switch (reasonForSpecialText)
            {
                case ReasonForSpecialText.YellowText:
                case ReasonForSpecialText.UnknownReasonText:
                    return true;

                case ReasonForSpecialText.AdvStimOnText:
                case ReasonForSpecialText.OrangeText:
                case ReasonForSpecialText.AdvStimOffText:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Device issued a notification that the current sound signal has changed.
        /// </summary>
        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            // Passes both channels' sound status to the panel helper; the helper must already
            // exist.
            _audiometerPanelToneProcess.Stimulus(Configuration, e.SoundStatus1, e.SoundStatus2);
        }

        /// <summary>
        /// Single forwarding point to the view, so every marker redraw in this class goes through
        /// the same call.
        /// </summary>
        private void DrawStimMarkerAndMaskingDisk(IMeasCond measCond, ITonePoint tonePoint, bool offline)
        {
            _toneTestModalityUi.ToneView.DrawStimMarkerAndMaskingDisk(measCond, tonePoint, offline);
        }

        /// <summary>
        /// Tone view options needed in the commands
        /// </summary>
        public IToneViewOptions ToneViewOptions
        {
            get
            {
                // Fetched lazily from Configuration the first time it is read, subscribing to
                // view-option changes and to tone measurement setting changes. It returns null
                // while Configuration is null.
                if (_toneViewOptions == null && Configuration != null)
                {
                    _toneViewOptions = Configuration.ToneViewOptions;
                    if (_toneViewOptions != null)
                    {
                        _toneViewOptions.OptionsChanged += ToneViewOptions_OptionsChanged;
                    }
                    Configuration.ToneMeasurementSettings.IdentifiedOptionChanged += ToneMeasurementSettings_IdentifiedOptionChanged;
                }

                return _toneViewOptions;
            }
        }

        private void ToneViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteVerbose("ToneProcess.ToneViewOptions_OptionsChanged says hello");

            // Refreshes the UI before recording the new options with the tracker.
            UpdateState();

            // track
            _tracker.Track(Configuration.ToneViewOptions);
        }

        private void ToneMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            //we are interested only in case, when ToneMeasurementMode_1 or MultipleOptions changed
            if ((e).Value == AudNotificationID.ToneMeasurementMode_1  ||
                    (e).Value == AudNotificationID.MultipleOptions)
            {
                UI_OptionsChanged(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the general graphical appearance of the test modality.
        /// </summary>
        protected internal override void UpdateState()
        {
            // Reads the live device settings when connected and pushes them to the panel. It then
            // copies the view options and localization flags into the tone UI and refreshes the
            // view, finishing with the base update.
            IMeasurementSettings measurementSettingsNow = null;
            try
            {
                if (Service.Audiometer.Connected)
                {
                    Service.Audiometer.GetMeasurementSettings(out measurementSettingsNow);
                }
            }
            catch (Exception)
            {}

            if (measurementSettingsNow != null)
            {
                // Having settings but no panel helper is treated as an error and throws.
                if (_audiometerPanelToneProcess == null)
                {
                    throw new NullReferenceException("ToneProcess.UpdateState says: _audiometerPanelToneProcess is null");
                }

                _audiometerPanelToneProcess.CurrentSettings(measurementSettingsNow, Configuration);
            }

            if (_toneTestModalityUi != null)
            {
                _toneTestModalityUi.BinauralMode = EnumUtil.Bool2BinauralMode(Configuration.PluginConfiguration.LookPatientInTheEye);

                _toneTestModalityUi.SplitView = ToneViewOptions.SplitView;
                _toneTestModalityUi.MaskingAssistant = ToneViewOptions.MaskingAssistant;
                _toneTestModalityUi.FrequencyRange = ToneViewOptions.FrequencyRange;
                _toneTestModalityUi.ShowMaskingLevel = ToneViewOptions.ShowMaskingLevel;
                _toneTestModalityUi.UpdateOverlays(ToneViewOptions.OverlaySelection);
                _toneTestModalityUi.UpdateControl(Configuration);

                // BSA mode follows the localization setting only for devices that can be
                // controlled; otherwise it is forced off.
                if ((Service.Audiometer != null) && Service.Audiometer.DeviceCapabilities.CanBeControlled)
                {
                    _toneTestModalityUi.ToneView.BsaMode = Configuration.PluginConfiguration.Localization.EnableBSA;
                }
                else
                {
                    _toneTestModalityUi.ToneView.BsaMode = false;
                }

                _toneTestModalityUi.ToneView.UseMaskingThreshold = Configuration.PluginConfiguration.Localization.UseMaskingThreshold;

                // The shape cache is cleared before the view refresh, so the refresh does not
                // reuse cached shapes built with the old settings.
                ToneShape.ClearCache();
                _toneTestModalityUi.ToneTestModality.RefreshView();

                if (Service.Audiogram != null)
                {
                    _toneTestModalityUi.UpdateTMViews(Service.Audiogram);
                }
            }

            base.UpdateState();
        }

        protected override void UpdateOverlays()
        {
            // Needs the tone UI to exist; unlike UpdateState, there is no null check here.
            _toneTestModalityUi.UpdateOverlays(ToneViewOptions.OverlaySelection);
        }

        #region Command handling

        /// <summary>
        /// Commands that carry a non-null tag which is not a CPCommandDescriptor are resolved by
        /// name and executed here. Every other command event goes to the base class.
        /// </summary>
        protected override void Process_Command(object sender, EventArgs e)
        {
            if (e is CommandEventArgs)
            {
                var commandEvent = (CommandEventArgs)e;

                if (commandEvent.Tag != null && !(commandEvent.Tag is CPCommandDescriptor))
                {
                    // The name is resolved to a type and the command is built from the registered
                    // factories. A null result means nothing is executed.
                    var commandType = TypeFromName(commandEvent.CommandName);
                    var command = CreateCommand(commandType);

                    if (command is ICommandEx)
                    {
                        ((ICommandEx)command).Tag = commandEvent.Tag;
                    }

                    if (command != null)
                    {
                        // Command names containing TalkForwardSetPosition are cast to that type to
                        // pass the start position through before execution.
                        if (commandEvent.CommandName.Contains("TalkForwardSetPosition"))
                        {
                            ((TalkForwardSetPosition)command).TalkForwardStartPosition = commandEvent.TalkForwardStartPosition;
                        }
                        Execute(command);
                    }
                }
                else
                {
                    base.Process_Command(sender, e);
                }
            }
            else
            {
                base.Process_Command(sender, e);
            }
        }
        #endregion
        #endregion
    }
}
