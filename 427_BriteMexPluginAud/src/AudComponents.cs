/*
 * Gathers the plugin's component names as string constants: the device manager, an ACP device,
 * services, one entry per test process from tone to Oldenburg, and the configuration. Each value
 * spells its member's own name.
 */
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    public static class AudComponents
    {
        /// <summary>
        /// These are const, so C# copies each value into every assembly that reads it at compile
        /// time; changing a string means rebuilding those callers.
        /// </summary>
        public const string DeviceManager = "DeviceManager";
        public const string ACPDevice = "ACPDevice";
        public const string Services = "Services";
        public const string ToneProcess = "ToneProcess";
        public const string SpeechProcess = "SpeechProcess";
        public const string SISIProcess = "SISIProcess";
        public const string ABLBProcess = "ABLBProcess";
        public const string MLDProcess = "MLDProcess";
        public const string DLIProcess = "DLIProcess";
        public const string QuickSINProcess = "QuickSINProcess";
        public const string LipReadProcess = "LipReadProcess";
        public const string BekesyProcess = "BekesyProcess";
        public const string PediatricProcess = "PediatricProcess";
        public const string TinnitusProcess = "TinnitusProcess";
        public const string LoudnessScalingProcess = "LoudnessScalingProcess";
        public const string ANLProcess = "ANLProcess";
        public const string OldenburgProcess = "OldenburgProcess";
        public const string Configuration = "Configuration";
    }
}
