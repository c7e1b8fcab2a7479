/*
 * Shows one data field's value as formatted text in a report element. Initialize reads the field
 * type, finds the matching provider, creates and initializes its value object, reads the string
 * format and subscribes to the value's changes. Each change recomputes FormattedValue.
 * SettingsUpdated refreshes the formatting and the value's settings but refuses a different field
 * type, and Teardown drops the subscription. The mode switches set the view's flags and pass the
 * call on only to a value that implements the matching handler interface.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement
{
    [RegisterResource("ElementDefinitions/DataFieldElement/Resources.xaml")]
    [RegisterType(typeof(IDataFieldElementVM))]
    [GenerateLangText("Name", "{0} (datafield)")]
    public class DataFieldElementVM : ViewModelBase, IDataFieldElementVM
    {
        /// <summary>
        /// Searched by ElementType in Initialize to find the provider for this element's data field
        /// type.
        /// </summary>
        private readonly    IDataFieldDefinitionProvider[] _dataFieldDefProviders;
         
        /// <summary>
        /// _dataFieldType comes from Initialize and is what SettingsUpdated compares against;
        /// _stringFormat is the format last read from settings, reused on value changes and on the
        /// switch to print mode.
        /// </summary>
        private             string                  _dataFieldType;
        private             string                  _stringFormat;

        
        /// <summary>
        /// A fixed minimum size of 4 units; the original width and height are NaN, so no fixed
        /// natural size is reported.
        /// </summary>
        public double MinWidth => 4;
        public double MinHeight => 4;
        public double OriginalWidth => double.NaN;
        public double OriginalHeight => double.NaN;

        
        public IDataFieldValue DataFieldValue
        {
            get { return GetValue<IDataFieldValue>("DataFieldValue"); }
            set { SetValue<IDataFieldValue>("DataFieldValue", value); }
        }

        /// <summary>
        /// Settings for datafield default formatting.
        /// </summary>
        public ITextFormatSettings FormattingSettings { get; private set; }


        public IBoxFormatSettings BoxSettings { get; private set; }

        public bool IsMonochrome
        {
            get { return GetValue<bool>("IsMonochrome"); }
            private set { SetValue<bool>("IsMonochrome", value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set { SetValue<bool>("IsPrintMode", value); }
        }


        public bool IsDataFormatValidForField
        {
            get { return GetValue<bool>("IsDataFormatValidForField"); }
            private set { SetValue<bool>("IsDataFormatValidForField", value); }
        }


      

     
        public string FormattedValue
        {
            get { return GetValue<string>("FormattedValue"); }
            private set { SetValue<string>("FormattedValue", value); }
        }

        public string DisplayName
        {
            get
            {
                // Without a value, the Name resource is formatted with an empty argument, so only
                // its surrounding text shows.
                if (DataFieldValue == null)
                {
                    return Lang.Name("");
                }
                return DataFieldValue.DisplayName;
            }
        }

        public DataFieldElementVM(IDataFieldDefinitionProvider[] dataFieldDefProviders,
                                  ITextFormatSettings formattingSettings, IBoxFormatSettings boxSettings)
        {
            _dataFieldDefProviders = dataFieldDefProviders;
            FormattingSettings = formattingSettings;
            BoxSettings = boxSettings;

            // A new id for each instance; the flags start in colour mode, design mode and with a
            // valid format.
            InstanceId = Guid.NewGuid();
            IsMonochrome = false;
            IsPrintMode = false;
            IsDataFormatValidForField = true;
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Formatting is applied before the provider lookup, so it takes effect even when no
            // provider matches.
            _dataFieldType = settings.GetStringSetting("DatafieldType");
            UpdateFormattingSettings(settings);

            // The match ignores case, so "Date" matches "DATE", and the first match wins.
            var def = _dataFieldDefProviders.FirstOrDefault(x => string.Equals(x.ElementType, _dataFieldType, StringComparison.InvariantCultureIgnoreCase));
            if (def != null)
            {
                var val = def.GetDataFieldValue();
                ReportElementSettingsVO datafieldSettings = settings.GetSettingsSet("DatafieldSettings");
                // The value is stored and subscribed to only when field settings exist; its text
                // is formatted before it becomes DataFieldValue.
                if (datafieldSettings != null)
                {
                    val.Initialize(datafieldSettings);
                    UpdateStringFormat(settings, val);
                    DataFieldValue = val;
                    UpdateEventHandlers();
                }
            }
            else
            {
                // With no provider for the type the element has no value, so DisplayName falls
                // back to the resource text.
                DataFieldValue = null;
            }
        }

        private void UpdateEventHandlers()
        {
            if (DataFieldValue != null)
            {
                // Removing before adding keeps exactly one subscription when this runs again on
                // the same value.
                DataFieldValue.ValueChanged -= DataFieldValue_ValueChanged;
                DataFieldValue.ValueChanged += DataFieldValue_ValueChanged;
            }
        }

        public override void Teardown()
        {
            if (DataFieldValue != null)
            {
                // Unsubscribing before clearing stops the value from calling back into a torn-down
                // view model.
                DataFieldValue.ValueChanged -= DataFieldValue_ValueChanged;
            }
            DataFieldValue = null;
            base.Teardown();
        }


        private void DataFieldValue_ValueChanged(object sender, EventArgs e)
        {
            // Reuses the format last read from settings, so the text follows each new value.
            TrySetFormatString(_stringFormat, DataFieldValue);
        }

        private void UpdateStringFormat(ReportElementSettingsVO settings, IDataFieldValue val)
        {
             _stringFormat = settings.GetTranslatableSetting("StringFormat");

            TrySetFormatString(_stringFormat, val);
        }

        /// <summary>
        /// Called from designer when the settings AND ONLY the settings changes! 
        /// </summary>
        /// <param name="settings"></param>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Runs first, so formatting changes apply even when there is no value or the type
            // check below throws.
            UpdateFormattingSettings(settings);

            var val = DataFieldValue;

            if (val != null)
            {
                var dataFieldType = settings.GetStringSetting("DatafieldType");

                // The value object belongs to the original type, so a different type throws
                // instead of reinitializing; for example, "A" followed by "B" fails.
                if (_dataFieldType != dataFieldType)
                    throw new InvalidOperationException(string.Format("DatafieldType cannot be changed. Was '{0}', now '{1}'", _dataFieldType, dataFieldType));

                // Missing field settings leave the value's own settings as they were, but the
                // string format is still read again.
                ReportElementSettingsVO datafieldSettings = settings.GetSettingsSet("DatafieldSettings");
                if (datafieldSettings != null)
                {
                    val.SettingsUpdated(datafieldSettings);
                }

                UpdateStringFormat(settings, val);
            }
        }

        public Guid InstanceId { get; private set; }

        private void UpdateFormattingSettings(ReportElementSettingsVO settings)
        {


            // Each set is applied only when present, so settings that lack it keep the current
            // formatting.
            var formatSettings = settings.GetSettingsSet("Formatting");
            if (formatSettings != null)
            {
                FormattingSettings.UpdateSettings(formatSettings);
            }

            var boxFormatSettings = settings.GetSettingsSet("BoxFormatting");
            if (boxFormatSettings != null)
            {
                BoxSettings.UpdateSettings(boxFormatSettings);
            }
        }
    
        private void TrySetFormatString(string stringFormat, IDataFieldValue val)
        {
            try
            {
                // For example, the format "Total: {0}" with 42 gives "Total: 42", and a blank
                // result becomes null. A format such as "{1}" throws FormatException, which marks
                // the format invalid and keeps the previous FormattedValue.
                string txt = string.Format(stringFormat, val.Value);
                if (string.IsNullOrWhiteSpace(txt))
                    txt = null;
                FormattedValue = txt;
                IsDataFormatValidForField = true;
            }
            catch (FormatException)
            {
                IsDataFormatValidForField = false;
            }
        }



        public void SwitchToColorMode()
        {
            IsMonochrome = false;
        }

        public void SwitchToMonochromeMode()
        {
            IsMonochrome = true;
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
            // A value that doesn't implement the handler interface casts to null and is skipped;
            // the methods below follow the same pattern.
            var designModeAware = DataFieldValue as IHandleDesignModeReportElement;
            designModeAware?.SwitchToDesignMode();
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
            if (DataFieldValue != null)
            {
                // If printed, the dataformatting matters, not the "ValueChanged" event
                TrySetFormatString(_stringFormat, DataFieldValue);
            }

            var designModeAware = DataFieldValue as IHandleDesignModeReportElement;
            designModeAware?.SwitchToPrintMode();
        }

        public void SetPreliminaryMode(bool isPreliminary)
        {
            var preliminaryModeHandler= DataFieldValue as IHandlePreliminaryReportElement;
            preliminaryModeHandler?.SetPreliminaryMode(isPreliminary);
        }

        public void SetAnonymousMode(bool isAnonymous)
        {
            var anonymousModeHandler = DataFieldValue as IHandleAnonymousReportElement;
            anonymousModeHandler?.SetAnonymousMode(isAnonymous);
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            var handler = DataFieldValue as IHandlePrintConditionReportElement;
            handler?.PrintConditionChanged(condition);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Uses the resource set named after this class; a missing Name key throws instead of
            /// returning null.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement.DataFieldElementVM", typeof(DataFieldElementVM).Assembly);

            public static string Name(object p0)
            {
                string text = _rm.GetString("Name");
                if (text == null)
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                // Fills the first placeholder of the resource text with p0.
                return string.Format(text, p0);
            }
        }
    }
}
