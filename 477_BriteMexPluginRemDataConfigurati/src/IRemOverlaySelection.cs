namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using BriteMex.Plugin.Shared.Vsm.Types;

    /// <summary>Descriptor for the available overlays selection state at Rem windows</summary>
    public interface IRemOverlaySelection : IOverlaySelection
    {
        /// <summary>Gets the enabled state of each overlay.</summary>
        OverlaySelectionBase.EnabledDictionary Enabled { get; }

        /// <summary>Gets or sets a value indicating whether the measured Reor / Reog curve shall be shown as overlay</summary>
        bool MeasuredReorReog { get; set; }

        /// <summary>Gets or sets a value indicating whether the measured Reur / Reug curve shall be shown as overlay</summary>
        bool MeasuredReurReug { get; set; }

        /// <summary>Gets or sets a value indicating whether the peak curve shall be shown as overlay</summary>
        bool PeakCurve { get; set; }

        /// <summary>Gets or sets a value indicating whether the reference curve shall be shown as overlay</summary>
        bool ReferenceCurve { get; set; }

        /// <summary>Gets or sets a value indicating whether the percentile curves shall be shown as overlay</summary>
        bool Percentile { get; set; }

        /// <summary>Gets or sets a value indicating whether the compression ratio shall be shown as overlay</summary>
        bool CompressionRatio { get; set; }

        /// <summary>Gets or sets a value indicating whether the tinnitus levels shall be shown as overlay</summary>
        bool Tinnitus { get; set; }

        /// <summary>Gets or sets a value indicating whether the referenced audiogram shall be shown as overlay</summary>
        bool ReferencedAudiogram { get; set; }

        /// <summary>Sets all overlays to the given value.</summary>
        /// <param name="newValue">The new value for all overlays.</param>
        void SetAll(bool newValue);

        /// <summary>Gets or sets a value indicating whether the target aided audiogram shall be shown as overlay</summary>
        bool TargetAidedAudiogram { get; set; }

        /// <summary>Gets or sets a value indicating whether the target curve shall be shown as overlay</summary>
        bool TargetCurve { get; set; }

        /// <summary>Gets or sets a value indicating whether the first preview target curve shall be shown as overlay</summary>
        bool PreviewTargetCurve1 { get; set; }

        /// <summary>Gets or sets a value indicating whether the second preview target curve shall be shown as overlay</summary>
        bool PreviewTargetCurve2 { get; set; }

        /// <summary>Gets or sets a value indicating whether the third preview target curve shall be shown as overlay</summary>
        bool PreviewTargetCurve3 { get; set; }

        /// <summary>Gets or sets a value indicating whether the fourth preview target curve shall be shown as overlay</summary>
        bool PreviewTargetCurve4 { get; set; }

        /// <summary>Gets or sets a value indicating whether the fifth preview target curve shall be shown as overlay</summary>
        bool PreviewTargetCurve5 { get; set; }

        /// <summary>Gets or sets a value indicating whether the used Reug shall be shown as overlay</summary>
        bool UsedReug { get; set; }
    }
}
