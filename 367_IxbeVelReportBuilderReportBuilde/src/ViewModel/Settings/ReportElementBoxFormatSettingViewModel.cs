/*
 * Edits the box formatting of a report element (background color, border color and border
 * thickness) and keeps the edits apart from the stored settings until they are applied. Initialize
 * keeps the settings object and reads the three stored values. Those values become both the
 * editable properties and an unaltered baseline. Every change to an editable property reruns
 * UpdateIsAlteredAndIsValid, which recomputes IsValid and IsAltered and raises
 * PropertyUpdatedEventHandler while the edits differ from the baseline. ApplyChanges writes valid,
 * altered edits back and moves the baseline to them. The nested Lang class supplies the localized
 * captions from the assembly's resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Media;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using NorsaVel.WpfMvvm;
using Jalvetro.Tools.CustomTool.Interface;
using Color = System.Windows.Media.Color;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings
{
    /// <summary>
    /// Each attribute pairs a resource key that a Lang method looks up with its English text.
    /// </summary>
    [GenerateLangText("BoxDisplayName", "Shape Formatting")]
    [GenerateLangText("BoxDescription", "Defines the formatting properties for the area around an element.")]
    [GenerateLangText("BoxBackgroundColor", "Background Color")]
    [GenerateLangText("BoxBorderColor", "Border Color")]
    [GenerateLangText("BoxBorderThickness", "Border Thickness")]
    public class ReportElementBoxFormatSettingViewModel : ViewModelBase, IReportElementSettingsEditorViewModel, IHandleSettingUpdated
    {
        /// <summary>
        /// Template for the setting keys; the part name fills the slot, so "BORDERCOLOR" gives
        /// "BORDERCOLOR_BOXFORMATSETTING".
        /// </summary>
        private const string SETTING_KEY_FORMAT = "{0}_BOXFORMATSETTING";
        /// <summary>
        /// Settings store being edited; it stays null until Initialize runs, and ApplyChanges
        /// writes nothing while it is null.
        /// </summary>
        private IReportElementSettings _settings;
        
        /// <summary>
        /// Values last read from or written to the settings; IsAltered compares the editable
        /// properties against these.
        /// </summary>
        private Color? _unalteredBackgroundColor;
        private Color? _unalteredBorderColor;
        private double _unalteredBorderThickness;

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public string DisplayName
        {
            // Property values live in ViewModelBase under the string key, so the key must match
            // across the getter and the setter.
            get { return GetValue<string>("DisplayName"); }
            private set { SetValue("DisplayName", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public string Description
        {
            get { return GetValue<string>("Description"); }
            private set { SetValue("Description", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public string BoxBackgroundColorCaption
        {
            get { return GetValue<string>("BoxBackgroundColorCaption"); }
            private set { SetValue("BoxBackgroundColorCaption", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public string BoxBorderColorCaption
        {
            get { return GetValue<string>("BoxBorderColorCaption"); }
            private set { SetValue("BoxBorderColorCaption", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public string BoxBorderThicknessCaption
        {
            get { return GetValue<string>("BoxBorderThicknessCaption"); }
            private set { SetValue("BoxBorderThicknessCaption", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
           Justification = "ViewModelBase does not provide auto-properties.")]
        public bool IsAltered
        {
            // Derived state, set only by UpdateIsAlteredAndIsValid; ApplyChanges needs it true
            // before it writes.
            get { return GetValue<bool>("IsAltered"); }
            private set { SetValue("IsAltered", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
           Justification = "ViewModelBase does not provide auto-properties.")]
        public bool IsValid
        {
            // Derived state, set only by UpdateIsAlteredAndIsValid; ApplyChanges also needs it
            // true before it writes.
            get { return GetValue<bool>("IsValid"); }
            private set { SetValue("IsValid", value); }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public bool IsBorderSizeValid
        {
            get { return GetValue<bool>("IsBorderSizeValid"); }
            set
            {
                // The border size is validated outside this class and reported here; a false value
                // makes IsValid false.
                if (SetValue("IsBorderSizeValid", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public Color? BackgroundColor
        {
            get { return GetValue<Color?>("BackgroundColor"); }
            set
            {
                // The validity and altered flags are refreshed only when SetValue returns true.
                if (SetValue("BackgroundColor", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public Color? BorderColor
        {
            get { return GetValue<Color?>("BorderColor"); }
            set
            {
                if (SetValue("BorderColor", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public double BorderThickness
        {
            get { return GetValue<double>("BorderThickness"); }
            set
            {
                if (SetValue("BorderThickness", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        [SuppressMessage("Microsoft.Style", "CSE0003:UseAutoPropertyWhenPossible",
            Justification = "ViewModelBase does not provide auto-properties.")]
        public bool HideBackgroundColorSetting
        {
            get { return GetValue<bool>("HideBackgroundColorSetting"); }
            set
            {
                // When true, IsValid ignores a missing background color; UpdateProperties sets it
                // when no background is stored.
                if (SetValue("HideBackgroundColorSetting", value))
                {
                    UpdateIsAlteredAndIsValid();
                }
            }
        }

        public ReportElementBoxFormatSettingViewModel()
        {
            DisplayName = Lang.BoxDisplayName();
            Description = Lang.BoxDescription();

            BoxBackgroundColorCaption = Lang.BoxBackgroundColor();
            BoxBorderColorCaption = Lang.BoxBorderColor();
            BoxBorderThicknessCaption = Lang.BoxBorderThickness();

            // Border size counts as valid until told otherwise; this setter also runs the first
            // recompute, while both colors are still null.
            IsBorderSizeValid = true;
        }

        public void Initialize(IReportElementSettings settings)
        {
            // settings must not be null, because UpdateProperties calls methods on it straight
            // away.
            _settings = settings;
            UpdateProperties();
        }

        public void ApplyChanges()
        {
            // A write happens only when the edits are valid, differ from the baseline and a
            // settings store exists; otherwise the call does nothing.
            if (IsValid && IsAltered && _settings != null)
            {
                // The colors are stored as text produced by Color.ToString, a form the
                // ColorConverter in GetAsColor can parse back.
                _settings.SetStringSetting(GetBackgroundColorSettingKey(), BackgroundColor.ToString());
                _settings.SetStringSetting(GetBorderColorSettingKey(), BorderColor.ToString());
                _settings.SetDoubleSetting(GetBorderThicknessSettingKey(), BorderThickness);

                // Moving the baseline to the written values makes the recompute below report
                // IsAltered false, so no change event follows a successful apply.
                _unalteredBackgroundColor = BackgroundColor;
                _unalteredBorderColor = BorderColor;
                _unalteredBorderThickness = BorderThickness;

                UpdateIsAlteredAndIsValid();
            }
        }

        private void UpdateProperties()
        {
            // A background that is not stored hides the background editor and exempts it from
            // validation.
            var backgroundColor = GetAsColor(_settings.GetStringSetting(GetBackgroundColorSettingKey()));
            HideBackgroundColorSetting = backgroundColor == null;

            var borderColor = GetAsColor(_settings.GetStringSetting(GetBorderColorSettingKey()));
            var borderThickness = _settings.GetDoubleSetting(GetBorderThicknessSettingKey());

            // The baseline is taken before the properties are assigned, so the recompute after all
            // three assignments finds no alteration.
            _unalteredBackgroundColor = backgroundColor;
            _unalteredBorderColor = borderColor;
            _unalteredBorderThickness = borderThickness;

            BackgroundColor = backgroundColor;
            BorderColor = borderColor;
            BorderThickness = borderThickness;

            UpdateIsAlteredAndIsValid();
        }

        private static Color? GetAsColor(string colorString)
        {
            // Null or empty text means no color is set.
            if (string.IsNullOrEmpty(colorString))
            {
                return null;
            }
            Color? returnValue = null;
            // Text the converter cannot parse makes it throw rather than return null.
            var result = System.Windows.Media.ColorConverter.ConvertFromString(colorString);
            if (result != null)
            {
                returnValue = (Color)result;
            }
            return returnValue;
        }

        private void UpdateIsAlteredAndIsValid()
        {
            // Example: no stored background (hidden), border red, border size valid gives true; a
            // null border color gives false.
            IsValid = (IsValidColor(BackgroundColor) || HideBackgroundColorSetting) && IsValidColor(BorderColor) && IsBorderSizeValid;

            // With both baseline colors null, nothing counts as altered; otherwise any difference
            // counts. Example: baseline thickness 1, current 2, colors the same gives true.
            IsAltered = (_unalteredBackgroundColor == null && _unalteredBorderColor == null) ? false : 
                    (!_unalteredBackgroundColor.Equals(BackgroundColor) || !_unalteredBorderColor.Equals(BorderColor) || !_unalteredBorderThickness.Equals(BorderThickness));
            if (IsAltered)
            {
                // The event fires on every recompute while edits differ, not only when IsAltered
                // first turns true.
                BoxFormatSettingsChangedEventHandler();
            }
        }

        private void BoxFormatSettingsChangedEventHandler()
        {
            // The null check skips the raise when no handler is attached.
            if (PropertyUpdatedEventHandler != null)
            {
                PropertyUpdatedEventHandler(this, EventArgs.Empty);
            }
        }

        private static bool IsValidColor(Color? color)
        {
            // Any non-null color counts as valid.
            return (color != null);
        }

        public static string GetBorderThicknessSettingKey()
        {
            // Public and static so that other code can read the same stored value without an
            // instance; gives "BORDERTHICKNESS_BOXFORMATSETTING".
            return string.Format(SETTING_KEY_FORMAT, "BORDERTHICKNESS");
        }

        public static string GetBackgroundColorSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "BACKGROUNDCOLOR");
        }

        public static string GetBorderColorSettingKey()
        {
            return string.Format(SETTING_KEY_FORMAT, "BORDERCOLOR");
        }

        public event EventHandler PropertyUpdatedEventHandler;

        [ExcludeFromCodeCoverage]
        static class Lang
        {
            /// <summary>
            /// The base name is the class's full name, so lookups read the resources stored under
            /// that name in this class's assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings.ReportElementBoxFormatSettingViewModel", typeof(ReportElementBoxFormatSettingViewModel).Assembly);

            /// <summary>
            ///  Shape Formatting
            /// </summary>
            public static string BoxDisplayName()
            {
                var x = _rm.GetString("BoxDisplayName");
                // A missing resource throws here instead of returning null, so the constructor
                // fails if any caption key is absent.
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: BoxDisplayName");
                }
                return x;
            }

            /// <summary>
            ///  Defines the formatting properties for the area around an element.
            /// </summary>
            public static string BoxDescription()
            {
                var x = _rm.GetString("BoxDescription");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: BoxDescription");
                }
                return x;
            }

            /// <summary>
            ///  Background Color
            /// </summary>
            public static string BoxBackgroundColor()
            {
                var x = _rm.GetString("BoxBackgroundColor");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: BoxBackgroundColor");
                }
                return x;
            }

            /// <summary>
            ///  Border Color
            /// </summary>
            public static string BoxBorderColor()
            {
                var x = _rm.GetString("BoxBorderColor");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: BoxBorderColor");
                }
                return x;
            }

            /// <summary>
            ///  Border Thickness
            /// </summary>
            public static string BoxBorderThickness()
            {
                var x = _rm.GetString("BoxBorderThickness");
                if (x == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: BoxBorderThickness");
                }
                return x;
            }
        }
    }
}
