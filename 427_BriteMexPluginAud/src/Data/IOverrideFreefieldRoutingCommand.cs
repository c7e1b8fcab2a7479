using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary>Allows Override of Aux IO Output</summary>
	public interface IOverrideFreefieldRoutingCommand : IDeviceCommand
	{
		/// <summary>true to route to line-out</summary>
		bool RouteToLineOut { set; }

		/// <summary> dtrue to route to speaker-out</summary>
		bool RouteToSpeakerOut { set; }
	}
}
