/*
 * Upgrades stored binaural threshold table settings from version 1 to 2 by rewriting
 * SoundConductor: BoneConductor becomes Bone and AirConductor becomes Air, and any other value is
 * left as it is.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable
{
	[RegisterType(typeof(ISettingsMigrator))]
	public class BinauralToneThresholdTableSettingsMigrate1_2 : ISettingsMigrator
	{
		public string ElementType
		{
			get { return BinauralToneThresholdTableDefinitionProvider.THRESHOLD_AUDIOGRAM_TABLE_TYPE; }
		}

		public int FromVersion
		{
			get { return 1; }
		}

		public int ToVersion
		{
			get { return 2; }
		}

		public void Migrate(IMigratableReportElementSettings settings)
		{
			if (settings.GetStringSetting("SoundConductor") == "BoneConductor")
			{
				settings.SetStringSetting("SoundConductor", "Bone");
			}
			// The value is read again, but Bone never equals AirConductor, so at most one rewrite
			// happens.
			if (settings.GetStringSetting("SoundConductor") == "AirConductor")
			{
				settings.SetStringSetting("SoundConductor", "Air");
			}
		}
	}
}
