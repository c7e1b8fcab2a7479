/*
 * Loads a device upgrade image fully into memory, checks its 69-byte header and total size, and
 * then hands out the payload one block at a time. The constructor parses every field once, and
 * GetDataBlock reads from the same byte array afterwards. Any failed check is traced and thrown as
 * a localized Exception.
 */
using System;
using System.IO;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// Utility class to handle binary image files used for device upgrades.
	/// </summary>
	public class BinaryImageFile
	{
		private MemoryType memoryType;
		private int entryPointOffset;
		private int dataLength;
		private int numberOfBlocks;
		private DateTime dateTime;
		private string version;
		private string nameOrSerialNumber;
		private byte[] data;

        /// <summary>
        /// Looks up a translated string by key. If no translation exists, it traces an error and
        /// returns the key itself as the message.
        /// </summary>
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

		/// <summary>
		/// Reads three bytes at index as a big-endian 24-bit value, so bytes 01 02 03 give
		/// 0x010203.
		/// </summary>
		private int GetInt24(int index)
		{
			return (data[index]<<16) + (data[index+1]<<8) + data[index+2];
		}

		/// <summary>
		/// Reads at most count bytes and stops at the first zero byte, so zero-padded header fields
		/// are trimmed. An empty field yields an empty string.
		/// </summary>
		private string GetString(int index, int count)
		{
			System.Text.UTF8Encoding myUtf8Encoding = new System.Text.UTF8Encoding(true);
			int i = 0;
			for (; (data[index+i] != 0)&&(i<count); ++i);
			if (i==0) return "";
			return myUtf8Encoding.GetString(data, index, i);
		}

		private DateTime GetDate(int index)
		{		
			// The double space lets ParseExact accept a space-padded single-digit day. A date that
			// does not parse yields DateTime.MinValue rather than failing the load.
			string dateFormat = "MMM  d yyyy HH:mm:ss";
			string dateStr = GetString(index, dateFormat.Length);
			System.Globalization.CultureInfo myCIintl = new System.Globalization.CultureInfo("en-US");
			try {
				return DateTime.ParseExact(dateStr, dateFormat, myCIintl, System.Globalization.DateTimeStyles.AllowWhiteSpaces);
			} catch {
				return DateTime.MinValue;
			}
		}

		private void ThrowException(string StrResKey)
		{
			string str = GetLanguageString(StrResKey);
			OdsTrace.Instance.WriteError(str);
			throw new Exception(str);
		}

		/// <summary>
		/// Creating a file with illegal format throws an exception.
		/// </summary>
		public BinaryImageFile(string path, DeviceType deviceType )
		{
			if (File.Exists(path)==false )
				ThrowException("File not found");

			string searchStr = "VSM 1   ";

			if (deviceType == DeviceType.VSM1)
				searchStr = "VSM 1   ";
			else
				searchStr = "VSM 2   ";
		
			using (FileStream fs = File.OpenRead(path)) {
				if (fs.Length < 75)
					ThrowException("Invalid file format");

				data = new byte[fs.Length];
				fs.Read(data, 0, data.Length);

				string header = GetString(0, 9);
				OdsTrace.Instance.WriteVerbose("  Header : "+header);

				entryPointOffset = GetInt24(9);
				OdsTrace.Instance.WriteVerbose("  Entry  : 0x" + entryPointOffset.ToString("X4"));

				dataLength = GetInt24(12);
				OdsTrace.Instance.WriteVerbose("  Length : "+dataLength.ToString());

				// The header must be the device prefix plus one letter, such as "VSM 2   X" for X
				// memory. Both F and B select Flash.
				if (string.Compare(searchStr+"X", header)==0)
					memoryType = MemoryType.X;
				else if (string.Compare(searchStr+"Y", header)==0)
					memoryType = MemoryType.Y;
				else if (string.Compare(searchStr+"P", header)==0)
					memoryType = MemoryType.P;
				else if (string.Compare(searchStr+"F", header)==0)
					memoryType = MemoryType.Flash;
				else if (string.Compare(searchStr+"B", header)==0)
					memoryType = MemoryType.Flash;
				else
					ThrowException("Invalid file format");

				// Rounds up to whole 1024-word blocks, so 2500 words give 3 blocks.
				numberOfBlocks = (dataLength+1023)/1024;
				OdsTrace.Instance.WriteVerbose("  Blocks : "+numberOfBlocks.ToString());

				// Each word takes 3 bytes, and each block adds a 3-byte checksum after the 69-byte
				// header. For 2500 words that is 69 + 7500 + 9 = 7578 bytes.
				if (data.Length != (69 + dataLength*3 + NumberOfBlocks*3))
					ThrowException("Invalid file format");

				dateTime = GetDate(15);
				OdsTrace.Instance.WriteVerbose("  Date   : "+dateTime.ToString());

				version = GetString(36, 12);
				OdsTrace.Instance.WriteVerbose("  Version: "+version);

				nameOrSerialNumber = GetString(48, 21);
				OdsTrace.Instance.WriteVerbose("  Name/SN: "+nameOrSerialNumber);
			}

		}

		/// <summary>
		/// Binary image payload length in bytes.
		/// </summary>
		public int DataLength
		{
			get { return dataLength; }
		}

		/// <summary>
		/// Number of data blocks in this binary image.
		/// </summary>
		public int NumberOfBlocks
		{
			get { return numberOfBlocks; }
		}

		public string Version
		{
			get { return version; }
		}

		public DateTime DateTime
		{
			get { return dateTime; }
		}

		/// <summary>
		/// Type of memory this image belongs to.
		/// </summary>
		public MemoryType MemoryType
		{
			get { return memoryType; }
		}

		/// <summary>
		/// Returns the requested block and checksum for it, ready to transmit. 
		/// </summary>
		/// <exception cref="System.ArgumentException">If blockNumber was an invalid number for this file.</exception>
		public void GetDataBlock(int blockNumber, out int checkSum, out byte[] dataBlock)
		{
			OdsTrace.Instance.WriteInfo("GetDataBlock("+blockNumber.ToString()+")");
			// Rejects any block number whose start lies past the end of the payload.
			if (dataLength-1024*blockNumber < 0)
				throw new ArgumentException();

			int length;

			// A full block holds 1024 words (3072 bytes), and the last block holds the remainder.
			if (dataLength-1024*blockNumber > 1024)
				length = 3072;
			else
				length = (dataLength-1024*blockNumber)*3;

			dataBlock = new byte[length];

			// Each earlier block occupies 1025 * 3 bytes, counting its checksum and its data. In
			// the 2500-word example, block 2 has its checksum at 6219 and its 1356 data bytes
			// start at 6222.
			int index = 1025*blockNumber*3 + 69;
			checkSum = GetInt24(index);
			Array.Copy(data, index+3, dataBlock, 0, length);
		}
	}
}
