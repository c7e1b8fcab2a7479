namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    /// <summary>
    /// Typed key/value store for an element's settings. Each type has its own Get and Set pair, and
    /// callers must read a key with the same type it was written with.
    /// </summary>
    public interface IReportElementSettings
    {
        void SetBooleanSetting(string settingKey, bool value);
        bool GetBooleanSetting(string settingKey);

        void SetColorSetting(string settingKey, string value);
        string GetColorSetting(string settingKey);

        void SetIntSetting(string settingKey, int value);
        int GetIntSetting(string settingKey);

        void SetDoubleSetting(string settingKey, double value);
        double GetDoubleSetting(string settingKey);

        void SetByteArraySetting(string settingKey, byte[] value);
        byte[] GetByteArraySetting(string settingKey);

        /// <summary>
        /// This setting value is stored in English. At run-time, the setting
        /// value is translated into user's current language. 
        /// </summary>
        void SetTranslatableSetting(string settingKey, string value);
        /// <summary>
        /// This setting value is stored in English. At run-time, the setting
        /// value is translated into user's current language. 
        /// </summary>
        string GetTranslatableSetting(string settingKey);

        void SetStringSetting(string settingKey, string value);
        string GetStringSetting(string settingKey);

        /// <summary>
        /// Stores an object of type T under the key as XML, so T must be XML-serializable.
        /// </summary>
        void SetComplexXmlSetting<T>(string settingKey, T value);
        T GetComplexXmlSetting<T>(string settingKey);
    }
}
