/*
 * Upgrades stored report element settings to the version each element type's provider expects by
 * applying per-type migrators step by step. The constructor indexes providers and data field
 * providers by element type, groups migrators by element type, and then checks the migrator set,
 * throwing InvalidOperationException if it is inconsistent. MigrateSettingsToLatest wraps a value
 * object in a settings object, follows the migrator chain from its current version, and checks the
 * result against the provider's version. It then recurses into nested setting sets and returns a
 * new value object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
	[RegisterType(typeof(ISettingsMigrationEngine))]
	public class SettingsMigrationEngine : ISettingsMigrationEngine
	{
		public SettingsMigrationEngine(IReportElementSettingsProvider[] elementSettingsProviders,
			IDataFieldDefinitionProvider[] dataFieldDefinitionProvider,
			ISettingsMigrator[] settingsMigrators)
		{
			// ToDictionary throws ArgumentException if two providers share an element type, so
			// each type can have at most one provider of each kind.
			_elementSettingsProvidersByElementType = elementSettingsProviders.ToDictionary(x => x.ElementType);
			_dataFieldProviderProvidersByElementType = dataFieldDefinitionProvider.ToDictionary(x => x.ElementType);

			foreach (ISettingsMigrator migrator in settingsMigrators)
			{
				List<ISettingsMigrator> migratorsForElementType;
				if (!_settingsMigratorsByElementType.TryGetValue(migrator.ElementType, out migratorsForElementType))
				{
					migratorsForElementType = new List<ISettingsMigrator>();
					_settingsMigratorsByElementType[migrator.ElementType] = migratorsForElementType;
				}

				migratorsForElementType.Add(migrator);
			}

			VerifyIntegrityOrThrow();
		}

		private void VerifyIntegrityOrThrow()
		{
			foreach (IReportElementSettingsProvider provider in _elementSettingsProvidersByElementType.Values)
			{
				int settingsVersion = provider.ElementVersion;
				if (settingsVersion <= 1)
				{
					//Version 1 elements do not have any settings migrators. If they do, this is a bug
					List<ISettingsMigrator> migratorsForElementType;
					if (_settingsMigratorsByElementType.TryGetValue(provider.ElementType, out migratorsForElementType))
					{
						ReportIntegrityFailure(provider.ElementType, migratorsForElementType,
							"No setting migrators should exist for Element type (expects settings of version {0})", settingsVersion);
					}
					continue;
				}

				//Expect migration(s) from each version to the latest
				List<ISettingsMigrator> migrators = null;
				if (!_settingsMigratorsByElementType.TryGetValue(provider.ElementType, out migrators) || migrators == null)
				{
					ReportIntegrityFailure(provider.ElementType, migrators, "Expects settings of version {0} but no setting migrators exists", settingsVersion);
					continue;
				}

				// A migrator targeting a version above the provider's would move settings past
				// what the element expects; for example, a provider at version 3 with a 3->4
				// migrator fails here.
				if (migrators.Max(x => x.ToVersion) > settingsVersion)
				{
					ReportIntegrityFailure(provider.ElementType, migrators, "Expects settings of version {0} but migrators will migrate to version {1}",
						settingsVersion, migrators.Max(x => x.ToVersion));
				}

				//Verify that there is migrator to each version from another version. Verify no ambiguities
				HashSet<int> versionsNotYetPlayedInMigratorChain = new HashSet<int>();
				foreach (ISettingsMigrator migrator in migrators)
				{
					// Add returns false for a repeated FromVersion, so two migrators starting at
					// the same version, such as 1->2 and 1->3, are rejected as ambiguous.
					if (!versionsNotYetPlayedInMigratorChain.Add(migrator.FromVersion))
					{
						ReportIntegrityFailure(provider.ElementType, migrators, "Ambiguous migration from version {0}", migrator.FromVersion);
					}
				}

				if (!versionsNotYetPlayedInMigratorChain.Contains(1))
				{
					ReportIntegrityFailure(provider.ElementType, migrators, "No migration exists from version 1");
				}

				// Each pass follows the chain from the lowest remaining start version, removes
				// that version, and requires the chain to end at the provider's version. With
				// migrators 1->2 and 2->3 and provider version 3, starting at 1 and starting at 2
				// both reach 3.
				while (versionsNotYetPlayedInMigratorChain.Count > 0)
				{
					int v = versionsNotYetPlayedInMigratorChain.Min();
					int chainEnd = DetermineChainEnd(migrators, v, versionsNotYetPlayedInMigratorChain);
					if (chainEnd != settingsVersion)
					{
						ReportIntegrityFailure(provider.ElementType, migrators, "Expects settings of version {0} but when starting migrator chain at {1} settings will reach version {2}",
							settingsVersion, v, chainEnd);
					}

				}
			}
		}

		private static void ReportIntegrityFailure(string elementType, List<ISettingsMigrator> migrators, string formatstring, params object[] parameters)
		{
			string message = string.Format(formatstring, parameters);
			// The exception lists migrators sorted by FromVersion and then ToVersion, or "(none)",
			// so the known chain is visible.
			string migratorVersions = migrators == null ? "(none)" : string.Join(", ", migrators.OrderBy(x => x.FromVersion).ThenBy(x => x.ToVersion)
				.Select(x => string.Format("{0}->{1}", x.FromVersion, x.ToVersion)));
			throw new InvalidOperationException(string.Format("SettingsMigrationEngine Integrity Failure for ElementType '{0}': {1}. Known migrators: {2}",
				elementType, message, migratorVersions));
		}

		private static int DetermineChainEnd(List<ISettingsMigrator> allMigrators, int startVersion, HashSet<int> remainingVersions)
		{
			int version = startVersion;
			remainingVersions.Remove(startVersion);
			ISettingsMigrator migrator;
			// SingleOrDefault would throw on a shared FromVersion, but that case is already
			// reported as ambiguous before this runs.
			while ((migrator = allMigrators.SingleOrDefault(x => x.FromVersion == version)) != null)
			{
				version = migrator.ToVersion;
				remainingVersions.Remove(startVersion);
			}

			return version;
		}


		public ReportElementSettingsVO MigrateSettingsToLatest(ReportElementSettingsVO currentSettings)
		{
			ElementDefinitions.ReportElementSettings settings = new ElementDefinitions.ReportElementSettings();
			settings.Initialize(currentSettings);

			return MigrateSettingsToLatest(settings);
		}

		private ReportElementSettingsVO MigrateSettingsToLatest(ElementDefinitions.IReportElementSettingsInternal elementSettings)
		{
			int originalVersion = elementSettings.SettingsVersion;

			IReportElementSettingsProvider provider = null;
			IDataFieldDefinitionProvider dataDefinitionProvider = null;
			// Because || short-circuits, the data field provider is looked up only when no element
			// settings provider exists, so at most one of the two is non-null below. An element
			// type known to neither is returned unmigrated.
			if (_elementSettingsProvidersByElementType.TryGetValue(elementSettings.ElementType, out provider) ||
				_dataFieldProviderProvidersByElementType.TryGetValue(elementSettings.ElementType, out dataDefinitionProvider))
			{
				List<ISettingsMigrator> migrators;
				if (_settingsMigratorsByElementType.TryGetValue(elementSettings.ElementType, out migrators) && migrators != null)
				{
					ISettingsMigrator migrator;
					// Each step applies the migrator whose FromVersion matches the current version
					// and then sets the new version, so 1->2 followed by 2->3 takes version 1
					// settings to 3. The loop stops when no migrator starts at the current
					// version.
					while ((migrator = migrators.FirstOrDefault(x => x.FromVersion == elementSettings.SettingsVersion)) != null)
					{
						migrator.Migrate(elementSettings);
						elementSettings.SetVersion(migrator.ToVersion);
					}
				}


				// Settings left at any version other than the one the provider expects, for
				// instance stranded at 2 when 3 is expected, stop the whole migration with an
				// exception.
				if ((provider != null && elementSettings.SettingsVersion != provider.ElementVersion) ||
					(dataDefinitionProvider != null && elementSettings.SettingsVersion != dataDefinitionProvider.ElementVersion))
				{
					int expectedVersion = provider != null ? provider.ElementVersion : dataDefinitionProvider.ElementVersion;
					throw new InvalidOperationException(string.Format(
						"Settings migration engine was unable to migrate '{0}' settings from {1} to {2}. Migration stranded at {3}",
						elementSettings.ElementType, originalVersion, expectedVersion, elementSettings.SettingsVersion));
				}

				// ToList takes a snapshot so that replacing entries with SetSettingsSet does not
				// alter the collection being enumerated. Each nested set is migrated under its own
				// element type.
				foreach (var subSettings in elementSettings.SettingSets.ToList())
				{
					elementSettings.SetSettingsSet(subSettings.Key, MigrateSettingsToLatest(subSettings.Value));
				}
			}

			return elementSettings.ToValueObject();
		}

		private readonly Dictionary<string, IReportElementSettingsProvider> _elementSettingsProvidersByElementType;
		private readonly Dictionary<string, IDataFieldDefinitionProvider> _dataFieldProviderProvidersByElementType;
		private readonly Dictionary<string, List<ISettingsMigrator>> _settingsMigratorsByElementType = new Dictionary<string, List<ISettingsMigrator>>();
	}
}
