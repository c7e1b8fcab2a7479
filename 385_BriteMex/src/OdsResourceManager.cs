/*
 * Provides one shared ResourceManager for the localized strings that the diagnostic dialogs read.
 * The static field is built once, when the type is initialized.
 */
using System;
using System.Reflection;
using System.Resources;


namespace BriteMex
{
    internal sealed class OdsResourceManager
    {
        //  Constructors
        private OdsResourceManager()
        {}

        // Static Methods
        private static ResourceManager InitializeOdsResourceManager()
        {
            Type type = typeof(OdsResourceManager);
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

            string[] resourceNames = assembly.GetManifestResourceNames();
            foreach (string name in resourceNames)
            {
                // Uses the first manifest resource whose name contains the class name and drops
                // its last dot-separated segment. For example,
                // "BriteMex.OdsResourceManager.resources" becomes the base name
                // "BriteMex.OdsResourceManager".
                if (name.IndexOf(type.Name) >= 0)
                {
                    int lastIndexOfDot = name.LastIndexOf(".");
                    string fileName = name.Substring(0, lastIndexOfDot);
                    return new ResourceManager(fileName, assembly);
                }
            }
          
            // Reached only when no resource name matches. Because this runs from the static field
            // initializer, Instance then fails with a TypeInitializationException.
            throw new MissingManifestResourceException ();
        }

        // Properties
        public static ResourceManager Instance
        {
            get
            {
                return rs;
            }
        }


        //  Fields
        private static readonly ResourceManager rs = InitializeOdsResourceManager();
    }
}
