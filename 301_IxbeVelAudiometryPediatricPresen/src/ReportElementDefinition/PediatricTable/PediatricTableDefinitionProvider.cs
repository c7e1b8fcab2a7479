/*
 * Registers the pediatric table as a report element kind, including through the multipage
 * definition interface. `GetDefinitions` offers one definition whose default settings show 6k Hz,
 * show SDT and put the right ear on top. `CreateElement` takes a view model from the injected
 * factory. `RegisterSettingsEditors` builds three editors through injected factories: two boolean
 * toggles and a string-valued choice between Ears names for the top ear. These editors use the
 * same `Keys` constants as the defaults, so each editor edits the entry the defaults set. Labels
 * come from embedded resources through `Lang`, which throws when a key is missing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable;

using Jalvetro.Tools.CustomTool.Interface;

#pragma warning disable 1591

namespace IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricTable
{
    using ReportElementDefinition = IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;

	/// <summary>
	/// Three registrations make the same class answer as a definition provider, a settings provider
	/// and a multipage definition provider.
	/// </summary>
	[RegisterType( typeof( IReportElementDefinitionProvider ) )]
	[RegisterType( typeof( IReportElementSettingsProvider ) )]
	[RegisterType( typeof( IMultipageElementDefinitionProvider ) )]
	[GenerateLangText( "PediatricTable_Tag", "Audiometry Other" )]
	[GenerateLangText( "PediatricTable", "Pediatric Table" )]
	[GenerateLangText( "Enable6K_DisplayName", "Show 6k Hz" )]
	[GenerateLangText( "Enable6K_Description", "Show 6k Hz frequency" )]
	[GenerateLangText( "EnableSdt_DisplayName", "Show SDT" )]
	[GenerateLangText( "EnableSdt_Description", "Show SDT table" )]
	[GenerateLangText( "TopEar_Description","Define the ear selection which should appear on top in the table" )]
	[GenerateLangText( "TopEar","Top Ear selection" )]
	[GenerateLangText( "Left","Left" )]
	[GenerateLangText( "Right","Right" )]
	public class PediatricTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
	{
		/// <summary>
		/// The factories are only stored here; each call to RegisterSettingsEditors creates new
		/// editor instances from them.
		/// </summary>
		public PediatricTableDefinitionProvider( IObjectFactory<IPediatricTableViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory )
		{
			_factory = factory;
			_boolSettingEditorFactory = boolSettingEditorDefinitionFactory;
			_enumSettingDefinitionFactory = enumSettingDefinitionFactory;
		}

		public IEnumerable<ReportElementDefinition> GetDefinitions()
		{
			// The tag list uses the same localized string that the Tag property returns.
			return new List<ReportElementDefinition> { new ReportElementDefinition( Lang.PediatricTable(), this.ElementType, GetDefaultSettings(), new List<string>{ Lang.PediatricTable_Tag() } ) };
		}

		public IReportElement CreateElement()
		{
			return _factory.CreateInstance();
		}

		/// <summary>
		/// The editor stores the Ears name the view model parses as a string; only these two ears can be
		/// chosen, each shown with a localized ear label.
		/// </summary>
		private List<EnumSettingValueVO> GetValidToneGraphViewModeValues()
		{
			return new List<EnumSettingValueVO>() {
					new EnumSettingValueVO( Ears.Left.ToString(), Lang.Left() ),
					new EnumSettingValueVO( Ears.Right.ToString(), Lang.Right() )
				};
		}

		/// <summary>
		/// Always returns true without reading the definition or changing the settings.
		/// </summary>
		public bool PrepareCreateElement( ReportElementDefinition definition, IReportElementSettings settingsUpdater )
		{
			return true;
		}

		public void RegisterSettingsEditors( IReportElementSettingsEditorRegistrator editorDefinitionRegistrator )
		{
			// Each boolean editor follows one pattern: an item bound to a Keys constant, a
			// factory-made editor initialized with a localized name, a description and that single
			// item, then registration.
			var enable6KEditorDefinition = new SettingEditorItem<bool>( Keys.Enable6K, string.Empty, false, true );
			var enable6KEditorDefinitionBuilded = _boolSettingEditorFactory.CreateInstance();
			enable6KEditorDefinitionBuilded.Initialize( Lang.Enable6K_DisplayName(), Lang.Enable6K_Description(), new[] { enable6KEditorDefinition } );
			editorDefinitionRegistrator.RegisterSettingsEditor( enable6KEditorDefinitionBuilded );

			// The SDT toggle repeats the pattern above for the ShowSdt key.
			var sdtEditorDefinition = new SettingEditorItem<bool>( Keys.ShowSdt, string.Empty, true );
			var sdtEditorDefinitionBuilded = _boolSettingEditorFactory.CreateInstance();
			sdtEditorDefinitionBuilded.Initialize( Lang.EnableSdt_DisplayName(), Lang.EnableSdt_Description(), new[] { sdtEditorDefinition } );
			editorDefinitionRegistrator.RegisterSettingsEditor( sdtEditorDefinitionBuilded );

			// The allowed values and the initially selected value are both built from
			// Ears names, so the stored string is one of those names.
			var validValues = GetValidToneGraphViewModeValues();
			var toneEarIdEditorDefinition = _enumSettingDefinitionFactory.CreateInstance();
			// Keys.First holds the setting name "TopEar"; the editor offers only the two values
			// built above, and each value stores the ear's name, such as "Left", as a string.
			toneEarIdEditorDefinition.Initialize( Keys.First, Lang.TopEar(), Lang.TopEar_Description(), new EnumSettingValueVO( Ears.Left.ToString(), Lang.Left() ), validValues.ToArray() );
			editorDefinitionRegistrator.RegisterSettingsEditor( toneEarIdEditorDefinition );
		}

		public string ElementType
		{
			get { return ELEMENT_TYPE; }
		}

		public int ElementVersion
		{
			get { return 1; }
		}

		public string SettingKey
		{
			get { return "ShowIfContentKey"; }
		}

		public string Tag
		{
			// This is resolved on each access, so it reflects the current UI culture and throws if
			// the resource is missing.
			get { return Lang.PediatricTable_Tag(); }
		}

		private ReportElementSettingsVO GetDefaultSettings()
		{
			// The chained setters build defaults of Enable6K = true, ShowSdt = true and TopEar =
			// "Right", the same keys the editors are registered under.
			return new ReportElementSettingsVO( ElementType, ElementVersion )
				.SetBooleanSetting( Keys.Enable6K, true )
				.SetBooleanSetting( Keys.ShowSdt, true )
				.SetStringSetting( Keys.First, Ears.Right.ToString() );
		}

		private const string ELEMENT_TYPE = "IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricTable";
		private const int ELEMENT_VERSION = 1;

		private readonly IObjectFactory<IPediatricTableViewModel> _factory;
		private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorFactory;
		private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

		/// <summary>
		/// These names are shared by the defaults and the editors, so changing a value here renames
		/// the setting in both places at once.
		/// </summary>
		private static class Keys
		{
			internal const string Enable6K = "Enable6K";
			internal const string ShowSdt = "ShowSdt";
			internal const string First = "TopEar";
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string PediatricTable_Tag()
			{
				return GetText( "PediatricTable_Tag" );
			}

			public static string PediatricTable()
			{
				return GetText( "PediatricTable" );
			}

			public static string Enable6K_DisplayName()
			{
				return GetText( "Enable6K_DisplayName" );
			}

			public static string Enable6K_Description()
			{
				return GetText( "Enable6K_Description" );
			}

			public static string EnableSdt_DisplayName()
			{
				return GetText( "EnableSdt_DisplayName" );
			}

			public static string EnableSdt_Description()
			{
				return GetText( "EnableSdt_Description" );
			}

			public static string TopEar_Description()
			{
				return GetText( "TopEar_Description" );
			}

			public static string TopEar()
			{
				return GetText( "TopEar" );
			}

			public static string Left()
			{
				return GetText( "Left" );
			}

			public static string Right()
			{
				return GetText( "Right" );
			}

			/// <summary>
			/// A missing key becomes an InvalidOperationException that names the key, so callers
			/// never receive a null label.
			/// </summary>
			private static string GetText( string key )
			{
				var text = _rm.GetString( key );
				if( text == null )
				{
					throw new System.InvalidOperationException( "Could not find string resource with key: " + key );
				}
				return text;
			}

			/// <summary>
			/// The resources are looked up by this provider's full type name in its own assembly,
			/// and the lookup is resolved for the current UI culture.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricTable.PediatricTableDefinitionProvider", typeof( PediatricTableDefinitionProvider ).Assembly );
		}
	}
}
#pragma warning restore 1591
