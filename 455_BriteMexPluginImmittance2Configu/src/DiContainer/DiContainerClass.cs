using System;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance2.DiContainer
{
    /// <summary>
    /// The DI resolver the Immittance2 plug-in hands its parts (set by the plug-in at start).
    /// </summary>
    public class DiContainerClass
    {
        private static IDiResolver _instance;

        public static IDiResolver Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Resolver not set by plugin yet.");
                }
                return _instance;
            }
        }

        public static void SetResolver(IDiResolver resolver)
        {
            _instance = resolver;
        }
    }
}
