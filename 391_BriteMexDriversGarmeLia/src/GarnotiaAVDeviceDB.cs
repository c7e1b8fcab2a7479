/*
 * An empty sealed subclass of AVDeviceDB that adds no members or behaviour of its own.
 */
using RedRat;
using RedRat.AVDeviceMngmt;
using RedRat.IR;

namespace BriteMex.Drivers.GarmeLia {
	public sealed class GarnotiaAVDeviceDB : AVDeviceDB {

		public GarnotiaAVDeviceDB() {
		}

	}

}
