/*
 * Holds the view state of a text element that shows the current template file name without its
 * extension, with text and box formatting taken from settings. The constructor seeds Text from the
 * storage service's FileName, or "Untitled" when that is null. It also subscribes to
 * TemplateFileNameChangedEvent through the messenger, so later renames update Text and reapply the
 * stored settings. Settings arrive through Initialize or SettingsUpdated. Both store the settings
 * and push any text and box sets found in them into the injected format objects, which are exposed
 * as TextFormat and BoxFormat.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Interface.Event;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FileNameElement
{
    [RegisterType(typeof(IFileNameElementViewModel))]
    [RegisterResource("ElementDefinitions/FileNameElement/Resources.xaml")]
    [GenerateLangText("Name", "File Name")]
    public class FileNameElementViewModel : ViewModelBase, IFileNameElementViewModel
    {
        private readonly IMessenger _messenger;
        private readonly IStorageService _storageService;
        public Guid InstanceId { get; private set; }

        private double _origHeight = double.NaN;
        private double _origWidth = double.NaN;

        private ReportElementSettingsVO _settings;

        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        public FileNameElementViewModel(IStorageService storageService, IMessenger messenger, IContextMenuItemFactory contextMenuItemFactory, ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings)
        {
            _storageService = storageService;
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
            InstanceId = Guid.NewGuid();
            _messenger = messenger;
            // Subscribes this instance with HandleReportFileName, so every later file-name change
            // event rewrites Text.
            _messenger.Register<TemplateFileNameChangedEvent>(this, HandleReportFileName);

            // A null name falls back to "Untitled"; otherwise, for example, a path ending in
            // "sales.rpt" gives the text "sales".
            if (_storageService.FileName != null)
            {
                Text = GetFileNameWithoutExtension(_storageService.FileName);
            }
            else
            {
                Text = "Untitled";
            }
        }

        private void HandleReportFileName(TemplateFileNameChangedEvent ev)
        {
            // After replacing the text, the stored text and box sets are applied again to the
            // format objects.
            Text = GetFileNameWithoutExtension(ev.FileName);
            ParseSettings();
        }

        /// <summary>
        /// Kept in the base class's value store under "Text"; the constructor and the event handler
        /// are the writers shown here.
        /// </summary>
        public string Text
        {
            get { return GetValue<string>("Text"); }
            set { SetValue("Text", value); }
        }

        public ITextFormatSettings TextFormat
        {
            get { return _textFormatSettings; }
        }

        public IBoxFormatSettings BoxFormat
        {
            get { return _boxFormatSettings; }
        }

        /// <summary>
        /// Delegates to SettingsUpdated, so the first load and later updates share one path.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

	    public void SettingsUpdated(ReportElementSettingsVO settings)
	    {
		    _settings = settings;
		    ParseSettings();
	    }

	    public string DisplayName
        {
            get {
                return Lang.Name();
            }
        }

        /// <summary>
        /// Fixed minimum of 30 wide by 10 high.
        /// </summary>
        public double MinWidth
        {
            get { return 30; }
        }

        public double MinHeight
        {
            get { return 10; }
        }

        public double OriginalWidth
        {
            get { return _origHeight; }
        }

        public double OriginalHeight
        {
            get { return _origWidth; }
        }

        /// <summary>
        /// Each set is applied only when present; a missing key leaves that format object's current
        /// values in place.
        /// </summary>
        private void ParseSettings()
		{
		    var textFormatSettings = _settings.GetSettingsSet(FileNameElementDefinitionProvider.TEXT_FORMAT_SETTING_KEY);
		    if (textFormatSettings != null)
		    {
		        _textFormatSettings.UpdateSettings(textFormatSettings);
		    }
            var boxFormatSettings = _settings.GetSettingsSet(FileNameElementDefinitionProvider.BOX_FORMAT_SETTING_KEY);
            if (boxFormatSettings != null)
            {
                _boxFormatSettings.UpdateSettings(boxFormatSettings);
	    }
	
		}

        /// <summary>
        /// Any exception from the path call yields an empty string. Only the last extension is
        /// removed, so "report.v2.tmpl" becomes "report.v2".
        /// </summary>
        private string GetFileNameWithoutExtension(string file)
        {
            try
            {
                return System.IO.Path.GetFileNameWithoutExtension(file);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                var text = _rm.GetString("Name");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }
                return text;
            }

            /// <summary>
            /// The resource base name is this view model's full type name in its own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FileNameElement.FileNameElementViewModel", typeof(FileNameElementViewModel).Assembly);
        }
    }
}
