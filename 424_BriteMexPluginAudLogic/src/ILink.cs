/*
 * Contract whose one method loads from an XML path and a version string.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public interface ILink
    {
        void LoadFromXml(string xmlPath, string version);
    }
}
