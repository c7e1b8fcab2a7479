namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Conversions of the stored "undefined" integer (-32767, Constants.ValueNotSet, the UndefInt
    /// of the Noah data types) into the nullable values the WPF views bind to: undefined becomes
    /// null, any other value is kept.
    /// </summary>
    internal static class Defines
    {
        /// <summary>
        /// The SII values of the PTA table: undefined gives null (an empty cell).
        /// </summary>
        public static int? ConvertFromUndefInt(int value)
        {
            return value == Constants.ValueNotSet ? (int?)null : value;
        }

        /// <summary>
        /// A nullable stored value (the LIPread SNR): null or undefined gives null.
        /// </summary>
        public static short? From_NullableUndefInt_To_Nullable(this short? value)
        {
            return value == Constants.ValueNotSet ? null : value;
        }
    }
}
