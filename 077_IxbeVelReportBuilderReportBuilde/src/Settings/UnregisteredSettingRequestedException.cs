/*
 * Thrown with the requested key, which is kept in SettingKey; the base Exception is built with no
 * message of its own.
 */
using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    [Serializable]
    public class UnregisteredSettingRequestedException : Exception
    {
        public string SettingKey { get; private set; }

        public UnregisteredSettingRequestedException(string settingKey)
        {
            SettingKey = settingKey;
        }
    }
}
