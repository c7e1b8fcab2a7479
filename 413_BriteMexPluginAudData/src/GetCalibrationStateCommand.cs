/*
 * Builds the "ENCS" query for one output socket and exposes the calibration-valid flag held in
 * shared state for that socket. AvailableSocketIds lists every socket value a caller can choose.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Linq;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get calibration state for a transducer on a specified output socket.
    /// </summary>
    public class GetCalibrationStateCommand : AlligatorCommand, IGetCalibrationStateCommand, IDeviceCommand
    {
        internal SocketId socketId;

        public override byte[] GetCommand()
        {
            // The socket is sent as its enum number; for example, socket value 2 gives "ENCS 2;".
            string s = "ENCS " + ((int)this.socketId) + ";";
            return System.Text.Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get
			{
                return this.socketId;
			}

            set
			{
                this.socketId = value;
			}
        }

        public bool CalibrationValid
        {
            get
            {
                // Reads the shared per-socket flag table by socket number, not any value kept on
                // this object.
                return TheAlligatorSharedMembers.transducerCalibValid[(int)this.socketId];
            }
        }

		public virtual SocketId[] AvailableSocketIds
		{
			get
			{
				// Returns every defined SocketId value, in enum order.
				return Enum.GetValues(typeof(SocketId)).Cast<SocketId>().ToArray();
			}
		}
    }
}
