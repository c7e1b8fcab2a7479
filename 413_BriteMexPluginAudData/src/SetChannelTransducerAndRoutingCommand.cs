/*
 * Builds the ASCII bytes of the command that sets both channels' transducers and routes from the
 * four public fields.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Selects the transducer class and socket side of both channels: "SCT transducer1 route1 transducer2 route2;".
    /// </summary>
    internal class SetChannelTransducerAndRoutingCommand : AlligatorCommand, IDeviceCommand
    {
        public ChannelTransducer Channel1_transducer_id;

        public ChannelTransducer Channel2_transducer_id;

        public ChannelRouteId Channel1_route_id;

        public ChannelRouteId Channel2_route_id;

        public override byte[] GetCommand()
        {
            // Each enum is written as its integer in the invariant culture, so the digits are
            // never localized; transducer 2, route 0, transducer 3, route 1 give "SCT 2 0 3 1;".
            return Encoding.ASCII.GetBytes("SCT " + ((int)(this.Channel1_transducer_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Channel1_route_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Channel2_transducer_id)).ToString(CultureInfo.InvariantCulture) + " " + ((int)(this.Channel2_route_id)).ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
