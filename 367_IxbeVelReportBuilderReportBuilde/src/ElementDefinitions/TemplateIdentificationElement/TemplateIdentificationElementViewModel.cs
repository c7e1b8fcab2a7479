/*
 * Backs a report element that shows the title of the current report template. The constructor
 * subscribes to ReportMetaDataSetEvent, records the current document's id and template metadata,
 * and starts in print mode showing the title when metadata holds one, or in design mode with no
 * text otherwise. Each later metadata event for the same document, or any event while no id is
 * known, replaces the text and re-applies the stored format settings. Initialize and
 * SettingsUpdated store the element settings and push their text and box format sets into the
 * injected format objects exposed through TextFormat and BoxFormat.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TemplateIdentificationElement
{
    [RegisterResource("ElementDefinitions/TemplateIdentificationElement/Resources.xaml")]
    [RegisterType(typeof(ITemplateIdentificationElementViewModel))]
    [GenerateLangText("Name", "Template Title")]
    [GenerateLangText("NoDataCaption", "No Data")]
    public class TemplateIdentificationElementViewModel : ViewModelBase, ITemplateIdentificationElementViewModel
    {
        private readonly IMessenger _messenger;
        private ReportDocumentModelId _id;
        private readonly ITemplateMetaDataReadModel _templateMetaData;
        private ReportElementSettingsVO _settings;
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        public Guid InstanceId { get; private set; }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public string Text
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        private double _origHeight = double.NaN;
        private double _origWidth = double.NaN;

        public TemplateIdentificationElementViewModel(ICurrentReportDocument currentReportDocument,
            IMessenger messenger,
            IContextMenuItemFactory contextMenuItemFactory,
            ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings)
        {
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
            _messenger = messenger;
            _messenger.Register<ReportMetaDataSetEvent>(this, HandleReportTitle);

            InstanceId = Guid.NewGuid();

            // With no current document, _id and _templateMetaData stay null, so the element starts
            // in design mode and accepts metadata events from any report.
            if (currentReportDocument.ReportDocument != null)
            {
                _id = currentReportDocument.ReportDocument.Id;
                _templateMetaData = currentReportDocument.ReportDocument.TemplateMetaData;
            }

            // Any non-null title counts here, including an empty string.
            if ((_templateMetaData != null) && (_templateMetaData.ReportTitle != null))
            {
                Text = _templateMetaData.ReportTitle;
                IsPrintMode = true;
            }
            else
            {
                Text = null;
                IsPrintMode = false;
            }
        }

        private void HandleReportTitle(ReportMetaDataSetEvent ev)
        {
            // Example: while _id is null every event is taken; once it is set, an event carrying
            // another document's id is ignored.
            if (_id == null || _id == ev.ReportModelId)
            {
                Text = ev.ReportTitle;
                // A null title clears the text but leaves the current mode as it is.
                if (Text != null)
                    IsPrintMode = true;
                // Relies on Initialize having stored settings before the first matching event
                // arrives.
                ParseSettings();
            }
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
        /// Initialize and SettingsUpdated do the same work, so a later update fully replaces the
        /// stored settings.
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

        public string DisplayName { get { return Lang.Name(); } }

        public double MinWidth
        {
            get { return 30; }
        }

        public double MinHeight
        {
            get { return 10; }
        }

        /// <summary>
        /// Both original-size fields start as NaN and nothing here assigns them, so both properties
        /// report NaN.
        /// </summary>
        public double OriginalWidth
        {
            get { return _origHeight; }
        }

        public double OriginalHeight
        {
            get { return _origWidth; }
        }

        private void ParseSettings()
        {
            // Keys match the ones the definition provider writes; a missing set leaves the
            // matching format object unchanged.
            var textFormats = _settings.GetSettingsSet("TEXTFORMAT");
            if (textFormats != null)
                _textFormatSettings.UpdateSettings(textFormats);

            var boxFormats = _settings.GetSettingsSet("BOXFORMAT");
            if (boxFormats != null)
                _boxFormatSettings.UpdateSettings(boxFormats);
        }

        /// <summary>
        /// Mode switches touch only IsPrintMode; text and settings stay as they are.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// Resolves each string at call time from resources named after this view model, throwing
        /// InvalidOperationException when a key is absent.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                var entry = _rm.GetString("Name");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: Name");

                return entry;
            }

            public static string NoDataCaption()
            {
                var entry = _rm.GetString("NoDataCaption");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: NoDataCaption");

                return entry;
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TemplateIdentificationElement.TemplateIdentificationElementViewModel", typeof(TemplateIdentificationElementViewModel).Assembly);
        }
    }
}
