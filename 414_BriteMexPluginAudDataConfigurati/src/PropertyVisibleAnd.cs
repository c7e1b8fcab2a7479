using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Visible when both visibilities are.
	/// </summary>
	public class PropertyVisibleAnd<T1, T2> : IPropertyVisibility
		where T1 : IPropertyVisibility, new()
		where T2 : IPropertyVisibility, new()
	{
		public bool Visible
		{
			get { return new T1().Visible && new T2().Visible; }
		}
	}
}
