/*
 * Pairs an instrument type name with its serial number; default(HearingInstrumentData) leaves both
 * null.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public struct HearingInstrumentData
	{
		public HearingInstrumentData(string typeName, string serialNo)
		{
			TypeName = typeName;
			SerialNo = serialNo;
		}

		[DataMember]
		public string TypeName { get; private set; }

		[DataMember]
		public string SerialNo { get; private set; }
	}
}
