/*
 * Shows tone thresholds and pediatric responses on audiogramGraph, and speech thresholds and
 * responses on sdtGraph. Both graphs are filtered by a pediatric condition (aided condition,
 * transducer group and routing) that the user picks in conditionSelector or that is taken from the
 * connected audiometer's current settings. UpdateView and the UpdateControl overloads feed data
 * in: UpdateSelection rebuilds the available conditions, then UpdateGraphs filters curves and
 * responses and hands them to the two graph updaters. Mouse presses on the graphs turn canvas
 * positions into new measurement settings for Audiometer. The context menus gather the symbols and
 * response clusters near the pointer when opened and carry out the chosen action when closed, so
 * each Closed handler depends on state left by the matching Opened handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UI.Pediatric;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    public partial class WPFPediatricView : WPFCommonView, IWPFView, IUpdateControl
    {
        /// <summary>
        /// Built in the constructor around audiogramGraph; besides drawing, its
        /// AudiogramSymbolCurves are what AudiogramContextMenu_Opened hit-tests against the
        /// pointer.
        /// </summary>
        readonly PediatricAudiogramGraphUpdater audGraphUpdater;
        /// <summary>
        /// Counterpart for sdtGraph; SdtContextMenu_Opened reads its AudiogramSymbolCurves.
        /// </summary>
        readonly PediatricSdtGraphUpdater sdtGraphUpdater;
        /// <summary>
        /// Stays null until the Loaded handler runs, so an UpdateControl(meas, deltaMeas) call
        /// before that assigns null as the graph's context menu even for a tone stimulus.
        /// </summary>
        AudiogramContextMenu audiogramContextMenu;
        SdtContextMenu sdtContextMenu;
        /// <summary>
        /// Lets Activate ignore repeated calls with the same value.
        /// </summary>
        private bool active = false;
        /// <summary>
        /// Channel flags are recomputed from the audiometer settings on every UpdateControl(meas,
        /// deltaMeas); the mouse handlers read them to decide which channel a click acts on. Each
        /// ...StimTone flag is true only when that channel is a stimulus and not in speech mode.
        /// </summary>
        private bool ch1Stim = true;
        private bool ch2Stim = true;
        private bool ch1InSpeechMode = false;
        private bool ch2InSpeechMode = false;
        private bool ch1StimTone = true;
        private bool ch2StimTone = true;
        /// <summary>
        /// Ensures VuMeterChanged is subscribed only once, on the first UpdateControl(meas,
        /// deltaMeas) that finds an Audiometer.
        /// </summary>
        private bool vuMeterEventsHandlerAttached;

        /// <summary>
        /// These three values are compared by updateShowCheckboxesForNewAudiogram to tell a
        /// different audiogram apart from a changed copy of the same one.
        /// </summary>
        private DateTime? lastAudiogramDateTime; // timestamp of last audiogram
        private int lastRespCount = 0;           // number of responses of last audiogram
        private int lastThresCount = 0;          // number of thresholds of last audiogram

        /// <summary>
        /// Only the player-panel command and the graph updaters are wired here; the remaining event
        /// subscriptions and both context menus wait for Loaded.
        /// </summary>
        public WPFPediatricView()
        {
            InitializeComponent();
            pediatricPlayerPanel.Command += pediatricPlayerPanel_Command;

            audGraphUpdater = new PediatricAudiogramGraphUpdater(audiogramGraph);
            sdtGraphUpdater = new PediatricSdtGraphUpdater(sdtGraph);

            // Initial sizes come from the global GeneralViewOptions; UpdateControl(config) later
            // replaces them with the configuration's value.
            audiogramGraph.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);
            sdtGraph.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);

            Loaded += WPFPediatricView_Loaded;
        }

        /// <summary>
        /// Readable values for the newData argument of UpdateSelectionAndGraphs: true rebuilds the
        /// condition list, false only refreshes checkbox states and redraws.
        /// </summary>
        private const bool MustUpdateSelection = true;
        private const bool DontUpdateSelection = false;
        private const bool IsNotNewlyAddedResponse = false;
        /// <summary>
        /// Returned by toValidShort_dB10 for unusable input; menu actions store nothing when the
        /// level comes back as this value.
        /// </summary>
        private const short NoAudValue = -32767;
        /// <summary>
        /// Registered without metadata, so the property reads false until it is set.
        /// </summary>
        private static readonly DependencyProperty ShowWarningProperty = DependencyProperty.Register("ShowWarning", typeof(bool), typeof(WPFPediatricView));
        public bool ShowWarning
        {
            get { return (bool)GetValue(ShowWarningProperty); }
            set { SetValue(ShowWarningProperty, value); }
        }

        /// <summary>
        /// Creates both context menus and attaches the keyboard, mouse, condition-selector and
        /// checkbox handlers. The graph handlers use Preview events so they run as the press is
        /// tunnelled down, before child elements of the graph handle it.
        /// </summary>
        private void WPFPediatricView_Loaded(object sender, RoutedEventArgs e)
        {
            audiogramContextMenu = new AudiogramContextMenu();
            sdtContextMenu = new SdtContextMenu();

            // The pediatric test modality is expected to implement IKeyEvents; its key events
            // deliver the Shift presses that switch the mouse cross between channels.
            IKeyEvents pediatricTmKeys = AudService.Instance.GetTestModality(TM.Pediatric) as IKeyEvents;
            pediatricTmKeys.KeyDownEvent += pediatricTmKeys_KeyDownEvent;
            pediatricTmKeys.KeyUpEvent += pediatricTmKeys_KeyUpEvent;

            // Left and right presses share one handler, so a right press also sends the clicked
            // frequency and level to the audiometer when the channel checks pass.
            audiogramGraph.PreviewMouseLeftButtonDown += audiogramGraph_MouseButtonDown;
            audiogramGraph.PreviewMouseRightButtonDown += audiogramGraph_MouseButtonDown;
            audiogramGraph.PreviewMouseDoubleClick += audiogramGraph_MouseDoubleClick;

            sdtGraph.PreviewMouseLeftButtonDown += sdtGraph_MouseLeftButtonDown;
            sdtGraph.PreviewMouseDoubleClick += sdtGraph_MouseDoubleClick;

            // Raised when the user picks a condition in the selector.
            conditionSelector.Show += conditionSelector_Show;

            // All three show/hide checkboxes share one handler, which enforces that responses and
            // audiogram are never hidden together.
            hideResponses.Click += showSymbols_Click;
            hideInactiveCurves.Click += showSymbols_Click;
            hideAudiogram.Click += showSymbols_Click;

            audiogramContextMenu.Opened += AudiogramContextMenu_Opened;
            audiogramContextMenu.Closed += AudiogramContextMenu_Closed;
            sdtContextMenu.Opened += SdtContextMenu_Opened;
            sdtContextMenu.Closed += SdtContextMenu_Closed;
        }

        /// <summary>
        /// If the click leaves both hideResponses and hideAudiogram checked, the clicked box is
        /// unchecked again and nothing is redrawn. Otherwise the graphs are redrawn with the new
        /// filter while the condition list is kept as it is.
        /// </summary>
        private void showSymbols_Click(object sender, RoutedEventArgs e)
        {
            var Show = sender as CheckBox;

            // Can't have both Responses and Audiogram hidden at once. 
            if ((hideResponses.IsChecked == true) && (hideAudiogram.IsChecked == true))
            {
                Show.IsChecked = false;
                return;
            }
            var audiogram = GetAudiogram();
            UpdateSelectionAndGraphs(audiogram, DontUpdateSelection);
        }

        /// <summary>
        /// Selection must be settled first, because UpdateGraphs filters through selectedCondition
        /// and the checkbox states that UpdateSelection may reset.
        /// </summary>
        private void UpdateSelectionAndGraphs(IAudioMeasurement audiogram, bool newData)
        {
            UpdateSelection(audiogram, newData);
            UpdateGraphs(audiogram);
        }

        private IAudioMeasurement GetAudiogram()
        {
            return AudService.Instance.Audiogram;
        }

        /// <summary>
        /// Runs only when the state actually changes. Activating with a connected audiometer pulls
        /// its current settings and runs the full UpdateControl so the graphs match the device.
        /// Deactivating only records the flag and leaves the markers as they are.
        /// </summary>
        public override void Activate(bool activate)
        {
            if (active == activate)
                return; // nothing to do
            active = activate;
            if (activate)
            {
                if (Audiometer.Connected)
                {
                    SetGraphStimMouseVisible(true);
                    Audiometer.GetMeasurementSettings(out IMeasurementSettings meas);
                    // The delta argument is the same settings object cast to
                    // IDeltaMeasurementSettings, which is null when it does not implement that
                    // interface.
                    UpdateControl(meas, meas as IDeltaMeasurementSettings);
                }
                else
                {
                    SetGraphStimMouseVisible(false);
                }
            }
        }

        /// <summary>
        /// One flag drives the stimulus markers and the mouse cross on both graphs.
        /// </summary>
        private void SetGraphStimMouseVisible(bool visible)
        {
            audiogramGraph.StimulusMarkersVisible = audiogramGraph.MouseCrossVisible = sdtGraph.StimulusMarkersVisible = sdtGraph.MouseCrossVisible = visible;
        }

        /// <summary>
        /// Attached lazily in UpdateControl(meas, deltaMeas); it forwards both channel levels to
        /// the player panel.
        /// </summary>
        void Audiometer_VuMeterChanged(object sender, VUMeterChangedEventArgs e)
        {
            pediatricPlayerPanel.VuMeterLevel1 = e.dBCh1;
            pediatricPlayerPanel.VuMeterLevel2 = e.dBCh2;
        }

        /// <summary>
        /// Player-panel commands go into the same OnCommandRequest pipeline that OnCommand and the
        /// frequency arrows use.
        /// </summary>
        private void pediatricPlayerPanel_Command(object sender, EventArgs<CPCommandDescriptor> e)
        {
            OnCommandRequest(e);
        }

        /// <summary>
        /// This view never blocks the end of editing.
        /// </summary>
        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Allowed;
        }

        /// <summary>
        /// Rebuilt by UpdateSelection only when newData is true. While selectedCondition is null,
        /// every DoesA... check returns false, so responses are hidden and thresholds show only
        /// when hideInactiveCurves is unchecked.
        /// </summary>
        List<PediatricCondition> availableConditions = new List<PediatricCondition>();
        PediatricCondition selectedCondition = null;

        /// <summary>
        /// Filled by the context-menu Opened handlers and read by the matching Closed handlers to
        /// know which response cluster the pointer was on.
        /// </summary>
        PediatricAudiogramResponseCluster selectedAudiogramResponseCluster = null;
        PediatricSpeechResponseCluster selectedSpeechResponseCluster = null;
        UiPediatricResponse selectedUiPediatricResponse = null;

        /// <summary>
        /// External updates always come with new data, so the condition list is rebuilt.
        /// </summary>
        public override void UpdateView(IAudioMeasurement audiogram)
        {
            UpdateSelectionAndGraphs(audiogram, MustUpdateSelection);
        }

        /// <summary>
        /// Strict match: aided condition and routing must be identical and the transducers only
        /// need to be in the same group. UpdateControl uses it to decide whether the selection has
        /// really changed.
        /// </summary>
        private static bool DoesAEqualB(PediatricCondition a, PediatricCondition b)
        {
            if (a == null || b == null)
                return false;

            bool correctAidedCondition = a.AidedCondition == b.AidedCondition;
            bool correctRouting = a.Routing == b.Routing;

            bool correctTransducerGroup =
                EnumUtil.GetTransducerGroupFrom(a.Transducer) ==
                EnumUtil.GetTransducerGroupFrom(b.Transducer);

            return correctAidedCondition && correctTransducerGroup && correctRouting;
        }

        /// <summary>
        /// Asymmetric: b with NoneOrSoundField routing is included by an a with any routing, but
        /// not the reverse. Example: a Ipsilateral, b NoneOrSoundField gives true, while a
        /// NoneOrSoundField, b Ipsilateral gives false.
        /// </summary>
        private static bool DoesAIncludeB(PediatricCondition a, PediatricCondition b)
        {
            if (a == null || b == null)
                return false;

            bool correctAidedCondition = a.AidedCondition == b.AidedCondition;
            bool correctRouting = a.Routing == b.Routing || b.Routing == RoutingSelection.NoneOrSoundField;
            bool correctTransducerGroup =
                EnumUtil.GetTransducerGroupFrom(a.Transducer) ==
                EnumUtil.GetTransducerGroupFrom(b.Transducer);

            return correctAidedCondition && correctTransducerGroup && correctRouting;
        }

        /// <summary>
        /// Symmetric in routing: NoneOrSoundField on either side matches any routing, so a
        /// sound-field selection shows both ipsilateral and contralateral data and vice versa.
        /// </summary>
        private static bool DoesAShowB(PediatricCondition a, PediatricCondition b)
        {
            if (a == null || b == null)
                return false;

            bool correctAidedCondition = a.AidedCondition == b.AidedCondition;
            bool correctRouting = a.Routing == b.Routing || b.Routing == RoutingSelection.NoneOrSoundField ||
                a.Routing == RoutingSelection.NoneOrSoundField;

            bool correctTransducerGroup =
                EnumUtil.GetTransducerGroupFrom(a.Transducer) ==
                EnumUtil.GetTransducerGroupFrom(b.Transducer);

            return correctAidedCondition && correctTransducerGroup && correctRouting;
        }

        /// <summary>
        /// A checkbox entry counts as selected when it includes the current selection, so a
        /// sound-field selection marks every entry that differs only in routing.
        /// </summary>
        bool IsConditionSelected(PediatricCondition a)
        {
            return DoesAIncludeB(a, selectedCondition);
        }

        bool IsConditionShown(PediatricCondition b)
        {
            return DoesAShowB(selectedCondition, b);
        }

        protected void OnCommand(CPCommandID commandId, object argument, VirtualChannel channel)
        {
            OnCommandRequest(new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(commandId,argument, channel)));
        }

        /// <summary>
        /// Stores the pick and, when connected, sends the audiometer only the parts that differ:
        /// aided condition, routing and transducer group are each compared and each sent as its own
        /// Channel2 command. The audiometer's reply later reaches UpdateControl(meas, deltaMeas),
        /// which replaces selectedCondition if the resulting device state does not equal it.
        /// </summary>
        void conditionSelector_Show(PediatricCondition b)
        {
            selectedCondition = b;

            if (Audiometer.Connected)
            {
                Audiometer.GetMeasurementSettings(out IMeasurementSettings meas);
                PediatricCondition audiometerSelection = PediatricConditionFrom(meas.MeasCond);

                if (audiometerSelection.AidedCondition != b.AidedCondition)
                {
                    OnCommand(CPCommandID.AidedCondition, b.AidedCondition, VirtualChannel.Channel2);
                }

                if (audiometerSelection.Routing != b.Routing)
                {
                    OnCommand(CPCommandID.Routing, b.Routing, VirtualChannel.Channel2);
                }

                if (EnumUtil.GetTransducerGroupFrom(audiometerSelection.Transducer) !=
                    EnumUtil.GetTransducerGroupFrom(b.Transducer))
                {
                    OnCommand(CPCommandID.AudioTransducer, b.Transducer, VirtualChannel.Channel2);
                }
            }

            // The condition list is not rebuilt here; only the checked states follow the new
            // selection.
            conditionSelector.UpdateResponseStatus(IsConditionSelected);

            UpdateSelectionAndGraphs(GetAudiogram(), DontUpdateSelection);
        }

        /// <summary>
        /// hideResponses overrides everything; otherwise a response shows only when its condition
        /// matches the selection under DoesAShowB.
        /// </summary>
        bool IsReponseShown(PediatricCondition b)
        {
            if( hideResponses.IsChecked == true)
                return false;
            return IsConditionShown(b);
        }

        /// <summary>
        /// hideAudiogram wins first. With hideInactiveCurves unchecked every threshold curve shows
        /// regardless of condition, and only when it is checked are curves filtered by the
        /// selection.
        /// </summary>
        bool IsThresholdShown(PediatricCondition b)
        {
            if( hideAudiogram.IsChecked == true)
                return false;
            if (hideInactiveCurves.IsChecked == false)
                return true; // Always Show

            return IsConditionShown(b);
        }

        void UpdateGraphs(IAudioMeasurement audiogram)
        {
            // Where is deferred, so the predicates and the checkbox states they read are evaluated
            // when the updater enumerates the sequence.
            var visibleThresholds = audiogram.Tone.AudiogramList.Where(toneAudiogram => IsThresholdShown(PediatricConditionFrom(toneAudiogram.MeasCond)));
            var visibleResponses = 
                audiogram.PediatricResponseData.GetSortedAudiogramClusters( response => IsReponseShown(response) );
            audGraphUpdater.Update(visibleThresholds, visibleResponses);

            var visibleSpeechThresholds = audiogram.Speech.SpeechMeasurements.Where(speechMeas => IsThresholdShown(PediatricConditionFrom(speechMeas.MeasCond)));
            var visibleSpeechResponses =
                audiogram.PediatricResponseData.GetSortedSpeechResponses(response => IsReponseShown(response));
            sdtGraphUpdater.Update(visibleSpeechThresholds, visibleSpeechResponses);
            // The speech graph gets its menu only for editable audiograms; the audiogram graph's
            // menu is set in UpdateControl(meas, deltaMeas) instead.
            sdtGraph.ContextMenu = audiogram.Editable ? sdtContextMenu : null;
        }

        /// <summary>
        /// Adds each condition through MakeListIncludeCondition, so duplicates and sound-field
        /// entries are folded in.
        /// </summary>
        private void AddAvailableConditions(IEnumerable<PediatricCondition> conditions)
        { 
            foreach (var c in conditions)
                MakeListIncludeCondition(availableConditions, c);
        }

        /// <summary>
        /// A NoneOrSoundField condition is split into a Contralateral and an Ipsilateral entry, so
        /// the list never holds sound-field routing; each copy recurses once and stops because its
        /// routing is no longer NoneOrSoundField. Any other condition is added only if no existing
        /// entry already includes it. Example: adding aided/headphone/Ipsilateral twice leaves one
        /// entry.
        /// </summary>
        private static void MakeListIncludeCondition(List<PediatricCondition> list, PediatricCondition b)
        {
            if (b.Routing == RoutingSelection.NoneOrSoundField)
            {
                MakeListIncludeCondition(list, new PediatricCondition(b) { Routing = RoutingSelection.Contralateral });
                MakeListIncludeCondition(list, new PediatricCondition(b) { Routing = RoutingSelection.Ipsilateral });
                return;
            }

            foreach (var a in list)
                if (DoesAIncludeB(a, b))
                    return;

            list.Add(b);
        }

        /// <summary>
        /// Fixes the routing order used for sorting: Ipsilateral, then Contralateral, then
        /// NoneOrSoundField; any other value throws.
        /// </summary>
        private int RoutingToInt(RoutingSelection routing)
        {
            switch(routing)
            {
                case RoutingSelection.Ipsilateral: return 0;
                case RoutingSelection.Contralateral: return 1;
                case RoutingSelection.NoneOrSoundField: return 2;
            }
            throw new ArgumentNullException("RoutingToInt says unknown RoutingSelection: " + routing);
        }

        /// <summary>
        /// Orders conditions by aided condition, then by the exact transducer value (not its
        /// group), then by RoutingToInt.
        /// </summary>
        private int PediatricConditionSorter(PediatricCondition a, PediatricCondition b)
        {
            int cmp;

            cmp = a.AidedCondition.CompareTo(b.AidedCondition);
            if (cmp != 0)
                return cmp;

            cmp = a.Transducer.CompareTo(b.Transducer);
            if (cmp != 0)
                return cmp;

            cmp = RoutingToInt(a.Routing).CompareTo(RoutingToInt(b.Routing));
            if (cmp != 0)
                return cmp;

            return 0;
        }

        private void updateShowCheckboxesForNewAudiogram(IAudioMeasurement audiogram)
        {
            // The threshold count is the total number of points on all tone curves plus the number
            // of speech measurements; the response count covers both audiogram and speech
            // responses. These locals shadow the fields, which are reached through this.
            int lastThresCount = audiogram.Tone.AudiogramList.Select(ta => ta.Curve.Count).Sum();
            lastThresCount += audiogram.Speech.SpeechMeasurements.Count();
            int lastRespCount = audiogram.PediatricResponseData.AudiogramResponses.Count()
                        + audiogram.PediatricResponseData.SpeechResponses.Count();

            // An audiogram is identified by its ActionId timestamp; the first call, or any
            // different timestamp, clears all three hide checkboxes.
            if (!this.lastAudiogramDateTime.HasValue ||
                !this.lastAudiogramDateTime.Value.Equals(audiogram.ActionData.ActionId.DateTime))
            {
                // new audiogram
                hideAudiogram.IsChecked = false;
                hideResponses.IsChecked = false;
                hideInactiveCurves.IsChecked = false;
            }
            else
            {
                // same audiogram               
                if (hideAudiogram.IsChecked == true)
                {
                    // the user wants to hide audiogram symbols
                    // but to prevent a all-hidden situation we also check the responses
                    if (lastThresCount != this.lastThresCount || lastRespCount == this.lastRespCount)
                    {
                        hideAudiogram.IsChecked = false;
                    }
                }
                if (hideResponses.IsChecked == true && lastRespCount != this.lastRespCount)
                {
                    // the number of responses changed so show the user the updated audiogram
                    // by forcing visibility of the response symbols on
                    hideResponses.IsChecked = false;
                }
            }
            // Stored for the comparison on the next rebuild.
            this.lastAudiogramDateTime = audiogram.ActionData.ActionId.DateTime;
            this.lastRespCount = lastRespCount;
            this.lastThresCount = lastThresCount;
        }

        /// <summary>
        /// Update selection with new audiogram data
        /// </summary>
        void UpdateSelection(IAudioMeasurement audiogram, bool newData)
        {
            // With newData, rebuilds the condition list, picks a selection, sorts and repopulates
            // the selector, then updates the hide checkboxes; otherwise only the checked states
            // are refreshed.
            PediatricResponseData data = audiogram.PediatricResponseData;
            if (newData)
            {
                // Update selection list
                availableConditions.Clear();

                // Responses are added before measured curves; because duplicates are skipped, the
                // first entry of the still-unsorted list comes from the audiogram responses
                // whenever there are any.
                AddAvailableConditions(data.AudiogramResponses);
                AddAvailableConditions(data.SpeechResponses);
                AddAvailableConditions(audiogram.Tone.AudiogramList.Select(a => PediatricConditionFrom(a.MeasCond)));
                AddAvailableConditions(audiogram.Speech.SpeechMeasurements.Select(a => PediatricConditionFrom(a.MeasCond)));

                // Reset selected condition
                selectedCondition = null;
                // A connected audiometer's current condition wins. Otherwise the fallback is the
                // first entry taken before sorting, so it follows insertion order rather than sort
                // order.
                if (Audiometer.Connected && activeCondition != null)
                    selectedCondition = activeCondition;
                else if (availableConditions.Count > 0)
                    selectedCondition = availableConditions[0];

                // Sort checkboxes 
                availableConditions.Sort(PediatricConditionSorter);

                // The selector receives the sorted list and a predicate for each entry's checked
                // state.
                conditionSelector.UpdateResponses(availableConditions, IsConditionSelected);

                updateShowCheckboxesForNewAudiogram(audiogram);
            }
            else
            {
                conditionSelector.UpdateResponseStatus(IsConditionSelected);
            }
        }

        /// <summary>
        /// The base handler runs first. The frequency arrows, labels and stimulus markers need both
        /// a connected audiometer and the functional-audiometry feature reported as enabled.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);

            // A null result is shown as "not supported" and false as "not licensed", but only
            // while an audiometer is connected.
            bool? enabled = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(BriteMex.License.ControledFeatures.FunctionalAudiometry);

            bool isLicensed = Audiometer.Connected && enabled.HasValue && enabled.Value;
            arrowL.Visibility =
            arrowR.Visibility =
            LabelHz.Visibility =
            LabelFrequency.Visibility = isLicensed ? Visibility.Visible : Visibility.Collapsed;
            
            SetGraphStimMouseVisible(isLicensed);

            // All three notice labels are collapsed first and at most one is shown again;
            // LabelNoManualEntry is only ever collapsed here.
            LabelNotSupported.Visibility =
            LabelNoManualEntry.Visibility =
            LabelNotLicensed.Visibility = Visibility.Collapsed;

            if (Audiometer.Connected)
            {
                if (enabled == null)
                    LabelNotSupported.Visibility = Visibility.Visible;
                else if (enabled.Value == false)
                    LabelNotLicensed.Visibility = Visibility.Visible;
            }

            pediatricPlayerPanel.UpdateControl(config);

            // The speech graph is hidden entirely when the configuration disables it.
            this.sdtGraph.Visibility = config.PluginConfiguration.PediatricConfiguration.EnableSdt ? Visibility.Visible : Visibility.Collapsed;

            Doublelist valueRect = this.audiogramGraph.ValueRect;
            // Element 2 of ValueRect depends on Enable6kHz. The list is written back through the
            // property setter, and the graphs are redrawn without rebuilding the condition list,
            // only when the value actually changes.
            int valuerect4 = config.PluginConfiguration.PediatricConfiguration.Enable6kHz ? 7000 : 4800;
            if (valueRect[2] != valuerect4)
            {
                valueRect[2] = valuerect4;
                this.audiogramGraph.ValueRect = valueRect;
                this.UpdateSelectionAndGraphs(GetAudiogram(), IsNotNewlyAddedResponse);
            }

            // Replaces the sizes set in the constructor with the configured relative size, then
            // refreshes both graphs.
            audiogramGraph.SymbolSize = CalcAbsoluteSymbolSize(config.GeneralViewOptions.RelativeSymbolSize);
            audiogramGraph.Refresh();

            sdtGraph.SymbolSize = CalcAbsoluteSymbolSize(config.GeneralViewOptions.RelativeSymbolSize);
            sdtGraph.Refresh();

            
        }

        /// <summary>
        /// Multiplies the fixed factor, ShapeSettings.Default.SymbolSizeCombined and the relative
        /// size; doubling relativeSymbolSize doubles the result.
        /// </summary>
        private double CalcAbsoluteSymbolSize(double relativeSymbolSize)
        {
            double pixelsPerCm = 0.015;  
            return pixelsPerCm * ShapeSettings.Default.SymbolSizeCombined  * relativeSymbolSize;
        }

        /// <summary>
        /// The aided condition comes from Condition1 and the transducer from the stimulus output,
        /// so a condition describes the stimulus side of the measurement.
        /// </summary>
        private PediatricCondition PediatricConditionFrom(IMeasCond measCond)
        {
            return new PediatricCondition
            {
                Routing = MeasCondHelper.GetRoutingSelection(measCond),
                AidedCondition = EnumUtil.AidedConditionFromTHICondition(measCond.Condition1),
                Transducer = EnumUtil.GetTransducer(
                    MeasCondHelper.GetStimulusOutput(measCond))
            };
        }

        /// <summary>
        /// Condition currently set on the audiometer, written by UpdateControl(meas, deltaMeas);
        /// null until that first runs, which makes UpdateSelection fall back to the first available
        /// condition.
        /// </summary>
        PediatricCondition activeCondition = null;
        /// <summary>
        /// Recomputes channel flags and the active condition from the device settings, moves the
        /// selection when it no longer matches, and updates both graphs' stimulus symbols before
        /// passing the settings to the player panel and the base class.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            if (Audiometer != null && !vuMeterEventsHandlerAttached)
            {
                Audiometer.VuMeterChanged += Audiometer_VuMeterChanged;
                vuMeterEventsHandlerAttached = true;
            }

            LabelFrequency.Content = meas.TonePoint.Freq1.ToString();

            // Unlike channel 2, the channel 1 stimulus check also takes the channel 1 intensity
            // into account.
            ch1Stim = MeasCondHelper.IsChannel1StimulusSignal(meas.MeasCond, meas.TonePoint.Intensity1);
            ch2Stim = MeasCondHelper.IsChannel2StimulusSignal(meas.MeasCond);
            ch1InSpeechMode = meas.MeasCond.SignalType1 == TSignalType.Speech;
            ch2InSpeechMode = meas.MeasCond.SignalType2 == TSignalType.Speech;
            ch1StimTone = ch1Stim && !ch1InSpeechMode;
            ch2StimTone = ch2Stim && !ch2InSpeechMode;

            // The audiogram menu is offered only while channel 1 carries a tone stimulus.
            audiogramGraph.ContextMenu = ch1StimTone ? audiogramContextMenu : null;

            // Reset to true on every call, so the channel 2 override below lasts only while its
            // condition holds.
            PediatricResponseDataHandler.Instance.UseStimulusRouting = true;
            PediatricCondition audiometerSelection = PediatricConditionFrom(meas.MeasCond);
            // When both channels are stimuli and the user last changed the non-stimulus channel,
            // the active condition takes channel 2's routing and transducer and stimulus routing
            // is turned off for response handling. Example: stimulus on channel 1, last edit on
            // channel 2, so channel 2's output decides the condition.
            if (ch1Stim && ch2Stim)
            {
                RoutingSelection ch2Routing = MeasCondHelper.GetRoutingSelection(meas.MeasCond.SignalOutput2);
                if (meas.LastModifiedChannel != MeasCondHelper.GetStimulusChannel(meas.MeasCond))
                {
                    PediatricResponseDataHandler.Instance.UseStimulusRouting = false;
                    audiometerSelection.Routing = ch2Routing;
                    audiometerSelection.Transducer = EnumUtil.GetTransducer(meas.MeasCond.SignalOutput2);
                }
            }
            activeCondition = audiometerSelection;
                
            // Equality is by DoesAEqualB, so an unchanged device condition keeps the user's
            // current selection and avoids a redraw.
            if (!DoesAEqualB(selectedCondition, activeCondition))
            {
                selectedCondition = activeCondition;
                UpdateSelectionAndGraphs(GetAudiogram(), DontUpdateSelection);
            }
            // The audiogram graph shows tone stimulus symbols and the speech graph shows speech
            // ones, so each channel's symbol appears on exactly one of them; Shift moves the
            // audiogram cross to channel 2 only while that channel is a tone.
            audiogramGraph.StimulusCh1SymbolVisible = !ch1InSpeechMode;
            audiogramGraph.StimulusCh2SymbolVisible = !ch2InSpeechMode;
            audiogramGraph.MouseCrossUseCh2WhenShift = ch2Stim && !ch2InSpeechMode;
            this.audiogramGraph.UpdateStimulusSymbol(meas, deltaMeas);

            sdtGraph.StimulusCh1SymbolVisible = ch1InSpeechMode;
            sdtGraph.StimulusCh2SymbolVisible = ch2InSpeechMode;
            sdtGraph.MouseCrossUseCh2WhenShift = ch2InSpeechMode;
            this.sdtGraph.UpdateStimulusSymbol(meas, deltaMeas);

            pediatricPlayerPanel.UpdateControl(meas, deltaMeas);
            // The base class receives the settings last, after both graphs and the panel are
            // updated.
            base.UpdateControl(meas, deltaMeas);
        }

        public void UpdateSoundStatus(SoundStatusEventArgs status)
        {
            pediatricPlayerPanel.UpdateSoundStatus(status);
        }

        /// <summary>
        /// Either Shift key counts.
        /// </summary>
        private bool IsShiftDown
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftShift) ||
                    Keyboard.IsKeyDown(Key.RightShift);
            }
        }

        public override void SetStimulusDescription(string description)
        {
            pediatricPlayerPanel.SetStimulusDescription(description);
        }

        #region User Events

        /// <summary>
        /// Channel 2 is used when it carries a tone and either Shift is held or channel 1 is not a
        /// tone; otherwise channel 1. Example: both tones with no Shift uses channel 1; channel 1
        /// in speech and channel 2 a tone uses channel 2. Nothing happens unless that channel is a
        /// tone and the device is connected and controllable.
        /// </summary>
        void audiogramGraph_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool doMitSkil2 = ch2StimTone && (IsShiftDown || !ch1StimTone);
            if (!(doMitSkil2 ? ch2StimTone : ch1StimTone) || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
            {
                return;
            }

            Audiometer.GetMeasurementSettings(out IMeasurementSettings meas);

            Point mousePos = Mouse.GetPosition(audiogramGraph);
            // Adding 0.5 before the cast rounds positive values: 1000.6 becomes 1001. The level
            // from the Y axis is scaled by 10 before being snapped by FindNearestValidLevel_cB.
            short frequency = (short) (audiogramGraph.PrimaryTransformer.Canvas2_P1(mousePos.X) + 0.5);
            double level_dB = audiogramGraph.PrimaryTransformer.Canvas2_P2(mousePos.Y) * 10;

            MeasurementSettings newSettings = new MeasurementSettings
            {
                TonePoint = {
                    Freq1 = meas.FindNearestValidFrequency(frequency)
                }
            };
            // Both channels get the snapped frequency; only the chosen channel's intensity is set.
            newSettings.TonePoint.Freq2 = newSettings.TonePoint.Freq1;

            if (doMitSkil2)
            {
                newSettings.TonePoint.Intensity2 = meas.FindNearestValidLevel_cB(level_dB);
            }
            else
            {
                newSettings.TonePoint.Intensity1 = meas.FindNearestValidLevel_cB(level_dB);
            }
            Audiometer.SetMeasurementSettings(newSettings);
        }

        /// <summary>
        /// A double click sends a delete command for the chosen channel, with the same channel
        /// choice and checks as a single click but requiring CanStoreToneData.
        /// </summary>
        void audiogramGraph_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool doMitSkil2 = ch2StimTone && (IsShiftDown || !ch1StimTone);
            if (!(doMitSkil2 ? ch2StimTone : ch1StimTone) || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanStoreToneData)
            {
                return;
            }

            Audiometer.GetMeasurementSettings(out IMeasurementSettings meas);

            CPCommandDescriptor delete = new CPCommandDescriptor
            (
                doMitSkil2 ? CPCommandID.DeletePatOfCh2 : CPCommandID.DeletePatOfCh1,
                TPointStatus.ValidResponse,
                null
            );
            OnCommandRequest(new EventArgs<CPCommandDescriptor>(delete));
        }

        /// <summary>
        /// The channel is chosen as on the audiogram graph but by speech mode; StoreSdt receives
        /// whether channel 2 is used.
        /// </summary>
        void sdtGraph_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool doMitSkil2 = ch2InSpeechMode && (IsShiftDown || !ch1InSpeechMode);
            if (!(doMitSkil2 ? ch2InSpeechMode : ch1InSpeechMode))
            {
                return;
            }

            SpeechDataHandler.Instance.StoreSdt(doMitSkil2, true, false, true);
        }

        /// <summary>
        /// Only the level comes from the pointer. It is written to both the speech point and the
        /// tone point of the chosen channel so either signal type picks it up.
        /// </summary>
        void sdtGraph_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool doMitSkil2 = ch2InSpeechMode && (IsShiftDown || !ch1InSpeechMode);
            if (!(doMitSkil2 ? ch2InSpeechMode : ch1InSpeechMode) || !Audiometer.Connected || !Audiometer.DeviceCapabilities.CanBeControlled)
            {
                return;
            }

            Audiometer.GetMeasurementSettings(out IMeasurementSettings meas);

            Point mousePos = Mouse.GetPosition(sdtGraph);
            double level_dB = sdtGraph.PrimaryTransformer.Canvas2_P2(mousePos.Y) * 10;

            MeasurementSettings newSettings = new MeasurementSettings();

            if (doMitSkil2)
            {
                newSettings.SpeechPoint.Intensity2 = meas.FindNearestValidLevel_cB(level_dB);
                newSettings.TonePoint.Intensity2 = newSettings.SpeechPoint.Intensity2;
            }
            else
            {
                newSettings.SpeechPoint.Intensity1 = meas.FindNearestValidLevel_cB(level_dB);
                newSettings.TonePoint.Intensity1 = newSettings.SpeechPoint.Intensity1;
            }
            Audiometer.SetMeasurementSettings(newSettings);
        }

        /// <summary>
        /// Pressing or releasing Shift refreshes the mouse cross on both graphs so it switches to
        /// the channel Shift now selects.
        /// </summary>
        void pediatricTmKeys_KeyUpEvent(ExtKeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
            {
                audiogramGraph.MouseUpdate(true);
                sdtGraph.MouseUpdate(true);
            }
        }

        void pediatricTmKeys_KeyDownEvent(ExtKeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey)
            {
                audiogramGraph.MouseUpdate(true);
                sdtGraph.MouseUpdate(true);
            }
        }

        /// <summary>
        /// The arrows step the frequency through a FrequencyChange command rather than changing the
        /// settings directly.
        /// </summary>
        private void arrowR_Click(object sender, RoutedEventArgs e)
        {
            ChangeFrequency(MeasurementSettingsChange.Freq1Increment);
        }

        private void arrowL_Click(object sender, RoutedEventArgs e)
        {
            ChangeFrequency(MeasurementSettingsChange.Freq1Decrement);
        }

        /// <summary>
        /// Failures while sending the command are shown in a dialog instead of propagating to the
        /// click handler.
        /// </summary>
        private void ChangeFrequency(MeasurementSettingsChange change)
        {
            try
            {
                OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.FrequencyChange, change, null)));
            }
            catch (Exception err)
            {
                ExceptionHandler.ShowExceptionDialog(err, false);
            }
        }

        #endregion

        /// <summary>
        /// Gives keyboard focus to the graph whose menu is opening.
        /// </summary>
        private void audiogramGraph_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
                Keyboard.Focus(element);
        }

        /// <summary>
        /// Collects every tone symbol near the pointer together with its curve's measurement
        /// condition. When connected, the symbol whose condition equals the current device
        /// condition is preselected; if none does, a symbol for the current settings is inserted at
        /// the front and selected. Without a connection the first symbol, or -1 for none, is
        /// selected.
        /// </summary>
        void AudiogramContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            MouseRangeChecker mouse = new MouseRangeChecker(audiogramGraph);
            AudiogramContextMenu menu = sender as AudiogramContextMenu;
            menu.ClearSymbols();

            List<IMeasCond> thrMeasConds = new List<IMeasCond>();


            foreach (AudiogramSymbolCurve curve in audGraphUpdater.AudiogramSymbolCurves)
            {
                foreach (var tonePoint in curve.TonePoints)
                    if (mouse.IsWithinRange(tonePoint.Item1))
                    {
                        menu.AddSymbol(new Tuple<WpfSymbolPoint, ITonePoint, IMeasCond>(tonePoint.Item1, tonePoint.Item2, curve.MeasCond));
                        thrMeasConds.Add(curve.MeasCond);
                    }
            }

            if (Audiometer.Connected)
            {
                IMeasurementSettings currentSettings = Audiometer.GetMeasurementSettings();
                IMeasCond currentCond = currentSettings.MeasCond;

                // Contains and IndexOf rely on the equality of the IMeasCond implementation; the
                // first matching symbol is chosen.
                if (thrMeasConds.Contains(currentCond))
                {
                    menu.SymbolSelectedIndex = thrMeasConds.IndexOf(currentCond);
                }
                else
                {
                    TonePoint toOffer = new TonePoint(currentSettings.TonePoint);
                    if (!MeasCondHelper.IsChannelOn(currentSettings, Channel.Channel2))
                        toOffer.Intensity2 = -32767;
                    
                    WpfSymbolPoint wpfTonePoint = WpfUtil.GetWpfSymbolPoint(currentCond, toOffer);
                    menu.InsertNewSymbol(new Tuple<WpfSymbolPoint, ITonePoint, IMeasCond>(wpfTonePoint, toOffer, currentCond));
                    menu.SymbolSelectedIndex = 0;
                }
            }
            else
            {
                menu.SymbolSelectedIndex = thrMeasConds.Count > 0 ? 0 : -1;
            }

           
            // Cleared first so an earlier hit is not reused; the first response panel whose canvas
            // rectangle contains the pointer wins and enables the response items.
            selectedAudiogramResponseCluster = null;
            selectedUiPediatricResponse = null;
            foreach (var response in audiogramGraph.UiResponseDataSeries)
            {
                PediatricResponseTwoLinePanel responseTwoLinePanel = response.Panel;
                Point leftTop = new Point(Canvas.GetLeft(responseTwoLinePanel), Canvas.GetTop(responseTwoLinePanel));
                Point rightBottom = new Point(Canvas.GetRight(responseTwoLinePanel), Canvas.GetBottom(responseTwoLinePanel));
                Rect uiResposeRect = new Rect(leftTop, rightBottom);
                if (mouse.IsWithinRange(uiResposeRect))
                {
                    selectedAudiogramResponseCluster = response.DataRef as PediatricAudiogramResponseCluster;
                    selectedUiPediatricResponse = response;
                    break;
                }
            }
            menu.EnableResponseMenuItems = (selectedAudiogramResponseCluster != null);
            if (selectedUiPediatricResponse != null)
            {
                menu.AddPediatricResponse(selectedUiPediatricResponse);
            }
        }

        /// <summary>
        /// Carries out the action chosen in the menu. Point and curve operations go to the
        /// audiometer and need CanStoreToneData; response deletes use the cluster recorded by the
        /// Opened handler.
        /// </summary>
        void AudiogramContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            AudiogramContextMenu menu = sender as AudiogramContextMenu;

            switch (menu.Action)
            {
                default:
                    break;

                case AudiogramContextMenu.MenuAction.DeletePoint:
                    if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanStoreToneData)
                    {
                        MeasurementSettings toDeleteSettings = new MeasurementSettings(new MeasCond(menu.MeasCond), new TonePoint(menu.TonePoint));                        
                        Audiometer.DeleteData(toDeleteSettings);
                    }
                    break;

                case AudiogramContextMenu.MenuAction.DeleteCurve:
                    if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanStoreToneData)
                    {
                        MeasurementSettings toDeleteSettings = new MeasurementSettings(new MeasCond(menu.MeasCond), new TonePoint(menu.TonePoint));
                        Audiometer.DeleteCurve(toDeleteSettings);
                    }
                    break;

                case AudiogramContextMenu.MenuAction.DeleteResponseCluster:
                    PediatricResponseDataHandler.Instance.DeleteResponseCluster(selectedAudiogramResponseCluster);
                    break;

                case AudiogramContextMenu.MenuAction.DeleteLastResponse:
                    PediatricResponseDataHandler.Instance.DeleteLastResponse(selectedAudiogramResponseCluster);
                    break;

                case AudiogramContextMenu.MenuAction.DeleteSpecificResponse:
                    // The menu supplies an index into the recorded cluster's Responses list.
                    PediatricResponseDataHandler.Instance.DeleteResponse(selectedAudiogramResponseCluster.Responses[menu.DeleteSpecificResponseIndex]);
                    break;

                case AudiogramContextMenu.MenuAction.InsertNoResponse:
                case AudiogramContextMenu.MenuAction.InsertResponseAtLimit:
                    if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanStoreToneData)
                    {
                        MeasurementSettings newSettings = new MeasurementSettings(Audiometer.GetMeasurementSettings());
                        TonePoint tonePoint = newSettings.TonePoint;
                        // Starts from a copy of the current device settings; only status, level
                        // and masking come from the menu. Example: Level_dB 35 stores 350, while
                        // 130 yields NoAudValue and nothing is stored. A masking value out of
                        // range still stores, with Intensity2 set to NoAudValue.
                        tonePoint.Status = menu.Action == AudiogramContextMenu.MenuAction.InsertNoResponse ? TPointStatus.NoResponseDone : TPointStatus.Limit;
                        tonePoint.Intensity1 = toValidShort_dB10(menu.Level_dB);
                        tonePoint.Intensity2 = toValidShort_dB10(menu.Masking_dB);
                        MeasurementSettings.CorrectFreqAndLevel(newSettings);
                        if (tonePoint.Intensity1 != NoAudValue)
                            Audiometer.StoreData(newSettings.MeasCond, tonePoint, null);
                    }
                    break;

                case AudiogramContextMenu.MenuAction.LevelChanged:
                    if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanStoreToneData)
                    {
                        // Edits the point chosen in the menu with the menu's measurement
                        // condition, keeping the current speech point, then corrects frequency and
                        // level before storing.
                        TonePoint tonePoint = new TonePoint(menu.TonePoint);
                        tonePoint.Intensity1 = toValidShort_dB10(menu.Level_dB);
                        tonePoint.Intensity2 = toValidShort_dB10(menu.Masking_dB);
                        if (tonePoint.Intensity1 != NoAudValue)
                        {
                            IMeasurementSettings currentSettings = Audiometer.GetMeasurementSettings();
                            MeasurementSettings newSettings = new MeasurementSettings(currentSettings, menu.MeasCond, tonePoint, currentSettings.SpeechPoint);
                            MeasurementSettings.CorrectFreqAndLevel(newSettings);
                            Audiometer.StoreData(newSettings.MeasCond, newSettings.TonePoint, null, null, null, null);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Like the audiogram menu, but the pointer range check is vertical only. The preselected
        /// symbol is the first whose TransType1 and SignalOutput1 match the device's current
        /// condition, falling back to the first symbol.
        /// </summary>
        void SdtContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            MouseRangeChecker mouse = new MouseRangeChecker(sdtGraph);
            SdtContextMenu menu = sender as SdtContextMenu;
            menu.ClearSymbols();

            List<IMeasCond> thrMeasConds = new List<IMeasCond>();

            foreach (AudiogramSymbolCurve curve in sdtGraphUpdater.AudiogramSymbolCurves)
            {
                foreach (var tonePoint in curve.TonePoints)
                    if (mouse.IsWithinRangeVertical(tonePoint.Item1))
                    {
                        menu.AddSymbol(new Tuple<WpfSymbolPoint, ITonePoint, IMeasCond>(tonePoint.Item1, tonePoint.Item2, curve.MeasCond));
                        thrMeasConds.Add(curve.MeasCond);
                    }
            }

            menu.SymbolSelectedIndex = thrMeasConds.Count > 0 ? 0 : -1;

            if (Audiometer.Connected)
            {
                IMeasCond currentCond = Audiometer.GetMeasurementSettings().MeasCond;
                for (int i = 0; i < thrMeasConds.Count; i++)
                {
                    var measCond = thrMeasConds[i];
                    if (measCond.TransType1 == currentCond.TransType1 && measCond.SignalOutput1 == currentCond.SignalOutput1)
                    {
                        menu.SymbolSelectedIndex = i;
                        break;
                    }
                }
            }

            selectedSpeechResponseCluster = null;
            selectedUiPediatricResponse = null;
            foreach (var response in sdtGraph.UiResponseDataSeries)
            {
                PediatricResponseTwoLinePanel responseTwoLinePanel = response.Panel;
                // The rectangle has zero width at the pointer's X, so only the vertical position
                // decides whether a response panel is hit.
                Point leftTop = new Point(mouse.CenterPoint.X, Canvas.GetTop(responseTwoLinePanel));
                Point rightBottom = new Point(mouse.CenterPoint.X, Canvas.GetBottom(responseTwoLinePanel));
                Rect uiResposeRect = new Rect(leftTop, rightBottom);
                if (mouse.IsWithinRange(uiResposeRect))
                {
                    selectedSpeechResponseCluster = response.DataRef as PediatricSpeechResponseCluster;
                    selectedUiPediatricResponse = response;
                    break;
                }
            }
            menu.EnableResponseMenuItems = (selectedSpeechResponseCluster != null);
            if (selectedUiPediatricResponse != null)
            {
                menu.AddPediatricResponse(selectedUiPediatricResponse);
            }
        }

        /// <summary>
        /// Uses AudiogramContextMenu.MenuAction values; only point deletion and the three response
        /// deletions are handled here, and any other action does nothing.
        /// </summary>
        void SdtContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            SdtContextMenu menu = sender as SdtContextMenu;

            switch (menu.Action)
            {
                default:
                    break;

                case AudiogramContextMenu.MenuAction.DeletePoint:
                    if (Audiometer.Connected && Audiometer.DeviceCapabilities.CanStoreToneData)
                    {
                        MeasurementSettings toDeleteSettings = new MeasurementSettings(new MeasCond(menu.MeasCond), new TonePoint(menu.TonePoint));
                        Audiometer.DeleteData(toDeleteSettings);
                    }
                    break;

                case AudiogramContextMenu.MenuAction.DeleteResponseCluster:
                    PediatricResponseDataHandler.Instance.DeleteResponseCluster(selectedSpeechResponseCluster);
                    break;

                case AudiogramContextMenu.MenuAction.DeleteLastResponse:
                    PediatricResponseDataHandler.Instance.DeleteLastResponse(selectedSpeechResponseCluster);
                    break;

                case AudiogramContextMenu.MenuAction.DeleteSpecificResponse:
                    PediatricResponseDataHandler.Instance.DeleteResponse(selectedSpeechResponseCluster.Responses[menu.DeleteSpecificResponseIndex]);
                    break;
            }
        }

        /// <summary>
        /// NaN or values outside -10 to 120 give NoAudValue; otherwise the value is multiplied by
        /// 10 and truncated toward zero. Example: 42.57 gives 425, -10 gives -100, and 120.1 gives
        /// NoAudValue.
        /// </summary>
        static short toValidShort_dB10(double val_dB)
        {
            if (double.IsNaN(val_dB) || val_dB < -10 || val_dB > 120)
                return NoAudValue;
            return (short)(val_dB * 10);
        }
    }

}
