/*
 * Looks for a resource set in the executing assembly whose manifest name contains this class's
 * name. It builds one shared ResourceManager for it the first time the type is used.
 */
using System;
using System.Resources;
using System.Reflection;

namespace BriteMex
{
    internal sealed class OdsResourceManager
    {
        private OdsResourceManager(){ }

        private static ResourceManager InitializeOdsResourceManager()
        {
            Type myTypeOS = typeof(OdsResourceManager);
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            foreach (string resource in myAssembly.GetManifestResourceNames())
            {
                if (resource.IndexOf(myTypeOS.Name) >= 0)
                {
                    // Drops the last dot segment, so a name like "X.OdsResourceManager.resources"
                    // becomes the base name "X.OdsResourceManager" that ResourceManager expects.
                    int index = resource.LastIndexOf(".");
                    return new System.Resources.ResourceManager(resource.Substring(0, index), myAssembly);
                }
            }

            // Because this runs from a static field initializer, this exception reaches callers
            // wrapped in a TypeInitializationException.
            throw new System.Resources.MissingManifestResourceException();
        }

        public static System.Resources.ResourceManager Instance
        {
            get { return rs; }
        }

        private static readonly ResourceManager rs = InitializeOdsResourceManager();
    }
}
