namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// IDs of the view settings that changed, raised through view option notifications.
    /// </summary>
    public enum ViewOptionsNotificationID
    {
        /// <summary>
        /// Values are set explicitly, so members can be reordered without changing their numbers; a
        /// new member needs an unused value.
        /// </summary>
        Unspecified = 0,
        DualGraphView= 1, 
        CurveStyle = 2, 
        CurveColor = 3, 
        BroadbandCorrection = 4, 
        ShowRecordedCurves =5, 
        ViewMode = 6,
        ViewModeScale = 7, 
        PresentationMode = 8, 
        ShowSignalSpectrum = 9, 
        ShowSymbolOnTargetCurve = 10,
        /// <summary>
        /// Raised by ViewBase whenever its current overlay selection reports a change.
        /// </summary>
        OverlaySelection = 11,
        Range = 12,
        CurveVisibility = 13,
        FittingMode = 14,

        /// <summary>
        /// Event issued by DualGraphView on change to the DeltaView property.
        /// </summary>
        DeltaView = 15,

        /// <summary>
        /// Event issued by DualGraphView on change to the OnTargetView property.
        /// </summary>
        OnTargetView = 16,

        /// <summary>
        /// Event issued by DualGraphView on change to the CompressionRatioResolution property.
        /// </summary>
        CompressionRatioResolution = 17,

        // default
        Other = 18,

        // event from DualGraphViewOptions
        /// <summary>
        /// Event issued by DualGraphView on PrimaryGraph change to update the watermark
        /// </summary>
        PrimaryGraphs = 19,

        /// <summary>Configuration of fft update rate</summary>
        FftRate = 20,

        /// <summary>Configuration of the applied frequency weighting. Time weighting fast and slow is added here as well</summary>
        FrequencyWeighting = 21,

        /// <summary>Allow user to turn the live otoscopy on and off /off to save CPU for vsm in portable mode</summary>
        LiveVideoOtoscopyActive = 22,

        /// <summary>Whether to show the 24 point REUG or Reug graph on parking sensor dialog.</summary>
        ShowReugGraphOnParkingSensorDialog = 23,

        // Names the probe-tube legend (495) uses: the whole REM view settings
        // replaced (value: the RemView), and the dual graph view changed (value: the DualGraphView)
        RemView = 32768,
        DualGraph = DualGraphView,
        // The names the Pmm reporting configuration providers (350) switch on: each
        // provider's overlay selection and the curve colours; the FreeStyle front-to-back view
        // switch has no counterpart
        CurveColors = CurveColor,
        FreeStyleOverlaySelection = OverlaySelection,
        NoiseReductionOverlaySelection = OverlaySelection,
        RearOverlaySelection = OverlaySelection,
        RecdOverlaySelection = OverlaySelection,
        F2BViewMode_01 = 49152,
        // the REM service interface's (489) names (no counterpart)
        ShowStandardTarget = 53248,
        // the REM process's (500) names: the frequency weighting set in the dialog, the
        // noise reduction's primary graphs
        UseFrequencyWeightingInDialog = FrequencyWeighting,
        SetREMGraphTypeNRBinaural = PrimaryGraphs,
    }
}
