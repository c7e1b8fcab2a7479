// The REM configuration's display texts of its own enums (EnumStrings.resx), read by LocalEnumTypeConverter.
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    internal class EnumStrings
    {
        static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new System.Resources.ResourceManager("BriteMex.Plugin.Rem.Data.Configuration.EnumStrings", typeof(EnumStrings).Assembly)); }
        }
    }
}
