using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Reaches one step past MaximumPressure, which ends at Plus400.
    /// </summary>
    public enum EtfpPositivePressure
    {
        Plus100,
        Plus150,
        Plus200,
        Plus250,
        Plus300,
        Plus350,
        Plus400,
        Plus450,
        // Members of the version the callers use.
        p100 = Plus100,
        p150 = Plus150,
        p200 = Plus200,
        p250 = Plus250,
        p300 = Plus300,
        p350 = Plus350,
        p400 = Plus400,
        p450 = Plus450,
    }

    /// <summary>
    /// Starts at Minus450, so it lacks the Minus500 to Minus600 values of MinimumPressure.
    /// </summary>
    public enum EtfpNegativePressure
    {
        Minus450,
        Minus400,
        Minus350,
        Minus300,
        Minus250,
        Minus200,
        Minus150,
        Minus100,
        // Members of the version the callers use.
        n450 = Minus450,
        n400 = Minus400,
        n350 = Minus350,
        n300 = Minus300,
        n250 = Minus250,
        n200 = Minus200,
        n150 = Minus150,
        n100 = Minus100,
    }

    public enum EtfpSweepSpeed
    {
        Speed50,
        Speed100,
        Speed200,
        Speed400,
        Speed600,
        // Members of the version the callers use.
        fiftyDaPS = Speed50,
        HundredDaPS = Speed100,
        TwoHundredDaPS = Speed200,
        FourHundredDaPS = Speed400,
        SixHundredDaPS = Speed600,
    }
}

namespace BriteMex.Plugin.Immittance2.Configuration.ETFP
{
    /// <summary>
    /// Selects which pressure range the ETFP result is drawn over; ETFPPositive is the default.
    /// </summary>
    public enum ETFPPressureScale
    {
        ETFPPositive,
        ETFPNegative,
        ETFPPositiveAndNegativeScale,
        ETFPExtendedScale,
        // Members of the version the callers use (imm458), not offered in the option grid.
        [System.ComponentModel.Browsable(false)] Automatic = 36864,
        [System.ComponentModel.Browsable(false)] Manual300Dapa = 36865,
        [System.ComponentModel.Browsable(false)] Manual500Dapa = 36866,
        [System.ComponentModel.Browsable(false)] Manual800Dapa = 36867,
    }
}
