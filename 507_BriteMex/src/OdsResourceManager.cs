using System;
using System.Resources;
using System.Reflection;

namespace BriteMex
{
	/// <summary>
	/// Locates and caches the resource manager for this assembly's embedded resources.
	/// </summary>
	internal sealed class OdsResourceManager
	{
		private static readonly ResourceManager rs;
		private OdsResourceManager()
		{
		}

		static OdsResourceManager()
		{
			Type resType = typeof(OdsResourceManager);
			Assembly assy = Assembly.GetExecutingAssembly();
			string[] resNames = assy.GetManifestResourceNames();
			int idx;
			// The first manifest resource whose name contains this class name is used, so another
			// resource containing that name can be picked instead.
			foreach (string name in resNames)
				if (name.IndexOf(resType.Name) >= 0)
				{
					// Drops the trailing extension, e.g. "A.OdsResourceManager.resources" becomes
					// the base name "A.OdsResourceManager".
					idx = name.LastIndexOf(".");
					rs = new ResourceManager(name.Substring(0, idx), assy);
					return;
				}
			// Thrown from the static constructor, so any use of this class then fails with a
			// TypeInitializationException.
			throw new MissingManifestResourceException();
		}

		/// <summary>
		///    Returns the cached ResourceManager instance used by this class.
		/// </summary>
		public static System.Resources.ResourceManager Instance
		{
			get
			{
				return rs;
			}
		}
	}
}
