using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;

using BriteMex;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Data;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// Generic packet encapsulating the Class CC message formats.
    /// </summary>
    public class DevicePacket : ICloneable
    {
        protected string GetLanguageString(string key)
        {
            string Str = OdsResourceManager.Instance.GetString(key);

            if (Str != null)
                return Str;
            else
            {
                OdsTrace.Instance.WriteError("Translation of '" + key + "' missing");
                return key;
            }
        }

        #region Packet Types Enumerator
        /// <summary>
        /// A value is placed in the header as one character, so each value must stay below 0x80 to
        /// encode as a single ASCII byte.
        /// </summary>
        public enum Types
        {
            InvalidPacketType = 0x00,
            ACK = 0x01,							// all OK
            NACK = 0x02,						// not OK
            DATA = 0x03,						// requested data -MCU, -XRAM, -YRAM
            CMD = 0x04,							// commands to the device -start, -stop, -reset, -send more data
            GET = 0x05,							// data request -MCU, -XRAM, -YRAM
            SET = 0x06,							// set values 
            EVENT = 0x07						// events -keypress, buttonpress, -power failure, picture-complete, etc.
        }
        #endregion

        #region Packet Field Members

        /// <summary>
        /// The header is '@', a 3-character receiver, a 3-character sender and one type byte.
        /// Payload size bytes follow at 8 and 9, for 10 bytes in total.
        /// </summary>
        internal string HeaderSync = "@COM";
		internal int PacketTypeIndex = 7;
		internal int PayloadSizeHiByteIndex = 8;
		internal int PayloadSizeLoByteIndex = 9;
		internal int HeaderSize = 10;		

        #endregion

        #region Field Members
        internal byte[] Header;
		internal byte[] payload;
		#endregion


        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DevicePacket()
        {}

        /// <summary>
        /// Constructor.
        /// </summary>
        public DevicePacket(DevicePacket source)
        {
			// Deep copy, so the clone is independent. Both arrays must be non-null.
			Header = (byte[])source.Header.Clone();
			payload = (byte[])source.payload.Clone();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DevicePacket(string Receiver, Types PacketType, byte[] Payload)
        {
			// The sender is always COM, so the header reads @<receiver>COM<type>. Receiver must be
			// exactly three ASCII characters to keep the indexes of Type and Sender valid.
			string str = "@" + Receiver + "COM" + ((char)PacketType).ToString();
			Header = Encoding.ASCII.GetBytes(str);
			payload = Payload;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DevicePacket(string Receiver, Types PacketType, int ID)
        {
			string str = "@" + Receiver + "COM" + ((char)PacketType).ToString();
			Header = Encoding.ASCII.GetBytes(str);
			Append(ID);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal DevicePacket(Types PacketType, CommandID ID)
        {
			string target;

			// Listed FFT commands go to FFT. Other CMD IDs from 200 to 202 go to COM, and the rest
			// go to KRN.
			if (PacketType == Types.CMD)
			{
				switch (ID)
				{
					case CommandID.FFT_CMD_TEST:
					case CommandID.FFT_CMD_PTM_START:
					case CommandID.FFT_CMD_START:
					case CommandID.FFT_CMD_STOP:

					case CommandID.FFT_CMD_GET_PROBE_CALIB:
					case CommandID.FFT_CMD_GET_PROBE_RESPONSE:
					case CommandID.FFT_CMD_SET_PROBE_CALIB:
					case CommandID.FFT_CMD_SAVE_PROBE_CALIB:
					case CommandID.FFT_CMD_SAVE_PROBE_RESPONSE:

					case CommandID.FFT_CMD_GET_MUNIT_CALIB:
					case CommandID.FFT_CMD_SAVE_MUNIT_CALIB:

					case CommandID.FFT_CMD_STIM_START:
					case CommandID.FFT_CMD_STIM_STOP:
					case CommandID.FFT_CMD_STIM_SETUP:

					case CommandID.FFT_CMD_START_RECD_STIMULUS:
					case CommandID.FFT_CMD_STOP_RECD_STIMULUS:
					case CommandID.FFT_CMD_SET_RECD_DATA:
					case CommandID.FFT_CMD_GET_RECD_DATA:
						target = "FFT";
						break;
					default:
						// Communication module commands
						if ((int)ID >= 200 && (int)ID <= 202)
							target = "COM";
						else
							target = "KRN";
						break;
				}
			}
			else if (PacketType == Types.GET || PacketType == Types.SET)
			{
				// Only GET and SET are routed by the KRN ID range. Any other type besides CMD is
				// rejected.
				if ( (ID>=CommandID.KRN_CMD_ANY) && (ID<=CommandID.KRN_CMD_LAST))
					target = "KRN";
				else
					target = "FFT";
			}
			else
				throw new ReceiveException("Unsupported packet type");

			string str = "@" + target + "COM" + ((char)PacketType).ToString();
			Header = Encoding.ASCII.GetBytes(str);
			Append((int)ID);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Packet Payload as an array of bytes.
        /// </summary>
        public byte[] Payload
		{
			get 
			{
				return payload;
			}

			set 
			{
				payload = value;
			}
		}

		/// <summary>
		/// Intrepret payload as an array of ints. Only works with 24-bit numbers right now.
		/// </summary>
		public int[] GetIntPayload()
		{
			// Works on the fresh array from GetUIntPayload, so sign extension never alters the
			// payload.
			int[] configValues = (int[])GetUIntPayload();

			if (configValues == null)
				return null;

			for (int i=0; i<configValues.GetLength(0); i++)
			{
				// Bit 23 set means negative. Filling the top 8 bits sign-extends, so 0xFFFFFE
				// becomes -2.
				if ((configValues[i]&0x800000)!=0)
				{
					int mask = -1;
					mask <<= 24;
					configValues[i] |= mask;
				}
			}
			return configValues;
		}

		/// <summary>
		/// Intrepret payload as an array of unsigned ints. Only works with 24-bit numbers right now.
		/// </summary>
		public int[] GetUIntPayload()
		{
			if (payload==null||payload.GetLength(0)==0)
				return null;

			// Trailing bytes beyond a multiple of 3 make the loop read past the payload.
			int[] configValues = new int[(int)payload.GetLength(0)/3];

			int index = 0;
			for (int i=0; i<payload.GetLength(0); i+=3)
			{
				configValues[index] = (payload[i] << 16) + (payload[i+1] << 8) + payload[i+2];
				index++;
			}	
			return configValues;
		}
		 
		/// <summary>
		/// Append an integer to packet payload.
		/// </summary>
		public void Append(int value)
		{
			int oldLen = 0;
			if (payload != null)
				oldLen = payload.GetLength(0);

			byte[] buf = new byte[oldLen+3];
			if (oldLen>0)
				payload.CopyTo(buf, 0);

			// Only the low 24 bits are kept, big-endian, so -1 is sent as FF FF FF and the values
			// read back lie within ±2^23.
			buf[oldLen]   = (byte)((value>>16)&0xFF);
			buf[oldLen+1] = (byte)((value>>8)&0xFF);
			buf[oldLen+2] = (byte)(value&0xFF);

			payload = buf;
		}

		/// <summary>
		/// Append a byte array to packet payload.
		/// </summary>
		public void Append(byte[] value)
		{
			int oldLen = 0;
			if (payload != null)
				oldLen = payload.GetLength(0);

			// Each append copies the whole payload, so building a payload piece by piece costs
			// quadratic time.
			byte[] buf = new byte[oldLen + value.GetLength(0)];
			if (oldLen>0)
				payload.CopyTo(buf, 0);

			if (value.GetLength(0)>0)
				value.CopyTo(buf, oldLen);

			payload = buf;
		}

		/// <summary>
		/// Append a string to packet payload.
		/// </summary>
		public void Append(string value)
		{
			Append(Encoding.ASCII.GetBytes(value));
		}

		/// <summary>
		/// Append a trucated or padded string to the packet payload.
		/// </summary>
		/// <param name="value">String to append.</param>
		/// <param name="len">Length of the byte payload (padded/truncated with zeroes).</param>
		public void Append(string value, int len)
		{
			string valueStr = value;
			if (valueStr.Length>len)
				valueStr = valueStr.Substring(0,len-1);
			valueStr = valueStr.PadRight(len, '\0');
			Append(valueStr);
		}

		/// <summary>
		/// Append a DateTime to the packet payload.
		/// </summary>
		/// <param name="dateTime">DateTime value to append.</param>
		public void Append(DateTime dateTime)
		{
			// A 19-character text stored in a 21-byte zero-padded field, which matches what
			// GetDateTime reads.
			string dateFormat = "yyyy-MM-dd HH:mm:ss";
			System.Globalization.CultureInfo myCIintl = new System.Globalization.CultureInfo("en-US");
			string dateStr = dateTime.ToString(dateFormat, myCIintl);
			Append(dateStr, 21);  // 21 chars a date
		}

		/// <summary>
		/// Gets next int-value from the device message payload. Index is moved forward to next int-value.
		/// </summary>
		/// <param name="index">Index into the byte array, index is increased by three after operation.</param>
		public int GetInt(ref int index)
		{
			// Checks that three bytes remain before reading, and the index moves only after the
			// check passes.
			if (payload.Length-index<3)
			{
				throw new ReceiveException(GetLanguageString("Payload too small"));
			}			
			int ret = (payload[index++]<<16) + (payload[index++]<<8) + payload[index++];
			if ((ret&0x800000)!=0)
			{	// slutvrieda mha att forsaka int-tal till montiva bit ifall tecknet ar negativt
				int mask = -1;
				mask <<= 24;
				ret |= mask;
			}
			return ret;
		}

		/// <summary>
		///		Gets a string from the device message payload. Index is moved forward to next
		/// string value or end of payload.
		/// </summary>
		/// <param name="index">Index into the byte array, index is increased by len after operation.</param>
		/// <param name="len">Length of string, or -1 for the length of the rest of the message. </param>
		/// 
		public string GetStr(ref int index, int len)
		{
			// -1 takes the rest of the payload. Zero remaining bytes then fails the len<1 test.
			if (len==-1)
				len=payload.Length-index;
			if (payload.Length-index<len || len<1)
				throw new ReceiveException(GetLanguageString("Payload too small"));

			UTF7Encoding myUtf7Encoding = new UTF7Encoding();
			int startIndex = index;
			// The index always advances the full len, even when the string stops at a zero byte.
			index += len;
			int i = 0;
			for (; (i<len)&&(payload[startIndex+i] != 0); ++i);
			if (i==0)
				return "";
			return myUtf7Encoding.GetString(payload, startIndex, i);
		}

		/// <summary>
		/// Gets a string from payload and converts it to DateTime.
		/// </summary>
		/// <param name="index">Index into the byte array, index is increased by 21 after operation.</param>
		/// <param name="format">Expected format.</param>
		/// <returns></returns>
		public DateTime GetDateTime(ref int index, string format)
		{
			// Always consumes 21 bytes, whatever the format. A bad date gives DateTime.MinValue
			// and is not raised as an error.
			string dateStr = GetStr(ref index, 21);
			System.Globalization.CultureInfo myCIintl = new System.Globalization.CultureInfo("en-US");
			try
			{
				return DateTime.ParseExact(dateStr, format,
					myCIintl, System.Globalization.DateTimeStyles.AllowWhiteSpaces );
			}
			catch
			{
                OdsTrace.Instance.WriteWarning("Bad date received from device: "+dateStr);
				return DateTime.MinValue;
			}
        }
        #endregion

        #region Properties

        public Types Type
		{
			get 
			{
				if (Header != null)
					return (Types) Header[PacketTypeIndex];
				else 
					return Types.InvalidPacketType; 
			}
		}

		/// <summary>
		/// Return packet command/return code.
		/// </summary>
		public int ID
		{
			get 
			{
				// Unlike GetInt, the ID is not sign-extended. The payload must hold at least three
				// bytes.
				return (payload[0]<<16) | (payload[1]<<8) | (payload[2]);
			}
		}

		/// <summary>
		/// Return packet receiver.
		/// </summary>
		public string Receiver
		{
			get 
			{
				UTF7Encoding myUtf7Encoding = new UTF7Encoding();
				return  myUtf7Encoding.GetString(Header, 1, 3);
			}
		}

		/// <summary>
		/// Return packet sender.
		/// </summary>
		public string Sender
		{
			get 
			{
				UTF7Encoding myUtf7Encoding = new UTF7Encoding();
				return  myUtf7Encoding.GetString(Header, 4, 3);
			}
		}
        #endregion

        #region Overrides
        /// <summary>
        /// Formats packets to a human readable format. 
        /// </summary>
        /// <returns>A string representation of a packet.</returns>
        public string ToString(bool traceFftData = false)
		{
			int max;
			UTF7Encoding myUtf7Encoding = new UTF7Encoding();
			string tmp = myUtf7Encoding.GetString(Header, 0, 7)+", Type="+Type.ToString()+", Len="+Payload.Length.ToString()+", Payload=";

			// Avoid spamming the trace log during probeCalibration
			if(myUtf7Encoding.GetString(Header, 0, 7)=="@COMFFT" && Type == Types.EVENT && !traceFftData)
				max = Payload.Length<12 ? Payload.Length : 12;
			else
				max = Payload.Length;

			// Two hex characters per byte plus a space before each 3-byte group. For 12 bytes that
			// is 24 + 4 + 2 = 30 bytes.
			byte[] tmpData = new byte[max*2+(int)max/3 + 2];

			int newByteCtr = 0;
			for (int i = 0; i < max; i++)
			{
				if (i%3==0)
				{
					tmpData[newByteCtr] = (byte)' ';
					newByteCtr++;
				}
				byte tt = Payload[i];
				tmpData[newByteCtr] = (byte)(((tt&0xF0)>>4) + '0');
				// Adding 7 moves ':'..'?' to 'A'..'F' in ASCII, giving uppercase hex.
				if (tmpData[newByteCtr] > '9')
					tmpData[newByteCtr] += 7;
				newByteCtr++;
				tmpData[newByteCtr] = (byte)((tt&0x0F) + '0');
				if (tmpData[newByteCtr] > '9')
					tmpData[newByteCtr] += 7;
				newByteCtr++;
			}
			tmp += myUtf7Encoding.GetString(tmpData, 0, newByteCtr);
			return tmp;
		}
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new DevicePacket(this);
        }

        #endregion
    }
}
