using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// IDSDeviceHandlerProvider
	/// </summary>
	public interface IDSDeviceHandlerProvider
	{
		/// <summary>
		/// GetDSDeviceHandler
		/// </summary>
		object GetDSDeviceHandler(DSDeviceType deviceType);
	}
}
