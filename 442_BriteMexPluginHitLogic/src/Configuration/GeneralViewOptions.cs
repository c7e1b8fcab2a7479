using System.Xml.Serialization;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// View options shared by the HIT test screens.
    /// </summary>
    [XmlRoot(Namespace = Namespace)]
    public class GeneralViewOptions : HitViewOptionBase
    {
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
