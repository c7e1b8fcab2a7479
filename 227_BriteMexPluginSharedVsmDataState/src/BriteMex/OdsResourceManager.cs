/*
 * Builds one shared ResourceManager for the assembly's localized strings once, in the static
 * constructor; the curve, point and exception classes read their messages through Instance.
 */
using System;
using System.Reflection;
using System.Resources;

namespace BriteMex
{
    internal sealed class OdsResourceManager
    {
        private static readonly ResourceManager resourceManager;

        private OdsResourceManager()
        {
        }

        static OdsResourceManager()
        {
            Type type = typeof(OdsResourceManager);
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                if (resourceName.IndexOf(type.Name) >= 0)
                {
                    // Cutting at the last dot drops the final extension, such as .resources,
                    // leaving the base name ResourceManager expects.
                    int extensionIndex = resourceName.LastIndexOf(".");
                    resourceManager = new ResourceManager(resourceName.Substring(0, extensionIndex), assembly);
                    return;
                }
            }
            // Then every use of Instance throws TypeInitializationException.
            throw new MissingManifestResourceException();
        }

        public static ResourceManager Instance
        {
            get { return resourceManager; }
        }
    }
}
