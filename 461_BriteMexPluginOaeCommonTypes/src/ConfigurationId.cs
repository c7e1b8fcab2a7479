/*
 * Gives every configuration setting of the OAE plugin an integer id in one enum. Most members take
 * their number from their position, counting up from 0, so the order of declarations is part of
 * what each member means. A second range is numbered explicitly from 45056 upward. Alias members
 * reuse a value already in the list. Because several names can share one number, the layout
 * matters to any code that formats, parses, stores or switches on these ids.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    /// <summary>
    /// The underlying type is int. Apart from Unspecified = 0 and the explicitly numbered members
    /// at the end, every member is one more than the one before it. Inserting, removing or
    /// reordering a member anywhere in the implicit part shifts the number of every member after
    /// it, and the numbers in the trailing comments then no longer hold.
    /// </summary>
    public enum ConfigurationId
    {
        /// <summary>
        /// Because its value is 0, Unspecified is what default(ConfigurationId), a fresh array
        /// element or an unassigned field holds. NoConfigurationId, further down, is a separate
        /// member with the value 359.
        /// </summary>
        Unspecified = 0,                                    // 0
        /// <summary>
        /// Ids 1 to 11 pair a view id and a measurement id for each OAE type, but not in the same
        /// order each time. DpOae has view (3) before measurement (4), while DpIo has measurement
        /// (5) before view (6).
        /// </summary>
        GeneralViewOptions,                                 // 1
        GeneralMeasuremenOptions,                           // 2
        DpOaeViewOptions,                                   // 3
        DpOaeMeasuremenOptions,                             // 4
        DpIoMeasuremenOptions,                              // 5
        DpIoViewOptions,                                    // 6
        PluginConfiguration,                                // 7
        TeMeasuremenOptions,                                // 8
        TeViewOptions,                                      // 9
        SeMeasuremenOptions,                                // 10
        SeViewOptions,                                      // 11
        Plugin_TmVisibility,                                // 12
        /// <summary>
        /// The ViewOptions_ run covers 13 to 28. Its six curve-colour ids, 15 to 20, match
        /// Constant.TotalNoOfCurves = 6 in the shared types.
        /// </summary>
        ViewOptions_DualGraphView,                          // 13
        ViewOptions_ViewMode,                               // 14
        ViewOptions_Curve1Color,                            // 15
        ViewOptions_Curve2Color,                            // 16
        ViewOptions_Curve3Color,                            // 17
        ViewOptions_Curve4Color,                            // 18
        ViewOptions_Curve5Color,                            // 19
        ViewOptions_Curve6Color,                            // 20
        ViewOptions_PresentedDP,                            // 21
        ViewOptions_DpSymbolPresentation,                   // 22
        ViewOptions_HistoricalData_IsVisible,               // 23
        ViewOptions_HistoricalData_LeftPosition,            // 24
        ViewOptions_HistoricalData_TopPosition,             // 25
        ViewOptions_HistoricalData_Width,                   // 26
        ViewOptions_HistoricalData_Height,                  // 27
        /// <summary>
        /// ViewOptions_SelectedEar (28) ends the ViewOptions_ run. The appended block adds
        /// SelectedEar (414) and XmlSelectedEar (455) as two more, distinct values.
        /// </summary>
        ViewOptions_SelectedEar,                            // 28

        //------------------------------------------------------------------------------------------------------
        // Generic Dp Measurement Options (common to both, DPOAE, DPIO, Te, Se)
        DpCommon_MeasurementOptions_F2F1Ratio,              // 29
        /// <summary>
        /// The DpCommon run spans 29 to 36. Blocks takes 36 because it is declared after
        /// NoiseRejectLevel, not next to Sweeps (30) and SweepsPerBlock (31).
        /// </summary>
        DpCommon_MeasurementOptions_Sweeps,                 // 30
        DpCommon_MeasurementOptions_SweepsPerBlock,         // 31
        DpCommon_MeasurementOptions_Retry,                  // 32
        /// <summary>
        /// The TE/SE block has its own stimulus correction id (37), so DP and TE/SE corrections sit
        /// under different numbers, 33 and 37.
        /// </summary>
        DpCommon_MeasurementOptions_StimulusCorrection,     // 33
        DpCommon_MeasurementOptions_MaxLevelCorrection,     // 34
        DpCommon_MeasurementOptions_NoiseRejectLevel,       // 35
        DpCommon_MeasurementOptions_Blocks,                 // 36

        //------------------------------------------------------------------------------------------------------
        // Te-Se Measurement Options
        TeSe_MeasurementOptions_StimulusCorrection,         // 37
        /// <summary>
        /// TeSe_MeasurementOptions_MaxLevelCorrection (38) has a DP counterpart at 34. The appended
        /// block adds TeSeMaxLevelCorrection as a further value, 440.
        /// </summary>
        TeSe_MeasurementOptions_MaxLevelCorrection,         // 38
        TeSe_MeasurementOptions_ArtifactRejectLevel,        // 39
        TeSe_MeasurementOptions_ClickDuration,              // 40
        TeSe_MeasurementOptions_MeasurementRefreshRate,     // 41

        //------------------------------------------------------------------------------------------------------
        // DpOae Measurement Options
        DpOae_MeasurementOptions_ButtonConfig1,             // 42
        /// <summary>
        /// ButtonConfig1 to ButtonConfig6 are 42 to 47 and consecutive, so ButtonConfig1 + i
        /// reaches the i-th button for i from 0 to 5. This holds only while nothing is declared
        /// between them. The DpIo, Te and Se blocks follow the same six-member pattern.
        /// </summary>
        DpOae_MeasurementOptions_ButtonConfig2,             // 43
        DpOae_MeasurementOptions_ButtonConfig3,             // 44
        DpOae_MeasurementOptions_ButtonConfig4,             // 45
        DpOae_MeasurementOptions_ButtonConfig5,             // 46
        DpOae_MeasurementOptions_ButtonConfig6,             // 47
        DpOae_MeasurementOptions_ButtonTitle,               // 48
        DpOae_MeasurementOptions_ButtonActiveInSequence,    // 49
        DpOae_MeasurementOptions_ButtonL1,                  // 50
        DpOae_MeasurementOptions_ButtonL2,                  // 51
        /// <summary>
        /// DpOae describes its sweep as a frequency range plus a density: minimum (52), maximum
        /// (53) and points per octave (54). DpIo uses the single Frequency id (101) instead.
        /// </summary>
        DpOae_MeasurementOptions_MinimumFrequency,          // 52
        DpOae_MeasurementOptions_MaximumFrequency,          // 53
        DpOae_MeasurementOptions_PointsPerOctave,           // 54
        DpOae_MeasurementOptions_UseAdvancedFrequencySelection, // 55
        DpOae_MeasurementOptions_AdvancedFrequencySelection,// 56
        DpOae_MeasurementOptions_SweepDirection,            // 57
        /// <summary>
        /// The pass criteria come as pairs of a switch followed by its value: 58/59, 60/61, 62/63,
        /// 64/65 and 66/67. DpIo repeats only the first three pairs, at 103 to 108.
        /// </summary>
        DpOae_MeasurementOptions_AbsoluteDpAmplitudeEvaluation, // 58
        DpOae_MeasurementOptions_AbsoluteDpAmplitude,       // 59
        DpOae_MeasurementOptions_SNRatioEvaluation,         // 60
        DpOae_MeasurementOptions_SNRatio,                   // 61
        DpOae_MeasurementOptions_SNRatioStdDevEnabled,      // 62
        DpOae_MeasurementOptions_SNRatioStdDev,             // 63
        DpOae_MeasurementOptions_PercentPassedAllFrequenciesEnabled, // 64
        DpOae_MeasurementOptions_PercentPassedAllFrequencies, // 65
        DpOae_MeasurementOptions_PercentPassedEachOctaveEnabled, // 66
        DpOae_MeasurementOptions_PercentPassedEachOctave,   // 67
        /// <summary>
        /// The three stop conditions are 68 to 70. DpIo keeps only StopWhenPointAccepted (109).
        /// </summary>
        DpOae_MeasurementOptions_StopWhenPointAccepted,     // 68
        DpOae_MeasurementOptions_StopWhenPassed,            // 69
        DpOae_MeasurementOptions_StopWhenNoChanceToPass,    // 70

        //------------------------------------------------------------------------------------------------------
        // DpOae View Options
        DpOae_ViewOptions_OverlaySelection_NormativeData,   // 71
        /// <summary>
        /// The six DpOae overlay ids (71 to 76) cover the same overlays as the DpOverlays enum in
        /// the shared types, but in a different order. An id therefore cannot be computed as 71
        /// plus a DpOverlays value. For example, DpOverlays.NoiseFloor is 0 while its id here is
        /// 73, and DpOverlays.L1L2 is 5 while its id is 72.
        /// </summary>
        DpOae_ViewOptions_OverlaySelection_L1L2,            // 72
        DpOae_ViewOptions_OverlaySelection_NoiseFloor,      // 73
        DpOae_ViewOptions_OverlaySelection_OneStandardDeviation, // 74
        DpOae_ViewOptions_OverlaySelection_TwoStandardDeviation, // 75
        DpOae_ViewOptions_OverlaySelection_InternalNoiseLevel,   // 76
        DpOae_ViewOptions_NormDataSelection,                // 77
        DpOae_ViewOptions_AvailableNormData,                // 78
        DpOae_ViewOptions_DpPlotPosition,                   // 79
        DpOae_ViewOptions_AvailableDpType,                  // 80
        DpOae_ViewOptions_CurveVisibilityLeft,              // 81
        DpOae_ViewOptions_CurveVisibilityRight,             // 82
        /// <summary>
        /// DpOae lists its output scale as minimum (83) then maximum (84). DpIo lists the reverse,
        /// maximum (112) then minimum (113), so a maximum id cannot be found as minimum + 1 for
        /// both types.
        /// </summary>
        DpOae_ViewOptions_DpOutputScaleMinimum,             // 83
        DpOae_ViewOptions_DpOutputScaleMaximum,             // 84
        DpOae_ViewOptions_NormAreaOneLanguage,              // 85
        DpOae_ViewOptions_SelectedHistoricalCurves,         // 86

        //------------------------------------------------------------------------------------------------------
        // DpIO Measurement Options
        DpIo_MeasurementOptions_ButtonConfig1,              // 87
        DpIo_MeasurementOptions_ButtonConfig2,              // 88
        DpIo_MeasurementOptions_ButtonConfig3,              // 89
        DpIo_MeasurementOptions_ButtonConfig4,              // 90
        DpIo_MeasurementOptions_ButtonConfig5,              // 91
        DpIo_MeasurementOptions_ButtonConfig6,              // 92
        DpIo_MeasurementOptions_ButtonTitle,                // 93
        DpIo_MeasurementOptions_ButtonActiveInSequence,     // 94
        /// <summary>
        /// Where DpOae has one ButtonL1 and one ButtonL2 (50, 51), each DpIo button carries a level
        /// range per stimulus. That range is a minimum, maximum and step for L1 (95 to 97) and for
        /// L2 (98 to 100).
        /// </summary>
        DpIo_MeasurementOptions_ButtonL1Minimum,            // 95
        DpIo_MeasurementOptions_ButtonL1Maximum,            // 96
        DpIo_MeasurementOptions_ButtonL1Step,               // 97
        DpIo_MeasurementOptions_ButtonL2Minimum,            // 98
        DpIo_MeasurementOptions_ButtonL2Maximum,            // 99
        DpIo_MeasurementOptions_ButtonL2Step,               // 100
        DpIo_MeasurementOptions_Frequency,                  // 101
        DpIo_MeasurementOptions_SweepDirection,             // 102
        DpIo_MeasurementOptions_AbsoluteDpAmplitudeEvaluation, // 103
        DpIo_MeasurementOptions_AbsoluteDpAmplitude,        // 104
        DpIo_MeasurementOptions_SNRatioEvaluation,          // 105
        DpIo_MeasurementOptions_SNRatio,                    // 106
        DpIo_MeasurementOptions_SNRatioStdDevEnabled,       // 107
        DpIo_MeasurementOptions_SNRatioStdDev,              // 108
        DpIo_MeasurementOptions_StopWhenPointAccepted,      // 109

        //------------------------------------------------------------------------------------------------------
        // DpIO View Options
        DpIo_ViewOptions_InputScaleMinimum,                 // 110
        DpIo_ViewOptions_InputScaleMaximum,                 // 111
        DpIo_ViewOptions_DpOutputScaleMaximum,              // 112
        DpIo_ViewOptions_DpOutputScaleMinimum,              // 113
        DpIo_ViewOptions_NormDataSelection,                 // 114
        DpIo_ViewOptions_AvailableNormData,                 // 115
        /// <summary>
        /// DpIo has five overlay ids (116 to 120) and no L1L2 entry. Its ids also do not follow the
        /// DpOae order offset by a constant: NormativeData is 71 versus 116 (45 apart), but
        /// NoiseFloor is 73 versus 117 (44 apart).
        /// </summary>
        DpIo_ViewOptions_OverlaySelection_NormativeData,    // 116
        DpIo_ViewOptions_OverlaySelection_NoiseFloor,       // 117
        DpIo_ViewOptions_OverlaySelection_OneStandardDeviation, // 118
        DpIo_ViewOptions_OverlaySelection_TwoStandardDeviation, // 119
        DpIo_ViewOptions_OverlaySelection_InternalNoiseLevel,   // 120
        DpIo_ViewOptions_CurveVisibilityLeft,               // 121
        DpIo_ViewOptions_CurveVisibilityRight,              // 122
        /// <summary>
        /// NormAreaOneLanguage and SelectedHistoricalCurves exist once per DP type: 85 and 86 for
        /// DpOae, 123 and 124 for DpIo.
        /// </summary>
        DpIo_ViewOptions_NormAreaOneLanguage,               // 123
        DpIo_ViewOptions_SelectedHistoricalCurves,          // 124

        //------------------------------------------------------------------------------------------------------
        // Te Measurement Options
        Te_MeasurementOptions_ButtonMeasurementMode,        // 125
        /// <summary>
        /// In the Te block the measurement mode (125) comes before the six button configs (126 to
        /// 131). In the DpOae and DpIo blocks the configs open the block.
        /// </summary>
        Te_MeasurementOptions_ButtonConfig1,                // 126
        Te_MeasurementOptions_ButtonConfig2,                // 127
        Te_MeasurementOptions_ButtonConfig3,                // 128
        Te_MeasurementOptions_ButtonConfig4,                // 129
        Te_MeasurementOptions_ButtonConfig5,                // 130
        Te_MeasurementOptions_ButtonConfig6,                // 131
        Te_MeasurementOptions_ButtonTitle,                  // 132
        Te_MeasurementOptions_ButtonActiveInSequence,       // 133
        Te_MeasurementOptions_ButtonLevel,                  // 134
        Te_MeasurementOptions_ButtonSampleRate,             // 135
        Te_MeasurementOptions_ButtonAcceptedSweeps,         // 136
        Te_MeasurementOptions_ButtonTimeout,                // 137
        Te_MeasurementOptions_ButtonTimeoutEnabled,         // 138
        /// <summary>
        /// Only Te has stimulus-type and pure-tone ids (139 to 141). The Se button block has no
        /// counterpart to them.
        /// </summary>
        Te_MeasurementOptions_ButtonStimulusType,           // 139
        Te_MeasurementOptions_ButtonPureToneFrequency,      // 140
        Te_MeasurementOptions_ButtonPureToneDuration,       // 141
        Te_MeasurementOptions_AcceptanceCriteria,           // 142

        //------------------------------------------------------------------------------------------------------
        // Te View Options
        Te_ViewOptions_CurveVisibilityLeft,                 // 143
        /// <summary>
        /// The Te and Se view blocks line up member for member at an offset of 19. Left visibility,
        /// right visibility, shaded overlay and temporal view mode are 143 to 146 for Te and 162 to
        /// 165 for Se. Only the last entry differs: GraphType (147) for Te, SoaeSelectCriteria
        /// (166) for Se.
        /// </summary>
        Te_ViewOptions_CurveVisibilityRight,                // 144
        Te_ViewOptions_OverlaySelection_ShadedSpectralResponseCurves,//145
        Te_ViewOptions_TemporalViewMode,                    // 146
        Te_ViewOptions_GraphType,                           // 147

        //------------------------------------------------------------------------------------------------------
        // Se Measurement Options
        Se_MeasurementOptions_MeasurementMode,              // 148
        /// <summary>
        /// Se's measurement mode and button ids (148 to 161) mirror Te's 125 to 138, each 23
        /// higher. For example, ButtonConfig1 is 126 for Te and 149 for Se, and
        /// ButtonTimeoutEnabled is 138 and 161.
        /// </summary>
        Se_MeasurementOptions_ButtonConfig1,                // 149
        Se_MeasurementOptions_ButtonConfig2,                // 150
        Se_MeasurementOptions_ButtonConfig3,                // 151
        Se_MeasurementOptions_ButtonConfig4,                // 152
        Se_MeasurementOptions_ButtonConfig5,                // 153
        Se_MeasurementOptions_ButtonConfig6,                // 154
        Se_MeasurementOptions_ButtonTitle,                  // 155
        Se_MeasurementOptions_ButtonActiveInSequence,       // 156
        Se_MeasurementOptions_ButtonLevel,                  // 157
        Se_MeasurementOptions_ButtonSampleRate,             // 158
        Se_MeasurementOptions_ButtonAcceptedSweeps,         // 159
        Se_MeasurementOptions_ButtonTimeout,                // 160
        Se_MeasurementOptions_ButtonTimeoutEnabled,         // 161

        //------------------------------------------------------------------------------------------------------
        // Se View Options
        Se_ViewOptions_CurveVisibilityLeft,                 // 162
        Se_ViewOptions_CurveVisibilityRight,                // 163
        Se_ViewOptions_OverlaySelection_ShadedSpectralResponseCurves,//164
        Se_ViewOptions_TemporalViewMode,                    // 165
        Se_ViewOptions_SoaeSelectCriteria,                  // 166

        //------------------------------------------------------------------------------------------------------
        // Names the option classes, processes and control panels switch on (their own version of this list);
        // appended after 166 so that the numbers above stay as they are.
        ActiveInSequence,
        /// <summary>
        /// Counting on from ActiveInSequence at 167, this block ends with stopWhenPointAcceptedDpIo
        /// at 470. Its names are in ordinal order, capitals before lower case, which puts the
        /// incorporate... and stopWhen... names last. Adding a name at its sorted place shifts
        /// every later member up by one. The aliases at the end refer to their targets by name, so
        /// they move along with them.
        /// </summary>
        ArtifactRejectLevel,
        AvailableNormaData,
        BinauralStudyComparisonMode,
        BinauralStudyMeasurementMode,
        Blocks,
        /// <summary>
        /// Button1Color to Button6Color are 173 to 178, a consecutive run like the other six-member
        /// colour groups below.
        /// </summary>
        Button1Color,
        Button2Color,
        Button3Color,
        Button4Color,
        Button5Color,
        Button6Color,
        ButtonAbsoluteDpAmlitudeEnable,
        ButtonAbsoluteDpAmplitude,
        ButtonActiveInSequence,
        ButtonL1,
        ButtonL2,
        ButtonMaximumFrequency,
        ButtonMinimumFrequency,
        ButtonPercentPassedAllFrequencies,
        ButtonPercentPassedAllFrequenciesEnable,
        ButtonPercentPassedEveryOctave,
        ButtonPercentPassedEveryOctaveEnable,
        ButtonPointsPerOctave,
        ButtonSNRatio,
        ButtonSNRatioEnable,
        ButtonSNRatioStdDev,
        ButtonSNRatioStdDevEnable,
        ButtonStopAtFrequencyEnable,
        ButtonStopAtNoChanceToPassEnable,
        ButtonStopAtPassEnable,
        ButtonSweepDirection,
        ButtonTitle,
        ButtonUseAdvancedFreqSettings,
        ClickDuration,
        ConfigurationVersion,
        Curve0_Color,
        /// <summary>
        /// Curve1Color (204), Curve1_Color (205) and ViewOptions_Curve1Color (15) are three
        /// different values. A lookup or switch keyed on one of them does not match the other two;
        /// the same holds for the other curve numbers.
        /// </summary>
        Curve1Color,
        Curve1_Color,
        Curve2Color,
        Curve2_Color,
        Curve3Color,
        Curve3_Color,
        Curve4Color,
        Curve4_Color,
        Curve5Color,
        Curve5_Color,
        Curve6Color,
        CurveIdVisibilityLeft,
        CurveIdVisibilityRight,
        CurveVisibilityLeft,
        CurveVisibilityRight,
        /// <summary>
        /// DISPLAY_CURVEFILLOVERLAYVISIBLE (219) and DISPLAY_TEMPORALVIEWMODE (220) are separate
        /// values from TestView_CurveFillOverlayVisible (444) and TestView_TemporalViewMode (446).
        /// </summary>
        DISPLAY_CURVEFILLOVERLAYVISIBLE,
        DISPLAY_TEMPORALVIEWMODE,
        DataOverlayPosition,
        DpAvailableNormData,
        DpAvailableNormDataSameLang,
        DpDaqButton1,
        DpDaqButton2,
        DpDaqButton3,
        DpDaqButton4,
        DpDaqButton5,
        DpDaqButton6,
        DpIoActiveInSequence,
        DpIoAndMdpIm1MaximumLevel,
        DpIoAndMdpIm1MinimumLevel,
        DpIoAndMdpIm1Step,
        DpIoAndMdpIm2MaximumLevel,
        DpIoAndMdpIm2MinimumLevel,
        DpIoAndMdpIm2Step,
        DpIoAndMdpImAbsoluteDpAmplitude,
        DpIoAndMdpImAbsoluteDpAmplitudeEnable,
        DpIoAndMdpImPassAtFrequencyStopCriteriaEnable,
        DpIoAndMdpImSNRatioStdDev,
        DpIoAndMdpImSNRatioStdDevEnable,
        DpIoButtonTitle,
        /// <summary>
        /// DpIoCommand1Color to DpIoCommand6Color are 243 to 248.
        /// </summary>
        DpIoCommand1Color,
        DpIoCommand2Color,
        DpIoCommand3Color,
        DpIoCommand4Color,
        DpIoCommand5Color,
        DpIoCommand6Color,
        DpIoF2Frequency,
        DpIoIsoLevel,
        DpIoLeftCurve,
        DpIoLineSegmentVisible,
        DpIoMeasurementSettings,
        DpIoNormativeData,
        DpIoRightCurve,
        DpIoSNRatioClassic,
        DpIoSNRatioClassicEnable,
        DpIoSweepDirection,
        DpIoXAxisMax,
        DpIoXAxisMin,
        DpIoYAxisMax,
        DpIoYAxisMin,
        DpLeftCurveVisibility,
        DpNormData,
        DpOaeButtonActiveInSequence,
        DpOaeButtonTitle,
        DpOaeInternalNoiseLevelOverlayVisibility,
        DpOaeL1L2OverlayVisibility,
        DpOaeMeasurement,
        DpOaeNoiseFloorOverlayVisibility,
        DpOaeNormData_NormDatas,
        DpOaeNormativeDataOverlayVisibility,
        DpOaeOneSDAboveNoiseFloorOverlayVisibility,
        DpOaeOverlaySelection,
        /// <summary>
        /// DpOaeOverlaySelection_InternalNoiseLevel to _TwoStandardDeviation are 275 to 280. The
        /// DpOaeOverlay... aliases at the end take their values from these members.
        /// </summary>
        DpOaeOverlaySelection_InternalNoiseLevel,
        DpOaeOverlaySelection_L1L2,
        DpOaeOverlaySelection_NoiseFloor,
        DpOaeOverlaySelection_NormativeData,
        DpOaeOverlaySelection_OneStandardDeviation,
        DpOaeOverlaySelection_TwoStandardDeviation,
        DpOaeTwoSDAboveNoiseFloorOverlayVisibility,
        DpOaeView,
        DpOutputMax,
        DpOutputMin,
        DpOutputScaleMaximum,
        DpOutputScaleMinimum,
        DpOverlay_NL2OL2,
        DpPlotPosition,
        DpPlotPostion,
        DpRightCurveVisibility,
        DpSelectedHistoricalCurves,
        /// <summary>
        /// DpSymbolPresentation here is a member of this enum with the value 292. The shared types
        /// file also declares an enum type with the same name. Inside this enum body the simple
        /// name resolves to the member, so SymbolType at the end gets 292.
        /// </summary>
        DpSymbolPresentation,
        DpTypePresented,
        DpViewHistoricalData,
        DualGraphView,
        EarViewMode,
        F2F1Ratio,
        First,
        GraphType,
        HardWareOptionsForAll,
        Height,
        /// <summary>
        /// HistoricalDataVisibility (302) and HistoricalData_Visibility (303) are distinct values,
        /// and both differ from ViewOptions_HistoricalData_IsVisible (23).
        /// </summary>
        HistoricalDataVisibility,
        HistoricalData_Visibility,
        InputScaleMaximum,
        InputScaleMinimum,
        InternalNoiseLevel,
        InternalNoiseOverlay,
        /// <summary>
        /// InternalNoiseOverlayVisible (308) is the value
        /// IoOverlayInternalNoiseUpper10THzSelectionIndication reuses. NoiseFloorOverlayVisible
        /// (362), NormativeDataOverlayVisible (368), OneStandardDeviationOverlayVisible (375) and
        /// TwoStandardDeviationOverlayVisible (450) serve the other Io... aliases the same way.
        /// </summary>
        InternalNoiseOverlayVisible,
        L1L2Overlay,
        LeftPosition,
        ME_ACTIVE_IN_SEQUENCE,
        ME_ADVANCED_FREQUENCY_SELECTION,
        ME_BUTTON_TITLE,
        ME_L1,
        ME_L2,
        ME_MAX_FREQUENCY,
        ME_MIN_FREQUENCY,
        ME_POINTS_PER_OCTAVE,
        ME_SWEEP_DIRECTION,
        ME_USE_ADVANCED_FREQUENCY_SELECTION,
        MaxLevelCorrection,
        MeasureButtonAcceptanceCriteria,
        MeasureButtonAcceptedSweeps,
        MeasureButtonActiveInSequence,
        MeasureButtonArtifactRejectLevel,
        /// <summary>
        /// MeasureButtonColor0 to MeasureButtonColor5 are 326 to 331 and count from 0.
        /// SeButton1Color (389) and TeSeColor1 (434) start their runs of six from 1, so an index
        /// maps to a different member in each run.
        /// </summary>
        MeasureButtonColor0,
        MeasureButtonColor1,
        MeasureButtonColor2,
        MeasureButtonColor3,
        MeasureButtonColor4,
        MeasureButtonColor5,
        MeasureButtonLevel,
        MeasureButtonModeId,
        MeasureButtonStimulusType,
        MeasureButtonTimeout,
        MeasureButtonTimeoutEnabled,
        MeasureButtonTitle,
        MeasurementAcceptedSweeps,
        MeasurementActiveInSequence,
        MeasurementFrequency,
        MeasurementL1Maximum,
        MeasurementL1Minimum,
        MeasurementL1Step,
        MeasurementL2Maximum,
        MeasurementL2Minimum,
        MeasurementL2Step,
        MeasurementLevel,
        MeasurementMode,
        MeasurementPureToneDuration,
        MeasurementPureToneFrequency,
        MeasurementRefreshRate,
        MeasurementSampleRate,
        MeasurementStimulusType,
        MeasurementSweepDirection,
        MeasurementTeResults,
        MeasurementTimeOut,
        MeasurementTimeoutEnabled,
        MeasurementTitle,
        NoConfigurationId,
        NoiseFloor,
        NoiseFloorOverlay,
        NoiseFloorOverlayVisible,
        NoiseRejectLevel,
        NormData,
        NormDatasDpIo,
        NormativeData,
        NormativeDataOverlay,
        NormativeDataOverlayVisible,
        OAE_FIRST,
        OaeArtifactRejectLevel,
        OaeMeasurementOptions,
        OaeOverlayShadedSpectralResponseCurves,
        OneStandardDeviation,
        OneStandardDeviationOverlay,
        OneStandardDeviationOverlayVisible,
        Op45_left_plot_visibility,
        Op45_plot_position,
        Op45_right_plot_visibility,
        OutputScaleMaximum_ForNormalMapping,
        PresentedDPs,
        PresentedDp,
        ProductSpecific,
        Retry,
        SETemporalViewMode,
        SEViewCurveVisibilityLeft,
        SEViewCurveVisibilityRight,
        SeAcceptedSweepsButton,
        SeActiveInSequence,
        SeButton1Color,
        SeButton2Color,
        SeButton3Color,
        SeButton4Color,
        SeButton5Color,
        SeButton6Color,
        SeButtonTitle,
        SeClientButton1,
        SeClientButton2,
        SeClientButton3,
        SeClientButton4,
        SeClientButton5,
        SeClientButton6,
        SeCurveVisibilityLeft,
        SeCurveVisibilityRight,
        SeLevelButton,
        SeMeasurementOptions,
        SeSampleRateButton,
        SeSweeps,
        SeTemporalViewMode,
        SeTimeout,
        SeTimeoutButton,
        SeTimeoutEnableButton,
        SeTimeoutEnabled,
        SeViewTemporalWindowType,
        SelectedEar,
        SelectedHistoricalCurves,
        ShadedSpectralResponseCurves,
        SoaeSelectCriteria,
        StimulusCorrection,
        Sweeps,
        SweepsPerBlock,
        TEViewCurveVisibilityLeft,
        TEViewCurveVisibilityRight,
        TMVisibility,
        TeActiveInSequence,
        TeArtifactRejectLevel,
        TeButton,
        TeClientButton1,
        TeClientButton2,
        TeClientButton3,
        TeClientButton4,
        TeClientButton5,
        TeClientButton6,
        TeOverlaySelection,
        TeSeColor1,
        TeSeColor2,
        TeSeColor3,
        TeSeColor4,
        TeSeColor5,
        TeSeColor6,
        TeSeMaxLevelCorrection,
        TeSeStimulusCorrection,
        TeTemporalViewMode,
        TemporalViewMode,
        TestView_CurveFillOverlayVisible,
        TestView_SoaeSelectCriteria,
        TestView_TemporalViewMode,
        Title,
        TopPosition,
        TwoStandardDeviation,
        TwoStandardDeviationOverlayVisible,
        TwoStandardDevsOverlay,
        UiProperties,
        ViewMode,
        Width,
        XmlSelectedEar,
        YLimit,
        /// <summary>
        /// The twelve incorporate... names come in DP and DpIo pairs that are adjacent in value.
        /// For example, incorporateAbsoluteAmplitudeDP is 457 and incorporateAbsoluteAmplitudeDpIo
        /// is 458.
        /// </summary>
        incorporateAbsoluteAmplitudeDP,
        incorporateAbsoluteAmplitudeDpIo,
        incorporateAbsoluteAmplitudeEvaluationDP,
        incorporateAbsoluteAmplitudeEvaluationDpIo,
        incorporateSNRatioDP,
        incorporateSNRatioDpIo,
        incorporateSNRatioEvaluationDP,
        incorporateSNRatioEvaluationDpIo,
        incorporateSNRatioStdDevDP,
        incorporateSNRatioStdDevDpIo,
        incorporateSNRatioStdDevEvaluationDP,
        incorporateSNRatioStdDevEvaluationDpIo,
        /// <summary>
        /// stopWhenPointAccepted (469) and stopWhenPointAcceptedDpIo (470) are separate from
        /// DpOae_MeasurementOptions_StopWhenPointAccepted (68) and
        /// DpIo_MeasurementOptions_StopWhenPointAccepted (109).
        /// </summary>
        stopWhenPointAccepted,
        stopWhenPointAcceptedDpIo,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        DpOaeOverlayL1L2 = DpOaeOverlaySelection_L1L2,
        /// <summary>
        /// Each alias takes its target's value: DpOaeOverlayL1L2 is 276 and DpOaeOverlayNoiseFloor
        /// is 277. A switch may not hold two case labels with the same constant. So a switch on
        /// ConfigurationId can name an alias or its target, but not both.
        /// </summary>
        DpOaeOverlayNoiseFloor = DpOaeOverlaySelection_NoiseFloor,
        DpOaeOverlayInternalNoise = DpOaeOverlaySelection_InternalNoiseLevel,
        DpOaeOverlayOneStdDev = DpOaeOverlaySelection_OneStandardDeviation,
        DpOaeOverlayTwoStdDev = DpOaeOverlaySelection_TwoStandardDeviation,
        /// <summary>
        /// From ADP1CurveColor on, values are explicit, so they do not move when members are added
        /// above. The implicit numbering would need over 44000 more members to reach 45056, so the
        /// two ranges do not meet.
        /// </summary>
        DpOaeOverlayNormativeData = DpOaeOverlaySelection_NormativeData, ADP1CurveColor = 45056,
        ADP2CurveColor = 45057, CurveSelectionLeft = 45058, CurveSelectionRight = 45059,
        DisplayedDP = 45060, EnabledOverlays = 45061, GenericNoiseCurveColor = 45062,
        GraphInputAxisMax = 45063, GraphInputAxisMin = 45064, GraphLocalOutputAxisMax = 45065,
        /// <summary>
        /// The explicit values skip 45068, 45069 and 45071 to 45073, and no member has them.
        /// Casting such an int still yields a ConfigurationId, but Enum.IsDefined returns false for
        /// it and ToString prints the bare number.
        /// </summary>
        GraphLocalOutputAxisMin = 45066, GraphLocalOutputFixedScale = 45067,
        // the DP-I/O overlay check boxes (460 DpIoOverlaySelection) and the DP symbol (460 ViewOptions)
        IoOverlayInternalNoiseUpper10THzSelectionIndication = InternalNoiseOverlayVisible,
        IoOverlayNoiseFloorUpper10THzSelectionIndication = NoiseFloorOverlayVisible,
        /// <summary>
        /// Of the six Io... overlay names, IoOverlayNormativeDataSelection alone gets a number of
        /// its own, 45070. The other five reuse the ...OverlayVisible values from the appended
        /// block.
        /// </summary>
        IoOverlayNormativeDataSelection = 45070,
        IoOverlayNormativeDataUpper10THzSelectionIndication = NormativeDataOverlayVisible,
        IoOverlayOneStandardDeviationUpper10THzSelectionIndication = OneStandardDeviationOverlayVisible,
        IoOverlayTwoStandardDeviationUpper10THzSelectionIndication = TwoStandardDeviationOverlayVisible, LPRCurveColor = 45074,
        /// <summary>
        /// LPTACurveColor (45075) through ShowHistoricalData (45089) continue one by one after
        /// LPRCurveColor (45074) with no further gaps.
        /// </summary>
        LPTACurveColor = 45075, LeftCurveVisibility = 45076, NoiseFloorCurveColor = 45077,
        PresentedReflectanceRange = 45078, RightCurveVisibility = 45079, SeCurveColor = 45080,
        SeCurveColorBeta = 45081, SeCurveColorControl1 = 45082, SeCurveColorControl2 = 45083,
        SeCurveColorStimulus = 45084, SeCurveVisibility = 45085, SeCurveVisibilityStimulus = 45086,
        SeOaeCurveColor = 45087, SeShadedSpectralResponseCurve = 45088, ShowHistoricalData = 45089,
        /// <summary>
        /// SymbolType and DpSymbolPresentation share 292. With two names on one value, ToString and
        /// Enum.GetName may return either name. Code that compares names rather than numbers can
        /// therefore see SymbolType where DpSymbolPresentation was set.
        /// </summary>
        SymbolType = DpSymbolPresentation,
    }
}
