/*
 * XML form of the speech block. Each array is a list of Item index/value pairs, and the output
 * source is stored as text. The explicit cast builds a PrivateSpeech by copying the scalar fields
 * and writing each Item's Value at its Index. Slots that no Item names keep their native defaults:
 * -32767 for Key and KeyEx, and 0 for the byte arrays. When two Items share an index, the later
 * one wins.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary> 
	///   Class used to serialize Speches data.
	/// </summary>
	public class TPrivateSpeech {
		public TPrivateSpeech()
		{
			// Only Key is pre-filled here. The other Item arrays start with empty slots.
			for (int i = 0; i < key.Length;++i)
			{
				key[i] = new Item();
			}
		}
			private short id;
				[XmlAttribute()]
				public short ID {
					get { return id; }
					set { id = value; }
				}

				private Item[] key = new Item[31];
				public Item[] Key {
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

				private string _out = string.Empty;
				[XmlAttribute()]
				public string Out {
					get { return _out; }
					set { _out = value; }
				}
				private byte srt;
				[XmlAttribute()]
				public byte Srt {
					get { return srt; }
					set { srt = value; }
				}

				private Item[] noiseArray = new Item[2];
				public Item[] NoiseArray {
					get { return noiseArray; }
					set { noiseArray = value; }
				}

				private Item[] aidedArray = new Item[4];
				public Item[] AidedArray {
					get { return aidedArray; }
					set { aidedArray = value; }
				}

				private Item[] keyEx = new Item[9];
				public Item[] KeyEx {
					get { return keyEx; }
					set { keyEx = value; }
				}

		public static explicit operator PrivateSpeech(TPrivateSpeech xmlVersion)
		{
			PrivateSpeech nativeVersion = new PrivateSpeech();

			nativeVersion.Id = xmlVersion.ID;

			// An Index outside 0..30 throws IndexOutOfRangeException. The short cast keeps the low
			// 16 bits, so 40000 becomes -25536.
			foreach (Item x_item in xmlVersion.Key)
			{
				nativeVersion.Key[x_item.Index] = (short) x_item.Value;
			}

			nativeVersion.WL1 = xmlVersion.WL1;
			nativeVersion.WL2 = xmlVersion.wL2;

			// Matching ignores case, so "CD" gives 1. Any unlisted text leaves Out at 0, the same
			// value as tape.
			switch (xmlVersion.Out.ToLower())
			{
				case "mic": 
					nativeVersion.Out = 0x02;
					break;
				case "cd": 
					nativeVersion.Out = 0x01;
					break;
				case "tape": 
					nativeVersion.Out = 0x00;
					break;
			}

			nativeVersion.Srt = xmlVersion.srt;

			foreach(Item x_item in xmlVersion.NoiseArray)
			{
				// The byte cast keeps the low 8 bits, so 257 becomes 1.
				nativeVersion.NoiseArray[x_item.Index] = (byte) x_item.Value;
			}

			foreach(Item x_item in xmlVersion.AidedArray)
			{
				nativeVersion.AidedArray[x_item.Index] = (byte) x_item.Value;
			}

			foreach(Item x_item in xmlVersion.KeyEx)
			{
				nativeVersion.KeyEx[x_item.Index] = (short)x_item.Value;
			}

			return nativeVersion;
		}
	}
}
