/*
 * Reports TransSpeciTrueRetspl as the RETSPL standard whichever socket is set through the
 * interface. The stored SocketId is never consulted.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class GetTransducerPropertyCommand : IGetTransducerPropertyCommand
    {
        #region IGetTransducerPropertyCommand Members

        SocketId IGetTransducerPropertyCommand.SocketId { get; set; }

        RetSplStandard IGetTransducerPropertyCommand.RetSplStandard
        {
            get { return RetSplStandard.TransSpeciTrueRetspl; }
        }

        #endregion
    }
}
