using System;
using System.Reflection;
using System.Resources;

namespace BriteMex
{
	/// <summary>
	/// A wrapper class around the normal <see cref="ResourceManager"/> class.
	/// This class automatically creates a resource manager based on the class.
	/// The full name of a resource must be in the form "<baseName>.<localizationExt>.<resourceFileExt>"
	/// For example "BriteMex.Resource.eh.resources". Notice the <localizationExt> in the middle of the name.
	/// </summary>
	internal sealed class OdsResourceManager
	{
		// no creating of this class allowed
		private OdsResourceManager()
		{
		}

		// enable only one instance of this class
		static OdsResourceManager()
		{
			// Runs once per application domain before the first access to Instance, so every
			// caller shares one ResourceManager.
			System.Type type = typeof (OdsResourceManager);
			Assembly a = Assembly.GetExecutingAssembly ();
			foreach (string s in a.GetManifestResourceNames ())
			{
				// The first manifest resource whose name contains the class name wins, so a second
				// matching resource is never used.
				if (s.IndexOf (type.Name) >= 0)
				{
					// Cutting at the last dot drops only the resource file extension, so
					// "A.OdsResourceManager.eh.resources" gives the base name
					// "A.OdsResourceManager.eh", keeping the localization part.
					int i = s.LastIndexOf (".");
					rs = new ResourceManager(s.Substring(0, i), a);

					return;
				}
			}
			// Reached only when no resource name contains the class name; being thrown from the
			// static constructor, it surfaces as a TypeInitializationException on first use of the
			// class.
			throw new MissingManifestResourceException ();
		}

		/// <summary>
		/// Gets the instance of the <see cref="ResourceManager"/> based on the current culture.
		/// The <see cref="ResourceManager.BaseName"/> property is set to <code>BriteMex.&lt;class basename&gt;.<localizationExt></code>.
		/// The name of the class of type OdsTextManager must be in the form
		/// Anything.BriteMex.[Context.]Resource.<localizationExt>.resource
		/// that is the resource must be as a child of this class and the first
		/// occurence of BriteMex. appearing from the left is the fully qualified
		/// name of this class.
		/// For example if one class contains both a backend resource and a ui resource
		/// they can be named :
		/// MyClass.BriteMex.Audiometry.Ui.Resource.eh.resources
		/// MyClass.BriteMex.Audiometry.Backend.Resource.eh.resources
		/// <para>
		/// A valid composite name in this example would be
		/// "BriteMex.Audiometry.Ui.Resource.eh"
		/// </para>
		/// </summary>
		public static ResourceManager Instance
		{
			// Never null once the type has initialized, since the static constructor either
			// assigns it or throws.
			get { return rs; }
		}

		// only one instance allowed of this class
		private static readonly ResourceManager rs;
	}
}
