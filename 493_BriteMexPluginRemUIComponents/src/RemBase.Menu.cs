/*
 * Builds the REM menu tree into the merge menu's context menu and into its existing View and
 * Measurement menus, then hooks the toolbar buttons, so that every command only raises a public
 * event with this control as sender. Item routes each click through SafeEventHandler with a
 * delegate that reads the event field at click time, so handlers subscribed after the menu was
 * built are still reached. The Repeat and Open REM items are kept in fields so their state can be
 * changed later, and RelayGraphEvents forwards each graph's feedback requests in the same way.
 */
using System;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The menu commands and toolbar buttons whose events the REM process (500) binds by name: each
    /// item raises its event with the view as sender; the process does the work.
    /// </summary>
    public abstract partial class RemBase
    {
        /// <summary>
        /// Each of these is raised only by the menu item or toolbar button wired to it in
        /// CreateMenuCommands; the work itself is left to subscribers.
        /// </summary>
        public event EventHandler remMnuFileNewRemEvent, remMnuFileNewLeftEvent, remMnuFileNewRightEvent, remMnuFileImportSoundFileEvent,
            remMnuViewLeftEvent, remMnuViewRightEvent, remMnuViewLeftRightEvent, remMnuViewLegendEvent, remMnuViewOnTopWindowEvent, remMnuViewDeltaViewEvent,
            remMnuMeasurementTargetRulesFittingDetailsEvent, remMnuMeasurementReferenceAudiogramEvent, remMnuMeasurementRepeatEvent, remMnuMeasurementOcclusionEvent,
            remMnuToolsCalibrationSpeakerSystemEvent, remMnuToolsCalibrationTubeEvent, remMnuToolsCalibrationOpenRemEvent, MnuToolsCalibrationReferenceMicrophoneEvent,
            remMnuToolsCalibrationSignalDebugEvent, MnuToolsAuricalHitCalValidationReportEvent, MnuToolsAuricalHitCalRefMicEvent, MnuToolsAuricalHitCalCouplerMicEvent,
            MnuToolsAuricalHitCalNewRefMicEvent, MnuToolsAuricalHitCalNewCouplerMicEvent, remMnuToolsListenAtTheEardrumEvent, remMnuToolsLiveVideoOtoscopyEvent,
            remMnuToolsParkingSensorEvent, remDeviceSelectionEvent, remMnuHelpAboutDeviceEvent, remMnuHelpAboutAuricalHitEvent, OpenRemEvent, MeasurementEar_Click;

        /// <summary>Bound by the process (it then shows the probe-tube calibration in the legends); the legends here have no tube calibration tab to raise it.</summary>
        public event EventHandler TubeCalibrationTabSelected;

        /// <summary>
        /// Kept so MeasurementRepeatEnabled can reach the Repeat item after creation; both stay
        /// null until CreateMenuCommands runs.
        /// </summary>
        private MenuItem remMnuMeasurementRepeat, remMnuToolsCalibrationOpenRem;
        private readonly ToolStripButton toolStripButtonMeasurementEar = new ToolStripButton("Ear");

        /// <summary>
        /// Taking a Func instead of the event value matters: reading the event field at build time
        /// would capture null or only the handlers present then, while handler() is evaluated on
        /// every click.
        /// </summary>
        private MenuItem Item(string text, Func<EventHandler> handler)
        {
            var item = new MenuItem(text);
            item.Click += (s, e) => SafeEventHandler.SafeEventCall(handler(), this);
            return item;
        }

        /// <summary>
        /// MergeItems makes these top-level menus combine with the matching menu of the host when
        /// the menus are merged.
        /// </summary>
        private static MenuItem Top(string text, params MenuItem[] items) => new MenuItem(text, items) { MergeType = MenuMerge.MergeItems };

        private void CreateMenuCommands()
        {
            // Inserted at index 0 so File comes first; Tools and Help below are appended after
            // whatever the context menu already holds.
            mergeMenu.remContextMenu.MenuItems.Add(0, Top("&File", Item("New REM", () => remMnuFileNewRemEvent), Item("New left", () => remMnuFileNewLeftEvent),
                Item("New right", () => remMnuFileNewRightEvent), Item("Import sound file...", () => remMnuFileImportSoundFileEvent)));
            // The leading "-" item renders as a separator between the View menu's existing entries
            // and these.
            mergeMenu.remMnuView.MenuItems.AddRange(new[] { new MenuItem("-"), Item("Left", () => remMnuViewLeftEvent), Item("Right", () => remMnuViewRightEvent),
                Item("Left/Right", () => remMnuViewLeftRightEvent), Item("Delta", () => remMnuViewDeltaViewEvent), Item("Legend", () => remMnuViewLegendEvent),
                Item("On-top window", () => remMnuViewOnTopWindowEvent) });
            // Built before adding so the field and the menu hold the same item.
            remMnuMeasurementRepeat = Item("Repeat", () => remMnuMeasurementRepeatEvent);
            mergeMenu.remMnuMeasurement.MenuItems.AddRange(new[] { remMnuMeasurementRepeat, Item("Occlusion effect", () => remMnuMeasurementOcclusionEvent),
                Item("Reference audiogram...", () => remMnuMeasurementReferenceAudiogramEvent), Item("Target rules and fitting details...", () => remMnuMeasurementTargetRulesFittingDetailsEvent) });
            remMnuToolsCalibrationOpenRem = Item("Open REM", () => remMnuToolsCalibrationOpenRemEvent);
            mergeMenu.remContextMenu.MenuItems.Add(Top("&Tools",
                new MenuItem("Calibration", new[] { Item("Speaker system", () => remMnuToolsCalibrationSpeakerSystemEvent), Item("Probe tube", () => remMnuToolsCalibrationTubeEvent),
                    remMnuToolsCalibrationOpenRem, Item("Reference microphone", () => MnuToolsCalibrationReferenceMicrophoneEvent), Item("Signal debug", () => remMnuToolsCalibrationSignalDebugEvent) }),
                new MenuItem("AURICAL HIT calibration", new[] { Item("Validation report", () => MnuToolsAuricalHitCalValidationReportEvent), Item("Reference microphone", () => MnuToolsAuricalHitCalRefMicEvent),
                    Item("Coupler microphone", () => MnuToolsAuricalHitCalCouplerMicEvent), Item("New reference microphone", () => MnuToolsAuricalHitCalNewRefMicEvent),
                    Item("New coupler microphone", () => MnuToolsAuricalHitCalNewCouplerMicEvent) }),
                Item("Listen at the eardrum", () => remMnuToolsListenAtTheEardrumEvent), Item("Live video otoscopy", () => remMnuToolsLiveVideoOtoscopyEvent),
                Item("Parking sensor", () => remMnuToolsParkingSensorEvent), Item("Device selection...", () => remDeviceSelectionEvent)));
            mergeMenu.remContextMenu.MenuItems.Add(Top("&Help", Item("About device", () => remMnuHelpAboutDeviceEvent), Item("About AURICAL HIT", () => remMnuHelpAboutAuricalHitEvent)));

            // The Ear button is created here, while the Open REM and video otoscopy buttons
            // already exist; the otoscopy button raises the same event as its Tools menu item.
            toolStrip.Items.Add(toolStripButtonMeasurementEar);
            toolStripButtonMeasurementEar.Click += (s, e) => SafeEventHandler.SafeEventCall(MeasurementEar_Click, this);
            toolStripButtonOpenRem.Click += (s, e) => SafeEventHandler.SafeEventCall(OpenRemEvent, this);
            toolStripButtonLiveVideoOtoscopy.Click += (s, e) => SafeEventHandler.SafeEventCall(remMnuToolsLiveVideoOtoscopyEvent, this);
        }

        /// <summary>A graph asks what to do about the feedback it detected.</summary>
        public event EventHandler<Plugin.EventArgs<Types.FeedbackActionRequest>> FeedBackActionRequest;

        private void RelayGraphEvents()
        {
            // Must run after graphsView holds its graphs, since graphs added later are not
            // relayed; the original event arguments are forwarded and only the sender is replaced.
            foreach (var graph in graphsView.AllGraphs())
                graph.FeedBackActionRequest += (s, e) => FeedBackActionRequest?.Invoke(this, e);
        }

        /// <summary>
        /// Reads and writes the Repeat item directly, so it throws NullReferenceException if used
        /// before CreateMenuCommands.
        /// </summary>
        public bool MeasurementRepeatEnabled
        {
            get => remMnuMeasurementRepeat.Enabled;
            set => remMnuMeasurementRepeat.Enabled = value;
        }
    }
}
