using System;
using System.Resources;
using System.Globalization;
using System.Reflection;

namespace BriteMex
{
	/// <summary>
	/// Gets the manager associated with this class (or strongly-typed resource).
	/// </summary>
	/// <remarks>
	/// Member of the <see cref="System.Resources.ResourceManager">ResourceManager</see> class.
	/// </remarks>
	/// <example> This example shows how to use this property to take advantage of the
	/// benefits of the <see cref="System.Resources.ResourceManager.GetString(System.String, CultureInfo)">ResourceManager.GetString</see>
	/// method.
	/// <code>
	/// this.MyResourceManager.GetString("hi", CultureInfo.CurrentCulture);
	/// </code>
	/// </example>
    internal sealed class OdsResourceManager
    {

        private static readonly ResourceManager rs = InitializeOdsResourceManager();

        private OdsResourceManager()
		{
		}

        private static ResourceManager InitializeOdsResourceManager()
        {
            Type t = typeof(OdsResourceManager);
            Assembly a = Assembly.GetExecutingAssembly();
            foreach( string rsName in a.GetManifestResourceNames())
            {
                // The first resource whose name contains this class name is used.
                if( rsName.IndexOf( t.Name) >= 0)
                {
                    // ResourceManager expects the base name without the extension, e.g.
                    // "BriteMex.OdsResourceManager.resources" becomes
                    // "BriteMex.OdsResourceManager".
                    int i = rsName.LastIndexOf(".");
                    return new System.Resources.ResourceManager( rsName.Substring(0, i), a);
                }
            }
            // Thrown inside the static initializer, so the first use of this class fails with a
            // TypeInitializationException wrapping it.
            throw new MissingManifestResourceException();
        }

		/// <summary>
		/// Gets the Manager that is associated with this class.
		/// </summary>
		/// <remarks>
		/// Accesses a manager that provides strongly typed references to resources. (The
		/// members of this class.)
		/// </remarks>
		public static ResourceManager Instance
		{
			get
			{
				return rs;
			}
		}
		
	}
}
