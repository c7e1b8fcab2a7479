/*
 * Native form of the private speech block, read by the speech and SNR indexers of
 * TAudioSession_Private. The short arrays start filled with -32767, which those indexers treat as
 * empty. A speech audiogram is returned only where one of its three consecutive values differs
 * from that marker.
 */
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary> 
	///   Class used to write data in the PrivateSpeech tags
	/// </summary>
	public class PrivateSpeech {
		/// <summary>
		/// The speech indexer returns null for every index when Id is below 2001.
		/// </summary>
		private short id;

		[XmlAttribute()]
		public short Id {
			get { return id; }
			set { id = value; }
		}
		
		private static short[] ShortArray(int size)
		{
			short[] data = new short[size];
			for(int i = 0; i < data.Length; ++i)
			{
				data[i] = -32767;
			}
			return data;
		}

		/// <summary>
		/// Indexes 3 and up read three values starting at (index-3)*3+4. For example, index 3 reads
		/// Key[4..6].
		/// </summary>
		private short[] key = ShortArray(31);
		public short[] Key {
			get { return key; }
			set { key = value; }
		}

		private short wL1;
		[XmlAttribute()]
		public short WL1 {
			get { return wL1; }
			set { wL1 = value; }
		}

		private short wL2;
		[XmlAttribute()]
		public short WL2 {
			get { return wL2; }
			set { wL2 = value; }
		}

		private byte _out;
		[XmlAttribute()]
		public byte Out {
			get { return _out; }
			set { _out = value; }
		}

		/// <summary>
		/// The high nibble gives the left speech type and the low nibble gives the right.
		/// </summary>
		private byte srt;
		[XmlAttribute()]
		public byte Srt {
			get { return srt; }
			set { srt = value; }
		}

		/// <summary>
		/// Read at index/6 for noise and at index/3 for aided, so several audiogram indexes share
		/// one flag.
		/// </summary>
		private byte[] noiseArray = new byte[2];
		public byte[] NoiseArray {
			get { return noiseArray; }
			set { noiseArray = value; }
		}

		private byte[] aidedArray = new byte[4];
		public byte[] AidedArray {
			get { return aidedArray; }
			set { aidedArray = value; }
		}

		/// <summary>
		/// Holds indexes 0 to 2 at index*3. For example, index 2 reads KeyEx[6..8].
		/// </summary>
		private short[] keyEx = ShortArray(9);
		public short[] KeyEx {
			get { return keyEx; }
			set { keyEx = value; }
		}
	}
}
