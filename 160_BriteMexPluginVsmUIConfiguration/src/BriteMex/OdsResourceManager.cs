/*
 * Builds one ResourceManager when the type is first used, from the first manifest resource whose
 * name contains the class name. Callers share that manager through Instance.
 */
using System.Resources;
using System;
using System.Reflection;

namespace BriteMex
{
	internal sealed class OdsResourceManager
	{
		static readonly ResourceManager rs;

		private OdsResourceManager()
		{
		}

		static OdsResourceManager()
		{
			Type curType = typeof(OdsResourceManager);
			Assembly curAssembly = Assembly.GetExecutingAssembly();
			foreach (string ResName in curAssembly.GetManifestResourceNames())
			{
				if (ResName.IndexOf(curType.Name) >= 0)
				{
					int li = ResName.LastIndexOf(".");
					rs = new ResourceManager(ResName.Substring(0, li), curAssembly);
					return;
				}
			}
			// The exception is thrown from the static constructor, so callers see a
			// TypeInitializationException the first time they touch the class.
			throw new MissingManifestResourceException();
		}

		public static ResourceManager Instance
		{
			get
			{
				return rs;
			}
		}
	}
}
