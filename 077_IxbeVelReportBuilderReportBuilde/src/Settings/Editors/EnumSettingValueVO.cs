/*
 * Value type for one choice of an enumerated setting: a stored key, a display text, and an
 * optional value object.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public struct EnumSettingValueVO
    {
        /// <summary>
        /// Empty is the default struct, with all three properties null.
        /// </summary>
        public static readonly EnumSettingValueVO Empty;

        public EnumSettingValueVO(string valueKey, string displayMember)
            : this()
        {
            ValueKey = valueKey;
            DisplayMember = displayMember;
        }

        public EnumSettingValueVO(string valueKey, string displayMember, object value)
            : this()
        {
            ValueKey = valueKey;
            DisplayMember = displayMember;
            Value = value;
        }

        public string ValueKey { get; private set; }

        public string DisplayMember { get; private set; }

        public object Value { get; private set; }

        public override string ToString()
        {
            // ToString shows only the key and the display text, each in single quotes; Value is
            // left out.
            return string.Format("ReportSettingEnumValueVO('{0}', '{1}')", ValueKey, DisplayMember);
        }
    }
}
