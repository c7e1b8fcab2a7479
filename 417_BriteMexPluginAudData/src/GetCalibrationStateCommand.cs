/*
 * Reports calibration as valid and offers no available sockets. The SocketId set through the
 * interface is stored, but none of the answers depend on it.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class GetCalibrationStateCommand : IGetCalibrationStateCommand
    {
        #region IGetCalibrationStateCommand Members

        SocketId IGetCalibrationStateCommand.SocketId { get; set; }

        bool IGetCalibrationStateCommand.CalibrationValid
        {
            get { return true; }
        }

        SocketId[] IGetCalibrationStateCommand.AvailableSocketIds
        {
            get { return new SocketId[0] {}; }
        }

        #endregion
    }
}
