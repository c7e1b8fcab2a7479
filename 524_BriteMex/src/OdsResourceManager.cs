/*
 * Locates the assembly's embedded resource table once, in the static constructor, and exposes one
 * shared ResourceManager that the sound graphs use for their localized error messages.
 */
using System;
using System.Reflection;
using System.Resources;

namespace BriteMex
{
    /// <summary>
    /// Singleton class for embedded resources
    /// </summary>
    internal sealed class OdsResourceManager
    {
        private static readonly ResourceManager rs;

        private OdsResourceManager() { }

        static OdsResourceManager()
        {
            // Search for our type.
            Type t = typeof(OdsResourceManager);
            Assembly ass = Assembly.GetExecutingAssembly();
            foreach (string name in ass.GetManifestResourceNames())
            {
                // The first manifest name containing the class name wins, and the text after its
                // last dot is stripped, so "BriteMex.OdsResourceManager.resources" gives the base
                // name "BriteMex.OdsResourceManager".
                if (name.IndexOf(t.Name) >= 0)
                {
                    int pos = name.LastIndexOf(".");
                    rs = new ResourceManager(name.Substring(0, pos), ass);
                    return;
                }
            }
            // Because this is thrown from a static constructor, callers see it as a
            // TypeInitializationException on first use.
            throw new MissingManifestResourceException();
        }

        public static ResourceManager Instance
        {
            get { return rs; }
        }
    }
}
