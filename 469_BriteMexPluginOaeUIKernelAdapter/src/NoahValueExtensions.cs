namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using BriteMex.Data.Common;

    /// <summary>
    /// The converters call the Noah value conversions as extension methods (dB.ToDb10(),
    /// dB10.FromDb10(), …); these forward to NoahConvert (384), which holds the conversions and
    /// their undefined-value rule.
    /// </summary>
    internal static class NoahValueExtensions
    {
        internal static short ToDb10(this double dB) { return NoahConvert.ToDb10(dB); }

        internal static double FromDb10(this short dB10) { return NoahConvert.FromDb10(dB10); }

        /// <summary>Ear canal volume in hundredths of a cm³.</summary>
        internal static short ToCc100(this double cc) { return NoahConvert.ToHundredths(cc); }

        internal static double FromCc100(this short cc100) { return NoahConvert.FromHundredths(cc100); }

        internal static short FromDouble(this double value) { return NoahConvert.FromDouble(value); }

        internal static double ToDouble(this short value) { return NoahConvert.ToDouble(value); }

        internal static TBool ToTBool(this bool value) { return NoahConvert.ToTBool(value); }

        internal static bool FromTBool(this TBool value) { return NoahConvert.FromTBool(value); }
    }
}
