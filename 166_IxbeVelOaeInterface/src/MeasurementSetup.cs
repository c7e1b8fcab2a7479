/*
 * Serializable pair of a title and a device serial number, set once by the constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Oae.Interface
{
	[DataContract]
	public class MeasurementSetup
	{
		public MeasurementSetup(string title, int deviceSerialNo)
		{
			Title = title;
			DeviceSerialNo = deviceSerialNo;
		}

		[DataMember]
		public string Title { get; private set; }

		[DataMember]
		public int DeviceSerialNo { get; private set; }
	}
}
