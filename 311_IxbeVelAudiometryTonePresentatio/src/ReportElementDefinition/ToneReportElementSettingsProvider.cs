/*
 * Builds the editor definitions that report elements use for four tone settings: ear state,
 * transducer, graph view mode and level type. Each public getter reads a localized display name
 * and description from the nested Lang class. It then asks the injected factory for a fresh editor
 * definition and initializes it with the caller's setting key, a default value and the array of
 * allowed values. Every allowed-value list starts with a new copy of that same default, so the
 * default is always the first choice. The stored value is the ToString() text of an enum member,
 * while the label shown comes from resources, so a missing resource string makes the getter throw.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition
{
    /// <summary>
    /// Abstract and excluded from coverage; it implements all four interface methods explicitly,
    /// and each one returns null.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class IToneReportElementSettingsProviderContract : IToneReportElementSettingsProvider
    {
		IReportElementSettingsEditorDefinition IToneReportElementSettingsProvider.GetTransducerReportElementSetting(string settingKey)
		{
			return null;
		}
		IReportElementSettingsEditorDefinition IToneReportElementSettingsProvider.GetEarStateReportElementSetting(string settingKey)
		{
			return null;
		}
		IReportElementSettingsEditorDefinition IToneReportElementSettingsProvider.GetToneGraphViewModeReportElementSetting(string settingKey)
		{
			return null;
		}
		IReportElementSettingsEditorDefinition IToneReportElementSettingsProvider.GetLevelTypeReportElementSetting(string settingKey)
		{
			return null;
		}
	}

	/// <summary>
	/// Registered in the DI container as the IToneReportElementSettingsProvider implementation.
	/// Each GenerateLangText attribute pairs a resource key with default text, and the Lang
	/// accessors below read the same keys, so a renamed key must change in both places. The Left
	/// and Right labels serve both the ear-state choices and the graph-view-mode choices.
	/// </summary>
	[RegisterType(typeof(IToneReportElementSettingsProvider))]
	[GenerateLangText("EarStateDisplayName", "Ear")]
	[GenerateLangText("EarStateDescription", "Choose which data to show left ear, right ear or binural.")]
	[GenerateLangText("TransducerDisplayName", "Transducer")]
	[GenerateLangText("TransducerDescription", "Choose which sound conductor you wish to show data for.")]
	[GenerateLangText("ToneGraphViewModeDisplayName", "Ear")]
	[GenerateLangText("ToneGraphViewModeDescription", "Choose from which ear the graph should show data for.")]
	[GenerateLangText("SoundField", "Sound Field")]
	[GenerateLangText("BoneConductor", "Bone Conductor")]
	[GenerateLangText("AirConductor", "Air Conductor")]
	[GenerateLangText("Left", "Left")]
	[GenerateLangText("Right", "Right")]
	[GenerateLangText("Binaural", "Binaural")]
	[GenerateLangText("Combined", "Combined")]
	[GenerateLangText("LevelTypeDisplayName", "Measurement Test Type")]
	[GenerateLangText("LevelTypeDescription", "Choose which measurement test type to show data for.")]
	[GenerateLangText("Threshold", "Threshold")]
	[GenerateLangText("MCL", "MCL")]
	[GenerateLangText("UCL", "UCL")]
	public class ToneReportElementSettingsProvider: IToneReportElementSettingsProvider
    {
	    /// <summary>
	    /// Called once per getter call, so no editor definition is cached or shared between
	    /// settings or callers.
	    /// </summary>
	    private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

	    public ToneReportElementSettingsProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory)
	    {
		    _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
	    }

	    /// <summary>
	    /// Offers Binaural (the default), Left and Right, with values taken from Ears members. The
	    /// settingKey is the key the chosen value is stored under; the monaural table passes
	    /// EarState, the same key it uses in its default settings.
	    /// </summary>
	    public IReportElementSettingsEditorDefinition GetEarStateReportElementSetting(string settingKey)
	    {
		    var displayName = Lang.EarStateDisplayName();
		    var description = Lang.EarStateDescription();
		    var possibleValues = GetValidEarStateValues();

		    var settingsEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
		    // Initialize gets the default both as its own argument and as the first array entry;
		    // these are two separate instances built from the same name and label.
		    settingsEditorDefinition.Initialize(settingKey, displayName, description, GetDefaultEarStateValue(), possibleValues.ToArray());

		    return settingsEditorDefinition;
	    }

	    /// <summary>
	    /// Offers AirConductor (the default), BoneConductor and SoundField; both threshold table
	    /// providers register it under the key SoundConductor.
	    /// </summary>
	    public IReportElementSettingsEditorDefinition GetTransducerReportElementSetting(string settingKey)
	    {
		    var displayName = Lang.TransducerDisplayName();
		    var description = Lang.TransducerDescription();
		    var possibleValues = GetValidTransducerValues();

		    var settingsEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
		    settingsEditorDefinition.Initialize(settingKey, displayName, description, GetDefaultTransducerValue(), possibleValues.ToArray());

		    return settingsEditorDefinition;
	    }

		/// <summary>
		/// Offers Combined (the default), Left and Right from ToneGraphViewMode; it is built
		/// exactly like the ear-state editor, and only the enum type and the default differ.
		/// </summary>
		public IReportElementSettingsEditorDefinition GetToneGraphViewModeReportElementSetting(string settingKey)
		{
			var displayName = Lang.ToneGraphViewModeDisplayName();
			var description = Lang.ToneGraphViewModeDescription();
			var possibleValues = GetValidToneGraphViewModeValues();

			var settingsEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
			settingsEditorDefinition.Initialize(settingKey, displayName, description, GetDefaultToneGraphViewModeValue(), possibleValues.ToArray());

			return settingsEditorDefinition;
		}

		/// <summary>
		/// Offers ThresholdAdjusted (the default, labelled Threshold), MostComfortable (labelled
		/// MCL) and UncomfortableLoudness (labelled UCL).
		/// </summary>
		public IReportElementSettingsEditorDefinition GetLevelTypeReportElementSetting(string settingKey)
		{
			var displayName = Lang.LevelTypeDisplayName();
			var description = Lang.LevelTypeDescription();
			var possibleValues = GetValidLevelTypeValues();

			var settingsEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
			settingsEditorDefinition.Initialize(settingKey, displayName, description, GetDefaultLevelTypeValue(), possibleValues.ToArray());

			return settingsEditorDefinition;
		}
		/// <summary>
		/// The stored value is the name of LevelType.ThresholdAdjusted, but the label is the
		/// Threshold resource, so the stored text and the shown text differ.
		/// </summary>
		private EnumSettingValueVO GetDefaultLevelTypeValue()
		{
			return new EnumSettingValueVO(LevelType.ThresholdAdjusted.ToString(), Lang.Threshold());
		}
		/// <summary>
		/// The editor lists the choices in this order; the default comes first because the list
		/// begins with GetDefaultLevelTypeValue.
		/// </summary>
		private List<EnumSettingValueVO> GetValidLevelTypeValues()
		{
			return new List<EnumSettingValueVO>
			{
				GetDefaultLevelTypeValue(),
				new EnumSettingValueVO(LevelType.MostComfortable.ToString(), Lang.MCL()),
				new EnumSettingValueVO(LevelType.UncomfortableLoudness.ToString(), Lang.UCL()),
			};
		}

	    /// <summary>
	    /// AirConductor is also the SoundConductor value that both threshold tables write into
	    /// their default settings.
	    /// </summary>
	    private EnumSettingValueVO GetDefaultTransducerValue()
	    {
		    return new EnumSettingValueVO(TransducerType.AirConductor.ToString(), Lang.AirConductor());
	    }

	    private List<EnumSettingValueVO> GetValidTransducerValues()
	    {
		    return new List<EnumSettingValueVO>
		    {
			    GetDefaultTransducerValue(),
				new EnumSettingValueVO(TransducerType.BoneConductor.ToString(), Lang.BoneConductor()),
				new EnumSettingValueVO(TransducerType.SoundField.ToString(), Lang.SoundField())
		    };
	    }

	    /// <summary>
	    /// Only Binaural, Left and Right can be chosen; a stored EarState value outside these three
	    /// has no matching entry here.
	    /// </summary>
	    private List<EnumSettingValueVO> GetValidEarStateValues()
	    {
		    return new List<EnumSettingValueVO>
		    {
			    GetDefaultEarStateValue(),
				new EnumSettingValueVO(Ears.Left.ToString(), Lang.Left()),
				new EnumSettingValueVO(Ears.Right.ToString(), Lang.Right())
		    };
	    }

	    /// <summary>
	    /// The Left and Right values come from ToneGraphViewMode, not Ears, even though they reuse
	    /// the same labels.
	    /// </summary>
	    private List<EnumSettingValueVO> GetValidToneGraphViewModeValues()
	    {
		    return new List<EnumSettingValueVO>
		    {
			    GetDefaultToneGraphViewModeValue(),
				new EnumSettingValueVO(ToneGraphViewMode.Left.ToString(), Lang.Left()),
				new EnumSettingValueVO(ToneGraphViewMode.Right.ToString(), Lang.Right())
		    };
	    }

		private static EnumSettingValueVO GetDefaultEarStateValue()
	    {
		    return new EnumSettingValueVO(Ears.Binaural.ToString(), Lang.Binaural());
	    }

		private static EnumSettingValueVO GetDefaultToneGraphViewModeValue()
		{
			return new EnumSettingValueVO(ToneGraphViewMode.Combined.ToString(), Lang.Combined());
		}

		/// <summary>
		/// Each accessor looks up one key and throws InvalidOperationException instead of returning
		/// null, so no editor is ever built with a null label.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			/// <summary>
			/// Created once, when Lang is first used, and shared by every accessor; it looks up
			/// resources by this base name in the assembly that contains
			/// ToneReportElementSettingsProvider.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneReportElementSettingsProvider",
				typeof(ToneReportElementSettingsProvider).Assembly);

			public static string EarStateDisplayName()
			{
				var value = _rm.GetString("EarStateDisplayName");
				// ResourceManager.GetString returns null for an unknown key; every accessor below
				// repeats this check with only the key changed.
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
				}
				return value;
			}

			public static string EarStateDescription()
			{
				var value = _rm.GetString("EarStateDescription");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: EarStateDescription");
				}
				return value;
			}

			public static string TransducerDisplayName()
			{
				var value = _rm.GetString("TransducerDisplayName");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: TransducerDisplayName");
				}
				return value;
			}

			public static string TransducerDescription()
			{
				var value = _rm.GetString("TransducerDescription");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: TransducerDescription");
				}
				return value;
			}

			public static string ToneGraphViewModeDisplayName()
			{
				var value = _rm.GetString("ToneGraphViewModeDisplayName");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: ToneGraphViewModeDisplayName");
				}
				return value;
			}

			public static string ToneGraphViewModeDescription()
			{
				var value = _rm.GetString("ToneGraphViewModeDescription");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: ToneGraphViewModeDescription");
				}
				return value;
			}

			public static string SoundField()
			{
				var value = _rm.GetString("SoundField");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: SoundField");
				}
				return value;
			}

			public static string BoneConductor()
			{
				var value = _rm.GetString("BoneConductor");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: BoneConductor");
				}
				return value;
			}

			public static string AirConductor()
			{
				var value = _rm.GetString("AirConductor");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: AirConductor");
				}
				return value;
			}

			public static string Left()
			{
				var value = _rm.GetString("Left");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Left");
				}
				return value;
			}

			public static string Right()
			{
				var value = _rm.GetString("Right");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Right");
				}
				return value;
			}

			public static string Binaural()
			{
				var value = _rm.GetString("Binaural");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Binaural");
				}
				return value;
			}

			public static string Combined()
			{
				var value = _rm.GetString("Combined");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Combined");
				}
				return value;
			}

			public static string LevelTypeDisplayName()
			{
				var value = _rm.GetString("LevelTypeDisplayName");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: LevelTypeDisplayName");
				}
				return value;
			}

			public static string LevelTypeDescription()
			{
				var value = _rm.GetString("LevelTypeDescription");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: LevelTypeDescription");
				}
				return value;
			}

			public static string Threshold()
			{
				var value = _rm.GetString("Threshold");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: Threshold");
				}
				return value;
			}

			/// <summary>
			/// Paired with LevelType.MostComfortable in GetValidLevelTypeValues; the resource key
			/// is the short label itself.
			/// </summary>
			public static string MCL()
			{
				var value = _rm.GetString("MCL");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: MCL");
				}
				return value;
			}

			public static string UCL()
			{
				var value = _rm.GetString("UCL");
				if (value == null)
				{
					throw new System.InvalidOperationException("Could not find string resource with key: UCL");
				}
				return value;
			}
		}
	}
}
