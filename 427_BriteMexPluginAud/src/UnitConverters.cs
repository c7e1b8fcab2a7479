using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Shows a level setting with its unit, decibel.
    /// </summary>
    public class DecibelConverter : UnitTypeConverter
    {
        public DecibelConverter()
            : base(AudStringResources.Decibel)
        {
            Add(AudStringResources.Decibel, 1);
        }
    }

    /// <summary>
    /// Shows a frequency setting with its unit, hertz.
    /// </summary>
    public class HertzConverter : UnitTypeConverter
    {
        public HertzConverter()
            : base(AudStringResources.Hz)
        {
            Add(AudStringResources.Hz, 1);
        }
    }

    /// <summary>
    /// Shows a time setting with its unit, milliseconds.
    /// </summary>
    public class MilliSecondConverter : UnitTypeConverter
    {
        public MilliSecondConverter()
            : base(AudStringResources.MilliSecond)
        {
            Add(AudStringResources.MilliSecond, 1);
        }
    }

    /// <summary>
    /// Shows a setting in percent.
    /// </summary>
    public class PercentConverter : UnitTypeConverter
    {
        public PercentConverter()
            : base(AudStringResources.Percent)
        {
            Add(AudStringResources.Percent, 1);
        }
    }
}
