/*
 * Decodes big-endian fields from OtoFlex packet buffers. Every reader takes the buffer and a ref
 * offset, checks the bytes it needs and advances the offset past what it consumed, so callers
 * chain reads in wire order on one shared offset. The complex-admittance readers combine the int24
 * reader with a unit code and a scale. ExtractInfo uses them to build a reflex measurement
 * condition from an event packet, and GetEnglishNackErrorText maps device error codes to English
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.OtoFlex.Interface;
using System.Numerics;
using ReflexSignalType = IxbeVel.Immittance.Interface.ReflexSignalType;

namespace IxbeVel.Immittance.OtoFlex
{
	public static class OtoFlexPayloadHelper
	{
        /// <summary>
        /// Reads three bytes as a signed big-endian 24-bit value and advances index by 3; on a
        /// short buffer it throws before index moves.
        /// </summary>
        public static int GetInt24(byte[] buffer, ref int index)
        {
            if (index + 3 > buffer.Length)  //+3 for int24
            {
                throw new ArgumentException("GetInt24 says: Buffer is too small. index = " + index + ". buffer.Length = " + buffer.Length);
            }

            int value = (((int)buffer[index]) * 65536 + ((int)buffer[index + 1]) * 256 + ((int)buffer[index + 2]));

            index += 3;

            // Check sign bit and do sign extension.
            if ((value & 0x800000) != 0) // sign bit of the 24 bit value is '1' (negative number)
            {
                // Example: FF FF FE gives 0xFFFFFE = 16777214; the sign bit is set, so OR with -1
                // shifted left 24 (0xFF000000) yields -2.
                int mask = -1;
                mask <<= 24;
                value |= mask;
            }

            return value;
        }

        /// <summary>
        /// Reads a six-byte field into a long: bytes 0 to 2 form the low 24 bits big-endian, byte 5
        /// supplies bits 24 to 31, and bytes 3 and 4 must be zero. Example: 00 00 01 00 00 02 gives
        /// 1 + 2 × 16777216 = 33554433. Index advances by 6 only when nothing throws.
        /// </summary>
        public static long GetUInt48(byte[] buffer, ref int index)
        {
            if (index + 6 > buffer.Length)  //+6 for uin48
            {
                throw new ArgumentException("GetUInt48 says: Buffer is too small. index = " + index + ". buffer.Length = " + buffer.Length);
            }

            if (buffer[index + 3] != 0 || buffer[index + 4] != 0)
            {
                throw new ArgumentOutOfRangeException("buffer", "Max value supported is 0x0000FFFFFFFF");
            }

            long value = (((int)buffer[index]) * 65536 + ((int)buffer[index + 1]) * 256 + ((int)buffer[index + 2])
                            + ((long)buffer[index + 5]) * 16777216 );

            index += 6;

            return value;
        }

        /// <summary>
        /// Reads a fixed-width text field: decoding stops at the first NUL inside the width and the
        /// result is trimmed, but index always advances by the full width. Example: the 5-byte
        /// field 41 42 00 58 58 yields "AB" and moves index by 5.
        /// </summary>
        public static string GetFixedString(byte[] buffer, int stringLength, ref int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            if (index + stringLength > buffer.Length)
                throw new ArgumentOutOfRangeException("stringLength");

            var encoding = new System.Text.UTF7Encoding();
            var startIndex = index;
            index += stringLength;

            var innerLength = 0;
            while (innerLength < stringLength && buffer[startIndex + innerLength] != '\0')
            {
                innerLength++;
            }

            // An all-NUL field or a zero width returns an empty string without calling the
            // decoder.
            if (innerLength == 0)
                return "";

            return encoding.GetString(buffer, startIndex, innerLength).Trim();
        }

        /// <summary>
        /// Uses every byte from index to the end as one field, leaving index at buffer.Length; with
        /// index already at the end it returns an empty string.
        /// </summary>
        public static string GetStringRestOfBuffer(byte[] buffer, ref int index)
        {
            return GetFixedString(buffer, buffer.Length - index, ref index);
        }

        /// <summary>
        /// Reads six int24 values, one skipped int24, a skipped 12-byte admittance-with-units
        /// group, three timing values, the threshold admittance group and three levels: 63 bytes in
        /// all. Order matters because every read advances the shared packetOffset.
        /// </summary>
        public static ReflexMeasCond ExtractInfo(byte[] eventPacket, ref int packetOffset)
        {
            var stimulusLevel = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);//Stim Level
            var signalType = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);//Stim Type
            var analogOutput = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);//Stim Output
            var signalTypeInt = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);//Stim Freq Int
            var pressure = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);//Pressure 
            var probeFrequency = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset); //Probe tone freq

            // Both values are read only to move packetOffset past them; their results are
            // discarded.
            OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);
            OtoFlexPayloadHelper.GetComplexAdmittanceFollowedByUnit(eventPacket, ref packetOffset);
            var preTime = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);
            var stimTime = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);
            var postTime = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);

            var reflexThreshold = OtoFlexPayloadHelper.GetComplexAdmittanceFollowedByUnit(eventPacket, ref packetOffset);
           
            var startLevel = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);
            var maxLevel = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);
            var incLevel = OtoFlexPayloadHelper.GetInt24(eventPacket, ref packetOffset);

            // EnumConverter combines the raw type code with the separately read integer to give
            // the public signal type.
            ReflexSignalType stimulusType = EnumConverter.Convert((TSignalType)signalType, signalTypeInt);

            // Levels arrive in tenths, so 855 becomes 85.5. The criterion is the complex
            // threshold's magnitude, so Re 0.03 and Im 0.04 give 0.05.
            return new ReflexMeasCond
            {
                ProbeToneFrequency = probeFrequency,
                StimulusType = stimulusType,
                StimulusOutput = OTOFlexConverter.Convert(analogOutput),
                PreTime = preTime,
                StimTime = stimTime,
                PostTime = postTime,
                Pressure = pressure,
                StimulusLevel = stimulusLevel / 10d,  // Double 3 floating point
                StimulusStartLevel = startLevel / 10d,  // Double 3 floating point
                StimulusIncrementLevel = incLevel / 10d,    // Double 3 floating point
                StimulusMaxLevel = maxLevel / 10d,  // Double 3 floating point
                ReflexCriterion = reflexThreshold.Magnitude
            };
        }

        #region Complex Admittance

		/// <summary>
		/// Scales raw device counts: MicroMho and MilliLitre100 values are divided by 1000 and
		/// every other unit by 100, so 250 becomes 0.25 or 2.5.
		/// </summary>
		internal static double ConvertAdmittanceToMmho(long otoFlexValue, OtoFlexUnit otoFlexUnit)
		{
            if (otoFlexUnit == OtoFlexUnit.MicroMho || otoFlexUnit == OtoFlexUnit.MilliLitre100)
                return otoFlexValue/1000.0;
		    return otoFlexValue / 100.0;
		}

        /// <summary>
        /// Reads two consecutive int24 unit codes, one for the real part and one for the imaginary
        /// part, and advances index by 6; differing codes throw.
        /// </summary>
        internal static OtoFlexUnit GetComplexAdmittanceUnit(byte[] buffer, ref int index)
        {
            var orgIndex = index;
            var realDataUnit = GetInt24(buffer, ref index);
            var imaginaryDataUnit = (OtoFlexUnit)GetInt24(buffer, ref index);

            if (realDataUnit != (int)imaginaryDataUnit)
                throw new ArgumentException("Complex Admittance with different unit on Re and Im is not supported. orgIndex = " + orgIndex);

            return (OtoFlexUnit)realDataUnit;
        }

        internal static double GetAdmittance(byte[] buffer, OtoFlexUnit unit, ref int index)
        {
            return ConvertAdmittanceToMmho(GetInt24(buffer, ref index), unit);
        }

        /// <summary>
        /// Reads the real part before the imaginary part, scales both with the same unit and
        /// advances index by 6.
        /// </summary>
        internal static System.Numerics.Complex GetComplexAdmittance(byte[] buffer, OtoFlexUnit unit, ref int index)
        {
            var re = GetAdmittance(buffer, unit, ref index);  // get real part
            var im = GetAdmittance(buffer, unit, ref index);  // get imaginary part

            return new System.Numerics.Complex(re, im);
        }

        /// <summary>
        /// Reads a 12-byte group laid out as Re, Im, Re unit, Im unit. Because the units follow the
        /// values, it jumps 6 bytes ahead to read them, rewinds to read the values, then skips the
        /// unit bytes, leaving index 12 past its start.
        /// </summary>
        public static Complex GetComplexAdmittanceFollowedByUnit(byte[] buffer,ref int index)
        {
            // Checking all 12 bytes up front means a short buffer throws with index still
            // unchanged.
            if (index + 12 > buffer.Length) //unit(6) + ReMag(3) +ImMag(3)
            {
                throw new ArgumentException("GetComplexAdmittanceFollowedByUnit says: Buffer is too small. index = " + index + ". buffer.Length = " + buffer.Length);
            }

            var orgIndex = index;
            index += 6;
            OtoFlexUnit unit = GetComplexAdmittanceUnit(buffer, ref index);
            index = orgIndex;
            var admittance = GetComplexAdmittance(buffer, unit, ref index);
            index += 6;

            return admittance;
        }

        /// <summary>
        /// Same pattern for a 9-byte group with one shared unit after Re and Im; index ends 9 past
        /// its start.
        /// </summary>
        public static Complex GetComplexAdmittanceFollowedBySingleUnit(byte[] buffer, ref int index)
        {
            if (index + 9 > buffer.Length) //unit(3) + ReMag(3) + ImMag(3)
            {
                throw new ArgumentException("Buffer is too small");
            }

            var orgIndex = index;
            index += 6;//i.e. skip Re and Im to get to the unit
            OtoFlexUnit unit = (OtoFlexUnit)GetInt24(buffer, ref index);
            index = orgIndex;
            var admittance = GetComplexAdmittance(buffer, unit, ref index);
            index += 3;

            return admittance;
        }

        #endregion

		/// <summary>
		/// Builds the code-to-text table on each call and formats the result as "NACK 0x", the
		/// four-digit hex code and the quoted text.
		/// </summary>
		public static string GetEnglishNackErrorText(int nackError)
		{
			var errorTranslations = new Dictionary<OtoFlexNackError, string>
			{
				{OtoFlexNackError.ErrTaskCreate, "Device error: Create Task"},
				{OtoFlexNackError.ErrSemaCreate, "Device error: Create Semaphore"},
				{OtoFlexNackError.ErrSemaInvalid, "Device error: Invalid Semaphore"},
				{OtoFlexNackError.ErrQueueCreate, "Device error: Create Queue"},
				{OtoFlexNackError.ErrQueueInvalid, "Device error: Queue Not Found"},
				{OtoFlexNackError.ErrSysOutOfMemory, "Device error: Out of memory"},
				{OtoFlexNackError.ErrSciDataOverrun, "Device error: SCI data overrun"},
				{OtoFlexNackError.ErrSciDoubleBufOverrun, "Device error: SCI double Buffer overrun"},
				{OtoFlexNackError.ErrSciInvalidHciPackag, "Device error: SCI INVALID HCI PACKAGE"},
				{OtoFlexNackError.ErrCommandInvalid, "Device error: Invalid command"},
				{OtoFlexNackError.ErrBtModule, "Device error: BT MODULE"},
				{OtoFlexNackError.ErrFsmModule, "Device error: FSM MODULE"},
				{OtoFlexNackError.ErrRtxc, "Device error: RTXC operating system error"},
				{OtoFlexNackError.ErrSharedMemNotExist, "Device error: Shared memory does not exist"},
				{OtoFlexNackError.ErrMutexCreate, "Device error: Error creating Mutex"},
				{OtoFlexNackError.ErrInvalidFree, "Device error: Memory invalid free"},
				{OtoFlexNackError.ErrEmptyBlock, "Device error: Memory No block"},
				{OtoFlexNackError.ErrNoProbe, "Device error: No probe"},
				{OtoFlexNackError.ErrTimeout, "Device error: Timeout"},
				{OtoFlexNackError.Reset, "Device error: Reset"},
				{OtoFlexNackError.IllegalInstr, "Device error: Illegal instruction"},
				{OtoFlexNackError.Stack, "Device error: Stack"},
				{OtoFlexNackError.RecvSetting, "Device is waiting for a response from you"},
				{OtoFlexNackError.ProbeGain, "Device error: Probe Gain illegal"},
				{OtoFlexNackError.ReflexGain, "Device error: Reflex Gain"},
				{OtoFlexNackError.InputCalGain, "Device error: Input Gain"},
				{OtoFlexNackError.HighPressure, "High Pressure\ndetected.\nMay be due\nto probe\nmanipulation."},
				{OtoFlexNackError.GetComponentId, "Device error: Get Component ID"},
				{OtoFlexNackError.IniFileRead, "Device error: ini file read"},
				{OtoFlexNackError.IniFileWrite, "Device error: ini file write"},
				{OtoFlexNackError.ActionNotExist, "Device error: Session does not exist"},
				{OtoFlexNackError.ActionNoFreeSlots, "Device error: No free slots for Session"},
				{OtoFlexNackError.ActionNoSpaceLeft, "Device error: No space left for Session"},
				{OtoFlexNackError.ActionMeasNotExist, "Device error: Measurement does not exist"},
				{OtoFlexNackError.ActionDate, "Device error: Cannot modify Session. Only possible with data created today"},
				{OtoFlexNackError.ActionHasBeenSaved, "Device error: Cannot modify Session due to inconsistency. It has been saved"},
				{OtoFlexNackError.ActionHasBeenPrinted, "Device error: Cannot modify Session due to inconsistency. It has been printed"},
				{OtoFlexNackError.BusyMeasuring, "Device is busy. A measurement may have been started already. Please try again."},
				{OtoFlexNackError.MissingTransducer, "Device error: Transducer missing"},
				{OtoFlexNackError.AreYouSure, "Delete measurement. Are you sure?"},
				{OtoFlexNackError.DiscardAllTestSets, "Delete all tests. Are you sure?"},
				{OtoFlexNackError.UnknownErrorCode, "Unknown error received"}
			};
			// Codes above UnknownErrorCode or absent from the table fall back to UnknownErrorCode.
			// The printed hex is then that fallback code rather than the received one, and the
			// lookup below cannot miss.
			if (nackError > (int)OtoFlexNackError.UnknownErrorCode || !errorTranslations.ContainsKey((OtoFlexNackError)nackError))
			{
				nackError = (int)OtoFlexNackError.UnknownErrorCode;
			}
			return String.Format("NACK 0x{0:X4} '{1}'", nackError, errorTranslations[(OtoFlexNackError)nackError]);
		}
	}
}
