/*
 * Supplies the report-element definition for a file-name text element and creates its view models.
 * GetDefinitions returns one definition that carries a localized name, the element type string,
 * default settings and a localized tag. CreateElement takes a new view model from the injected
 * factory. The default settings hold a name entry plus text-format and box-format sets, each taken
 * from the injected format objects with no arguments. The key constants are also read by
 * FileNameElementViewModel.ParseSettings, so both sides depend on their values matching.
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

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FileNameElement
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("FileNameElementTag_Basic", "Basic")]
    [GenerateLangText("ShapeName", "File Name")]
    public class FileNameElementDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {
        /// <summary>
        /// Injected format objects whose GetSettings results become the default text and box sets.
        /// </summary>
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        /// <summary>
        /// Keys of the nested format sets; the view model looks up the same constants, so changing
        /// a value here moves both reader and writer together.
        /// </summary>
        public const string TEXT_FORMAT_SETTING_KEY = "TEXTFORMAT";
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";
        public const string SETTINGS_KEY = "KEY";

        /// <summary>
        /// Static and shared by all instances; it is reported as ElementVersion and stamped on new
        /// default settings.
        /// </summary>
        private static readonly int _settingsVersion = 1;
        private readonly IObjectFactory<IFileNameElementViewModel> _viewModelFactory;

		public FileNameElementDefinitionProvider(ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings, IObjectFactory<IFileNameElementViewModel> viewModelFactory)
		{
		    _boxFormatSettings = boxFormatSettings;
		    _textFormatSettings = textFormatSettings;
            _viewModelFactory = viewModelFactory;
		}

        public string ElementType
        {
            // Written into every default settings object as the element type it belongs to.
            get { return "JalvetroReportBuilder.ElementDefinitions.FileNameElement"; }
        }

        public int ElementVersion
        {
            get { return _settingsVersion; }
        }

		/// <summary>
		/// Each call returns a new instance from the factory; nothing is cached here.
		/// </summary>
		public IReportElement CreateElement()
		{
			return _viewModelFactory.CreateInstance();
		}

	    /// <summary>
	    /// Built fresh on every call, so the Lang lookups run each time and a missing resource
	    /// throws from this method.
	    /// </summary>
	    public IEnumerable<ReportElementDefinition> GetDefinitions()
	    {
		    return new List<ReportElementDefinition>
			       {
				       new ReportElementDefinition(Lang.ShapeName(), ElementType, GetDefaultReportElementSettings(), new List<string> {Lang.FileNameElementTag_Basic()})
		       };
	    }

        /// <summary>
        /// Each setter's return value is the object the next call continues on; the text set is
        /// added before the box set.
        /// </summary>
        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            return new ReportElementSettingsVO(ElementType, _settingsVersion)
                .SetStringSetting(SETTINGS_KEY, Lang.ShapeName())
                .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _textFormatSettings.GetSettings())
                .SetSettingsSet(BOX_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings());
        }

        /// <summary>
        /// Ignores both arguments and always returns true, so element creation is never stopped
        /// here.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

	    /// <summary>
	    /// Registers no settings editors.
	    /// </summary>
	    public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
	    {
	    }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Throws InvalidOperationException instead of returning null when the key is missing
            /// from the resources.
            /// </summary>
            public static string FileNameElementTag_Basic()
            {
                var text = _rm.GetString("FileNameElementTag_Basic");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: FileNameElementTag_Basic");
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
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FileNameElement.FileNameElementDefinitionProvider", typeof(FileNameElementDefinitionProvider).Assembly);
        }
    }
}
