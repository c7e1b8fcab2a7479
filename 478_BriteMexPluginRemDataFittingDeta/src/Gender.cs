// ReSharper disable CheckNamespace
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Stored as a short, which fixes the size of the serialized value. Unknown is 0, so an unset
    /// value reads as Unknown.
    /// </summary>
    public enum Gender : short
    {
        /// <summary>
        /// Unknown gender.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Female gender.
        /// </summary>
        Female,
        // name the REM configuration (477) uses
        Unspecified = Unknown,
    }
}
