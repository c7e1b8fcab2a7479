using System;
using System.Globalization;
using BriteMex.Diagnostics;
using BriteMex.Data.RemHit;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_4;
using RemHit200 = BriteMex.Data.RemHit.RemHit200;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// This class handles CouplerInfo on "bits and packets" level.</br>
	/// It has been extracted from DeviceControl, since it can work both with Rem200 and Rem200_4.</br>
	/// The idea behind is that the same parser can be used for server and client, via spawning protocol.</br>
	/// i.e. they don't need to know each other.</br>
	/// </summary>
	internal static class RecdCouplerInfoParser
	{
		/// <summary>
		/// Version-2 block is 1 version byte plus two 21-byte coupler records: 1 + 2 * 21 = 43.
		/// </summary>
		internal const int DataSize = 43;
		/// <summary>
		/// Transport form of the 43 bytes: 22 groups of 12 bits, each widened to 3 bytes (66
		/// bytes), plus 12 bytes copied directly, 78 in all.
		/// </summary>
		internal const int PayLoadSize = 78;

		/// <summary>
		/// V1 layout: 22 ints (curve points 0..20 and a -32767 filler), an 8-character yyyyMMdd
		/// date, a terminating zero byte, then the coupler type as an int.
		/// </summary>
		public static void CreateCouplerInfoPacket_V1(CouplerInfo couplerInfo, DevicePacket packet)
		{
			// make coupler curve data
			for (int i = 0; i < 22; i++)
			{
				// The 22nd slot is sent as the -32767 marker because the curve holds only 21
				// points.
				if (i < 21)
					packet.Append(couplerInfo.CouplerCurve[i]);
				else
					packet.Append(-32767);
			}

			// put measurement date
			string strDate = string.Format("{0:D4}{1:D2}{2:D2}", couplerInfo.MeasurementTime.Year, couplerInfo.MeasurementTime.Month, couplerInfo.MeasurementTime.Day);
			packet.Append(strDate);

			// fill null-terminated string
			byte[] nul = new byte[1];
			packet.Append(nul);

			packet.Append((int)couplerInfo.CouplerType);
		}


		// returns true if couplerInfo was done
		public static Boolean ParseDevicePacketToCouplerInfo_V1(DevicePacket Reply, CouplerInfo couplerInfo, int index)
		{
			int[] couplerLevel = new int[21];
			for (int n = 0; n < 22; n++)
			{
				if (n < 21)
					couplerLevel[n] = Reply.GetInt(ref index);
				else
					Reply.GetInt(ref index);  // skip 21st value
			}
			// Reads 9 bytes, the 8 date digits plus the zero terminator written by the V1 packer.
			string sTime = Reply.GetStr(ref index, 9);
			try
			{
				couplerInfo.MeasurementTime = DateTime.ParseExact(sTime, "yyyyMMdd", CultureInfo.InvariantCulture);
			}
			catch
			{
				OdsTrace.Instance.WriteError(string.Format("Error parsing measurement date. Coupler data not available in probe."));
				return false; // from last if the time is wrong couplerinfo not available in probe
			}

			// 1st value undefined in device
			couplerInfo.CouplerCurve[0] = -32767;

			// Point 0 is not taken from the packet; only points 1..20 are copied.
			for (int n = 1; n < 21; n++)
				couplerInfo.CouplerCurve[n] = couplerLevel[n];

			couplerInfo.CouplerType = (RemHit200.TCouplerType)Reply.GetInt(ref index);
			return true;
		}


		/// <summary>
		/// Decodes the 78 payload bytes starting at packetindex and returns only the first decoded
		/// byte, the format version.
		/// </summary>
		public static byte GetPacketVersion(DevicePacket packet, int packetindex)
		{
			byte[] payLoad = new byte[78/*PayLoadSize => MonoTouch linker can't handle that!*/];
			for (int idx = 0; idx < payLoad.Length; idx++)
				payLoad[idx] = packet.Payload[packetindex++];

			byte[] byteData = Get43BytesFrom78PayloadBytes(payLoad);

			int idxdat = 0;

			// 1st byte is version no
			return (byte)byteData[idxdat++];
		}


		/// <summary>
		/// Reads one of the two records in a V2 block: the first when first is true, otherwise the
		/// second. True only when a date and a known coupler type were decoded.
		/// </summary>
		public static Boolean ParseDevicePacketToCouplerInfo_V2(DevicePacket packet, CouplerInfo couplerInfo, Boolean first, int packetindex, Boolean fixup = false)
		{
			byte[] payLoad = new byte[78/*PayLoadSize => MonoTouch linker can't handle that!*/];
			for (int idx = 0; idx < payLoad.Length; idx++)
				payLoad[idx] = packet.Payload[packetindex++];

			byte[] byteData = Get43BytesFrom78PayloadBytes(payLoad);

			int idxdat = 0;

			// 1st byte is version no
			var version = (byte)byteData[idxdat++];
			// A block of any other version is rejected before any field of couplerInfo is changed.
			if (version != 2)
			{
				OdsTrace.Instance.WriteWarning("ParseDevicePacketToCouplerInfo_V2 got wrong version: " + version);
				return false;
			}

			byte[] couplerInfoData = new byte[DataSize / 2];
			if (first == false)
				idxdat += DataSize / 2;

			for (int n = 0; n < DataSize / 2; n++)
				couplerInfoData[n] = byteData[idxdat++];

			FillCouplerInfoFromDataBytes(couplerInfo, couplerInfoData);
			// With fixup, the adapter follows the record position and the earpiece is forced,
			// replacing the decoded values.
			if (fixup)
			{
				couplerInfo.CouplerAdapter = first ? TCouplerAdapter.ADAPTER1 : TCouplerAdapter.ADAPTER2;
				couplerInfo.Earpiece = TEarpiece.EARPIECE10;
			}

			return couplerInfo.MeasurementTime != DateTime.MinValue && (int)couplerInfo.CouplerType != -32767;
		}



		/// <summary>
		/// Packs two records behind the version byte 2 into 43 bytes, then widens them to the
		/// 78-byte payload.
		/// </summary>
		public static void CreateCouplerInfoPacket_V2(CouplerInfo ha1, CouplerInfo ha2, DevicePacket packet)
		{
			byte[] byteData = new byte[DataSize];

			int idx = 0;

			byteData[idx++] = 2;  // version

			byte[] recdCouplerInfo1 = GetDataBytesFromCouplerInfo(ha1);
			byte[] recdCouplerInfo2 = GetDataBytesFromCouplerInfo(ha2);

			for (int n = 0; n < recdCouplerInfo1.Length; n++)
				byteData[idx++] = recdCouplerInfo1[n];
			for (int n = 0; n < recdCouplerInfo2.Length; n++)
				byteData[idx++] = recdCouplerInfo2[n];

			// convert bytes to ascii
			byte[] payLoad = Get78PayloadBytesFrom43(byteData);
			packet.Append(payLoad);
		}




		/// <summary>
		/// Record bit layout, LSB first: point 1 in 10 bits, points 2..20 as 7-bit deltas, adapter
		/// 2, earpiece 2, type 2, days since 2000-01-01 in 16, signal 3; 159 of 168 bits are used.
		/// </summary>
		private static void FillCouplerInfoFromDataBytes(CouplerInfo ci, byte[] data)
		{
			bool[] bits = GetBitArray(data);

			// 1st value undefined in device
			ci.CouplerCurve[0] = -32767;

			int bitidx = 0;
			int lastValue = GetValue(bits, ref bitidx, 10);
			ci.CouplerCurve[1] = lastValue;
			for (int i = 2; i < 21; i++)
			{
				// Each 7-bit step covers -128..+126 in steps of 2 from the previous point; e.g.
				// last 50 and stored 70 give 70*2 + 50 - 128 = 62.
				int next = GetValue(bits, ref bitidx, 7) * 2 + lastValue - 128;
				ci.CouplerCurve[i] = next;
				lastValue = next;
			}

			ci.CouplerAdapter = GetCouplerAdapter(GetValue(bits, ref bitidx, 2));
			ci.Earpiece = GetEarpiece(GetValue(bits, ref bitidx, 2));
			ci.CouplerType = GetCouplerType(GetValue(bits, ref bitidx, 2));
			ci.MeasurementTime = GetDateTime(GetValue(bits, ref bitidx, 16));
			ci.Signal = (byte)GetValue(bits, ref bitidx, 3);
		}


		/// <summary>
		/// Encodes one record into 21 bytes (168 bits); must stay the exact inverse of
		/// FillCouplerInfoFromDataBytes.
		/// </summary>
		private static Byte[] GetDataBytesFromCouplerInfo(CouplerInfo ci)
		{
			bool[] bits = new bool[168];

			uint lastValue = (uint)ci.CouplerCurve[1]; // start value

			int bitidx = 0;
			// Point 1 keeps only its low 10 bits; negative or larger values do not survive the
			// round trip.
			AppendValue(bits, ref bitidx, 10, lastValue);
			int diff = (int)lastValue;

			bool halfBit = false;
			for (int i = 2; i < 21; i++)
			{
				// i is scaled value ...
				int twice = ci.CouplerCurve[i] - diff + 128;
				// now we have twice the value needed ...
				int next = twice / 2;
				if (twice % 2 != 0)
				{
					// and for round towards two closest levels for best fit
					// but try to have 50o/50o, otherwise we get strange drift.
					if (halfBit)
						next++;
					// Odd differences alternate between rounding down and up so the half-step
					// errors cancel over the curve instead of adding up.
					halfBit = !halfBit;
				}
				// Clamping to 0..127 keeps the step within 7 bits; a clamped step makes the
				// decoded curve differ from the original.
				if (next < 0)
					next = 0;
				if (next >= 128)	// this should never happen ...
					next = 127;

				// The next step is measured from the original point, not the decoded one, so
				// decoding errors are not carried forward.
				diff = ci.CouplerCurve[i];
				AppendValue(bits, ref bitidx, 7, (uint)next);
			}

			AppendValue(bits, ref bitidx, 2, GetMemValue(ci.CouplerAdapter));
			AppendValue(bits, ref bitidx, 2, GetMemValue(ci.Earpiece));
			AppendValue(bits, ref bitidx, 2, GetMemValue(ci.CouplerType));
			AppendValue(bits, ref bitidx, 16, GetMemValue(ci.MeasurementTime));
			AppendValue(bits, ref bitidx, 3, (uint)ci.Signal);

			while (bitidx < bits.Length)
				bits[bitidx++] = false;

			return GetByteArray(bits);
		}

		private static TCouplerAdapter GetCouplerAdapter(int value)				{ return (TCouplerAdapter)value; }
		/// <summary>
		/// 0 means no date; any other value counts days from 2000-01-01, so 16 bits reach about 179
		/// years.
		/// </summary>
		private static DateTime GetDateTime(int value)							{ return value == 0 ? DateTime.MinValue : new DateTime(2000, 1, 1).AddDays(value); }
		private static TEarpiece GetEarpiece(int value)							{ return (TEarpiece)value; }
		private static TCouplerType GetCouplerType(int value)
		{
			switch (value)
			{
				case 0:		return TCouplerType.IEC711;
				case 1:		return TCouplerType.IEC711MOD;
				// Codes 2 and 3 become the -32767 marker that ParseDevicePacketToCouplerInfo_V2
				// treats as not available.
				default:	return unchecked((TCouplerType)(-32767));
			}
		}
		private static uint GetMemValue(TCouplerAdapter couplerAdapter)			{ return (uint)couplerAdapter; }
		private static uint GetMemValue(DateTime dateTime)
		{
			var days = (dateTime - new DateTime(2000, 1, 1)).Days; 
			// Dates before 2000-01-01 are stored as 0, which decodes as no date.
			if (days < 0) days = 0;
			return (uint)days;
		}
		private static uint GetMemValue(TEarpiece earpiece)						{ return (uint)earpiece; }
		private static uint GetMemValue(TCouplerType ct)
		{
			switch (ct)
			{
				case TCouplerType.IEC711MOD:	return 1;
				case TCouplerType.IEC711:		return 0;
				// Any type other than the two IEC ones is stored as 2, which decodes as the
				// unknown marker.
				default:						return 2;
			}
		}

		/// <summary>
		/// Expands bytes to bits, least significant bit first within each byte.
		/// </summary>
		public static bool[] GetBitArray(byte[] bytes)
		{
			var bits = new bool[bytes.Length * 8];

			int bitidx = 0;
			for (int n = 0; n < bytes.Length; n++)
			{
				for (int masks = 0; masks < 8; masks++)
				{
					bits[bitidx] = ((bytes[n] >> masks) & 1) == 1;
					bitidx++;
				}
			}

			return bits;
		}

		/// <summary>
		/// Reads numberOfBits bits least significant first and advances bitidx.
		/// </summary>
		static int GetValue(bool[] bits, ref int bitidx, int numberOfBits)
		{
			int value = 0;
			for (int n = 0; n < numberOfBits; n++)
			{
				if (bits[bitidx++])
					value += (1 << n);
			}

			return value;
		}

		/// <summary>
		/// Writes the low numberOfBits bits of uval least significant first; higher bits are
		/// dropped.
		/// </summary>
		static void AppendValue(bool[] bits, ref int bitidx, int numberOfBits, uint uval)
		{
			for (int n = 0; n < numberOfBits; n++)
			{
				bits[bitidx++] = ((uval >> n) & 1) == 1;
			}
		}


		/// <summary>
		/// Packs bits into bytes, least significant first; a trailing partial byte is dropped.
		/// </summary>
		public static byte[] GetByteArray(bool[] bits)
		{
			var bytes = new byte[bits.Length / 8];

			int bitidx = 0;
			for (int n = 0; n < bytes.Length; n++)
			{
				int value = 0;
				for (int maskbit = 0; maskbit < 8; maskbit++)
				{
					if (bits[bitidx]) value += (1 << maskbit);
					bitidx++;
				}
				bytes[n] = (byte)value;
			}

			return bytes;
		}


		/// <summary>
		/// The first 264 bits become 22 values of 12 bits, each stored big-endian in 3 bytes whose
		/// top byte is always 0; bytes 33..42 are then copied to 66..77.
		/// </summary>
		public static byte[] Get78PayloadBytesFrom43(byte[] bytes)
		{
			var data = new byte[PayLoadSize];

			// Any other length throws ArgumentException.
			if (bytes.Length != DataSize) throw new ArgumentException("Only supporting 43 bytes");

			// values needed for PayLoad
			bool[] bits = GetBitArray(bytes);

			int bitidx = 0;
			for (int n = 0; n < 22; n++)
			{
				int value = 0;
				for (int b = 0; b < 12; b++)
				{
					if (bits[bitidx])
						value += (1 << b);
					bitidx++;
				}

				int off = n * 3;
				data[off] = (byte)((value >> 16) & 0xff);
				data[off + 1] = (byte)((value >> 8) & 0xff);
				data[off + 2] = (byte)(value & 0xff);
			}

			// pick up remaining bytes.
			var bytenr = bitidx / 8; // value of data bytes are not needed, so on purpose not *8
			for (int n = 22 * 3; n < PayLoadSize - 3; n++)
			{
				data[n] = bytes[bytenr];
				bytenr++;
			}
			// last one copied separately because of the overlapping bits from the bitshift above.
			data[PayLoadSize - 1] = bytes[bytenr];

			return data;
		}

		/// <summary>
		/// Inverse of Get78PayloadBytesFrom43: only the low 12 bits of each 3-byte group are kept,
		/// then bytes 66..77 fill 33..42.
		/// </summary>
		public static byte[] Get43BytesFrom78PayloadBytes(byte[] payload)
		{
			var data = new byte[43];

			// Any other length throws ArgumentException.
			if (payload.Length != PayLoadSize) throw new ArgumentException("Only supporting 78 payload bytes");

			// values needed for PayLoad
			bool[] bits = new bool[data.Length * 8];

			int bitidx = 0;
			for (int n = 0; n < 22; n++)
			{
				int value = 0;
				int off = n * 3;
				value += payload[off] << 16;
				value += payload[off + 1] << 8;
				value += payload[off + 2];

				for (int b = 0; b < 12; b++)
				{
					bits[bitidx] = ((value >> b) & 1) == 1;
					bitidx++;
				}
			}

			data = GetByteArray(bits);

			// pick up remaining bytes.
			int bytenr = bitidx / 8; // value of data bytes are not needed, so on purpose not *8
			for (int n = 22 * 3; n < payload.Length - 3; n++)
			{
				data[bytenr] = payload[n];
				bytenr++;
			}
			// last one copied separately because of the overlapping bits from the bitshift above.
			data[bytenr] = payload[PayLoadSize - 1];

			return data;
		}
	}
}
