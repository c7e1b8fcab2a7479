using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> Activaliate command from driver ACP </summary>
	public interface IActivateAudiometerCommand : IDeviceCommand
	{
		/// <summary> true to activate the audiometer, false otherwise</summary>
		bool Active { set; }
	}
}
