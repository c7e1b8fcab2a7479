// The REM plug-in's enum display texts (EnumStrings.resx), read by name as the StronglyTypedResourceBuilder class would.
namespace BriteMex.Plugin.Rem
{
    internal class EnumStrings
    {
        static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new System.Resources.ResourceManager("BriteMex.Plugin.Rem.EnumStrings", typeof(EnumStrings).Assembly)); }
        }
    }
}
