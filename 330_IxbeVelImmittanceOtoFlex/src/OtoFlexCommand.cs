namespace IxbeVel.Immittance.OtoFlex
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	public class OtoFlexCommands
	{
		public OtoFlexCommands()
		{
		}
	}

	/// <summary>
	/// General parent class 
	/// </summary>
	public abstract class OtoFlexCommand
	{
		private readonly List<byte> _payload = new List<byte>();
		/// <summary>
		/// Latin-1 maps each character to one byte. Characters outside Latin-1 are encoded as '?'.
		/// </summary>
		private readonly Encoding _encoder = Encoding.GetEncoding("iso-8859-1"); // Latin 1
		private string _receiver;

		/// <summary>
		/// Gets the byte array representing this command for
		/// the OtoFlex system.
		/// </summary>
		/// <returns>The command in bytes</returns>
		public abstract byte[] GetCommand();

		/// <summary>
		/// Adds a number to the command payload as three bytes
		/// </summary>
		/// <param name="l">The number to add</param>
		protected void AddInt24ToPayload(long l)
		{
			// This writes the low 24 bits, high byte first. For example 0x012345 becomes 01 23 45,
			// and -1 becomes FF FF FF.
			_payload.Add((byte)(l >> 16));
			_payload.Add((byte)(l >> 8));
			_payload.Add((byte)l);
		}

		/// <summary>
		/// Adds a number to the command payload in the way the OtoAir expects
		/// </summary>
		/// <param name="l">The number to add</param>
		protected void AddInt48ToPayload(long l)
		{
			// The layout is bits 16..23, 8..15, 0..7, then two zero bytes, then bits 24..31. For
			// example 0x0A0B0C0D becomes 0B 0C 0D 00 00 0A.
			_payload.Add((byte)(l >> 16));
			_payload.Add((byte)(l >> 8));
			_payload.Add((byte)l);

			_payload.Add(0);
			_payload.Add(0);
			_payload.Add((byte)(l >> 24));
		}

		/// <summary>
		/// Adds a string to the payload.
		/// </summary>
		/// <param name="strValue">The string to add</param>
		protected void AddStringToPayload(string strValue)
		{
			// No terminating zero is added here.
			foreach (var b in _encoder.GetBytes(strValue))
			{
				_payload.Add(b);
			}
		}

		/// <summary>
		/// Adds a string to the payload that is not zero-terminated
		/// </summary>
		/// <param name="strValue">The string to add</param>
		/// <param name="count">The number of fixed characters in the string</param>
		protected void AddFixedStringToPayload(string strValue, int count)
		{
			var bytes = _encoder.GetBytes(strValue);
			for (int i = 0; i < count; i++)
			{
				if (i < bytes.Length)
				{
					_payload.Add(bytes[i]);
				}
				else
				{
					_payload.Add(0);
				}
			}
		}

		public virtual void ProcessReply(byte[] reply)
		{
			// GetCommand must have filled the payload first, because _receiver is only set when
			// BuildCommand runs.
			if (_payload.Count < 3)
			{
				throw new Exception("Build and send command before interpretting reply");
			}

			if (reply.Length < 13)
			{
				throw new Exception("Command reply too short");
			}

			if (reply[0] != '@')
			{
				throw new Exception("Reply Sync char missing");
			}

			// A reply swaps the sender and receiver of the command. For command "@PTMCOM" the
			// reply must start with "@COMPTM".
			if (_encoder.GetString(reply, 1, 6) != "COM" + _receiver)
			{
				throw new Exception("Receiver should be 'COM' and Sender should be the receiver of the command ('" + _receiver + "')");
			}

			// The length is big-endian in bytes 8 and 9, for example 0x01 0x02 gives 258. The
			// payload starts at byte 10.
			var dataLength = (reply[8] * 256 + reply[9]);

			if (reply[7] == (int)PacketType.Ack)
			{
				if (dataLength != 3)
				{
					throw new Exception("Ack payload size should be 3");
				}
			}
			else if (reply[7] == (int)PacketType.Data)
			{
				if (dataLength != (reply.Length - 10))
				{
					throw new Exception("Data payload size do not match packet size");
				}
			}
			else if (reply[7] == (int)PacketType.Nack)
			{
				var index = 10;
				var objectId = OtoFlexPayloadHelper.GetInt24(reply, ref index);
				var errorCode = OtoFlexPayloadHelper.GetInt24(reply, ref index);

				// A NACK payload carries the object id and then an error code, each as 24 bits.
				// The error code is turned into a typed exception.
				throw new OtoFlexNackException(OtoFlexPayloadHelper.GetEnglishNackErrorText(errorCode), (OtoFlexNackError)errorCode);
			}
			else
			{
				throw new Exception("Unexpected packet type");
			}
		}

		protected byte[] BuildCommand(string receiver, PacketType packetType)
		{
			// The length field has only 16 bits, so 65535 is the largest payload that fits.
			if (_payload.Count > 0xFFFF)
			{
				throw new Exception("Too long payload");
			}

			if (receiver.Length != 3)
			{
				throw new Exception("Receiver must be 3 characters long");
			}

			_receiver = receiver;

			var commandOut = new List<byte>();
			// The header is "@", then the 3-character receiver, then "COM" as sender, then the
			// packet type byte and a big-endian length. The payload follows.
			commandOut.AddRange(_encoder.GetBytes("@" + receiver + "COM"));
			commandOut.Add((byte)packetType);
			commandOut.Add((byte)((_payload.Count & 0xFF00) >> 8));
			commandOut.Add((byte)(_payload.Count & 0xFF));
			commandOut.AddRange(_payload);
			return commandOut.ToArray();
		}
	}

	/// <summary>
	/// Class that generate a byte array that represents a SET command for the 
	/// OtoFlex protocol (prepare for transmission to OtoFlex).
	/// </summary>
	public class SetOtoFlexObjectCommand : OtoFlexCommand
	{
		private readonly OtoFlexObjectId _otoFlexObjectIds;
		private readonly long _longValue;
		private readonly string _strValue;

		/// <summary>
		/// Creates a SET command with a value represented
		/// as a long.
		/// </summary>
		/// <param name="otoFlexObjectIds">The OtoFlex Object ID</param>
		/// <param name="value">The value as a long</param>
		public SetOtoFlexObjectCommand(OtoFlexObjectId otoFlexObjectIds, long value)
		{
			_longValue = value;
			_otoFlexObjectIds = otoFlexObjectIds;
		}

		/// <summary>
		/// Creates a SET command with a value represented
		/// as a string.
		/// </summary>
		/// <param name="otoFlexObjectIds">The OtoFlex Object Id</param>
		/// <param name="value">The value a string</param>
		public SetOtoFlexObjectCommand(OtoFlexObjectId otoFlexObjectIds, string value)
		{
			_strValue = value;
			_otoFlexObjectIds = otoFlexObjectIds;
		}

		/// <summary>
		/// Gets the complete formatted command as bytes for the OtoFlex protocol
		/// </summary>
		/// <returns>The byte array representing this command</returns>
		public override byte[] GetCommand()
		{
			// Each call appends to the shared payload, so calling GetCommand twice on one object
			// makes a command with the fields duplicated.
			AddInt24ToPayload((int)_otoFlexObjectIds);

			if (_strValue != null)
			{
				// The payload is the object id, then a type marker, then the value. String values
				// use marker 6, Action and DeleteMeas use marker 5 with 48 bits, and all others
				// use marker 1 with 24 bits.
				AddInt24ToPayload(6);
				AddStringToPayload(_strValue);
			}
			else
			{
				if (_otoFlexObjectIds == OtoFlexObjectId.Action || _otoFlexObjectIds == OtoFlexObjectId.DeleteMeas)
				{
					AddInt24ToPayload(5);
					AddInt48ToPayload(_longValue);
				}
				else
				{
					AddInt24ToPayload(1);
					AddInt24ToPayload(_longValue);
				}
			}
			return BuildCommand("PTM", PacketType.SetOId);
		}
	}
}
