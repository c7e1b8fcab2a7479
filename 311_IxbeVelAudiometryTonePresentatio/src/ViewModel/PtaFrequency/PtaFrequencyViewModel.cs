/*
 * Shows, as a report element, which AC and BC frequencies the element's settings select, as two
 * texts such as "500, 1000, 2000 Hz". Initialize and SettingsUpdated read these values from the
 * settings: a boolean for each frequency, plus the border and show-if-content flags. They then
 * trigger the tone update. HideElement is worked out again in three cases: when the current
 * audiogram changes, when the print mode switches, and when settings arrive. It depends on
 * ShowIfContent, on IsPrintMode and on whether the current audiogram has tests. Labels and the
 * unit come from the class's own resources through Lang.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaFrequency
{
    /// <summary>
    /// Report element listing the AC and BC frequencies chosen for the pure tone average, with
    /// optional hiding in print mode when there is no audiogram.
    /// </summary>
    [GenerateLangText("Name", "PTA Frequency")]
    [GenerateLangText("Item_AC", "AC")]
    [GenerateLangText("Item_BC", "BC")]
    [GenerateLangText("Freq_Unit", "Hz")]
    [RegisterType(typeof(IPtaFrequencyViewModel))]
    public class PtaFrequencyViewModel : ViewModelBase, IPtaFrequencyViewModel, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Frequencies offered for AC, in ascending order. GetFrequencyText walks this array in
        /// order, so the text always lists the chosen ones ascending, whatever order the settings
        /// hold them in.
        /// </summary>
        public static readonly int[] AC_FREQUENCIES = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 12500, 16000 };
        public static readonly int[] BC_FREQUENCIES = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        public static readonly int[] DEFAULT_AC_FREQ = { 500, 1000, 2000 };
        public static readonly int[] DEFAULT_BC_FREQ = { 500, 1000, 2000 };

        public const string SHOW_BORDER_SETTING_KEY = "ToneGraphShowBorder";
        /// <summary>
        /// Setting key read into ShowIfContent. A missing setting counts as false, so the element
        /// is then never hidden.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        private readonly ICurrentToneController _currentAudiogramController;
        private readonly ViewModelUpdater _viewModelUpdater;

        public PtaFrequencyViewModel(IGUIMessenger messenger, ICurrentToneController currentAudiogramController)
        {
            InstanceId = Guid.NewGuid();
            _currentAudiogramController = currentAudiogramController;
            // The updater takes the GUI messenger. The registration below calls
            // CurrentToneDataChanged when the audiogram selected in currentAudiogramController
            // changes.
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, currentAudiogramController);
        }

        public Guid InstanceId { get; private set; }

        public string AcText { get { return Lang.Item_AC(); } }
        public string BcText { get { return Lang.Item_BC(); } }

        /// <summary>The chosen AC frequencies, e.g. "500, 1000, 2000 Hz".</summary>
        public string AcFrequencies
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string BcFrequencies
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public bool ShowBorder
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                // Re-evaluated on every mode switch, so the element can hide on entering print
                // mode and always shows again in design mode.
                VerifyConditionalDisplay();
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        private void CurrentToneDataChanged(EventBase<ToneId> obj)
        {
            VerifyConditionalDisplay();
        }

        /// <summary>
        /// Hidden only in print mode with ShowIfContent set and no audiogram with tests.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            // Both cases count as no tone: no current audiogram, or one whose Audiogram is null.
            var tone = _currentAudiogramController.CurrentAudiogram == null ? null : _currentAudiogramController.CurrentAudiogram.Audiogram;
            // All three conditions must hold. E.g. print mode with ShowIfContent true and zero
            // tests gives true; the same audiogram in design mode gives false.
            HideElement = ShowIfContent && IsPrintMode && (tone == null || tone.Tests.Count == 0);
        }

        #region IReportElement

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean of a null setting gives false, so an absent key turns
            // ShowIfContent off.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
            var showBorder = settings.GetBooleanSetting(SHOW_BORDER_SETTING_KEY);
            // Unlike ShowIfContent, a missing border setting leaves ShowBorder at its previous
            // value.
            if (showBorder != null)
            {
                ShowBorder = showBorder.Value;
            }

            AcFrequencies = GetFrequencyText(settings, AC_FREQUENCIES, "PtaFreqAc");
            BcFrequencies = GetFrequencyText(settings, BC_FREQUENCIES, "PtaFreqBc");
            // Runs the ToneId update registered in the constructor, so HideElement reflects the
            // ShowIfContent just read.
            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        private static string GetFrequencyText(ReportElementSettingsVO settings, int[] frequencies, string acbcKey)
        {
            // A frequency is chosen when its key holds true, e.g. "PtaFreqBc1000" for BC 1000. A
            // missing key counts as false.
            var chosen = frequencies.Where(freq => Convert.ToBoolean(settings.GetBooleanSetting(GetSettingKey(freq, acbcKey)))).ToArray();
            // E.g. with 500 and 2000 chosen the text is "500, 2000" followed by the localized
            // unit. With none chosen the text is empty, without the unit.
            return chosen.Length == 0 ? string.Empty : string.Format("{0} {1}", string.Join(", ", chosen), Lang.Freq_Unit());
        }

        public double MinWidth { get { return 95d; } }
        public double MinHeight { get { return 30d; } }
        public double OriginalWidth { get { return 150d; } }
        public double OriginalHeight { get { return 40d; } }

        public string DisplayName { get { return Lang.Name(); } }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        #endregion

        #region Helpers For Settings UI

        /// <summary>
        /// Builds the per-frequency setting key, e.g. ("PtaFreqAc", 500) gives "PtaFreqAc500".
        /// </summary>
        public static string GetSettingKey(int freq, string acbcKey)
        {
            return string.Format("{0}{1}", acbcKey, freq);
        }

        /// <summary>
        /// Label for the settings UI, e.g. 1000 gives "1000 Hz" with the localized unit.
        /// </summary>
        public static string GetDisplayText(int freq)
        {
            return string.Format("{0} {1}", freq, Lang.Freq_Unit());
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Strings are looked up under the class's full type name in its own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(typeof(PtaFrequencyViewModel).FullName, typeof(PtaFrequencyViewModel).Assembly);

            public static string Name() { return Get("Name"); }
            public static string Item_AC() { return Get("Item_AC"); }
            public static string Item_BC() { return Get("Item_BC"); }
            public static string Freq_Unit() { return Get("Freq_Unit"); }

            private static string Get(string key)
            {
                var str = _rm.GetString(key);
                // A missing key throws instead of returning null, so a label can never silently
                // come out empty.
                if (str == null) { throw new InvalidOperationException("Could not find string resource with key: " + key); }
                return str;
            }
        }
    }
}
