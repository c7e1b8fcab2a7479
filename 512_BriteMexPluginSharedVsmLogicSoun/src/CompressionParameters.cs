namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl{
	/// <summary>
	/// Plain value pair with no validation; any threshold or ratio is accepted and passed on as
	/// set.
	/// </summary>
	public struct CompressionParameters
	{
		///<summary>
		/// Threshold compare with to envelope.
		/// When envelope is larger than threshold the gain will begin dividing.
		/// RMS convention 0 dB RMS equals -16 dB (FullScal) respectibly -92 dB (NOAH-2-Level)
		/// </summary>
		public double CompressionThreshold;
		///<summary>
		/// Ratio for dividing the gain
		/// </summary>
		public double CompressionRatio;
	}

}
