using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	/// <summary> 
	///   Class definition for private data to be written to Aurical_Audiogram_100_8 (.AUD) file format.
	/// </summary>
	/// 
	public class TAudioSession_Private {
		#region Namespace
		/// <summary>
		/// XmlSchema URI for this format
		/// </summary>
		public const string nameSpace = "urn:schemas-jaldera-com:aurical_aud100_8";
		#endregion

		/// <summary>
		/// Both indexers read through the PrivateSpeech held at construction, so they are rebuilt
		/// whenever PrivateSpeech is replaced.
		/// </summary>
		private SpeechIndexer speechIndexer;
		private SNRIndexer snrIndexer;

		private byte[] newComment    = new byte[512];
		private byte[] speechValues  = new byte[208];

		/// <summary> 
		///   Speech data in the next section are servered bytes.
		/// </summary>
		private PrivateSpeech privateSpeech = new PrivateSpeech();
		private byte[] bekesyblob    = new byte[6144];
		private byte[] tuningForkTest= new byte[3];

		/// <summary> 
		///   Class constructor method
		/// </summary>
		public TAudioSession_Private() 
		{
			// The indexers wrap the current PrivateSpeech instance rather than copying it, so
			// later edits to its arrays show through them.
			this.speechIndexer = new SpeechIndexer(this.privateSpeech);
			this.snrIndexer = new SNRIndexer(this.privateSpeech);
		}

		#region Properties

		/// <summary> 
		///   This property reads and writes different comments passed
		///    with the test.
		/// </summary>
		public byte[] NewComment {
			get {
				return this.newComment;
			}
			set {
				this.newComment = value;
			}
		}

		/// <summary> 
		///   This property reads and writes different Speech 
		///    recognition scores.
		/// </summary>
		public byte[] SpeechValues {
			get {
				return this.speechValues;
			}
			set {
				this.speechValues = value;
			}
		}

		public PrivateSpeech PrivateSpeech {
			get { return this.privateSpeech; }
			set {
				this.privateSpeech = value;
				// Without rebuilding here, the indexers would keep reading the PrivateSpeech that
				// was replaced.
				this.speechIndexer = new SpeechIndexer(this.privateSpeech);
				this.snrIndexer = new SNRIndexer(this.privateSpeech);
			}
		}

		/// <summary> 
		///   Area in the class libraa to keep thresholds, 
		///   matching the screenpicture obtained in the Bekesy 
		///   audiogram modult.
		/// </summary>
		public byte[ ] Bekesyblob {
			get { return this.bekesyblob; }
			set { this.bekesyblob = value; }
		}

		/// <summary> 
		///   This propery keeps track of Tuningfork tests.
		/// </summary>
		public byte[] TuningForkTest {
			get { return this.tuningForkTest; }
			set { this.tuningForkTest = value; }
		}

		/// <summary> 
		///   This property tells if tuning fork test was recognised
		///    to SimpleWeber or Lateralization
		/// </summary>
		[XmlIgnore()]
		public char SimpleWeber 
		{
			// Each of these three accessors needs TuningForkTest to hold at least three bytes; a
			// shorter array assigned through the setter throws IndexOutOfRangeException here.
			get { return (char)tuningForkTest[0]; }
		}

		/// <summary> 
		///   This property holds the tuningfork air-bone test
		///    score for right ear.
		/// </summary>
		[XmlIgnore()]
		public char RinneRight 
		{
			get { return (char)tuningForkTest[1]; }
		}

		/// <summary> 
		///   This property holds the tuningfork air-bone test
		///    score for left ear.
		/// </summary>
		[XmlIgnore()]
		public char RinneLeft 
		{
			get { return (char)tuningForkTest[2]; }
		}
		#endregion
		#region private helpers
		private enum SpeechType 
		{
			Srt = 0,
			Sdt = 1
		}

		/// <summary>
		/// Values 1 and 2 map to the same type, and any value from 3 up falls to the default.
		/// </summary>
		private TSpeechThresholdType GetSpeechThresholdType(int value)
		{
			switch(value)
			{
				case 0:
					return TSpeechThresholdType.SRT_ITM_QSIN;
				case 1:
					return TSpeechThresholdType.FIDID_DIOTICCORD;
				case 2:
					return TSpeechThresholdType.FIDID_DIOTICCORD;
				default:
					return TSpeechThresholdType.SRT_DIOTICCORD;
			}
		}
		#endregion

		[XmlIgnore()]
		public TSpeechThresholdType SpeechTypeLeft 
		{
			// The left ear type is in the high nibble of Srt and the right in the low nibble; for
			// example Srt 0x21 gives left 2 and right 1.
			get { return GetSpeechThresholdType(this.PrivateSpeech.Srt >> 4); }
		}
		[XmlIgnore()]
		public TSpeechThresholdType SpeechTypeRight
		{
			get { return GetSpeechThresholdType(this.PrivateSpeech.Srt & 0xF); }
		}

		#region Indexers
		[XmlIgnore()]
		public ISpeechDLAudiogramItems SpeechDLAudiograms 
		{
			get { return speechIndexer; }
		}

		[XmlIgnore()]
		public ISnrItems SNR 
		{
			get { return snrIndexer; }
		}

		/// <summary> 
		///   Class indexer Speech DL Audiograms
		/// </summary>
		private class SpeechIndexer : ISpeechDLAudiogramItems, IItems<TSpeechDLAudiogram> {
			private PrivateSpeech container;
			private const int keyArrayOffset = 4;

			internal SpeechIndexer(PrivateSpeech container) 
			{
				this.container = container;
			}

			/// <summary> 
			///   Class indexer to get a speech audiogram
			///  
			/// </summary>
			public TSpeechDLAudiogram this[int index] 
			{
				get {
					
						// Records with an Id below 2001 carry no speech audiograms, so every index
						// yields null.
						if (container.Id < 2001)//old format
							return null;

						// Index 12 passes this check, although count reports 12 entries, 0 to 11.
						if (index > 12)
							throw new IndexOutOfRangeException("Only 0 .. 12 allowed");
					
						int offset;
						
						// Indexes 0 to 2 read triplets from KeyEx at offsets 0, 3 and 6. Higher
						// indexes read from Key starting at offset 4, so index 3 reads Key[4..6]
						// and index 12 reads Key[31..33], past the end of the 31-element Key.
						if (index < 3) 
						{
							offset = index*3;
						}
						else 
						{
							offset = (index-3)*3+4;
						}

						// Each noise flag covers six indexes and each aided flag covers three; for
						// example index 7 uses NoiseArray[1] and AidedArray[2]. Index 12 gives
						// aidIndex 4, which is outside the four-element AidedArray.
						int noiseIndex = index / 6;
						int aidIndex = index / 3;
						LocalEarStates side = SideFromIndex(index);


						if (index < 3)
						{
							// A triplet counts as empty only when all three values are -32767, the
							// fill value PrivateSpeech uses; if any one is set, an audiogram is
							// returned.
							if (container.KeyEx[offset+0] != -32767 || 
								container.KeyEx[offset+1] != -32767 ||
								container.KeyEx[offset+2] != -32767)
							{
								return new LocalSpeechDLAudiogram(side,
								container.KeyEx[offset+0]*10, //the aurical multiplies with 10 in the GUI, here they don't!
								container.KeyEx[offset+1],
								container.KeyEx[offset+2],
								container.NoiseArray[noiseIndex] != 0,
								container.AidedArray[aidIndex] != 0);
							}
						}
						else
						{
							if (container.Key[offset+0] != -32767 || 
								container.Key[offset+1] != -32767 ||
								container.Key[offset+2] != -32767)
							{
								return new LocalSpeechDLAudiogram(side,
								    container.Key[offset+0]*10, //the aurical multiplies with 10 in the GUI, here they don't!
								    container.Key[offset+1],
								    container.Key[offset+2],
								    container.NoiseArray[noiseIndex] != 0,
								    container.AidedArray[aidIndex] != 0);
							}
						}
						
						return null;
				}
			}

			private LocalEarStates SideFromIndex(int index)
			{
				// Within each group of three indexes, the order is right, both, left.
				switch(index%3)
				{
					case 0:
						return LocalEarStates.Right;
					case 1:
						return LocalEarStates.Both;
					case 2:
						return LocalEarStates.Left;
					default:
						return LocalEarStates.None;
				}
			}
			internal struct offsetOf
			{
				internal const int Score = 0;
				internal const int StimLevel = 1;
				internal const int MaskLevel = 2;
			}
			/// <summary> 
			///  Gets the number of speech audiogram elements
			/// </summary>
			public int count 
			{
				get { return 12; }
			}
		}

		private class LocalSpeechDLAudiogram : TSpeechDLAudiogram
		{
			internal LocalSpeechDLAudiogram(LocalEarStates side, int score, int stimlevel, int maskLevel, bool noise, bool aided)
				:base()
			{
				// The score is passed third, after the two levels; -32767 fills the last point
				// value as unset.
				Curve.Add(new TSpeechPoint(stimlevel, maskLevel, score, -32767));
				MeasCond.SignalOutput1 = FromSide(side);
				if (side == LocalEarStates.Both)
				{
					MeasCond.SignalOutput2 = TSignalOutput.OUT_NOTAPPL;
				}
				else if (side == LocalEarStates.Left)
				{
					// On one ear, the second output records whether noise was on for that side.
					// Binaural results get a not-applicable second output.
					MeasCond.SignalOutput2 = FromSide(noise ? LocalEarStates.MaskedLeft : LocalEarStates.NotMaskedLeft);
				}
				else if (side == LocalEarStates.Right)
				{
					MeasCond.SignalOutput2 = FromSide(noise ? LocalEarStates.MaskedRight : LocalEarStates.NotMaskedRight);
				}
				MeasCond.TransType1 = MeasCond.TransType2 = TTransType.TR_UNKNOWN;
				MeasCond.SignalType1 = MeasCond.SignalType2 = TSignalType.SIG_UNKNOWN;
				MeasCond.Condition1 = MeasCond.Condition2 = aided? THICondition.CO_AID: THICondition.CO_UNAID;
			}

			private TSignalOutput FromSide(LocalEarStates side)
			{
				switch(side)
				{
					
					case LocalEarStates.Left:
						return TSignalOutput.OUT_LEFT;
					case LocalEarStates.Right:
						return TSignalOutput.OUT_RIGHT;

					case LocalEarStates.Both:
						return TSignalOutput.OUT_BOTH;

					default:
						// FromSide receives only the values that SideFromIndex and the constructor
						// pass in. Any others throw here.
						throw new ArgumentOutOfRangeException("Illegal side");
				}
			}
				
		}

		public interface ISpeechDLAudiogramItems : IItems<TSpeechDLAudiogram>
		{
		}

		public interface ISnrItems : IItems<bool>
		{
			int count {get;}
		}
		private class SNRIndexer : ISnrItems, IItems<bool> {
			private PrivateSpeech container;
			private const int arrayOffset = 4;

			internal SNRIndexer(PrivateSpeech container) 
			{
				this.container = container;
			}

			public bool this[int index] 
			{
				get {
					
						if (index > 12)
							throw new IndexOutOfRangeException("Only 0 .. 12 allowed");
					
						int offset;
						// Six consecutive indexes share one noise flag, so indexes 0 to 5 read
						// NoiseArray[0] and 6 to 11 read NoiseArray[1].
						offset = index /6; //example: index==0 => noiseIndex==0, index==5 => index==0 (same noise index)
						
						
						
						// Index 12 gives offset 2, outside the two-element NoiseArray.
						return (container.NoiseArray[offset] != 0);
				}
			}

			/// <summary> 
			///  Gets the number of speech audiogram elements
			/// </summary>
			public int count 
			{
				get { return 9; }
			}
		}
		#endregion


		/// <summary>
		/// Clones the object.
		/// </summary>
		/// <returns>A clone of the object.</returns>
		public virtual object Clone()
		{
			// This copy is shallow: the clone shares the byte arrays, the PrivateSpeech and its
			// indexers with the original.
			return this.MemberwiseClone();
		}
	}
}
