using System.Collections.Generic;
using Microsoft.Win32;

namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>Collection of <see cref="ILocalSettingsElement"/></para>
	/// </summary>
	public class LocalSettingsElementCollection : List<ILocalSettingsElement>
	{
		#region Local Settings

		/// <summary>
		/// <para>Create collection of local settings.</para>
		/// </summary>
		/// <returns>Collection of <see cref="ILocalSettingsElement"/>.</returns>
		public static ICollection<ILocalSettingsElement> CreatLocalSettingsElements()
		{
			LocalSettingsElementCollection lsc = new LocalSettingsElementCollection();
			// Order matters: default-user values are read first so current-user values can replace
			// them by name.
			ReadDefaultUserSettings(lsc);
			ReadCurrentUserSettings(lsc);
			return (lsc);
		}

		/// <summary>
		/// <para>Create collection of local devive settings.</para>
		/// </summary>
		/// <returns>Collection of <see cref="ILocalSettingsElement"/>.</returns>
		public static ICollection<ILocalSettingsElement> CreatLocalDeviceElements()
		{
			LocalSettingsElementCollection lsc = new LocalSettingsElementCollection();
			ReadDefaultUserDevices(lsc);
			ReadCurrentUserDevices(lsc);
			// Runs after the flat device values, so per-device groups are appended and never
			// replace them.
			ReadCurrentUserDeviceInfo(lsc);
			return (lsc);
		}

		/// <summary>
		/// <para>Read device settings into Collection <see cref="ILocalSettingsElement"/> objects.</para>
		/// </summary>
		/// <param name="lsc">Collection to add information to.</param>
		static void ReadCurrentUserDeviceInfo(LocalSettingsElementCollection lsc)
		{
			RegistryKey deviceInfo = Registry.CurrentUser.OpenSubKey(RootKeyNames.Devices);
			if (deviceInfo == null)
				return;

			foreach (string devId in deviceInfo.GetSubKeyNames())
			{
				LocalSettingsElementCollection tlsc = new LocalSettingsElementCollection();
				RegistryKey key = deviceInfo.OpenSubKey(devId);
				// removeOld is false because each subkey starts from an empty collection.
				FillValuesIntoCollection(tlsc, key, false);
				lsc.Add(new LocalSettingsElement(devId, tlsc));
			}
		}

		/// <summary>
		/// <para>Read device settings into Collection <see cref="ILocalSettingsElement"/> objects.</para>
		/// </summary>
		/// <param name="lsc">Collection to add information to.</param>
		static void ReadCurrentUserDevices(LocalSettingsElementCollection lsc)
		{
			RegistryKey settings = Registry.CurrentUser.OpenSubKey(RootKeyNames.Devices);
			if (settings == null)
				return;
			// Passing true lets current-user device values override the default-user ones of the
			// same name.
			FillValuesIntoCollection(lsc, settings, true);
		}

		/// <summary>
		/// <para>Read device settings into Collection <see cref="ILocalSettingsElement"/> objects.</para>
		/// </summary>
		/// <param name="lsc">Collection to add information to.</param>
		static void ReadDefaultUserDevices(LocalSettingsElementCollection lsc)
		{
			// The .DEFAULT hive holds the values used when a user has none of their own.
			RegistryKey settings = Registry.Users.OpenSubKey(@".DEFAULT\" + RootKeyNames.Devices);
			if (settings == null)
				return;
			FillValuesIntoCollection(lsc, settings, false);
		}

		/// <summary>
		/// <para>Read settings into Collection <see cref="ILocalSettingsElement"/> objects.</para>
		/// </summary>
		/// <param name="lsc">Collection to add information to.</param>
		static void ReadDefaultUserSettings(LocalSettingsElementCollection lsc)
		{
			RegistryKey settings = Registry.Users.OpenSubKey(@".DEFAULT\" + RootKeyNames.LocalSettings);
			if (settings == null)
				return;
			FillValuesIntoCollection(lsc, settings, false);
		}

		/// <summary>
		/// <para>Read settings into Collection <see cref="ILocalSettingsElement"/> objects.</para>
		/// </summary>
		/// <param name="lsc">Collection to add information to.</param>
		static void ReadCurrentUserSettings(LocalSettingsElementCollection lsc)
		{
			RegistryKey settings = Registry.CurrentUser.OpenSubKey(RootKeyNames.LocalSettings);
			if (settings == null)
				return;
			FillValuesIntoCollection(lsc, settings, true);
		}

		// Fill registry values into collection.
		static void FillValuesIntoCollection(LocalSettingsElementCollection lsc, RegistryKey key, bool removeOld)
		{
			//Iterate over key and use LocalSettingsElement to create representation.
			foreach (string vn in key.GetValueNames())
			{
				// Only the override pass removes earlier entries; default-user values are simply
				// added.
				if (removeOld)
				{
					if (vn == null)
						continue;
					// Removes just the first match, which is enough because each pass adds at most
					// one element per name.
					RemoveFromCollection(lsc, vn);
				}
				
				// A value whose kind is neither String nor DWord is still removed above but is not
				// re-added, so it drops the default-user entry without replacing it.
				AddToCollection(lsc, key, vn);
			}
		}

		// Add Setting nodes into collection depending on type on Registry Value.
		static void AddToCollection(LocalSettingsElementCollection lsc, RegistryKey key, string vn)
		{
			object value = key.GetValue(vn);
			RegistryValueKind rkValueKind = key.GetValueKind(vn);
			// Other kinds such as ExpandString, QWord or Binary are skipped silently.
			switch (rkValueKind)
			{
				case RegistryValueKind.String:
					lsc.Add(new LocalSettingsElement(vn, (string)value));
					return;
				case RegistryValueKind.DWord:
					lsc.Add(new LocalSettingsElement(vn, (int)value));
					return;
			}
		}

		static void RemoveFromCollection(LocalSettingsElementCollection lsc, string vn)
		{
			foreach (LocalSettingsElement element in lsc)
			{
				if (element.Name.Equals(vn))
				{
					// Returning right after Remove avoids continuing an enumeration of a list that
					// has just changed.
					lsc.Remove(element);
					return;
				}
			}
		}

		#endregion
	}
}
