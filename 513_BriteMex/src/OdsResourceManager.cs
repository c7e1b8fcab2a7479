namespace BriteMex {
using System;
using System.Resources;
using System.Reflection;

/// <summary>
/// This class provides static access to the ResourceManager for this assembly.
/// </summary>

internal sealed class OdsResourceManager {
   static readonly ResourceManager rs;
         
   OdsResourceManager() {
   }

   /// <summary>
   /// Picks the first manifest resource whose name contains the class name and strips the last
   /// dot-separated part, e.g. "BriteMex.OdsResourceManager.resources" becomes base name
   /// "BriteMex.OdsResourceManager".
   /// </summary>
   static OdsResourceManager() {
      Type type = typeof(OdsResourceManager);
      Assembly asm = Assembly.GetExecutingAssembly();
      string[] names = asm.GetManifestResourceNames();
      foreach(string iterName in names) {
         if (iterName.IndexOf(type.Name) >= 0) {
            int pos = iterName.LastIndexOf(".");
            string basename = iterName.Substring(0, pos);
            rs = new ResourceManager(basename, asm);
            return;
         }
      }

      // No match makes type initialization fail.
      throw new MissingManifestResourceException();
   }
   
   public static ResourceManager Instance {
      get {
	 return rs;
      }
   }
   
}
}
