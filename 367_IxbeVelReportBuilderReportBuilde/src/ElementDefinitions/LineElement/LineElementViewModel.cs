/*
 * View model of a report line element. It holds an orientation flag and a box-format object that
 * the view binds to. Initialize and SettingsUpdated both store the settings and parse them. A
 * missing vertical flag means horizontal, and a missing box-format set leaves the current format
 * as it is. The original size is reported as NaN, since a line has no natural size of its own.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement
{
    [GenerateLangText("Name_Text", "Line")]
    [RegisterResource("ElementDefinitions/LineElement/Resources.xaml")]
    [RegisterType(typeof(ILineElementViewModel))]
    public partial class LineElementViewModel : ViewModelBase, ILineElementViewModel
    {
        public LineElementViewModel(IBoxFormatSettings boxFormatSettings)
        {
            InstanceId = Guid.NewGuid();
            // The injected format object is reused, and ParseSettings updates it in place.
            BoxFormat = boxFormatSettings;
        }

        public Guid InstanceId { get; private set; }

        public const string LINE_ELEMENT_POSITION = "LineElementPosition";
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";

        public string DisplayName => Lang.Name_Text();
        public double MinWidth => 4;
        public double MinHeight => 4;
        /// <summary>
        /// NaN tells callers there is no intrinsic size to fall back to.
        /// </summary>
        public double OriginalWidth => double.NaN;
        public double OriginalHeight => double.NaN;

        private ReportElementSettingsVO _settings;

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        public int DefaultSizeOfLine => 150;

        public bool IsLineVertical
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public IBoxFormatSettings BoxFormat
        {
            get => GetValue<IBoxFormatSettings>();
            set => SetValue(value);
        }

        private void ParseSettings()
        {
            // Null, meaning the key is absent, is read as horizontal.
            IsLineVertical = _settings.GetBooleanSetting(LINE_ELEMENT_POSITION) ?? false;
            var boxFormattingSettings = _settings.GetSettingsSet(BOX_FORMAT_SETTING_KEY);
            UpdateData(boxFormattingSettings);
        }

        private void UpdateData(ReportElementSettingsVO boxFormattingSettings)
        {
            // Without a nested box-format set, the format keeps whatever it held before, either
            // from an earlier update or from the injected object.
            if (boxFormattingSettings != null)
                BoxFormat.UpdateSettings(boxFormattingSettings);
        }
    }
}
