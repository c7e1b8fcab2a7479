/*
 * Finds the first embedded resource whose manifest name contains this class's name and exposes a
 * ResourceManager for it through Instance. If no name matches, the type initializer throws
 * MissingManifestResourceException.
 */
using System;
using System.Resources;
using System.Reflection;

namespace BriteMex
{
    internal sealed class OdsResourceManager
    {
        private static readonly ResourceManager rs;

        private OdsResourceManager() { }

        static OdsResourceManager()
        {
            Type t = typeof(OdsResourceManager);
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            
            foreach (string resourceName in asm.GetManifestResourceNames())
            {
                if (resourceName.IndexOf(t.Name) >= 0)
                {
                    // Drops the text after the last dot, so "A.OdsResourceManager.resources"
                    // becomes the base name "A.OdsResourceManager".
                    int idx = resourceName.LastIndexOf(".");

                    rs = new ResourceManager(resourceName.Substring(0, idx), asm);

                    return;
                }
            }

            throw new MissingManifestResourceException();
        }

        public static ResourceManager Instance
        {
            get { return rs; }
        }
    }
}
