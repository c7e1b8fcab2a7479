using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic.DeviceManager
{
    /// <summary>
    /// The audiometer device the standalone service window connected, published for the code the
    /// window reaches.
    /// </summary>
    public static class DeviceHolder
    {
        public static AlligatorDevice Device { get; set; }
    }
}
