/*
 * Adapts SettingEditorVMBase<double> to double values by routing each read and write to the double
 * accessors of IReportElementSettings. The key-based constructor wraps its arguments into one item
 * and chains to the params constructor, which hands everything to the base class. RegisterResource
 * names the XAML file registered for this view model.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using JetBrains.Annotations;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.DoubleSettingEditor
{
    [RegisterResource("Settings\\DoubleSettingEditor\\Resources.xaml")]
    public class DoubleSettingEditorVM : SettingEditorVMBase<double>
    {
        /// <summary>
        /// Note the argument order: isWysWygSetting comes before minValue and maxValue here, while
        /// the definition's Initialize takes it last. displayName is used twice, for the editor and
        /// as the single item's second argument.
        /// </summary>
        public DoubleSettingEditorVM([NotNull] string settingKeyToEdit, [NotNull, UsedImplicitly] string displayName, [NotNull] string description, double defaultValue, bool isWysWygSetting, double minValue, double maxValue)
            : this(displayName, description, new SettingEditorItem<double>(settingKeyToEdit, displayName, defaultValue, isWysWygSetting, minValue, maxValue))
        {

        }


        /// <summary>
        /// Accepts any number of items, including none, and passes them unchanged to the base
        /// constructor.
        /// </summary>
        public DoubleSettingEditorVM([NotNull] string displayName, [NotNull] string description, [NotNull] params SettingEditorItem<double>[] items)
            : base(displayName, description, items)
        {
        }

        /// <summary>
        /// Writes through SetDoubleSetting, so the value is stored as a double under the given key.
        /// </summary>
        protected internal override void SetSetting(IReportElementSettings elementSetting, string key, double value)
        {
            elementSetting.SetDoubleSetting(key, value);
        }

        /// <summary>
        /// Reads through GetDoubleSetting, the counterpart of SetSetting above.
        /// </summary>
        protected internal override double GetSetting(IReportElementSettings elementSetting, string key)
        {
            return elementSetting.GetDoubleSetting(key);
        }
    }
}
