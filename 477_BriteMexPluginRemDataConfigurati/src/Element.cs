namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.Xml.Serialization;

    /// <summary>Graphics elements of the plot arrea. These keys are used in the Colors dictionaries</summary>
    public enum Element
    {
        /// <summary>Color of the graph background</summary>
        GraphBackground,

        /// <summary>Deprecated - will be removed</summary>
        DemoLabel,

        /// <summary>Deprecated - will be removed</summary>
        DemoPeriodLabel,

        /// <summary>Color of the Reug curve</summary>
        Reug,

        /// <summary>Color of the Reug measurement result bars</summary>
        ReugBars,

        /// <summary>Color of the area in where the target curve are allowed to be placed by the current mode</summary>
        ReugRange,

        /// <summary>Color of the Reur curve</summary>
        Reur,

        /// <summary>Color of the Reur measurement result bars</summary>
        ReurBars,

        /// <summary>Color of the area in where the target curve are allowed to be placed by the current mode</summary>
        ReurRange,

        /// <summary>Color of the peak indicator on a falling Reur measurement result bar</summary>
        ReurFallingPeak,

        /// <summary>Color of the bar when the Reur peak is reached and shall be held, in contrast with a falling bar</summary>
        ReurPeak,

        /// <summary>Color of the Applied OEG test result markers</summary>
        AppliedOeg,

        /// <summary>Deprecated - will be removed</summary>
        Rear,
        
        /// <summary>Deprecated - will be removed</summary>
        RearBars,
        
        /// <summary>Deprecated - will be removed</summary>
        RearRange,
        
        /// <summary>Deprecated - will be removed</summary>
        RearFallingPeak,
        
        /// <summary>Deprecated - will be removed</summary>
        RearPeak,
        
        /// <summary>Deprecated - will be removed</summary>
        Reig,
        
        /// <summary>Deprecated - will be removed</summary>
        ReigBars,
        
        /// <summary>Deprecated - will be removed</summary>
        ReigRange,

        /// <summary>Color of the gross speech banana on a DSL test</summary>
        SpeechBanana,

        /// <summary>Color of the filling on the gross speech banana on a DSL test when in VSP mode</summary>
        SpeechBananaFill,

        /// <summary>Color of the speech letters when in DSL test</summary>
        SpeechLetters,

        /// <summary>Deprecated - will be removed</summary>
        SeverityHeadlines,

        /// <summary>Color of the fitted target curve</summary>
        Target,
        
        /// <summary>Color of the area in where the target curve are allowed to be placed by the current mode</summary>
        TargetBoundary,

        /// <summary>Color of the normative curve for tube calibration</summary>
        TubeCalibrationNormativeArea,
        
        /// <summary>Color of an inner line at top normative curve for tube calibration</summary>
        UnusableBoundary,
        
        /// <summary>Obsolete - not in use any longer - will be removed</summary>
        UnusableArea,

        /// <summary>Deprecated - will be removed</summary>
        VocalEffort,

        /// <summary>Deprecated - will be removed</summary>
        VocalEffortRange,

        /// <summary>Deprecated - will be removed</summary>
        Reor,
        
        /// <summary>Deprecated - will be removed</summary>
        ReorBars,
        
        /// <summary>Deprecated - will be removed</summary>
        ReorRange,
        
        /// <summary>Deprecated - will be removed</summary>
        ReorFallingPeak,
        
        /// <summary>Deprecated - will be removed</summary>
        ReorPeak,
        
        /// <summary>Obsolete - not in use any longer - will be removed</summary>
        MPO,

        /// <summary>Color of the speech region overlay</summary>
        SpeechRegion,

        /// <summary>Deprecated - will be removed</summary>
        PaaPredictedAidedThreshold,
        
        /// <summary>Deprecated - will be removed</summary>
        PaaTargetAidedThreshold,

        /// <summary>Counts the numbers of elements</summary>
        [XmlIgnore]
        Count,

        /// <summary>colour of the normative area of the probe-tube calibration graph (495)</summary>
        TubeCalibrationGraph = 32768,

        /// <summary>the probe-tube calibration dialog's (496) name for the same normative-area colour</summary>
        POLYGON_TUBECALIBRATIONFRAME = TubeCalibrationGraph,
        // the colour names the REM graph (494) reads
        SeverityHeadline = SeverityHeadlines,
        SpeechBananaBorder = SpeechBanana,
        SpeechBananaRegion = SpeechBananaFill,
        SpeechLetter = SpeechLetters,
        ThreshPredictedAide = PaaPredictedAidedThreshold,
        UnusableAreaBbgColor = UnusableArea,
        UnusableAreaIndicatorsColor = UnusableBoundary,
    }
}
