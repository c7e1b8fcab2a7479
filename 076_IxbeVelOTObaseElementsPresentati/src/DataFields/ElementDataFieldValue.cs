using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Presentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.OTObaseElements.Presentation.DataFields
{
    /// <summary>
    /// The patient record numbers a data field can show, stored in its settings by member name.
    /// </summary>
    public enum ElementTypeName
    {
        OrderNo,
        MedicalRecordNo,
        PatientAccountNo
    }

    /// <summary>
    /// The value of one OTObase data field; a new one each time.
    /// </summary>
    public interface IElementDataFieldValue : IDataFieldValue, IDependency
    {
    }

    /// <summary>
    /// Shows the number its settings name from the current element record, and tells its field
    /// when another record is selected.
    /// </summary>
    [RegisterType(typeof(IElementDataFieldValue))]
    public class ElementDataFieldValue : IElementDataFieldValue
    {
        private readonly ICurrentElementDataController _controller;
        private readonly ViewModelUpdater _viewModelUpdater;
        private ElementTypeName _elementTypeName;

        public event EventHandler ValueChanged;

        public ElementDataFieldValue(ICurrentElementDataController controller, IGUIMessenger messenger)
        {
            _controller = controller;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ElementId>(ev => ValueChanged?.Invoke(this, EventArgs.Empty), _controller);
        }

        public string DisplayName => _elementTypeName.ToString();

        public object Value
        {
            get
            {
                var data = _controller.ElementData;
                if (data == null)
                {
                    return string.Empty;
                }

                switch (_elementTypeName)
                {
                    case ElementTypeName.MedicalRecordNo:
                        return data.MedicalRecordNo;
                    case ElementTypeName.PatientAccountNo:
                        return data.PatientAccountNo;
                    default:
                        return data.OrderNo;
                }
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            Enum.TryParse(settings.GetStringSetting(ElementDataFieldDefinitionProvider.SessionDataValueSettingKey), out _elementTypeName);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Initialize(settings);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
