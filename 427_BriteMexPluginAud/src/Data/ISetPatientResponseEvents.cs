using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> Enable Responder </summary>
	public interface ISetPatientResponseEvents : IDeviceCommand
	{
		/// <summary> Responder state</summary>
		EarStates ResponderEnabled { get; set; }
	}
}
