namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	#region enum ModuleId
	/// <summary>
	/// Module identifiers
	/// </summary>
	public enum ModuleId
	{
		// NOTE! Code generation ship REMOVES the default zero-id i.e. do not write "Unknown"
		Vsm = 9651,
		/// <summary>
		/// Zero is deliberately not used as an identifier, since code generation drops a zero
		/// default value.
		/// </summary>
		Zodiac = 1234
	}
	#endregion
}
