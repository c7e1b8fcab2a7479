/*
 * Registers the pediatric legend table as a kind of report element, so the report builder can list
 * it and create it. `GetDefinitions` offers one definition with a localized caption and an
 * audiometry tag. Its default settings carry only the element type and version. `CreateElement`
 * gets a new view model from the injected factory. The element has no settings editors, and
 * preparing an element always succeeds. The `Lang` helper reads captions from resources embedded
 * in this assembly and throws if a key is missing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

using IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricLegendTable;

using Jalvetro.Tools.CustomTool.Interface;

#pragma warning disable 1591

namespace IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricLegendTable
{
    using ReportElementDefinition = IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;

	/// <summary>
	/// Registering under both interfaces lets one instance serve definition lookups and
	/// settings-editor registration.
	/// </summary>
	[RegisterType( typeof( IReportElementDefinitionProvider ) )]
	[RegisterType( typeof( IReportElementSettingsProvider ) )]
	[GenerateLangText( "Audiometry", "Audiometry Other" )]
	[GenerateLangText( "LegentTableCaption","Pediatric Legend Table" )]
	public class PediatricLegendTableDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
	{
		public PediatricLegendTableDefinitionProvider( IObjectFactory<IPediatricLegendTableViewModel> factory )
		{
			_factory = factory;
		}

		public IReportElement CreateElement()
		{
			return _factory.CreateInstance();
		}

		public string ElementType
		{
			get { return PEDIATRI_LEGEND_TABLE_TYPE; }
		}

		public IEnumerable<ReportElementDefinition> GetDefinitions()
		{
			// Lang is called on every call, so the caption and tag follow the current UI culture
			// and can throw InvalidOperationException if a resource key is absent.
			return new List<ReportElementDefinition> { new ReportElementDefinition( Lang.LegentTableCaption(), ElementType, GetDefaultSettings(), new List<string> { Lang.Audiometry() } ) };
		}

		public bool PrepareCreateElement( ReportElementDefinition definition, IReportElementSettings settingsUpdater )
		{
			// Always returns true and leaves both the definition and the settings untouched.
			return true;
		}

		public int ElementVersion
		{
			get { return ELEMENT_VERSION; }
		}

		/// <summary>
		/// Left empty on purpose: this element registers no settings editors.
		/// </summary>
		public void RegisterSettingsEditors( IReportElementSettingsEditorRegistrator editorDefinitionRegistrator )
		{
		}

		private ReportElementSettingsVO GetDefaultSettings()
		{
			return new ReportElementSettingsVO( ElementType, ElementVersion );
		}

		//*** Private members
		private const int ELEMENT_VERSION = 1;
		private const string PEDIATRI_LEGEND_TABLE_TYPE = "IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricLegendTable";
		private IObjectFactory<IPediatricLegendTableViewModel> _factory;

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Audiometry()
			{
				return GetText( "Audiometry" );
			}

			public static string LegentTableCaption()
			{
				return GetText( "LegentTableCaption" );
			}

			/// <summary>
			/// A null result from GetString becomes an InvalidOperationException that names the
			/// key, so no null caption ever reaches a definition.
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
			/// The resources are looked up by this provider's full type name in the provider's own
			/// assembly.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.Audiometry.PediatricPresentation.ReportElementDefinition.PediatricLegendTable.PediatricLegendTableDefinitionProvider", typeof( PediatricLegendTableDefinitionProvider ).Assembly );
		}
	}
}
#pragma warning restore 1591
