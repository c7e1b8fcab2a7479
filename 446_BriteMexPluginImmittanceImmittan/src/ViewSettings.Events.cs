using System;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
	/// <summary>
	/// The change notice of ViewSettings: any of its five views changed (or was replaced); the sender is that view.
	/// </summary>
	public partial class ViewSettings
	{
		public event ViewSettingsBase.ViewSettingsChangeEventHandler SettingsChanged;

		private void OnSettingsChanged(object sender, ViewSettingsChangeEventArgs arg)
		{
			if (null != this.SettingsChanged)
			{
				this.SettingsChanged(sender, arg);
			}
		}
	}
}
