/*
 * Backs a text or box element whose text can be edited in place. Initialize and SettingsUpdated
 * store the settings and derive from them the text, the text and box formats, the display name and
 * the original size chosen by the TYPE setting. BeginEdit turns editing on; EndEdit, also run by
 * EndEditCommand, puts the current text under TEXT on the stored settings, raises SettingsEdited
 * with the result and turns editing off. CancelEditCommand instead restores the text from the
 * stored settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    [RegisterResource("ElementDefinitions/TextElement/Resources.xaml")]
    [RegisterType(typeof(ITextElementViewModel))] 
    [GenerateLangText("Name_Text", "Text Box")]
    [GenerateLangText("Name_Box", "Box")]
    public class TextElementViewModel : ViewModelBase, ITextElementViewModel
    {
        private ReportElementSettingsVO _settings;
        private readonly ITextFormatSettings _textFormatSettings;
        private readonly IBoxFormatSettings _boxFormatSettings;

        /// <summary>
        /// The only path by which edited text leaves this view model; the _settings field itself is
        /// not reassigned by EndEdit.
        /// </summary>
        public event Action<ReportElementSettingsVO> SettingsEdited;

        public string Text
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool IsEditing
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool IsMonochrome
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public string DisplayName
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public ITextFormatSettings TextFormat
        {
            get { return _textFormatSettings; }
        }
        
        public IBoxFormatSettings BoxFormat
        {
            get { return _boxFormatSettings; }
        }


        public ICommand EndEditCommand { get; private set; }
        public ICommand CancelEditCommand { get; private set; }

        /// <summary>
        /// Smallest size the element may take, four units each way.
        /// </summary>
        public double MinWidth
        {
            get { return 4; }
        }

        public double MinHeight
        {
            get { return 4; }
        }
        
        /// <summary>
        /// NaN until settings are parsed; afterwards the TYPE setting decides both values.
        /// </summary>
        public double OriginalWidth
        {
            get { return _origWidth; }
        }

        public double OriginalHeight
        {
            get { return _origHeight; }
        }

        private double _origHeight = double.NaN;
        private double _origWidth = double.NaN;

        public TextElementViewModel(ITextFormatSettings textFormatSettings, IBoxFormatSettings boxFormatSettings)
        {
            InstanceId = Guid.NewGuid();
            _textFormatSettings = textFormatSettings;
            _boxFormatSettings = boxFormatSettings;
            IsEditing = false;
            EndEditCommand = new DelegateCommand(this, ExecuteEndEditElement);
            CancelEditCommand = new DelegateCommand(this, ExecuteCancelEditElement);
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        public Guid InstanceId { get; private set; }

        public void BeginEdit()
        {
            IsEditing = true;
        }

        public void EndEdit()
        {
            // Needs settings from Initialize; the returned value, not _settings, is what
            // subscribers receive.
            var settingsTemp = _settings.SetTranslatableSetting("TEXT", Text);
            var handler = SettingsEdited;
            // Copying the delegate first means the null check and the call use the same subscriber
            // list.
            if (handler != null) handler(settingsTemp);
            // Cleared after subscribers run, so they still see IsEditing as true.
            IsEditing = false;
        }

        public void SwitchToMonochromeMode()
        {
            IsMonochrome = true;
        }

        public void SwitchToColorMode()
        {
            IsMonochrome = false;
        }
        
        private void ExecuteEndEditElement()
        {
            EndEdit();
        }

        private void ExecuteCancelEditElement()
        {
            // Typed text is discarded and no event is raised.
            Text = _settings.GetTranslatableSetting("TEXT");
            IsEditing = false;
        }

        private void ParseSettings()
        {
            // Text is overwritten on every settings update, even one arriving during an edit.
            Text = _settings.GetTranslatableSetting("TEXT");

            var textFormats = _settings.GetSettingsSet("TEXTFORMAT");
            if (textFormats != null)
                _textFormatSettings.UpdateSettings(textFormats);

            var boxFormats = _settings.GetSettingsSet("BOXFORMAT");
            if (boxFormats != null)
                _boxFormatSettings.UpdateSettings(boxFormats);

            // Example: TYPE "Box" gives display name Box with width 300 and height 100; "Text"
            // gives width 150 and NaN height.
            var type = _settings.GetStringSetting("TYPE");

            // Comparison is ordinal and case-sensitive, so "box" falls through to the text
            // defaults.
            if (type == "Box")
            {
                DisplayName = Lang.Name_Box();
                _origHeight = 100;
                _origWidth = 300;
                return;
            }

            if (type == "Text")
            {
                DisplayName = Lang.Name_Text();
                _origHeight = Double.NaN;
                _origWidth = 150;
                return;
            }

            // Any other TYPE value, null included, gets the same values as Text.
            DisplayName = Lang.Name_Text();
            _origHeight = Double.NaN;
            _origWidth = 150;
        }

        /// <summary>
        /// Resolves names from resources named after this view model and throws
        /// InvalidOperationException for a missing key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
    {
            public static string Name_Text()
            {
                var entry = _rm.GetString("Name_Text");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: Name_Text");
                
                return entry;
            }

            public static string Name_Box()
            {
                var entry = _rm.GetString("Name_Box");
                if (entry == null) throw new System.InvalidOperationException(@"Could not find string resource with key: Name_Box");
                
                return entry;
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement.TextElementViewModel", typeof(TextElementViewModel).Assembly);
        }
    }
}
