/*
 * Builds one legend per ear from that ear's item set and the view settings, stacks the legends in
 * a bottom-docked panel, and re-raises each legend's events from this control with the ear
 * attached, so subscribers only need to listen here. Single-curve and single-side actions carry
 * that ear's EarStates value, the both-sides and all-curves variants carry EarStates.Both, and
 * line clicks carry the Ear itself. The legends dictionary is how later calls such as
 * LaunchCommentForm reach a given ear's legend, so CreateLegends must run before them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The legend of each ear's stored curves (494's Legend, under the graphs; left ear blue, right
    /// red as audiograms draw them) and the events of its lines and context menu, with the ear, that
    /// the REM process binds by name.
    /// </summary>
    public abstract partial class RemBase
    {
        /// <summary>
        /// Filled once per ear by CreateLegends; a lookup before that throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Ear, Legend> legends = new Dictionary<Ear, Legend>();
        private readonly FlowLayoutPanel legendBox = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };

        public event EventHandler<LegendEventArgs<EarStates>> CommentButtonClick, CurveSelectionChanged, DeleteCurveEvent, CopyCurveToClipboardEvent, FittingDetailsButtonClick;
        public event EventHandler<Plugin.EventArgs<EarStates>> DeleteAllCurvesEvent, CopyAllCurvesToClipboardEvent;
        public event EventHandler<Plugin.EventArgsId<int>> LegendLineClick;
        public event EventHandler LegendChanged;

        private void CreateLegends(Data.Configuration.Configuration configuration)
        {
            // side and ear are fresh for each pass and captured by the lambdas below, so each
            // handler reports its own ear rather than the last one looped over.
            foreach (Ear ear in Types.EarValues)
            {
                EarStates side = Types.ToEarStates(ear);
                // The curve count passed is the length of this ear's curve visibility array; the
                // left ear is drawn blue and every other ear red.
                var legend = new Legend(ItemSets[ear], testModality, configuration, viewSettings, testType, viewSettings.CurveVisibility[ear].Length,
                    ear == Ear.Left ? Color.Blue : Color.Red, 0);
                legend.CommentButtonClick += (s, e) => CommentButtonClick?.Invoke(this, new LegendEventArgs<EarStates>(side, e.Value));
                legend.FittingDetailsButtonClick += (s, e) => FittingDetailsButtonClick?.Invoke(this, new LegendEventArgs<EarStates>(side, e.Value));
                legend.CurveSelectionChanged += (s, e) => CurveSelectionChanged?.Invoke(this, new LegendEventArgs<EarStates>(side, e.Id));
                // Line clicks are reported with the Ear value rather than an EarStates side.
                legend.LegendLineClick += (s, e) => LegendLineClick?.Invoke(this, new Plugin.EventArgsId<int>(e.Value, ear));
                // The changed item set is dropped; subscribers only learn that some legend
                // changed.
                legend.OnLegendChanged += itemSet => LegendChanged?.Invoke(this, EventArgs.Empty);
                legend.DeleteCurve += (s, e) => DeleteCurveEvent?.Invoke(this, new LegendEventArgs<EarStates>(side, e.Value));
                // The both-sides delete reuses DeleteCurveEvent with EarStates.Both, so
                // subscribers tell the two cases apart by the side in the arguments.
                legend.DeleteCurveInBothSides += (s, e) => DeleteCurveEvent?.Invoke(this, new LegendEventArgs<EarStates>(EarStates.Both, e.Value));
                legend.DeleteAllCurvesOnThisSide += (s, e) => DeleteAllCurvesEvent?.Invoke(this, new Plugin.EventArgs<EarStates>(side));
                legend.DeleteAllCurves += (s, e) => DeleteAllCurvesEvent?.Invoke(this, new Plugin.EventArgs<EarStates>(EarStates.Both));
                legend.CopyCurveToClipboard += (s, e) => CopyCurveToClipboardEvent?.Invoke(this, new LegendEventArgs<EarStates>(side, e.Value));
                legend.CopyCurveToClipboardInBothSides += (s, e) => CopyCurveToClipboardEvent?.Invoke(this, new LegendEventArgs<EarStates>(EarStates.Both, e.Value));
                legend.CopyAllCurvesToClipboardOnThisSide += (s, e) => CopyAllCurvesToClipboardEvent?.Invoke(this, new Plugin.EventArgs<EarStates>(side));
                legend.CopyAllCurvesToClipboard += (s, e) => CopyAllCurvesToClipboardEvent?.Invoke(this, new Plugin.EventArgs<EarStates>(EarStates.Both));
                legends[ear] = legend;
                legendBox.Controls.Add(legend);
            }
            Controls.Add(legendBox);
        }

        public void ToggleLegendBoxVisibility()
        {
            // Each call flips visibility, so two calls restore the original state.
            legendBox.Visible = !legendBox.Visible;
        }

        /// <summary>Opens the comment of a stored curve (read only when editing is not allowed).</summary>
        public void LaunchCommentForm(Ear ear, int curveId, bool readOnly)
        {
            // Also hands the legend that ear's graph view; throws if the legends were not created
            // yet.
            legends[ear].LaunchCommentForm(curveId, readOnly, graphsView[ear]);
        }
    }
}
