using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// 24 array of TAmbientNoiseStatus
	/// </summary>
	public class TAmbientNoiseCurve24 : ArrayOf<TAmbientNoiseStatus>, IBaseElement
	{
        /// <summary>Gets the size of this ambient noise curve</summary>
        public const int Size = 24;

        /// <summary>
        /// Gets the size of this array
        /// </summary>
        /// <returns>The size of this array</returns>
        protected override int GetSize()
        {
            // Tied to the public Size constant so the array length and the constant cannot drift
            // apart.
            return Size;
        }

        /// <summary>
        /// Returns whether this curve is valid
        /// </summary>
        /// <returns>Always true</returns>
        public override bool IsValid()
        {
            // A curve always counts as valid, even when all 24 entries hold default values.
            return true;
        }
	}
}
