/*
 * Defines the battery kinds that test data and report settings exchange. Because of DataContract
 * and EnumMember, members are serialized by name, so renaming one breaks stored or exchanged data.
 * Unknown is 0 and so is default(Battery), which Extensions.ParseEnumSetting returns when a
 * setting is empty or cannot be parsed.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public enum Battery
	{
		[EnumMember]
		Unknown,
		[EnumMember]
		NoBattery,
		[EnumMember]
		Other,
		[EnumMember]
		ZinkAir_5,
		[EnumMember]
		ZinkAir_10,
		[EnumMember]
		ZinkAir_13,
		[EnumMember]
		ZinkAir_312,
		[EnumMember]
		ZinkAir_675,
		[EnumMember]
		Mercury_5,
		[EnumMember]
		Mercury_10,
		[EnumMember]
		Mercury_13,
		[EnumMember]
		Mercury_312,
		[EnumMember]
		Mercury_675,
		[EnumMember]
		ShortCircuit,
		// names the HIT parsers (317, 318) use
		[EnumMember] Undefined, [EnumMember] NiMH, [EnumMember] LiIon, [EnumMember] Battery5, [EnumMember] Battery10,
		/// <summary>
		/// Implicit numbering continues after ShortCircuit (13), making Undefined 14 and BoxJack
		/// 26. Inserting a member above shifts every later implicit value.
		/// </summary>
		[EnumMember] Battery13, [EnumMember] Battery312, [EnumMember] Battery675, [EnumMember] BatteryUndefined,
		[EnumMember] Cable, [EnumMember] USBPower, [EnumMember] UsbCharger, [EnumMember] BoxJack,
		// Names the HIT external reporting data provider (316) maps (codes from 45056 up)
		[EnumMember] NiMHAAA = 45056, [EnumMember] NiMHAAExtended = 45057, [EnumMember] NiMHAA = 45058, [EnumMember] AAAlkaline = 45059, [EnumMember] AAAlkalineExtended = 45060, [EnumMember] AAAabc80H = 45061, [EnumMember] AAabc80H = 45062, [EnumMember] SonyExcellent = 45063, [EnumMember] Rechargable = 45064, [EnumMember] HearingInstrumentBattery = 45065, [EnumMember] NiMHAAAx = 45066, [EnumMember] NiMHAAx = 45067, [EnumMember] AAAlkalineaaabc80h = 45068
    }
}
