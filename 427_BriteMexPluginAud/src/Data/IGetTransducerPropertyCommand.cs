using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data 
{
    /// <summary>
    /// Provides the command to retrieve the transducer property on the particular socket
    /// </summary>
    public interface IGetTransducerPropertyCommand : IDeviceCommand
    {
        /// <summary>
        /// Gets or sets the socket to retrieve the transducer properties.
        /// </summary>
        SocketId SocketId { get; set; }

        /// <summary>
        /// Gets the value for ret spl standard 
        /// </summary>
        RetSplStandard RetSplStandard { get; }
    }
}
