/*
 * Builds one shared ResourceManager when the type loads, from the first embedded resource whose
 * name contains this class's name; with no match, type initialization fails.
 */
using System;
using System.Resources;
using System.Reflection;

namespace BriteMex
{
	internal sealed class OdsResourceManager
	{
		private static readonly ResourceManager rs;

		private OdsResourceManager() {}

		static OdsResourceManager()
		{
			Type resManagerType = typeof(OdsResourceManager);
			Assembly curAssembly = Assembly.GetExecutingAssembly();
			foreach (string resString in curAssembly.GetManifestResourceNames())
			{
				if (resString.IndexOf(resManagerType.Name) >= 0)
				{
					// Drops the trailing extension, e.g. X.OdsResourceManager.resources gives base
					// name X.OdsResourceManager.
					int pos = resString.LastIndexOf(".");
					rs = new ResourceManager(resString.Substring(0, pos), curAssembly);
					return;
				}
			}
			throw new MissingManifestResourceException();
		}

		public static ResourceManager Instance
		{
			get { return rs; }
		}
	}
}
