/*
 * Holds only a socket id, settable through the interface, and adds no other members.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    public class GetSocketTransducerInfoCommand : IGetSocketTransducerInfoCommand
    {
        SocketId IGetSocketTransducerInfoCommand.SocketId { get; set; }
    }
}
