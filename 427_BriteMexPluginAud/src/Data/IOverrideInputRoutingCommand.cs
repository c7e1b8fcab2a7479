using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary>Allows Override of Aux IO Input</summary>
	public interface IOverrideInputRoutingCommand : IDeviceCommand
	{
		/// <summary> true to route from line-in</summary>
		bool RouteFromLineIn { set; }

		/// <summary> true to route from talkback-microphone</summary>
		bool RouteFromTalkbackMicrophone { set; }
	}
}
