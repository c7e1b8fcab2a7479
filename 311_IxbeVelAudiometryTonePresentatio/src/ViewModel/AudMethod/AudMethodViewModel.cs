/*
 * Shows, as localized text in a report element, the measurement method of the currently selected
 * tone audiogram, and hides the element in print mode when that text is blank and the template
 * asks for it. The constructor subscribes to selected-tone changes through a ViewModelUpdater, and
 * each change runs UpdateData, which rebuilds AudMethod from the current audiogram's
 * ToneAudiogramType and then re-evaluates visibility. Report settings reach SettingsUpdated, which
 * Initialize calls directly, so first load and later edits follow the same path. That path sets
 * the show-only-if-content flag and the border flag and then asks the updater for a refresh.
 * HideElement is written in one place, VerifyConditionalDisplay, which combines that flag with
 * IsPrintMode and the current AudMethod text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Enums;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.AudMethod
{
    [GenerateLangText("Name", "Aud Method")]
    [RegisterResource("ViewModel\\AudMethod\\Resources.xaml")]
    [RegisterType(typeof (IAudMethodViewModel))]
    public class AudMethodViewModel : ViewModelBase, IAudMethodViewModel, IHandleDesignModeReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Fixed sizes, returned unchanged by MinHeight, MinWidth, OriginalHeight and
        /// OriginalWidth.
        /// </summary>
        private const double MIN_HEIGHT = 15d;
        private const double MIN_WIDTH = 120d;

        private const double ORIGINAL_HEIGHT = 19d;
        private const double ORIGINAL_WIDTH = 132d;

        /// <summary>
        /// Keys looked up in the element's ReportElementSettingsVO in SettingsUpdated: the border
        /// flag and the show-only-if-content flag.
        /// </summary>
        public const string AUD_SHOW_BORDER_SETTING_KEY = "AudMethodShowBorder";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Read by UpdateData for CurrentAudiogram, and also passed to the updater registration in
        /// the constructor.
        /// </summary>
        private readonly ICurrentToneController _currentAudiogramController;
        /// <summary>
        /// Holds the selected-tone subscription made in the constructor; SettingsUpdated calls
        /// TriggerUpdate&lt;ToneId&gt; on it to request the registered refresh.
        /// </summary>
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// A fresh Guid per instance, assigned once in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }

        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public string AudMethod
        {
            // Empty string when no audiogram is selected or its type has no case in
            // TranslateToneAudiogramType; it is the input to the hide decision.
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string ElementHeader
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool ShowBorder
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Setting the mode re-evaluates the hide decision, so visibility reflects the
        /// AudMethod text at the moment print or design mode is switched.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }
        /// <summary>
        /// Set only from settings in ParseShowIFContentSettings; unlike IsPrintMode, setting it
        /// does not re-evaluate HideElement by itself, so callers follow it with
        /// VerifyConditionalDisplay.
        /// </summary>
        public bool ShowIfContent
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue<bool>(value);
            }
        }

        /// <summary>
        /// Written only by VerifyConditionalDisplay.
        /// </summary>
        public bool HideElement
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Looks up display strings for ToneAudiogramType values in ToneStringResource.
        /// </summary>
        EnumResourceProvider<ToneAudiogramType> toneEnumResourceProvider = new EnumResourceProvider<ToneAudiogramType>(typeof(ToneStringResource));
        public AudMethodViewModel(IGUIMessenger messenger, ICurrentToneController currentAudiogramController)
        {
            InstanceId = Guid.NewGuid();

            _currentAudiogramController = currentAudiogramController;

            // Lang.Name throws if the resource key is missing, so construction fails in that case
            // instead of showing an empty header.
            ElementHeader = Lang.Name() + ":";

            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(CurrentToneDataChanged, currentAudiogramController);
        }

        private void CurrentToneDataChanged(EventBase<ToneId> obj)
        {
            // The event payload is not used; the refresh reads the controller's current state
            // instead.
            UpdateData();
        }

        private void UpdateData()
        {
            // Cleared first, so that a missing audiogram or an unmatched type leaves empty text
            // rather than the previous audiogram's method.
            AudMethod = string.Empty;
            if (_currentAudiogramController.CurrentAudiogram != null && _currentAudiogramController.CurrentAudiogram.Audiogram != null)
            {
                AudMethod = TranslateToneAudiogramType(_currentAudiogramController.CurrentAudiogram.Audiogram.AudMethod);
            }
            // Re-evaluated after every text change so that HideElement matches the new AudMethod.
            VerifyConditionalDisplay();
        }

        private string GetToneAudiogramTypeString(ToneAudiogramType stimulusSource)
        {
            return toneEnumResourceProvider.GetString(stimulusSource);
        }

        /// <summary>
        /// Each listed type is looked up under its own value in the resource provider; any value
        /// without a case yields an empty string, which hides the element in print mode when
        /// ShowIfContent is set.
        /// </summary>
        private string TranslateToneAudiogramType(ToneAudiogramType type)
        {
            string translatedAudMethod = string.Empty;
            
            switch (type)
            {
                case ToneAudiogramType.Air:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.Air);
                    break;
                case ToneAudiogramType.Bone:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.Bone);
                    break;
                case ToneAudiogramType.FreeField:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.FreeField);
                    break;
                case ToneAudiogramType.NotMasked:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.NotMasked);
                    break;
                case ToneAudiogramType.AidedHearingThreshold:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.AidedHearingThreshold);
                    break;
                case ToneAudiogramType.AidedSoundFieldAudiogram:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.AidedSoundFieldAudiogram);
                    break;
                case ToneAudiogramType.AidedMaskingConditionAudiogram:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.AidedMaskingConditionAudiogram);
                    break;
                case ToneAudiogramType.UnknownTransducer:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.UnknownTransducer);
                    break;
                case ToneAudiogramType.Ampli20Selection:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.Ampli20Selection);
                    break;
                case ToneAudiogramType.Ampli30Selection:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.Ampli30Selection);
                    break;
                case ToneAudiogramType.AidedSoundFieldLoudSpeakerPlacementInteraural:
                    translatedAudMethod = GetToneAudiogramTypeString(ToneAudiogramType.AidedSoundFieldLoudSpeakerPlacementInteraural);
                    break;
            }

            return translatedAudMethod;
        }

        #region IReportElement

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The flag is parsed and visibility re-evaluated against the current AudMethod;
            // UpdateData evaluates again once it rebuilds the text.
            ParseShowIFContentSettings(settings);
            VerifyConditionalDisplay();

            // A nullable result; when the key is absent, ShowBorder keeps its previous value,
            // which is false on a new instance.
            var showBorder = settings.GetBooleanSetting(AUD_SHOW_BORDER_SETTING_KEY);

            if (showBorder != null)
            {
                ShowBorder = showBorder.Value;
            }

            _viewModelUpdater.TriggerUpdate<ToneId>();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // A missing setting yields a null bool?, which Convert.ToBoolean turns into false, so
            // the element is then always shown.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void VerifyConditionalDisplay()
        {
            // Example: with ShowIfContent and print mode both on and AudMethod equal to "  ", Trim
            // gives an empty string and the element is hidden. In design mode, or when the flag is
            // off, it is always shown.
            if (ShowIfContent && IsPrintMode)
            {
                if (!String.IsNullOrEmpty(AudMethod) && AudMethod.Trim() != String.Empty)
                {                 
                    HideElement = false;
                }
                else
                {
                    HideElement = true;
                }
            }
            else
            {
                HideElement = false;
            }           
        }
        
        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }
     
        public double OriginalWidth
        {
            get { return ORIGINAL_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_HEIGHT; }
        }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The resource base name is this class's full name inside its own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ViewModel.AudMethod.AudMethodViewModel", typeof(AudMethodViewModel).Assembly);

            public static string Name()
            {
                // A missing key raises InvalidOperationException instead of returning null, so the
                // caller never receives null text.
                var text = _rm.GetString("Name");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }
                return text;
            }
        }
        
    }
}
