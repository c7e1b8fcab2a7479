/*
 * Finds the first embedded resource whose name contains this class's name and exposes a
 * ResourceManager for it. If nothing matches, the type initializer throws
 * MissingManifestResourceException.
 */
using System.Reflection;
using System.Resources;

namespace BriteMex {
    /// <summary>
    /// Manages access to embedded string resources.
    /// </summary>
    internal sealed class OdsResourceManager {
        private static readonly ResourceManager rs;
        private OdsResourceManager() {
        }
        static OdsResourceManager() {
            var t = typeof(OdsResourceManager);
            var asm = Assembly.GetExecutingAssembly();
            foreach (var n in asm.GetManifestResourceNames()) {
                if (n.IndexOf(t.Name) >= 0) {
                    // Drops the last extension to get the base name, so
                    // "A.OdsResourceManager.resources" becomes "A.OdsResourceManager".
                    var pos = n.LastIndexOf(".");
                    rs = new ResourceManager(
                            n.Substring(0, pos), asm);
                    return;
                }
            }
            throw new MissingManifestResourceException();
        }
        public static ResourceManager Instance {
            get {
                return rs;
            }
        }
    }
}
