using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary>IGetSocketTransducerInfoCommand exposed to uController driver AcpTransducers</summary>
	public interface IGetSocketTransducerInfoCommand : IDeviceCommand
	{
		/// <summary>socket to get transducer information for.</summary>
		SocketId SocketId { get; set; }
	}

}
