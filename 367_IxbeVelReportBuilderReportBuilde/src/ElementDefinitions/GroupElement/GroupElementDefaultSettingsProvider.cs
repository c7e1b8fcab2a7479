/*
 * Builds the default settings for a group element: a settings object stamped with the group
 * element's type and version, holding the current box format settings as a nested set.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement
{
    [RegisterType(typeof(IGroupElementDefaultSettingsProvider))]
    public class GroupElementDefaultSettingsProvider : IGroupElementDefaultSettingsProvider
    {
        /// <summary>
        /// GroupElementVM.SettingsUpdated reads the format set back under this key, so both sides
        /// must use the same string.
        /// </summary>
        public const string TEXT_FORMAT_SETTING_KEY = "TEXTFORMAT";
        private readonly IBoxFormatSettings _boxFormatSettings;

        public GroupElementDefaultSettingsProvider(IBoxFormatSettings boxFormatSettings)
        {
            _boxFormatSettings = boxFormatSettings;
        }

        public ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(GroupElementDefinitionProvider.ELEMENT_TYPE, GroupElementDefinitionProvider.ELEMENT_VERSION)
                .SetSettingsSet(TEXT_FORMAT_SETTING_KEY, _boxFormatSettings.GetSettings());
        }
    }
}
