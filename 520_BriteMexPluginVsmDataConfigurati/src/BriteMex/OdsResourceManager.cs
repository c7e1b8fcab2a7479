/*
 * Builds, once per process, a ResourceManager over the executing assembly's first manifest
 * resource whose name contains this class's name; with no match, type initialization fails.
 */
namespace BriteMex
{
	using System;
	using System.Resources;
	using System.Reflection;
	internal sealed class OdsResourceManager
	{
		private static readonly ResourceManager rs;
		private OdsResourceManager() {}		static OdsResourceManager() 
		{

			Type t = typeof(OdsResourceManager);
			Assembly a = Assembly.GetExecutingAssembly();
			
			foreach (string s in a.GetManifestResourceNames())
			{
				if (s.IndexOf(t.Name) >= 0)
				{
					// Strips the last dotted part, leaving the base name ResourceManager expects.
					int i = s.LastIndexOf(".");
					rs = new ResourceManager(s.Substring(0, i), a);
					return;
				}
			}
			throw (new MissingManifestResourceException());
		}		public static ResourceManager Instance
		{
			get	{ return rs; }
		}	
	}
}
