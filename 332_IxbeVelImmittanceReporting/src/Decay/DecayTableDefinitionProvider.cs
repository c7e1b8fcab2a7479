/*
 * Registers a report element for the decay table with the DI container, under both the
 * definition-provider and settings-provider interfaces. It supplies the element's type identifier,
 * version and category tag, and its default settings. It also gives a way to obtain element
 * instances and the settings editors shown for the element. Defaults and editors share the SideKey
 * and ViewModeKey constants. Their values are enum member names produced by ToString, so a stored
 * default matches one of the editors' option keys.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Immittance.Reporting.Decay {
	[RegisterType(typeof (IReportElementDefinitionProvider))]
	[RegisterType(typeof (IReportElementSettingsProvider))]
	public class DecayTableDefinitionProvider
		: ElementDefinitionProviderBase, 
			IReportElementDefinitionProvider {

		/// <summary>
		/// CreateElement asks this factory for each report element it hands out.
		/// </summary>
		private readonly IObjectFactory<DecayTableVM> _decayTableFactory;
		/// <summary>
		/// Called once for the side editor and once for the view-mode editor in
		/// RegisterSettingsEditors.
		/// </summary>
		private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumEditorFactory;

		/// <summary>
		/// The same key strings are used in GetElementDefinitions and in the editor Initialize
		/// calls. Renaming one side alone would leave a default with no editor, or an editor with
		/// no default.
		/// </summary>
		public const string SideKey = "SideKey";
		public const string ShowOnlyIfContent = "ShowOnlyIfContent";
		public const string ViewModeKey = "ViewModes";

		#region Constructor
		/// <summary>
		/// The base receives the element name, the bool editor factory and the ShowOnlyIfContent
		/// texts. The bool factory is not kept here.
		/// </summary>
		public DecayTableDefinitionProvider( IObjectFactory<DecayTableVM> decayTableFactory,
				IObjectFactory<IStringAsEnumSettingEditorDefinition> enumEditorFactory,
				IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
			: base( Resource.DecayTableElementName, boolSettingEditorDefinitionFactory,
					Resource.ShowOnlyIfContent_DisplayName,
					Resource.ShowOnlyIfContent_Description) {
			_decayTableFactory = decayTableFactory;
			_enumEditorFactory = enumEditorFactory;
		}
		#endregion

		#region Base overrides
		public override string ElementType {
			// Passed with ElementVersion into the settings VO, so these two values identify the
			// element kind in the stored settings.
			get { return "IxbeVel.Immittance.Reporting.Decay.DecayTable"; }
		}

		public override int ElementVersion {
			get { return 1; }
		}

		public override string Tag {
			get { return Resource.ImmittanceCategoryName; }
		}

		public override string SettingKey {
			get { return ShowOnlyIfContent; }
		}

		/// <summary>
		/// Default settings are side "Right" and view mode "Auto". Each is written as the enum
		/// member name, matching the keys built in GetPossibleSides and GetAllViewModes.
		/// </summary>
		public override ReportElementSettingsVO GetElementDefinitions() {
			return new ReportElementSettingsVO( this.ElementType, this.ElementVersion)
				.SetStringSetting( SideKey, ReportingCommon.ImmittanceReportSide.Right.ToString())
				.SetStringSetting( ViewModeKey, StimulusOutput.Auto.ToString());
		}

		public override IReportElement CreateElement() {
			return _decayTableFactory.CreateInstance();
		}

		public override void RegisterSettingsEditors( IReportElementSettingsEditorRegistrator editorDefinitionRegistrator) {
			// The base editors are registered first, then the side editor, then the view-mode
			// editor.
			base.RegisterSettingsEditors(editorDefinitionRegistrator);

			List<EnumSettingValueVO> possibleSides = GetPossibleSides();
			IStringAsEnumSettingEditorDefinition stringAsEnumSettingEditorDefinition = _enumEditorFactory.CreateInstance();
			// The editor's default option is the list's first entry, which is Left here, while
			// GetElementDefinitions stores Right.
			stringAsEnumSettingEditorDefinition.Initialize( SideKey, Resource.TableSideName,
					Resource.TableSideDescription, possibleSides.First(), possibleSides.ToArray());
			editorDefinitionRegistrator.RegisterSettingsEditor( stringAsEnumSettingEditorDefinition);

			IStringAsEnumSettingEditorDefinition viewModeEditorDefinition = _enumEditorFactory.CreateInstance();
			List<EnumSettingValueVO> allModes = GetAllViewModes();
			// The first entry, Auto, is passed as the editor default and matches the stored
			// default.
			viewModeEditorDefinition.Initialize(ViewModeKey, Resource.ViewModeName,
					Resource.ViewModeDescription,
					allModes.First(), allModes.ToArray());
			editorDefinitionRegistrator.RegisterSettingsEditor( viewModeEditorDefinition);
		}
		#endregion

		#region Implementation
		/// <summary>
		/// List order sets the editor default. Keys come from enum names and labels come from
		/// resources.
		/// </summary>
		private List<EnumSettingValueVO> GetPossibleSides() {
			return new List<EnumSettingValueVO>
			{ new EnumSettingValueVO( ReportingCommon.ImmittanceReportSide.Left.ToString(), Resource.SideLeft),
				new EnumSettingValueVO( ReportingCommon.ImmittanceReportSide.Right.ToString(), Resource.SideRight)
			};
		}

		private List<EnumSettingValueVO> GetAllViewModes() {
			return new List<EnumSettingValueVO>
			{ new EnumSettingValueVO( StimulusOutput.Auto.ToString(), Resource.ViewModeAuto),
				new EnumSettingValueVO( StimulusOutput.Ipsi.ToString(), Resource.ViewModeIpsi),
				new EnumSettingValueVO( StimulusOutput.Contra.ToString(), Resource.ViewModeContra)
			};
		}
		#endregion


	}
}
