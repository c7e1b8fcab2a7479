using System.Collections.Generic;
using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> IGetTransducerInfoCommand reads transducers information from the device</summary>
	/// <remarks>
	/// <b>Sample Usage</b>
	/// GetTransducerInfoCommand cmd = new GetTransducerInfoCommand();
	/// if( device.Execute( cmd ) )
	/// {
	///		//properies are populated - iterate thru collection
	/// }
	/// </remarks>
	public interface IGetTransducerInfoCommand : IDeviceCommand
	{
		/// <summary>Collection of transducer information</summary>
		Dictionary<Transducers, TransducerInfo> TransducerInfo { get; }
	}
}
