/*
 * Loads the coupler PNG embedded in the executing assembly and returns it as an Image. Each call
 * reopens the resource stream and stores it in a static field.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Rem.Utility
{
    public static class RecdImage
    {
        private static Stream recdStream;

        public static Image GetRecdImage()
        {
            // The name must match the embedded resource's namespace-qualified path, or no stream
            // is found.
            recdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BriteMex.Plugin.Rem.Utility.Resources.coupler_24x24.png");
            return CreateImageFromStream(recdStream);
        }

        private static Image CreateImageFromStream(Stream stream)
        {
            return Image.FromStream(stream);
        }

    }
}
