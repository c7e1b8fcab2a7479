/*
 * Carries five strings that the constructor sets once. Private setters stop outside code from
 * changing them afterwards, and the DataMember marks let data contract serialization read and
 * write each one.
 */
using System.Runtime.Serialization;

namespace IxbeVel.OTObaseElements.HiSelectionModel.Interface
{
   [DataContract]
   public class HiSelectionData
   {
      /// <summary>
      /// Values are stored without checks, so null or empty strings pass through as given.
      /// </summary>
      public HiSelectionData(string instrumentType, string serialNo, string deviceCategory, string earMold, string batteryType)
      {
         InstrumentType	= instrumentType;
         SerialNo			   = serialNo;
         DeviceCategory		= deviceCategory;
         EarMold				= earMold;
         BatteryType			= batteryType;
      }

      [DataMember]
      public string  InstrumentType { get; private set; }
      [DataMember]
      public string  SerialNo { get; private set; }
      [DataMember]
      public string  DeviceCategory { get; private set; }
      [DataMember]
      public string  EarMold { get; private set; }
      [DataMember]
      public string  BatteryType { get; private set; }
   }
}
