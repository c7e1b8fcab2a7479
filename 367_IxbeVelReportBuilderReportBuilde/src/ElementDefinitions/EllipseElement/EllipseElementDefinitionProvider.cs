/*
 * Supplies the report-element definition for an ellipse shape and creates its view models.
 * GetDefinitions returns one definition that carries a localized name, the element type string,
 * default settings and a localized tag. CreateElement hands out a new view model from the injected
 * factory. The default settings hold a name entry and a box-format set built by the injected
 * box-format settings. The same version number feeds both ElementVersion and the default settings,
 * so changing it changes both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.EllipseElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("EllipseElementTag_Basic", "Basic")]
    [GenerateLangText("ShapeName", "Ellipse")]
    public class EllipseElementDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// Key of the nested box-format set; EllipseElementViewModel.ParseSettings reads through
        /// this same constant, so renaming its value keeps both sides in step.
        /// </summary>
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";
        public const string SETTINGS_KEY = "KEY";

        private readonly IObjectFactory<IEllipseElementViewModel> _viewModelFactory;

		private readonly IBoxFormatSettings _boxFormatSettings;

		/// <summary>
		/// Static and shared by every provider instance; it is stamped on newly built default
		/// settings and reported as ElementVersion.
		/// </summary>
		private static readonly int _settingsVersion = 1;

		public EllipseElementDefinitionProvider(IObjectFactory<IEllipseElementViewModel> viewModelFactory, IBoxFormatSettings boxFormatSettings)
		{
		    _boxFormatSettings = boxFormatSettings;
		    _viewModelFactory = viewModelFactory;
		}

		public string ElementType
		{
			// This identifier is written into each default settings object, so changing it changes
			// which element type new settings name.
			get { return "JalvetroReportBuilder.ElementDefinitions.EllipseElement"; }
		}

		public int ElementVersion
		{
			get { return _settingsVersion; }
		}

		public IReportElement CreateElement()
		{
			return _viewModelFactory.CreateInstance();
		}

	    /// <summary>
	    /// A new list is built on every call, and the Lang lookups run each time, so a missing
	    /// resource throws from here.
	    /// </summary>
	    public IEnumerable<ReportElementDefinition> GetDefinitions()
	    {
		    return new List<ReportElementDefinition>
			       {
				       new ReportElementDefinition(Lang.ShapeName(), ElementType, GetDefaultReportElementSettings(), new List<string> {Lang.EllipseElementTag_Basic()})
		       };
	    }

		/// <summary>
		/// Each setter's return value is the object the next call works on; GetSettings receives
		/// black, transparent and the value 1 as its arguments.
		/// </summary>
		private ReportElementSettingsVO GetDefaultReportElementSettings()
		{
			return new ReportElementSettingsVO(ElementType, _settingsVersion)
				.SetStringSetting(SETTINGS_KEY, Lang.ShapeName())
				.SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings(System.Windows.Media.Colors.Black, System.Windows.Media.Colors.Transparent, 1));
		}

        /// <summary>
        /// Ignores both arguments and always returns true, so creation never stops at this step.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

	    /// <summary>
	    /// Registers no editors.
	    /// </summary>
	    public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
	    {
	    }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Throws InvalidOperationException instead of returning null when the resource key is
            /// absent.
            /// </summary>
            public static string EllipseElementTag_Basic()
            {
                var text = _rm.GetString("EllipseElementTag_Basic");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: EllipseElementTag_Basic");
                }
                return text;
            }

            public static string ShapeName()
            {
                var text = _rm.GetString("ShapeName");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShapeName");
                }
                return text;
            }

            /// <summary>
            /// The resource base name is this provider's full type name, looked up in this type's
            /// assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.EllipseElement.EllipseElementDefinitionProvider", typeof(EllipseElementDefinitionProvider).Assembly);
        }
    }
}
