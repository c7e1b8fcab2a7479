using BriteMex.Plugin;
using System;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// A singelton that gives access to a shared instance of a IDiResolver.
    /// Allows nested class to refere to the IDiResolver without having to pass
    /// a reference to it to all of the objects subconstructors.
    /// </summary>
    public class DiContainerClass
    {
        /// <summary>
        /// Plain static field with no lock or volatile, so the setter gives no ordering guarantee
        /// to other threads; a resolver set on one thread may not be seen on another.
        /// </summary>
        static IDiResolver _instance;

        /// <summary>
        /// Property for accessing the shared instance of the IDiResolver
        /// </summary>
        public static IDiResolver Instance
        {
            get
            {
                // If the instance has not been set yet then fail
                if (_instance == null)
                {
                    throw new InvalidOperationException("Resolver not set by plugin yet.");
                }

                return _instance;
            }
        }

        // Set the shared instance of the IDiResolves without going trogu the constructor
        public static void SetResolver(IDiResolver resolver)
        {
            // Null is accepted here, so passing null puts the property back into its failing
            // state. A later call replaces the earlier resolver.
            _instance = resolver;
        }
    }
}
