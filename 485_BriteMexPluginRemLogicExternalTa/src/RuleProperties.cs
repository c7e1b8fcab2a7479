using System;

namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Class to store target rule properties.
	/// </summary>
	public class RuleProperties
	{
		/// <summary>
		/// Gets/Sets a readable name of the target rule.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule supports signals like REIG, etc.
		/// </summary>
		public bool SupportsSignalSpectrum { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule is able to calculate REIG.
		/// </summary>
		public bool CanCalculateReig { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule is able to calculate REAG.
		/// </summary>
		public bool CanCalculateReag { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule is able to calculate REAR.
		/// </summary>
		public bool CanCalculateRear { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule is able to predict the foucs value and return it among the apllied REUG or RECD curve.
		/// </summary>
		public bool CanPredictReug { get; set; }

		/// <summary>
		/// Gets/Sets a flag, whether the target rule is able to reduce the foucs values, which was predicted at a previous run and probably included among the applied REUG/RECD curve.
		/// </summary>
		public bool CanPredictRecdh { get; set; }

		/// <summary>
		/// Return JALVETRO proprietary REM format version, which should be used for outputs from the target rule.
		/// </summary>
		/// <returns>Format version</returns>
		public int DataFormatVersion { get; set; }

		/// <summary>
		/// Target rule version. Arbitrary number.
		/// </summary>
		/// <returns>Target rule version as specified by user.</returns>
		public Version TargetRuleVersion { get; set; }

		// Added for Loudness Scaling
		/// <summary>
		/// External target rule undefined value
		/// </summary>
		public int UndefinedValue { get; set; }
		/// <summary>
		/// External target rule support adult equivalent value boolean
		/// </summary>
		public bool ProvideAdultEquivalentAudiogram { get; set; }
	}
}
