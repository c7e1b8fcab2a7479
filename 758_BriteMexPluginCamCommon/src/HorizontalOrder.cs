using System.ComponentModel;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Where the pictures of the left ear (blue panel) and of the right ear (red panel) stand
    /// beside the live or edited picture.
    /// </summary>
    [TypeConverter(typeof(CamEnumConverter))]
    public enum HorizontalOrder
    {
        /// <summary>Left ear pictures on the left, right ear pictures on the right.</summary>
        LeftRight,
        /// <summary>Right ear pictures on the left, left ear pictures on the right.</summary>
        RightLeft,
        // The names the edit view uses; each places the panels as the live view does.
        RightToLeft = LeftRight,
        LeftToRight = RightLeft,
    }
}
