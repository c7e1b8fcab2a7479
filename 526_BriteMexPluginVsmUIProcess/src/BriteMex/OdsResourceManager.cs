/*
 * Finds the embedded resource whose manifest name contains this class's name and exposes one
 * shared ResourceManager for it, built once in the static constructor.
 */
using System;
using System.Windows.Forms;

using BriteMex.Utility;

namespace BriteMex
{
	internal sealed class OdsResourceManager
	{
		static readonly System.Resources.ResourceManager rs;

		private OdsResourceManager(){}
		
		static OdsResourceManager()
		{
			Type t = typeof(OdsResourceManager);
			var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			var resources = executingAssembly.GetManifestResourceNames();
			
			foreach (string name in resources)
			{
				if (name.IndexOf(t.Name) >= 0)
				{
					// The last dot-separated part is cut off, so a manifest name like
					// X.OdsResourceManager.resources gives the base name X.OdsResourceManager.
					int start = name.LastIndexOf(".");
					rs = new System.Resources.ResourceManager(name.Substring(0, start), executingAssembly);
					return;
				}
			}
			
			// Reached only when no manifest resource name contains the class name, so the type
			// initializer fails.
			throw new System.Resources.MissingManifestResourceException();
		}
		
		public static System.Resources.ResourceManager Instance
		{
			get { return rs; }
		}
	}
}
