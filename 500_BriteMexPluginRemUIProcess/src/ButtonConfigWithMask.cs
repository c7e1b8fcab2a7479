using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>A target button's configuration and the ears whose preview target it may show.</summary>
    public class ButtonConfigWithMask
    {
        public IButtonConfig Buttonconfig { get; set; }
        public bool LeftEnabled { get; set; }
        public bool RightEnabled { get; set; }
    }
}
