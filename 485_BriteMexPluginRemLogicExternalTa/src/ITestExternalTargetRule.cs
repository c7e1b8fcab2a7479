namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Interface for external rules that provide additional informations used for A/B tests
	/// 
	/// <para>Usage of the interface is optional</para>
	/// </summary>
	public interface ITestExternalTargetRule
	{
		/// <summary>
		/// Writes all internal variables to XML.
		/// </summary>
		void PersistRuleState(string path = null);
	}
}
