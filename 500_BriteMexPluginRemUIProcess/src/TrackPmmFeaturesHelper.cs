/*
 * Records which PMM overlay features the user switches on, for usage analytics. The helper owns an
 * array of trackers, which here holds one overlay tracker, and gates them with a flag. A new
 * session clears every tracker and disables tracking, StartTracking enables it, and Track calls do
 * nothing while it is disabled. The overlay tracker remembers the last selection it saw and
 * reports a feature name only when that flag goes from off to on. It also reports a NoOverlays
 * entry when the selection becomes empty after having had overlays, or is empty on first sight.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using SM = BriteMex.Plugin.Shared.Vsm;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// Common contract for a feature tracker: Clear forgets remembered state, and the tracking
    /// methods receive a selection object plus a name that is built into the reported feature key.
    /// </summary>
    internal abstract class TrackBase
    {
        public abstract void Clear();
        public abstract void StartTracking(object options, string tmFriendlyName);
        public abstract void Track(object options, string tmFriendlyName);
    }

    internal class TrackPmmFeaturesHelper
    {
        /// <summary>
        /// Trackers fed by this helper; every call is forwarded to each of them in array order.
        /// </summary>
        TrackBase[] trackers;
        /// <summary>
        /// Gate for Track. It is false after construction and after NewSession, and true once
        /// StartTracking has run.
        /// </summary>
        bool trackEnable;

        public TrackPmmFeaturesHelper()
        {
            trackers = new TrackBase[] { new TrackOverlay() };
            trackEnable = false;
        }

        /// <summary>
        /// Starting a session disables tracking as well as clearing state, so Track calls made
        /// before the next StartTracking report nothing.
        /// </summary>
        public void NewSession()
        {
            trackEnable = false;

            foreach (TrackBase tracker in trackers)
            {
                tracker.Clear();
            }
        }

        /// <summary>
        /// Opens the gate and passes the options straight to every tracker's Track, so the first
        /// selection of the session is reported immediately.
        /// </summary>
        public void StartTracking(object options, string tmFriendlyName = null)
        {
            trackEnable = true;

            foreach (TrackBase tracker in trackers)
                tracker.Track(options, tmFriendlyName);
        }

        public void Track(object options, string tmFriendlyName = null)
        {
            if (!trackEnable)
                return;

            foreach (TrackBase tracker in trackers)
                tracker.Track(options, tmFriendlyName);
        }
    }

    internal class TrackOverlay : TrackBase
    {
        /// <summary>
        /// Last seen value of each REM overlay flag. A feature is reported only when its new value
        /// is true and this remembered value is false.
        /// </summary>
        bool tinnitus;
        bool personalSpeechBanana;
        bool pictures;
        bool severity;
        bool speechBanana;
        bool speechLetters;
        bool unheardArea;

        bool measuredReorReog;
        bool measuredReurReug;
        bool peakCurve;
        bool referenceCurve;
        bool percentile;
        bool compressionRatio;
        bool referencedAudiogram;
        bool targetAidedAudiogram;
        bool targetCurve;
        bool previewTargetCurve1;
        bool previewTargetCurve2;
        bool previewTargetCurve3;
        bool previewTargetCurve4;
        bool previewTargetCurve5;
        bool usedReug;

        /// <summary>
        /// Same role as the flags above, for the RECD overlay selection.
        /// </summary>
        bool customAverageRecd;
        bool fittingRulePredictedRecd;

        /// <summary>
        /// Reset to null by Clear and StartTracking; otherwise it holds whether the last tracked
        /// selection had any overlay on.
        /// </summary>
        bool? overlay; // null - initial, not yet defined.

        public TrackOverlay()
        {
            Clear();
        }

        /// <summary>
        /// Resets every remembered flag to off and the overlay state to unknown, so the next
        /// selection is compared as if nothing had been shown before.
        /// </summary>
        public override void Clear()
        {
            tinnitus = false;
            personalSpeechBanana = false;
            pictures = false;
            severity = false;
            speechBanana = false;
            speechLetters = false;
            unheardArea = false;

            measuredReorReog = false;
            measuredReurReug = false;
            peakCurve = false;
            referenceCurve = false;
            percentile = false;
            compressionRatio = false;
            referencedAudiogram = false;
            targetAidedAudiogram = false;
            targetCurve = false;
            previewTargetCurve1 = false;
            previewTargetCurve2 = false;
            previewTargetCurve3 = false;
            previewTargetCurve4 = false;
            previewTargetCurve5 = false;
            usedReug = false;

            customAverageRecd = false;
            fittingRulePredictedRecd = false;

            overlay = null;

        }

        private void UpdateOverlayStatus(IRemOverlaySelection sel)
        {
            tinnitus = sel.Tinnitus;
            personalSpeechBanana = sel.PersonalSpeechBanana;
            pictures = sel.Pictures;
            severity = sel.Severity;
            speechBanana = sel.SpeechBanana;
            speechLetters = sel.SpeechLetters;
            unheardArea = sel.UnheardArea;

            measuredReorReog = sel.MeasuredReorReog;
            measuredReurReug = sel.MeasuredReurReug;
            peakCurve = sel.PeakCurve;
            referenceCurve = sel.ReferenceCurve;
            percentile = sel.Percentile;
            compressionRatio = sel.CompressionRatio;
            referencedAudiogram = sel.ReferencedAudiogram;
            targetAidedAudiogram = sel.TargetAidedAudiogram;
            targetCurve = sel.TargetCurve;
            previewTargetCurve1 = sel.PreviewTargetCurve1;
            previewTargetCurve2 = sel.PreviewTargetCurve2;
            previewTargetCurve3 = sel.PreviewTargetCurve3;
            previewTargetCurve4 = sel.PreviewTargetCurve4;
            previewTargetCurve5 = sel.PreviewTargetCurve5;
            usedReug = sel.UsedReug;

        }

        private void UpdateRecdOverlayStatus(IRecdOverlaySelection sel)
        {
            customAverageRecd = sel.CustomAverageRecd;
            fittingRulePredictedRecd = sel.FittingRulePredictedRecd;
        }

        public override void StartTracking(object options, string tmFriendlyName)
        {
            // Resetting overlay to null makes an empty selection report NoOverlays again, even if
            // the previous selection was also empty.
            overlay = null;
            Track(options, tmFriendlyName);
        }

        public override void Track(object options, string tmFriendlyName)
        {
            // The RECD interface is tested first, so an object that implements both interfaces is
            // tracked only as a RECD selection. An object that implements neither, or a null name,
            // reports nothing and leaves the remembered state unchanged.
            IRecdOverlaySelection rsel = options as IRecdOverlaySelection;
            if (rsel != null && tmFriendlyName != null)
            {
                bool status = false;

                // The 'status |=' on the left of each condition always runs, so status ends up
                // true if any flag is on. The rest of the condition reports the feature only on a
                // false-to-true change. Example: with the name 'A' and CustomAverageRecd going
                // from false to true, 'PmmOverlayA.CustomAverageRecd' is reported once, and
                // repeating the same selection reports nothing.
                if ((status |= rsel.CustomAverageRecd) && rsel.CustomAverageRecd != this.customAverageRecd)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.CustomAverageRecd", tmFriendlyName));

                if ((status |= rsel.FittingRulePredictedRecd) && rsel.FittingRulePredictedRecd && !this.fittingRulePredictedRecd)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.FittingRulePredictedRecd", tmFriendlyName));

                // With every flag off, NoOverlays is reported when no earlier selection is known
                // or the previous one had an overlay on. A second empty selection in a row reports
                // nothing.
                if (!status)
                {
                    if (overlay == null || status != overlay)
                        TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.NoOverlays", tmFriendlyName));
                }
                overlay = status;

                // The remembered flags are refreshed only after the comparisons, because they
                // serve as the previous values for the next call.
                UpdateRecdOverlayStatus(rsel);
                return;
            }
            IRemOverlaySelection sel = options as IRemOverlaySelection;
            if (sel != null && tmFriendlyName != null)
            {
                bool status = false;

                // Same pattern as the RECD branch, over the full list of REM overlay flags. Each
                // flag is compared with its own remembered value, so switching on two flags at
                // once reports both.
                if ((status |= sel.Tinnitus) && sel.Tinnitus != this.tinnitus)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.Tinnitus", tmFriendlyName));

                if ((status |= sel.PersonalSpeechBanana) && sel.PersonalSpeechBanana && !this.personalSpeechBanana)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PersonalSpeechBanana", tmFriendlyName));

                if ((status |= sel.Pictures) && sel.Pictures && !this.pictures)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.Pictures", tmFriendlyName));

                if ((status |= sel.Severity) && sel.Severity && !this.severity)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.Severity", tmFriendlyName));

                if ((status |= sel.SpeechBanana) && sel.SpeechBanana && !this.speechBanana)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.SpeechBanana", tmFriendlyName));

                if ((status |= sel.SpeechLetters) && sel.SpeechLetters && !this.speechLetters)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.SpeechLetters", tmFriendlyName));

                if ((status |= sel.UnheardArea) && sel.UnheardArea && !this.unheardArea)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.UnheardArea", tmFriendlyName));

                if ((status |= sel.MeasuredReorReog) && sel.MeasuredReorReog && !this.measuredReorReog)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.MeasuredReorReog", tmFriendlyName));

                if ((status |= sel.MeasuredReurReug) && sel.MeasuredReurReug && !this.measuredReurReug)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.MeasuredReurReug", tmFriendlyName));

                if ((status |= sel.PeakCurve) && sel.PeakCurve && !this.peakCurve)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PeakCurve", tmFriendlyName));

                if ((status |= sel.ReferenceCurve) && sel.ReferenceCurve && !this.referenceCurve)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.ReferencekCurve", tmFriendlyName));

                if ((status |= sel.Percentile) && sel.Percentile && !this.percentile)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.Percentile", tmFriendlyName));

                if ((status |= sel.CompressionRatio) && sel.CompressionRatio && !this.compressionRatio)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.CompressionRatio ", tmFriendlyName));

                if ((status |= sel.ReferencedAudiogram) && sel.ReferencedAudiogram && !this.referencedAudiogram)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.ReferencedAudiogram", tmFriendlyName));

                if ((status |= sel.TargetAidedAudiogram) && sel.TargetAidedAudiogram && !this.targetAidedAudiogram)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.TargetAidedAudiogram", tmFriendlyName));

                if ((status |= sel.TargetCurve) && sel.TargetCurve && !this.targetCurve)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.TargetCurve", tmFriendlyName));

                if ((status |= sel.PreviewTargetCurve1) && sel.PreviewTargetCurve1 && !this.previewTargetCurve1)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PreviewTargetCurve1", tmFriendlyName));

                if ((status |= sel.PreviewTargetCurve2) && sel.PreviewTargetCurve2 && !this.previewTargetCurve2)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PreviewTargetCurve2", tmFriendlyName));

                if ((status |= sel.PreviewTargetCurve3) && sel.PreviewTargetCurve3 && !this.previewTargetCurve3)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PreviewTargetCurve3", tmFriendlyName));

                if ((status |= sel.PreviewTargetCurve4) && sel.PreviewTargetCurve4 && !this.previewTargetCurve4)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PreviewTargetCurve4", tmFriendlyName));

                if ((status |= sel.PreviewTargetCurve5) && sel.PreviewTargetCurve5 && !this.previewTargetCurve5)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.PreviewTargetCurve5", tmFriendlyName));

                if ((status |= sel.UsedReug) && sel.UsedReug && !this.usedReug)
                    TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.UsedReug", tmFriendlyName));

                if (!status)
                {
                    // The overlay state is shared with the RECD branch, so alternating between
                    // RECD and REM selections compares against whichever selection was tracked
                    // last.
                    if (overlay == null || status != overlay)
                        TrackingAnalyst.Instance.TrackFeature(string.Format("PmmOverlay{0}.NoOverlays", tmFriendlyName));
                }
                overlay = status;

                UpdateOverlayStatus(sel);
            }
        }
    }
}
