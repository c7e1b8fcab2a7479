using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary> IGetCalibrationStateCommand gets the state the device</summary>
	/// <remarks> Sample Usage
	/// GetCalibrationStateCommand cmd = new GetCalibrationStateCommand(); 
	/// cmd.SocketId = SocketID.Socket1;
	/// if( device.Execute( cmd )
	/// {
	///     if( cmd.CalibrationValid )  
	///     {
	///       //have valid calibration data
	///     }
	/// }    
	/// </remarks>
	/// <seealso cref="IGetCalibrationStateCommand"/>
	/// <seealso cref="SocketId"/>
	/// <seealso cref="ICalibrationInfo"/>
	/// <seealso cref="CalibrationInfo"/>
	/// <seealso cref="GetCalibrationStateCommand"/>
	/// <seealso cref="IModifyCalibrationInfoCommand"/>
	public interface IGetCalibrationStateCommand : IDeviceCommand
	{
		/// <summary> SocketId of the transducer to acquire the calibration validity</summary>
		SocketId SocketId { get; set; }

		/// <summary> Gets whether the calibration is valid.</summary>
		bool CalibrationValid { get; }

		/// <summary> Sockets available on the device</summary>
		SocketId[] AvailableSocketIds { get; }
	}
}
