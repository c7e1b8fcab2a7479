using System;
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.License
{

	/// <summary>
	/// Class for administering base licenses for Jaltatec SW. Note that this 
	/// is the non-COM part of this class
	/// </summary>
	public sealed class BaseLicense
	{
		/// <summary>
		/// Default feature id; the parameterless constructor keeps it, and Validate checks keys
		/// against whichever id the instance holds.
		/// </summary>
		private Guid functionId = new Guid("968e2492-dd16-4f77-9cbe-2d1ff537c8d5");

        /// <summary>
        /// Constructor to use in connection with obsolete FunctionType.IdentificationLibrary
        /// </summary>
        /// <param name="baseType"></param>
        [Obsolete("This is not a safe usage. The GUID of the type may change if the Type changes (new properties changed inheritance etc.) or it could change when changing .Net framework")]
        public BaseLicense( Type baseType )
		{
			if ( baseType == null )
			{
				throw new ArgumentNullException("baseType");
			}
			// For the placeholder classes, which carry a fixed Guid attribute, this returns that
			// attribute's value.
			functionId = baseType.GUID;
		}

		/// <summary>
		/// Constructor to use when there is no Type to fetch the GUID from, GUIDs are published by Jaltatec
		/// </summary>
		/// <param name="functionId">The Guid that identifies the feature</param>
		public BaseLicense( Guid functionId )
		{
			this.functionId = functionId;
		}

		/// <summary>
		/// Empty constructor used if function id is provided later by "ValidateKey" function 
		/// </summary>
		public BaseLicense()
		{
		}

		private static string installedKey = null;

		/// <summary>
		/// Get the installed customer key
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1803:AvoidCostlyCallsWherePossible", Justification="Be our guest... Done.", Scope="property", Target="BriteMex.License.BaseLicense.InstalledKey")]
		public static string InstalledKey
		{
			get
			{
				// Null means "not read yet"; an absent key is cached as an empty string, so the
				// customer record is read at most once until the cache is reset.
				if ( installedKey == null )
				{
					installedKey = 
						OdsLicenseProvider.Customer.Key != null
						? OdsLicenseProvider.Customer.Key
						: string.Empty;
				}
				return installedKey;
			}
		}

		public static void RemoveInstalledKey()
		{
			// Cache and customer record are cleared together so InstalledKey reports no key
			// without rereading.
			installedKey = OdsLicenseProvider.Customer.Key = string.Empty;
			CustomerPersister.Save(OdsLicenseProvider.Customer);
		}

		/// <summary>
		/// Validate a give key for the current function id
		/// </summary>
		public bool Validate(string key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			return Keyer.IsValidBaseKey(key, functionId);
		}

		/// <summary>
		/// Install a new base license
		/// </summary>
		/// <returns></returns>
		public void InstallKey(string key)
		{
			// Check if key is installed
			if (InstalledKey.Length > 0)
			{
				// Only one base key may be installed; RemoveInstalledKey must run first to replace
				// it.
				throw new KeyAlreadyExistsException(
					OdsResourceManager.Instance.GetString("strKeyExists"));
			}
			// fine, check new key
			if (!Validate(key))
			{
				throw new ArgumentException(
					OdsResourceManager.Instance.GetString("strInvalidCDKey"));
			}
			// store new key and notify changes
			OdsLicenseProvider.Customer.Key = installedKey = key;
			CustomerPersister.Save(OdsLicenseProvider.Customer);
		}

	}

}
