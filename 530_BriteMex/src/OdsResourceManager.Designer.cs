#pragma warning disable 1591

namespace BriteMex {
    using System;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class OdsResourceManager {
        
        private OdsResourceManager() {
        }
        
        private static global::System.Resources.ResourceManager InitializeOdsResourceManager() {

            System.Type viewOwningTypeForResourceLookup    = typeof(OdsResourceManager);
            
             // Get the assembly in which the resx files for the current View were placed.
            System.Reflection.Assembly currentAssembly  = System.Reflection.Assembly.GetExecutingAssembly();
            
            // Get the resource base name.
            string assemblyQualifiedName  = null;
            
            foreach (string resourceName  in currentAssembly.GetManifestResourceNames()) {
                
                if (resourceName.IndexOf(viewOwningTypeForResourceLookup.Name) >= 0) {
                    int lastumberOfChar  = resourceName.LastIndexOf(".");
                    assemblyQualifiedName  =  resourceName.Substring(0, lastumberOfChar);
                    return new global::System.Resources.ResourceManager(assemblyQualifiedName, currentAssembly);
                }
            }

            throw new System.Resources.MissingManifestResourceException();
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager Instance {
            get {
                return rs;
            }
        }
        static readonly System.Resources.ResourceManager rs = InitializeOdsResourceManager();
    }
}

#pragma warning restore 1591
