using System.Runtime.Serialization;

namespace IxbeVel.OTObaseElements.RcSelectionModel.Interface
{
    /// <summary>
    /// Информация о позиции
    /// </summary>
    [DataContract]
    public class RcSelectionData
    {
        /// <summary>
        /// Тип прибора
        /// </summary>
        [DataMember]
        public string InstrumentType { get; private set; }

        /// <summary>
        /// Серийный номер
        /// </summary>
        [DataMember]
        public string SerialNo { get; set; }

        /// <summary>
        /// Тип аккумуляторной батареи
        /// </summary>
        [DataMember]
        public string BatteryType { get; private set; }

        /// <summary>
        /// Созадет информацию о позиции
        /// </summary>
        public RcSelectionData(string instrumentType, string serialNo, string batteryType)
        {
            // Values are stored as given, with no null or empty check. Data contract
            // deserialization skips this constructor and fills the private setters directly.
            this.InstrumentType = instrumentType;
            // SerialNo alone keeps a public setter, so it can still change after construction.
            this.SerialNo = serialNo;
            this.BatteryType = batteryType;
        }
    }
}
