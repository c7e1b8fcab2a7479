using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Shows the video otoscopy enums with the texts of CamEnumStrings in the options.
    /// </summary>
    public class CamEnumConverter : EnumTypeConverter
    {
        public CamEnumConverter()
            : base(typeof(CamEnumStrings))
        {
        }
    }
}
