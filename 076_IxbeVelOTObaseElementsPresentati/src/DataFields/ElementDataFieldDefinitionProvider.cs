/*
 * Publishes three report-builder data fields: order number, medical record number and patient
 * account number. All three share one element type and one localized tag. Each definition's
 * default settings store the name of its ElementTypeName value as a string under
 * SessionDataValueSettingKey, which is how the fields are told apart. GetDataFieldValue hands out
 * a new value object from the injected factory. The nested Lang class resolves the display texts
 * from the embedded resource set and throws when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.OTObaseElements.Presentation.DataFields
{
    [RegisterType(typeof(IDataFieldDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("OTObaseElementsTag", "OTObase")]
    [GenerateLangText("DataField_OrderNo", "Order No")]
    [GenerateLangText("DataField_PatientAccountNo", "PatientAccountNo")]
    [GenerateLangText("DataField_MedicalRecordNo", "MedicalRecordNo")]
    public class ElementDataFieldDefinitionProvider : IDataFieldDefinitionProvider
    {
        /// <summary>
        /// Key under which GetDefaultSettings writes the field name; it is public so code that
        /// reads the settings can use the same key.
        /// </summary>
        public const string SessionDataValueSettingKey = "ElementDataValue";
        /// <summary>
        /// Element type carried by every definition and settings object built here; changing it
        /// changes the type those settings report.
        /// </summary>
        public const string SessionDataFieldDefinitionElementType = "IxbeVel.OTObaseElements.OTObaseElementsPresentation.DataFields";

        private readonly IObjectFactory<IElementDataFieldValue> _sessionDataFieldValueFactory;

        public string ElementType { get { return SessionDataFieldDefinitionElementType; } }

        /// <summary>
        /// Version 1 is stamped into every settings object that GetDefaultSettings builds.
        /// </summary>
        public int ElementVersion { get { return 1; } }

        public ElementDataFieldDefinitionProvider(IObjectFactory<IElementDataFieldValue> sessionDataFieldValueFactory)
        {
            _sessionDataFieldValueFactory = sessionDataFieldValueFactory;
        }

        /// <summary>
        /// Each call returns a new instance from the factory; nothing is cached here.
        /// </summary>
        public IDataFieldValue GetDataFieldValue()
        {
            return _sessionDataFieldValueFactory.CreateInstance();
        }

        /// <summary>
        /// Builds a new list on every call, so the localized texts are looked up again each time.
        /// All three definitions share the same tags list instance.
        /// </summary>
        public IEnumerable<DataFieldDefinition> GetDefinitions()
        {
            var tags = new List<string>();
            tags.Add(Lang.OTObaseElementsTag());

            var returnValue = new List<DataFieldDefinition>();
            returnValue.Add(new DataFieldDefinition(Lang.DataField_OrderNo(), ElementType, GetDefaultSettings(ElementTypeName.OrderNo), tags: tags));
            returnValue.Add(new DataFieldDefinition(Lang.DataField_MedicalRecordNo(), ElementType, GetDefaultSettings(ElementTypeName.MedicalRecordNo), tags: tags));
            returnValue.Add(new DataFieldDefinition(Lang.DataField_PatientAccountNo(), ElementType, GetDefaultSettings(ElementTypeName.PatientAccountNo), tags: tags));

            return returnValue;
        }

        /// <summary>
        /// Left empty, so this provider adds no settings editors for its fields.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        /// <summary>
        /// Builds settings of this ElementType at version 1 and sets one string setting,
        /// otobaseDataValue.ToString(), under SessionDataValueSettingKey; e.g. passing
        /// ElementTypeName.OrderNo stores its ToString text under "ElementDataValue".
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings(ElementTypeName otobaseDataValue)
        {
            var returnValue =
                new ReportElementSettingsVO(this.ElementType, this.ElementVersion).SetStringSetting(SessionDataValueSettingKey,
                    otobaseDataValue.ToString());
            return returnValue;
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Base name must match the name of the embedded resource set, or the lookups in
            /// GetText cannot succeed.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.OTObaseElements.Presentation.DataFields.ElementDataFieldDefinitionProvider", typeof(ElementDataFieldDefinitionProvider).Assembly);

            public static string OTObaseElementsTag()
            {
                return GetText("OTObaseElementsTag");
            }

            public static string DataField_OrderNo()
            {
                return GetText("DataField_OrderNo");
            }

            public static string DataField_PatientAccountNo()
            {
                return GetText("DataField_PatientAccountNo");
            }

            public static string DataField_MedicalRecordNo()
            {
                return GetText("DataField_MedicalRecordNo");
            }

            /// <summary>
            /// Throws rather than returning null, so a missing key surfaces at the first lookup
            /// instead of appearing as a blank label.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
