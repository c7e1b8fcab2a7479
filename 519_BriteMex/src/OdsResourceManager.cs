/*
 * Finds, once at type initialization, the embedded resource whose manifest name contains this
 * class's name, and shares a single ResourceManager for message strings through Instance.
 */
using System;
using System.Resources;
using System.Reflection;

namespace BriteMex
{
    // Helper class that provides the resources (messages) programmatically.
    internal sealed class OdsResourceManager
    {
        private static readonly ResourceManager rs;

        // Constructor of this class
        private OdsResourceManager()
        {
        }

        /// <summary>
        /// Runs before the first use of Instance; the first manifest name containing the class name
        /// wins, and any later matching resource is ignored.
        /// </summary>
        static OdsResourceManager()
        {
            Type t = typeof(OdsResourceManager);
            Assembly current = Assembly.GetExecutingAssembly();
            foreach (string name in current.GetManifestResourceNames())
            {
                if (name.IndexOf(t.Name) >= 0)
                {
                    // Drops the last dot segment to get the base name, e.g.
                    // BriteMex.OdsResourceManager.resources becomes BriteMex.OdsResourceManager.
                    int n = name.LastIndexOf(".");
                    string baseName = name.Substring(0, n);
                    rs = new ResourceManager(baseName, current);
                    return;
                }
            }
            // With no matching resource the type initializer fails, so every access to Instance
            // throws TypeInitializationException.
            throw new MissingManifestResourceException();
        }

        public static ResourceManager Instance
        {
            get
            {
                return rs;
            }
        }
    } // class OdsResourceManager
}
