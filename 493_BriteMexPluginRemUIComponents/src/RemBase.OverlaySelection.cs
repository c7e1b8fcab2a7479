/*
 * Builds a right-docked column of check boxes, one per overlay, each starting from the view's
 * current overlay selection, and turns a user's tick into the matching public event followed by
 * the general OverlaySelection_Changed. If the view settings are not a ViewBase with a current
 * selection, nothing is built. The five preview target boxes are kept in an array so
 * UpdatePreviewTargetCurveOverlaySelectionUi can set them later; while it does, the
 * updatingOverlaySelection flag mutes every box handler, so programmatic changes raise no events.
 */
using System;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The overlay selection beside the graphs: a check box per overlay, set from the view's
    /// current overlay selection; each change is raised with its new state (the REM process binds
    /// the events by name and stores the choice in the selection).
    /// </summary>
    public abstract partial class RemBase
    {
        public event EventHandler<Plugin.EventArgs<bool>> PicturesSelection_Changed, SeveritySelection_Changed, UnusableAreaSelection_Changed,
            SpeechBananaSelection_Changed, SpeechLettersSelection_Changed, PersonalSpeechBananaSelection_Changed, TargetCurveSelection_Changed,
            PeakCurveSelection_Changed, ReferenceCurveSelection_Changed, ReferencedAudiogramSelection_Changed, UsedReugSelection_Changed,
            MeasuredReorReogSelection_Changed, MeasuredReurReugSelection_Changed, PercentileSelection_Changed, CompressionRatioSelection_Changed,
            TinnitusSelection_Changed;
        public event EventHandler<Plugin.EventArgs<Tuple<int, bool>>> PreviewTargetCurveSelection_Changed;
        public event EventHandler OverlaySelection_Changed;

        private readonly FlowLayoutPanel overlaySelectionBox = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, AutoSize = true };
        /// <summary>
        /// Stays all null when CreateOverlaySelection returns early, which the update method
        /// detects through the first entry.
        /// </summary>
        private readonly CheckBox[] previewTargetCurveBoxes = new CheckBox[5];
        /// <summary>
        /// Set only inside UpdatePreviewTargetCurveOverlaySelectionUi; every box handler returns at
        /// once while it is true.
        /// </summary>
        private bool updatingOverlaySelection;

        private CheckBox AddOverlayBox(string text, bool value, Action<bool> raise)
        {
            var box = new CheckBox { Text = text, Checked = value, AutoSize = true };
            // The flag is checked first so a programmatic update raises neither the specific event
            // nor OverlaySelection_Changed; for a user change the specific event is raised before
            // the general one.
            box.CheckedChanged += (s, e) =>
            {
                if (updatingOverlaySelection)
                    return;
                raise(box.Checked);
                OverlaySelection_Changed?.Invoke(this, EventArgs.Empty);
            };
            overlaySelectionBox.Controls.Add(box);
            return box;
        }

        private void CreateOverlaySelection()
        {
            IRemOverlaySelection selection = (viewSettings as ViewBase)?.CurrentOverlaySelection;
            if (selection == null)
                return;
            // raise turns a getter of an event into a bool callback; the getter defers reading the
            // event field until a box changes, so handlers subscribed after creation still fire.
            Func<Func<EventHandler<Plugin.EventArgs<bool>>>, Action<bool>> raise = handler => value => handler()?.Invoke(this, new Plugin.EventArgs<bool>(value));
            AddOverlayBox("Target curve", selection.TargetCurve, raise(() => TargetCurveSelection_Changed));
            for (int i = 0; i < previewTargetCurveBoxes.Length; i++)
            {
                // Copies the loop counter so each lambda reports its own index; the index is
                // zero-based, so the box labelled "Preview target 1" sends the pair (0, value).
                int index = i;
                previewTargetCurveBoxes[i] = AddOverlayBox("Preview target " + (i + 1), PreviewTargetCurve(selection, i),
                    value => PreviewTargetCurveSelection_Changed?.Invoke(this, new Plugin.EventArgs<Tuple<int, bool>>(Tuple.Create(index, value))));
            }
            AddOverlayBox("Peak curve", selection.PeakCurve, raise(() => PeakCurveSelection_Changed));
            AddOverlayBox("Percentiles", selection.Percentile, raise(() => PercentileSelection_Changed));
            AddOverlayBox("Reference curve", selection.ReferenceCurve, raise(() => ReferenceCurveSelection_Changed));
            AddOverlayBox("Referenced audiogram", selection.ReferencedAudiogram, raise(() => ReferencedAudiogramSelection_Changed));
            AddOverlayBox("Used REUG", selection.UsedReug, raise(() => UsedReugSelection_Changed));
            AddOverlayBox("Measured REOR/REOG", selection.MeasuredReorReog, raise(() => MeasuredReorReogSelection_Changed));
            AddOverlayBox("Measured REUR/REUG", selection.MeasuredReurReug, raise(() => MeasuredReurReugSelection_Changed));
            AddOverlayBox("Compression ratio", selection.CompressionRatio, raise(() => CompressionRatioSelection_Changed));
            AddOverlayBox("Tinnitus", selection.Tinnitus, raise(() => TinnitusSelection_Changed));
            AddOverlayBox("Speech banana", selection.SpeechBanana, raise(() => SpeechBananaSelection_Changed));
            AddOverlayBox("Personal speech banana", selection.PersonalSpeechBanana, raise(() => PersonalSpeechBananaSelection_Changed));
            AddOverlayBox("Speech letters", selection.SpeechLetters, raise(() => SpeechLettersSelection_Changed));
            AddOverlayBox("Pictures", selection.Pictures, raise(() => PicturesSelection_Changed));
            AddOverlayBox("Severity", selection.Severity, raise(() => SeveritySelection_Changed));
            // The "Unusable area" box is backed by the selection's UnheardArea flag.
            AddOverlayBox("Unusable area", selection.UnheardArea, raise(() => UnusableAreaSelection_Changed));
            Controls.Add(overlaySelectionBox);
        }

        /// <summary>
        /// Maps 0 to 3 to the first four preview flags; any other index, including 4 and negatives,
        /// falls to the fifth.
        /// </summary>
        private static bool PreviewTargetCurve(IRemOverlaySelection selection, int index)
        {
            switch (index)
            {
                case 0: return selection.PreviewTargetCurve1;
                case 1: return selection.PreviewTargetCurve2;
                case 2: return selection.PreviewTargetCurve3;
                case 3: return selection.PreviewTargetCurve4;
                default: return selection.PreviewTargetCurve5;
            }
        }

        /// <summary>Shows the preview target curves' selection (without raising its events).</summary>
        public void UpdatePreviewTargetCurveOverlaySelectionUi(IRemOverlaySelection overlaySelection)
        {
            // Returns quietly if the boxes were never created.
            if (previewTargetCurveBoxes[0] == null)
                return;
            // The finally block clears the flag even if a setter throws; otherwise every box would
            // stay muted afterwards.
            updatingOverlaySelection = true;
            try
            {
                for (int i = 0; i < previewTargetCurveBoxes.Length; i++)
                    previewTargetCurveBoxes[i].Checked = PreviewTargetCurve(overlaySelection, i);
            }
            finally
            {
                updatingOverlaySelection = false;
            }
        }
    }
}
