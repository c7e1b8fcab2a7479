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
        Plus450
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
        Minus100
    }

    public enum EtfpSweepSpeed
    {
        Speed50,
        Speed100,
        Speed200,
        Speed400,
        Speed600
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
        ETFPExtendedScale
    }
}
