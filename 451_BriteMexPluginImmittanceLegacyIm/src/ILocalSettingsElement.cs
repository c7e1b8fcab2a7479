using Microsoft.Win32;

namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>LocalSettingsElement represents and element in a list typed on<see cref="RegistryValueKind"/>.</para>
	/// </summary>
	public interface ILocalSettingsElement
	{
		/// <summary>
		/// <para>Name of element.</para>
		/// </summary>
		string Name { get; }

		/// <summary>
		/// <para>Value of element.</para>
		/// </summary>
		object Value { get; }
	}
}
